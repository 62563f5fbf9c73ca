// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): pages, navigation stacks, alerts, Application.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    public class Page : VisualElement
    {
        public const string AlertSignalName = "Xamarin.SendAlert";
        public const string ActionSheetSignalName = "Xamarin.ShowActionSheet";
        public const string PromptSignalName = "Xamarin.SendPrompt";
        public const string BusySetSignalName = "Xamarin.BusySet";
        public static readonly BindableProperty TitleProperty = BP.Make<Page>(nameof(Title), typeof(string));
        public static readonly BindableProperty IconImageSourceProperty = BP.Make<Page>(nameof(IconImageSource), typeof(ImageSource));
        public static readonly BindableProperty BackgroundImageSourceProperty = BP.Make<Page>(nameof(BackgroundImageSource), typeof(ImageSource));
        public static readonly BindableProperty PaddingProperty = BP.Make<Page>(nameof(Padding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BP.Make<Page>(nameof(IsBusy), typeof(bool), false, (b, o, n) => MessagingCenter.Send((Page)b, BusySetSignalName, (bool)n));
        bool _appeared;

        public Page() { ToolbarItems = new ObservableCollection<ToolbarItem>(); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public FileImageSource Icon { get => IconImageSource as FileImageSource; set => IconImageSource = value; }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public IList<ToolbarItem> ToolbarItems { get; }
        public bool HasAppeared => _appeared;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed()
        {
            var app = Parent as Application;
            if (app == null || app.MainPage == this || !app.ModalStackInternal.Contains(this)) return false;
            app.NavigationProxy.PopModalAsync();
            return true;
        }

        internal virtual IEnumerable<Page> VisibleChildPages => Enumerable.Empty<Page>();

        /// <summary>
        /// This stub never re-sends the BusySet message for a page whose IsBusy is already true.
        /// Xamarin.Forms sends BusySet true on appearing and false on disappearing for such a page,
        /// and it also raises Application.PageAppearing and PageDisappearing.
        /// </summary>
        public void SendAppearing()
        {
            if (_appeared) return;
            _appeared = true;
            TakeFocus(this);
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (var p in VisibleChildPages.ToList()) p?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!_appeared) return;
            _appeared = false;
            foreach (var p in VisibleChildPages.ToList()) p?.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (string.IsNullOrEmpty(cancel)) throw new ArgumentNullException(nameof(cancel));
            var args = new AlertArguments(title, message, accept, cancel);
            MessagingCenter.Send(this, AlertSignalName, args);
            return args.Result.Task;
        }

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var args = new ActionSheetArguments(title, cancel, destruction, buttons);
            MessagingCenter.Send(this, ActionSheetSignalName, args);
            return args.Result.Task;
        }

        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null, int maxLength = -1, Keyboard keyboard = default, string initialValue = "")
        {
            var args = new PromptArguments(title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue);
            MessagingCenter.Send(this, PromptSignalName, args);
            return args.Result.Task;
        }
    }

    [ContentProperty("Content")]
    public class TemplatedPage : Page { }

    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BP.Make<ContentPage>(nameof(Content), typeof(View), null, (b, o, n) => { var p = (ContentPage)b; p.RemoveLogicalChild((View)o); p.AddLogicalChild((View)n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(Page), null);
        public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null);
        public static readonly BindableProperty BarBackgroundColorProperty = BP.Make<NavigationPage>(nameof(BarBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BP.Make<NavigationPage>(nameof(BarTextColor), typeof(Color), Color.Default);
        static readonly BindablePropertyKey CurrentPagePropertyKey = BindableProperty.CreateReadOnly(nameof(CurrentPage), typeof(Page), typeof(NavigationPage), null);
        public static readonly BindableProperty CurrentPageProperty = CurrentPagePropertyKey.BindableProperty;
        readonly List<Page> _stack = new List<Page>();
        internal readonly INavigation NavigationImpl;

        public NavigationPage() { NavigationImpl = new NavImpl(this); }
        public NavigationPage(Page root) : this() { PushCore(root); }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => (Page)GetValue(CurrentPageProperty);
        public Page RootPage => _stack.FirstOrDefault();
        internal IReadOnlyList<Page> Stack => _stack;
        public override IReadOnlyList<Element> LogicalChildren => CurrentPage == null ? new Element[0] : new Element[] { CurrentPage };
        internal override IEnumerable<Page> VisibleChildPages => CurrentPage == null ? Enumerable.Empty<Page>() : new[] { CurrentPage };

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static ImageSource GetTitleIconImageSource(BindableObject bindable) => (ImageSource)bindable.GetValue(TitleIconImageSourceProperty);
        public static void SetTitleIconImageSource(BindableObject bindable, ImageSource value) => bindable.SetValue(TitleIconImageSourceProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);

        void SetCurrent() => SetValue(CurrentPagePropertyKey, _stack.LastOrDefault());

        /// <summary>
        /// This stub only rejects a page already in this stack. Xamarin.Forms throws this exception
        /// whenever the page already has any parent, so a page parented elsewhere is accepted here
        /// but not there.
        /// </summary>
        internal void PushCore(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (_stack.Contains(page)) throw new InvalidOperationException("Page must not already have a parent.");
            var old = CurrentPage;
            if (HasAppeared) old?.SendDisappearing();
            _stack.Add(page);
            AddLogicalChild(page);
            SetCurrent();
            if (HasAppeared) page.SendAppearing();
            Pushed?.Invoke(this, new NavigationEventArgs(page));
        }

        internal Page PopCore()
        {
            if (_stack.Count <= 1) return null;
            var page = _stack[_stack.Count - 1];
            if (HasAppeared) page.SendDisappearing();
            _stack.RemoveAt(_stack.Count - 1);
            RemoveLogicalChild(page);
            SetCurrent();
            if (HasAppeared) CurrentPage?.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return page;
        }

        internal void PopToRootCore()
        {
            if (_stack.Count <= 1) return;
            var top = CurrentPage;
            if (HasAppeared) top.SendDisappearing();
            foreach (var p in _stack.Skip(1).ToList()) { _stack.Remove(p); RemoveLogicalChild(p); }
            SetCurrent();
            if (HasAppeared) CurrentPage?.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(top));
        }

        internal void InsertCore(Page page, Page before)
        {
            int i = _stack.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            _stack.Insert(i, page);
            AddLogicalChild(page);
            SetCurrent();
        }

        internal void RemoveCore(Page page)
        {
            // When the root is the only page, PopCore returns null here, so removing it does
            // nothing. Xamarin.Forms throws InvalidOperationException for removing a root that is
            // also the current page.
            if (page == CurrentPage) { PopCore(); return; }
            if (page == RootPage && _stack.Count == 1) throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            if (_stack.Remove(page)) RemoveLogicalChild(page);
        }

        public Task PushAsync(Page page) => NavigationImpl.PushAsync(page);
        public Task PushAsync(Page page, bool animated) => NavigationImpl.PushAsync(page, animated);
        public Task<Page> PopAsync() => NavigationImpl.PopAsync();
        public Task<Page> PopAsync(bool animated) => NavigationImpl.PopAsync(animated);
        public Task PopToRootAsync() => NavigationImpl.PopToRootAsync();
        public Task PopToRootAsync(bool animated) => NavigationImpl.PopToRootAsync(animated);

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (_stack.Count > 1) { PopCore(); return true; }
            return base.OnBackButtonPressed();
        }
    }

    /// <summary>
    /// The overloads taking animated ignore that flag in this stub, and the pushes and pops run
    /// synchronously before the task is returned. Xamarin.Forms animates the transition when the
    /// flag is true.
    /// </summary>
    internal sealed class NavImpl : INavigation
    {
        readonly NavigationPage _owner;
        public NavImpl(NavigationPage owner) { _owner = owner; }
        static Application App => Application.Current ?? throw new InvalidOperationException("No Application.Current for modal navigation.");
        NavigationPage Owner => _owner ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        public IReadOnlyList<Page> NavigationStack => _owner == null ? (IReadOnlyList<Page>)new Page[0] : _owner.Stack.ToList();
        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalStackInternal.ToList() ?? new List<Page>();
        public void InsertPageBefore(Page page, Page before) => Owner.InsertCore(page, before);
        public Task<Page> PopAsync() => Task.FromResult(Owner.PopCore());
        public Task<Page> PopAsync(bool animated) => PopAsync();
        public Task<Page> PopModalAsync() => Task.FromResult(App.PopModalCore());
        public Task<Page> PopModalAsync(bool animated) => PopModalAsync();
        public Task PopToRootAsync() { Owner.PopToRootCore(); return Task.CompletedTask; }
        public Task PopToRootAsync(bool animated) => PopToRootAsync();
        public Task PushAsync(Page page) { Owner.PushCore(page); return Task.CompletedTask; }
        public Task PushAsync(Page page, bool animated) => PushAsync(page);
        public Task PushModalAsync(Page page) { App.PushModalCore(page); return Task.CompletedTask; }
        public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);
        public void RemovePage(Page page) => Owner.RemoveCore(page);
    }

    [ContentProperty("Children")]
    public abstract class MultiPage<T> : Page where T : Page
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MultiPage<>), null, BindingMode.TwoWay);
        readonly ElementCollection<T> _children;
        T _current;
        protected MultiPage()
        {
            _children = new ElementCollection<T>(this, p => { if (_current == null) CurrentPage = p; }, p => { if (_current == p) CurrentPage = _children.FirstOrDefault(); });
        }
        public IList<T> Children => _children;
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public event EventHandler CurrentPageChanged;
        public event EventHandler PagesChanged;
        internal override IEnumerable<Page> VisibleChildPages => _current == null ? Enumerable.Empty<Page>() : new Page[] { _current };

        public T CurrentPage
        {
            get => _current;
            set
            {
                if (_current == value) return;
                var old = _current;
                OnPropertyChanging();
                if (HasAppeared) old?.SendDisappearing();
                _current = value;
                if (HasAppeared) value?.SendAppearing();
                OnPropertyChanged();
                OnCurrentPageChanged();
            }
        }

        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Nothing in this stub calls OnPagesChanged when Children changes, so PagesChanged never
        /// fires. Xamarin.Forms raises it on every change to the children collection.
        /// </summary>
        protected virtual void OnPagesChanged(NotifyCollectionChangedEventArgs e) => PagesChanged?.Invoke(this, e);
        protected override bool OnBackButtonPressed() => _current?.SendBackButtonPressed() ?? false;
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BP.Make<TabbedPage>(nameof(BarBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BP.Make<TabbedPage>(nameof(BarTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BP.Make<TabbedPage>(nameof(SelectedTabColor), typeof(Color), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BP.Make<TabbedPage>(nameof(UnselectedTabColor), typeof(Color), Color.Default);
        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }

    public class CarouselPage : MultiPage<ContentPage> { }

    public class FlyoutPage : Page
    {
        public static readonly BindableProperty IsGestureEnabledProperty = BP.Make<FlyoutPage>(nameof(IsGestureEnabled), typeof(bool), true);
        public static readonly BindableProperty IsPresentedProperty = BP.Make<FlyoutPage>(nameof(IsPresented), typeof(bool), false, (b, o, n) => ((FlyoutPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty), BindingMode.TwoWay);
        public static readonly BindableProperty FlyoutLayoutBehaviorProperty = BP.Make<FlyoutPage>(nameof(FlyoutLayoutBehavior), typeof(FlyoutLayoutBehavior), FlyoutLayoutBehavior.Default);
        Page _flyout, _detail;
        public bool IsGestureEnabled { get => (bool)GetValue(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
        public FlyoutLayoutBehavior FlyoutLayoutBehavior { get => (FlyoutLayoutBehavior)GetValue(FlyoutLayoutBehaviorProperty); set => SetValue(FlyoutLayoutBehaviorProperty, value); }
        public event EventHandler IsPresentedChanged;
        /// <summary>
        /// BackButtonPressed is a plain EventHandler in this stub, so handlers cannot mark the
        /// press as handled; in Xamarin.Forms it carries BackButtonPressedEventArgs, and setting
        /// Handled ends the back handling there.
        /// </summary>
        public event EventHandler BackButtonPressed;
        internal override IEnumerable<Page> VisibleChildPages => new[] { _flyout, _detail }.Where(p => p != null);

        public Page Flyout { get => _flyout; set => Swap(ref _flyout, value, "Flyout"); }
        public Page Detail { get => _detail; set => Swap(ref _detail, value, "Detail"); }

        /// <summary>
        /// This stub lets Flyout or Detail go back to null. Xamarin.Forms throws
        /// ArgumentNullException once either has been set and null is assigned.
        /// </summary>
        void Swap(ref Page field, Page value, string name)
        {
            if (field == value) return;
            if (value != null && name == "Flyout" && value.Title == null) throw new InvalidOperationException("Title property must be set on Flyout page");
            var old = field;
            OnPropertyChanging(name);
            if (HasAppeared) old?.SendDisappearing();
            RemoveLogicalChild(old);
            field = value;
            AddLogicalChild(value);
            if (HasAppeared) value?.SendAppearing();
            OnPropertyChanged(name);
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented && FlyoutLayoutBehavior != FlyoutLayoutBehavior.Split) { IsPresented = false; return true; }
            BackButtonPressed?.Invoke(this, EventArgs.Empty);
            if (_detail != null && _detail.SendBackButtonPressed()) return true;
            return base.OnBackButtonPressed();
        }
    }

    public class MasterDetailPage : FlyoutPage
    {
        public Page Master { get => Flyout; set => Flyout = value; }
        public MasterBehavior MasterBehavior { get => (MasterBehavior)(int)FlyoutLayoutBehavior; set => FlyoutLayoutBehavior = (FlyoutLayoutBehavior)(int)value; }
    }

    public class Application : Element
    {
        static Application _current;
        internal static readonly INavigation DetachedNavigation = new NavImpl(null);
        ResourceDictionary _resources;
        Page _mainPage;
        internal readonly List<Page> ModalStackInternal = new List<Page>();

        public Application() { _current = this; VisualElement.s_focused = null; NavigationProxy = new NavImpl(null); }
        public static Application Current { get => _current; set => _current = value; }
        public INavigation NavigationProxy { get; }
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        /// <summary>
        /// When UserAppTheme is Unspecified, this stub always reports Light. Xamarin.Forms returns
        /// the theme the platform reports.
        /// </summary>
        public OSAppTheme RequestedTheme => UserAppTheme != OSAppTheme.Unspecified ? UserAppTheme : OSAppTheme.Light;
        public OSAppTheme UserAppTheme { get; set; }
        public event EventHandler<AppThemeChangedEventArgs> RequestedThemeChanged;
        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;
        /// <summary>
        /// This stub declares PageAppearing and PageDisappearing but never raises them.
        /// </summary>
        public event EventHandler<Page> PageAppearing;
        public event EventHandler<Page> PageDisappearing;

        public ResourceDictionary Resources
        {
            get => _resources ??= new ResourceDictionary();
            set { _resources = value; OnPropertyChanged(); ResourceDictionary.Notify(null); }
        }
        internal override ResourceDictionary OwnResources => _resources;

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (_mainPage == value) return;
                OnPropertyChanging();
                foreach (var m in ModalStackInternal.ToList()) { m.SendDisappearing(); ModalStackInternal.Remove(m); }
                var old = _mainPage;
                old?.SendDisappearing();
                RemoveLogicalChild(old);
                _mainPage = value;
                AddLogicalChild(value);
                OnPropertyChanged();
                value.SendAppearing();
            }
        }

        internal void PushModalCore(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var top = ModalStackInternal.LastOrDefault() ?? _mainPage;
            top?.SendDisappearing();
            ModalStackInternal.Add(page);
            page.Parent = this;
            ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
            page.SendAppearing();
        }

        internal Page PopModalCore()
        {
            if (ModalStackInternal.Count == 0) throw new InvalidOperationException("PopModalAsync failed because the ModalStack is empty.");
            var page = ModalStackInternal[ModalStackInternal.Count - 1];
            page.SendDisappearing();
            ModalStackInternal.RemoveAt(ModalStackInternal.Count - 1);
            ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
            (ModalStackInternal.LastOrDefault() ?? _mainPage)?.SendAppearing();
            return page;
        }

        /// <summary>
        /// SavePropertiesAsync stores nothing in this stub, and Properties starts empty on every
        /// run. Xamarin.Forms persists the Properties dictionary and restores it on the next
        /// launch.
        /// </summary>
        public Task SavePropertiesAsync() => Task.CompletedTask;
        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        public void SendStart() => OnStart();
        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();
        /// <summary>
        /// Quit does nothing in this stub. Xamarin.Forms asks the platform to close the app.
        /// </summary>
        public void Quit() { }
        protected void RaiseRequestedThemeChanged(OSAppTheme theme) => RequestedThemeChanged?.Invoke(this, new AppThemeChangedEventArgs(theme));
    }
}

namespace Xamarin.Forms.Internals
{
    public class AlertArguments
    {
        public AlertArguments(string title, string message, string accept, string cancel) { Title = title; Message = message; Accept = accept; Cancel = cancel; Result = new TaskCompletionSource<bool>(); }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public TaskCompletionSource<bool> Result { get; }
        public void SetResult(bool result) => Result.TrySetResult(result);
    }

    public class ActionSheetArguments
    {
        public ActionSheetArguments(string title, string cancel, string destruction, IEnumerable<string> buttons)
        {
            Title = title; Cancel = cancel; Destruction = destruction; Buttons = buttons?.Where(b => b != null).ToList() ?? new List<string>(); Result = new TaskCompletionSource<string>();
        }
        public string Title { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        public IEnumerable<string> Buttons { get; }
        public TaskCompletionSource<string> Result { get; }
        public void SetResult(string result) => Result.TrySetResult(result);
    }

    public class PromptArguments
    {
        public PromptArguments(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null, int maxLength = -1, Keyboard keyboard = default, string initialValue = "")
        {
            Title = title; Message = message; Accept = accept; Cancel = cancel; Placeholder = placeholder; MaxLength = maxLength; Keyboard = keyboard ?? Keyboard.Default; InitialValue = initialValue; Result = new TaskCompletionSource<string>();
        }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string Placeholder { get; }
        public string InitialValue { get; }
        public int MaxLength { get; }
        public Keyboard Keyboard { get; }
        public TaskCompletionSource<string> Result { get; }
        public void SetResult(string text) => Result.TrySetResult(text);
    }
}
