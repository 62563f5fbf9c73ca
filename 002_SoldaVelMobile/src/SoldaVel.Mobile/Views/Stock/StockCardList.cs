/*
 * Lists stock or service cards from a search, filters them as the user types and sends a picked
 * card through SelectCard. SelectCard is public and static, so other pages, such as the picture
 * list, can run the same routing with their own page, indicator and source. It may add or edit a
 * fiche line, prepare a stock fiche line, open barcode entry or show card details.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Stock
{
    /// <summary>
    /// Arama sonucu bulunan stok/hizmet kartlarını listeler; seçilen kart kaynağa göre (0-Fiş, 2-Stok Fişi, 5-Barkod, diğer-Detay) işlenir.
    /// </summary>
    public class StockCardList : CustomControls.mCntPage
    {
        readonly int _Source;
        /// <summary>
        /// Passed on to SelectCard; a value of 4 titles the page as service cards.
        /// </summary>
        readonly int _LineType;
        readonly IList<eStockCard> _List;
        readonly ListView lstStockCard;
        readonly SfBusyIndicator indicator;

        public StockCardList(int Source, IList<eStockCard> List, int LineType)
        {
            _Source = Source;
            // A null list becomes an empty one, so Fill can always filter it.
            _List = List ?? new List<eStockCard>();
            _LineType = LineType;
            Title = LineType == 4 ? "Hizmet Kartları" : "Stok Kartları";

            var txtSearch = new CustomControls.mEntry { StyleId = "txtSearchBar", Placeholder = "Ara", Margin = new Thickness(15, 5, 15, 0) };
            txtSearch.TextChanged += (s, e) => Fill(e.NewTextValue);
            lstStockCard = new ListView { StyleId = "lstStockCard", HasUnevenRows = true };
            lstStockCard.ItemTemplate = new DataTemplate(() =>
            {
                var code = new Label { FontAttributes = FontAttributes.Bold };
                code.SetBinding(Label.TextProperty, "CODE");
                var name = new Label();
                name.SetBinding(Label.TextProperty, "NAME");
                var balance = new Label();
                balance.SetBinding(Label.TextProperty, new Binding("AVAILABLE_BALANCE", stringFormat: "BAKİYE : {0:N2}"));
                return new ViewCell { View = new StackLayout { Padding = new Thickness(10, 5), Children = { code, name, balance } } };
            });
            lstStockCard.ItemSelected += lstStockCard_ItemSelected;
            indicator = new SfBusyIndicator { StyleId = "indicator" };
            Content = new StackLayout { Children = { txtSearch, lstStockCard, indicator } };
            Fill("");
            sData.hideIndicator(indicator);
        }

        void Fill(string text)
        {
            // The text and each CODE and NAME are upper-cased with the invariant culture, so " ab
            // " matches code "XAB1"; empty text lists every card.
            text = (text ?? "").Trim().ToUpperInvariant();
            lstStockCard.ItemsSource = text.Length == 0 ? _List.ToList()
                : _List.Where(c => (c.CODE ?? "").ToUpperInvariant().Contains(text) || (c.NAME ?? "").ToUpperInvariant().Contains(text)).ToList();
        }

        async void lstStockCard_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var card = e.SelectedItem as eStockCard;
            if (card == null)
                return;
            // The list is disabled during SelectCard so a second tap cannot run a parallel
            // selection; the selection is then cleared so the same card can be chosen again.
            lstStockCard.IsEnabled = false;
            await SelectCard(this, indicator, _Source, card, _LineType);
            lstStockCard.SelectedItem = null;
            lstStockCard.IsEnabled = true;
        }

        /// <summary>
        /// Seçilen kartı kaynağına göre işler (SearchItem.SetItemFromBarcode ile aynı akış).
        /// </summary>
        public static async Task SelectCard(Page page, SfBusyIndicator indicator, int Source, eStockCard card, int LineType)
        {
            INavigation Navigation = page.Navigation;
            if (Source == 0)
            {
                var Auth = sData.ActiveUser.AuthorizationDetail;
                // The card is refreshed from the server for this line type; a null reply keeps the
                // card that was passed in.
                using (wStockManager ws = new wStockManager())
                    card = await ws.GetCard(card.CODE, LineType) ?? card;
                eTempItemLine tl = null;
                bool isUpdate = false;
                // With CombineSameCode on, an existing line with the same code on the active fiche
                // is reopened for update, so picking code A twice edits the first A line instead
                // of adding another.
                if (sData.ActiveUser.GeneralSettings.CombineSameCode)
                {
                    using (FicheLocalDB fm = new FicheLocalDB())
                        tl = fm.GetLine(sData.ActiveFiche.FicheID, card.CODE);
                    isUpdate = tl != null;
                }
                // A new temporary line is prepared only when none was reused; on failure the
                // indicator is hidden, the error is shown and no page opens.
                if (tl == null)
                {
                    eOperationResult<eTempItemLine> res;
                    using (wFicheManager wf = new wFicheManager())
                        tl = wf.PrepareTempLine(card, out res);
                    if (!res.IsSucceeded)
                    {
                        sData.hideIndicator(indicator);
                        await page.DisplayAlert("HATA", res.Message, "TAMAM");
                        return;
                    }
                }
                // The AddQuickItem authorization chooses a popup editor instead of the full
                // ItemLine page; both receive the isUpdate flag.
                if (Auth.AddQuickItem)
                    await Navigation.PushPopupAsync(new AddQuickItem(card, tl, isUpdate, LineType, Source), true);
                else
                    await Navigation.PushAsync(new ItemLine(card, tl, isUpdate, LineType), true);
            }
            else if (Source == 2)
            {
                eOperationResult<eTempStockLine> res;
                eTempStockLine stl;
                using (wStockFicheManager sw = new wStockFicheManager())
                    stl = sw.PrepareTempLine(card, false, out res);
                if (!res.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await page.DisplayAlert("HATA !.", res.Message, "TAMAM");
                    return;
                }
                await Navigation.PushAsync(new StockFiche.sfItemLine(card, stl, false), true);
            }
            else if (Source == 5)
            {
                await Navigation.PushAsync(new Barcode.AddBarcode(card), true);
                // This class's full type name is passed as text, so it must be kept in step if the
                // class is renamed or moved.
                sData.RemoveNavigationPage(Navigation, new List<string> { "SoldaVel.Mobile.Views.Stock.StockCardList" });
            }
            else
            {
                // Any other source hands the code, indicator and navigation to cardDetailInfo,
                // which is called without awaiting.
                using (wFicheManager wf = new wFicheManager())
                    wf.cardDetailInfo(indicator, Navigation, card.CODE);
            }
            // Reached by every path except the two error returns, which hide the indicator
            // themselves.
            sData.hideIndicator(indicator);
        }
    }
}
