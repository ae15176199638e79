// Stand-in for Xamarin.Mac's AppKit, so that the Mac program runs off macOS. It is no part of the
// program: a plain host that takes one menu or button title a line from standard input and prints
// its windows and their views after each command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }

        public virtual void WillTerminate(NSNotification notification) { }

        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
    }

    [Register("NSApplication")]
    public class NSApplication : NSObject
    {
        internal readonly List<NSWindow> windows = new List<NSWindow>();
        bool terminated;

        public static NSApplication SharedApplication { get; private set; }

        public NSApplicationDelegate Delegate { get; set; }

        public NSWindow[] Windows => windows.ToArray();

        /// <summary>
        /// The key window here is just the last window ordered front that is still open, whereas in
        /// AppKit it is the window receiving key events and can be null while windows are open.
        /// </summary>
        public NSWindow KeyWindow => windows.LastOrDefault();

        public static void Init()
        {
            SharedApplication = new NSApplication();
        }

        public static void Main(string[] args)
        {
            var app = SharedApplication;
            var plist = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Info.plist"));
            var storyboard = plist.Descendants("key").First(k => k.Value == "NSMainStoryboardFile").ElementsAfterSelf().First().Value;
            var menu = NSStoryboard.FromName(storyboard, null).LoadApplicationScene(app).OfType<NSMenuItem>().ToList();

            app.Delegate.DidFinishLaunching(new NSNotification());
            app.PrintScreen();
            string line;
            while (!app.terminated && (line = Console.ReadLine()) != null)
            {
                var item = menu.FirstOrDefault(m => m.Title == line);
                var button = Views(app.KeyWindow?.ContentView).Select(v => v.View).OfType<NSButton>().FirstOrDefault(b => b.Title == line);
                if (item != null)
                    app.Send(item.Action, item.Target, item);
                else if (button != null)
                    app.Send(button.Action, button.Target, button);
                else
                {
                    Console.WriteLine($"No menu item or button titled \"{line}\"");
                    continue;
                }
                app.PrintScreen();
            }
            app.Delegate.WillTerminate(new NSNotification());
        }

        [Export("terminate:")]
        public void Terminate(NSObject sender)
        {
            // This only sets a flag, so Main's loop stops and then calls WillTerminate; AppKit's
            // terminate: asks the delegate first and ends the process without returning.
            terminated = true;
        }

        // Without a target, an action goes along the responder chain of the key window.
        void Send(string selector, NSObject target, NSObject sender)
        {
            var window = KeyWindow;
            var chain = target != null ? new[] { target } : new NSObject[] { window?.ContentViewController, window?.WindowController, window, this, Delegate };
            foreach (var responder in chain.Where(r => r != null))
            {
                var method = responder.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttribute<ExportAttribute>()?.Selector == selector);
                if (method != null)
                {
                    method.Invoke(responder, new object[] { sender });
                    return;
                }
            }
            Console.WriteLine($"No responder for {selector}");
        }

        void PrintScreen()
        {
            Console.WriteLine(windows.Count == 0 ? "-- no windows --" : "--");
            foreach (var window in windows)
            {
                Console.WriteLine($"{window.GetType().Name} \"{window.Title}\"{(window == KeyWindow ? " (key)" : "")}");
                foreach (var (view, depth) in Views(window.ContentView))
                    Console.WriteLine($"{new string(' ', 2 * depth)}{view.GetType().Name} {view.Frame}{view.Draw()}");
            }
        }

        static IEnumerable<(NSView View, int Depth)> Views(NSView view, int depth = 1)
        {
            if (view == null)
                yield break;
            yield return (view, depth);
            foreach (var subview in view.Subviews.SelectMany(s => Views(s, depth + 1)))
                yield return subview;
        }
    }

    [Register("NSView")]
    public class NSView : NSObject
    {
        readonly List<NSView> subviews = new List<NSView>();

        public NSView() { }

        public NSView(CGRect frame) { Frame = frame; }

        public CGRect Frame { get; set; }

        public NSView[] Subviews => subviews.ToArray();

        public void AddSubview(NSView view)
        {
            // This only appends the view, whereas AppKit's addSubview: also removes the view from
            // any former superview and sets its superview.
            subviews.Add(view);
        }

        // What the screen shows after the view's class and frame.
        internal virtual string Draw() => "";
    }

    [Register("NSButton")]
    public class NSButton : NSView
    {
        public string Title { get; set; }

        public string Action { get; set; }

        public NSObject Target { get; set; }

        internal override string Draw() => $" \"{Title}\"";
    }

    [Register("NSMenuItem")]
    public class NSMenuItem : NSObject
    {
        public string Title { get; set; }

        public string Action { get; set; }

        public NSObject Target { get; set; }
    }

    [Register("NSViewController")]
    public class NSViewController : NSObject
    {
        public NSViewController() { }

        public NSViewController(IntPtr handle) : base(handle) { }

        /// <summary>
        /// This is a plain property, whereas in AppKit the first read of view loads the view and
        /// calls ViewDidLoad.
        /// </summary>
        public NSView View { get; set; }

        public virtual void ViewDidLoad() { }
    }

    [Register("NSWindow")]
    public class NSWindow : NSObject
    {
        public NSWindow() { }

        public NSWindow(IntPtr handle) : base(handle) { }

        public NSWindow(NSCoder coder) : base(coder) { }

        public string Title { get; set; }

        public NSView ContentView { get; set; }

        /// <summary>
        /// This is a plain property that leaves ContentView unchanged, whereas AppKit makes the
        /// controller's view the window's content view.
        /// </summary>
        public NSViewController ContentViewController { get; set; }

        public NSWindowController WindowController { get; internal set; }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            var windows = NSApplication.SharedApplication.windows;
            windows.Remove(this);
            windows.Add(this);
        }

        [Export("performClose:")]
        public void PerformClose(NSObject sender)
        {
            var app = NSApplication.SharedApplication;
            app.windows.Remove(this);
            if (app.windows.Count == 0 && app.Delegate.ApplicationShouldTerminateAfterLastWindowClosed(app))
                app.Terminate(this);
        }
    }

    [Register("NSWindowController")]
    public class NSWindowController : NSObject
    {
        string windowNibName;
        NSWindow window;

        public NSWindowController(IntPtr handle) : base(handle) { }

        public NSWindowController(NSCoder coder) : base(coder) { }

        public NSWindowController(string windowNibName)
        {
            this.windowNibName = windowNibName;
        }

        // A controller made with a nib name loads that xib, as its owner, the first time its window is read.
        public NSWindow Window
        {
            get
            {
                var nib = windowNibName;
                windowNibName = null;
                if (nib != null)
                    NibLoader.Load(NibLoader.Read(nib + ".xib").Root.Element("objects").Elements(), this);
                return window;
            }
            set
            {
                window = value;
                if (value != null)
                    value.WindowController = this;
            }
        }

        public void ShowWindow(NSObject sender)
        {
            Window.MakeKeyAndOrderFront(sender);
        }

        public virtual void WindowDidLoad() { }
    }
}
