/*
 * A popup page for editing a fiche's six general discount rates and its static discount setting.
 * The constructor loads the fiche's discount entries from the local fiche store into six
 * rate/total rows, shows the main currency code, and fills a picker with customer discount
 * matrices. It then restores the static-discount switch and its label from the fiche. Calculating
 * parses the six rate fields back into the loaded entries and passes them to the fiche store.
 * Toggling the switch writes the picked matrix's rates onto the fiche and saves it. When the page
 * disappears, it broadcasts "ok" or an empty string under "popGeneralDiscount".
 */
using SoldaVel.EntityMain.Common.Discount;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Stock;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralDiscount : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The fiche being edited; the toggle handler changes its static-discount fields in place
        /// and saves it.
        /// </summary>
        private eTempFiche _TempFiche;
        /// <summary>
        /// Discount entries loaded for the fiche; entry i drives row i+1 and receives that row's
        /// parsed rate on calculation.
        /// </summary>
        private List<eDiscount> _GenDiscList;
        /// <summary>
        /// Customer discount matrices; their names fill the picker in list order, and picked names
        /// are matched back against this list.
        /// </summary>
        List<eDiscountMatris> _DiscountList;
        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped, so the buttons
        /// close it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Sends Result to subscribers of "popGeneralDiscount" as the page goes away, so they can
        /// tell a completed calculation ("ok") from a close ("").
        /// </summary>
        protected override void OnDisappearing()
        {
            MessagingCenter.Send<GeneralDiscount, string>(this, "popGeneralDiscount", Result);
            base.OnDisappearing();
        }
        /// <summary>
        /// Stays empty unless CalculateDiscount succeeds, so any other dismissal reports an empty
        /// result.
        /// </summary>
        string Result = "";
        /// <summary>
        /// While false, SwStaticDiscount_Toggled returns at once; the constructor clears it so
        /// setting the switch from the fiche does not rewrite and save the fiche.
        /// </summary>
        bool ToggleEvent = true;
        public GeneralDiscount(eTempFiche Fiche)
        {
            _TempFiche = Fiche;
            InitializeComponent();
            // The numeric fields are non-editable while showDiscounts fills them, then editable
            // again.
            SetDisableNumericItem();
            InitializeDiscount();
            showDiscounts();
            SetEnableNumericItem();
            using (CurrencyLocalDB CLDB = new CurrencyLocalDB())
            {
                var currency = CLDB.GetCurrency(_TempFiche.MAIN_CURRENCY_NO);
                if (currency != null)
                {
                    lblMainCurrencyCode.Text = currency.CURCODE;
                }
            }
            using (StockLocalDB slDB = new StockLocalDB())
            {
                // Each matrix name is added to the picker, so picker index i matches
                // _DiscountList[i].
                _DiscountList = slDB.GetStockCustomerDiscountList();
                if (_DiscountList != null && _DiscountList.Count > 0)
                {
                    for (int i = 0; i < _DiscountList.Count; i++)
                    {
                        PickerDiscount.Items.Add(_DiscountList[i].NAME);
                    }
                }
            }

            ToggleEvent = false;
            swStaticDiscount.IsToggled = Fiche.STATICDISCOUNT;
            if (swStaticDiscount.IsToggled && !string.IsNullOrWhiteSpace(Fiche.STATICDISCOUNTSTRING))
            {
                // The stored string is six rates joined by '~' (as written in
                // SwStaticDiscount_Toggled); the label shows the six parts joined by '-'.
                string[] Rates = Fiche.STATICDISCOUNTSTRING.Split('~');
                if (Rates != null && Rates.Length != 0)
                {
                    lblDiscounts.Text = Rates[0].ToString() + "-" + Rates[1].ToString() + "-" + Rates[2].ToString() + "-" + Rates[3].ToString() + "-" + Rates[4].ToString() + "-" + Rates[5].ToString();
                }

            }
            // Switch events go back to normal handling only after the saved state is restored.
            ToggleEvent = true;
        }
        void SetDisableNumericItem()
        {
            txtDiscrate1.IsEditable = false;
            txtDiscTotal1.IsEditable = false;
            txtDiscrate2.IsEditable = false;
            txtDiscTotal2.IsEditable = false;
            txtDiscrate3.IsEditable = false;
            txtDiscTotal3.IsEditable = false;
            txtDiscrate4.IsEditable = false;
            txtDiscTotal4.IsEditable = false;
            txtDiscrate5.IsEditable = false;
            txtDiscTotal5.IsEditable = false;
            txtDiscrate6.IsEditable = false;
            txtDiscTotal6.IsEditable = false;
        }
        void SetEnableNumericItem()
        {
            txtDiscrate1.IsEditable = true;
            txtDiscTotal1.IsEditable = true;
            txtDiscrate2.IsEditable = true;
            txtDiscTotal2.IsEditable = true;
            txtDiscrate3.IsEditable = true;
            txtDiscTotal3.IsEditable = true;
            txtDiscrate4.IsEditable = true;
            txtDiscTotal4.IsEditable = true;
            txtDiscrate5.IsEditable = true;
            txtDiscTotal5.IsEditable = true;
            txtDiscrate6.IsEditable = true;
            txtDiscTotal6.IsEditable = true;
        }
        /// <summary>
        /// Must run before showDiscounts, which reads the list this fills.
        /// </summary>
        void InitializeDiscount()
        {
            using (FicheLocalDB FLDB = new FicheLocalDB())
            {
                _GenDiscList = FLDB.GetAllDiscount(_TempFiche.ID);
            }
        }

        /// <summary>
        /// Maps list position to row: with three entries, rows 1–3 are filled and rows 4–6 keep
        /// their XAML text; entries past the sixth are ignored.
        /// </summary>
        void showDiscounts()
        {
            if (_GenDiscList != null && _GenDiscList.Count > 0)
            {
                for (int i = 0; i < _GenDiscList.Count; i++)
                {
                    eDiscount _dsc = _GenDiscList[i];
                    switch (i)
                    {
                        case 0:
                            txtDiscrate1.Text = sData.convertStringFromDouble("N2", _dsc.DISCPER);
                            txtDiscTotal1.Text = sData.convertStringFromDouble("N2", _dsc.TOTAL);
                            break;
                        case 1:
                            txtDiscrate2.Text = sData.convertStringFromDouble("N2", _dsc.DISCPER);
                            txtDiscTotal2.Text = sData.convertStringFromDouble("N2", _dsc.TOTAL);
                            break;
                        case 2:
                            txtDiscrate3.Text = sData.convertStringFromDouble("N2", _dsc.DISCPER);
                            txtDiscTotal3.Text = sData.convertStringFromDouble("N2", _dsc.TOTAL);
                            break;
                        case 3:
                            txtDiscrate4.Text = sData.convertStringFromDouble("N2", _dsc.DISCPER);
                            txtDiscTotal4.Text = sData.convertStringFromDouble("N2", _dsc.TOTAL);
                            break;
                        case 4:
                            txtDiscrate5.Text = sData.convertStringFromDouble("N2", _dsc.DISCPER);
                            txtDiscTotal5.Text = sData.convertStringFromDouble("N2", _dsc.TOTAL);
                            break;
                        case 5:
                            txtDiscrate6.Text = sData.convertStringFromDouble("N2", _dsc.DISCPER);
                            txtDiscTotal6.Text = sData.convertStringFromDouble("N2", _dsc.TOTAL);
                            break;
                    }
                }
            }
        }
        private async void btnCalculateDiscount_Clicked(object sender, EventArgs e)
        {
            await CalculateDiscount();
        }

        /// <summary>
        /// Blank rate fields count as 0; other text goes through sData.convertDoubleFromString. The
        /// six rates are written into the first six loaded entries, so the list must hold at least
        /// six. The total fields are not read here.
        /// </summary>
        async Task CalculateDiscount()
        {
            using (FicheLocalDB FLDB = new FicheLocalDB())
            {
                double d1 = string.IsNullOrWhiteSpace(txtDiscrate1.Text) ? 0 : sData.convertDoubleFromString(txtDiscrate1.Text);
                double d2 = string.IsNullOrWhiteSpace(txtDiscrate2.Text) ? 0 : sData.convertDoubleFromString(txtDiscrate2.Text);
                double d3 = string.IsNullOrWhiteSpace(txtDiscrate3.Text) ? 0 : sData.convertDoubleFromString(txtDiscrate3.Text);
                double d4 = string.IsNullOrWhiteSpace(txtDiscrate4.Text) ? 0 : sData.convertDoubleFromString(txtDiscrate4.Text);
                double d5 = string.IsNullOrWhiteSpace(txtDiscrate5.Text) ? 0 : sData.convertDoubleFromString(txtDiscrate5.Text);
                double d6 = string.IsNullOrWhiteSpace(txtDiscrate6.Text) ? 0 : sData.convertDoubleFromString(txtDiscrate6.Text);
                // disc is the same list object as _GenDiscList, so the rate changes reach the list
                // passed to CalculateGeneralDiscount.
                var disc = _GenDiscList;
                disc[0].DISCPER = d1;
                disc[1].DISCPER = d2;
                disc[2].DISCPER = d3;
                disc[3].DISCPER = d4;
                disc[4].DISCPER = d5;
                disc[5].DISCPER = d6;

                await FLDB.CalculateGeneralDiscount(_GenDiscList);
                // Set before popping so OnDisappearing broadcasts "ok".
                Result = "ok";
                await Task.Delay(100);
                // PopAllPopupAsync removes every popup on the stack, not only this page.
                await Navigation.PopAllPopupAsync(true);
            }
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // Cleared so a close after nothing was calculated broadcasts an empty result.
            Result = "";
            await Task.Delay(100);
            await Navigation.PopAllPopupAsync(true);
        }

        /// <summary>
        /// Turning the switch on needs a picked matrix. A match stores its six rates, each
        /// formatted "N2" and joined by '~', in STATICDISCOUNTSTRING. With no selection or no
        /// matching name, STATICDISCOUNT is reset to false and the string is cleared. Turning it
        /// off also clears the string. Every path that gets past the ToggleEvent check saves the
        /// fiche.
        /// </summary>
        private void SwStaticDiscount_Toggled(object sender, ToggledEventArgs e)
        {
            if (!ToggleEvent) return;
            _TempFiche.STATICDISCOUNT = swStaticDiscount.IsToggled;
            if (_TempFiche.STATICDISCOUNT)
            {
                double dsc1 = 0, dsc2 = 0, dsc3 = 0, dsc4 = 0, dsc5 = 0, dsc6 = 0;
                if (PickerDiscount.SelectedIndex != -1)
                {
                    string Name = PickerDiscount.SelectedItem.ToString();
                    if (_DiscountList != null && _DiscountList.Count > 0 && !String.IsNullOrWhiteSpace(Name))
                    {
                        // FirstOrDefault means duplicate matrix names resolve to the first
                        // matching entry.
                        var matris = _DiscountList.FirstOrDefault(f => f.NAME == Name);
                        if (matris != null)
                        {
                            dsc1 = matris.DISCOUNT1RATE;
                            dsc2 = matris.DISCOUNT2RATE;
                            dsc3 = matris.DISCOUNT3RATE;
                            dsc4 = matris.DISCOUNT4RATE;
                            dsc5 = matris.DISCOUNT5RATE;
                            dsc6 = matris.DISCOUNT6RATE;
                            _TempFiche.STATICDISCOUNTSTRING = sData.convertStringFromDouble("N2", dsc1) + "~" +
                                sData.convertStringFromDouble("N2", dsc2) + "~" +
                                sData.convertStringFromDouble("N2", dsc3) + "~" +
                                sData.convertStringFromDouble("N2", dsc4) + "~" +
                                sData.convertStringFromDouble("N2", dsc5) + "~" +
                                sData.convertStringFromDouble("N2", dsc6);
                        }
                        else
                        {
                            // The switch is on in this branch, so the fiche flag is set back to
                            // false.
                            if (swStaticDiscount.IsToggled)
                                _TempFiche.STATICDISCOUNT = false;
                            _TempFiche.STATICDISCOUNTSTRING = "";
                        }
                    }
                    else
                    {
                        if (swStaticDiscount.IsToggled)
                            _TempFiche.STATICDISCOUNT = false;
                        _TempFiche.STATICDISCOUNTSTRING = "";
                    }

                }
                else
                {
                    if (swStaticDiscount.IsToggled)
                        _TempFiche.STATICDISCOUNT = false;
                    _TempFiche.STATICDISCOUNTSTRING = "";
                    // A short message asks the user to pick a discount from the list first.
                    sData.ShortMessage("Lütfen listeden indirim seçin!");
                }
            }
            else
            {
                if (swStaticDiscount.IsToggled)
                    _TempFiche.STATICDISCOUNT = false;
                // On this path the flag is already false from the switch state, so only the string
                // needs clearing.
                _TempFiche.STATICDISCOUNTSTRING = "";
            }
            using (FicheLocalDB FDB = new FicheLocalDB())
            {
                var UPResult_TempFiche = new Model.eOperationResult<eTempFiche>();
                // The save is reported through the out result; on failure a short message is
                // shown, and the fiche object keeps its in-memory changes.
                FDB.UpdateFiche(_TempFiche, out UPResult_TempFiche);
                if (!UPResult_TempFiche.IsSucceeded)
                {
                    sData.ShortMessage("Fiş güncellenemedi.");
                }
            }

        }

        /// <summary>
        /// Only shows the selected matrix's six rates, joined by '-', in the label. The fiche's
        /// static discount string is written in SwStaticDiscount_Toggled, so a new pick while the
        /// switch is on reaches the fiche only when the switch is toggled again.
        /// </summary>
        private void PickerDiscount_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerDiscount.SelectedIndex != -1)
            {
                string Name = PickerDiscount.SelectedItem.ToString();
                if (_DiscountList != null && _DiscountList.Count > 0 && !String.IsNullOrWhiteSpace(Name))
                {
                    var matris = _DiscountList.FirstOrDefault(f => f.NAME == Name);
                    if (matris != null)
                    {
                        double dsc1 = matris.DISCOUNT1RATE;
                        double dsc2 = matris.DISCOUNT2RATE;
                        double dsc3 = matris.DISCOUNT3RATE;
                        double dsc4 = matris.DISCOUNT4RATE;
                        double dsc5 = matris.DISCOUNT5RATE;
                        double dsc6 = matris.DISCOUNT6RATE;
                        lblDiscounts.Text = sData.convertStringFromDouble("N2", dsc1) + "-" +
                                            sData.convertStringFromDouble("N2", dsc2) + "-" +
                                            sData.convertStringFromDouble("N2", dsc3) + "-" +
                                            sData.convertStringFromDouble("N2", dsc4) + "-" +
                                            sData.convertStringFromDouble("N2", dsc5) + "-" +
                                            sData.convertStringFromDouble("N2", dsc6);
                    }
                }
            }
        }
    }
}
