// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init and the Forms activities that host the Application on the phone's UI thread.
using System.Threading;
using Android.App;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Activity Context { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            Device.UiContext = SynchronizationContext.Current;
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            if (Application.Current != application)
                Application.Current = application;
            application.SendStart();
            application.MainPage?.SendAppearing();
            // Xamarin.Forms sizes pages to the activity's window through renderers. This stub lays
            // out the main page and each nested current page at a fixed 360 by 640.
            for (Page page = application.MainPage; page != null; page = Inner(page))
                page.Layout(new Rectangle(0, 0, 360, 640));
        }

        static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: return nav.CurrentPage;
                case MasterDetailPage md: return md.Detail;
                case TabbedPage tabs: return tabs.CurrentPage;
                case CarouselPage carousel: return carousel.CurrentPage;
                default: return null;
            }
        }

        public override void OnBackPressed()
        {
            Page page = Application?.MainPage;
            if (page == null || !page.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    public class FormsApplicationActivity : FormsAppCompatActivity
    {
    }
}
