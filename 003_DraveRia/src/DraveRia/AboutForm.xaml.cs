using System;
using System.IO;
using System.Windows;
using IxroVo;
using NSSModel;
using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// The About box of the panels: program version, the address of the receiver logged in to,
    /// the SSID of the wireless link and the radio band the receiver last reported.
    /// </summary>
    public partial class AboutForm : Window
    {
        public AboutForm()
        {
            InitializeComponent();

            object objStyle = FindResource("GlobalFontStyle");
            if (objStyle != null)
                this.Style = (Style)objStyle;

            ResetLanguage();

            AppSetting setting = AppSetting.GetDefaultSetting();
            lbVersionNum.Content = "V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            BelongingsRecordManaged record = NSSServer.GetDefaultNSSServer().GetCurrentLoginRecord();
            lbIPAddress.Content = (record != null) ? record.m_Address : string.Empty;
            lbSSIDName.Content = GetSsid(setting);
            lbRadioBand.Content = setting.m_RadioBand;
        }

        /// <summary>
        /// The SSID of the current WLAN connection; without one, the router of the pairing record
        /// in use.
        /// </summary>
        private static string GetSsid(AppSetting setting)
        {
            if (setting.m_psSetting.niWlanInterface != null)
            {
                try
                {
                    return Utility.Dot11Ssid2String(setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                }
                catch (Exception)
                {
                    // Not connected: the interface has no current connection to read.
                }
            }
            return (setting.m_prRecord != null) ? setting.m_prRecord.sPairingRouterName : string.Empty;
        }

        public void ResetLanguage()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string pName = "AboutForm";
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "WINDOW_TITLE", "TITLE"), pName, "About");
            this.lbVersion.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_VERSION", "VERSION"), pName, "Version:");
            this.lbIPAddr.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_IP_ADDRESS", "IP_ADDRESS"), pName, "IP Address:");
            this.lbSSID.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_SSID", "SSID"), pName, "SSID:");
            this.lbBand.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_RADIO_BAND", "RADIO_BAND"), pName, "Radio Band:");
            ini.Dispose();
        }
    }
}
