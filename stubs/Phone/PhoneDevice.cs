// The phone (stand-in for the Android device): starts the Android head's launcher activity on its own UI thread, prints the screen and runs the commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Activity = Android.App.Activity;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.Internals;

namespace SoldaVel.Phone
{
    public sealed partial class PhoneDevice : IDisposable
    {
        sealed class XfDialog
        {
            public long Opened;
            public AlertArguments Alert;
            public ActionSheetArguments Sheet;
        }

        readonly object gate = new object();
        readonly List<XfDialog> dialogs = new List<XfDialog>();
        readonly List<string> errors = new List<string>();
        readonly List<string> notes = new List<string>();
        UiThread ui;

        public PhoneDevice(string dataFolder = null)
        {
            DataFolder = Path.GetFullPath(string.IsNullOrEmpty(dataFolder) ? "phone-data" : dataFolder);
        }

        public static string PendingScan { get; set; }
        public static Func<IReadOnlyList<Page>> PopupStack { get; set; } = () => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack;
        public static List<Func<Element, string>> Describers { get; } = new List<Func<Element, string>>();

        public string DataFolder { get; }
        public string PersonalFolder => Path.Combine(DataFolder, "Documents");
        /// <summary>
        /// Start hands these defaults for device id, model, position and culture to the app, in
        /// place of what an Android device would report from its own hardware and settings.
        /// </summary>
        public string DeviceId { get; set; } = "android-0001";
        public string Model { get; set; } = "SoldaVel Phone";
        public double Latitude { get; set; } = 41.0082;
        public double Longitude { get; set; } = 28.9784;
        public string Culture { get; set; } = "tr-TR";
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(60);
        public TimeSpan Settle { get; set; } = TimeSpan.FromMilliseconds(150);
        public Activity Activity { get; private set; }
        public Application App => Application.Current;
        public UiThread UiThread => ui;

        public string Start()
        {
            if (ui != null)
                throw new InvalidOperationException("The phone is already started.");
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Directory.CreateDirectory(PersonalFolder);
            DeviceSettings.Id = DeviceId;
            DeviceSettings.Model = Model;
            StandInDevice.Latitude = Latitude;
            StandInDevice.Longitude = Longitude;
            StandInDevice.ClearLog();
            PendingScan = null;
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(false).Wait();
            UserDialogs.Reset();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => AddDialog(new XfDialog { Alert = args }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => AddDialog(new XfDialog { Sheet = args }));
            ui = new UiThread(e => AddError(e), string.IsNullOrEmpty(Culture) ? null : new CultureInfo(Culture));
            Type launcher = typeof(SoldaVel.Mobile.Droid.Resource).Assembly.GetTypes()
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity with MainLauncher = true in SoldaVel.Mobile.Android.");
            Invoke(() =>
            {
                Activity = (Activity)Activator.CreateInstance(launcher);
                Activity.PerformCreate(null);
                Activity.PerformStart();
            });
            WaitIdle();
            return Screen();
        }

        void AddDialog(XfDialog dialog)
        {
            dialog.Opened = Stopwatch.GetTimestamp();
            lock (gate)
                dialogs.Add(dialog);
        }

        void AddError(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            lock (gate)
                errors.Add("error: " + e.GetType().Name + ": " + e.Message.Replace("\n", " ") + Where(e));
        }

        static string Where(Exception e)
        {
            string frame = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Contains("SoldaVel.Mobile"));
            return frame == null ? "" : " (" + System.Text.RegularExpressions.Regex.Replace(frame, @" in .*[/\\]", " in ") + ")";
        }

        void Note(string text)
        {
            lock (gate)
                notes.Add("! " + text);
        }

        public IReadOnlyList<string> Errors
        {
            get { lock (gate) return errors.ToList(); }
        }

        public void Invoke(Action action)
        {
            if (ui.IsUiThread)
            {
                action();
                return;
            }
            Exception error = null;
            var done = new ManualResetEventSlim();
            ui.Post(_ =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, null);
            if (!done.Wait(IdleTimeout))
                Note("the UI thread is blocked");
            else if (error != null)
                AddError(error);
        }

        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            Invoke(() => { result = func(); });
            return result;
        }

        public bool DialogOpen
        {
            get
            {
                lock (gate)
                    if (dialogs.Count > 0)
                        return true;
                return UserDialogs.Pending != null;
            }
        }

        bool IsIdle => ui.Queued == 0 && (ui.PendingOperations <= 0 || DialogOpen);

        public bool WaitIdle()
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < IdleTimeout)
            {
                if (IsIdle)
                {
                    if (!DialogOpen && Invoke(LayoutPages))
                        continue;
                    long work = ui.Work;
                    Thread.Sleep(Settle);
                    if (IsIdle && ui.Work == work)
                        return true;
                }
                else
                    Thread.Sleep(10);
            }
            Note("still busy after " + IdleTimeout.TotalSeconds + " s");
            return false;
        }

        public Page TopPage => Invoke(() => Chain().LastOrDefault());

        public Element Find(string nameOrText) => Invoke(() => Find(nameOrText, new Dictionary<Element, Row>()));

        Page RootPage()
        {
            var popups = PopupStack?.Invoke();
            if (popups != null && popups.Count > 0)
                return popups[popups.Count - 1];
            Page main = Application.Current?.MainPage;
            var modal = main?.Navigation.ModalStack;
            if (modal != null && modal.Count > 0)
                return modal[modal.Count - 1];
            return main;
        }

        IEnumerable<Page> Chain()
        {
            for (Page page = RootPage(); page != null; page = Inner(page))
                yield return page;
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

        public void Dispose()
        {
            if (ui == null)
                return;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            ui.Dispose();
        }
    }
}
