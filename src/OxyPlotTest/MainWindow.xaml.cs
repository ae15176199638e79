/*
 * Creates the view model once in the constructor and sets it as the DataContext, so the window's
 * XAML bindings can reach its plot models.
 */
using OxyPlot;
using System.Windows;
using System.Windows.Controls;

namespace OxyPlotTest
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private PlotViewModel _viewModel;
        public MainWindow()
        {
            InitializeComponent();
            _viewModel = new PlotViewModel();
            DataContext = _viewModel;
        }
    }
}
