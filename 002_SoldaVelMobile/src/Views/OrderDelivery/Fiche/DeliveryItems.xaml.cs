/*
 * Shows the item lines of the active delivery fiche as a searchable list and lets an authorised
 * user deliver one line or all lines at once. Every display path rereads the lines from
 * OrderDeliveryLocalDB for sData.ActiveFiche, so _LineList is a working copy that each load
 * replaces. Each list cell colours itself as it appears, from its shipped and ordered amounts.
 * Choosing a line hands it to DeliveryAmount through static fields before the parent page moves to
 * the amount page. The switch rewrites the shipped amounts of all lines and then reloads the list.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Stock;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryItems : mCntPage {
        /// <summary>
        /// Holds the lines from the last database read. The list passed to the constructor is
        /// replaced by the first load in OnAppearing.
        /// </summary>
        IList<eTempItemLine> _LineList;

        public DeliveryItems(List<eTempItemLine> LineList) {
            _LineList = LineList;

            InitializeComponent();
            IconImageSource = "listFiche.png";
            Title = "Ürünler";
            
            sData.hideIndicator(indicator);
            // The deliver-all switch and its label are shown only to users whose authorisation has
            // ManualOrderDelivery. The same flag gates single-line delivery in
            // lstItemList_ItemSelected.
            swDeliveryAll.IsVisible = sData.ActiveUser.AuthorizationDetail.ManualOrderDelivery;
            lblDeliveryAll.IsVisible = sData.ActiveUser.AuthorizationDetail.ManualOrderDelivery;
        }

        protected override void OnAppearing() {
            // Reloads with the current search text, so coming back to this page shows freshly read
            // shipped amounts under the same filter.
            getItemsList(txtSearchBar.Text);

            base.OnAppearing();
        }

        #region Methods
        /// <summary>
        /// Reads the fiche's lines and orders them by REMAINED_AMOUNT from largest to smallest, so
        /// lines with the most left to deliver come first. It then filters them if needed, binds
        /// them and writes the totals label. The default empty SearchText skips the filter.
        /// </summary>
        void getItemsList(String SearchText = "") {
            using (OrderDeliveryLocalDB db = new OrderDeliveryLocalDB()) {
                _LineList = db.GetLineList(sData.ActiveFiche.FicheID);

                if (_LineList != null && _LineList.Count > 0) {
                    var q = _LineList.OrderByDescending(g => g.REMAINED_AMOUNT).ToList();

                    if (!String.IsNullOrEmpty(SearchText)) {
                        // A line matches when the search text occurs in its stock code, stock name
                        // or barcode, compared in lower case, in upper case or as typed. Any one
                        // match is enough, so "abc" matches a code "ABC-1".
                        q = q.Where(c => 
                        c.STOCK_CODE.ToLower().Contains(SearchText.ToLower()) || 
                        c.STOCK_NAME.ToLower().Contains(SearchText.ToLower()) || 
                        c.BARCODE.ToLower().Contains(SearchText.ToLower()) || 
						c.STOCK_CODE.ToUpper().Contains(SearchText.ToUpper()) ||
						c.STOCK_NAME.ToUpper().Contains(SearchText.ToUpper()) ||
						c.BARCODE.ToUpper().Contains(SearchText.ToUpper()) ||
                        c.STOCK_CODE.Contains(SearchText) || 
                        c.STOCK_NAME.Contains(SearchText) ||
						c.BARCODE.Contains(SearchText)
						).ToList();
                    }

                    if (q != null) {
                        // The filtered, sorted copy replaces _LineList, so the bound list and the
                        // totals below use the same lines.
                        _LineList = q.ToList();

                        lstItemList.ItemsSource = _LineList;
                        // Totals are summed over the filtered lines only, and Kalan uses the
                        // stored REMAINED_AMOUNT rather than AMOUNT minus SHIPPED_AMOUNT. For two
                        // lines with AMOUNT 5 and 3 and SHIPPED_AMOUNT 2 and 3, Miktar is 8 and
                        // Teslim is 5, each formatted with two decimals.
                        lblItemCount.Text = "Miktar : " + _LineList.Sum(f => f.AMOUNT).ToString("N2") + "  Teslim : " + _LineList.Sum(f => f.SHIPPED_AMOUNT).ToString("N2") + "  Kalan : " + _LineList.Sum(f => f.REMAINED_AMOUNT).ToString("N2");
                    }
                } else {
                    System.Threading.Tasks.Task.Delay(50);
                    // Shown only when the database returns no lines for the fiche. A search that
                    // matches nothing instead binds an empty list with zero totals.
                    sData.ShortMessage("Gösterilecek ürün bulunamadı.");
                }
            }
        }

        #endregion
        #region Events
        async void lstItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // Setting SelectedItem back to null raises this event again, and this check makes that
            // second call do nothing.
            if (lstItemList.SelectedItem != null) {
                if (sData.ActiveUser.AuthorizationDetail.ManualOrderDelivery) {
                    eTempItemLine line = e.SelectedItem as eTempItemLine;

                    if (line != null) {
                        String Answer = await DisplayActionSheet("Seçim", "Vazgeç", null, new string[] { "Ürünü Teslim Et" });

                        // Any answer other than the cancel text starts delivery of the line, since
                        // the sheet offers only one other option.
                        if (Answer != "Vazgeç") {
                            lstItemList.SelectedItem = null;
                            // The line and the manual flag are passed through static fields on
                            // DeliveryAmount. They must be set before GotoAmountPage on the
                            // parent, which is cast to pageDeliveryOrder, shows the amount page.
                            DeliveryAmount._TempLine = line;
                            DeliveryAmount._FromManualDelivery = true;

                            (this.Parent as pageDeliveryOrder).GotoAmountPage();
                        } else {
                            lstItemList.SelectedItem = null;
                        }
                    }
                } else {
                    // Users without ManualOrderDelivery can view lines, but their selection is
                    // cleared at once.
                    lstItemList.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Runs as each list cell appears and styles it from its bound line. Controls are looked up
        /// by name inside the cell's frame, and stackLabels is searched on frmMain only after
        /// grdMain is found there.
        /// </summary>
        void viewItemList_Appearing(object sender, EventArgs e) {
            using (StockLocalDB stockDB = new StockLocalDB()) {
                double remainingAmount = 0;
                double deliveryAmount = 0;
                double amount = 0;

                ViewCell vwItem = (ViewCell)sender;

                if (vwItem != null) {
                    eTempItemLine line = vwItem.BindingContext as eTempItemLine;

                    if (line != null) {
                        Frame frmMain = vwItem.FindByName<Frame>("frmMain");

                        if (frmMain != null) {
                            Grid grdMain = frmMain.FindByName<Grid>("grdMain");

                            StackLayout stackLabels = null;

                            if (grdMain != null) {
                                stackLabels = frmMain.FindByName<StackLayout>("stackLabels");

                                if (stackLabels != null) {
                                    Label lblDeliveryAmount = stackLabels.FindByName<Label>("lblDeliveryAmount");
                                    Label lblRemainingAmount = stackLabels.FindByName<Label>("lblRemainingAmount");
                                    Label lblAmount = stackLabels.FindByName<Label>("lblAmount");
                                    Label lblName = stackLabels.FindByName<Label>("lblName");
                                    Label lblWarehouse = stackLabels.FindByName<Label>("lblWarehouse");
                                    Label lblCode = stackLabels.FindByName<Label>("lblCode");
                                    Label lblExplain = stackLabels.FindByName<Label>("lblExplain");

                                    amount = line.AMOUNT;
                                    deliveryAmount = line.SHIPPED_AMOUNT;
                                    // Remaining is computed here as AMOUNT minus SHIPPED_AMOUNT,
                                    // so it can differ from the stored REMAINED_AMOUNT used for
                                    // sorting and totals. AMOUNT 10 with SHIPPED 4 shows Kalan :
                                    // 6.
                                    remainingAmount = amount - deliveryAmount;

                                    // The background is one of three colours, for fully shipped,
                                    // over-shipped and partly shipped lines. The comparisons use
                                    // exact double equality.
                                    if (deliveryAmount == amount) {
                                        frmMain.BackgroundColor = Color.FromRgb(195, 222, 183);
                                    } else if (deliveryAmount > amount) {
                                        frmMain.BackgroundColor = Color.FromHex("#2E5AA6");
                                    } else if (deliveryAmount < amount) {
                                        frmMain.BackgroundColor = Color.FromRgb(255, 204, 203);
                                    }

                                    // All labels start white for the coloured frame, and the
                                    // zero-shipped case below switches them back to black.
                                    lblDeliveryAmount.TextColor = Color.White;
                                    lblDeliveryAmount.Text = "Teslim : " + deliveryAmount.ToString(); 
                                    lblRemainingAmount.TextColor = Color.White;
                                    lblRemainingAmount.Text = "Kalan : " + remainingAmount.ToString();
                                    lblAmount.TextColor = Color.White;
                                    lblAmount.Text = "Miktar : " + amount.ToString();
                                    lblName.TextColor = Color.White;
                                    lblWarehouse.TextColor = Color.White;
                                    lblCode.TextColor = Color.White;
                                    lblExplain.TextColor = Color.White;
                                    
                                    // A line with nothing shipped overrides the colour chosen
                                    // above. AMOUNT 10 with SHIPPED 0 first falls into the partly
                                    // shipped case, then ends with a white frame and black text.
                                    if(line.SHIPPED_AMOUNT == 0) {
                                        frmMain.BackgroundColor = Color.White;
                                        lblDeliveryAmount.TextColor = Color.Black;
                                        lblRemainingAmount.TextColor = Color.Black;
                                        lblAmount.TextColor = Color.Black;
                                        lblName.TextColor = Color.Black;
                                        lblWarehouse.TextColor = Color.Black;
                                        lblCode.TextColor = Color.Black;
                                        lblExplain.TextColor = Color.Black;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each text change rereads the database and filters again.
        /// </summary>
        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e) {
            getItemsList(txtSearchBar.Text);
        }

        /// <summary>
        /// Turning the switch on sets every line's shipped amount to its full amount, and turning
        /// it off sets every shipped amount to zero. Each branch asks for confirmation, rereads the
        /// lines, and saves each line through PrepareTempLineForSave and then AddOrUpdateItemLine.
        /// </summary>
        async void SwDeliveryAll_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e) {
            if(swDeliveryAll.IsToggled) {
                if(await DisplayAlert("Bilgi", "Tüm kalemler teslim edilecektir. Emin misiniz?", "Evet", "Vazgeç")) {
                    using(OrderDeliveryLocalDB od = new OrderDeliveryLocalDB()) {
                        bool hasError = false;
                        _LineList = od.GetLineList(sData.ActiveFiche.FicheID);

                        if(_LineList != null && _LineList.Count > 0) {
                            for(int i = 0; i < _LineList.Count; i++) {
                                eTempItemLine line = _LineList[i];
                                line.SHIPPED_AMOUNT = line.AMOUNT;
                                // REMAINED_AMOUNT becomes 0 here: AMOUNT 7 gives SHIPPED 7 and
                                // remaining 0.
                                line.REMAINED_AMOUNT = line.AMOUNT - line.SHIPPED_AMOUNT;

                                eOperationResult<eTempItemLine> p = await od.PrepareTempLineForSave(line, true, line.LINETYPE);
                                // A clean preparation is saved, and hasError is set only if the
                                // save fails. p is reused as the save's out result.
                                if(p.IsSucceeded == true && p.IsWarning == false) {
                                    eTempItemLine m = p.ReturnData as eTempItemLine;

                                    od.AddOrUpdateItemLine(m, true, out p);
                                    if(p.IsSucceeded == false) {
                                        hasError = true;
                                    }
                                } else if(p.IsWarning == true) {
                                    eTempItemLine m = p.ReturnData as eTempItemLine;
                                    od.AddOrUpdateItemLine(m, true, out p);
                                    hasError = true;
                                }
                            }

                            // One alert after the loop covers any number of problem lines.
                            if(hasError == true) {
                                await DisplayAlert("Hata !", "Teslim edilmeye uygun olmayan ürünler vardır. Listenizi kontrol ediniz.", "Tamam");
                            }
                        }
                    }
                } else {
                    lstItemList.SelectedItem = null;
                }
            } else {
                if(await DisplayAlert("Bilgi", "Tüm kalemlerin teslim miktarı sıfırlanacaktır. Emin misiniz?", "Evet", "Vazgeç")) {
                    using(OrderDeliveryLocalDB od = new OrderDeliveryLocalDB()) {
                        bool hasError = false;
                        _LineList = od.GetLineList(sData.ActiveFiche.FicheID);

                        if(_LineList != null && _LineList.Count > 0) {
                            for(int i = 0; i < _LineList.Count; i++) {
                                eTempItemLine line = _LineList[i];
                                line.SHIPPED_AMOUNT = 0;
                                // After the reset, remaining equals the full amount: AMOUNT 7
                                // gives remaining 7.
                                line.REMAINED_AMOUNT = line.AMOUNT - line.SHIPPED_AMOUNT;

                                eOperationResult<eTempItemLine> p = await od.PrepareTempLineForSave(line, true, line.LINETYPE);
                                // Same save and error rules as in the deliver-all branch.
                                if(p.IsSucceeded == true && p.IsWarning == false) {
                                    eTempItemLine m = p.ReturnData as eTempItemLine;

                                    od.AddOrUpdateItemLine(m, true, out p);
                                    if(p.IsSucceeded == false) {
                                        hasError = true;
                                    }
                                } else if(p.IsWarning == true) {
                                    eTempItemLine m = p.ReturnData as eTempItemLine;
                                    od.AddOrUpdateItemLine(m, true, out p);
                                    hasError = true;
                                }
                            }

                            if(hasError == true) {
                                await DisplayAlert("Hata !", "Sıfırlanma işlemine uygun olmayan ürünler vardır. Listenizi kontrol ediniz.", "Tamam");
                            }
                        }
                    }
                } else {
                    lstItemList.SelectedItem = null;
                }
            }
            
            // Runs on every path, including a declined confirmation. It reloads without a filter,
            // so the list and totals show the saved amounts.
            getItemsList();
        }
        #endregion
    }
}
