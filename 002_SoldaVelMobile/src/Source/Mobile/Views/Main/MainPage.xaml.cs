using System;
using System.Linq;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SoldaVel.Mobile.Views.Report.Manager;
using SoldaVel.Mobile.SQLiteManager.UserMenu;
using SoldaVel.Mobile.Model.UserMenu;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.EntityMain;

namespace SoldaVel.Mobile.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private void setAuthorize()
        {
            if (Helper.sData.ActiveUser != null)
            {
                var authUser = Helper.sData.ActiveUser.AuthorizationDetail;
                var authGeneral = Helper.sData.ActiveUser.GeneralSettings;

                stackManagerMain.IsVisible = authUser.ManagerReportModule;

                //fatura ana menüsü
                {
                    stackSalesInvoice.IsVisible = authUser.SalesInvoiceModule;
                    stackPurchInvoice.IsVisible = authUser.PurchInvoiceModule;

                    if (!authUser.PurchInvoiceModule && !authUser.SalesInvoiceModule)
                    {
                        stackInvoiceMain.IsVisible = false;
                        stackCommonInvoice.IsVisible = false;
                    }
                }

                //irsaliye ana menüsü
                {
                    stackSalesWaybill.IsVisible = authUser.SalesWaybillModule;
                    stackPurchWaybill.IsVisible = authUser.PurchWaybillModule;

                    if (!authUser.PurchWaybillModule && !authUser.SalesWaybillModule)
                    {
                        stackWaybillMain.IsVisible = false;
                        stackCommonWaybill.IsVisible = false;
                    }
                }

                //sipariş ana menüsü
                {
                    stackSalesOrder.IsVisible = authUser.SalesOrderModule;
                    stackPurchOrder.IsVisible = authUser.PurchOrderModule;
                    stackOrderConfirm.IsVisible = authUser.OrderConfirm;

                    if (!authUser.PurchOrderModule && !authUser.SalesOrderModule && !authUser.OrderConfirm)
                    {
                        stackOrderMain.IsVisible = false;
                    }

                    if (!authUser.PurchOrderModule && !authUser.SalesOrderModule)
                    {
                        stackCommonOrder.IsVisible = false;
                    }
                }

                //sipariş teslimat ana menüsü
                {
                    stackOrderDeliveryMain.IsVisible = authUser.DeliveryModule;
                }

                //teklif ana menüsü
                {
                    stackSalesOffer.IsVisible = authUser.SalesOfferModule;
                    stackPurchOffer.IsVisible = authUser.PurchOfferModule;
                    stackOfferConfirm.IsVisible = authUser.OfferConfirm;

                    if (!authUser.SalesOfferModule && !authUser.PurchOfferModule && !authUser.OfferConfirm)
                    {
                        stackOfferMain.IsVisible = false;
                    }
                }

                //tahsilat ana menüsü
                {
                    stackCollectionMain.IsVisible = authUser.CollectionModule;
                }

                //cari ana menüsü
                {
                    stackCustomerMain.IsVisible = authUser.CustomerModule;
                }

                //stok ana menüsü
                {
                    stackStockMain.IsVisible = authUser.StockModule;
                    if (authUser.StockModule)
                    {
                        stackCountFiche.IsVisible = authUser.StockFicheModule;
                        stackWarehouseFiche.IsVisible = authUser.StockFicheModule;
                        stackStockFicheList.IsVisible = authUser.StockFicheModule;
                        stackAddBarcode.IsVisible = authUser.AuthBarcode;
                    }
                }

                //ziyaret ana menüsü
                {
                    stackVisitMain.IsVisible = authUser.VisitModule;
                }

                //rapor ana menüsü
                {
                    stackReportMain.IsVisible = authUser.ReportsModule;
                }

                //döviz ana menüsü
                {
                    stackCurrencyMain.IsVisible = authUser.CurrencyModule;
                }

                //firma değiştir ana menüsü
                {
                    stackChangeCompanyMain.IsVisible = authUser.CompanyModule && authUser.ChangeCompany;
                }

                //ortak fiş ana menüsü
                {
                    stackCommonMain.IsVisible = authUser.CommonFicheModule;

                    if (!stackCommonInvoice.IsVisible && !stackCommonWaybill.IsVisible && !stackCommonOrder.IsVisible)
                    {
                        stackCommonMain.IsVisible = false;
                    }
                }
            }
            else
            {
                Helper.sData.ShortMessage("Kullanıcı bulunamadı");
                Navigation.PopAsync();
            }
        }
        private void SetMenuLabel()
        {
            lblCommonInvoice.Text = "ORTAK\nFATURALAR";
            lblWaitingInvoice.Text = "BEKLEYEN\nFATURALAR";
            lblCompletedInvoice.Text = "FATURA\nLİSTESİ";

            lblCommonWaybill.Text = "ORTAK\nİRSALİYELER";
            lblWaitingWaybill.Text = "BEKLEYEN\nİRSALİYELER";
            lblCompletedWaybill.Text = "İRSALİYE\nLİSTESİ";

            lblCommonOrder.Text = "ORTAK\nSİPARİŞLER";
            lblOrderConfirm.Text = "SİPARİŞ\nONAYLAMA";
            lblWaitingOrder.Text = "BEKLEYEN\nSİPARİŞLER";
            lblCompletedOrder.Text = "SİPARİŞ\nLİSTESİ";
            lblDeliveryOrder.Text = "SİPARİŞ\nTESLİMATI";
            lblWaitingDeliveryOrder.Text = "BEKLEMEYE\nALINANLAR";
            lblUncompletedDeliveryOrder.Text = "AKTARILMAYAN\nSİPARİŞLER";
            lblOrderTracking.Text = "SİPARİŞ\nTAKİBİ";

            lblSalesOffer.Text = "SATIŞ\nTEKLİFİ";
            lblPurchOffer.Text = "ALIM\nTEKLİFİ";
            lblOfferConfirm.Text = "TEKLİF\nONAYLAMA";
            lblWaitingOffer.Text = "BEKLEYEN\nTEKLİFLER";
            lblCompletedOffer.Text = "TEKLİF\nLİSTESİ";

            lblCurrentCustomerVisit.Text = "MEVCUT CARİ\nHESAP";
            lblNewCustomerVisit.Text = "YENİ CARİ\nHESAP";
            lblCompletedVisit.Text = "GEÇMİŞ   \nZİYARETLER";
        }
        private async void OpenFavoriteMenu(bool FromMenu)
        {
            using (var user = new UserMenuLocalDB())
            {
                if (user.IsExistFavoriteItem())
                {
                    await Task.Delay(50);
                    await Navigation.PushPopupAsync(new UserMenu(mainPage.Navigation));
                }
                else
                {
                    if (FromMenu)
                    {
                        await Task.Delay(20);
                        Helper.sData.ShortMessage("Favori listesi boş.");
                    }
                }
            }
            
        }


        private void btnMenu_Clicked(object sender, EventArgs e)
        {
            mainPage.IsPresented = true;
        }


        protected override bool OnBackButtonPressed()
        {
            return true;
        }

