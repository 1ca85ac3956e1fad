using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
namespace StormQ2_Dev2
{
    public partial class DischargeElevation : Window
    {
        #region Init

        /// <summary>
        /// Window for the list of named elevation-discharge tables, its data grid and the plot
        /// below it.
        /// </summary>
        public DischargeElevation()
        {
            // Attaches the handlers named in the XAML, so a renamed method must be renamed there
            // as well.
            InitializeComponent();
        }

        #endregion
        #region "Automatic Load/Update methods"
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        #endregion

        private void dgvElevationDischarge_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }
        private void dgvElevationDischarge_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }
        private void dgvElevationDischarge_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Attached to each list row's TextBox through the item template, so sender is that row's
        /// TextBox and not the ListBox.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        private void listvElevationDischarge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void buttonAddElevationDischarge_Click(object sender, RoutedEventArgs e)
        {
        }
        private void buttonRemoveElevationDischarge_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {

        }
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
