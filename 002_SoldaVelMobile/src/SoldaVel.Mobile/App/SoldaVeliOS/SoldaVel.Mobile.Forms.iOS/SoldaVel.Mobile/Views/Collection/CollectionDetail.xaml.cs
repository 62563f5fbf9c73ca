/*
 * Collects one payment line for a collection fiche and writes it to the local collection database.
 * The constructor loads the cash and bank card lists once, and SetCashBankCode uses them to
 * prefill a default card for the chosen process type. The card can be replaced from the
 * popCashBankCard popup, which sends back a code and a name through MessagingCenter; the page
 * subscribes in OnAppearing and unsubscribes in OnDisappearing. On save, the form is checked, the
 * card matching the typed code is found in the loaded lists, its currency rate is added, and the
 * line is inserted. A successful insert resets the form for the next line.
 */
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Currency;
using SoldaVel.Mobile.Worker.Bank;
using SoldaVel.Mobile.Worker.Cash;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SoldaVel.Mobile.Views.Collection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollectionDetail : CustomControls.mCntPage
    {
        /// <summary>
        /// Filled only by FillLists; used both to pick default cards in SetCashBankCode and to look
        /// up the typed code at save time.
        /// </summary>
        IList<eCashCard> _cashCardList;
        IList<eBankCard> _bankCardList;
        int _CollectionType;
        /// <summary>
        /// Its CUSTOMER_NAME is the default payer text, both at start and after each reset in
        /// ClearAllItems.
        /// </summary>
        eCollectionFiche _Fiche;
        public CollectionDetail(eCollectionFiche Fiche, int CollectionType)
        {
            InitializeComponent();
            Title = "İşlem";
            this.Icon = "totalFiche.png";
            // Total stays read-only until OnAppearing makes it editable after its short delay.
            txtTotal.IsEditable = false;
            _Fiche = Fiche;
            _CollectionType = CollectionType;
            // When the type is 0, the picker is cut down to "Nakit" alone; otherwise it keeps its
            // existing items.
            if (_CollectionType == 0)
            {
                PickerProcessType.Items.Clear();
                PickerProcessType.Items.Add("Nakit");
            }
            // "Nakit" is the one item present in either case, so it is selected as the starting
            // type.
            PickerProcessType.SelectedItem = "Nakit";
            txtOriginalPayer.Text = _Fiche.CUSTOMER_NAME;
            dtExpDate.Date = sData.DateTimeFromDatabase(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            // Must run before SetCashBankCode, which reads both lists; in the other order the
            // lists are still null and the card fields stay empty.
            FillLists();
            SetCashBankCode();
            sData.hideIndicator(indicator);
        }
        void FillLists()
        {
            using (wCashManager cashManager = new wCashManager()) { _cashCardList = cashManager.cashCardList(); }
            using (wBankManager bankManager = new wBankManager()) { _bankCardList = bankManager.bankCardList(); }
        }
        void SetCashBankCode()
        {
            // Cleared first so that a type with no matching card leaves both fields empty rather
            // than showing the previous type's card.
            txtCardCode.Text = "";
            lblCardName.Text = "";

            if (PickerProcessType.SelectedItem != null && PickerProcessType.SelectedItem.ToString() == "Nakit")
            {
                stackCheckBond.IsVisible = false;
                // Takes the first cash card whose TYPE_ is 0; the "Çek" branch uses TYPE_ 1 and
                // "Senet" uses TYPE_ 3.
                var result = (_cashCardList == null ? null : (_cashCardList.Where(w => w.TYPE_ == 0)).ToList());
                if (result != null && result.Count > 0)
                {
                    var card = result[0];
                    txtCardCode.Text = card.CODE;
                    lblCardName.Text = card.NAME;
                }
            }
            else if (PickerProcessType.SelectedItem != null && PickerProcessType.SelectedItem.ToString() == "Kredi Kartı")
            {
                stackCheckBond.IsVisible = false;
                // The bank branch does no filtering and takes the first bank card in the list.
                if (_bankCardList != null && _bankCardList.Count > 0)
                {
                    var card = _bankCardList[0];
                    txtCardCode.Text = card.CODE;
                    lblCardName.Text = card.NAME;
                }
            }
            else if (PickerProcessType.SelectedItem != null && PickerProcessType.SelectedItem.ToString() == "Çek")
            {
                // The cheque/bond fields are shown only for "Çek" and "Senet" and are hidden for
                // the other types.
                stackCheckBond.IsVisible = true;
                var result = (_cashCardList == null ? null : (_cashCardList.Where(w => w.TYPE_ == 1)).ToList());
                if (result != null && result.Count > 0)
                {
                    var card = result[0];
                    txtCardCode.Text = card.CODE;
                    lblCardName.Text = card.NAME;
                }
            }
            else if (PickerProcessType.SelectedItem != null && PickerProcessType.SelectedItem.ToString() == "Senet")
            {
                stackCheckBond.IsVisible = true;
                var result = (_cashCardList == null ? null : (_cashCardList.Where(w => w.TYPE_ == 3)).ToList());
                if (result != null && result.Count > 0)
                {
                    var card = result[0];
                    txtCardCode.Text = card.CODE;
                    lblCardName.Text = card.NAME;
                }
            }
        }
        protected override async void OnAppearing()
        {
            try
            {
                // The popup sends a string array holding the code at index 0 and the name at index
                // 1; a null or empty array clears both fields.
                MessagingCenter.Subscribe<popCashBankCard, string[]>(this, "popCashBank", (page, CodeName) =>
                {
                    if (CodeName != null && CodeName.Length > 0)
                    {
                        txtCardCode.Text = CodeName[0];
                        lblCardName.Text = CodeName[1];
                    }
                    else
                    {
                        txtCardCode.Text = "";
                        lblCardName.Text = "";
                    }
                });
            }
            catch (Exception) { }
            // The short delay comes before the navigation stack cleanup, hiding the indicator and
            // unlocking the total.
            await Task.Delay(50);
            // Passes the customer card list page's full type name to sData.RemoveNavigationPage.
            sData.RemoveNavigationPage(Navigation, new List<string>() { "SoldaVel.Mobile.Views.Customers.CustomerCardList" });
            sData.hideIndicator(indicator);
            txtTotal.IsEditable = true;
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Paired with the Subscribe in OnAppearing, so the handler is attached only while the
            // page is shown.
            try { MessagingCenter.Unsubscribe<popCashBankCard, string[]>(this, "popCashBank"); }
            catch (Exception) { }
            base.OnDisappearing();
        }
        private async void txtCardCode_Focused(object sender, FocusEventArgs e)
        {
            await Task.Delay(50);
            // Opens the card picker popup with the selected process type text; the selected card
            // returns through the "popCashBank" message.
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, new popCashBankCard(PickerProcessType.SelectedItem.ToString()));
        }

        private void PickerProcessType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so the default card is refreshed only
            // for a real choice.
            if (PickerProcessType.SelectedIndex >= 0)
            {
                SetCashBankCode();
            }
        }

        private void imgSaveCollection_Tapped(object sender, EventArgs e)
        {
            using (CollectionLocalDB collectionLocalDB = new CollectionLocalDB())
            {
                // Blank text counts as 0. For example, blank or "0" both give 0 and stop the save
                // with a message.
                double total = (string.IsNullOrWhiteSpace(txtTotal.Text) ? 0 : sData.convertDoubleFromString(txtTotal.Text));
                if (total == 0)
                {
                    sData.ShortMessage("Tutar boş bırakılamaz");
                    return;
                }
                eCollectionFicheLine collFicheLine = new eCollectionFicheLine();
                collFicheLine.TOTAL = total;
                // The explanation is capped at 40 characters, so 45 typed characters keep only the
                // first 40.
                collFicheLine.EXPLAIN = (txtLineExplanation1.Text.Length > 40 ? txtLineExplanation1.Text.Substring(0, 40) : txtLineExplanation1.Text);
                using (CurrencyLocalDB currencyDb = new CurrencyLocalDB())
                {
                    // Each case requires a card code, looks the code up in the matching list (the
                    // cash list for "Nakit", "Çek" and "Senet", the bank list for "Kredi Kartı"),
                    // and fills the type, card and currency fields from the card that is found.
                    switch (PickerProcessType.SelectedItem.ToString())
                    {
                        case "Nakit":
                            if (string.IsNullOrWhiteSpace(txtCardCode.Text))
                            {
                                sData.ShortMessage("Kasa kodu boş olamaz.");
                                return;
                            }
                            var cashCards = (_cashCardList == null || _cashCardList.Count <= 0 ? null : _cashCardList.FirstOrDefault(x => x.CODE == txtCardCode.Text));
                            if (cashCards != null)
                            {
                                // CHA_CINSI is set per case: 0 here, 19 for "Kredi Kartı", 1 for
                                // "Çek" and 2 for "Senet".
                                collFicheLine.CHA_CINSI = 0;
                                collFicheLine.PROCESSTYPENAME = "Nakit";
                                collFicheLine.CARD_CODE = cashCards.CODE;
                                collFicheLine.CARD_NAME = cashCards.NAME;
                                collFicheLine.CARD_CURRENCY_NO = cashCards.CURRENCY;
                                // The rate comes from the local currency table, keyed by the
                                // card's CURRENCY number.
                                collFicheLine.CARD_CURRENCY_CURR = currencyDb.GetCurrencyRate(cashCards.CURRENCY);
                            }
                            break;
                        case "Kredi Kartı":
                            if (string.IsNullOrWhiteSpace(txtCardCode.Text))
                            {
                                sData.ShortMessage("Banka kodu boş olamaz.");
                                return;
                            }
                            var bankCard = (_bankCardList == null || _bankCardList.Count <= 0 ? null : _bankCardList.FirstOrDefault(x => x.CODE == txtCardCode.Text));
                            if (bankCard != null)
                            {
                                collFicheLine.CHA_CINSI = 19;
                                collFicheLine.PROCESSTYPENAME = "Kredi Kartı";
                                collFicheLine.CARD_CODE = bankCard.CODE;
                                collFicheLine.CARD_NAME = bankCard.NAME;
                                collFicheLine.CARD_CURRENCY_NO = bankCard.CURRENCY;
                                collFicheLine.CARD_CURRENCY_CURR = currencyDb.GetCurrencyRate(bankCard.CURRENCY);
                            }
                            break;
                        case "Çek":
                            if (string.IsNullOrWhiteSpace(txtCardCode.Text))
                            {
                                sData.ShortMessage("Çek kasa kodu boş olamaz.");
                                return;
                            }
                            var chequeCard = (_cashCardList == null || _cashCardList.Count <= 0 ? null : _cashCardList.FirstOrDefault(x => x.CODE == txtCardCode.Text));
                            if (chequeCard != null)
                            {
                                collFicheLine.CHA_CINSI = 1;
                                collFicheLine.PROCESSTYPENAME = "Çek";
                                collFicheLine.CARD_CODE = chequeCard.CODE;
                                collFicheLine.CARD_NAME = chequeCard.NAME;
                                collFicheLine.CARD_CURRENCY_NO = chequeCard.CURRENCY;
                                collFicheLine.CARD_CURRENCY_CURR = currencyDb.GetCurrencyRate(chequeCard.CURRENCY);
                                // The picker date is formatted with the screen date format and
                                // then turned into the database date string. Only "Çek" and
                                // "Senet" lines get an expiry date.
                                collFicheLine.EXPIRY_DATE = sData.DateStringForDatabase(dtExpDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                                // A toggled switch gives 0 and an untoggled one gives 1.
                                collFicheLine.CIRO_IMZA = (rbCiroCheck.IsToggled ? 0 : 1);
                                // The payer is capped at 30 characters, so a 35-character name
                                // keeps only its first 30.
                                collFicheLine.ORIGINAL_PAYER = (txtOriginalPayer.Text.Length > 30 ? txtOriginalPayer.Text.Substring(0, 30) : txtOriginalPayer.Text);
                                collFicheLine.BANK_CODE = txtCheckBankCode.Text;
                                collFicheLine.BANK_BRANCH_CODE = txtCheckBankBranchCode.Text;
                                collFicheLine.CHECK_BOND_NUMBER = txtCheckBondNumber.Text;
                                collFicheLine.BANK_ACOUNT_NUMBER = txtCheckBondAcountNumber.Text;
                            }
                            break;
                        case "Senet":
                            if (string.IsNullOrWhiteSpace(txtCardCode.Text))
                            {
                                sData.ShortMessage("Senet kasa kodu boş olamaz.");
                                return;
                            }
                            // This case checks the list for null and emptiness before the lookup,
                            // which gives the same outcome as the conditional lookups in the other
                            // cases.
                            if (_cashCardList != null && _cashCardList.Count > 0)
                            {
                                var noteCard = _cashCardList.FirstOrDefault(x => x.CODE == txtCardCode.Text);
                                if (noteCard != null)
                                {
                                    collFicheLine.CHA_CINSI = 2;
                                    collFicheLine.PROCESSTYPENAME = "Senet";
                                    collFicheLine.CARD_CODE = noteCard.CODE;
                                    collFicheLine.CARD_NAME = noteCard.NAME;
                                    collFicheLine.CARD_CURRENCY_NO = noteCard.CURRENCY;
                                    collFicheLine.CARD_CURRENCY_CURR = currencyDb.GetCurrencyRate(noteCard.CURRENCY);
                                    collFicheLine.EXPIRY_DATE = sData.DateStringForDatabase(dtExpDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
                                    collFicheLine.CIRO_IMZA = (rbCiroCheck.IsToggled ? 0 : 1);
                                    collFicheLine.ORIGINAL_PAYER = (txtOriginalPayer.Text.Length > 30 ? txtOriginalPayer.Text.Substring(0, 30) : txtOriginalPayer.Text);
                                    collFicheLine.BANK_CODE = txtCheckBankCode.Text;
                                    collFicheLine.BANK_BRANCH_CODE = txtCheckBankBranchCode.Text;
                                    collFicheLine.CHECK_BOND_NUMBER = txtCheckBondNumber.Text;
                                    collFicheLine.BANK_ACOUNT_NUMBER = txtCheckBondAcountNumber.Text;
                                }
                            }
                            break;
                    }
                }
                var currCurrency = collFicheLine.CARD_CURRENCY_CURR;
                // The insert reports through result; its message is shown whether or not it
                // succeeded.
                collectionLocalDB.InsertCollectionLine(collFicheLine, out var result);
                sData.ShortMessage(result.Message);
                if (result.IsSucceeded)
                {
                    // The form is reset only after a successful insert, so a failed save keeps the
                    // user's input for another try.
                    ClearAllItems();
                }
            }
        }

        void ClearAllItems()
        {
            // Setting the index may fire SelectedIndexChanged, but the explicit SetCashBankCode
            // call below still refreshes the default card when the index was already 0 and no
            // change event fires.
            PickerProcessType.SelectedIndex = 0;
            SetCashBankCode();
            txtTotal.Text = "0";
            dtExpDate.Date = sData.DateTimeFromDatabase(DateTime.Now.Date.ToString("yyyy-MM-dd"));
            // Switched back on, so the next "Çek" or "Senet" line gets CIRO_IMZA 0 unless the user
            // changes it.
            rbCiroCheck.IsToggled = true;
            txtOriginalPayer.Text = _Fiche.CUSTOMER_NAME;
            txtCheckBankCode.Text = "";
            txtCheckBankBranchCode.Text = "";
            txtCheckBondNumber.Text = "";
            txtCheckBondAcountNumber.Text = "";
            txtLineExplanation1.Text = "";
            // Hidden directly as well, since SetCashBankCode leaves it as it is when no process
            // type is selected.
            stackCheckBond.IsVisible = false;
        }
    }
}
