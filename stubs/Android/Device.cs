// The device stand-in: launches the app from its own attributes, runs one UI thread with a looper, keeps the
// activity back stack, the browser, shared preferences, notifications and what happened, takes the shell's
// commands and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;

namespace Emulator
{
    public static class Device
    {
        public const string AndroidId = "5d2e4c1b9a8f7e60";
        static readonly Looper looper = new Looper();
        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        static readonly List<string> events = new List<string>();
        static readonly List<Activity> stack = new List<Activity>();
        static Assembly app;
        static Type resource;
        static bool inBackground;
        static string browser;

        public static Application Application { get; private set; }
        public static string AppDir { get; private set; }
        public static string PackageName { get; private set; }
        public static bool Connected { get; private set; } = true;
        public static NotificationManager Notifications { get; private set; } = new NotificationManager();
        internal static readonly List<ProgressDialog> Dialogs = new List<ProgressDialog>();

        static Activity Top => stack.LastOrDefault();

        // Installs the app afresh and starts it as the launcher does; returns the first screen.
        public static string Launch(Assembly appAssembly)
        {
            app = appAssembly;
            AppDir = Path.GetDirectoryName(app.Location);
            PackageName = (string)XDocument.Load(Path.Combine(AppDir, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
            resource = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName, true);
            foreach (var store in preferences.Values)
                store.Values.Clear();
            events.Clear();
            stack.Clear();
            Dialogs.Clear();
            Notifications = new NotificationManager();
            Connected = true;
            inBackground = false;
            browser = null;
            Post(() =>
            {
                var appType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                Application = appType == null ? new Application()
                    : (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
                // Exactly one activity may carry MainLauncher, since Single throws on none or
                // several, whereas Android lets an app declare several launcher activities.
                var main = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                Open(new Intent(Application, main));
            });
            return Idle();
        }

        // Runs one shell command on the UI thread, waits until it is idle and returns the screen.
        public static string Command(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Post(() =>
            {
                try
                {
                    Run(words);
                }
                catch (ShellError e)
                {
                    Record("error: " + e.Message);
                }
            });
            return Idle();
        }

        static void Run(string[] words)
        {
            string Arg(int i) => words.Length > i ? words[i] : throw new ShellError("missing argument to " + words[0]);
            switch (words.FirstOrDefault())
            {
                case "tap":
                    var view = Views(Screen()).FirstOrDefault(v => v.IdName == Arg(1)) ?? throw new ShellError("no view " + Arg(1));
                    view.PerformClick();
                    break;
                case "item":
                    var list = Views(Screen()).OfType<RecyclerView>().FirstOrDefault(v => v.IdName == Arg(1)) ?? throw new ShellError("no list " + Arg(1));
                    int n = int.TryParse(Arg(2), out var i) && i >= 0 && i < list.Holders.Count ? i : throw new ShellError("no item " + Arg(2));
                    list.Holders[n].ItemView.PerformClick();
                    break;
                case "menu":
                    var item = MenuItems(Screen()).FirstOrDefault(m => m.IdName == Arg(1)) ?? throw new ShellError("no menu item " + Arg(1));
                    Top.OnOptionsItemSelected(item);
                    break;
                case "back":
                    if (browser != null)
                    {
                        browser = null;
                        Top?.Resume();
                    }
                    else if (!inBackground)
                        Screen().OnBackPressed();
                    break;
                case "push":
                    var data = words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
                    // The handler runs on the UI thread here, while Firebase calls
                    // OnMessageReceived on a background thread.
                    Service<Firebase.Messaging.FirebaseMessagingService>("com.google.firebase.MESSAGING_EVENT")
                        .OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
                    break;
                case "token":
                    Firebase.Iid.FirebaseInstanceId.Instance.Token = Arg(1);
                    Service<Firebase.Iid.FirebaseInstanceIdService>("com.google.firebase.INSTANCE_ID_EVENT").OnTokenRefresh();
                    break;
                case "notification":
                    var newest = Notifications.Posted.LastOrDefault();
                    if (newest.Notification == null)
                        throw new ShellError("no notification");
                    if (newest.Notification.AutoCancel)
                        Notifications.Posted.Remove(newest);
                    if (newest.Notification.ContentIntent != null)
                        Open(newest.Notification.ContentIntent.Intent);
                    break;
                case "network":
                    Connected = Arg(1) != "off";
                    break;
                case "start":
                    var type = app.GetTypes().FirstOrDefault(t => t.Name == Arg(1) && typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract)
                        ?? throw new ShellError("no activity " + Arg(1));
                    Open(new Intent(Application, type));
                    break;
                default:
                    throw new ShellError("unknown command: " + string.Join(' ', words));
            }
        }

        static Activity Screen() => !inBackground && browser == null && Top != null ? Top : throw new ShellError("no activity of the app on the screen");

        static IEnumerable<View> Views(Activity activity) => activity.ContentView?.All() ?? Enumerable.Empty<View>();

        static IEnumerable<MenuItem> MenuItems(Activity activity)
        {
            if ((activity as AppCompatActivity)?.SupportActionBar?.HomeAsUp == true)
                yield return new MenuItem { ItemId = Android.Resource.Id.Home, IdName = "home", Title = "Up" };
            foreach (var item in activity.OptionsMenu.Items)
                yield return item;
        }

        static T Service<T>(string action) where T : Service
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ServiceAttribute>() != null
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
            // Each command builds a fresh service instance and runs no service lifecycle
            // callbacks; Android creates the service and calls its onCreate before handing it
            // work.
            var service = (T)Activator.CreateInstance(type);
            service.Attach(Application);
            return service;
        }

        // Intents: the app's own activities open on the stack, http/https addresses in the browser; no other app is installed.
        internal static void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                var scheme = intent.Data?.Scheme?.ToLowerInvariant();
                if (intent.Action != Intent.ActionView || (scheme != "http" && scheme != "https"))
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                Post(() =>
                {
                    Record("opened: " + intent.Data);
                    if (browser == null && !inBackground)
                        Top?.Pause();
                    browser = intent.Data.ToString();
                });
                return;
            }
            Post(() => Open(intent));
        }

