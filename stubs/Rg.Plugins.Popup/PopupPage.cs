// Stand-in for Rg.Plugins.Popup: PopupPage, a ContentPage shown above the navigation stack by PopupNavigation.
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty IsAnimationEnabledProperty = BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), null, defaultValueCreator: b => new ScaleAnimation());
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public event EventHandler BackgroundClicked;

        public bool IsAnimationEnabled { get => (bool)GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }
        public bool HasSystemPadding { get => (bool)GetValue(HasSystemPaddingProperty); set => SetValue(HasSystemPaddingProperty, value); }
        public IPopupAnimation Animation { get => (IPopupAnimation)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        // Device side: the user touched the dimmed area around the popup.
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked() && PopupNavigation.Instance.PopupStack.Contains(this))
                await PopupNavigation.Instance.RemovePageAsync(this);
        }

        protected virtual void OnAppearingAnimationBegin() { }
        protected virtual void OnAppearingAnimationEnd() { }
        protected virtual void OnDisappearingAnimationBegin() { }
        protected virtual void OnDisappearingAnimationEnd() { }

        internal async Task Show(bool animate)
        {
            var content = Content;
            var anim = animate && IsAnimationEnabled ? Animation : null;
            anim?.Preparing(content, this);
            SendAppearing();
            OnAppearingAnimationBegin();
            if (anim != null) await anim.Appearing(content, this);
            OnAppearingAnimationEnd();
        }

        internal async Task Hide(bool animate)
        {
            var content = Content;
            var anim = animate && IsAnimationEnabled ? Animation : null;
            OnDisappearingAnimationBegin();
            if (anim != null) await anim.Disappearing(content, this);
            OnDisappearingAnimationEnd();
            SendDisappearing();
            anim?.Disposing(content, this);
        }
    }
}
