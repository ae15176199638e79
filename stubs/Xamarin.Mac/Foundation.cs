// Stand-in for Xamarin.Mac's Foundation and CoreGraphics namespaces, so that the Mac program runs
// off macOS. It is no part of the program: plain managed objects take the place of native ones.
using System;
using System.Threading;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        static long lastHandle;

        public NSObject() : this(NewHandle()) { }

        public NSObject(IntPtr handle) { Handle = handle; }

        public NSObject(NSCoder coder) : this() { }

        public IntPtr Handle { get; }

        internal static IntPtr NewHandle() => (IntPtr)Interlocked.Increment(ref lastHandle);

        public virtual void AwakeFromNib() { }

        // There is no native object behind a stand-in object, so there is nothing to release.
        public void Dispose() { }
    }

    public class NSCoder : NSObject { }

    public class NSNotification : NSObject { }

    public class NSBundle : NSObject { }

    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector) { Selector = selector; }

        public string Selector { get; }
    }

    public class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector) { }
    }

    public class OutletAttribute : Attribute { }
}

namespace CoreGraphics
{
    public record struct CGRect(double X, double Y, double Width, double Height)
    {
        public override string ToString() => $"({X}, {Y}, {Width}, {Height})";
    }
}
