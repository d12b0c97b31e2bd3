/*
 * Runs the menu and command handlers of the admin control panel window, plus a few helpers they
 * share. Handlers read and write the shared m_Setting, m_Server and m_ScreenMirror state: software
 * update, about box, web pages, conference control, admin password, auto-adjust, aspect ratio,
 * resolution, extended and mirror display, area mirroring and stream mode. Several handlers first
 * read localized caption and message strings from Functions.ini in the UI folder and quietly do
 * nothing when that file is absent. FunctionSwitch loads the feature flags that later decide which
 * menus ResetUI shows. RefreshAttendeeList rebuilds the joiner list, using getSubString to shorten
 * ViewShare names.
 */
using TalviVel;
using Microsoft.Win32;
using NSSModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class AdminControlPanel : System.Windows.Window
    {
        /// <summary>
        /// Starts an update check against m_Setting.m_strUpdateUrl. With no URL set, it only warns,
        /// and only when Functions.ini exists to supply the text.
        /// </summary>
        private void MenuUpdate_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
            {
                if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    return;
                }
                else
                {
                    GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    string sAryWARNINGText = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
                    string sMESSAGETEXT = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_SOFTWARE_UPDATE_WARNING", "SOFTWARE_UPDATE_WARNING"), "AdminControlPanel", "No software update setting!");
                    ini.Dispose(); ini = null;
                    System.Windows.MessageBox.Show(sMESSAGETEXT, sAryWARNINGText, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            // The DLL directory is pointed at the application startup folder before the
            // win_sparkle_* calls, so the native library loads from there. The appcast URL is set
            // before win_sparkle_init, and the check-with-UI call comes last.
            DraveRia.Utility.SetDllDirectory(System.Windows.Forms.Application.StartupPath);
            DraveRia.Utility.win_sparkle_set_appcast_url(m_Setting.m_strUpdateUrl);
            DraveRia.Utility.win_sparkle_init();
            DraveRia.Utility.win_sparkle_check_update_with_ui();
            
        }
        /// <summary>
        /// Keeps at most one AboutForm tracked in af. A second click closes the existing form and
        /// shows a new one rather than bringing the old one forward.
        /// </summary>
        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (af == null)
            {
                af = new AboutForm() { };
                af.Show();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm() { };
                af.Show();
            }
            
        }
        /// <summary>
        /// Opens the device's web page in the default browser using the address of the current
        /// login record. The DefaultWebPage flag from FunctionSwitch picks setup.html when set and
        /// admin.html otherwise.
        /// </summary>
        private void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            if (isDefaultWebPage)
                System.Diagnostics.Process.Start(@"http://" + record.m_Address + @"/remote/setup.html");
            else System.Diagnostics.Process.Start(@"http://" + record.m_Address + @"/remote/admin.html");
        }
        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            System.Diagnostics.Process.Start(@"http://" + record.m_Address + @"/remote");
        }
        private void AirView_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            // Only the ireadyS8 device type has an AirView page. Clicks for any other device type
            // are ignored.
            switch (record.m_DeviceType)
            {
                case (int)DraveRia.Utility.eFWVersion.ireadyS8:
                    System.Diagnostics.Process.Start(@"http://" + record.m_Address + @"/remote/AirView.html");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Seeds the dialog from the flags read by FunctionSwitch. When the receiver side controls
        /// the back channel, both USB back channel and remote cursor are forced off in the dialog.
        /// ShowDialog blocks until the user closes it.
        /// </summary>
        private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
            AdvancedOptions options = new AdvancedOptions() { isAllowUSBBackChannel = isAllowUSBBackChannel, isAllowRemoteCursor = isAllowRemoteCursor };

            if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                options.isAllowUSBBackChannel = false;
                options.isAllowRemoteCursor = false;
            }
            options.ShowDialog();
            options.Close();
            options = null;
            return;
        }

        /// <summary>
        /// Turns LEDs off for eRole.None first and then on for the Host role. The order matters,
        /// because reversing it would leave the host LED switched off.
        /// </summary>
        private void RefreshLed()
        {
            DongleControl.SetDongleLed(DraveRia.Utility.eRole.None, DraveRia.Utility.eLedAction.LED_OFF);
            DongleControl.SetDongleLed(DraveRia.Utility.eRole.Host, DraveRia.Utility.eLedAction.LED_ON);
        }

        /// <summary>
        /// Acts only while the server is in conference mode; in any other mode the click does
        /// nothing. It stops any running preview, empties the attendee list, hides this panel,
        /// turns conference control off on the server and returns to the main panel.
        /// </summary>
        private void ConfCtrl_Click(object sender, RoutedEventArgs e)
        {
            if (m_Server.CurrentControlMode == (int)DraveRia.Utility.eFeatureStatus.ConferenceMode)
            {
                if (m_CurrentPreviewer != null)
                { m_CurrentPreviewer.StopPreview(); m_CurrentPreviewer = null; }
                AttendeeList.Items.Clear();
                this.Hide();
                m_Server.DisableConferenceControl();
                InitWindow.MainPanel.Show();

                #region RocScreenShare Led
                // In ViewShare screen-share mode the LEDs are also reset to host-only and the ring
                // LED is switched off.
                if (m_Setting.m_essmMode == DraveRia.Utility.eScreenShareMode.ViewShare)
                {
                    RefreshLed();
                    DongleControl.SetDongleLed(DraveRia.Utility.eRole.None, DraveRia.Utility.eLedAction.LED_RING_OFF);
                }
                #endregion
                return;
            }
        }

        /// <summary>
        /// Records panel scheme 0 before leaving conference control. The scheme is stored even when
        /// ConfCtrl_Click finds no conference mode and does nothing.
        /// </summary>
        private void MenuConfCtrl_BasicPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 0;
            this.ConfCtrl_Click(sender, e);
        }

        /// <summary>
        /// Same as the basic-panel variant, but records scheme 1.
        /// </summary>
        private void MenuConfCtrl_AdminPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 1;
            this.ConfCtrl_Click(sender, e);
        }
        /// <summary>
        /// Asks for confirmation and then shows the shared SetPwdWindow, creating it only on first
        /// use, and hides this panel.
        /// </summary>
        private void ChangePwd_Click(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string sAryWARNINGText = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
                string sMESSAGETEXT = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_CHANGE_ADMIN_PASSWORD_WARNING", "CHANGE_ADMIN_PASSWORD_WARNING"), "AdminControlPanel", "Do you want to change admin password?");
                ini.Dispose(); ini = null;
                MessageBoxResult DialogResult = System.Windows.MessageBox.Show(sMESSAGETEXT, sAryWARNINGText, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (DialogResult == MessageBoxResult.Yes)
                {
                    if (InitWindow.SetPwdWindow == null)
                    {
                        InitWindow.SetPwdWindow = new SetAdmPwd();
                    }
                    // Centers the window on the primary screen. For example, a 1920-wide screen
                    // and a 400-wide window give Left = 960 - 200 = 760; Top is computed the same
                    // way from the heights.
                    InitWindow.SetPwdWindow.Left = (System.Windows.SystemParameters.PrimaryScreenWidth) / 2 - InitWindow.SetPwdWindow.Width / 2;
                    InitWindow.SetPwdWindow.Top = (System.Windows.SystemParameters.PrimaryScreenHeight) / 2 - InitWindow.SetPwdWindow.Height / 2;
                    InitWindow.SetPwdWindow.pbPassword.Focus();
                    InitWindow.SetPwdWindow.Show();
                    this.Hide();
                }


            }
        }
        /// <summary>
        /// After a Yes answer the reset is left entirely to m_Server.ResetAdminPassword. Without
        /// Functions.ini no prompt appears and nothing is reset.
        /// </summary>
        private void ResetPwd_Click(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string sAryWARNINGText = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
                string sMESSAGETEXT = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_RESET_ADMIN_PASSWORD_WARNING", "RESET_ADMIN_PASSWORD_WARNING"), "AdminControlPanel", "Do you want to reset admin password?");
                ini.Dispose(); ini = null;
                MessageBoxResult DialogResult = System.Windows.MessageBox.Show(sMESSAGETEXT, sAryWARNINGText, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (DialogResult == MessageBoxResult.Yes)
                {
                    m_Server.ResetAdminPassword();
                }
            }
        }
        private void AutoSaveOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = true;            
        }

        private void AutoSaveOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = false;
            
        }

        /// <summary>
        /// Sets auto-adjust on and posts PM_Desktop_Auto_Adjust with the new value under the key
        /// VALUE, so listeners on the notification center see the change.
        /// </summary>
        private void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = true;
            NotificationManagerManaged center_manged = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> data_managed = new Dictionary<string, object>();
            data_managed.Add("VALUE", m_Setting.AutoAdj);
            center_manged.PostNotification("PM_Desktop_Auto_Adjust", data_managed);

        }

        /// <summary>
        /// Mirror of AutoAdjResOn_Click, posting VALUE = false.
        /// </summary>
        private void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = false;
            NotificationManagerManaged center_manged = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> data_managed = new Dictionary<string, object>();
            data_managed.Add("VALUE", m_Setting.AutoAdj);
            center_manged.PostNotification("PM_Desktop_Auto_Adjust", data_managed);

        }

        /// <summary>
        /// Turns on automatic ratio and recomputes it from the screen that is currently mirrored
        /// (see GetTxAspectRatio). The stored ratio is rewritten only when it differs.
        /// </summary>
        private void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = true;
            int temp_track = GetTxAspectRatio();
            if (temp_track != m_Setting.AspectRatio)
                m_Setting.AspectRatio = temp_track;
            // The new ratio is sent only while the server is streaming. The handler first sleeps
            // two seconds on the calling thread and then calls setAspectRatio with the stored
            // value.
            if (m_Server.FeatureStatus == DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING)
            {
                Thread.Sleep(2000);
                setAspectRatio(m_Setting.AspectRatio);
            }
        }

        /// <summary>
        /// Switches to extended mode on a virtual display after the user confirms the USB back
        /// channel warning. If Functions.ini is missing, the handler returns before attaching
        /// anything.
        /// </summary>
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string sAryWARNINGText = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
                string sMESSAGETEXT = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_USB_BACK_CHANNEL_WARNING", "USB_BACK_CHANNEL_WARNING"), "AdminControlPanel", "USB back channel control is not available in extend mode");
                ini.Dispose(); ini = null;
                // Only Yes goes on to attach the virtual display.
                MessageBoxResult DialogResult = System.Windows.MessageBox.Show(sMESSAGETEXT, sAryWARNINGText, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (DialogResult != MessageBoxResult.Yes) return;
            }
            // If no controller is returned, nothing changes. A failed attach shows an error and
            // also leaves every setting as it was.
            IxroVo.ExtendedDisplayControllerManaged ext_ctrl = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ext_ctrl != null)
            {
                Boolean result = ext_ctrl.AttachExtendedDisplay();
                if (result == false)
                {
                    System.Windows.MessageBox.Show("Create virtual display failed", "Error");
                    return;
                }
                // After a successful attach, the display's device name and target ID are saved.
                // The settings then record extended mode (MirrorMode 1) and turn off back channel
                // and remote cursor. Finally the mirror is switched to extended mode on that named
                // display.
                AppSetting.SaveAttachedDisplay(ext_ctrl.AttachedDeviceName, ext_ctrl.AttachedTargetID);
                m_Setting.MirrorMode = 1;
                m_Setting.m_bUSBBackChannelEnable = false;
                m_Setting.m_bRemoteCursorEnable = false;
                m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                m_ScreenMirror.ExtendedDisplayName = ext_ctrl.AttachedDeviceName;
            }
        }

        /// <summary>
        /// Leaves extended mode by detaching any virtual display and saving an empty name with
        /// target 0. It then mirrors the main display: MirrorMode 0, MirrorDisplay 0.
        /// </summary>
        private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            IxroVo.ExtendedDisplayControllerManaged ext_ctrl = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ext_ctrl != null)
            {
                ext_ctrl.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }
            m_Setting.MirrorMode = 0;
            m_Setting.MirrorDisplay = 0;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
        }

        /// <summary>
        /// Same as MirrorMainDisplay, except MirrorDisplay 1 selects the second display.
        /// GetTxAspectRatio and the area-selection form read that value later.
        /// </summary>
        private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            IxroVo.ExtendedDisplayControllerManaged ext_ctrl = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ext_ctrl != null)
            {
                ext_ctrl.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }
            m_Setting.MirrorMode = 0;
            m_Setting.MirrorDisplay = 1;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
        }

        /// <summary>
        /// Begins mirroring a user-selected area, but only when area mirroring is not already
        /// active. It shows the BackToMirror item, marks the menu item red and opens a maximized
        /// Form1 over the mirrored screen while this panel hides.
        /// </summary>
        private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea == false)
            {
                m_ScreenMirror.StartMirrorArea();
                this.BackToMirror.Visibility = Visibility.Visible;
                this.MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Red);

                // The form gets the shared m_ScreenMirror and a reference back to this panel.
                DesktopAreaSelectionForm = new Form1(m_ScreenMirror);
                DesktopAreaSelectionForm.InstanceRef = this;
                DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // With MirrorDisplay 1, the selection form is opened on Screen.AllScreens[1] when
                // there is a second screen. Otherwise it opens at the origin of the primary screen.
                if (m_Setting.MirrorDisplay == 0)
                {
                    DesktopAreaSelectionForm.Location = new System.Drawing.Point(0, 0);
                }
                else
                {
                    Screen[] s_crr = Screen.AllScreens;
                    DesktopAreaSelectionForm.Location = s_crr.Length > 1 ? s_crr[1].Bounds.Location : new System.Drawing.Point(0, 0);
                }
                DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                this.Hide();
                DesktopAreaSelectionForm.Show();
                // While an area is mirrored, the stream, video and presentation mode items are
                // hidden. scEscZoomIn shows the stream mode item again.
                if (isAllowStreamModeSwitch)
                {
                    this.MenuStreamMode.Visibility = Visibility.Collapsed;
                    this.MenuVideoMode.Visibility = Visibility.Collapsed;
                    this.MenuPresentationMode.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Ends area mirroring and resets the menu colors to black. Unlike scEscZoomIn, this
        /// handler does not restore the stream mode item.
        /// </summary>
        private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea == true)
            {
                m_ScreenMirror.StopMirrorArea();
                this.BackToMirror.Visibility = Visibility.Collapsed;
                this.BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                this.MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                this.MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Keyboard-command version of BackToMirror. When stream mode switching is allowed, it also
        /// makes MenuStreamMode visible again.
        /// </summary>
        private void scEscZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea == true)
            {
                m_ScreenMirror.StopMirrorArea();
                this.BackToMirror.Visibility = Visibility.Collapsed;
                this.BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                this.MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                this.MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                if (isAllowStreamModeSwitch)
                {
                    this.MenuStreamMode.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Flips auto-adjust and posts the same PM_Desktop_Auto_Adjust notification as the on/off
        /// handlers, carrying the new value.
        /// </summary>
        private void MenuAutoAdj_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.AutoAdj == true)
            {
                m_Setting.AutoAdj = false;
            }
            else
            {
                m_Setting.AutoAdj = true;
            }
            NotificationManagerManaged center_manged = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> data_managed = new Dictionary<string, object>();
            data_managed.Add("VALUE", m_Setting.AutoAdj);
            center_manged.PostNotification("PM_Desktop_Auto_Adjust", data_managed);
        }

        /// <summary>
        /// Each resolution handler passes its own fixed code to setResolution, numbered 1 to 15 in
        /// menu order from this handler to the 1366X768 one.
        /// </summary>
        private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(1);
        }

        private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(2);            
        }  
            private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
                setResolution(3);
                  
            }

            private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
                setResolution(4);    
            }

            private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(5);        
            }

            private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(6);            
            }
            private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(7);            
            }

            private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(8);        
            }

            private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(9);            
            }

            private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(10);            
            }


            private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(11);            
            }
            private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(12);            
            }
            private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(13);            
            }
            private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(14);            
            }
            private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
            setResolution(15);            
            }

            /// <summary>
            /// Picking a fixed ratio always turns automatic ratio off. The stored ratio is compared
            /// with and set to 2 here. When streaming, the handler waits two seconds and sends the
            /// 4:3 letterbox enum value.
            /// </summary>
            private void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
            {
                m_Setting.AutoRatio = false;
                if (m_Setting.AspectRatio != 2)
                {
                    m_Setting.AspectRatio = 2;
                    if (m_Server.FeatureStatus == DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING)
                    {
                        Thread.Sleep(2000);
                        setAspectRatio((int)DraveRia.Utility.eAspectRaito.AspectRatio_04_03_LetterBox);
                    }
                }
            }

            /// <summary>
            /// Works like the other fixed-ratio handlers: nothing is resent when 16:10 letterbox is
            /// already stored.
            /// </summary>
            private void Menu16_10_Click(object sender, RoutedEventArgs e)
            {
                m_Setting.AutoRatio = false;
                if (m_Setting.AspectRatio != (int)DraveRia.Utility.eAspectRaito.AspectRatio_16_10_LetterBox)
                {
                    m_Setting.AspectRatio = (int)DraveRia.Utility.eAspectRaito.AspectRatio_16_10_LetterBox;
                    if (m_Server.FeatureStatus == DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING)
                    {
                        Thread.Sleep(2000);
                        setAspectRatio((int)DraveRia.Utility.eAspectRaito.AspectRatio_16_10_LetterBox);
                    }
                }
            }

            /// <summary>
            /// Works like the other fixed-ratio handlers, for 16:9 letterbox.
            /// </summary>
            private void Menu16_9_Click(object sender, RoutedEventArgs e)
            {
                m_Setting.AutoRatio = false;
                if (m_Setting.AspectRatio != (int)DraveRia.Utility.eAspectRaito.AspectRatio_16_09_LetterBox)
                {
                    m_Setting.AspectRatio = (int)DraveRia.Utility.eAspectRaito.AspectRatio_16_09_LetterBox;
                    if (m_Server.FeatureStatus == DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING)
                    {
                        Thread.Sleep(2000);
                        setAspectRatio((int)DraveRia.Utility.eAspectRaito.AspectRatio_16_09_LetterBox);
                    }
                }
            }

            /// <summary>
            /// Works like the other fixed-ratio handlers, for 4:3 pan.
            /// </summary>
            private void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
            {
                m_Setting.AutoRatio = false;
                if (m_Setting.AspectRatio != (int)DraveRia.Utility.eAspectRaito.AspectRatio_04_03_PanBox)
                {
                    m_Setting.AspectRatio = (int)DraveRia.Utility.eAspectRaito.AspectRatio_04_03_PanBox;
                    if (m_Server.FeatureStatus == DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING)
                    {
                        Thread.Sleep(2000);
                        setAspectRatio((int)DraveRia.Utility.eAspectRaito.AspectRatio_04_03_PanBox);
                    }
                }
            }
            /// <summary>
            /// Toggles the stream attribute set. StreamingMode 0 switches to streaming and stores
            /// 1; any other value switches to presentation and stores 0. It does nothing when no
            /// screen mirror exists.
            /// </summary>
            private void scChangeMode(object sender, ExecutedRoutedEventArgs e)
            {
                if (m_ScreenMirror == null) return;

                if (m_Setting.StreamingMode == 0)
                {
                    m_Server.ChangeStreamMode(m_ScreenMirror, (PMStream_AttributeSet)DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING);
                    m_Setting.StreamingMode = 1;
                }
                else
                {
                    m_Server.ChangeStreamMode(m_ScreenMirror, (PMStream_AttributeSet)DraveRia.Utility.NSS_ATTRIBUTE_SET_PRESENTATION);
                    m_Setting.StreamingMode = 0;
                }
            }
            /// <summary>
            /// Does nothing when StreamingMode is already 0. Otherwise it switches to presentation
            /// and stores 0.
            /// </summary>
            private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
               
                if (m_Setting.StreamingMode == 0) return;
                        
                m_Server.ChangeStreamMode(m_ScreenMirror, (PMStream_AttributeSet)DraveRia.Utility.NSS_ATTRIBUTE_SET_PRESENTATION);
                m_Setting.StreamingMode = 0;

                // The zoom-in and area items come back only outside extended mode (MirrorMode 1)
                // and only when the ZoomIn flag is set.
                if (m_Setting.MirrorMode != 1 && isAllowZoomIn == true)
                {
                    MenuZoomIn.Visibility = Visibility.Visible;
                    this.MirrorSpecificArea.Visibility = Visibility.Visible;
                    MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                    this.MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                }
 
            }
            /// <summary>
            /// Does nothing when StreamingMode is already 1. Otherwise it switches to streaming,
            /// stores 1 and hides zoom-in.
            /// </summary>
            private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
            {
                if (m_Setting.StreamingMode == 1) return;

                m_Server.ChangeStreamMode(m_ScreenMirror, (PMStream_AttributeSet)DraveRia.Utility.NSS_ATTRIBUTE_SET_STREAMING);
                m_Setting.StreamingMode = 1;
                MenuZoomIn.Visibility = Visibility.Hidden;
                
            }
        /// <summary>
        /// Rebuilds the attendee list from m_Server.Joiners. The list is cleared first, so when
        /// Functions.ini is missing it stays empty and the joiner count label is left unchanged.
        /// </summary>
        private void RefreshAttendeeList()
        {
            int index = 0;
            int AdmIndex = -1;
           
            AttendeeList.Items.Clear();
            #region [Get Lanuage]
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string sLANUAGE_CONTENT_JOINER = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
                string sLANUAGE_CONTENT_JOINERCOUNT = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
                ini.Dispose(); ini = null;
                #endregion
                foreach (KeyValuePair<string, Object> item in m_Server.Joiners)
                {
                    // The admin row is matched case-insensitively against the login record's owner
                    // ID. It is labelled with " (Admin)" and remembered so it can be selected
                    // after the loop.
                    if (item.Key.ToLower() == m_Server.GetCurrentLoginRecord().m_OwnerID.ToLower())
                    {
                        var AttendInfotemp = new AttendeeInfoForListBox();
                        string ComposedNametemp = item.Key + " (Admin)";
                        AttendInfotemp.JoinerName = ComposedNametemp;
                        AttendInfotemp.InfoPicPath = null;
                        // The shortened ViewShare form from getSubString is shown when the name
                        // has one; otherwise the full name is shown. For the admin row the
                        // shortened form is taken from the composed name, so it keeps the "
                        // (Admin)" suffix.
                        if (getSubString(item.Key) == null)
                        {
                            AttendInfotemp.AttendListJoinerName = ComposedNametemp;
                        }
                        else
                        {
                            string sSubString = getSubString(ComposedNametemp);
                            AttendInfotemp.AttendListJoinerName = sSubString;
                        }
                        
                        AttendeeList.Items.Add(AttendInfotemp);
                        AdmIndex = index;
                        m_AdmNameInAttendeeList = ComposedNametemp;
                        
                    }
                    else
                    {
                        var AttendInfo = new AttendeeInfoForListBox();
                        AttendInfo.JoinerName = item.Key;
                        AttendInfo.InfoPicPath = null;
                        if (getSubString(item.Key) == null)
                        {
                            AttendInfo.AttendListJoinerName = item.Key;
                        }
                        else
                        {
                            string sSubString = getSubString(item.Key);
                            AttendInfo.AttendListJoinerName = sSubString;
                        }
                        
                        AttendeeList.Items.Add(AttendInfo);
                    }
                    index++;
                }

                // When joinerCountType is false, the count label adds the localized word: exactly
                // 1 gives "1 Joiner", and any other count, 0 included, uses the plural, such as "3
                // Joiners". When joinerCountType is true, only the number is shown.
                if (m_Server.Joiners.Count == 1)
                {
                    lbJoinerCount.Content = "1";
                    if (joinerCountType == false)
                        lbJoinerCount.Content += " " + sLANUAGE_CONTENT_JOINER;

                }
                else
                {
                    lbJoinerCount.Content = m_Server.Joiners.Count.ToString();

                    if (joinerCountType == false)
                        lbJoinerCount.Content += " " + sLANUAGE_CONTENT_JOINERCOUNT;

                }
                // AdmIndex stays -1 when no joiner matches the owner, and then the selection is
                // left unchanged.
                if (AdmIndex >= 0)
                {
                    AttendeeList.SelectedIndex = AdmIndex;
                }
            }
        }
        /// <summary>
        /// 去除ViewShare_Host_、ViewShare_ClientA_、ViewShare_ClientB_、ViewShare_ClientC_、ViewShare_ClientD_，將內容轉換成字串顯示，EX:ViewShare_Host_Name=H_Name
        /// </summary>
        /// <param name="str">ViewShare_Host_Name</param>
        /// <returns>H_Name</returns>
        public string getSubString(string str)
        {
            // Returns null for any name without "ViewShare", or with "ViewShare" but none of the
            // five known prefixes. str must not be null, because IndexOf would throw.
            string strRtn = null;
            string strCurrSubString;
            string strReturn = null;
            if (str.IndexOf("ViewShare") >= 0)
            {
                if (str.IndexOf("ViewShare_Host") >= 0)
                {
                    strCurrSubString = "ViewShare_Host_";
                    strReturn = "H_";
                }
                else if (str.IndexOf("ViewShare_ClientA_") >= 0)
                {
                    strCurrSubString = "ViewShare_ClientA_";
                    strReturn = "A_";
                }
                else if (str.IndexOf("ViewShare_ClientB_") >= 0)
                {
                    strCurrSubString = "ViewShare_ClientB_";
                    strReturn = "B_";
                }
                else if (str.IndexOf("ViewShare_ClientC") >= 0)
                {
                    strCurrSubString = "ViewShare_ClientC_";
                    strReturn = "C_";
                }
                else if (str.IndexOf("ViewShare_ClientD") >= 0)
                {
                    strCurrSubString = "ViewShare_ClientD_";
                    strReturn = "D_";
                }
                else
                {
                    return strRtn;
                }
                // Replaces the prefix with its letter code. For example, "ViewShare_ClientA_Bob"
                // drops the 18-character prefix, leaving "Bob", and returns "A_Bob".
                strRtn = strReturn + str.Substring(strCurrSubString.Length, str.Length - strCurrSubString.Length);
            }
            return strRtn;
        }
        /// <summary>
        /// Returns the panel to its idle look. A non-admin user in conference mode only gets the
        /// play button hidden, and every other reset is skipped.
        /// </summary>
        public void ResetUI()
        {
            #region [Get Lanuage]
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            #endregion

            imStop.IsEnabled = false;

            if (m_Server.CurrentControlMode == (int)DraveRia.Utility.eFeatureStatus.ConferenceMode && m_Server.isAdm == false)
            {
                this.imPlay.Visibility = Visibility.Collapsed;
                return;
            }

            // Admins in conference mode see the disable-conference and password-management items
            // instead of the enable item. Basic mode shows the reverse. Other modes leave these
            // three items as they were.
            if (m_Server.CurrentControlMode == (int)DraveRia.Utility.eFeatureStatus.ConferenceMode && m_Server.isAdm == true)
            {
                this.MenuDisableConfCtrl.Visibility = Visibility.Visible;
                this.MenuConfCtrl.Visibility = Visibility.Collapsed;
                this.MenuAdmPwdManagement.Visibility = Visibility.Visible;
            }
            else if (m_Server.CurrentControlMode == (int)DraveRia.Utility.eFeatureStatus.BasicMode)
            {
                this.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
                this.MenuConfCtrl.Visibility = Visibility.Visible;
                this.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
            }

            if (m_Server.CurrentControlMode == (int)DraveRia.Utility.eFeatureStatus.ConferenceMode)
            {
                this.imPlay.Visibility = Visibility.Visible;
            }

            // The play icon is loaded from the UI\Default\AdminPanel\Playback folder under the
            // application base directory, and its tooltip is localized through Functions.ini.
            System.Uri uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute);
            System.Windows.Media.ImageSource source = new BitmapImage(uriSource);
            this.imPlay.Source = source;
            this.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            this.imPlay.IsEnabled = true;

            if (isAllowAdvanceSetting == true)
            this.MenuAdvOptions.Visibility = Visibility.Visible;

            // Zoom, area and back-to-mirror items are always collapsed here. Mode menus are
            // collapsed, the PC2TV item is shown, and CheckMonitors runs last.
            this.MenuZoomIn.Visibility = Visibility.Collapsed;
            this.MirrorSpecificArea.Visibility = Visibility.Collapsed;
            this.BackToMirror.Visibility = Visibility.Collapsed;
            if (isAllowStreamModeSwitch)
            {
                this.MenuStreamMode.Visibility = Visibility.Collapsed;
                m_Setting.StreamingMode = 0; //make sure we are in streaming mode
            }
            MenuCurrentMode.Visibility = Visibility.Collapsed;
            this.MenuPC2TVMode.Visibility = Visibility.Visible;
            CheckMonitors();
        }
        /// <summary>
        /// Loads the feature flags that decide which menus and actions are available. Each integer
        /// key in the Functions section becomes true when it is nonzero. Missing keys use the
        /// default given here, which is 0 for all except WebConfiguration, which defaults to 1.
        /// </summary>
        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            else
            {
                GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                // An exception inside this block stops reading at that key. Flags already read
                // keep their new values, the rest keep their previous ones, and the file is still
                // disposed afterwards.
                try
                {
                    isAllowSetResolution = System.Convert.ToBoolean(ini.GetIntValue("Functions", "Resolution", 0));
                    isWebPageSetup = System.Convert.ToBoolean(ini.GetIntValue("Functions", "WebPage", 0));
                    isDefaultWebPage = System.Convert.ToBoolean(ini.GetIntValue("Functions", "DefaultWebPage", 0));
                    isAllowAdvanceSetting = System.Convert.ToBoolean(ini.GetIntValue("Functions", "Advance", 0));
                    isAllowExtendMode = System.Convert.ToBoolean(ini.GetIntValue("Functions", "ExtendMode", 0));
                    // Extend mode is turned off whenever the mirror reports no virtual display,
                    // whatever the ini says.
                    if (m_ScreenMirror.hasVirtualDisplay == false)
                    {
                        isAllowExtendMode = false;
                    }
                    isAllowMirrorExtend = System.Convert.ToBoolean(ini.GetIntValue("Functions", "MirrorExtend", 0));
                    isAllowAutoSave = System.Convert.ToBoolean(ini.GetIntValue("Functions", "AutoSave", 0));
                    isAllowZoomIn = System.Convert.ToBoolean(ini.GetIntValue("Functions", "ZoomIn", 0));
                    isAllowStreamModeSwitch = System.Convert.ToBoolean(ini.GetIntValue("Functions", "StreamModeSwitch", 0));
                    isAllowAutoAdj = System.Convert.ToBoolean(ini.GetIntValue("Functions", "AutoAdj", 0));
                    isAllowAspectRatio = System.Convert.ToBoolean(ini.GetIntValue("Functions", "AspectRatio", 0));
                    isAllowWebConfig = System.Convert.ToBoolean(ini.GetIntValue("Functions", "WebConfiguration", 1));
                    isAllowUSBBackChannel = System.Convert.ToBoolean(ini.GetIntValue("Functions", "USBBackChannel", 0));
                    isAllowRemoteCursor = System.Convert.ToBoolean(ini.GetIntValue("Functions", "RemoteCursor", 0));
                    isAllowConfCtrl = System.Convert.ToBoolean(ini.GetIntValue("Functions","ConferenceControl",0));
                    // The scheme value 2 is mapped to 1; other values are kept as read.
                    AdminPreviewRefreshScheme = ini.GetIntValue("Functions", "AdminPreviewRefreshScheme", 0);
                    if (AdminPreviewRefreshScheme == 2)
                    { AdminPreviewRefreshScheme = 1;}//2 is no exist
                    isAllowMenuCheckUpdate = System.Convert.ToBoolean(ini.GetIntValue("Functions", "MenuCheckUpdate", 0));
                    isAllowAirView = System.Convert.ToBoolean(ini.GetIntValue("Functions", "AirView", 0));
                    isAllowAutoLoginAdmin = System.Convert.ToBoolean(ini.GetIntValue("Functions", "AutoLoginAdmin", 0));
                }
                catch
                {
                }
                ini.Dispose();
            }
        }
        /// <summary>
        /// 取得電視比例
        /// </summary>
        public int GetTxAspectRatio()
        {
            // Classifies the mirrored screen by integer arithmetic on width and height. The main
            // display is used when mirroring it, or when only one screen exists; otherwise
            // Screen.AllScreens[1] is used. The measured size is also stored in m_iScreenWidth and
            // m_iScreenHeight.
            int iTxRatio = 0;
            if (m_Setting.MirrorMode == 0 && m_Setting.MirrorDisplay == 0)
            {
                m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
            }
            else
            {

                Screen[] s_crr = Screen.AllScreens;
                if (s_crr.Length == 1)
                {
                    m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
                }

                else if (s_crr.Length > 1)
                {
                    m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
                    m_iScreenWidth = s_crr[1].Bounds.Width;
                    m_iScreenHeight = s_crr[1].Bounds.Height;
                }
            }
            // Division truncates, so only exact fits match. 1024x768 gives 256*3 = 768, which is
            // 4:3. 1280x800 fails 4:3 (960) but gives 80*10 = 800, which is 16:10. 1920x1080
            // (1440, 1200) and 1366x768 (1023, 850) fall through to 16:9.
            if (((m_iScreenWidth / 4) * 3) == m_iScreenHeight)
            {
                iTxRatio = (int)DraveRia.Utility.eAspectRaito.AspectRatio_04_03_LetterBox;
            }
            else if (((m_iScreenWidth / 16) * 10) == m_iScreenHeight)
            {
                iTxRatio = (int)DraveRia.Utility.eAspectRaito.AspectRatio_16_10_LetterBox;
            }
            else
            {
                iTxRatio = (int)DraveRia.Utility.eAspectRaito.AspectRatio_16_09_LetterBox;
            }
            return iTxRatio;
        }
    }
}
