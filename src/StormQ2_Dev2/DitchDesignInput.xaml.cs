/*
 * Supplies a stacked header renderer for a Syncfusion SfDataGrid. When a header cell's edit
 * element is initialized, it picks an application resource style by column index and then hands
 * off to the base renderer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using Series = OxyPlot.Series;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;
namespace StormQ2_Dev2
{
    public class GridCustomStackedRenderer : GridStackedHeaderCellRenderer
    {
        public GridCustomStackedRenderer()
        {
        }
        public override void OnInitializeEditElement(DataColumnBase dataColumn, GridStackedHeaderCellControl uiElement, object dataContext)
        {
            var items = new string[] { "Dog1", "Dog2" };
            // Columns 0, 3, 5 and 7 get GridStackedHeaderStyle1, and columns 9 and 17 get
            // GridStackedHeaderStyle2. Every other column keeps the style it already had.
            if (dataColumn.ColumnIndex == 0 || dataColumn.ColumnIndex == 3 || dataColumn.ColumnIndex == 5 || dataColumn.ColumnIndex == 7)
            {
                uiElement.Style = System.Windows.Application.Current.Resources["GridStackedHeaderStyle1"] as Style;
            }
            else if (dataColumn.ColumnIndex == 9)
            {
                uiElement.Style = System.Windows.Application.Current.Resources["GridStackedHeaderStyle2"] as Style;
            }
            else if (dataColumn.ColumnIndex == 17)
            {
                uiElement.Style = System.Windows.Application.Current.Resources["GridStackedHeaderStyle2"] as Style;
            }
            // The base call runs after the style is assigned, so the base initialization works on
            // the styled element.
            base.OnInitializeEditElement(dataColumn, uiElement, dataContext);
        }
    }
}
