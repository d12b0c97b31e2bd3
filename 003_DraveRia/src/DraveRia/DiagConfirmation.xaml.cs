using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace DraveRia
{
    /// <summary>
    /// Asked at start-up when Functions.ini enables the self-test dialog. Yes starts the
    /// diagnostics tool beside the program and keeps this program in the background, No (or
    /// closing) opens the setup window. "Don't show again" stores DontShowAgain = "YES", which
    /// makes InitWindow open the setup window directly next time.
    /// </summary>
    public partial class DiagConfirmation : Window
    {
        private static readonly string DiagnosticsTool = System.Windows.Forms.Application.StartupPath + "\\ScreenShare Diagnostics.exe";

        public DiagConfirmation()
        {
            InitializeComponent();
            object objStyle = FindResource("GlobalFontStyle");
            if (objStyle != null)
                this.Style = (Style)objStyle;
            string section = "DiagConfirmation";
            GuiService gs = GuiService.GetDefaultGuiService();
            Title = gs.GetLanuageString("WINDOW_TITLE", section, CustomerInfo.m_NssProductionName);
            tbkMsg.Text = gs.GetLanuageString("IDS_RUN_SELF_TEST", section, tbkMsg.Text);
            chkDontShowAgain.Content = gs.GetLanuageString("IDS_DONT_SHOW_AGAIN", section, "Don't show again");
            btnYes.Content = gs.GetLanuageString("BUTTON_YES", section, "Yes");
            btnNo.Content = gs.GetLanuageString("BUTTON_NO", section, "No");
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (chkDontShowAgain.IsChecked == true)
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(AppSetting.GetDefaultSetting().RegistryKey, true);
                if (regKey != null)
                {
                    regKey.SetValue("DontShowAgain", "YES");
                    regKey.Close();
                }
            }
            InitWindow.SetupWindowSF = new SetupWindow();
            // Without the tool a Yes falls back to the setup window, as No does.
            if (DialogResult == true && File.Exists(DiagnosticsTool))
            {
                Process.Start(DiagnosticsTool);
                InitWindow.SetupWindowSF.Hide();
            }
            else
            {
                InitWindow.SetupWindowSF.Show();
            }
        }
    }
}
