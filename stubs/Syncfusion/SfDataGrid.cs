// Stand-in for the Syncfusion WPF grid (SfDataGrid); this is not the vendor's library. It was
// written from the program's callers only and hosts WPF's own DataGrid to show and edit rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid")]

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>
    /// A grid over a DataTable, DataView or collection, drawn by an inner WPF DataGrid.
    /// Index conventions, used by every index the grid reports or accepts:
    /// - Rows: 0 .. StackedHeaderRows.Count - 1 are stacked header rows, StackedHeaderRows.Count
    ///   is the column header row (GetHeaderIndex), and the record at position k of the shown
    ///   order is row GetHeaderIndex + 1 + k. The add-new row follows the last record. Group
    ///   caption rows are not counted.
    /// - Columns: the position in Columns, hidden columns included. There is no row header or
    ///   indent column, so a visible column index equals the column index.
    /// </summary>
    public class SfDataGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(SfDataGrid),
            new PropertyMetadata(null, (d, e) => ((SfDataGrid)d).OnItemsSourceChanged()));

        internal readonly DataGrid Inner = new DataGrid();
        internal readonly VisualContainer Container;
        private bool autoGenerateColumns = true, allowEditing, allowDeleting, building;
        private AddNewRowPosition addNewRowPosition;
        private GridLengthUnitType columnSizer;
        private string groupCaptionTextFormat = "{ColumnName} : {Key} - {ItemsCount} Items";
        private List<object> pendingDeletes;

        public SfDataGrid()
        {
            Container = new VisualContainer(this);
            View = new CollectionViewAdv(this);
            SelectionController = new GridSelectionController(this);
            // This is the only renderer registered, and the stub never calls it. Syncfusion
            // registers renderers for its cell types and uses them to draw and edit cells.
            CellRenderers.Add("StackedHeader", new GridStackedHeaderCellRenderer());
            Columns.CollectionChanged += (s, e) => { if (!building) BuildInnerColumns(); };
            GroupColumnDescriptions.CollectionChanged += (s, e) => ApplyGrouping();
            Focusable = false; // keyboard focus belongs to the inner grid's cells
            Inner.AutoGenerateColumns = false;
            Inner.HeadersVisibility = DataGridHeadersVisibility.Column;
            Inner.CanUserReorderColumns = false;
            ApplyEditing();
            Inner.CurrentCellChanged += OnInnerCurrentCellChanged;
            Inner.CellEditEnding += OnInnerCellEditEnding;
            Inner.LoadingRow += (s, e) => ApplyRowHeight(e.Row);
            Inner.AddHandler(CommandManager.PreviewExecutedEvent, new ExecutedRoutedEventHandler(OnInnerPreviewExecuted), true);
            Inner.AddHandler(CommandManager.ExecutedEvent, new ExecutedRoutedEventHandler(OnInnerExecuted), true);
            // MouseUp handlers on this grid (added after this one) still see clicks on its cells.
            AddHandler(MouseUpEvent, new MouseButtonEventHandler((s, e) => e.Handled = false), true);
            AddLogicalChild(Inner);
            AddVisualChild(Inner);
        }

        public event EventHandler<CurrentCellActivatedEventArgs> CurrentCellActivated;
        public event EventHandler<CurrentCellEndEditEventArgs> CurrentCellEndEdit;
        public event EventHandler<RecordDeletedEventArgs> RecordDeleted;
        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;
        public event EventHandler<AutoGeneratingColumnArgs> AutoGeneratingColumn;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        public ObservableCollection<GroupColumnDescription> GroupColumnDescriptions { get; } = new ObservableCollection<GroupColumnDescription>();
        public ObservableCollection<StackedHeaderRow> StackedHeaderRows { get; } = new ObservableCollection<StackedHeaderRow>();
        public Dictionary<string, GridStackedHeaderCellRenderer> CellRenderers { get; } = new Dictionary<string, GridStackedHeaderCellRenderer>();
        public CollectionViewAdv View { get; }
        public GridSelectionController SelectionController { get; }
        public string GroupCaptionTextFormat { get => groupCaptionTextFormat; set { groupCaptionTextFormat = value; ApplyGroupCaption(); } }

        public bool AutoGenerateColumns { get => autoGenerateColumns; set { autoGenerateColumns = value; GenerateColumns(); } }
        public bool AllowEditing { get => allowEditing; set { allowEditing = value; ApplyEditing(); } }
        public bool AllowDeleting { get => allowDeleting; set { allowDeleting = value; ApplyEditing(); } }
        public AddNewRowPosition AddNewRowPosition { get => addNewRowPosition; set { addNewRowPosition = value; ApplyEditing(); } }

        public GridLengthUnitType ColumnSizer
        {
            get => columnSizer;
            set
            {
                columnSizer = value;
                Inner.ColumnWidth = value == GridLengthUnitType.Star ? new DataGridLength(1, DataGridLengthUnitType.Star)
                    : value == GridLengthUnitType.Auto ? DataGridLength.Auto : DataGridLength.SizeToHeader;
            }
        }

        public GridSelectionUnit SelectionUnit
        {
            get => Inner.SelectionUnit == DataGridSelectionUnit.Cell ? GridSelectionUnit.Cell : GridSelectionUnit.Row;
            set => Inner.SelectionUnit = value == GridSelectionUnit.Cell ? DataGridSelectionUnit.Cell : DataGridSelectionUnit.FullRow;
        }

        /// <summary>The current cell, or null when there is none.</summary>
        public GridCellInfo CurrentCellInfo => Inner.CurrentCell.IsValid ? ToCellInfo(Inner.CurrentCell) : null;

        public List<GridCellInfo> GetSelectedCells() => Inner.SelectedCells.Select(ToCellInfo).ToList();

        /// <summary>Makes the given cell current and selected; out-of-range indexes do nothing.</summary>
        public void MoveCurrentCell(RowColumnIndex rowColumnIndex)
        {
            int k = rowColumnIndex.RowIndex - HeaderIndex - 1, c = rowColumnIndex.ColumnIndex;
            if (k < 0 || k >= Inner.Items.Count || c < 0 || c >= Inner.Columns.Count)
                return;
            var cell = new DataGridCellInfo(Inner.Items[k], Inner.Columns[c]);
            Inner.CurrentCell = cell;
            if (Inner.SelectionUnit == DataGridSelectionUnit.Cell)
            {
                Inner.SelectedCells.Clear();
                Inner.SelectedCells.Add(cell);
            }
            else
            {
                Inner.SelectedItem = cell.Item;
            }
            Inner.ScrollIntoView(cell.Item, cell.Column);
        }

        internal int HeaderIndex => StackedHeaderRows.Count;

        internal int RowIndexOf(object item)
        {
            int k = item == null ? -1 : Inner.Items.IndexOf(item);
            return k < 0 ? -1 : HeaderIndex + 1 + k;
        }

        internal object RecordAt(int rowIndex)
        {
            int k = rowIndex - HeaderIndex - 1;
            bool record = k >= 0 && k < Inner.Items.Count && Inner.Items[k] != CollectionView.NewItemPlaceholder;
            return record ? Inner.Items[k] : null;
        }

        internal bool BeginEdit()
        {
            if (!Inner.CurrentCell.IsValid)
                return false;
            Inner.UpdateLayout();
            CellOf(Inner.CurrentCell.Column, Inner.CurrentCell.Item)?.Focus();
            return Inner.BeginEdit();
        }

        internal void ApplyRowHeight(DataGridRow row)
        {
            int rowIndex = HeaderIndex + 1 + row.GetIndex();
            // The 24 is only the height suggested to QueryRowHeight handlers. A row that is not
            // handled and has no stored height takes the inner DataGrid's own height, whereas
            // Syncfusion applies its RowHeight of 24.
            var args = new QueryRowHeightEventArgs(rowIndex, 24);
            QueryRowHeight?.Invoke(this, args);
            if (args.Handled)
                row.Height = args.Height;
            else if (Container.RowHeights.TryGetValue(rowIndex, out double height))
                row.Height = height;
            else
                row.ClearValue(HeightProperty);
        }

        /// <summary>Recreates the inner grid's columns from Columns, in the same order.</summary>
        internal void BuildInnerColumns()
        {
            Inner.Columns.Clear();
            foreach (var column in Columns)
            {
                column.Owner = this;
                column.Inner = column.CreateInner();
                column.Apply();
                Inner.Columns.Add(column.Inner);
            }
        }

        protected override int VisualChildrenCount => 1;
        protected override Visual GetVisualChild(int index) => Inner;
        protected override IEnumerator LogicalChildren => new object[] { Inner }.GetEnumerator();

        protected override Size MeasureOverride(Size constraint)
        {
            Inner.Measure(constraint);
            return Inner.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Inner.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private void OnItemsSourceChanged()
        {
            Inner.ItemsSource = null;
            GenerateColumns();
            Inner.ItemsSource = Source();
            ApplyGrouping();
        }

        private IEnumerable Source() => ItemsSource is IListSource list ? list.GetList() : ItemsSource as IEnumerable;

        /// <summary>Replaces the generated columns: one per item property no column maps yet.</summary>
        private void GenerateColumns()
        {
            building = true;
            try
            {
                foreach (var old in Columns.Where(c => c.Generated).ToList())
                    Columns.Remove(old);
                var source = Source();
                if (!autoGenerateColumns || source == null)
                    return;
                foreach (PropertyDescriptor property in PropertiesOf(source))
                {
                    if (!property.IsBrowsable || Columns.Any(c => c.MappingName == property.Name))
                        continue;
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    bool numeric = type.IsPrimitive && type != typeof(bool) && type != typeof(char) || type == typeof(decimal);
                    // Only numeric and text columns are generated here. Syncfusion also generates
                    // typed columns such as check box columns for bool and date columns for
                    // DateTime.
                    GridColumn column = numeric ? new GridNumericColumn() : (GridColumn)new GridTextColumn();
                    column.MappingName = property.Name;
                    column.HeaderText = property.Name;
                    column.AllowEditing = !property.IsReadOnly;
                    var args = new AutoGeneratingColumnArgs(column);
                    AutoGeneratingColumn?.Invoke(this, args);
                    args.Column.Generated = true;
                    Columns.Add(args.Column);
                }
            }
            finally
            {
                building = false;
                BuildInnerColumns();
            }
        }

        private static PropertyDescriptorCollection PropertiesOf(IEnumerable source)
        {
            if (source is ITypedList typed)
                return typed.GetItemProperties(null);
            var itemType = source.GetType().GetInterfaces().Concat(new[] { source.GetType() })
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            if (itemType != null && itemType != typeof(object))
                return TypeDescriptor.GetProperties(itemType);
            var first = source.Cast<object>().FirstOrDefault();
            return first == null ? PropertyDescriptorCollection.Empty : TypeDescriptor.GetProperties(first);
        }

        private void ApplyEditing()
        {
            Inner.IsReadOnly = !allowEditing;
            Inner.CanUserAddRows = allowEditing && addNewRowPosition != AddNewRowPosition.None;
            Inner.CanUserDeleteRows = allowDeleting;
        }

        private void ApplyGrouping()
        {
            if (GroupColumnDescriptions.Count == 0 && Inner.Items.GroupDescriptions.Count == 0)
                return;
            Inner.Items.GroupDescriptions.Clear();
            foreach (var description in GroupColumnDescriptions)
                Inner.Items.GroupDescriptions.Add(new PropertyGroupDescription(description.ColumnName));
            ApplyGroupCaption();
        }

        private void ApplyGroupCaption()
        {
            Inner.GroupStyle.Clear();
            if (GroupColumnDescriptions.Count == 0)
                return;
            // The caption names the first grouped column at every group level. Syncfusion puts
            // each level's own grouped column in {ColumnName}.
            var text = new MultiBinding
            {
                StringFormat = (groupCaptionTextFormat ?? "{Key}").Replace("{ColumnName}", GroupColumnDescriptions[0].ColumnName)
                    .Replace("{Key}", "{0}").Replace("{ItemsCount}", "{1}")
            };
            text.Bindings.Add(new Binding("Name"));
            text.Bindings.Add(new Binding("ItemCount"));
            var caption = new FrameworkElementFactory(typeof(TextBlock));
            caption.SetBinding(TextBlock.TextProperty, text);
            caption.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            Inner.GroupStyle.Add(new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = caption } });
        }

        private GridCellInfo ToCellInfo(DataGridCellInfo cell)
        {
            int c = Inner.Columns.IndexOf(cell.Column);
            var item = cell.Item == CollectionView.NewItemPlaceholder ? null : cell.Item;
            return new GridCellInfo(item, c >= 0 && c < Columns.Count ? Columns[c] : null);
        }

        private static DataGridCell CellOf(DataGridColumn column, object item) =>
            column?.GetCellContent(item)?.Parent as DataGridCell;

        private void OnInnerCurrentCellChanged(object sender, EventArgs e)
        {
            var cell = Inner.CurrentCell;
            var index = cell.IsValid ? new RowColumnIndex(RowIndexOf(cell.Item), Inner.Columns.IndexOf(cell.Column)) : new RowColumnIndex(-1, -1);
            if (index.RowIndex >= 0 && index.ColumnIndex >= 0)
                CurrentCellActivated?.Invoke(this, new CurrentCellActivatedEventArgs(index));
        }

        /// <summary>After a cell commit, commits the row too (unless another of its cells is being
        /// edited) so the source holds the value, then raises CurrentCellEndEdit.</summary>
        private void OnInnerCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit)
                return;
            var edited = e.Column.GetCellContent(e.Row);
            // CurrentCellEndEdit is raised later, at Background priority, after the inner grid has
            // finished its commit. Syncfusion raises it while the edit is ending.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if ((edited?.Parent as DataGridCell)?.IsEditing == true)
                    return;
                if (CellOf(Inner.CurrentCell.Column, Inner.CurrentCell.Item)?.IsEditing != true)
                    Inner.CommitEdit(DataGridEditingUnit.Row, true);
                CurrentCellEndEdit?.Invoke(this, new CurrentCellEndEditEventArgs());
            }));
        }

        private void OnInnerPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == DataGrid.DeleteCommand)
                pendingDeletes = Inner.SelectedItems.Cast<object>().ToList();
        }

        /// <summary>After the inner grid's delete, rows it only marked Deleted leave their table (so
        /// table positions keep matching grid rows) and RecordDeleted is raised.</summary>
        private void OnInnerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command != DataGrid.DeleteCommand || pendingDeletes == null)
                return;
            var removed = pendingDeletes.Where(i => i is DataRowView view
                ? view.Row.RowState == DataRowState.Deleted || view.Row.RowState == DataRowState.Detached
                : !Inner.Items.Contains(i)).ToList();
            pendingDeletes = null;
            foreach (var view in removed.OfType<DataRowView>().Where(v => v.Row.RowState == DataRowState.Deleted))
                view.Row.AcceptChanges();
            if (removed.Count > 0)
                RecordDeleted?.Invoke(this, new RecordDeletedEventArgs());
        }
    }
}
