using System.Windows;
using Connection_Scanner_V3._Modules.Scanner;
using Connection_Scanner_V3.Classes;

namespace Connection_Scanner_V3
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