#if OTHER_APP // another app's main menu: its pages exist nowhere in this tree (README)
        private async void TapMainMenu_Tapped(object sender, EventArgs e)
        {
            tapMainMenu.IsEnabled = false;
            stackSubMenuDetail.Children.Clear();
            if (sender is TappedEventArgs)
            {
                TappedEventArgs args = sender as TappedEventArgs;
                if (args.Parameter is Model.MainMenu.eMainMenu)
                {
                    Model.MainMenu.eMainMenu selectMainMenu = args.Parameter as Model.MainMenu.eMainMenu;

                    if (selectMainMenu.IsList)
                    {
                        HideFrames();

                        if (selectMainMenu.MenuCode == "MANAGERREPORT")
                        {
                            await ManagerReport_OnClick();
                        }
                        else if (selectMainMenu.MenuCode == "LOGOUT")
                        {
                            Logout_OnClick();
                        }
                        else
                        {
                            foreach (View item in stackSubMenuDetail.Children)
                            {
                                item.IsVisible = !item.IsVisible;
                                if (item.ClassId == selectMainMenu.Id.ToString())
                                {
                                    //taze seçtik
                                    if (item.IsVisible)
                                    {
                                        tapMainMenu.IsEnabled = true;
                                        mainPage.IsPresented = true;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        HideMenuItems();
                        showIndicator();
                        mainPage.IsPresented = false;
                        if (selectMainMenu.MenuCode == "INVOICENEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 3, 0));
                        }
                        else if (selectMainMenu.MenuCode == "INVOICEWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 3, 1));
                        }
                        else if (selectMainMenu.MenuCode == "INVOICELIST")
                        {
                            await Navigation.PushAsync(new Fiche.Invoice.Invoice_List());
                        }
                        else if (selectMainMenu.MenuCode == "WAYBILLNEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 5, 0));
                        }
                        else if (selectMainMenu.MenuCode == "WAYBILLWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 5, 1));
                        }
                        else if (selectMainMenu.MenuCode == "WAYBILLLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Waybill.Waybill_List());
                        }
                        else if (selectMainMenu.MenuCode == "ORDERNEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 17, 0));
                        }
                        else if (selectMainMenu.MenuCode == "ORDERCONFIRM")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 17, 6));
                        }
                        else if (selectMainMenu.MenuCode == "ORDERWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 17, 1));
                        }
                        else if (selectMainMenu.MenuCode == "ORDERLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Order.Order_List());
                        }
                        else if (selectMainMenu.MenuCode == "ORDERDELIVERYWAITING")
                        {
                            await Navigation.PushAsync(new Request.Delivery.Waiting.Common_Waiting(17));
                        }
                        else if (selectMainMenu.MenuCode == "ORDERDELIVERYUNCOMPLETED")
                        {
                            await Navigation.PushAsync(new Request.Delivery.Untransferred.WaitingDelivery_Untransferred(17));
                        }
                        else if (selectMainMenu.MenuCode == "ORDERDELIVERYTRACKING")
                        {
                            await Navigation.PushAsync(new Request.Delivery.Tracking.Common_Tracking(17));
                        }
                        else if (selectMainMenu.MenuCode == "OFFERNEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 6, 0));
                        }
                        else if (selectMainMenu.MenuCode == "OFFERCONFIRM")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 6, 6));
                        }
                        else if (selectMainMenu.MenuCode == "OFFERWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectMainMenu.Id, 6, 1));
                        }
                        else if (selectMainMenu.MenuCode == "OFFERLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Offer.Offer_List());
                        }
                        else if (selectMainMenu.MenuCode == "COLLECTIONNEW")
                        {
                            await Navigation.PushAsync(new Fiche.Collection.Collection_New(selectMainMenu.Id, 0, 0));
                        }
                        else if (selectMainMenu.MenuCode == "COLLECTIONWAITING")
                        {
                            await Navigation.PushAsync(new Fiche.Collection.Collection_List(selectMainMenu.Id, 1));
                        }
                        else if (selectMainMenu.MenuCode == "COLLECTIONLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Collection.Collection_List(selectMainMenu.Id, 0));
                        }
                        else if (selectMainMenu.MenuCode == "CURRENTCUSTOMER")
                        {
                            await Navigation.PushAsync(new Customer.Customer_List(selectMainMenu.Id));
                        }
                        else if (selectMainMenu.MenuCode == "NEWCUSTOMER")
                        {
                            await Navigation.PushAsync(new Visit.TakeVisit.Visit_TakeVisit(selectMainMenu.Id-1));
                        }
                        else if (selectMainMenu.MenuCode == "CURRENT")
                        {
                            await Navigation.PushAsync(new Visit.Visit_Current_Customer(selectMainMenu.Id - 1));
                        }
                        else if (selectMainMenu.MenuCode == "NEW")
                        {
                            await Navigation.PushAsync(new Visit.Visit_New_Customer(selectMainMenu.Id - 1));
                        }
                        else if (selectMainMenu.MenuCode == "COMPLETED")
                        {
                            Helper.sData.TransactionProgressbar = false;
                            await Navigation.PushAsync(new Visit.Visit_Tracking(selectMainMenu.Id - 1, false));
                        }
                        else if (selectMainMenu.MenuCode == "STOCKS")
                        {
                            await Navigation.PushAsync(new Stock.Stock_List());
                        }
                        else if (selectMainMenu.MenuCode == "COUNTFICHE")
                        {
                            await Navigation.PushAsync(new Stock.Stock_CountFiche());
                        }
                        else if (selectMainMenu.MenuCode == "WAREHOUSEFICHE")
                        {
                            await Navigation.PushAsync(new Stock.Stock_WarehouseFiche());
                        }
                        else if (selectMainMenu.MenuCode == "STOCKFICHELIST")
                        {
                            await Navigation.PushAsync(new Stock.StockFiche_List());
                        }
                        else if (selectMainMenu.MenuCode == "ADDBARCODE")
                        {
                            await Navigation.PushAsync(new AddCustomBarcode.AddBarcode());
                        }
                        else if (selectMainMenu.MenuCode == "CURRENCY")
                        {
                            await Navigation.PushAsync(new CurrencyCountry.CurrencyCountry_Home());
                        }
                        else if (selectMainMenu.MenuCode == "REPORT")
                        {
                            mainPage.IsPresented = false;
                            await Navigation.PushAsync(new ReportFolder.Report_Index());
                        }
                        else if (selectMainMenu.MenuCode == "ChangeCompany")
                        {
                            SoldaVel.Mobile.Helper.sData.ActiveFiche = null;
                            await Navigation.PushAsync(new SoldaVel.Mobile.Views.Company.Company_List());
                        }
                        hideIndicator();
                        ShowMenuItems();
                    }
                }
            }

            tapMainMenu.IsEnabled = true;
        }
        private async void TapSubMenuItem_Tapped(object sender, EventArgs e)
        {
            if (sender is TappedEventArgs)
            {
                TappedEventArgs args = sender as TappedEventArgs;
                if (args.Parameter is Model.MainMenu.eSubMenu)
                {
                    Model.MainMenu.eSubMenu selectSubMenu = args.Parameter as Model.MainMenu.eSubMenu;

                    bool select = true;
                    if (Settings.IsAccessFromFactory)
                    {
                        if (selectSubMenu.MenuCode.ToUpper() == "ORDERDELIVERYWAITING" ||
                            selectSubMenu.MenuCode.ToUpper() == "ORDERDELIVERYUNCOMPLETED" ||
                            selectSubMenu.MenuCode.ToUpper() == "ORDERDELIVERYTRACKING" ||
                            selectSubMenu.MenuCode.ToUpper() == "CURRENTCUSTOMER" ||
                            selectSubMenu.MenuCode.ToUpper() == "NEWCUSTOMER" ||
                            selectSubMenu.MenuCode.ToUpper() == "CURRENT" ||
                            selectSubMenu.MenuCode.ToUpper() == "NEW" ||
                            selectSubMenu.MenuCode.ToUpper() == "COMPLETED")
                        {
                            select = false;
                            Helper.sData.ShortMessage("Eksik Erişim Var. Lütfen Online çalıştırın.");
                        }
                    }


                    if (select)
                    {
                        if (selectSubMenu.MenuCode.ToUpper() != "REPORT")
                        {
                            mainPage.IsPresented = false;
                            HideMenuItems();
                            showIndicator();
                        }

                        if (selectSubMenu.MenuCode == "INVOICENEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 3, 0));
                        }
                        else if (selectSubMenu.MenuCode == "INVOICEWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 3, 1));
                        }
                        else if (selectSubMenu.MenuCode == "INVOICELIST")
                        {
                            await Navigation.PushAsync(new Fiche.Invoice.Invoice_List());
                        }
                        else if (selectSubMenu.MenuCode == "WAYBILLNEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 5, 0));
                        }
                        else if (selectSubMenu.MenuCode == "WAYBILLWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 5, 1));
                        }
                        else if (selectSubMenu.MenuCode == "WAYBILLLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Waybill.Waybill_List());
                        }
                        else if (selectSubMenu.MenuCode == "ORDERNEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 17, 0));
                        }
                        else if (selectSubMenu.MenuCode == "ORDERCONFIRM")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 17, 6));
                        }
                        else if (selectSubMenu.MenuCode == "ORDERWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 17, 1));
                        }
                        else if (selectSubMenu.MenuCode == "ORDERLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Order.Order_List());
                        }
                        else if (selectSubMenu.MenuCode == "ORDERDELIVERYWAITING")
                        {
                            await Navigation.PushAsync(new Request.Delivery.Waiting.Common_Waiting(17));
                        }
                        else if (selectSubMenu.MenuCode == "ORDERDELIVERYUNCOMPLETED")
                        {
                            await Navigation.PushAsync(new Request.Delivery.Untransferred.WaitingDelivery_Untransferred(17));
                        }
                        else if (selectSubMenu.MenuCode == "ORDERDELIVERYTRACKING")
                        {
                            await Navigation.PushAsync(new Request.Delivery.Tracking.Common_Tracking(0));
                        }
                        else if (selectSubMenu.MenuCode == "OFFERNEW")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 6, 0));
                        }
                        else if (selectSubMenu.MenuCode == "OFFERCONFIRM")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 6, 6));
                        }
                        else if (selectSubMenu.MenuCode == "OFFERWAITING")
                        {
                            await Navigation.PushAsync(new Selection.MainSelectionFicheType(selectSubMenu.ParentId, 6, 1));
                        }
                        else if (selectSubMenu.MenuCode == "OFFERLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Offer.Offer_List());
                        }
                        else if (selectSubMenu.MenuCode == "COLLECTIONNEW")
                        {
                            await Navigation.PushAsync(new Fiche.Collection.Collection_New(selectSubMenu.ParentId, 0, 0));
                        }
                        else if (selectSubMenu.MenuCode == "COLLECTIONWAITING")
                        {
                            await Navigation.PushAsync(new Fiche.Collection.Collection_List(selectSubMenu.ParentId, 1));
                        }
                        else if (selectSubMenu.MenuCode == "COLLECTIONLIST")
                        {
                            await Navigation.PushAsync(new Fiche.Collection.Collection_List(selectSubMenu.ParentId, 0));
                        }
                        else if (selectSubMenu.MenuCode == "CURRENTCUSTOMER")
                        {
                            await Navigation.PushAsync(new Customer.Customer_List(selectSubMenu.ParentId));
                        }
                        else if (selectSubMenu.MenuCode == "NEWCUSTOMER")
                        {
                            await Navigation.PushAsync(new Visit.TakeVisit.Visit_TakeVisit(selectSubMenu.ParentId - 1));
                        }
                        else if (selectSubMenu.MenuCode == "CURRENT")
                        {
                            await Navigation.PushAsync(new Visit.Visit_Current_Customer());
                        }
                        else if (selectSubMenu.MenuCode == "NEW")
                        {
                            await Navigation.PushAsync(new Visit.Visit_New_Customer(selectSubMenu.ParentId - 1));
                        }
                        else if (selectSubMenu.MenuCode == "COMPLETED")
                        {
                            SoldaVel.Mobile.Helper.sData.TransactionProgressbar = false;
                            await Navigation.PushAsync(new Visit.Visit_Tracking(selectSubMenu.ParentId - 1, false));
                        }
                        else if (selectSubMenu.MenuCode == "STOCKS")
                        {
                            await Navigation.PushAsync(new Stock.Stock_List());
                        }
                        else if (selectSubMenu.MenuCode == "COUNTFICHE")
                        {
                            await Navigation.PushAsync(new Stock.Stock_CountFiche());
                        }
                        else if (selectSubMenu.MenuCode == "WAREHOUSEFICHE")
                        {
                            await Navigation.PushAsync(new Stock.Stock_WarehouseFiche());
                        }
                        else if (selectSubMenu.MenuCode == "STOCKFICHELIST")
                        {
                            await Navigation.PushAsync(new Stock.StockFiche_List());
                        }
                        else if (selectSubMenu.MenuCode == "ADDBARCODE")
                        {
                            await Navigation.PushAsync(new AddCustomBarcode.AddBarcode());
                        }
                        else if (selectSubMenu.MenuCode == "CURRENCY")
                        {
                            await Navigation.PushAsync(new CurrencyCountry.CurrencyCountry_Home());
                        }
                        else if (selectSubMenu.MenuCode == "REPORT")
                        {
                            await Navigation.PushAsync(new ReportFolder.Report_Index());
                        }
                        else if (selectSubMenu.MenuCode == "ChangeCompany")
                        {
                            await Navigation.PushAsync(new SoldaVel.Mobile.Views.Company.Company_List());
                        }


                        if (selectSubMenu.MenuCode.ToUpper() != "REPORT")
                        {
                            hideIndicator();
                            ShowMenuItems();
                        }
                    }




                }
            }
        }
