/*
 * Starts a Cocoa app that shows candlestick charts in three ways: a window from the "Main"
 * storyboard, a window loaded from the TestChartWindow xib whose content view becomes a new chart,
 * and a view controller that adds a chart to its own view. Each chart is a PlotModel with a
 * date-time bottom axis, a linear left axis and a CandleStickSeries bound to a List<HighLowItem>.
 * The list is bound before it is filled, so each builder ends with InvalidatePlot(true) to make
 * the plot read the six bars.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Mac;

namespace OxyPlotTest
{
    static class MainClass
    {
        static void Main (string[] args)
        {
            // Init has to run before Main, which starts the event loop and returns only when the
            // app ends.
            NSApplication.Init ();
            NSApplication.Main (args);
        }
    }
    /// <summary>
    /// Register exposes the class to Objective-C under this name.
    /// </summary>
    [Register ("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
		public AppDelegate()
        {
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
        }

        public override void WillTerminate(NSNotification notification)
        {
        }
        public override bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender)
	{
		// Returning false keeps the app running after its last window closes, so the menu commands
		// can still open new charts.
		return false;
	}
	/// <summary>
	/// Builds a 500 by 500 chart and returns it without attaching it to any view, so the caller
	/// must place it.
	/// </summary>
	PlotView AddNewChart()
	{
        var bars = new List<HighLowItem>();

			var plot = new PlotView(new CGRect(0,0, 500, 500));
			var model = new PlotModel();

			model.Axes.Add(new DateTimeAxis{ Position = AxisPosition.Bottom, MajorGridlineStyle = LineStyle.Dot, MinorGridlineStyle = LineStyle.Dot });
			model.Axes.Add(new LinearAxis{ Position = AxisPosition.Left, MajorGridlineStyle = LineStyle.Dot, MinorGridlineStyle = LineStyle.Dot });

			// The DataField names pick the HighLowItem properties to read from ItemsSource, and
			// the tracker placeholders 2 to 6 show the bar's time followed by high, low, open and
			// close with two decimals.
			var cs = new CandleStickSeries {
                IncreasingColor = OxyColors.DarkGreen,
                DecreasingColor = OxyColors.Red,
                DataFieldX = "X",
                DataFieldHigh = "High",
                DataFieldLow = "Low",
                DataFieldOpen = "Open",
                DataFieldClose = "Close",
				TrackerFormatString = "{2:HH:mm:ss}\nHigh: {3:0.00}\nLow: {4:0.00}\nOpen: {5:0.00}\nClose: {6:0.00}",
                ItemsSource = bars,
            };
            model.Series.Add(cs);

			plot.Model = model;

			// Each bar is (x, high, low, open, close). Bars whose close is above the open get
			// IncreasingColor and the rest get DecreasingColor, so with these values bars 1, 2 and 3
			// draw green and bars 4, 5 and 6 draw red.
			bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now), 10, 2, 5, 8));
			bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(1)), 15, 6, 8, 11));
			bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(2)), 10, 2, 11, 15));
			bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(3)), 16, 9, 15, 10));
			bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(4)), 11, 5, 10, 8));
			bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(5)), 12, 3, 8, 6));

			// Passing true makes the series re-read ItemsSource, which is needed because the bars
			// were added after binding.
			plot.InvalidatePlot(true);

			return plot;
		}

		[Action ("NewChartCommand:")]
		void NewChartCommand (NSObject sender)
		{
            var storyboard = NSStoryboard.FromName("Main", null);
            // Each call instantiates a fresh controller, so repeated commands open separate
            // windows.
            var controller = storyboard.InstantiateControllerWithIdentifier("MainWindow") as NSWindowController;

            controller.ShowWindow(this);
		}
		[Action ("NewChartFromXibCommand:")]
		void NewChartFromXibCommand (NSObject sender)
		{
			// The window comes from the TestChartWindow xib, which its controller loads.
			var nswin = new TestChartWindowController().Window;
            // Replacing the content view makes the chart the window's whole content.
            nswin.ContentView = AddNewChart();
			nswin.MakeKeyAndOrderFront (this);
		}
		void ReleaseDesignerOutlets ()
		{
		}
    }
	[Register("ViewController")]
    public class ViewController : NSViewController
    {
        /// <summary>
        /// Holds the list behind the most recent chart; every AddNewChart call replaces it with a
        /// new list.
        /// </summary>
        List<HighLowItem> bars;
        #region Constructors

        // Called when created from unmanaged code
        public ViewController(IntPtr handle) : base(handle)
        {
        }

        public ViewController()
        {
        }

        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }
    
	    /// <summary>
	    /// Builds the same chart as the app delegate but adds it to this controller's view at the
	    /// origin, so repeated calls stack plots in one frame with the newest on top.
	    /// </summary>
	    void AddNewChart()
	    {
            bars = new List<HighLowItem>();

            var plot = new PlotView(new CGRect(0,0, 500, 500));
            var model = new PlotModel();

            model.Axes.Add(new DateTimeAxis{ Position = AxisPosition.Bottom, MajorGridlineStyle = LineStyle.Dot, MinorGridlineStyle = LineStyle.Dot });
            model.Axes.Add(new LinearAxis{ Position = AxisPosition.Left, MajorGridlineStyle = LineStyle.Dot, MinorGridlineStyle = LineStyle.Dot });

            var cs = new CandleStickSeries {
                IncreasingColor = OxyColors.DarkGreen,
                DecreasingColor = OxyColors.Red,
                DataFieldX = "X",
                DataFieldHigh = "High",
                DataFieldLow = "Low",
                DataFieldOpen = "Open",
                DataFieldClose = "Close",
                TrackerFormatString = "{2:HH:mm:ss}\nHigh: {3:0.00}\nLow: {4:0.00}\nOpen: {5:0.00}\nClose: {6:0.00}",
                ItemsSource = bars,
            };
            model.Series.Add(cs);

            plot.Model = model;

            // The plot is added before its data, and the InvalidatePlot(true) at the end makes it
            // draw the bars.
            this.View.AddSubview(plot);

            bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now), 10, 2, 5, 8));
            bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(1)), 15, 6, 8, 11));
            bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(2)), 10, 2, 11, 15));
            bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(3)), 16, 9, 15, 10));
            bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(4)), 11, 5, 10, 8));
            bars.Add(new HighLowItem(DateTimeAxis.ToDouble(DateTime.Now.AddMinutes(5)), 12, 3, 8, 6));

            plot.InvalidatePlot(true);
	    }

        [Outlet]
        PlotView PlotViewItem { get; set; }
        [Outlet]
        NSView ViewCtrl { get; set; }

        /// <summary>
        /// The selector name in Action is what links a control in the interface to this method.
        /// </summary>
        [Action("AddNewChartCommand:")]
        void AddNewChartCommand(NSObject sender)
        {
            AddNewChart();
        }

        void ReleaseDesignerOutlets()
        {
            // The null assignment sits outside the if, so each outlet ends up null whether or not
            // it was set.
            if (PlotViewItem != null) PlotViewItem.Dispose(); PlotViewItem = null;
            if (ViewCtrl != null) ViewCtrl.Dispose(); ViewCtrl = null;
        }
    }

	[Register("TestChartWindow")]
	public class TestChartWindow : NSWindow
	{
        #region Constructors

        public TestChartWindow() {}

        // Called when created from unmanaged code
        public TestChartWindow(IntPtr handle) : base(handle) {}

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public TestChartWindow(NSCoder coder) : base(coder) {}

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        #endregion
	}

	/// <summary>
	/// The parameterless constructor loads the window from the TestChartWindow nib, which is how
	/// the app delegate creates it.
	/// </summary>
	[Register("TestChartWindowController")]
	public class TestChartWindowController : NSWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public TestChartWindowController(IntPtr handle) : base(handle) { }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TestChartWindowController(NSCoder coder) : base(coder) { }

		// Call to load from the XIB/NIB file
	    public TestChartWindowController() : base("TestChartWindow") { }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
		#endregion
		//strongly typed window accessor
		public new TestChartWindow Window
		{
			get
			{
				// The cast throws InvalidCastException if the loaded window is not a
				// TestChartWindow.
				return (TestChartWindow)base.Window;
			}
		}
	}

	/// <summary>
	/// Only the handle constructor exists, so instances are created from the native side, such as
	/// by a storyboard.
	/// </summary>
	[Register("ChartWindowController")]
	public class ChartWindowController : NSWindowController
	{
		public ChartWindowController(IntPtr handle) : base(handle) { }

		public override void WindowDidLoad()
		{
            base.WindowDidLoad();
        }

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
