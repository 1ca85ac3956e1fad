using System.Windows.Controls;
using OxyPlot;

namespace StormQ2_Dev2
{
    /// <summary>
    /// One routed result as OutletStructure.ModPulsRouting shows it in a tab: the inflow and routed
    /// hydrograph plot, the peak values and the routing table.
    /// </summary>
    public partial class RoutedHydrograph : UserControl
    {
        public PlotModel HydrographsPlot { get; private set; }

        public RoutedHydrograph()
        {
            // The plot model exists before the XAML binds the plot view to it.
            HydrographsPlot = new PlotModel();
            InitializeComponent();
        }
    }
}
