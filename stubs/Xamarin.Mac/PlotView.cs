// Stand-in for OxyPlot.Xamarin.Mac's PlotView, which the package source here does not serve. It is
// no part of the program: the screen shows its series, and it draws its model to an .svg file with
// OxyPlot's own SvgExporter.
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using OxyPlot.Series;

namespace OxyPlot.Xamarin.Mac
{
    [Register("PlotView")]
    public class PlotView : NSView
    {
        public PlotView() { }

        public PlotView(CGRect frame) : base(frame) { }

        public PlotModel Model { get; set; }

        // As the real view does before it draws, the model updates, and reads its data again when asked.
        public void InvalidatePlot(bool updateData = true)
        {
            ((IPlotModel)Model)?.Update(updateData);
        }

        internal override string Draw()
        {
            if (Model == null)
                return "";
            var file = $"PlotView-{Handle}.svg";
            using (var stream = File.Create(file))
                new SvgExporter { Width = Frame.Width, Height = Frame.Height }.Export(Model, stream);
            var series = Model.Series.Select(s => s.GetType().Name + (s is HighLowSeries h ? $" of {h.Items.Count} items" : ""));
            return $": {string.Join(", ", series)}; drawn to {file}";
        }
    }
}
