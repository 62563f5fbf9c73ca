// Stand-in for Xamarin.CustomControls.AccordionView: the accordion's item button and the click arguments it hands to handlers.
using System;
using Xamarin.Forms;

namespace Xamarin.CustomControls
{
    public class AccordionItemClickEventArgs : EventArgs
    {
    }

    public class AccordionButton : Button
    {
        public event EventHandler<AccordionItemClickEventArgs> ItemClick;

        public AccordionButton()
        {
            Clicked += (s, e) => ItemClick?.Invoke(this, new AccordionItemClickEventArgs());
        }
    }
}
