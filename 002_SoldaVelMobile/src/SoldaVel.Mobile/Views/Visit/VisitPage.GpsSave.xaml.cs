/*
 * Code-behind for the page that records a visit or a collection against an income record. Each
 * time the page appears it builds a fresh view model, loads the income and prepares the form for
 * the current visit type. The GPS button reads the device location and opens a map page at it. The
 * save button validates the form, saves through the view model, then raises an alert, navigates
 * back and flags the income list for refresh. The busy indicator is driven both directly here and
 * by the view model's ControlCall event.
 */
using SoldaVel.EntityMain;
using SoldaVel.Mobile.Classes;
using SoldaVel.Mobile.Core;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Services;
using SoldaVel.Mobile.ViewModels.Visit;

using System;
using System.Net.Http;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Visit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitPage : mCntPage
    {
        public VisitPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A new view model replaces the binding context on every appearance, so values entered
            // earlier are discarded when the page reappears.
            VisitViewModel visitViewModel = new VisitViewModel();
            visitViewModel.IsBusyWith = "Ziyaret İşlemi";
            this.BindingContext = visitViewModel;

            // The income id comes from app-wide state set before this page is opened, and the
            // income record is fetched through the visit service.
            IncomeData incomeData = App.IncomeData as IncomeData;
            int incomeId = incomeData.IncomeId;

            VisitService visitService = new VisitService(App.VisitController);
            Income income = await visitService.GetIncome(incomeId);


            // Visit and Collection differ only in the button caption. For any other visit type the
            // customer frame stays visible, the button keeps its XAML text and
            // CreateVisitParameter is not called.
            if (App.VisitType == EnumVisitType.Visit)
            {
                frmCustomerInfo.IsVisible = false;
                VisitViewModel.CreateVisitParameter(income);
                btnSaveVisit.Text = "Ziyareti Kaydet";
            }
            else if (App.VisitType == EnumVisitType.Collection)
            {
                frmCustomerInfo.IsVisible = false;
                VisitViewModel.CreateVisitParameter(income);
                btnSaveVisit.Text = "Tahsilatı Kaydet";
            }

            // The view model asks the page to show or hide controls by name. Only "Indicator" is
            // handled, and it toggles the busy overlay; other names are ignored.
            visitViewModel.ControlCall += (control, isVisible) =>
            {
                switch (control)
                {
                    case "Indicator":
                        IsBusy(isVisible);
                        break;
                    default:
                        break;
                }
            };
        }

        private async void btnGetGPS_Clicked(object sender, EventArgs e)
        {
            IsBusy(true);
            try
            {
                var location = await Geolocation.GetLocationAsync();

                // A null location leads to no navigation and no message.
                if (location != null)
                {
                    MapLocation mapLocation = new MapLocation();
                    mapLocation.Latitude = location.Latitude;
                    mapLocation.Longitude = location.Longitude;
                    await App.Nav.NavigateAsync(new Google.MapPage(mapLocation));
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                await DisplayAlert("Alert", $"Konum bilgisi desteklenmiyor !", "OK");
            }
            catch (FeatureNotEnabledException fneEx)
            {
                await DisplayAlert("Alert", $"Konum bilgisi aktif değil!", "OK");
            }
            catch (PermissionException pEx)
            {
                await DisplayAlert("Alert", $"Konum bilgisi için izin verilmedi !", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", $"Konum bilgisi hatası!!\n{ex.Message}", "OK");
            }

            IsBusy(false);
        }


        int ControlNotificationCounter;
        private async void btnSaveVisit_Clicked(object sender, EventArgs e)
        {
            // The counter is zeroed at the start of every click and raised to 1 only after a
            // successful save.
            ControlNotificationCounter = 0;

            VisitViewModel visitViewModel = this.BindingContext as VisitViewModel;

            if (App.VisitType == EnumVisitType.Visit)
            {
                // Only plain visits require a note. This check runs before the busy overlay is
                // shown, so returning here leaves nothing to reset.
                if (String.IsNullOrEmpty(txtNotes.Text))
                {
                    await DisplayAlert("Alert", $"Lütfen \"Not\" alanına bir açıklama giriniz!", "OK");
                    return;
                }
            }

            IsBusy(true);

            // An empty or null string from ControlVisitRequired means the form passed its
            // required-field checks.
            string errorControlString = visitViewModel.ControlVisitRequired();
            if (!String.IsNullOrEmpty(errorControlString))
            {
                await DisplayAlert("Alert", errorControlString, "OK");
            }
            else
            {
                // SaveVisit reports failure by returning false and leaves the reason in
                // ExceptionMessage.
                if (!await visitViewModel.SaveVisit())
                {
                    await DisplayAlert("Alert", visitViewModel.ExceptionMessage, "OK");
                }
                else
                {
                    if (ControlNotificationCounter == 0)
                    {
                        ControlNotificationCounter++;
                        // The alert is queued on the main thread and not awaited here, so
                        // navigation back goes ahead without waiting for it to finish.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await visitViewModel.CreateAlert();
                        });
                        
                        await App.Nav.GoBackAsync();
                        // The list page is told to reload through the messaging centre, with this
                        // page as the sender, and the shared bridge model is flagged for refresh.
                        MessagingCenter.Send(this, "RefreshIncomeList");
                        App.bridgeModel.Refresh = true;
                    }
                }
            }

            IsBusy(false);
        }        
    }
}
