/*
 * Registers this window in the shared static slot, shows the scanner page in its frame and labels
 * the bare version number; handlers open the About page, exit on close, and widen the border when
 * maximized.
 */
using System;
using System.Windows;
using Connection_Scanner_V3.Classes;
using Connection_Scanner_V3._Modules.About;

namespace Connection_Scanner_V3
{
	public partial class MainWindow
	{
		public MainWindow()
		{
			InitializeComponent();
			// Set before navigating, because the next line and about_form reach the frame through
			// this shared reference.
			Common_Class.RootWindow = this;
			Common_Class.RootWindow?.MainFrame.Navigate(Scanner_Class.RootScanner);
			verLabel.Content = getVersion();
		}

		private void Close_Form(object sender, RoutedEventArgs e)
		{
			Visibility = Visibility.Hidden;
			// Ends the whole process with code 0, not just this window.
			Environment.Exit(0);
		}

		private void settings_form(object sender, RoutedEventArgs e)
		{
		}

		private void about_form(object sender, RoutedEventArgs e)
		{
			if (Common_Class.RootWindow == null)
			{
				return;
			}
			Common_Class.RootWindow.MainFrame.Navigate(new About());
		}

		private string getVersion()
		{
			return Common_Class.Version_Number(true);
		}

		private void Window_StateChanged(object sender, EventArgs e)
		{
			if (WindowState == WindowState.Maximized)
			{
				BorderThickness = new Thickness(8.0);
			}
			else
			{
				BorderThickness = new Thickness(2.0);
			}
		}
	}
}
