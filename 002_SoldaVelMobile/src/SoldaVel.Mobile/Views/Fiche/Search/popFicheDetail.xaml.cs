/*
 * Shows a popup with a fiche's header and lines, where two segments switch between a searchable
 * line list and the header details bound from _Fiche. When opened for order confirmation, it drops
 * lines that have a nonzero shipped amount. The user can then mark each remaining line as
 * confirmed (1) or closed (2) with a reason from the picker, or set all of them at once with the
 * switch, and btnConfirm sends the marked lines to wFicheManager.ChangeFicheStatus. DetailItemLine
 * is the shared refresh path: every state change calls it again to rebuild the list source and the
 * amount total. On disappearing in confirm mode, _result is posted through MessagingCenter under
 * "pageClosed".
 */
using SoldaVel.EntityMain.Common.Order;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Fiche;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popFicheDetail : PopupPage
    {
        /// <summary>
        /// Header used as the page's BindingContext; its SOURCE chooses the close reason list and
        /// whether order amount rows are shown.
        /// </summary>
        private eTempFiche _Fiche;
        /// <summary>
        /// This is the same list object as Fiche.FicheLines, so the RemoveAll in confirm mode also
        /// removes lines from the caller's fiche.
        /// </summary>
        private List<eTempItemLine> _Line;
        private bool _FromOrderTracking;
        private bool _FromOrderConfirm;
        /// <summary>
        /// Loaded only in confirm mode; picker items sit one position after their list index
        /// because of the leading entry.
        /// </summary>
        private List<eOrderCloseReason> _OrderCloseReasonList;
        /// <summary>
        /// Line whose tap opened the picker; the picker handler writes the chosen reason onto it.
        /// </summary>
        private eTempItemLine _SelectedLine;
        /// <summary>
        /// Stays empty unless a save succeeds, then becomes "ok"; listeners of "pageClosed" receive
        /// it.
        /// </summary>
        private string _result = "";
        /// <summary>
        /// With a null Fiche the fields keep their defaults, both flags stay false and
        /// DetailItemLine shows an empty list with a zero total.
        /// </summary>
        public popFicheDetail(FICHE Fiche, bool FromOrderTracking = false, bool FromOrderConfirm = false)
        {
            if (Fiche != null)
            {
                _Line = Fiche.FicheLines;
                _Fiche = Fiche.FicheHeader;
                _FromOrderTracking = FromOrderTracking;
                _FromOrderConfirm = FromOrderConfirm;
            }
            InitializeComponent();

            if (_FromOrderConfirm)
            {
                if (_Line != null && _Line.Count > 0)
                {
                    // Only lines with nothing shipped stay open for confirmation; lines shipped 0,
                    // 2 and 0 leave two lines.
                    _Line.RemoveAll(r => r.SHIPPED_AMOUNT != 0);
                }

                btnConfirm.IsVisible = true;
                stackSelectAll.IsVisible = true;
                using (GeneralLocalDB _gLocalDB = new GeneralLocalDB())
                {
                    // SOURCE 5 reads the offer close reasons, any other value reads the order
                    // close reasons.
                    _OrderCloseReasonList = _Fiche.SOURCE == 5 ? _gLocalDB.GetOfferCloseReasonList() : _gLocalDB.GetOrderCloseReasonList();
                    if (_OrderCloseReasonList != null && _OrderCloseReasonList.Count > 0)
                    {
                        // This entry matches no reason name, so picking it takes the else branch
                        // of the picker handler and clears the line's mark.
                        PickerOrderCloseReason.Items.Add("(Onayı Kaldır)");
                        foreach (eOrderCloseReason item in _OrderCloseReasonList)
                        {
                            PickerOrderCloseReason.Items.Add(item.Name);
                        }
                    }
                    else
                    {
                        PickerOrderCloseReason.Items.Add("(Onayı Kaldır)");
                    }
                }
            }

            DetailItemLine();
            base.BindingContext = _Fiche;

            // Segment order matches the indices in SegmentControl_SelectionChanged: 0 shows lines,
            // 1 shows the header.
            List<string> ls = new List<string>()
                { "Ürünler", "Fiş Bilgisi" };

            SegmentControl.ItemsSource = ls;
            SegmentControl.VisibleSegmentsCount = ls.Count;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance with no search text, so an earlier filter is dropped and
            // the marks are redrawn.
            DetailItemLine();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (_FromOrderConfirm) 
            {
                MessagingCenter.Send<popFicheDetail, string>(this, "pageClosed", _result);
            }
            base.OnDisappearing();
        }

        /// <summary>
        /// Returning false means a tap outside the popup does not dismiss it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(50);
            // PopAllPopupAsync closes every open popup, not only this one.
            await Navigation.PopAllPopupAsync(true);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            DetailItemLine(e.NewTextValue);
        }

        /// <summary>
        /// Filters by substring on name, stock code or barcode in lower, upper and original case,
        /// then sets the list source and sums AMOUNT. For example, "ab" matches "XAB-1" through the
        /// upper-case test. The total is formatted with N0: group separators for the current
        /// culture and no decimals.
        /// </summary>
        private void DetailItemLine(string SearchText = "")
        {
            var lines = _Line;
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                lines = lines.Where(c => c.STOCK_NAME.ToLower().Contains(SearchText.ToLower()) ||
                     c.STOCK_CODE.ToLower().Contains(SearchText.ToLower()) ||
                     c.BARCODE.ToLower().Contains(SearchText.ToLower()) ||
                     c.STOCK_NAME.ToUpper().Contains(SearchText.ToUpper()) ||
                     c.STOCK_CODE.ToUpper().Contains(SearchText.ToUpper()) ||
                     c.BARCODE.ToUpper().Contains(SearchText.ToUpper()) ||
                     c.STOCK_NAME.Contains(SearchText) ||
                     c.STOCK_CODE.Contains(SearchText) ||
                     c.BARCODE.Contains(SearchText)).ToList();
            }

            if (lines != null)
            {
                // Builds a new list on each call, so the ListView gets a different ItemsSource and
                // rebuilds its cells, which makes viewDetail_Appearing apply the state colours
                // again.
                var list = lines.ToList();
                lstItemList.ItemsSource = list;
                var totalClosedAmount = list.Sum(i => i.AMOUNT);
                lblListAmountTotal.Text = "Miktar : " + totalClosedAmount.ToString("N0");
            }
            else
            {
                lstItemList.ItemsSource = lines;
                lblListAmountTotal.Text = "Miktar : 0";
            }
        }

        private void lstItemList_Refreshing(object sender, EventArgs e)
        {
            DetailItemLine();
            lstItemList.IsRefreshing = false;
        }

        /// <summary>
        /// In confirm mode a tap on an unmarked line sets it to 1, and a tap on a confirmed line
        /// focuses the picker so a close reason can be chosen. A tap on a closed line (2) sets it
        /// back to 0.
        /// </summary>
        private void lstItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (_FromOrderConfirm)
            {
                _SelectedLine = lstItemList.SelectedItem as eTempItemLine;
                if (_SelectedLine != null)
                {
                    if (_SelectedLine.isCONFIRMED == 1)
                    {
                        PickerOrderCloseReason.Focus();
                    }
                    else 
                    {
                        _SelectedLine.isCONFIRMED = _SelectedLine.isCONFIRMED == 0 ? 1 : 0;
                        // Clearing the selection lets the same row raise ItemSelected again on its
                        // next tap.
                        lstItemList.SelectedItem = null;
                        DetailItemLine();
                    }
                    
                }
            }
            else 
            {
                lstItemList.SelectedItem = null;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    // On tablets each side margin is a sixth of the width, so a width of 1200
                    // gives 200 per side and leaves 800 for the content.
                    stackPage.Margin = new Thickness((width / 6), 50, (width / 6), 50);
                }

                base.OnSizeAllocated(width, height);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs for each cell as it appears. It shows the explanation row only when LINEEXP has
        /// text and shows the order amount row for SOURCE 3. In confirm mode it colours the frame
        /// green for 1, red for 2 and transparent otherwise.
        /// </summary>
        private void viewDetail_Appearing(object sender, EventArgs e)
        {
            ViewCell view = (ViewCell)sender;
            eTempItemLine model = view.BindingContext as eTempItemLine;
            if (model != null)
            {
                StackLayout lineExp = view.FindByName<StackLayout>("stackLineExp");
                if (lineExp != null)
                {
                    lineExp.IsVisible = !string.IsNullOrWhiteSpace(model.LINEEXP);
                }

                if (_Fiche.SOURCE == 3)
                {
                    StackLayout stackAmount = view.FindByName<StackLayout>("stackOrderAmount");
                    if (stackAmount != null)
                    {
                        stackAmount.IsVisible = true;
                    }
                }
                if (_FromOrderConfirm)
                {
                    Frame frame = view.FindByName<Frame>("frameLine");
                    if (model.isCONFIRMED == 1)
                    {
                        frame.BackgroundColor = Color.FromRgb(195, 222, 183);
                    }
                    else if (model.isCONFIRMED == 2)
                    {
                        frame.BackgroundColor = Color.FromRgb(255, 204, 203);
                    }
                    else
                    {
                        frame.BackgroundColor = Color.Transparent;
                    }
                }
            }
        }

        private void SegmentControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    {
                        stackHeader.IsVisible = false;
                        stackLine.IsVisible = true;
                        break;
                    }
                case 1:
                    {
                        stackHeader.IsVisible = true;
                        stackLine.IsVisible = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends one eOrderConfirmOrClose for each line whose mark is nonzero, carrying
        /// ORDER_LINE_RECNO, the mark and CLOSEREASON; unmarked lines are left out. Nothing is sent
        /// unless the user accepts the dialog.
        /// </summary>
        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            if (_FromOrderConfirm)
            {
                if (_Line != null && _Line.Count > 0)
                {
                    List<eOrderConfirmOrClose> ProcessList = new List<eOrderConfirmOrClose>();
                    for (int i = 0; i < _Line.Count; i++)
                    {
                        eOrderConfirmOrClose prs = null;
                        if (_Line[i].isCONFIRMED != 0)
                        {
                            prs = new eOrderConfirmOrClose();
                            prs.RECNO = _Line[i].ORDER_LINE_RECNO;
                            prs.STATUS = _Line[i].isCONFIRMED;
                            prs.REJECTCODE = _Line[i].CLOSEREASON;
                            ProcessList.Add(prs);
                        }
                    }

                    if (ProcessList != null && ProcessList.Count > 0)
                    {
                        bool answer = await DisplayAlert("Bilgi", "İşaretlenen satırların durumu ' Onaylandı/Kapandı ' olarak değiştirilecektir.", "Kaydet", "Vazgeç");
                        if (answer)
                        {
                            using (wFicheManager _ficheMng = new wFicheManager())
                            {
                                var changeResult = await _ficheMng.ChangeFicheStatus(ProcessList);
                                await Task.Delay(50);
                                // The service message is shown whether or not the change
                                // succeeded.
                                sData.ShortMessage(changeResult.Message);

                                if (changeResult.IsSucceeded)
                                {
                                    _result = "ok";
                                    // Disabling the button after success stops the same marks from
                                    // being sent again from this popup.
                                    btnConfirm.IsEnabled = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        sData.ShortMessage("İşaretlenmiş satır bulunamadı.");
                    }
                }
            }
        }

        /// <summary>
        /// Matches the picked item by name, not by index, so a duplicate name takes the first
        /// reason's Code. An item that matches no name, such as the leading entry, resets the
        /// selected line to 0 and clears its reason.
        /// </summary>
        private void PickerOrderCloseReason_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex becomes -1 when the Unfocused handler resets the picker, and that
            // change is ignored here.
            if (PickerOrderCloseReason.SelectedIndex > -1)
            {
                var i = _OrderCloseReasonList.FirstOrDefault(x => x.Name == PickerOrderCloseReason.SelectedItem.ToString());
                if (i != null)
                {
                    if (_SelectedLine != null)
                    {
                        _SelectedLine.isCONFIRMED = 2;
                        _SelectedLine.CLOSEREASON = i.Code;
                        DetailItemLine();
                        lstItemList.SelectedItem = null;
                    }
                }
                else 
                {
                    _SelectedLine.isCONFIRMED = 0;
                    _SelectedLine.CLOSEREASON = "";
                    DetailItemLine();
                    lstItemList.SelectedItem = null;
                }
            }
        }

        private void PickerOrderCloseReason_Unfocused(object sender, FocusEventArgs e)
        {
            lstItemList.SelectedItem = null;
            DetailItemLine();
            // Resetting to -1 makes picking the same reason for the next line count as a change,
            // so SelectedIndexChanged fires again.
            PickerOrderCloseReason.SelectedIndex = -1;
        }

        /// <summary>
        /// Switching on sets every remaining line to 1 and switching off sets every line to 0;
        /// either way this overwrites close marks (2) while leaving CLOSEREASON unchanged.
        /// </summary>
        private void SwConfirm_Toggled(object sender, ToggledEventArgs e)
        {
            if (swConfirm.IsToggled)
            {
                if (_FromOrderConfirm)
                {
                    if (_Line != null && _Line.Count > 0)
                    {
                        for (int i = 0; i < _Line.Count; i++)
                        {
                            _Line[i].isCONFIRMED = 1;
                        }
                        lstItemList.SelectedItem = null;
                        DetailItemLine();
                    }
                }
            }
            else
            {
                if (_FromOrderConfirm)
                {
                    if (_Line != null && _Line.Count > 0)
                    {
                        for (int i = 0; i < _Line.Count; i++)
                        {
                            _Line[i].isCONFIRMED = 0;
                        }
                        lstItemList.SelectedItem = null;
                        DetailItemLine();
                    }
                }
            }
        }

        private void TapSelectAll_Tapped(object sender, EventArgs e)
        {
            // Flipping the switch raises Toggled, so SwConfirm_Toggled does the marking.
            swConfirm.IsToggled = !swConfirm.IsToggled;
        }
    }
}
