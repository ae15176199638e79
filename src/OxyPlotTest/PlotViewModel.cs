/*
 * Builds a plot model that holds a two-point straight line and a sine curve over fixed 0–10 axes.
 * It then starts a background loop that appends a random point to that line every half second and
 * asks the plot view to refresh.
 */
using System;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;

namespace OxyPlotTest
{
    public class PlotViewModel
    {
        public PlotModel SimplePlotModel { set; get; }

        public PlotModel SinPlotModel { set; get; }

        public PlotViewModel()
        {
            SimplePlotModel = new PlotModel();

            LineSeries lineSeries = new LineSeries { Title = "直线实例" };
            lineSeries.Points.Add(new DataPoint(0, 0));
            lineSeries.Points.Add(new DataPoint(10, 10));

            SimplePlotModel.Series.Add(lineSeries);

            // Samples sin(x) from 0 to 10 in steps of 0.1, which gives about 101 points in a
            // second series.
            FunctionSeries function = new FunctionSeries(x => Math.Sin(x), 0, 10, 0.1, "y=sin(x)");
            SimplePlotModel.Series.Add(function);

            // Zoom and pan are turned off, so the visible range stays at 0–10 on both axes while
            // points arrive.
            LinearAxis yAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                Minimum = 0,
                Maximum = 10,
                Title = "Y轴",
                TitlePosition = 1,
                TitleColor = OxyColor.Parse("#d3d3d3"),
                IsZoomEnabled = false,
                IsPanEnabled = false
            };

            LinearAxis xAxis = new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Minimum = 0,
                Maximum = 10,
                Title = "X轴",
                TitlePosition = 1,
                TitleColor = OxyColor.Parse("#d3d3d3"),
                IsZoomEnabled = false,
                IsPanEnabled = false
            };

            SimplePlotModel.Axes.Add(yAxis);
            SimplePlotModel.Axes.Add(xAxis);

            Random rd = new Random();
            Task.Factory.StartNew(() =>
            {
                // The loop has no exit, so the line keeps growing for as long as the application
                // runs.
                while (true)
                {
                    // NextDouble()*1000 lies in [0,1000), and taking it modulo 10 gives [0,10);
                    // for example, 0.4567 gives 456.7, which becomes 6.7.
                    double x = rd.NextDouble() * 1000 % 10;
                    // This gives a value in [0,9); for example, 0.5 gives 25, and 25 % 9 = 7.
                    double y = rd.NextDouble() * 50 % 9;
                    // The view updates and renders the model under its SyncRoot, so the point is
                    // added under the same lock.
                    lock (SimplePlotModel.SyncRoot)
                    {
                        lineSeries.Points.Add(new DataPoint(x, y));
                    }
                    // Passing true makes the view re-read the series data before it redraws, so
                    // the new point appears.
                    SimplePlotModel.InvalidatePlot(true);
                    Thread.Sleep(500);
                }
            });
        }
    }
}
