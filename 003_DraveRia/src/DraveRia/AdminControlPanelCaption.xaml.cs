/*
 * Code-behind for a caption user control that only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;



namespace DraveRia
{
    /// <summary>
    /// AdminControlPanelCaption.xaml 的交互逻辑
    /// </summary>
    public partial class AdminControlPanelCaption : System.Windows.Controls.UserControl
    {
        public AdminControlPanelCaption()
        {
            // Fields generated from the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
