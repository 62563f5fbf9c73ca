// Stand-in for Acr.UserDialogs: alerts, confirms and prompts wait for the phone's answer; toasts and progress are recorded for the phone's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum InputType
    {
        Default, EmailAddress, Name, Number, DecimalNumber, Password, NumericPassword, Phone, Url
    }

    public enum MaskType
    {
        None, Clear, Black, Gradient
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public string Text { get; set; }
        public string Placeholder { get; set; }
        public InputType InputType { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    public interface IProgressDialog : IDisposable
    {
        int PercentComplete { get; set; }
        string Title { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        void ErrorToast(string title, string description = null, int timeoutMilliseconds = 3000);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    public sealed class OpenDialog
    {
        internal Action<string, string> Complete;

        public long Opened { get; internal set; }
        public string Kind { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public IReadOnlyList<string> Buttons { get; internal set; }
        public string CancelButton { get; internal set; }
    }

    public static class UserDialogs
    {
        static readonly object gate = new object();
        static readonly List<OpenDialog> open = new List<OpenDialog>();
        static readonly List<string> notices = new List<string>();
        static readonly List<ProgressDialog> progress = new List<ProgressDialog>();

        public static IUserDialogs Instance { get; set; } = new UserDialogsImplementation();

        public static OpenDialog Pending
        {
            get { lock (gate) return open.LastOrDefault(); }
        }

        public static IReadOnlyList<string> OpenProgress
        {
            get { lock (gate) return progress.Where(p => p.IsShowing).Select(p => p.Describe()).ToList(); }
        }

        /// <summary>
        /// Dialogs here never appear on a screen: the task from AlertAsync, ConfirmAsync or
        /// PromptAsync stays pending until Answer or Cancel closes the newest dialog, whereas
        /// Acr.UserDialogs completes it when the user taps a native button.
        /// </summary>
        public static bool Answer(string button, string value = null)
        {
            OpenDialog dialog = Pending;
            if (dialog == null)
                return false;
            string match = dialog.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.CurrentCultureIgnoreCase));
            if (match == null)
                return false;
            Close(dialog, match, value);
            return true;
        }

        public static bool Cancel()
        {
            OpenDialog dialog = Pending;
            if (dialog == null)
                return false;
            Close(dialog, dialog.CancelButton, null);
            return true;
        }

        public static IReadOnlyList<string> TakeNotices()
        {
            lock (gate)
            {
                var list = notices.ToList();
                notices.Clear();
                return list;
            }
        }

        public static void Reset()
        {
            lock (gate)
            {
                open.Clear();
                notices.Clear();
                progress.Clear();
            }
        }

        static void Close(OpenDialog dialog, string button, string value)
        {
            lock (gate)
                open.Remove(dialog);
            dialog.Complete(button, value);
        }

        internal static void Open(OpenDialog dialog, CancellationToken? cancelToken)
        {
            dialog.Opened = System.Diagnostics.Stopwatch.GetTimestamp();
            lock (gate)
                open.Add(dialog);
            cancelToken?.Register(() =>
            {
                bool wasOpen;
                lock (gate)
                    wasOpen = open.Remove(dialog);
                if (wasOpen)
                    dialog.Complete(dialog.CancelButton, null);
            });
        }

        internal static void Notice(string text)
        {
            lock (gate)
                if (!text.StartsWith("progress", StringComparison.Ordinal) || notices.LastOrDefault() != text)
                    notices.Add(text);
        }

        internal static void Track(ProgressDialog dialog)
        {
            lock (gate)
            {
                progress.RemoveAll(p => !p.IsShowing);
                progress.Add(dialog);
            }
        }
    }

    sealed class ProgressDialog : IProgressDialog
    {
        string title;
        int percent;

        public ProgressDialog(string title)
        {
            this.title = title;
        }

        public bool IsShowing { get; private set; }

        public int PercentComplete
        {
            get => percent;
            set => percent = Math.Max(0, Math.Min(100, value));
        }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                if (IsShowing)
                    UserDialogs.Notice("progress: " + value);
            }
        }

        public string Describe() => "progress " + title + ": " + percent + "%";

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            UserDialogs.Track(this);
            UserDialogs.Notice("progress: " + title);
        }

        public void Hide() { IsShowing = false; }
        public void Dispose() { Hide(); }
    }

    sealed class UserDialogsImplementation : IUserDialogs
    {
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            string ok = okText ?? "Ok";
            UserDialogs.Open(new OpenDialog { Kind = "alert", Title = title, Message = message, Buttons = new[] { ok }, CancelButton = ok, Complete = (b, v) => tcs.TrySetResult(true) }, cancelToken);
            return tcs.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            string ok = okText ?? "Ok", cancel = cancelText ?? "Cancel";
            UserDialogs.Open(new OpenDialog { Kind = "confirm", Title = title, Message = message, Buttons = new[] { ok, cancel }, CancelButton = cancel, Complete = (b, v) => tcs.TrySetResult(b == ok) }, cancelToken);
            return tcs.Task;
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            var tcs = new TaskCompletionSource<PromptResult>();
            string ok = config.OkText ?? "Ok", cancel = config.CancelText ?? "Cancel";
            UserDialogs.Open(new OpenDialog
            {
                Kind = "prompt",
                Title = config.Title,
                Message = config.Message,
                Buttons = new[] { ok, cancel },
                CancelButton = cancel,
                Complete = (b, v) => tcs.TrySetResult(new PromptResult(b == ok, b == ok ? v ?? config.Text ?? "" : config.Text))
            }, cancelToken);
            return tcs.Task;
        }

        /// <summary>
        /// timeoutMilliseconds is ignored and the text is only recorded as a notice, while
        /// Acr.UserDialogs shows a toast for that long.
        /// </summary>
        public void ErrorToast(string title, string description = null, int timeoutMilliseconds = 3000)
        {
            UserDialogs.Notice("toast: " + title + (string.IsNullOrEmpty(description) ? "" : " - " + description));
        }

        /// <summary>
        /// dismissTimer is ignored, and the returned object is a never-shown progress dialog, so
        /// disposing it removes nothing; in Acr.UserDialogs, disposing hides the toast.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            UserDialogs.Notice("toast: " + title);
            return new ProgressDialog(title);
        }

        /// <summary>
        /// onCancel, cancelText and maskType are ignored, so onCancel is never called;
        /// Acr.UserDialogs shows a cancel button that invokes it.
        /// </summary>
        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(title);
            if (show)
                dialog.Show();
            return dialog;
        }
    }
}
