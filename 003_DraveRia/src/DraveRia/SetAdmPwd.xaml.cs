/*
 * A WPF window where the administrator types a new password twice. On OK it rejects a password
 * equal to the stored one, or two entries that differ. Otherwise it asks the shared server object
 * to change the password, hides itself and returns to the admin control panel. Closing the window
 * hands control back to the admin panel. The title and labels are localized from Functions.ini in
 * the UI folder, with English text as the fallback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.ComponentModel;
using System.IO;
using NSSModel;
namespace DraveRia
{
    public partial class SetAdmPwd : System.Windows.Window
    {
        /// <summary>
        /// This command is static and shared by every instance, so each constructor call adds one
        /// more Alt+F4 gesture to the same collection.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();

        public NSSServer m_Server;

        /// <summary>
        /// The current admin password in these settings serves as the old password for the change
        /// and as the value the new entry is compared against.
        /// </summary>
        AppSetting m_Setting;

        private HwndSource hwndSource;

        private HwndSourceHook hshHwndSourceHook = null;

        public SetAdmPwd()
        {
            InitializeComponent();

            object objStyle = FindResource("GlobalFontStyle");
            if ((objStyle != null))
                this.Style = (System.Windows.Style)objStyle;

            m_Setting = AppSetting.GetDefaultSetting();
            m_Server = NSSServer.GetDefaultNSSServer();
            this.Closing += OnWindowClosing;
            this.IsVisibleChanged += SetAdmPwd_IsVisibleChanged;
            ResetLanguage();

            // Close form event
            KeyGesture kgClosedKey = new KeyGesture(Key.F4, ModifierKeys.Alt);
            scClosedCommand.InputGestures.Add(kgClosedKey);
            CommandBinding ivClosed = new CommandBinding(scClosedCommand,
                                                         new ExecutedRoutedEventHandler(closeWindows));
            this.CommandBindings.Add(ivClosed);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists only once the window is loaded, which is why the hook is
            // attached here and not in the constructor.
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new System.Windows.Interop.HwndSourceHook(this.WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Returns zero without setting handled, so every message passes on to default processing.
        /// Subclasses may override this to intercept messages.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                                        IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears the reference InitWindow keeps to this window, shows the menu entry again and
            // brings the admin panel back.
            InitWindow.SetPwdWindow = null;
            InitWindow.MainPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
            InitWindow.AdminPanel.Show();
        }

        void SetAdmPwd_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires on both show and hide, so the password boxes are empty
            // whenever the window is shown again.
            pbPassword.Clear();
            pbConfirm.Clear();
            pbPassword.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A new password equal to the stored one is refused. The warning only appears when
            // Functions.ini exists; otherwise the boxes are cleared silently. The Yes/No answer is
            // ignored.
            if (pbPassword.Password.Equals(m_Setting.strAdmPwd))
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == true)
                {
                    TalviVel.GetIniFile fileFunc = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    string caption = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue("SetAdmPwd", "WARNING", "WARNING"),
                        "SetAdmPwd", "Warning");
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue("SetAdmPwd", "MESSAGEBOX_SAME_PASSWORD_WARNING", "SAME_PASSWORD_WARNING"),
                        "SetAdmPwd", "Password is same as old one! Please check again.");
                    MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
                    fileFunc.Dispose();
                }
                pbPassword.Clear();
                pbConfirm.Clear();
                return;
            }
            // string.Equals is ordinal and case-sensitive, so "abc" and "Abc" count as a mismatch.
            if (!pbConfirm.Password.Equals(pbPassword.Password))
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == true)
                {
                    TalviVel.GetIniFile fileFunc = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    string caption = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue("SetAdmPwd", "WARNING", "WARNING"),
                        "SetAdmPwd", "Warning");
                    string message = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue("SetAdmPwd", "MESSAGEBOX_RE_ENTER_PASSWORD_WARNING", "RE_ENTER_PASSWORD_WARNING"),
                        "SetAdmPwd", "Re-entered new password is not the same! Please check again.");
                    MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
                    fileFunc.Dispose();
                }
                pbPassword.Clear();
                pbConfirm.Clear();
                pbPassword.Focus();
                return;
            }
            // The window is hidden rather than closed, so OnWindowClosing does not run here and
            // the instance stays available for reuse.
            m_Server.ChangeAdminPassword(m_Setting.strAdmPwd, pbPassword.Password);
            Hide();
            InitWindow.ShowAdminControlPanel();
        }

        public void ResetLanguage()
        {
            string classname = "SetAdmPwd";
            // Initialize TextBlock & Menu content
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") != true)
                return;
            // When Functions.ini is missing, the method returns early and the XAML defaults stay
            // in place.
            TalviVel.GetIniFile fileFunc = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // An exception stops the remaining assignments but keeps those already made, and it is
            // swallowed. The ini reader is then disposed on both paths.
            try
            {
                // Title
                this.Title = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue(classname, "WINDOW_TITLE", "TITLE"),
                    classname, CustomerInfo.m_NssProductionName);

                // Label Content
                lbPassword.Content = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue(classname, "LABEL_NEW_PASSWORD", "NEW_PASSWORD"),
                    classname, "New Password:");

                lbReconfirm.Content = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue(classname, "LABEL_RE_CONFIRM", "RE_ENTER_AGAIN"),
                    classname, "Re-enter again:");

                // Button Content
                btnOK.Content = GuiService.GetDefaultGuiService().GetLanuageString(fileFunc.GetStrValue(classname, "BUTTTON_OK", "OK"),
                    classname, "OK");
            }
            catch
            {
            }
            fileFunc.Dispose();
        }

        /// <summary>
        /// Close raises Closing, so Alt+F4 goes through OnWindowClosing and returns control to the
        /// admin panel.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

    }
}
