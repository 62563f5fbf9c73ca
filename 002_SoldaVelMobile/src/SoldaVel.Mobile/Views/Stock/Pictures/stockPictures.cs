/*
 * Lists stock pictures, each row showing the image, stock code and name. Tapping an image opens a
 * popup gallery of every locally stored picture for that stock code, ordered by ORDERNR. Selecting
 * a row loads the stock card from the server and passes it to StockCardList.SelectCard with this
 * page's source. The list, its template and the busy indicator are all built in code.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Worker.Stock;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Stock.Pictures
{
    /// <summary>
    /// Resimli ürün listesi; seçilen ürün kaynağa göre StockCardList.SelectCard ile işlenir, resme dokunulunca ürünün resim galerisi (Pictures) açılır.
    /// </summary>
    public class stockPictures : CustomControls.mCntPage
    {
        /// <summary>
        /// Only forwarded to SelectCard, which chooses how the picked card is handled.
        /// </summary>
        readonly int _Source;
        readonly ListView lstPictures;
        readonly SfBusyIndicator indicator;

        public stockPictures(int Source, List<eStockPicture> Pictures)
        {
            _Source = Source;
            Title = "Ürün Resimleri";
            // A null picture list becomes an empty one, so the list always has a source.
            lstPictures = new ListView { StyleId = "lstPictures", HasUnevenRows = true, ItemsSource = Pictures ?? new List<eStockPicture>() };
            lstPictures.ItemTemplate = new DataTemplate(() =>
            {
                var image = new Image { StyleId = "imgPicture", HeightRequest = 120 };
                // The source is set in code on each binding context change because PICTURE is text
                // that needs conversion, not a direct binding.
                image.BindingContextChanged += (s, e) => image.Source = PictureSource((image.BindingContext as eStockPicture)?.PICTURE);
                var zoom = new TapGestureRecognizer();
                zoom.Tapped += imgPicture_Tapped;
                image.GestureRecognizers.Add(zoom);
                var code = new Label { FontAttributes = FontAttributes.Bold };
                code.SetBinding(Label.TextProperty, "STOCKCODE");
                var name = new Label();
                name.SetBinding(Label.TextProperty, "STOCKNAME");
                return new ViewCell { View = new StackLayout { Padding = new Thickness(10, 5), Children = { image, code, name } } };
            });
            lstPictures.ItemSelected += lstPictures_ItemSelected;
            indicator = new SfBusyIndicator { StyleId = "indicator" };
            Content = new StackLayout { Children = { lstPictures, indicator } };
            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// PICTURE is read first as base64 image bytes; text that is not valid base64 is used as a
        /// file path instead, and blank text gives no image. Each stream request opens a new
        /// MemoryStream over the same decoded bytes.
        /// </summary>
        static ImageSource PictureSource(string picture)
        {
            if (string.IsNullOrWhiteSpace(picture))
                return null;
            try
            {
                byte[] bytes = Convert.FromBase64String(picture);
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            catch (FormatException)
            {
                return ImageSource.FromFile(picture);
            }
        }

        async void imgPicture_Tapped(object sender, EventArgs e)
        {
            var picture = (sender as Image)?.BindingContext as eStockPicture;
            if (picture == null)
                return;
            IList<eStockPicture> all;
            // A null lookup result falls back to only the tapped picture, so the gallery still
            // opens.
            using (StockLocalDB db = new StockLocalDB())
                all = db.GetPictureForItem(new List<string> { picture.STOCKCODE }) ?? new List<eStockPicture> { picture };
            await Navigation.PushPopupAsync(new Main.Pictures(all.OrderBy(p => p.ORDERNR).Select(p => p.PICTURE).ToList(), picture.STOCKNAME, true));
        }

        async void lstPictures_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var picture = e.SelectedItem as eStockPicture;
            if (picture == null)
                return;
            // The list is disabled while the card loads so a second pick cannot start another
            // lookup; it is re-enabled and the selection cleared even after a failed lookup.
            lstPictures.IsEnabled = false;
            sData.showIndicator(indicator);
            eStockCard card;
            // The card is fetched by STOCKCODE with line type 0, and the same 0 is passed on to
            // SelectCard.
            using (wStockManager wsm = new wStockManager())
                card = await wsm.GetCard(picture.STOCKCODE, 0);
            if (card != null)
                await StockCardList.SelectCard(this, indicator, _Source, card, 0);
            else
                sData.ShortMessage("Ürün bilgisine ulaşılamadı.");
            sData.hideIndicator(indicator);
            lstPictures.SelectedItem = null;
            lstPictures.IsEnabled = true;
        }
    }
}
