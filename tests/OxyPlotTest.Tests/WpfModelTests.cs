/*
 * These tests check the WPF program's plot models without any view. PlotData.AddSeries must add
 * one FunctionSeries per call, whose title names the function it samples over 0 to 10.
 * PlotViewModel's live model must start with a fixed line and a sine curve on locked 0 to 10 axes.
 * Further points then reach the line while the test thread sleeps, and none of them arrive while
 * the model's SyncRoot is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xunit;

namespace OxyPlotTest.Tests
{
    public class WpfModelTests
    {
        [Fact]
        public void AddDataClicksAddOneSeriesOfTheTitledFunctionEach()
        {
            var functions = new Dictionary<string, Func<double, double>>
            {
                ["cos(x)"] = Math.Cos, ["sin(x)"] = Math.Sin, ["tan(x)"] = Math.Tan,
                ["cosh(x)"] = Math.Cosh, ["sinh(x)"] = Math.Sinh, ["tanh(x)"] = Math.Tanh,
            };
            var data = new OxyplotTest.PlotData();
            var seen = new HashSet<string>();
            // Clicks go on until all six titles have appeared, capped at 500 so that a title which
            // never appears ends the test instead of hanging it.
            for (int click = 1; click <= 500 && seen.Count < functions.Count; click++)
            {
                data.AddSeries();
                Assert.Equal(click, data.PlotModel.Series.Count);
                var series = Assert.IsType<FunctionSeries>(data.PlotModel.Series.Last());
                // A count of 100 to 102, with ends at 0 and 10 to six places, allows slack in how
                // many samples the range yields.
                Assert.InRange(series.Points.Count, 100, 102);
                Assert.Equal(0, series.Points.First().X, 6);
                Assert.Equal(10, series.Points.Last().X, 6);
                foreach (var point in series.Points)
                    Assert.Equal(functions[series.Title](point.X), point.Y);
                seen.Add(series.Title);
            }
            Assert.Equal(functions.Count, seen.Count);
        }

        [Fact]
        public void LiveChartHoldsLineAndSineAndGainsRandomPoints()
        {
            var model = new PlotViewModel().SimplePlotModel;
            var line = Assert.IsType<LineSeries>(model.Series[0]);
            Assert.Equal("直线实例", line.Title);
            Assert.Equal(new DataPoint(0, 0), line.Points[0]);
            Assert.Equal(new DataPoint(10, 10), line.Points[1]);
            Assert.Equal("y=sin(x)", Assert.IsType<FunctionSeries>(model.Series[1]).Title);
            Assert.All(model.Axes, a => { Assert.Equal(0, a.Minimum); Assert.Equal(10, a.Maximum); Assert.False(a.IsZoomEnabled); Assert.False(a.IsPanEnabled); });

            // The loop polls for up to 5 s (50 times 100 ms) until three points exist beyond the
            // line's two fixed ends.
            for (int wait = 0; wait < 50 && line.Points.Count < 5; wait++)
                Thread.Sleep(100);
            int count = line.Points.Count;
            Assert.True(count >= 5, $"only {count} points after 5 s");
            // The loop starts at index 2 because points 0 and 1 are the fixed ends (0,0) and
            // (10,10), and the second lies outside the added points' Y range.
            for (int i = 2; i < count; i++)
            {
                Assert.InRange(line.Points[i].X, 0, 10 - 1e-9);
                Assert.InRange(line.Points[i].Y, 0, 9 - 1e-9);
            }

            // A view renders the model under its SyncRoot: no point is added while it is held.
            lock (model.SyncRoot)
            {
                count = line.Points.Count;
                // The 1.2 s wait gives the adding code time to run, and the count stays unchanged
                // only if that code waits for the same lock.
                Thread.Sleep(1200);
                Assert.Equal(count, line.Points.Count);
            }
        }
    }
}
