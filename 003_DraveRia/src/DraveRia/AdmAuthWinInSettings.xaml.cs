using System;
using System.IO;
using System.Windows;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// The administrator login that turns conference control on, through m_Server. On success the
    /// password is kept in AppSetting.strAdmPwd and the admin control panel is shown; leaving
    /// without a login brings the main panel back, which the caller hid.
    /// </summary>
    public partial class AdmAuthWinInSettings : Window
    {
        public NSSServer m_Server;

        private AppSetting m_Setting;

        private bool m_bLoggedIn = false;

        public AdmAuthWinInSettings()
        {
            InitializeComponent();

            object objStyle = FindResource("GlobalFontStyle");
            if (objStyle != null)
                this.Style = (Style)objStyle;

            m_Setting = AppSetting.GetDefaultSetting();
            m_Server = NSSServer.GetDefaultNSSServer();
            this.Closing += OnWindowClosing;
            ResetLanguage();
        }

        /// <summary>
        /// Logs in without asking, with the user name shown and the stored administrator password.
        /// </summary>
        public void AutoLogin()
        {
            Login(tbUserName.Text, m_Setting.strAdmPwd);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Login(tbUserName.Text, pbPassword.Password);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// EnableConferenceControl waits for the receiver's answer; a negative result is a refused
        /// login. A refused auto-login (window not shown) brings the main panel back.
        /// </summary>
        private void Login(string sUserName, string sPassword)
        {
            int ret = m_Server.EnableConferenceControl(sUserName, sPassword);
            if (InitWindow.StartupWindow != null)
                InitWindow.StartupWindow.Hide();

            if (ret < 0)
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    string caption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdmAuthWinInSettings", "WARNING", "WARNING"), "AdmAuthWinInSettings", "Warning");
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdmAuthWinInSettings", "MESSAGEBOX_LOGIN_FAILED_WARNING", "LOGIN_FAILED_WARNING"), "AdmAuthWinInSettings", "Administrator login failed!");
                    ini.Dispose();
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                pbPassword.Clear();
                if (!this.IsVisible)
                    InitWindow.MainPanel.Show();
                return;
            }

            m_Setting.strAdmPwd = sPassword;
            m_bLoggedIn = true;
            Hide();
            InitWindow.ShowAdminControlPanel();
        }

        void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_bLoggedIn && !InitWindow.m_bClosing)
                InitWindow.MainPanel.Show();
        }

        public void ResetLanguage()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string pName = "AdmAuthWinInSettings";
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "WINDOW_TITLE", "TITLE"), pName, "Administrator Login");
            this.lbUserName.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_USER_NAME", "USER_NAME"), pName, "User Name:");
            this.lbPassword.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_PASSWORD", "PASSWORD"), pName, "Password:");
            this.btnOK.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "BUTTON_OK", "OK"), pName, "OK");
            this.btnCancel.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "BUTTON_CANCEL", "CANCEL"), pName, "Cancel");
            ini.Dispose();
        }
    }
}
