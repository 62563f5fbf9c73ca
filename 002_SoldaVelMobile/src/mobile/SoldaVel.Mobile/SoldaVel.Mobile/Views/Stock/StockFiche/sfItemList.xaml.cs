/*
 * A Xamarin.Forms page that shows the lines of the active stock fiche, read from the local store,
 * and lets the user search, update or delete them. Each appearance and each search-text change
 * goes through getItemsList. That method reloads the lines for sData.ActiveFiche.FicheID, filters
 * them, binds them to the list and writes the quantity, size and weight totals. Row selection and
 * the tap handlers send a line either to UpdateLine, which opens sfItemLine, or to DeleteLine.
 * DeleteLine confirms the deletion, removes the line locally and reloads with the current search
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.EntityMain;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockFiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sfItemList : mCntPage
    {
        /// <summary>
        /// Holds the lines from the most recent reload after search filtering, and is replaced on
        /// every getItemsList call.
        /// </summary>
        IList<eTempStockLine> list = null;
        public sfItemList()
        {
            InitializeComponent();
            Icon = "listFiche.png";
            Title = "Liste";

            // The size and weight totals label is shown only when the active user's
            // CalculateItemSize setting is on.
            lblItemSizeWeight.IsVisible = sData.ActiveUser.GeneralSettings.CalculateItemSize;
        }

        protected override void OnAppearing()
        {
            // Reloading on every appearance means changes saved on the sfItemLine page show up
            // when the user navigates back.
            getItemsList();
            sData.hideIndicator(indicator);
            base.OnAppearing();
        }
        private async void lstSelectedItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // This guard matters because setting SelectedItem back to null below raises this event
            // again.
            if (lstSelectedItems.SelectedItem != null)
            {
                // The chosen button's text is returned, so the case labels in the switch must
                // match these button strings exactly.
                string islem = await DisplayActionSheet("Seçim.", "Vazgeç", null, "Güncelle", "Sil");
                if (islem != "Vazgeç")
                {
                    eTempStockLine et = lstSelectedItems.SelectedItem as eTempStockLine;
                    if (et != null)
                    {
                        switch (islem)
                        {
                            case "Güncelle":
                                UpdateLine(et);
                                break;
                            case "Sil":
                                DeleteLine(et);
                                break;
                            default:
                                break;
                        }

                    }
                }
                // Clearing the selection lets the user pick the same row again.
                lstSelectedItems.SelectedItem = null;
            }
        }

        private void txtSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            getItemsList(e.NewTextValue);
        }

        /// <summary>
        /// Every call rereads all lines of the active fiche from the local database and then
        /// filters them in memory, so an empty search shows every line.
        /// </summary>
        private void getItemsList(string SearchText = "")
        {
            double toplam_adet = 0, toplam_hacim = 0, toplam_agirlik = 0;
            using (StockFicheLocalDB sq = new StockFicheLocalDB())
            {
                sData.showIndicator(indicator);
                list = sq.GetLineList(sData.ActiveFiche.FicheID);
                IList<eTempStockLine> listFiltered = list;
                if (!string.IsNullOrEmpty(SearchText))
                    listFiltered = listFiltered.Where(c => c.STOCK_NAME.ToLower().Contains(SearchText.ToLower()) || c.STOCK_CODE.ToLower().Contains(SearchText.ToLower()) || c.STOCK_NAME.ToUpper().Contains(SearchText.ToUpper()) || c.STOCK_CODE.ToUpper().Contains(SearchText.ToUpper()) || c.STOCK_CODE.Contains(SearchText) || c.STOCK_NAME.Contains(SearchText)).ToList();
                if (listFiltered != null)
                {
                    list = listFiltered.ToList();
                    list.Sum(g => g.TOTAL);
                    // For example, lines with AMOUNT 2 and 3 give "ADET : 5". N0 formatting rounds
                    // the value to a whole number and uses the current culture's digit grouping.
                    toplam_adet = list.Sum(g => g.AMOUNT);
                    lstSelectedItems.BindingContext = list;
                    lblItems.Text = "TOPLAM : " + list.Count.ToString() + " SATIR.   -   ADET : " + toplam_adet.ToString("N0");

                    toplam_hacim = list.Sum(g => g.ITEM_SIZE);
                    toplam_agirlik = list.Sum(g => g.ITEM_WEIGHT);

                    // Size and weight totals are formatted with three decimals, so a total size of
                    // 0.5 is shown as 0.500 in the culture's format.
                    lblItemSizeWeight.Text = "TOPLAM : HACİM : " + toplam_hacim.ToString("N3") + " ---  AĞIRLIK : " + toplam_agirlik.ToString("N3");
                }
                else
                {
                    lstSelectedItems.BindingContext = listFiltered;
                    lblItems.Text = "TOPLAM : 0 SATIR.   -   ADET : 0 ";
                    lblItemSizeWeight.Text = "TOPLAM : HACİM : 0 ---  AĞIRLIK : 0";
                }
                sData.hideIndicator(indicator);
            }
        }

        /// <summary>
        /// The line is ignored when null. The indicator stays visible while the stock card is
        /// fetched and the edit page is pushed.
        /// </summary>
        private async void UpdateLine(eTempStockLine et)
        {
            if (et != null)
            {
                sData.showIndicator(indicator);
                eStockCard card = null;
                using (wStockManager sm = new wStockManager())
                {
                    // Fetches the full stock card by the line's code. The manager is disposed
                    // before the page is pushed.
                    card = await sm.GetCard(et.STOCK_CODE, 0);
                }
                lstSelectedItems.SelectedItem = null;
                await Navigation.PushAsync(new sfItemLine(card, et, true));
                sData.hideIndicator(indicator);
            }
        }
        /// <summary>
        /// Nothing changes unless the user confirms. On success the list is rebuilt with the search
        /// bar's current text, so the filtered view stays the same.
        /// </summary>
        private async void DeleteLine(eTempStockLine et)
        {
            if (await DisplayAlert("Uyarı ", "Seçili ürün silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
            {
                using (StockFicheLocalDB sq = new StockFicheLocalDB())
                {
                    eOperationResult<eTempStockLine> result;
                    // The result of the deletion comes back through the out parameter, and its
                    // IsSucceeded flag chooses between the two branches.
                    sq.DeleteLine(et, out result);
                    if (result.IsSucceeded)
                    {
                        getItemsList(txtSearchBar.Text);
                        await Task.Delay(50);
                        sData.hideIndicator(indicator);
                        sData.ShortMessage("Kayıt başarıyla silindi.");
                    }
                    else
                    {
                        lstSelectedItems.SelectedItem = null;
                        sData.hideIndicator(indicator);
                        await DisplayAlert("Hata !", result.Message, "Tamam");
                    }
                }
            }
        }

        /// <summary>
        /// Each row's image has the row's eTempStockLine as its BindingContext. Taps whose context
        /// is not a line are ignored.
        /// </summary>
        private void imgDelete_Tapped(object sender, EventArgs e)
        {
            Image image = sender as Image;
            if (image != null)
            {
                eTempStockLine bc = image.BindingContext as eTempStockLine;
                if (bc != null)
                {
                    DeleteLine(bc);
                }
            }
        }

        /// <summary>
        /// Works like imgDelete_Tapped, but opens the line for editing instead of deleting it.
        /// </summary>
        private void imgUpdate_Tapped(object sender, EventArgs e)
        {
            Image image = sender as Image;
            if (image != null)
            {
                eTempStockLine bc = image.BindingContext as eTempStockLine;
                if (bc != null)
                {
                    UpdateLine(bc);
                }
            }
        }

        /// <summary>
        /// Lets a tap anywhere on the row's stack layout open the edit page, using the layout's
        /// bound line.
        /// </summary>
        private void stckUpdate_Tapped(object sender, EventArgs e)
        {
            StackLayout stckUpdate = sender as StackLayout;
            if (stckUpdate != null)
            {
                eTempStockLine bc = stckUpdate.BindingContext as eTempStockLine;
                if (bc != null)
                {
                    UpdateLine(bc);
                }
            }
        }

        /// <summary>
        /// Does the same as txtSearchBar_TextChanged, for a second search bar wired to this
        /// handler.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            getItemsList(e.NewTextValue);
        }
    }
}
