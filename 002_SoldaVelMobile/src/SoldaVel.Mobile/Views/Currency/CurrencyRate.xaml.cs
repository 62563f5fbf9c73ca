/*
 * Shows the local database's currency rates for today's date as one editable row per rate, and
 * saves the edited values back. The constructor writes the date into the date button before
 * loading, because the loader reads its query date back from that button's text. Each rate becomes
 * a Frame holding a three-column Grid. On save, the code walks those frames by position, matches
 * each one to its list item by currency code, updates that item, and saves the whole list.
 */
using SoldaVel.EntityMain;
using SoldaVel.EntityMain.Currency;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.SQLiteManager.Currency;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Currency
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrencyRate : mCntPage
    {
        /// <summary>
        /// Rates loaded for the shown date. The constructor builds rows from it, and the save
        /// handler edits its items in place before saving it.
        /// </summary>
        List<eCurrencyRate> list;
        
        public CurrencyRate()
        {
            InitializeComponent();
            Title = "Döviz Kurları";
            // This must come before GetCurrencyRateList, which parses this text to pick the date
            // to load.
            btnCurrencyDate.Text = DateTime.Now.Date.ToString(sData.DateStringFormatForScreen());
            GetCurrencyRateList();

            // When the list is null or empty, no rows are added and the page shows no rates.
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    eCurrencyRate rate = list[i];
                    Frame frame = new Frame()
                    {
                        Padding = new Thickness(5),
                        Style = (Style)sData.AppResource["stlFrame"],
                    };

                    Grid grid = new Grid();
                    // The two fixed columns hold the currency code and a colon separator; the star
                    // column gives the rate entry the remaining width.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    Label lblCode = new Label()
                    {
                        Style = (Style)sData.AppResource["stlLeftLabelMicro"],
                        Text = rate.CURCODE
                    };

                    // Keep this child order: code label, separator, entry. btnSave_Clicked reads
                    // Children[0] and Children[2] by index.
                    lblCode.SetValue(Grid.ColumnProperty, 0);
                    grid.Children.Add(lblCode);

                    Label lblHelper = new Label()
                    {
                        Style = (Style)sData.AppResource["stlLeftLabelMicro"],
                        Text = ":"
                    };

                    lblHelper.SetValue(Grid.ColumnProperty, 1);
                    grid.Children.Add(lblHelper);

                    mNumericEntry entryRate = new mNumericEntry()
                    {
                        Keyboard = Keyboard.Numeric,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Entry)),
                        Text = sData.convertStringFromDouble(sData.CurrencyDecimal(), rate.CURVALUE),
                        Style = (Style)sData.AppResource["stlNumericEntryMicro"]
                    };

                    // The handler reformats the typed value to the currency decimal count once the
                    // entry loses focus.
                    entryRate.Unfocused += RateEntry_Unfocused;
                    entryRate.Behaviors.Add(new EntryNumericValidation());
                    entryRate.SetValue(Grid.ColumnProperty, 2);
                    entryRate.IsEditable = true;

                    grid.Children.Add(entryRate);


                    frame.Content = grid;
                    stackCurrency.Children.Add(frame);
                }
            }
        }

        void GetCurrencyRateList()
        {
            using (CurrencyLocalDB db = new CurrencyLocalDB())
            {
                // The date comes from the button text, so the query uses whatever date the screen
                // shows.
                list = db.CurrencyRateList(sData.DateTimeFromScreen(btnCurrencyDate.Text));
            }
        }

        void RateEntry_Unfocused(object sender, FocusEventArgs e)
        {
            mNumericEntry _entry = sender as mNumericEntry;
            if (_entry != null)
            {
                // Parsing and then reformatting normalises the text to CurrencyDecimal digits, for
                // example "1.5" becomes "1.50" if two digits are configured.
                double val = sData.convertDoubleFromString(_entry.Text);
                _entry.Text = sData.convertStringFromDouble(sData.CurrencyDecimal(), val);
            }
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            using (CurrencyLocalDB db = new CurrencyLocalDB())
            {
                var items = stackCurrency.Children;
                for (int i = 0; i < items.Count; i++)
                {
                    Frame _frame = items[i] as Frame;
                    Grid _content = _frame.Content as Grid;

                    Label lblCode = _content.Children[0] as Label;
                    Entry entryRate = _content.Children[2] as Entry;

                    // If several items share a code, only the first gets this row's value. A row
                    // with no matching item is skipped.
                    var val = list.FirstOrDefault(d => d.CURCODE == lblCode.Text);

                    if (val != null)
                    {
                        // Each matched item takes the screen date and the entry's value.
                        val.CURDATE = sData.DateStringForDatabase(btnCurrencyDate.Text);
                        val.CURVALUE = sData.convertDoubleFromString(entryRate.Text);
                    }
                }

                eOperationResult<eCurrencyCode> Result = null;
                // The full list is saved, and items not matched to a row keep their loaded values;
                // the resulting message is then shown briefly.
                db.SaveCurrencyRate(list, out Result);
                sData.ShortMessage(Result.Message);                
            }
        }
    }
}
