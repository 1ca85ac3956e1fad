/*
 * Removes the system menu from the progress window once it loads, which takes away its title-bar
 * control buttons. The window style is read and changed through the Win32 window-long functions.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for ProgressStatus.xaml
    /// </summary>
    public partial class ProgressStatus : Window
    {
        #region "External calls and Low Level Operations"
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        #endregion

        #region "Form Level Code starts here"
        public ProgressStatus()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle is read in Loaded because the native window exists by then.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Clears only the WS_SYSMENU bit and keeps every other style bit.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
        #endregion
    }
}
