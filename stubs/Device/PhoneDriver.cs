// The phone, in-process: starts the head on the Android stand-in (Application, then the launcher activity),
// takes the device commands (show, tap, type, pick, date, answer, back, wait), answers the page dialogs that
// Xamarin.Forms sends and the native ones the host opens, collects the lines stand-ins show (DEVICE-CHANNEL),
// and waits for the app to settle after each command. One phone per process; Start again relaunches the app in it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DeviceStandIn
{
    public sealed class PhoneDriver
    {
        sealed class Dialog
        {
            public string Text;
            public AlertArguments Alert;
            public ActionSheetArguments Sheet;
            public PromptArguments Prompt;
            public NativeDialog Native;
        }

        readonly object _lock = new object();
        readonly List<string> _events = new List<string>();
        readonly List<string> _fresh = new List<string>();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        readonly HttpWatch _http = new HttpWatch();
        string _loading;
        InputView _focused;

        public PhoneDriver()
        {
            MessagingCenter.Subscribe<object, string>(this, "DeviceScreen", (s, line) => AddLine(line));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (p, a) => Open(new Dialog
            {
                Alert = a,
                Text = "[alert] " + Join(a.Title, a.Message) + Buttons(a.Accept, a.Cancel),
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (p, a) => Open(new Dialog
            {
                Sheet = a,
                Text = "[sheet] " + a.Title + Buttons((a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Destruction, a.Cancel }).ToArray()),
            }));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, "Xamarin.SendPrompt", (p, a) => Open(new Dialog
            {
                Prompt = a,
                Text = "[prompt] " + Join(a.Title, a.Message) + (string.IsNullOrEmpty(a.InitialValue) ? "" : " <" + a.InitialValue + ">")
                    + (string.IsNullOrEmpty(a.Placeholder) ? "" : " (" + a.Placeholder + ")") + Buttons(a.Accept, a.Cancel),
            }));
            AndroidHost.DialogOpened += d => Open(new Dialog { Native = d, Text = d.Text });
            MainLooper.Main.Crashed += ex => AddLine("[crash] " + ex);
            FormsPlatform.ExtraRoots.Add(Overlays);
        }

        /// <summary>Quiet time on the main thread (with no request or async handler pending) that counts as settled.</summary>
        public TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>The longest a command waits for the app to settle.</summary>
        public TimeSpan SettleCap { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>Every line shown so far ("[toast] ...", "[alert] ...", "[link] ...", "[crash] ...").</summary>
        public IReadOnlyList<string> Events
        {
            get { lock (_lock) return _events.ToList(); }
        }

        /// <summary>
        /// Starts the app: the head's Application, then its launcher activity, and waits (up to <paramref name="timeout"/>,
        /// 20 s by default) until an activity has loaded the Xamarin.Forms app, then for it to settle.
        /// Returns the lines shown and the screen. The head is TordaVia.Droid unless given.
        /// </summary>
        public string Start(Assembly head = null, TimeSpan? timeout = null)
        {
            head = head ?? Assembly.Load("TordaVia.Droid");
            var until = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(20));
            var previous = FormsPlatform.Application;
            if (previous != null)
            {
                // Launched again in the same process: the running app is closed first, as after Back at its root.
                AndroidHost.FinishAll();
                while (AndroidHost.Activities.Count > 0 && DateTime.UtcNow < until)
                    Thread.Sleep(20);
                // The closed app's dialogs and popups went with its activity: whatever waited on them gets a cancel.
                MainLooper.Main.Invoke(() =>
                {
                    while (_dialogs.Count > 0)
                        Dismiss(_dialogs[_dialogs.Count - 1]);
                    for (var popup = Overlay.TopPopup(); popup != null; popup = Overlay.TopPopup())
                        Overlay.RemovePopup(popup);
                });
                lock (_lock)
                    _loading = null;
            }
            AndroidHost.Start(head);
            while ((FormsPlatform.Application == null || FormsPlatform.Application == previous) && DateTime.UtcNow < until
                && !Events.Any(e => e.StartsWith("[crash]", StringComparison.Ordinal)))
                Thread.Sleep(20);
            Settle();
            return TakeOutput();
        }

        /// <summary>Runs one device command and returns the lines shown meanwhile and the screen after it settled.</summary>
        public string Execute(string command)
        {
            var line = (command ?? "").Trim();
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string error = null;
            switch (verb)
            {
                case "":
                case "show":
                    break;
                case "tap":
                    error = OnMain(() => Tap(rest));
                    break;
                case "type":
                    error = OnMain(() => TypeText(rest));
                    break;
                case "pick":
                    error = OnMain(() => Pick(rest));
                    break;
                case "date":
                    error = OnMain(() => SetDate(rest));
                    break;
                case "answer":
                    error = OnMain(() => Answer(rest));
                    break;
                case "back":
                    error = OnMain(Back);
                    break;
                case "wait":
                    if (!int.TryParse(rest, out var ms) || ms < 0)
                        error = "wait takes milliseconds";
                    else
                        Thread.Sleep(ms);
                    break;
                default:
                    error = "commands: show, tap TEXT, type NAME TEXT (NAME may be \"quoted\"), pick NAME ITEM (or a stepper's value), date NAME yyyy-MM-dd, answer TEXT, back, wait MS, quit";
                    break;
            }
            if (error != null)
                AddLine("(" + error + ")");
            Settle();
            return TakeOutput();
        }

        /// <summary>The screen as text: the visible page (or activity), overlays, open dialogs.</summary>
        public string Screen() => OnMain(() => new ScreenReader(_dialogs.Select(d => d.Text).ToList(), _loading).Read().Text);

        /// <summary>Waits until the text is on the screen or among the lines shown since the last command.</summary>
        public bool WaitFor(string textOnScreen, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (true)
            {
                bool seen;
                lock (_lock)
                    seen = _fresh.Any(l => l.Contains(textOnScreen));
                if (seen || Screen().Contains(textOnScreen))
                    return true;
                if (DateTime.UtcNow >= until)
                    return false;
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Lets the app run until it is settled: nothing due on the main thread for QuietPeriod, no HTTP request in
        /// flight and no async handler pending (unless a dialog waits for an answer; a handler still pending after five
        /// quiet periods counts as settled),
        /// at most SettleCap. True when it settled.
        /// </summary>
        public bool Settle()
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed < SettleCap)
            {
                var looper = MainLooper.Main;
                if (_http.InFlight == 0 && looper.IsQuietFor(QuietPeriod)
                    && (looper.PendingOperations == 0 || _dialogs.Count > 0 || looper.IsQuietFor(TimeSpan.FromTicks(QuietPeriod.Ticks * 5))))
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        void AddLine(string line)
        {
            lock (_lock)
            {
                _events.Add(line);
                _fresh.Add(line);
                if (line.StartsWith("[loading] ", StringComparison.Ordinal))
                    _loading = line == "[loading] off" ? null : line.Substring(10);
            }
        }

        void Open(Dialog dialog)
        {
            MainLooper.Main.Invoke(() => _dialogs.Add(dialog));
            AddLine(dialog.Text);
        }

        string TakeOutput()
        {
            var screen = Screen();
            lock (_lock)
            {
                var lines = _fresh.ToList();
                _fresh.Clear();
                lines.Add(screen);
                return string.Join(Environment.NewLine, lines);
            }
        }

        static T OnMain<T>(Func<T> work) => MainLooper.Main.Invoke(work);

        static string Join(string title, string message)
            => string.IsNullOrEmpty(title) ? message : string.IsNullOrEmpty(message) ? title : title + ": " + message;

        static string Buttons(params string[] buttons)
            => string.Concat(buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => " [" + b + "]"));

        /// <summary>The roots shown over the pages: the top popup and an open slide menu.</summary>
        static IEnumerable<Element> Overlays() => new[] { (Element)Overlay.TopPopup(), Overlay.OpenMenu() }.Where(e => e != null);

        string Tap(string text)
        {
            if (text.Length == 0)
                return "tap TEXT";
            if (_dialogs.Count > 0)
                return "a dialog is open: answer it or go back";
            if (_loading != null)
                return "the app is busy (loading): wait";
            var screen = new ScreenReader(null, null).Read();
            var node = screen.Find(text, n => n.Tappable);
            if (node == null)
                return "nothing tappable called \"" + text + "\" on the screen";
            return node.Tap();
        }

        string TypeText(string args)
        {
            var (name, text) = SplitName(args);
            if (name == null)
                return "type NAME TEXT";
            var screen = new ScreenReader(null, null).Read();
            var node = screen.Find(name, n => n.Element is InputView, byText: false);
            if (node == null)
                return "no entry called \"" + name + "\" on the screen";
            var input = (InputView)node.Element;
            if (!input.IsEnabled || input.IsReadOnly)
                return name + " is not editable";
            // Typing goes into the entry tapped first, which takes the focus from the one that had it.
            if (_focused != input)
            {
                _focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                _focused = input;
                input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            }
            input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
            switch (input)
            {
                case Entry e: e.SendCompleted(); break;
                case Editor ed: ed.SendCompleted(); break;
                case SearchBar sb: ((ISearchBarController)sb).OnSearchButtonPressed(); break;
            }
            return null;
        }

        string Pick(string args)
        {
            var (name, item) = SplitName(args);
            if (name == null)
                return "pick NAME ITEM";
            var screen = new ScreenReader(null, null).Read();
            var node = screen.Find(name, n => n.Element is Picker || n.Element is Stepper, byText: false);
            if (node == null)
                return "no picker called \"" + name + "\" on the screen";
            if (node.Element is Stepper stepper)
            {
                // A stepper's value, as its + and - buttons reach it.
                if (!double.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) || value < stepper.Minimum || value > stepper.Maximum)
                    return name + " takes a value within " + stepper.Minimum + " .. " + stepper.Maximum;
                stepper.Value = value;
                return null;
            }
            var picker = (Picker)node.Element;
            var items = picker.Items.ToList();
            var i = items.FindIndex(s => s == item);
            if (i < 0)
                i = items.FindIndex(s => string.Equals(s, item, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                return "\"" + item + "\" is not in " + name + ": " + string.Join(", ", items);
            picker.SelectedIndex = i;
            return null;
        }

        string SetDate(string args)
        {
            var (name, value) = SplitName(args);
            if (name == null || !DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return "date NAME yyyy-MM-dd";
            var screen = new ScreenReader(null, null).Read();
            var node = screen.Find(name, n => n.Element is DatePicker, byText: false);
            if (node == null)
                return "no date picker called \"" + name + "\" on the screen";
            var picker = (DatePicker)node.Element;
            if (date < picker.MinimumDate || date > picker.MaximumDate)
                return "the date must be within " + picker.MinimumDate.ToString("yyyy-MM-dd") + " .. " + picker.MaximumDate.ToString("yyyy-MM-dd");
            picker.Date = date;
            return null;
        }

        string Answer(string text)
        {
            if (_dialogs.Count == 0)
                return "no dialog is open";
            var d = _dialogs[_dialogs.Count - 1];
            bool Is(string button, string said) => !string.IsNullOrEmpty(button) && string.Equals(button, said, StringComparison.OrdinalIgnoreCase);
            if (d.Alert != null)
            {
                if (Is(d.Alert.Accept, text))
                    d.Alert.SetResult(true);
                else if (Is(d.Alert.Cancel, text))
                    d.Alert.SetResult(false);
                else
                    return "answer one of:" + Buttons(d.Alert.Accept, d.Alert.Cancel);
            }
            else if (d.Sheet != null)
            {
                var choices = (d.Sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { d.Sheet.Destruction, d.Sheet.Cancel }).Where(b => !string.IsNullOrEmpty(b)).ToList();
                var choice = choices.FirstOrDefault(b => b == text) ?? choices.FirstOrDefault(b => Is(b, text));
                if (choice == null)
                    return "answer one of:" + Buttons(choices.ToArray());
                d.Sheet.SetResult(choice);
            }
            else if (d.Prompt != null)
            {
                if (Is(d.Prompt.Cancel, text))
                    d.Prompt.SetResult(null);
                else if (text.StartsWith(d.Prompt.Accept ?? "", StringComparison.OrdinalIgnoreCase) && (text.Length == d.Prompt.Accept.Length || text[d.Prompt.Accept.Length] == ' '))
                    d.Prompt.SetResult(text.Substring(d.Prompt.Accept.Length).Trim());
                else
                    return "answer " + d.Prompt.Accept + " VALUE, or " + d.Prompt.Cancel;
            }
            else
            {
                var error = d.Native.Answer(text);
                if (error != null)
                    return error;
            }
            _dialogs.Remove(d);
            return null;
        }

        string Back()
        {
            if (_dialogs.Count > 0)
            {
                Dismiss(_dialogs[_dialogs.Count - 1]);
                return null;
            }
            var popup = Overlay.TopPopup();
            if (popup != null)
            {
                if (!Overlay.KeepsBack(popup))
                    Overlay.RemovePopup(popup);
                return null;
            }
            AndroidHost.BackPressed();
            return null;
        }

        // Closes a dialog without a choice, as Back does.
        void Dismiss(Dialog d)
        {
            _dialogs.Remove(d);
            d.Alert?.SetResult(false);
            d.Sheet?.SetResult(d.Sheet.Cancel);
            d.Prompt?.SetResult(null);
            d.Native?.Cancel();
        }

        // NAME is the first word, or a "quoted name" with spaces.
        static (string name, string text) SplitName(string args)
        {
            if (args.Length == 0)
                return (null, null);
            var quoted = args[0] == '"' ? args.IndexOf('"', 1) : -1;
            if (quoted > 0)
                return (args.Substring(1, quoted - 1), args.Substring(quoted + 1).TrimStart());
            var space = args.IndexOf(' ');
            return space < 0 ? (args, "") : (args.Substring(0, space), args.Substring(space + 1));
        }
    }
}
