/*
 * Holds the PlotModel the view binds to, builds its two linear axes once in the constructor, and
 * appends one randomly chosen function series per AddSeries call. Adding a series does not replace
 * PlotModel, so no property notification fires; InvalidatePlot is what refreshes the view.
 * Notifications go through RaisePropertyChanged, which in DEBUG builds first checks the name
 * against the object's real properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace OxyplotTest
{
    /// <summary>
    /// PlotData viewmodel
    /// </summary>
    public class PlotData : INotifyPropertyChanged
    {
        #region Properties

        private PlotModel plotModel;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The call is compiled away outside DEBUG because VerifyPropertyName is Conditional,
            // but the event is still raised either way.
            this.VerifyPropertyName(propertyName);

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Looks the name up among the object's public properties; for example, the PlotModel
            // setter passes "PlotModel", which exists.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                Debug.Fail("Invalid property name: " + propertyName);
            }
        }

        /// <summary>
        /// Construct the plot model with its axes
        /// </summary>
        public PlotData()
        {
            // Goes through the setter, but no handler can be attached yet inside the constructor,
            // so the raised event reaches no one.
            PlotModel = new PlotModel { Title = "" };
            // The code below indexes the axes by the order they are added: index 0 becomes the
            // bottom X axis and index 1 the left Y axis.
            PlotModel.Axes.Add(new LinearAxis());
            PlotModel.Axes.Add(new LinearAxis());

            // Configuring X axis
            this.PlotModel.Axes[0].Position = AxisPosition.Bottom;
            this.PlotModel.Axes[0].Title = "X Axis";
            this.PlotModel.Axes[0].MajorGridlineColor = OxyColors.Black;
            this.PlotModel.Axes[0].MajorGridlineStyle = LineStyle.Solid;

            // Configuring Y axis
            this.PlotModel.Axes[1].Position = AxisPosition.Left;
            this.PlotModel.Axes[1].Title = "Y Axis";
            this.PlotModel.Axes[1].MajorGridlineColor = OxyColors.Black;
            this.PlotModel.Axes[1].MajorGridlineStyle = LineStyle.Solid;

            // Show legend
            this.PlotModel.IsLegendVisible = true;
        }

        /// <summary>
        /// Model for the plot, implementing <see cref="INotifyPropertyChanged"/> in order for the plot view to react for changes in the plot model.
        /// </summary>
        public PlotModel PlotModel
        {
            get
            {
                return this.plotModel;
            }
            set
            {
                this.plotModel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Creates the plot to display
        /// </summary>
        public void AddSeries()
        {
            // funcHandle and funcStr are parallel lists, so one index picks both a function and
            // its legend title; they must keep the same length and order.
            List<Func<double, double>> funcHandle = new List<Func<double, double>>
            {
                Math.Cos,
                Math.Sin,
                Math.Tan,
                Math.Cosh,
                Math.Sinh,
                Math.Tanh,
            };

            List<string> funcStr = new List<string>
            {
                "cos(x)",
                "sin(x)",
                "tan(x)",
                "cosh(x)",
                "sinh(x)",
                "tanh(x)",
            };

            Random rnd = new Random();
            // The upper bound is exclusive, giving 0 to 5; for example, 2 selects Math.Tan with
            // the title "tan(x)".
            int randomNumber = rnd.Next(0, funcHandle.Count);

            // Samples x from 0 to 10 in steps of 0.1; repeated clicks can add the same function
            // again.
            this.PlotModel.Series.Add(new FunctionSeries(funcHandle[randomNumber], 0, 10, 0.1, funcStr[randomNumber]));
            // updateData: true makes the view re-read the series points, not just redraw.
            this.PlotModel.InvalidatePlot(updateData: true);
        }
    }
}
