// Stand-in for Xamarin.Mac's storyboard and nib loading, so that the Mac program runs off macOS. It is
// no part of the program: it reads the Interface Builder XML from the program's folder and builds its
// objects as plain managed ones.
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
    public class NSStoryboard : NSObject
    {
        readonly XDocument document;

        NSStoryboard(XDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// The bundle argument is ignored and the file is read from the program's folder, whereas
        /// AppKit looks it up in the given bundle or the main one.
        /// </summary>
        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil) =>
            new NSStoryboard(NibLoader.Read(name + ".storyboard"));

        // Builds the scene with that identifier and the scenes its relationships lead to.
        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            var scene = document.Descendants().First(e => (string)e.Attribute("storyboardIdentifier") == identifier);
            var related = scene.Descendants("segue").Select(s => document.Descendants().First(e => (string)e.Attribute("id") == (string)s.Attribute("destination")));
            return NibLoader.Load(related.Prepend(scene), null)[(string)scene.Attribute("id")];
        }

        internal IEnumerable<NSObject> LoadApplicationScene(NSApplication app) =>
            NibLoader.Load(document.Descendants("application").First().Parent.Elements(), app).Values;
    }

    static class NibLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static XDocument Read(string file) => XDocument.Load(Path.Combine(AppContext.BaseDirectory, file));

        // Each element with an id and a class is an object; the application and File's Owner (id -2) are the owner.
        internal static Dictionary<string, NSObject> Load(IEnumerable<XElement> roots, NSObject owner)
        {
            var elements = roots.SelectMany(r => r.DescendantsAndSelf()).ToList();
            var objects = new Dictionary<string, NSObject>();
            var registered = Registered();
            foreach (var e in elements)
            {
                var id = (string)e.Attribute("id");
                var type = id == null ? null : ClassOf(e, registered);
                if (type != null)
                    objects[id] = e.Name.LocalName == "application" || id == "-2" ? owner : Create(type);
            }
            var built = elements.Where(e => objects.ContainsKey((string)e.Attribute("id") ?? "")).ToList();
            foreach (var e in built)
            {
                var o = objects[(string)e.Attribute("id")];
                var parent = e.Ancestors().Select(a => objects.GetValueOrDefault((string)a.Attribute("id") ?? "")).FirstOrDefault(a => a != null);
                if ((string)e.Attribute("key") is string key && parent != null)
                    Set(parent, key, o);
                if (e.Parent.Name.LocalName == "subviews")
                    ((NSView)parent).AddSubview((NSView)o);
                if (e.Elements("rect").FirstOrDefault(r => (string)r.Attribute("key") == "frame") is XElement r)
                    Set(o, "Frame", new CGRect((double)r.Attribute("x"), (double)r.Attribute("y"), (double)r.Attribute("width"), (double)r.Attribute("height")));
                var title = e.Attribute("title") ?? e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell")?.Attribute("title");
                if (title != null)
                    Set(o, "Title", title.Value);
            }
            foreach (var e in built)
            {
                var o = objects[(string)e.Attribute("id")];
                foreach (var c in e.Elements("connections").Elements())
                {
                    if (c.Name.LocalName == "outlet")
                        Set(o, (string)c.Attribute("property"), objects[(string)c.Attribute("destination")]);
                    else if (c.Name.LocalName == "action")
                    {
                        Set(o, "Action", (string)c.Attribute("selector"));
                        Set(o, "Target", objects.GetValueOrDefault((string)c.Attribute("target") ?? ""));
                    }
                    else if ((string)c.Attribute("relationship") == "window.shadowedContentViewController")
                    {
                        var window = ((NSWindowController)o).Window;
                        window.ContentViewController = (NSViewController)objects[(string)c.Attribute("destination")];
                        window.ContentView = window.ContentViewController.View;
                    }
                }
            }
            var all = objects.Values.Distinct().ToList();
            all.ForEach(o => o.AwakeFromNib());
            // These calls go to every loaded controller once all objects are connected, whereas
            // AppKit calls ViewDidLoad when a controller's view loads and WindowDidLoad when a
            // controller loads its own window.
            all.OfType<NSViewController>().ToList().ForEach(c => c.ViewDidLoad());
            all.OfType<NSWindowController>().ToList().ForEach(c => c.WindowDidLoad());
            return objects;
        }

        // The class registered under the customClass, else the AppKit class the element names.
        static Type ClassOf(XElement e, Dictionary<string, Type> registered)
        {
            var name = (string)e.Attribute("customClass") ?? e.Name.LocalName switch
            {
                "customView" => "NSView",
                var n => "NS" + char.ToUpper(n[0]) + n.Substring(1),
            };
            return registered.GetValueOrDefault(name);
        }

        // The classes registered with [Register] in this library and the assemblies that use it.
        static Dictionary<string, Type> Registered()
        {
            var stand = typeof(NSObject).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == stand || a.GetReferencedAssemblies().Any(r => r.Name == stand.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.GetCustomAttribute<RegisterAttribute>(false) != null)
                .ToDictionary(t => t.GetCustomAttribute<RegisterAttribute>(false).Name);
        }

        // Through the (NSCoder) constructor, else the (IntPtr) one, else the parameterless one.
        static NSObject Create(Type type)
        {
            var coder = type.GetConstructor(Members, new[] { typeof(NSCoder) });
            var handle = type.GetConstructor(Members, new[] { typeof(IntPtr) });
            return (NSObject)(coder?.Invoke(new object[] { new NSCoder() }) ?? handle?.Invoke(new object[] { NSObject.NewHandle() }) ?? Activator.CreateInstance(type, true));
        }

        static void Set(NSObject o, string property, object value) =>
            o.GetType().GetProperties(Members).First(p => p.CanWrite && string.Equals(p.Name, property, StringComparison.OrdinalIgnoreCase)).SetValue(o, value);
    }
}
