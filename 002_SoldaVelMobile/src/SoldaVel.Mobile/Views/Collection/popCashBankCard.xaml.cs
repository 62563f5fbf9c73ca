/*
 * Shows a popup for picking either a cash-type card or a bank card, depending on the process type
 * given to the constructor, and sends the chosen code and name back through MessagingCenter. The
 * card list is loaded once into a field, and the search bar filters that cached list. Select and
 * Close both set CodeName and pop all popups. OnDisappearing then publishes CodeName under
 * "popCashBank": a code/name pair after a selection, or null after Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Bank.BankCard;
using SoldaVel.EntityMain.Cash.CashCard;
using SoldaVel.Mobile.Worker.Bank;
using SoldaVel.Mobile.Worker.Cash;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SoldaVel.Mobile.Helper.sData;

namespace SoldaVel.Mobile.Views.Collection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popCashBankCard : Rg.Plugins.Popup.Pages.PopupPage
    {
        public popCashBankCard(string ProcessType)
        {
            // Must be set before GetCardList runs, because GetCardList branches on it. The field's
            // default of "Nakit" is replaced here.
            _ProcessType = ProcessType;
            InitializeComponent();
            GetCardList();
        }
        private eCashCard cashCard;
        private eBankCard bankCard;
        private string _ProcessType = "Nakit";
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the background is tapped, so it can only
            // be left through Select or Close.
            return false;
        }
        IList<eCashCard> _cashList;
        IList<eBankCard> _bankList;
        protected override void OnAppearing()
        {
            // Queues the focus call on the main thread, so focusing the search bar happens outside
            // the appearing call itself.
            Device.BeginInvokeOnMainThread(() =>
            {
                txtSearchBar.Focus();
            });
            base.OnAppearing();
        }
        private string[] CodeName;
        protected override void OnDisappearing()
        {
            try
            {
                // The payload is CodeName: index 0 holds the code and index 1 the name, or it is
                // null when the popup was closed. Any exception is ignored so that the base call
                // below still runs.
                MessagingCenter.Send(this, "popCashBank", CodeName);
            }
            catch (Exception)
            {
            }
            base.OnDisappearing();
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string SearchText = txtSearchBar.Text;

            if (_ProcessType == "Nakit" || _ProcessType == "Çek" || _ProcessType == "Senet")
            {
                // Maps the process type to TYPE_ as GetCardList does: "Nakit" is 0, "Çek" is 1 and
                // "Senet" is 3. The null-conditional leaves Items null when the cash list did not
                // load.
                var Items = _cashList?.Where(x => x.TYPE_ == (_ProcessType == "Nakit" ? 0 : _ProcessType == "Çek" ? 1 : 3)).ToList();

                // Matches the text as a substring of CODE or NAME, compared in lower case, upper
                // case and unchanged case. For example, typing "abc" matches the code "ABC01"
                // through the lower-case comparison.
                if (!string.IsNullOrWhiteSpace(SearchText))
                    Items = Items.Where(c => c.CODE.ToLower().Contains(SearchText.ToLower())
                            || c.NAME.ToLower().Contains(SearchText.ToLower())
                            || c.CODE.ToUpper().Contains(SearchText.ToUpper())
                            || c.NAME.ToUpper().Contains(SearchText.ToUpper())
                            || c.CODE.Contains(SearchText)
                            || c.NAME.Contains(SearchText)
                        ).ToList();

                if (Items != null)
                {
                    var ListItem = Items.ToList();
                    lstCardList.ItemsSource = ListItem;
                }
                else
                    lstCardList.ItemsSource = Items;
            }
            else
            {
                // Bank cards are shown without any type filter. Every process type other than the
                // three cash types takes this branch.
                var Items = _bankList;

                if (!string.IsNullOrWhiteSpace(SearchText))
                    Items = Items.Where(c => c.CODE.ToLower().Contains(SearchText.ToLower())
                            || c.NAME.ToLower().Contains(SearchText.ToLower())
                            || c.CODE.ToUpper().Contains(SearchText.ToUpper())
                            || c.NAME.ToUpper().Contains(SearchText.ToUpper())
                            || c.CODE.Contains(SearchText)
                            || c.NAME.Contains(SearchText)
                        ).ToList();

                if (Items != null)
                {
                    var ListItem = Items.ToList();
                    lstCardList.ItemsSource = ListItem;
                }
                else
                    lstCardList.ItemsSource = Items;
            }
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // Clearing CodeName makes OnDisappearing send null, which the listener receives as a
            // cancel.
            CodeName = null;

            await Task.Delay(100);

            await Navigation.PopAllPopupAsync(true);
        }

        private void GetCardList()
        {
            if (_ProcessType == "Nakit" || _ProcessType == "Çek" || _ProcessType == "Senet")
            {
                // The worker is disposed after loading, but the list stays in _cashList so
                // searches can reuse it.
                using (wCashManager wCM = new wCashManager())
                {
                    _cashList = wCM.cashCardList();

                    // When the list is null, ItemsSource is left unset and the list view stays
                    // empty.
                    if (_cashList != null)
                        if (_ProcessType == "Nakit")
                            lstCardList.ItemsSource = _cashList.Where(x => x.TYPE_ == 0).ToList();
                        else if (_ProcessType == "Çek")
                            lstCardList.ItemsSource = _cashList.Where(x => x.TYPE_ == 1).ToList();
                        else if (_ProcessType == "Senet")
                            lstCardList.ItemsSource = _cashList.Where(x => x.TYPE_ == 3).ToList();
                }
            }
            else
            {
                using (wBankManager wBAMD = new wBankManager())
                {
                    _bankList = wBAMD.bankCardList();

                    lstCardList.ItemsSource = _bankList;
                }
            }
        }

        private async void btnSelect_Clicked(object sender, EventArgs e)
        {
            // With nothing selected, a message is shown and the popup stays open.
            if (lstCardList.SelectedItem == null)
            {
                await Task.Delay(50);

                ShortMessage("Seçim yapın.");
                return;
            }

            if (_ProcessType == "Nakit" || _ProcessType == "Çek" || _ProcessType == "Senet")
            {
                cashCard = lstCardList.SelectedItem as eCashCard;

                CodeName = new string[2];
                CodeName[0] = cashCard.CODE;
                CodeName[1] = cashCard.NAME;
            }
            else
            {
                bankCard = lstCardList.SelectedItem as eBankCard;

                CodeName = new string[2];
                CodeName[0] = bankCard.CODE;
                CodeName[1] = bankCard.NAME;
            }

            // Popping the popups triggers OnDisappearing, which publishes the CodeName set just
            // above.
            await Task.Delay(100);

            await Navigation.PopAllPopupAsync(true);
        }
    }
}