        static void Open(Intent intent)
        {
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                int index = stack.FindLastIndex(a => a.GetType() == intent.Component);
                while (index >= 0 && stack.Count > index)
                    Remove(Top);
            }
            Top?.Pause();
            browser = null;
            inBackground = false;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            stack.Add(activity);
            activity.Create();
            // Create and Resume run back to back, and a covered activity is only paused, because
            // there is no onStart or onStop step here, unlike Android's lifecycle.
            activity.Resume();
        }

        static void Remove(Activity activity)
        {
            stack.Remove(activity);
            activity.Destroy();
        }

        internal static void Finish(Activity activity) => Post(() =>
        {
            if (!stack.Contains(activity))
                return;
            bool wasTop = activity == Top;
            Remove(activity);
            if (wasTop && browser == null && !inBackground)
                Top?.Resume();
        });

        internal static void MoveTaskToBack() => Post(() =>
        {
            inBackground = true;
            Top?.Pause();
            Record("app moved to the background");
        });

        public static void Post(Action action) => looper.Post(_ => action(), null);

        public static void Record(string what) { lock (events) events.Add(what); }

        internal static SharedPreferences Preferences(string name)
        {
            if (!preferences.TryGetValue(name, out var store))
                preferences[name] = store = new SharedPreferences();
            return store;
        }

        // Resources: the app's Resource class names them; the XML beside the app holds them.
        internal static string ResourceName(string kind, int id) =>
            resource.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetRawConstantValue() == id)?.Name
            ?? throw new InvalidOperationException($"No {kind} resource 0x{id:x8}");

        internal static int ResourceId(string kind, string name) =>
            (int)(resource.GetNestedType(kind).GetField(name)?.GetRawConstantValue()
            ?? throw new InvalidOperationException($"No {kind} resource named {name}"));

        internal static XElement ResourceXml(string kind, int id, string folder) =>
            XDocument.Load(Path.Combine(AppDir, "Resources", folder, ResourceName(kind, id) + ".xml")).Root;

        /// <summary>
        /// Only the default values folder is searched, so a locale's or other qualified values
        /// folder is never used, unlike Android, which picks the best match for the device
        /// configuration.
        /// </summary>
        internal static string StringValue(string name) =>
            Directory.GetFiles(Path.Combine(AppDir, "Resources", "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements("string"))
                .FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value
            ?? throw new InvalidOperationException("No string " + name);

        static string Idle()
        {
            looper.RunUntilIdle(TimeSpan.FromSeconds(60));
            return Print();
        }

        static string Print()
        {
            var s = new StringBuilder();
            if (browser != null)
                s.AppendLine($"== browser: {browser} ==");
            else if (inBackground || Top == null)
                s.AppendLine(inBackground ? "== (app in the background) ==" : "== (no activity) ==");
            else
            {
                s.AppendLine($"== {Top.GetType().Name} ==");
                PrintViews(s, Top.ContentView, "", false);
                var menu = MenuItems(Top).Select(m => $"{m.IdName} \"{m.Title}\"").ToList();
                if (menu.Count > 0)
                    s.AppendLine("menu: " + string.Join(", ", menu));
            }
            lock (events)
            {
                foreach (var e in events)
                    s.AppendLine("-- " + e);
                events.Clear();
            }
            foreach (var dialog in Dialogs)
                s.AppendLine("-- dialog showing: " + dialog.GetType().Name);
            return s.ToString();
        }

        static void PrintViews(StringBuilder s, View view, string indent, bool hidden)
        {
            if (view == null)
                return;
            hidden |= view.Visibility != ViewStates.Visible;
            if (view.IdName != null)
                s.AppendLine($"{indent}{view.IdName} {view.GetType().Name}{(hidden ? " gone" : "")}{view.Describe()}");
            foreach (var child in view.Children)
                PrintViews(s, child, indent, hidden);
            if (view is RecyclerView list)
                for (int i = 0; i < list.Holders.Count; i++)
                {
                    s.AppendLine($"{indent}  [{i}]");
                    PrintViews(s, list.Holders[i].ItemView, indent + "    ", hidden);
                }
        }

        class ShellError : Exception
        {
            public ShellError(string message) : base(message) { }
        }

        // The UI thread's looper: work posted from any thread runs on the thread that waits for idle;
        // idle means no queued work and no unfinished async-void operation.
        sealed class Looper : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
            readonly SemaphoreSlim signal = new SemaphoreSlim(0);
            int operations;

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                    queue.Enqueue((d, state));
                signal.Release();
            }

            public override void OperationStarted() => Interlocked.Increment(ref operations);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref operations);
                signal.Release();
            }

            public override SynchronizationContext CreateCopy() => this;

            public void RunUntilIdle(TimeSpan limit)
            {
                var previous = Current;
                SetSynchronizationContext(this);
                var end = DateTime.UtcNow + limit;
                try
                {
                    while (true)
                    {
                        (SendOrPostCallback Callback, object State) work = default;
                        lock (queue)
                            if (queue.Count > 0)
                                work = queue.Dequeue();
                        if (work.Callback != null)
                        {
                            try
                            {
                                work.Callback(work.State);
                            }
                            catch (Exception e)
                            {
                                // Exceptions from posted work are recorded and the loop goes on,
                                // whereas on Android an uncaught exception on the main thread ends
                                // the app's process.
                                Record("crash: " + e);
                            }
                        }
                        else if (Volatile.Read(ref operations) <= 0)
                            return;
                        else if (!signal.Wait(end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero))
                        {
                            Record("still busy after " + limit.TotalSeconds + " s");
                            return;
                        }
                    }
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }
    }
}
