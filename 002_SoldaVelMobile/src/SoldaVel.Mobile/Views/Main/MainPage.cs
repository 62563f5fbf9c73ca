/*
 * Main menu page held by a master-detail host. Each time it appears, it refreshes authorization,
 * untransferred fiches, favorite icons and menu visibility. It reloads both favorite icon sets
 * whenever a UserMenu sends "popFavoriteMenu".
 */
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Main
{
    public partial class MainPage : ContentPage
    {
        MasterDetailPage mainPage;

        public MainPage(MasterDetailPage MasterPage)
        {
            mainPage = MasterPage;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            SetMenuLabel();
            // The message's string payload is ignored; only the two favorite icon loaders run
            // again.
            MessagingCenter.Subscribe<UserMenu, string>(this, "popFavoriteMenu", (page, result) =>
            {
                LoadMainMenuFavoriteIcon();
                LoadSubMenuFavoriteIcon();
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            setAuthorize();
            UntransfreedFiches();
            LoadMainMenuFavoriteIcon();
            LoadSubMenuFavoriteIcon();
            ClearBackgroundColor();
            HideFrames();
            ShowMenuItems();
            hideIndicator();
        }

        private void ClearBackgroundColor()
        {
            // Only Frames that sit directly inside StackLayouts directly under stackMainMenuItems
            // are reset; clearing the value returns them to their styled or default color.
            foreach (var stackItem in stackMainMenuItems.Children)
            {
                if (stackItem is StackLayout)
                {
                    foreach (var control in (stackItem as StackLayout).Children)
                    {
                        if (control is Frame)
                            control.ClearValue(VisualElement.BackgroundColorProperty);
                    }
                }
            }
        }
    }
}
