// Stand-in for Xamarin.CustomControls.AccordionView: the click arguments its accordion items hand to handlers.
using System;

namespace Xamarin.CustomControls
{
    public class AccordionItemClickEventArgs : EventArgs
    {
    }
}
