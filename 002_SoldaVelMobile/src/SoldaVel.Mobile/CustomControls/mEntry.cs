using Xamarin.Forms;

namespace SoldaVel.Mobile.CustomControls
{
    public class mEntry : Entry
    {
        public bool IsEditable
        {
            get { return !IsReadOnly; }
            set { IsReadOnly = !value; }
        }
    }

    public class mNumericEntry : mEntry
    {
        public mNumericEntry()
        {
            Keyboard = Keyboard.Numeric;
        }
    }

    public class mEntryNoneBorder : Entry
    {
    }

    public class mEditor : Editor
    {
    }

    public class ZoomImage : ContentView
    {
    }
}
