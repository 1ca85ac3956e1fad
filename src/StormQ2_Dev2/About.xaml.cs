using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Win32;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        /// <summary>
        /// DragMove needs the left button held down, which is true inside this handler. Clicking
        /// anywhere on the window therefore drags it.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }
        /// <summary>
        /// Initialize the About window.
        /// </summary>
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Deals with Hyper link in About Window.
        /// </summary>
        private void LinkOnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // On .NET Framework Process.Start uses the shell, so the link opens in the default
            // browser.
            Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// When the About window is closing, activates its owner window if it has one.
        /// </summary>
        private void On_Closing(object sender, CancelEventArgs e)
        {
            Window Act = (Window)sender;
            if (Act.Owner != null)
            {
                // Brings the owner back to the front rather than leaving another application
                // active after closing.
                Act.Owner.Activate();
            }
        }
        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        /// <summary>
        /// The "X" label acts as a close button.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
