/*
 * Shows a popup gallery of pictures given as base64 strings. When the page appears, each string is
 * decoded into a tappable thumbnail in stackImages, and the first one is also shown enlarged in
 * imgBig inside scrollBigImage. Tapping a thumbnail copies its source to imgBig, and the close
 * button pops the popup. A false header flag in the constructor hides both the header and the
 * thumbnail strip.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pictures : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Base64 picture strings; a null or empty list leaves the gallery without any images.
        /// </summary>
        IList<string> _Pictures;
        bool _isHeaderVisible = false;
        public Pictures(IList<string> Pictures, string ItemName, bool isHeaderVisible)
        {
            _Pictures = Pictures;
            _isHeaderVisible = isHeaderVisible;
            InitializeComponent();
            lblItemName.Text = ItemName;
            this.Title = ItemName;
            if(!_isHeaderVisible)
            {
                stackMiniPictures.IsVisible = false;
                stackPictureHeader.IsVisible = false;
            }
        }
        protected override void OnAppearing()
        {
            if (_Pictures != null && _Pictures.Count > 0)
            {
                for (int i = 0; i < _Pictures.Count; i++)
                {
                    Image image = new Image();
                    // Throws FormatException if the string is not valid base64.
                    Byte[] ImageFotoBase64 = Convert.FromBase64String(_Pictures[i]);
                    // The factory makes a new MemoryStream over the decoded bytes on every call,
                    // so the source can be read again, for example after it is shared with imgBig.
                    image.Source = ImageSource.FromStream(() =>
                     {
                         return new MemoryStream(ImageFotoBase64);
                     });
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                    image.GestureRecognizers.Add(tapGestureRecognizer);
                    stackImages.Children.Add(image);
                    if (i == 0)
                    {
                        imgBig.Source = image.Source;
                        imgBig.VerticalOptions = LayoutOptions.FillAndExpand;
                        imgBig.HorizontalOptions = LayoutOptions.FillAndExpand;
                        scrollBigImage.Content = imgBig;
                        scrollBigImage.Padding = new Thickness(10);
                    }
                }
            }
            base.OnAppearing();
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped, so only the
            // close button dismisses it.
            return false;
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The sender is the thumbnail Image that this recognizer was attached to in
            // OnAppearing.
            var image = sender as Image;
            imgBig.Source = image.Source; 
            image.VerticalOptions = LayoutOptions.FillAndExpand;
            image.HorizontalOptions = LayoutOptions.FillAndExpand;
            scrollBigImage.Content = imgBig;
            scrollBigImage.Padding = new Thickness(10);
        }
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // Waits 100 ms before the animated pop.
            await Task.Delay(100);
            await Navigation.PopPopupAsync(true);
        }
    }
}
