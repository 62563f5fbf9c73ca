/*
 * XAML markup extension that loads an ImageSource from an embedded resource named by Source in
 * this assembly; a null Source yields null.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.MarkupExtensions
{
    [ContentProperty(nameof(Source))]
    public class ImageSourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
                return null;
            return Xamarin.Forms.ImageSource.FromResource(Source, typeof(ImageSourceExtension).GetTypeInfo().Assembly);
        }
    }
}
