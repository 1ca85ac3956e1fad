// Stand-in for the Syncfusion WPF grid (event arguments, index helpers, view, licensing); this is
// not the vendor's library. Row and column indexes follow the conventions described on SfDataGrid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace Syncfusion.UI.Xaml.ScrollAxis
{
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    public class CurrentCellActivatedEventArgs : EventArgs
    {
        internal CurrentCellActivatedEventArgs(RowColumnIndex index) => CurrentRowColumnIndex = index;
        public RowColumnIndex CurrentRowColumnIndex { get; }
    }

    public class CurrentCellEndEditEventArgs : EventArgs { }
    public class RecordDeletedEventArgs : EventArgs { }

    public class QueryRowHeightEventArgs : EventArgs
    {
        internal QueryRowHeightEventArgs(int rowIndex, double height)
        {
            RowIndex = rowIndex;
            Height = height;
        }

        public int RowIndex { get; }
        public double Height { get; set; }
        public bool Handled { get; set; }
    }

    public class AutoGeneratingColumnArgs : EventArgs
    {
        internal AutoGeneratingColumnArgs(GridColumn column) => Column = column;
        public GridColumn Column { get; set; }
    }

    public class GridCellInfo
    {
        internal GridCellInfo(object rowData, GridColumn column)
        {
            RowData = rowData;
            Column = column;
        }

        /// <summary>The record of the cell, or null on the add-new row.</summary>
        public object RowData { get; }
        public GridColumn Column { get; }
    }

    public static class GridIndexResolver
    {
        /// <summary>The Columns position of a column index; -1 when out of range.</summary>
        public static int ResolveToGridVisibleColumnIndex(SfDataGrid dataGrid, int columnIndex) =>
            columnIndex >= 0 && columnIndex < dataGrid.Columns.Count ? columnIndex : -1;

        /// <summary>The row index of a record; -1 when the grid does not show it.</summary>
        public static int ResolveToRowIndex(SfDataGrid dataGrid, object record) => dataGrid.RowIndexOf(record);

        /// <summary>The row index of the column header row: the count of stacked header rows.</summary>
        public static int GetHeaderIndex(SfDataGrid dataGrid) => dataGrid.HeaderIndex;
    }

    /// <summary>Row heights by row index, applied when rows load and on InvalidateMeasure.</summary>
    public class VisualContainer
    {
        private readonly SfDataGrid grid;

        internal VisualContainer(SfDataGrid grid) => this.grid = grid;
        public Dictionary<int, double> RowHeights { get; } = new Dictionary<int, double>();

        public void InvalidateMeasure()
        {
            if (RowHeights.TryGetValue(grid.HeaderIndex, out double height))
                grid.Inner.ColumnHeaderHeight = height;
            for (int k = 0; k < grid.Inner.Items.Count; k++)
            {
                if (grid.Inner.ItemContainerGenerator.ContainerFromIndex(k) is DataGridRow row)
                    grid.ApplyRowHeight(row);
            }
            grid.Inner.InvalidateMeasure();
        }
    }

    public class GridSelectionController
    {
        internal GridSelectionController(SfDataGrid grid) => CurrentCellManager = new CurrentCellManager(grid);
        public CurrentCellManager CurrentCellManager { get; }
    }

    public class CurrentCellManager
    {
        private readonly SfDataGrid grid;

        internal CurrentCellManager(SfDataGrid grid) => this.grid = grid;
        public bool BeginEdit() => grid.BeginEdit();
    }
}

namespace Syncfusion.UI.Xaml.Grid.Helpers
{
    public static class GridHelper
    {
        public static VisualContainer GetVisualContainer(SfDataGrid dataGrid) => dataGrid.Container;
    }

    public static class SelectionHelper
    {
        /// <summary>The record at a row index, or null for header, add-new or missing rows.</summary>
        public static object GetRecordAtRowIndex(SfDataGrid dataGrid, int rowIndex) => dataGrid.RecordAt(rowIndex);
    }
}

namespace Syncfusion.Data
{
    public class CollectionViewAdv
    {
        private readonly SfDataGrid grid;

        internal CollectionViewAdv(SfDataGrid grid) => this.grid = grid;
        public SortDescriptionCollection SortDescriptions => grid.Inner.Items.SortDescriptions;

        public ItemPropertiesProvider GetPropertyAccessProvider() => new ItemPropertiesProvider();
    }

    public class ItemPropertiesProvider
    {
        /// <summary>A DataRowView's column value (DBNull when empty) or a property's value, by name;
        /// null when the record has no such column or property.</summary>
        public object GetValue(object record, string propertyName)
        {
            if (record == null || propertyName == null)
                return null;
            if (record is DataRowView row)
                return row.Row.Table.Columns.Contains(propertyName) ? row[propertyName] : null;
            return TypeDescriptor.GetProperties(record).Find(propertyName, false)?.GetValue(record);
        }
    }
}

namespace Syncfusion.Licensing
{
    /// <summary>Keeps the key it is given; the stand-in has nothing to unlock.</summary>
    public static class SyncfusionLicenseProvider
    {
        private static string registeredKey;

        public static void RegisterLicense(string licenseKey) => registeredKey = licenseKey;
    }
}
