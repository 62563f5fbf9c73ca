using Xamarin.Forms;

namespace SoldaVel.Mobile.CustomControls
{
    public class mEntry : Entry
    {
        /// <summary>
        /// Sayısal tuş takımı yerine cihaz klavyesinin açılıp açılmayacağı; metin girişini engellemez.
        /// </summary>
        public bool IsEditable { get; set; } = true;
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
