using System.IO;
using System.Windows;

namespace DraveRia
{
    /// <summary>
    /// The settings dialog of the panels: USB back channel and remote cursor while mirroring.
    /// The panels set isAllowUSBBackChannel / isAllowRemoteCursor from their [Functions] switches;
    /// a caller clears them before ShowDialog when the receiver controls the back channel. An
    /// option not allowed is shown off and can't be changed.
    /// OK writes the choices to AppSetting, which the next mirror start sends to the receiver.
    /// </summary>
    public partial class AdvancedOptions : Window
    {
        public bool isAllowUSBBackChannel = true;
        public bool isAllowRemoteCursor = true;

        private AppSetting m_Setting;

        public AdvancedOptions()
        {
            InitializeComponent();

            object objStyle = FindResource("GlobalFontStyle");
            if (objStyle != null)
                this.Style = (Style)objStyle;

            m_Setting = AppSetting.GetDefaultSetting();
            ResetLanguage();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cbUSBBackChannel.IsEnabled = isAllowUSBBackChannel;
            cbUSBBackChannel.IsChecked = isAllowUSBBackChannel && m_Setting.m_bUSBBackChannelEnable;
            cbRemoteCursor.IsEnabled = isAllowRemoteCursor;
            cbRemoteCursor.IsChecked = isAllowRemoteCursor && m_Setting.m_bRemoteCursorEnable;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (isAllowUSBBackChannel)
                m_Setting.m_bUSBBackChannelEnable = cbUSBBackChannel.IsChecked == true;
            if (isAllowRemoteCursor)
                m_Setting.m_bRemoteCursorEnable = cbRemoteCursor.IsChecked == true;
            DialogResult = true;
        }

        public void ResetLanguage()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string pName = "AdvancedOptions";
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "WINDOW_TITLE", "TITLE"), pName, "Settings");
            this.cbUSBBackChannel.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "CHECKBOX_USB_BACK_CHANNEL", "USB_BACK_CHANNEL"), pName, "USB Back Channel");
            this.cbRemoteCursor.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "CHECKBOX_REMOTE_CURSOR", "REMOTE_CURSOR"), pName, "Remote Cursor");
            this.btnOK.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "BUTTON_OK", "OK"), pName, "OK");
            this.btnCancel.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "BUTTON_CANCEL", "CANCEL"), pName, "Cancel");
            ini.Dispose();
        }
    }
}
