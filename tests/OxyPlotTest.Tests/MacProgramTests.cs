using System;
using System.IO;
using System.Linq;
using AppKit;
using OxyPlot.Series;
using OxyPlot.Xamarin.Mac;
using Xunit;

namespace OxyPlotTest.Tests
{
    public class MacProgramTests
    {
        // Runs the program from its entry point with these lines on its standard input.
        static NSWindow[] Run(string input)
        {
            Console.SetIn(new StringReader(input));
            // The printed screen goes to a discarded writer; only the object state is checked.
            Console.SetOut(new StringWriter());
            typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            return NSApplication.SharedApplication.Windows;
        }

        static void AssertSixBars(PlotView plot)
        {
            var bars = Assert.IsType<CandleStickSeries>(Assert.Single(plot.Model.Series)).Items;
            Assert.Equal(6, bars.Count);
            // With six bars, three rising and three falling, a bar whose close equals its open
            // counts in neither group and fails the test.
            Assert.Equal(3, bars.Count(b => b.Close > b.Open));
            Assert.Equal(3, bars.Count(b => b.Close < b.Open));
        }

        [Fact]
        public void AddChartPutsCandlesticksInTheStoryboardWindow()
        {
            var window = Assert.Single(Run("New Chart\nAdd Chart\n"));
            Assert.IsType<ChartWindowController>(window.WindowController);
            var controller = Assert.IsType<ViewController>(window.ContentViewController);
            // The view may hold several plot views, but exactly one of them must have a model.
            AssertSixBars(Assert.Single(controller.View.Subviews.OfType<PlotView>(), p => p.Model != null));
        }

        [Fact]
        public void NewChartFromXibOpensTestChartWindowWithCandlesticks()
        {
            var window = Assert.IsType<TestChartWindow>(Assert.Single(Run("New Chart from Xib\n")));
            Assert.Equal("Chart", window.Title);
            AssertSixBars(Assert.IsType<PlotView>(window.ContentView));
        }

        [Fact]
        public void ClosingTheLastWindowKeepsTheProgramRunning()
        {
            // The second "New Chart" only runs if "Close" did not end the input loop, so one
            // remaining chart window shows the program kept going.
            var window = Assert.Single(Run("New Chart\nClose\nNew Chart\n"));
            Assert.IsType<ChartWindowController>(window.WindowController);
        }
    }
}
