// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Device, DependencyService, MessagingCenter, OnPlatform/OnIdiom, view animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public static SynchronizationContext UiContext { get; set; }
        /// <summary>
        /// RuntimePlatform and Idiom are public settable properties with fixed defaults (Android
        /// and Phone) in this stub. In Xamarin.Forms they are read-only values supplied by the
        /// platform after Forms.Init.
        /// </summary>
        public static string RuntimePlatform { get; set; } = Android;
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;
        /// <summary>
        /// When no UiContext is set, this is always false and every main-thread call below runs
        /// inline. Xamarin.Forms asks the platform whether the caller is off the UI thread.
        /// </summary>
        public static bool IsInvokeRequired => UiContext != null && SynchronizationContext.Current != UiContext;

        /// <summary>
        /// With no UiContext, the action runs synchronously on the calling thread. Xamarin.Forms
        /// instead queues it on the platform's main thread.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            var ctx = UiContext;
            if (ctx == null) action();
            else ctx.Post(_ => action(), null);
        }

        public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() => { try { tcs.SetResult(func()); } catch (Exception ex) { tcs.SetException(ex); } });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => InvokeOnMainThreadAsync<Task>(funcTask).Unwrap();

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                bool again;
                try { again = callback(); }
                catch { again = false; lock (Timers) Timers.Remove(t); t.Dispose(); throw; }
                if (again) t.Change(interval, Timeout.InfiniteTimeSpan);
                else { lock (Timers) Timers.Remove(t); t.Dispose(); }
            }), null, Timeout.Infinite, Timeout.Infinite);
            lock (Timers) Timers.Add(t);
            t.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Sizes come from one fixed table. The element type, the platform and useOldSizes are all
        /// ignored. Xamarin.Forms asks the platform, so its values differ per platform and per
        /// element.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => GetNamedSize(size, targetElementType);
        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// <summary>
        /// If OpenUriAction is unset, this does nothing. Xamarin.Forms hands the URI to the
        /// platform to open.
        /// </summary>
        public static void OpenUri(Uri uri) => OpenUriAction?.Invoke(uri);
        public static Action<Uri> OpenUriAction { get; set; }
    }

    public static class DependencyService
    {
        static readonly object Lock = new object();
        static readonly Dictionary<Type, Type> Registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();

        public static void Register<T>() where T : class => Register<T, T>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T { lock (Lock) { Registered[typeof(T)] = typeof(TImpl); Instances.Remove(typeof(T)); } }
        public static void RegisterSingleton<T>(T instance) where T : class { lock (Lock) { Registered[typeof(T)] = instance.GetType(); Instances[typeof(T)] = instance; } }

        static void Scan()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (Scanned.Contains(asm)) continue;
                Scanned.Add(asm);
                if (asm.IsDynamic) continue;
                IEnumerable<DependencyAttribute> attrs;
                try { attrs = asm.GetCustomAttributes<DependencyAttribute>().ToList(); } catch { continue; }
                foreach (var a in attrs)
                {
                    var impl = a.Implementor;
                    if (!Registered.ContainsKey(impl)) Registered[impl] = impl;
                    foreach (var i in impl.GetInterfaces().Concat(BaseTypes(impl)))
                        if (!Registered.ContainsKey(i)) Registered[i] = impl;
                }
            }
        }

        static IEnumerable<Type> BaseTypes(Type t) { for (var b = t.BaseType; b != null && b != typeof(object); b = b.BaseType) yield return b; }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (Lock)
            {
                if (!Registered.ContainsKey(typeof(T))) Scan();
                if (!Registered.TryGetValue(typeof(T), out var impl)) return null;
                if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)Activator.CreateInstance(impl);
                if (!Instances.TryGetValue(typeof(T), out var inst))
                {
                    inst = Instances.Values.FirstOrDefault(v => v.GetType() == impl) ?? Activator.CreateInstance(impl);
                    Instances[typeof(T)] = inst;
                }
                return (T)inst;
            }
        }

        /// <summary>
        /// This goes straight to Get. Xamarin.Forms first asks any resolver set through
        /// DependencyResolver and only falls back to Get when that yields nothing.
        /// </summary>
        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class => Get<T>(fallbackFetchTarget);
    }

    public interface IMessagingCenter
    {
        void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;
        void Send<TSender>(TSender sender, string message) where TSender : class;
        void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class;
        void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class;
        void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;
        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }

    /// <summary>
    /// Subscribers are held by strong reference here, so a subscriber that never unsubscribes stays
    /// reachable. Xamarin.Forms holds subscribers weakly.
    /// </summary>
    public class MessagingCenter : IMessagingCenter
    {
        sealed class Sub { public object Subscriber; public Action<object, object> Callback; public object Source; }
        public static IMessagingCenter Instance { get; } = new MessagingCenter();
        readonly Dictionary<(string, Type, Type), List<Sub>> _subs = new Dictionary<(string, Type, Type), List<Sub>>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Instance.Send(sender, message, args);
        public static void Send<TSender>(TSender sender, string message) where TSender : class => Instance.Send(sender, message);
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class => Instance.Subscribe(subscriber, message, callback, source);
        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class => Instance.Subscribe(subscriber, message, callback, source);
        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Instance.Unsubscribe<TSender, TArgs>(subscriber, message);
        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Instance.Unsubscribe<TSender>(subscriber, message);

        void InnerSend(string message, Type senderType, Type argType, object sender, object args)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            List<Sub> list;
            lock (_subs) { if (!_subs.TryGetValue((message, senderType, argType), out var l)) return; list = l.ToList(); }
            foreach (var s in list)
            {
                lock (_subs) { if (!_subs.TryGetValue((message, senderType, argType), out var cur) || !cur.Contains(s)) continue; }
                if (s.Source == null || ReferenceEquals(s.Source, sender)) s.Callback(sender, args);
            }
        }

        void InnerSubscribe(object subscriber, string message, Type senderType, Type argType, Action<object, object> cb, object source)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (message == null) throw new ArgumentNullException(nameof(message));
            lock (_subs)
            {
                if (!_subs.TryGetValue((message, senderType, argType), out var l)) _subs[(message, senderType, argType)] = l = new List<Sub>();
                l.Add(new Sub { Subscriber = subscriber, Callback = cb, Source = source });
            }
        }

        void InnerUnsubscribe(string message, Type senderType, Type argType, object subscriber)
        {
            lock (_subs) { if (_subs.TryGetValue((message, senderType, argType), out var l)) l.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber)); }
        }

        void IMessagingCenter.Send<TSender, TArgs>(TSender sender, string message, TArgs args) { if (sender == null) throw new ArgumentNullException(nameof(sender)); InnerSend(message, typeof(TSender), typeof(TArgs), sender, args); }
        void IMessagingCenter.Send<TSender>(TSender sender, string message) { if (sender == null) throw new ArgumentNullException(nameof(sender)); InnerSend(message, typeof(TSender), null, sender, null); }
        void IMessagingCenter.Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source) => InnerSubscribe(subscriber, message, typeof(TSender), typeof(TArgs), (s, a) => callback((TSender)s, (TArgs)a), source);
        void IMessagingCenter.Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source) => InnerSubscribe(subscriber, message, typeof(TSender), null, (s, a) => callback((TSender)s), source);
        void IMessagingCenter.Unsubscribe<TSender, TArgs>(object subscriber, string message) => InnerUnsubscribe(message, typeof(TSender), typeof(TArgs), subscriber);
        void IMessagingCenter.Unsubscribe<TSender>(object subscriber, string message) => InnerUnsubscribe(message, typeof(TSender), null, subscriber);
    }

    [ContentProperty("Value")]
    public class On
    {
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    internal interface IPlatformValue { object GetValue(); Type ValueType { get; } }

    [ContentProperty("Platforms")]
    public class OnPlatform<T> : IPlatformValue
    {
        T _android, _ios, _uwp, _default;
        bool _hasAndroid, _hasIos, _hasUwp, _hasDefault;
        public T Android { get => _android; set { _android = value; _hasAndroid = true; } }
        public T iOS { get => _ios; set { _ios = value; _hasIos = true; } }
        public T WinPhone { get => _uwp; set { _uwp = value; _hasUwp = true; } }
        public T Default { get => _default; set { _default = value; _hasDefault = true; } }
        public IList<On> Platforms { get; } = new List<On>();
        Type IPlatformValue.ValueType => typeof(T);

        object IPlatformValue.GetValue() => (T)this;

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            foreach (var on in onPlatform.Platforms)
                if (on.Platform != null && on.Platform.Any(p => p.Trim() == Device.RuntimePlatform))
                    return on.Value is T t ? t : (T)XamlConvert.ConvertValue(on.Value, typeof(T));
            switch (Device.RuntimePlatform)
            {
                case Device.Android when onPlatform._hasAndroid: return onPlatform._android;
                case Device.iOS when onPlatform._hasIos: return onPlatform._ios;
                case Device.UWP when onPlatform._hasUwp: return onPlatform._uwp;
            }
            return onPlatform._hasDefault ? onPlatform._default : default(T);
        }
    }

    public sealed class OnIdiom<T> : IPlatformValue
    {
        public T Phone { get; set; }
        public T Tablet { get; set; }
        public T Desktop { get; set; }
        public T TV { get; set; }
        public T Watch { get; set; }
        public T Default { get; set; }
        Type IPlatformValue.ValueType => typeof(T);
        object IPlatformValue.GetValue() => (T)this;
        /// <summary>
        /// An idiom whose property was never set yields default(T) here, and only an unlisted idiom
        /// reaches Default. Xamarin.Forms tracks which values were set and falls back to Default
        /// for unset ones.
        /// </summary>
        public static implicit operator T(OnIdiom<T> onIdiom)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone: return onIdiom.Phone;
                case TargetIdiom.Tablet: return onIdiom.Tablet;
                case TargetIdiom.Desktop: return onIdiom.Desktop;
                case TargetIdiom.TV: return onIdiom.TV;
                case TargetIdiom.Watch: return onIdiom.Watch;
                default: return onIdiom.Default;
            }
        }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// Each animation sets the final value at once and ignores length and easing. It completes
        /// synchronously with true, the result Xamarin.Forms uses to report a cancelled animation.
        /// </summary>
        static Task<bool> Done(Action set) { set(); return Task.FromResult(true); }
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null) => Done(() => view.Opacity = opacity);
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) => Done(() => view.Scale = scale);
        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) => Done(() => view.Rotation = rotation);
        public static Task<bool> RelRotateTo(this VisualElement view, double drotation, uint length = 250, Easing easing = null) => Done(() => view.Rotation += drotation);
        public static Task<bool> RelScaleTo(this VisualElement view, double dscale, uint length = 250, Easing easing = null) => Done(() => view.Scale += dscale);
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null) => Done(() => { view.TranslationX = x; view.TranslationY = y; });
        public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null) => Done(() => view.Layout(bounds));
        /// <summary>
        /// Empty here; Xamarin.Forms aborts the view's running animations.
        /// </summary>
        public static void CancelAnimations(this VisualElement view) { }
    }
}
