using System.Windows;

namespace DraveRia
{
    /// <summary>
    /// A modal warning: the caller puts the message in tbkMsg and calls ShowDialog; OK closes it.
    /// </summary>
    public partial class WarningWindow : Window
    {
        public WarningWindow()
        {
            InitializeComponent();
            object objStyle = FindResource("GlobalFontStyle");
            if (objStyle != null)
                this.Style = (Style)objStyle;
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
