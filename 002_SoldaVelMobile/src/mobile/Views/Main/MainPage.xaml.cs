using Acr.UserDialogs;
#if OTHER_APP
using SoldaVel.Library.Manager;
#endif
using SoldaVel.Mobile.Worker.Menu;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Main
{
    public partial class MainPage : ContentPage
    {
        SfBusyIndicator busy;
#if OTHER_APP // its offline-file library exists nowhere in this tree (README)
        public MainPage()
        {
            InitializeComponent();

            FileOfflineManager.ExtractOfflineFile();
        }
#endif
        async void frame_tapped(object sender, EventArgs e)
        {
            ClearBackgroundColor();
            HideFrames();
            var selectedFrame = sender as Frame;
            selectedFrame.BackgroundColor = Color.LightGray;
            using (wMenuManager wMenuManager = new wMenuManager())
            {
                switch (selectedFrame.ClassId)
                {
                    case "frameInvoiceMain":
                        stackInvoiceMainSubMenu.IsVisible = true;
                        break;
                    case "frameWaybillMain":
                        stackWaybillMainSubMenu.IsVisible = true;
                        break;
                    case "frameOrderMain":
                        stackOrderMainSubMenu.IsVisible = true;
                        break;
                    case "frameOfferMain":
                        stackOfferMainSubMenu.IsVisible = true;
                        break;
                    case "frameCommonMain":
                        stackCommonMainSubMenu.IsVisible = true;
                        break;
                    case "frameOrderDeliveryMain":
                        stackOrderDeliveryMainSubMenu.IsVisible = true;
                        break;
                    case "frameCollectionMain":
                        stackCollectionMainSubMenu.IsVisible = true;
                        break;
                    case "frameVisitMain":
                        stackVisitMainSubMenu.IsVisible = true;
                        break;
                    case "frameReportMain":
                        stackReportMainSubMenu.IsVisible = true;
                        break;
                    case "frameCustomerMain":
                        showIndicator();
                        HideMenuItems();
                        await wMenuManager.CustomerProcess_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameStockMain":
                        stackStockMainSubMenu.IsVisible = true;
                        break;
                    case "frameCurrencyMain":
                        showIndicator();
                        HideMenuItems();
                        await wMenuManager.CurrencyRate_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameChangeCompanyMain":
                        showIndicator();
                        HideMenuItems();
                        await wMenuManager.ChangeCompany_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameTransferMain":
                        showIndicator();
                        HideMenuItems();
                        await wMenuManager.Transfer_OnClick(mainPage.Navigation);
                        ShowMenuItems();
                        hideIndicator();
                        break;
                    case "frameExitMain":
                        Logout_OnClick();
                        break;
                    case "frameFavoriteMain":
                        OpenFavoriteMenu(true);
                        break;
                    case "frameManagerMain":
                        showIndicator();
                        await ManagerReport_OnClick();
                        hideIndicator();
                        break;
                }
            }
        }
    }
}
