/*
 * Code-behind for a user control whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Connection_Scanner_V3._Modules.RootTabManager
{
    /// <summary>
    /// Interaction logic for RootTabManager.xaml
    /// </summary>
    public partial class RootTabManager : UserControl
    {
        public RootTabManager()
        {
            InitializeComponent();
        }
    }
}
