/*
 * Two Entry behaviors that watch TextChanged and rewrite the text. One rejects any edit holding
 * characters other than digits, comma, dot or minus by restoring the previous text; the other
 * forces the text to upper case. Each subscribes when attached and unsubscribes when detached, so
 * a removed behavior leaves no handler on the entry.
 */
using System.Linq;
using Xamarin.Forms;

namespace SoldaVel.Mobile.CustomControls
{
    public class EntryNumericValidation : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Null or empty text is always accepted, so clearing the field is never reverted.
            if (string.IsNullOrEmpty(args.NewTextValue))
                return;
            // Only the character set is checked, not the number's shape: "1-2,.3" passes.
            bool isValid = args.NewTextValue.All(c => char.IsDigit(c) || c == ',' || c == '.' || c == '-');
            if (!isValid)
                ((Entry)sender).Text = args.OldTextValue;
        }
    }

    public class EntryUpperCase : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // The inequality test ends the loop: assigning Text raises TextChanged again, and on
            // that second call the text already equals its upper-case form.
            if (!string.IsNullOrEmpty(args.NewTextValue) && args.NewTextValue != args.NewTextValue.ToUpper())
                ((Entry)sender).Text = args.NewTextValue.ToUpper();
        }
    }
}
