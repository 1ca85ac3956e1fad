using System.Windows;
using LogicNP.CryptoLicensing;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Shown when the licence check fails: it shows this machine's code, takes a licence code and
    /// asks the licence (Globals.lic, whose service URL the main window has set) to activate it.
    /// On success the check runs again and the main window is enabled.
    /// </summary>
    public partial class Licensing : Window
    {
        public Licensing()
        {
            InitializeComponent();
            tbMachineCode.Text = StormQ2_Dev2.Utilities.Globals.LocalMachineCode;
        }

        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            StormQ2_Dev2.Utilities.Globals.lic.LicenseCode = tbLicenseCode.Text.Trim();
            if (StormQ2_Dev2.Utilities.Globals.lic.Status == LicenseStatus.Valid)
            {
                StormQ2_Dev2.Utilities.Globals.lic.Save();
                if (MainWindow.ValidateLicense())
                {
                    Application.Current.MainWindow.IsEnabled = true;
                    Close();
                    return;
                }
            }
            txtStatus.Text = "The licence code could not be activated. The program stays disabled until a valid licence is activated.";
        }
    }
}
