/*
 * Lets the user choose which kinds of server data to download and then pulls each chosen module
 * through a fiche manager while a progress dialog shows each step. Tapping a row flips its switch,
 * and the master switch sets or clears all eight module switches together. The update handler
 * checks the server connection and asks for confirmation. It then looks in the local databases for
 * fiches or collections not yet sent. If the user chooses to send them, it opens the send page
 * instead of updating. Otherwise it transfers the modules one at a time, in the order they were
 * added to the list.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Fiche;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Transfer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiveData : CustomControls.mCntPage
    {
        public ReceiveData()
        {
            InitializeComponent();
            Title = "Sunucu Veri Güncelleme";
        }
        /// <summary>
        /// Called only from the master switch's Toggled handler, so turning the master switch on
        /// leaves every module switch on.
        /// </summary>
        private void SelectAll()
        {
            rbStock.IsToggled = true;
            rbCustomer.IsToggled = true;
            rbCash.IsToggled = true;
            rbBank.IsToggled = true;
            rbCurrency.IsToggled = true;
            rbGeneral.IsToggled = true;
            rbRota.IsToggled = true;
            rbPicture.IsToggled = true;
        }

        /// <summary>
        /// The counterpart of SelectAll: when the master switch is turned off, every module switch
        /// is cleared, including ones the user set one by one.
        /// </summary>
        private void DeselectAll()
        {
            rbStock.IsToggled = false;
            rbCustomer.IsToggled = false;
            rbCash.IsToggled = false;
            rbBank.IsToggled = false;
            rbCurrency.IsToggled = false;
            rbGeneral.IsToggled = false;
            rbRota.IsToggled = false;
            rbPicture.IsToggled = false;
        }
        /// <summary>
        /// Each row's tap handler only flips its own switch and never updates the master switch, so
        /// the master switch can show on while some modules are off.
        /// </summary>
        private void TapStock_Tapped(object sender, EventArgs e)
        {
            rbStock.IsToggled = !rbStock.IsToggled;
        }
        private void TapCustomer_Tapped(object sender, EventArgs e)
        {
            rbCustomer.IsToggled = !rbCustomer.IsToggled;
        }
        private void TapCash_Tapped(object sender, EventArgs e)
        {
            rbCash.IsToggled = !rbCash.IsToggled;
        }
        private void TapBank_Tapped(object sender, EventArgs e)
        {
            rbBank.IsToggled = !rbBank.IsToggled;
        }
        private void TapCurrency_Tapped(object sender, EventArgs e)
        {
            rbCurrency.IsToggled = !rbCurrency.IsToggled;
        }
        private void TapGeneral_Tapped(object sender, EventArgs e)
        {
            rbGeneral.IsToggled = !rbGeneral.IsToggled;
        }
        private void TapRota_Tapped(object sender, EventArgs e)
        {
            rbRota.IsToggled = !rbRota.IsToggled;
        }
        private void TapPicture_Tapped(object sender, EventArgs e)
        {
            rbPicture.IsToggled = !rbPicture.IsToggled;
        }
        /// <summary>
        /// Setting rbSelectAll.IsToggled from TapSelectAll_Tapped raises this event too, so a tap
        /// on the label and a tap on the switch both reach SelectAll or DeselectAll.
        /// </summary>
        private void rbSelectAll_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
                SelectAll();
            else
                DeselectAll();
        }
        private void TapSelectAll_Tapped(object sender, EventArgs e)
        {
            rbSelectAll.IsToggled = !rbSelectAll.IsToggled;
        }

        /// <summary>
        /// The server connection is checked before anything else, so an unreachable server only
        /// shows a short message and nothing is read from the local databases.
        /// </summary>
        private async void btnUpdate_Clicked(object sender, EventArgs e)
        {
            if (!await sData.isServerConnected())
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            // The manager is created before the confirmation dialog and disposed when this block
            // ends, so it is created and disposed even when the user cancels.
            using (wFicheManager fm = new wFicheManager())
            {
                var sonuc = await DisplayAlert("UYARI.", "Güncelleme işlemi başlatılacaktır.Emin misiniz ?.", "Başlat", "Vazgeç");
                if (sonuc)
                {
                    List<string> moduleList = new List<string>();
                    // "lorlarix" is always the first entry, so the list holds at least one item; a
                    // count of one means no module switch was on.
                    moduleList.Add("lorlarix");
                    if (rbStock.IsToggled)
                        moduleList.Add("Stock");
                    if (rbCustomer.IsToggled)
                        moduleList.Add("Customer");

                    // Bank is added before Cash, so Bank is transferred first even though Cash's
                    // switch comes first in the selection methods.
                    if (rbBank.IsToggled)
                        moduleList.Add("Bank");
                    if (rbCash.IsToggled)
                        moduleList.Add("Cash");
                    if (rbCurrency.IsToggled)
                        moduleList.Add("Currency");
                    if (rbGeneral.IsToggled)
                        moduleList.Add("General");
                    if (rbRota.IsToggled)
                        moduleList.Add("Rota");
                    if (rbPicture.IsToggled)
                        moduleList.Add("Picture");
                    // This check runs only after confirmation. Choosing to transfer leaves this
                    // page for SendData and skips the update entirely, while declining continues
                    // with the update.
                    if (isExistUntransferredFiche())
                    {
                        var sonuc2 = await DisplayAlert("UYARI.", "Transfer edilmemiş fişler mevcut.Fişleri transfer etmek ister misiniz ?.", "Transfer Et", "Vazgeç");
                        if (sonuc2)
                        {
                            await Navigation.PushAsync(new SendData());
                            return;
                        }
                    }

                    // With no module chosen, only "lorlarix" is transferred, and no progress
                    // dialog is shown and no completion message follows.
                    if (moduleList.Count == 1)
                    {
                        await fm.FileTransfer(new List<string> { "lorlarix" }, false);
                    }
                    else
                    {
                        bool isOk = false;
                        using (var dlg = Acr.UserDialogs.UserDialogs.Instance.Progress("Transfer", null, null, true))
                        {
                            // The loop body runs only once, because isOk becomes true and the
                            // percentage reaches 100 at its end.
                            while (!isOk && dlg.PercentComplete < 100)
                            {
                                dlg.PercentComplete = 1;
                                dlg.Title = "Veriler transfer için hazırlanıyor.";
                                await Task.Delay(TimeSpan.FromMilliseconds(500));

                                // Integer division gives each module an equal whole-number share.
                                // For example, with "lorlarix" plus Stock and Customer the count
                                // is 3, giving 33, so progress goes 33, 66 and 99 before being
                                // forced to 100.
                                var Carpan = 100 / moduleList.Count;
                                for (int i = 0; i < moduleList.Count; i++)
                                {
                                    switch (moduleList[i])
                                    {
                                        case "Stock":
                                            dlg.Title = "Stok bilgileri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Stock" }, false);
                                            break;
                                        case "Customer":
                                            dlg.Title = "Cari bilgileri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Customer" }, false);
                                            break;
                                        case "Bank":
                                            dlg.Title = "Banka bilgileri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Bank" }, false);
                                            break;
                                        case "Cash":
                                            dlg.Title = "Kasa bilgileri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Cash" }, false);
                                            break;
                                        case "Currency":
                                            dlg.Title = "Döviz bilgileri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Currency" }, false);
                                            break;
                                        case "General":
                                            dlg.Title = "Genel bilgiler transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "General" }, false);
                                            break;
                                        // The "lorlarix" step keeps the preparation title from
                                        // before the loop, because it is always first and sets no
                                        // title of its own.
                                        case "lorlarix":
                                            await fm.FileTransfer(new List<string> { "lorlarix" }, false);
                                            break;
                                        case "Rota":
                                            dlg.Title = "Rota bilgileri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Rota" }, false);
                                            break;
                                        case "Picture":
                                            dlg.Title = "Ürün resimleri transfer ediliyor.";
                                            await fm.FileTransfer(new List<string> { "Picture" }, false);
                                            break;
                                    }
                                    // Progress is updated after each module finishes, so the bar
                                    // shows completed modules rather than the one in progress.
                                    dlg.PercentComplete = (i + 1) * Carpan;
                                }
                                // This covers the remainder lost to integer division, such as 99
                                // with three modules, so the dialog always ends at 100.
                                dlg.PercentComplete = 100;
                                isOk = true;
                                sData.ShortMessage("Güncelleme işlemi tamamlandı");
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Reports whether anything local is still waiting to be sent, checking fiches of the Fiche
        /// process type first and then collections. A null or empty result from either query counts
        /// as nothing pending.
        /// </summary>
        private bool isExistUntransferredFiche()
        {
            using (FicheLocalDB ldb = new FicheLocalDB())
            {
                using (CollectionLocalDB cldb = new CollectionLocalDB())
                {
                    var selectedFiche = ldb.FicheListWilBeSaved((int)Model.lorlarixProcess.Fiche.enmFicheType_Process.Fiche);
                    // A pending fiche returns at once, so the collection list is only queried when
                    // no fiche is waiting.
                    if (selectedFiche != null && selectedFiche.Count > 0)
                       return true;
                    var selectedCollection = cldb.CollectionListWilBeSaved();
                    if (selectedCollection != null && selectedCollection.Count > 0)
                        return true;
                    else
                        return false;
                }
            }
        }
    }
}
