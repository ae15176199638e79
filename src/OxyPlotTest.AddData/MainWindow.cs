/*
 * Creates one PlotData, makes it the window's DataContext so XAML bindings read it, and forwards
 * each add-data click to that same instance.
 */
using System.Windows;
using System.Windows.Controls;
using OxyPlot;


namespace OxyplotTest
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public PlotData Data { get; set; }

        public MainWindow()
        {
            InitializeComponent();

            this.Data = new PlotData();

            // Set only after Data is built, so bindings never see a null context.
            this.DataContext = this.Data;
        }

        private void OnAddDataClick(object sender, RoutedEventArgs e)
        {
            this.Data.AddSeries();
        }
    }
}
