/*
 * Shows the lines of the active fiche from the local database, builds a display text for each
 * line, filters them by search text and shows totals for quantity, amount, volume and weight.
 * getItemsList does the loading. It runs from the constructor, from OnAppearing, on every search
 * text change and after a successful delete, and each run replaces the list field and the list
 * view's binding context. Row selection, the delete and update images and the tappable stack all
 * lead to UpdateLine or DeleteLine. Each caller passes whether the line belongs to another
 * salesman, and those two methods check the own-lines permission before opening the item editor or
 * deleting through the local database.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Views.Stock;
using SoldaVel.Mobile.Worker.Stock;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemList : CustomControls.mCntPage
    {
        /// <summary>
        /// Holds the lines currently bound to the list view. After each getItemsList run it holds
        /// only the lines that passed the search filter.
        /// </summary>
        IList<eTempItemLine> list;
        public ItemList()
        {
            InitializeComponent();

            IconImageSource = "listFiche.png";
            Title = "Liste";

            sData.hideIndicator(indicator);

            // Only the page-level size and weight summary is toggled here; the per-row size label
            // is shown or hidden in viewStockList_Appearing.
            lblItemSizeWeight.IsVisible = sData.ActiveUser.GeneralSettings.CalculateItemSize ? true : false;

            this.getItemsList();
        }

        protected override void OnAppearing()
        {
            // Reloading here lets changes saved in the pushed item editor show up on return. No
            // search text is passed, so the list comes back unfiltered even if the search bar
            // still has text.
            this.getItemsList();

            sData.hideIndicator(indicator);

            base.OnAppearing();
        }

        async void lstSelectedItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstSelectedItems.SelectedItem != null)
            {
                // The sheet returns the chosen button text. A null result from dismissing the
                // sheet is also not "Vazgeç", so it reaches the switch and falls to the default
                // branch.
                string result = await DisplayActionSheet("Seçim", "Vazgeç", null, "Güncelle", "Sil");

                if (result != "Vazgeç")
                {
                    eTempItemLine tempItemLine = lstSelectedItems.SelectedItem as eTempItemLine;

                    if (tempItemLine != null)
                    {
                        // True when the line was entered under a different salesman code than the
                        // logged-in user's. UpdateLine and DeleteLine combine this with the
                        // EditOnlyOwnLines authorization.
                        bool AnotherSalesmanLine = (tempItemLine.SALESMAN_CODE != sData.ActiveUser.UserDetail.Salesman.CODE);

                        switch (result)
                        {
                            case "Güncelle":
                                UpdateLine(tempItemLine, AnotherSalesmanLine);
                                break;
                            case "Sil":
                                DeleteLine(tempItemLine, AnotherSalesmanLine);
                                break;
                            default:

                                sData.hideIndicator(indicator);

                                this.lstSelectedItems.SelectedItem = null;

                                break;
                        }
                    }
                }

                // Clearing the selection lets the same row be tapped again. The ItemSelected event
                // this raises arrives with a null selection, which the check at the top of the
                // handler ignores.
                this.lstSelectedItems.SelectedItem = null;

                sData.hideIndicator(indicator);
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.getItemsList(e.NewTextValue);
        }

        /// <summary>
        /// Rebuilds everything from the database on each call rather than filtering the previous
        /// list, so an empty search text restores all lines.
        /// </summary>
        private void getItemsList(string SearchText = "")
        {
            double tTOTAL = 0d;
            double tAMOUNT = 0d;
            double tBULK = 0d;
            double tWEIGHT = 0d;

            using (FicheLocalDB DB = new FicheLocalDB())
            {
                // Lines are read for the fiche in sData.ActiveFiche; the ID must be set before
                // this page loads.
                this.list = DB.GetLineList(sData.ActiveFiche.FicheID);

                if (this.list != null && this.list.Count > 0)
                {
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        eTempItemLine et = this.list[i];

                        // DetailForScreen is assigned fresh here and then appended to, so repeated
                        // reloads never duplicate the text.
                        et.DetailForScreen = "MİKTAR : " + sData.convertStringFromDouble(sData.UnitDecimal(), et.AMOUNT) + " " + et.UNIT_NAME.ToUpper() + "   FİYAT : " + sData.convertStringFromDouble(sData.PriceDecimal(), et.PRICE) + "   TUTAR : " + sData.convertStringFromDouble(sData.TotalDecimal(), et.TOTAL);
                        et.DetailForScreen += "\nNET FİYAT : " + sData.convertStringFromDouble(sData.PriceDecimal(), et.NET_PRICE) + "   NET TUTAR : " + sData.convertStringFromDouble(sData.TotalDecimal(), et.NET_TOTAL);

                        // The foreign-currency price and total are added only for lines whose
                        // currency differs from the main currency in the user's settings.
                        if (et.CURRENCYNO != sData.ActiveUser.GeneralSettings.MainCurrencyNo)
                            et.DetailForScreen += "\nDÖV. FİYAT: " + sData.convertStringFromDouble(sData.CurrencyDecimal(), et.CURRENCYPRICE) + "  DÖV. TUTAR: " + sData.convertStringFromDouble(sData.TotalDecimal(), et.CURRENCYTOTAL);

                        et.DetailForScreen += "\nİsk. 1 / 2 / 3: %" + sData.convertStringFromDouble("N2", et.DISC1_RATE) + " - %" + sData.convertStringFromDouble("N2", et.DISC2_RATE) + " - %" + sData.convertStringFromDouble("N2", et.DISC3_RATE);
                    }
                }

                IList<eTempItemLine> filteredList = this.list;

                if (!string.IsNullOrEmpty(SearchText) && filteredList != null)
                {
                    // Comparing both lower-case and upper-case forms makes the match
                    // case-insensitive on either stock code or stock name. For example, "abc"
                    // matches a code "ABC-01".
                    filteredList = filteredList.Where(c => c.STOCK_NAME.ToLower().Contains(SearchText.ToLower()) ||
                                                           c.STOCK_CODE.ToLower().Contains(SearchText.ToLower()) ||
                                                           c.STOCK_NAME.ToUpper().Contains(SearchText.ToUpper()) ||
                                                           c.STOCK_CODE.ToUpper().Contains(SearchText.ToUpper()) ||
                                                           c.STOCK_CODE.Contains(SearchText) ||
                                                           c.STOCK_NAME.Contains(SearchText)).ToList();
                }

                if (filteredList != null)
                {
                    // The list field now keeps only the filtered lines, and the totals below are
                    // computed over them.
                    this.list = filteredList.ToList();

                    // The amount total is net total plus VAT over the visible lines. For example,
                    // nets of 100 and 50 with VAT of 18 and 9 give 177.
                    tTOTAL = this.list.Sum(g => g.NET_TOTAL) + this.list.Sum(g => g.VATAMNT);
                    // Quantities are summed regardless of unit and shown with N0, so fractional
                    // amounts are rounded in the label.
                    tAMOUNT = this.list.Sum(g => g.AMOUNT);

                    this.lstSelectedItems.BindingContext = this.list;
                    this.lblItems.Text = "TOPLAM : " + this.list.Count.ToString() + " SATIR.   -   ADET : " + tAMOUNT.ToString("N0") + "   -   TUTAR : " + sData.convertStringFromDouble("N2", tTOTAL);

                    tBULK = this.list.Sum(g => g.BULK);
                    tWEIGHT = this.list.Sum(g => g.WEIGHT);

                    // If the first volume set sums to zero, the second set is used, and then the
                    // third. Weight always comes from the same set as volume, so if BULK sums to 0
                    // while WEIGHT sums to 12, the 12 is dropped in favour of WEIGHT2.
                    if (tBULK == 0) { tBULK = this.list.Sum(g => g.BULK2); tWEIGHT = this.list.Sum(g => g.WEIGHT2); }
                    if (tBULK == 0) { tBULK = this.list.Sum(g => g.BULK3); tWEIGHT = this.list.Sum(g => g.WEIGHT3); }

                    this.lblItemSizeWeight.Text = "TOPLAM : HACİM : " + tBULK.ToString("N2") + " ---  AĞIRLIK : " + tWEIGHT.ToString("N2");
                }
                else
                {
                    // Reached only when the database returned null; the list view is then bound to
                    // null and the labels show zeros.
                    this.lstSelectedItems.BindingContext = filteredList;
                    this.lblItems.Text = "TOPLAM : 0 SATIR.   -   ADET : 0   -   TUTAR : 0";
                    this.lblItemSizeWeight.Text = "TOPLAM : HACİM : 0 ---  AĞIRLIK : 0";
                }
            }
        }

        /// <summary>
        /// Fills each row's own size label as its cell appears. It uses only the first volume and
        /// weight set, with three decimals, unlike the page summary, which falls back to the other
        /// sets.
        /// </summary>
        private void viewStockList_Appearing(object sender, EventArgs e)
        {
            ViewCell lstSender = (ViewCell)sender;
            var lblItemSize = lstSender.FindByName<Label>("lblItemSize");

            if (lblItemSize != null)
            {
                if (sData.ActiveUser.GeneralSettings.CalculateItemSize)
                {
                    eTempItemLine tempItemLine = lstSender.BindingContext as eTempItemLine;

                    if (tempItemLine != null)
                    {
                        lblItemSize.Text = "Hacim : " + tempItemLine.BULK.ToString("N3") + " ---  Ağırlık : " + tempItemLine.WEIGHT.ToString("N3");

                        lblItemSize.IsVisible = true;
                    }
                }
                else
                {
                    lblItemSize.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Declared async void, so callers do not wait for it. Any tap handler can start it while
        /// the indicator is showing.
        /// </summary>
        async private void UpdateLine(eTempItemLine et, bool DifferentSalesman)
        {
            if (et != null)
            {
                // A foreign line is blocked only when the user's authorization restricts editing
                // to their own lines; otherwise any line can be opened.
                if (DifferentSalesman && sData.ActiveUser.AuthorizationDetail.EditOnlyOwnLines)
                {
                    this.lstSelectedItems.SelectedItem = null;

                    await Task.Delay(50);

                    sData.ShortMessage("Sadece kendi fiş kalemlerinizi değiştirebilirsiniz.");
                    return;
                }

                sData.showIndicator(indicator);

                eStockCard card = null;

                using (wStockManager _sM = new wStockManager())
                {
                    // The stock card is looked up by the line's stock code and line type, and the
                    // manager is disposed right after the call.
                    card = await _sM.GetCard(et.STOCK_CODE, et.LINETYPE);
                }

                // No card means the editor cannot be opened, so the indicator is hidden before the
                // alert waits for the user.
                if (card == null)
                {
                    this.lstSelectedItems.SelectedItem = null;

                    sData.hideIndicator(indicator);

                    await DisplayAlert("Hata !", "Ürün bulunamadı. Ürünün pasif olmadığından emin olun.", "Tamam");
                    return;
                }

                this.lstSelectedItems.SelectedItem = null;

                // The editor receives the card, the existing line, true and the line type. On
                // return, OnAppearing reloads the list.
                await this.Navigation.PushAsync(new Stock.ItemLine(card, et, true, et.LINETYPE));

                sData.hideIndicator(indicator);
            }
        }

        /// <summary>
        /// Checks the same own-lines permission as UpdateLine, then asks for confirmation. Only a
        /// confirmed, successful delete reloads the list.
        /// </summary>
        async private void DeleteLine(eTempItemLine et, bool DifferentSalesman)
        {
            if (et != null)
            {
                if (DifferentSalesman && sData.ActiveUser.AuthorizationDetail.EditOnlyOwnLines)
                {
                    this.lstSelectedItems.SelectedItem = null;

                    await Task.Delay(50);

                    sData.ShortMessage("Sadece kendi fiş kalemlerinizi silebilirsiniz.");
                    return;
                }

                if (await DisplayAlert("Uyarı", "Seçili ürün silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
                {
                    sData.showIndicator(indicator);

                    using (FicheLocalDB DB = new FicheLocalDB())
                    {
                        eOperationResult<eTempItemLine> Result;

                        // The database reports success or failure through Result rather than a
                        // return value; Result.Message is shown when it fails.
                        DB.DeleteLine(et, out Result);

                        if (Result.IsSucceeded)
                        {
                            // Reloading with the search bar's current text keeps the user's filter
                            // after the deleted line disappears.
                            this.getItemsList(this.txtSearchBar.Text);
                            await Task.Delay(50);

                            sData.hideIndicator(indicator);

                            sData.ShortMessage("Kayıt başarıyla silindi.");
                        }
                        else
                        {
                            this.lstSelectedItems.SelectedItem = null;

                            sData.hideIndicator(indicator);

                            await DisplayAlert("Hata !", Result.Message, "Tamam");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete image in a row. Its binding context is that row's line, so it skips the action
        /// sheet, but DeleteLine still asks for confirmation.
        /// </summary>
        void imgDelete_Tapped(object sender, EventArgs e)
        {
            Image SenderImage = sender as Image;

            if (SenderImage != null)
            {
                eTempItemLine tempItemLine = SenderImage.BindingContext as eTempItemLine;

                if (tempItemLine != null)
                {
                    bool AnotherSalesmanLine = (tempItemLine.SALESMAN_CODE != sData.ActiveUser.UserDetail.Salesman.CODE);

                    DeleteLine(tempItemLine, AnotherSalesmanLine);
                }
            }
        }

        /// <summary>
        /// Update image in a row; goes straight to UpdateLine with the row's line, without the
        /// action sheet.
        /// </summary>
        void imgUpdate_Tapped(object sender, EventArgs e)
        {
            Image SenderImage = sender as Image;

            if (SenderImage != null)
            {
                eTempItemLine tempItemLine = SenderImage.BindingContext as eTempItemLine;

                if (tempItemLine != null)
                {
                    bool AnotherSalesmanLine = (tempItemLine.SALESMAN_CODE != sData.ActiveUser.UserDetail.Salesman.CODE);

                    UpdateLine(tempItemLine, AnotherSalesmanLine);
                }
            }
        }

        /// <summary>
        /// Tappable layout in a row; behaves like the update image, using the layout's binding
        /// context as the line.
        /// </summary>
        void stckUpdate_Tapped(object sender, EventArgs e)
        {
            StackLayout SenderStack = sender as StackLayout;

            if (SenderStack != null)
            {
                eTempItemLine tempItemLine = SenderStack.BindingContext as eTempItemLine;

                if (tempItemLine != null)
                {
                    bool AnotherSalesmanLine = (tempItemLine.SALESMAN_CODE != sData.ActiveUser.UserDetail.Salesman.CODE);

                    UpdateLine(tempItemLine, AnotherSalesmanLine);
                }
            }
        }
    }
}
