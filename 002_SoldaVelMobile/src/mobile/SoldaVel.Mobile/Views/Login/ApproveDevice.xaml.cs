/*
 * Shows the devices awaiting licence approval and lets the user approve or delete one. The
 * constructor starts loading the list through wUserManager into the BindingContext of
 * lstDeviceList. Tapping an eDeviceLicence row opens an action sheet, sends the chosen action to
 * the manager and shows a short message with the result. On success the list reloads, and the
 * selection is then cleared.
 */
using SoldaVel.EntityMain.Common.Licence;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Worker.User;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApproveDevice : ContentPage
    {
        public ApproveDevice()
        {
            InitializeComponent();
            // GetList is async void, so the constructor returns before the list is bound.
            GetList();
        }

        async void GetList()
        {
            // Each load creates and disposes its own manager, and the result replaces the whole
            // BindingContext.
            using (wUserManager UM = new wUserManager())
                lstDeviceList.BindingContext = await UM.ApproveList();
        }

        private async void lstDeviceList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstDeviceList.SelectedItem != null)
            {
                if (lstDeviceList.SelectedItem is eDeviceLicence dl)
                {
                    // The button text that comes back is compared against these same literals
                    // below.
                    string _resString = await DisplayActionSheet("Seçim", "Vazgeç", null, "Onayla", "Sil");
                    if (_resString != "Vazgeç")
                    {
                        switch (_resString)
                        {
                            case "Onayla":
                                using (wUserManager UM = new wUserManager())
                                    if (await UM.SaveApprove(dl))
                                    {
                                        sData.ShortMessage("Cihaz onaylama işlemi başarılı.");
                                        GetList();
                                    }
                                    else
                                        sData.ShortMessage("Cihaz onaylama işlemi başarısız.");
                                break;
                            case "Sil":
                                // Deletion needs a second confirmation, and DisplayAlert returns
                                // true only for the "Sil" button.
                                if (await DisplayAlert("Uyarı", "Seçili cihaz onay listesinden silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
                                    using (wUserManager UM = new wUserManager())
                                        if (await UM.DeleteApprove(dl))
                                        {
                                            sData.ShortMessage("Cihaz onay listesinden silindi.");
                                            GetList();
                                        }
                                        else
                                            sData.ShortMessage("Cihaz onay listesinden silinemedi.");
                                break;
                        }
                    }
                    // Clearing the selection lets the same row fire ItemSelected again, and the
                    // null check above stops that re-entry.
                    lstDeviceList.SelectedItem = null;
                }
            }
        }
    }
}
