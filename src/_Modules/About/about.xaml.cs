using Connection_Scanner_V3.Classes;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Connection_Scanner_V3._Modules.About
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : UserControl
    {
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the tag in a web page.
        /// </summary>
        private void OpenWebPage(object sender, MouseButtonEventArgs e)
        {
            // Every TextBlock using this handler needs a Tag, since its text is the address
            // opened.
            string? URLString = ((TextBlock)sender).Tag.ToString();
            if (URLString == "" || URLString == null) { return; }

            // Call the default browser for the URL.
            ProcessStartInfo RunCommand = new ProcessStartInfo(URLString)
            {
                UseShellExecute = true
            };
            // UseShellExecute must be true for the system to open the address with its default
            // handler.
            Process.Start(RunCommand);
        }

        /// <summary>
        /// Navigates to the Tab Scanner_List.
        /// </summary>
        private void back_main(object sender, RoutedEventArgs e)
        {
            // Navigates to the shared scanner instance, so loaded rows and results are kept.
            Common_Class.RootWindow?.MainFrame.Navigate(Scanner_Class.RootScanner);
        }
    }
}
