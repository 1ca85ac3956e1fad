// Stand-in for the Syncfusion WPF grid (column, grouping and stacked-header types); this is not
// the vendor's library. Each grid column builds and updates one column of the inner WPF DataGrid.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.UI.Xaml.Grid
{
    public enum GridLengthUnitType { None, Auto, Star }
    public enum GridSelectionUnit { Row, Cell }
    public enum AddNewRowPosition { None, Bottom }

    public abstract class GridColumnBase
    {
        private string mappingName;

        public string MappingName { get => mappingName; set { mappingName = value; Rebuild(); } }

        internal abstract void Rebuild();
    }

    public abstract class GridColumn : GridColumnBase
    {
        private string headerText;
        private bool isHidden, allowEditing = true;
        private double width = double.NaN;
        private BindingBase valueBinding;
        internal SfDataGrid Owner;
        internal DataGridColumn Inner;
        internal bool Generated;

        public string HeaderText { get => headerText; set { headerText = value; Apply(); } }
        public bool IsHidden { get => isHidden; set { isHidden = value; Apply(); } }
        public bool AllowEditing { get => allowEditing; set { allowEditing = value; Apply(); } }

        /// <summary>Width in pixels; NaN (the default) sizes the column by the grid's ColumnSizer.</summary>
        public double Width { get => width; set { width = value; Apply(); } }

        /// <summary>The binding used for the cell value instead of one built from MappingName.</summary>
        public BindingBase ValueBinding { get => valueBinding; set { valueBinding = value; Rebuild(); } }

        internal abstract DataGridColumn CreateInner();

        internal override void Rebuild()
        {
            if (Inner != null && Owner != null && Owner.Columns.Contains(this))
                Owner.BuildInnerColumns();
        }

        internal void Apply()
        {
            if (Inner == null)
                return;
            Inner.Header = HeaderText ?? MappingName;
            Inner.Visibility = IsHidden ? Visibility.Collapsed : Visibility.Visible;
            Inner.IsReadOnly = !AllowEditing;
            if (double.IsNaN(Width))
                Inner.ClearValue(DataGridColumn.WidthProperty);
            else
                Inner.Width = new DataGridLength(Width);
        }

        /// <summary>ValueBinding, or a binding on MappingName; a name that is not an identifier
        /// (such as "1.5") is bound through the indexer, which DataRowView has.</summary>
        internal BindingBase CellBinding()
        {
            if (ValueBinding != null || string.IsNullOrEmpty(MappingName))
                return ValueBinding;
            bool plain = !char.IsDigit(MappingName[0]) && MappingName.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
            return new Binding(plain ? MappingName : "[" + MappingName + "]");
        }
    }

    public class GridTextColumn : GridColumn
    {
        internal override DataGridColumn CreateInner() =>
            new DataGridTextColumn { Binding = CellBinding(), SortMemberPath = MappingName };
    }

    public class GridNumericColumn : GridColumn
    {
        /// <summary>Decimal places shown; a negative value (the default) shows the value as is.</summary>
        public int NumberDecimalDigits { get; set; } = -1;

        internal override DataGridColumn CreateInner()
        {
            var binding = CellBinding();
            if (ValueBinding == null && binding != null && NumberDecimalDigits >= 0)
                ((Binding)binding).StringFormat = "F" + NumberDecimalDigits;
            return new DataGridTextColumn { Binding = binding, SortMemberPath = MappingName };
        }
    }

    public class GridTemplateColumn : GridColumn
    {
        /// <summary>The template shown while a cell is edited; cells otherwise show the value as text.</summary>
        public DataTemplate EditTemplate { get; set; }

        internal override DataGridColumn CreateInner()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            var binding = CellBinding();
            if (binding != null)
                text.SetBinding(TextBlock.TextProperty, binding);
            var cellTemplate = new DataTemplate { VisualTree = text };
            return new DataGridTemplateColumn { CellTemplate = cellTemplate, CellEditingTemplate = EditTemplate, SortMemberPath = MappingName };
        }
    }

    public class GroupColumnDescription
    {
        public string ColumnName { get; set; }
    }

    /// <summary>A row of stacked headers. The stand-in keeps these rows but does not draw them.</summary>
    public class StackedHeaderRow
    {
        public ObservableCollection<StackedColumn> StackedColumns { get; } = new ObservableCollection<StackedColumn>();
    }

    public class StackedColumn
    {
        public string ChildColumns { get; set; }
    }

    public class DataColumnBase
    {
        public int ColumnIndex { get; set; }
    }

    public class GridStackedHeaderCellControl : ContentControl { }
}

namespace Syncfusion.UI.Xaml.Grid.Cells
{
    public class GridStackedHeaderCellRenderer
    {
        /// <summary>Prepares a stacked header cell; the stand-in has nothing more to set.</summary>
        public virtual void OnInitializeEditElement(DataColumnBase dataColumn, GridStackedHeaderCellControl uiElement, object dataContext)
        {
        }
    }
}