#endif

        private void HideFrames()
        {
            foreach (View item in stackSubMenuDetail.Children)
            {
                if (item is StackLayout)
                    item.IsVisible = false;
            }
        }

        private async Task ManagerReport_OnClick()
        {
            var isConnectd = await Mobile.Helper.sData.isServerConnected();
            if (!isConnectd)
            {
                hideIndicator();
                Mobile.Helper.sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }

            await mainPage.Navigation.PushAsync(new ManagerReport());
        }
        private async void Logout_OnClick()
        {
            if (await DisplayAlert("Uyarı", "Uygulamadan çıkıyorsunuz !", "Çık", "Vazgeç"))
            {
                Helper.sData.ActiveFiche = null;
                Helper.sData.ActiveUser = null;
                await mainPage.Navigation.PopAsync();
            }
        }

        private void ShowMenuItems()
        {
            stackMainMenu.IsVisible = true;
            stackSubMenuDetail.IsVisible = true;
        }
        private void HideMenuItems()
        {
            stackMainMenu.IsVisible = false;
            stackSubMenuDetail.IsVisible = false;
        }
        private void showIndicator()
        {
            indicator.IsVisible = true;
            indicator.IsBusy = true;
        }
        private void hideIndicator()
        {
            stackTopSection.IsVisible = true;
            stackBottomSection.IsVisible = this.Width * this.Height < 0 || this.Width < this.Height;
            indicator.IsVisible = false;
            indicator.IsBusy = false;
        }

        private void UntransfreedFiches()
        {
            using (var ficheDB = new FicheLocalDB())
            using (var StockFicheDB = new StockFicheLocalDB())
            using (var collectionDB = new CollectionLocalDB())
            using (var visitDB = new VisitLocalDB())
            {
                int iTotalCount = 0;
                int iSalesInvoice = 25;
                int iPurchInvoice = 50;

                #region Normal Fişler
                var finvoices = ficheDB.FicheListWilBeSaved(3);
                if (finvoices != null && finvoices.Count > 0)
                {
                    iTotalCount += finvoices.Count;
                }

                var finvoice_refunds = ficheDB.FicheListWilBeSaved(1);
                if (finvoice_refunds != null && finvoice_refunds.Count > 0)
                {
                    iTotalCount += finvoice_refunds.Count;
                }

                var forders = ficheDB.FicheListWilBeSaved(2);
                if (forders != null && forders.Count > 0)
                {
                    iTotalCount += forders.Count;
                }

                var fwaybills = ficheDB.FicheListWilBeSaved(5);
                if (fwaybills != null && fwaybills.Count > 0)
                {
                    iTotalCount += fwaybills.Count;
                }

                var stockFinvoices = StockFicheDB.FicheListWilBeSaved(iSalesInvoice);
                if (stockFinvoices != null && stockFinvoices.Count > 0)
                {
                    iTotalCount += stockFinvoices.Count;
                }

                var stockPinvoices = StockFicheDB.FicheListWilBeSaved(iPurchInvoice);
                if (stockPinvoices != null && stockPinvoices.Count > 0)
                {
                    iTotalCount += stockPinvoices.Count;
                }

                var fcollections = collectionDB.CollectionListWilBeSaved();
                if (fcollections != null && fcollections.Count > 0)
                {
                    iTotalCount += fcollections.Count;
                }

                var fvisits = visitDB.VisitListWilBeSaved();
                if (fvisits != null && fvisits.Count > 0)
                {
                    iTotalCount += fvisits.Count;
                }
                #endregion

                #region Aktarılacak Fişler
                if (iTotalCount > 0)
                {
                    lblTransfer.Text = "GÜNCELLEME("+iTotalCount.ToString()+")";
                }
                else
                {
                    lblTransfer.Text = "GÜNCELLEME";
                }
                #endregion
            }

        }

        protected override void OnSizeAllocated(double width, double height)
        {
            SetScreenShow();
            base.OnSizeAllocated(width, height);
        }
        private void SetScreenShow()
        {
            if (this.Width * this.Height < 0)
                return;

            if (this.Width < this.Height)
            {
                //portrait
                stackBottomSection.IsVisible = true;
                Grid.SetRowSpan(stackTopSection, 1);
                Grid.SetRowSpan(stackBottomSection, 1);
            }
            else
            {
                //landscape
                stackBottomSection.IsVisible = false;
                Grid.SetRowSpan(stackTopSection, 2);
            }
        }

        #region Favori

        private void LoadSubMenuFavoriteIcon()
        {
            using (var user = new UserMenuLocalDB())
            {
                CleanSubMenuFavoriteIcon();
                var _GetList = user.GetList(1);
                if (_GetList != null && _GetList.Count > 0)
                {
                    foreach (var stackItem in stackSubMenuDetail.Children)
                    {
                        if (stackItem is StackLayout)
                        {
                            foreach (var control in (stackItem as StackLayout).Children)
                            {
                                if (control is StackLayout)
                                {
                                    foreach (var lastItem in (control as StackLayout).Children)
                                    {
                                        if (lastItem is Image && !string.IsNullOrWhiteSpace((lastItem as Image).ClassId))
                                        {
                                            var control1 = _GetList.FirstOrDefault(d => d.MenuName == (lastItem as Image).ClassId);
                                            if (control1 != null)
                                            {
                                                (lastItem as Image).Source = "userMenu1.png";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        private void LoadMainMenuFavoriteIcon()
        {
            using (var user = new UserMenuLocalDB())
            {
                CleanMainMenuFavoriteIcon();
                var _GetList = user.GetList(0);
                if (_GetList != null && _GetList.Count > 0)
                {
                    foreach (var stackitem in stackMainMenuItems.Children)
                    {
                        if (stackitem is StackLayout)
                        {
                            foreach (View control in (stackitem as StackLayout).Children)
                            {
                                if (control is Image && !string.IsNullOrWhiteSpace((control as Image).ClassId))
                                {
                                    var menu = _GetList.FirstOrDefault(d => d.MenuName == (control as Image).ClassId);
                                    if (menu != null)
                                    {
                                        (control as Image).Source = "userMenu1.png";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CleanSubMenuFavoriteIcon()
        {
            foreach (var stackItem in stackSubMenuDetail.Children)
            {
                if (stackItem is StackLayout)
                {
                    foreach (var control in (stackItem as StackLayout).Children)
                    {
                        if (control is StackLayout)
                        {
                            foreach (var lastItem in (control as StackLayout).Children)
                            {
                                if (lastItem is Image && !string.IsNullOrWhiteSpace((lastItem as Image).ClassId))
                                {
                                    (lastItem as Image).Source = "userMenu0.png";
                                }
                            }
                        }
                    }
                }
            }
        }
        private void CleanMainMenuFavoriteIcon()
        {
            foreach (var stackitem in stackMainMenuItems.Children)
            {
                if (stackitem is StackLayout)
                {
                    foreach (View control in (stackitem as StackLayout).Children)
                    {
                        if (control is Image && !string.IsNullOrWhiteSpace((control as Image).ClassId))
                        {
                            (control as Image).Source = "userMenu0.png";
                        }
                    }
                }
            }
        }

        private void MainMenuImage_Pressed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (sender is Image)
                {
                    Image image = sender as Image;
                    if (image != null)
                    {
                        StackLayout stackLayout = image.Parent as StackLayout;
                        if (stackLayout != null)
                        {
                            foreach (var control in stackLayout.Children)
                            {
                                if (control is Image)
                                {
                                    Image _image = control as Image;
                                    if (_image != null && !string.IsNullOrWhiteSpace(_image.ClassId))
                                    {
                                        bool isAdd = false;
                                        var fileImage = _image.Source as FileImageSource;
                                        if (fileImage != null)
                                        {
                                            isAdd = fileImage.File == "userMenu0.png";
                                            using (var userdb = new UserMenuLocalDB())
                                            {
                                                var userMenu = new eUserMenu();
                                                userMenu.MenuName = (control as Image).ClassId;
                                                userMenu.MenuNumber = 0;//mainmenu
                                                if (isAdd)
                                                {
                                                    userdb.Insert(userMenu, out var operationResult);
                                                    Helper.sData.ShortMessage(operationResult.Message);
                                                    _image.Source = "userMenu1.png";
                                                }
                                                else
                                                {
                                                    userdb.Delete(userMenu, out var operationResult);
                                                    Helper.sData.ShortMessage(operationResult.Message);
                                                    _image.Source = "userMenu0.png";
                                                }
                                            }

                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            });
        }

        private void SubMenuImage_Pressed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (sender is Image)
                {
                    Image image = sender as Image;
                    if (image != null)
                    {
                        StackLayout stackLayout = image.Parent as StackLayout;
                        if (stackLayout != null)
                        {
                            foreach (var control in stackLayout.Children)
                            {
                                if (control is Image)
                                {
                                    Image _image = control as Image;
                                    if (_image != null && !string.IsNullOrWhiteSpace(_image.ClassId))
                                    {
                                        bool isAdd = false;
                                        var fileImage = _image.Source as FileImageSource;
                                        if (fileImage != null)
                                        {
                                            isAdd = fileImage.File == "userMenu0.png";
                                            using (var userdb = new UserMenuLocalDB())
                                            {
                                                var userMenu = new eUserMenu();
                                                userMenu.MenuName = (control as Image).ClassId;
                                                userMenu.MenuNumber = 1;//submenu
                                                if (isAdd)
                                                {
                                                    userdb.Insert(userMenu, out var operationResult);
                                                    Helper.sData.ShortMessage(operationResult.Message);
                                                    _image.Source = "userMenu1.png";
                                                }
                                                else
                                                {
                                                    userdb.Delete(userMenu, out var operationResult);
                                                    Helper.sData.ShortMessage(operationResult.Message);
                                                    _image.Source = "userMenu0.png";
                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }


            });
        }

        #endregion

    }
}
