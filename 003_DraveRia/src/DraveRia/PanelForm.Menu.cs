/*
 * Handles the panel window's menu items, image buttons and keyboard commands. Each handler changes
 * some mix of four things: the shared m_Setting object, commands sent through m_CommandAssistant
 * to m_Server.PlaybackController, notifications posted to the default notification manager, and
 * the state of m_ScreenMirror. Setter helpers send a command with no reply handler and only log a
 * nonzero result. Getter helpers pass a PBCReturnHandler, so their results arrive later in
 * OnReturnGetRes, OnInitRatio or OnReturnGetPlayerAttributes. Image buttons swap PNG files under
 * the application's UI\Default folder for their normal, hover (_O), pressed (_P) and selected (_D)
 * looks. Volume_num and isMute hold the local audio state that the slider, the volume buttons and
 * the mute icon keep in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;

using TalviVel;
using NSSModel;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for PannelForm.xaml
    /// some GUI(Hot Key & Button)
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Only clears the stored flag; unlike the auto-adjust handlers, it posts no notification
        /// and sends no command to the player.
        /// </summary>
        private void AutoSaveOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = false;
        }

        private void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
        {
            // Stores the flag and then broadcasts it under "PM_Desktop_Auto_Adjust" with the key
            // "VALUE", so listeners of that notification learn the new state; the Off handler and
            // MenuAutoAdj post the same notification.
            m_Setting.AutoAdj = true;

            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, Object> userInfo = new Dictionary<string, Object>();
            // The posted value is read back from m_Setting after the assignment, so it always
            // matches what the setting now holds.
            userInfo.Add("VALUE", m_Setting.AutoAdj);
            notificationManager.PostNotification("PM_Desktop_Auto_Adjust", userInfo);
        }

        private void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoAdj = false;

            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, Object> userInfo = new Dictionary<string, Object>();
            userInfo.Add("VALUE", m_Setting.AutoAdj);
            notificationManager.PostNotification("PM_Desktop_Auto_Adjust", userInfo);
        }

        /// <summary>
        /// Switches to automatic aspect ratio: it takes the ratio code that GetTxAspectRatio
        /// reports, stores it if it differs from the current one, and pushes it to the player.
        /// </summary>
        private void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoRatio = true;
            int preferRatio = GetTxAspectRatio();
            if (preferRatio != m_Setting.AspectRatio)
            {
                m_Setting.AspectRatio = preferRatio;
            }

            // The ratio is sent whenever FeatureStatus is 2, even when it did not change; the
            // manual ratio handlers below send only on a change.
            if (m_Server.FeatureStatus == 2)
            {
                // The handler runs on the UI thread, so the window stops responding for these two
                // seconds before the command goes out.
                Thread.Sleep(2000);
                setAspectRatio(m_Setting.AspectRatio);
            }
        }

        //============================
        // Audio Setting Event
        //============================
        private void VolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Applied only on mouse release, not while dragging; the cast truncates, so a slider
            // value of 12.7 becomes volume 12.
            double sliderValue = VolumeSlider.Value;
            Console.WriteLine("Slider value = {0}", sliderValue);
            Volume_num = (int)sliderValue;
            setAudioVolume(Volume_num);

            // Moving the slider while muted also unmutes the player and restores the Volume icon
            // and the "Mute" tooltip.
            if (isMute)
            {
                setAudioMute(0);
                Uri u2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
                ImageSource a = new BitmapImage(u2);
                imMute.Source = a;
            }
            else
            {
                // When not muted, a slider value of exactly 1 only flips the icon, tooltip and
                // isMute; no mute command is sent, and the player just receives volume 1. This
                // matches imMute, which parks the slider at 1 when muting.
                if (Volume_num == 1)
                {
                    Uri u2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                    isMute = true;
                    imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
                    ImageSource a = new BitmapImage(u2);
                    imMute.Source = a;
                }
            }
        }

        private void imVolumeDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The pressed image stays until the pointer leaves, when the MouseLeave handler
            // restores the normal one.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown_P.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVolumeDown.Source = i1;
            // Lower bound: the volume only steps down while the result stays above 0, so it never
            // drops below 1. For example, 2 becomes 1, and a further click leaves it at 1 and
            // sends nothing.
            if (Volume_num - 1 > 0)
            {
                Volume_num = Volume_num - 1;
                setAudioVolume(Volume_num);
            }
            Console.WriteLine("Volume = {0}", Volume_num);
        }

        private void imVolumeDown_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the normal image, undoing both the hover and the pressed look.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVolumeDown.Source = i1;
        }

        private void imVolumeDown_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover image, shown until the pointer leaves or the button is pressed.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown_O.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVolumeDown.Source = i1;
        }

        private void imVolumeUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp_P.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVolumeUp.Source = i1;
            // Upper bound: the volume only steps up while the result stays below 31, so 29 becomes
            // 30 and a click at 30 changes nothing.
            if (Volume_num + 1 < 31)
            {
                Volume_num = Volume_num + 1;
                setAudioVolume(Volume_num);
            }
            Console.WriteLine("Volume = {0}", Volume_num);
        }

        private void imVolumeUp_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVolumeUp.Source = i1;
        }

        private void imVolumeUp_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp_O.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVolumeUp.Source = i1;
        }

        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles mute. Unmuting sends 0 and moves the slider back to Volume_num, so the last
            // level reappears. Muting sends 1 and drops the slider to 1 while keeping Volume_num,
            // so the stored level survives the mute.
            if (isMute)
            {
                setAudioMute(0);
                Uri u2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
                VolumeSlider.Value = Volume_num;
                ImageSource a = new BitmapImage(u2);
                imMute.Source = a;
            }
            else
            {
                setAudioMute(1);
                Uri u2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                isMute = true;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
                VolumeSlider.Value = 1;
                ImageSource a = new BitmapImage(u2);
                imMute.Source = a;
            }

        }

        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            // On leave, the icon is chosen by the current state, Mute.png when muted and
            // Volume.png otherwise, so it still reflects a click made while hovering.
            if (isMute)
            {
                Uri u3 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                ImageSource i3 = new BitmapImage(u3);
                imMute.Source = i3;
            }
            else
            {
                Uri u2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute);
                ImageSource a = new BitmapImage(u2);
                imMute.Source = a;
            }
        }

        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover variant also follows the mute state, using Mute_O or Volume_O.
            if (isMute)
            {
                Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_O.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(u1);
                imMute.Source = i1;
            }
            else
            {
                Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume_O.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(u1);
                imMute.Source = i1;
            }
        }

        private void setAudioMute(int rMute)
        {
                        //0: unmute 1: mute
            String commandName = "SetAudioMute";
            // The flag travels under the "Index" key. The command is sent without waiting for a
            // reply, and a nonzero return from IssueTo is only written to the console.
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            cmdParameters["Index"] = rMute;
            int err = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandName, cmdParameters, 0);
            if (err != 0)
            {
                Console.WriteLine("set audio mute failed!!!");
            }
        }

        private void getAudioMute(int rMute)
        {
            //0: unmute 1: mute
            String commandName = "GetAudioMute";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // Requests the mute state with an empty parameter set; the answer is delivered to
            // OnReturnGetRes rather than returned here.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnReturnGetRes),
                    0);
            if (err != 0)
            {
                Console.WriteLine("get audio mute failed!!!");
            }
        }
        
        private void getAudioVolume(int rVolume)
        {
            String commandName = "GetAudioVolume";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // Same pattern as getAudioMute: an empty request whose reply goes to OnReturnGetRes.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnReturnGetRes),
                    0);
            if (err != 0)
            {
                Console.WriteLine("get audio volume failed!!!");
            }
        }

        private void setAudioVolume(int rVolume)
        {                        
            String commandName = "SetAudioVolume";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // The button handlers only step within 1 to 30, while the slider handler passes its
            // truncated value unchanged.
            cmdParameters["Index"] = rVolume;
            int err = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandName, cmdParameters, 0);
            if (err != 0)
            {
                Console.WriteLine("set audio volume failed!!!");
            }
        }
        //============================
        // Mirror Option Event
        //============================
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Without Functions.ini in the UI folder the click does nothing at all: no warning, no
            // attach and no setting change.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            GetIniFile rGetIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // The ini's PanelForm section supplies the language key for GetLanuageString, falling
            // back to the given key name; the last argument is the English text.
            String title = GuiService.GetDefaultGuiService().GetLanuageString(rGetIni.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            String message = GuiService.GetDefaultGuiService().GetLanuageString(rGetIni.GetStrValue("PanelForm", "MESSAGEBOX_USB_BACK_CHANNEL_WARNING", "USB_BACK_CHANNEL_WARNING"), "PanelForm", "USB back channel control is not available in extend mode");
            // The ini reader is disposed before the modal box opens, so the file is not held while
            // the user decides.
            rGetIni.Dispose();
            // Only Yes goes on to attach the virtual display.
            if (System.Windows.MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // Reached only after Yes. If the controller is null, nothing further happens and the
            // mode stays unchanged.
            ExtendedDisplayControllerManaged controller = (ExtendedDisplayControllerManaged)ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (controller != null)
            {
                bool attachSuccess = controller.AttachExtendedDisplay();
                // On a failed attach an error box appears and every setting stays as it was.
                if (!attachSuccess)
                {
                    System.Windows.MessageBox.Show("Create virtual display failed", "Error");
                    return;
                }

                // Records the attached device and target ID, then marks mirror mode 1 and turns
                // off the USB back channel and the remote cursor, as the warning told the user.
                AppSetting.SaveAttachedDisplay(controller.AttachedDeviceName, controller.AttachedTargetID);
                m_Setting.MirrorMode = 1;
                m_Setting.m_bUSBBackChannelEnable = false;
                m_Setting.m_bRemoteCursorEnable = false;

                // The screen mirror is switched to extended mode and pointed at the display that
                // was just attached.
                m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                m_ScreenMirror.ExtendedDisplayName = controller.AttachedDeviceName;
            }
        }

        private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Any attached extended display is detached, and the saved attachment is cleared to an
            // empty name and ID 0 before mirroring resumes. This also runs when nothing was
            // attached.
            ExtendedDisplayControllerManaged controller = (ExtendedDisplayControllerManaged)ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (controller != null)
            {
                controller.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", (uint)0);
            }

            // MirrorDisplay 0 pairs with kSM_MainDisplay; MirrorSpecificArea reads this value to
            // place its selection form.
            m_Setting.MirrorMode = 0;
            m_Setting.MirrorDisplay = 0;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
        }

        private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Same detach and clearing as for the main display, so leaving extended mode works
            // from either mirror item.
            ExtendedDisplayControllerManaged controller = (ExtendedDisplayControllerManaged)ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (controller != null)
            {
                controller.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", (uint)0);
            }

            m_Setting.MirrorMode = 0;
            // MirrorDisplay 1 pairs with kSM_SecondDisplay, so area selection opens on the second
            // screen.
            m_Setting.MirrorDisplay = 1;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
        }

        private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Repeated clicks while area mirroring is active are ignored.
            if (!m_ScreenMirror.isMirrorArea)
            {
                // Area mirroring is started before the selection form is built, and the form is
                // handed the same m_ScreenMirror together with a reference back to this panel.
                m_ScreenMirror.StartMirrorArea();
                BackToMirror.Visibility = Visibility.Visible;
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Red);

                DesktopAreaSelectionForm = new Form1(m_ScreenMirror);
                DesktopAreaSelectionForm.InstanceRef = this;
                // Manual start position lets the Location set below take effect before the form is
                // maximized on that screen.
                DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

                // MirrorDisplay 0, or a single screen, places the selection form at the origin. Any
                // other value uses the second entry of Screen.AllScreens.
                if (m_Setting.MirrorDisplay == 0)
                {
                    DesktopAreaSelectionForm.Location = new System.Drawing.Point(0, 0);
                }
                else
                {
                    System.Windows.Forms.Screen[] screenArr = System.Windows.Forms.Screen.AllScreens;
                    DesktopAreaSelectionForm.Location = screenArr.Length > 1 ? screenArr[1].Bounds.Location : new System.Drawing.Point(0, 0);
                }
                DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;

                // The panel hides itself while the maximized selection form covers the chosen
                // screen.
                Hide();
                DesktopAreaSelectionForm.Show();

                // The stream-mode menu items are collapsed during area mirroring. scEscZoomIn
                // shows MenuStreamMode again, but the video and presentation items stay collapsed.
                if (isAllowStreamModeSwitch)
                {
                    MenuStreamMode.Visibility = Visibility.Collapsed;
                    MenuVideoMode.Visibility = Visibility.Collapsed;
                    MenuPresentationMode.Visibility = Visibility.Collapsed;
                }
            }           
        }

        private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Acts only while area mirroring is running: it stops it, hides this item and resets
            // the colours that were changed when the selection started.
            if (m_ScreenMirror.isMirrorArea)
            {
                m_ScreenMirror.StopMirrorArea();
                BackToMirror.Visibility = Visibility.Collapsed;
                BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
            } 
        }

        /// <summary>
        /// Keyboard counterpart of BackToMirror that does the same stop and reset, and also shows
        /// MenuStreamMode again when stream-mode switching is allowed.
        /// </summary>
        private void scEscZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_ScreenMirror.isMirrorArea)
            {
                m_ScreenMirror.StopMirrorArea();
                BackToMirror.Visibility = Visibility.Collapsed;
                BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);

                if (isAllowStreamModeSwitch)
                {
                    MenuStreamMode.Visibility = Visibility.Visible;
                }
            }
        }
        private void MenuAutoAdj_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Flips auto-adjust and posts the same "PM_Desktop_Auto_Adjust" notification as the
            // explicit On and Off handlers.
            if (m_Setting.AutoAdj)
            {
                m_Setting.AutoAdj = false;
            }
            else
            {
                m_Setting.AutoAdj = true;
            }

            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, Object> userInfo = new Dictionary<string, Object>();
            userInfo.Add("VALUE", m_Setting.AutoAdj);
            notificationManager.PostNotification("PM_Desktop_Auto_Adjust", userInfo);
        }

        //============================
        // Output Resolution Event
        //============================
        private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Each resolution item passes its own fixed code to setResolution, one code per item,
            // running from 0x01 here to 0x0F for 1366x768.
            setResolution(0x01);
        }

        private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x02);
        }

        private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x03);
        }

        private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x04);
        }

        private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x05);
        }

        private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x06);
        }

        private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x07);
        }

        private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x08);
        }

        private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x09);
        }

        private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x0A);
        }

        private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x0B);
        }

        private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x0C);
        }

        private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x0D);
        }

        private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x0E);
        }

        private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(0x0F);
        }

        //============================
        // Aspect Ratio Event
        //============================
        private void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
        {
            // Manual ratio codes used by these handlers: 1 for 4:3 pan, 2 for 4:3 letterbox, 3 for
            // 16:10 and 4 for 16:9. AutoRatio is always cleared, but a command is sent only when
            // the stored code actually changes and FeatureStatus is 2.
            m_Setting.AutoRatio = false;
            // Clicking the ratio that is already stored, for example 2 while it is 2, only turns
            // off AutoRatio; nothing is sent to the player.
            if (m_Setting.AspectRatio != 2)
            {
                m_Setting.AspectRatio = 2;
                if (m_Server.FeatureStatus == 2)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(2);
                }
            }
        }

        private void Menu16_10_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the letterbox handler, with code 3.
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != 3)
            {
                m_Setting.AspectRatio = 3;
                if (m_Server.FeatureStatus == 2)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(3);
                }
            }
        }

        private void Menu16_9_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern with code 4.
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != 4)
            {
                m_Setting.AspectRatio = 4;
                if (m_Server.FeatureStatus == 2)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(4);
                }
            }
        }

        private void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern with code 1.
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio != 1)
            {
                m_Setting.AspectRatio = 1;
                if (m_Server.FeatureStatus == 2)
                {
                    Thread.Sleep(2000);
                    setAspectRatio(1);
                }
            }
        }

        private void scShowFPS(object sender, ExecutedRoutedEventArgs e)
        {
            // send command to player for calculation statistics 
            
            if (m_bCalStat)
            {
                m_bCalStat = false;
            }
            else
            {
                m_bCalStat = true;
            }
            String commandName = "PMS_Command_Cal_Statistics";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            cmdParameters["Cal_Statistics"] = m_bCalStat;
            int err = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandName, cmdParameters, 0);
            if (err != 0)
            {
                Console.WriteLine("set audio volume failed!!!");
            }
        }

        private void scShowVersion(object sender, ExecutedRoutedEventArgs e)
        {
            // The entry assembly must carry ExtraVersionInformationAttribute; the first one found
            // supplies the text that is shown.
            Type type = Assembly.GetEntryAssembly().EntryPoint.ReflectedType;
            object[] attributes = type.Module.Assembly.GetCustomAttributes(typeof(ExtraVersionInformationAttribute), false);
            String a = ((ExtraVersionInformationAttribute)attributes[0]).ExtraVersionInformation;
            // The version is read before this check, but nothing is displayed when Functions.ini
            // is missing.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            GetIniFile rGetIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            String b = GuiService.GetDefaultGuiService().GetLanuageString(rGetIni.GetStrValue("PanelForm", "INTERNAL_VERSION", "INTERNAL_VERSION"), "PanelForm", "Internal Version");
            rGetIni.Dispose();
            // The version string is the message and the localized label is the title of the box.
            System.Windows.MessageBox.Show(a, b);
        }

        private void scChangeMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Does nothing until a screen mirror exists, because ChangeStreamMode needs it.
            if (m_ScreenMirror == null)
            {
                return;
            }

            // Presentation switches to video; any other stored mode switches to presentation. The
            // server is asked first and the setting is updated afterwards.
            if (m_Setting.StreamingMode == (int)AppSetting.StreamMode.kPresentationMode)
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kAttrSet_StreamType_Video);
                m_Setting.StreamingMode = (int)AppSetting.StreamMode.kVideoMode;
            }
            else
            {
                m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kAttrSet_StreamType_Display);
                m_Setting.StreamingMode = (int)AppSetting.StreamMode.kPresentationMode;
            }
        }

        private void imPresentationMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks presentation as selected (_D image) and resets the video button. Only
            // m_Setting changes here; the stream itself is switched by the menu and keyboard
            // handlers that call ChangeStreamMode.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode_D.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imPresentationMode.Source = i1;
            u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode.png", UriKind.Absolute);
            i1 = new BitmapImage(u1);
            imVideoMode.Source = i1;
            m_Setting.StreamingMode = (int)AppSetting.StreamMode.kPresentationMode;
        }

        private void imPresentationMode_MouseLeave(object sender, MouseEventArgs e)
        {
            // On leave, the selected image stays if presentation is the current mode; otherwise
            // the normal image returns.
            if (m_Setting.StreamingMode == (int)AppSetting.StreamMode.kPresentationMode)
            {
                Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode_D.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(u1);
                imPresentationMode.Source = i1;
            }
            else
            {
                Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(u1);
                imPresentationMode.Source = i1;
            }
        }

        private void imPresentationMode_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover uses the same _D image as the selected state.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode_D.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imPresentationMode.Source = i1;
        }

        private void imVideoMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mirror of the presentation button: marks video as selected, resets the presentation
            // image and records the mode in m_Setting.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode_D.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVideoMode.Source = i1;
            u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\PresentationMode.png", UriKind.Absolute);
            i1 = new BitmapImage(u1);
            imPresentationMode.Source = i1;
            m_Setting.StreamingMode = (int)AppSetting.StreamMode.kVideoMode;
        }

        private void imVideoMode_MouseLeave(object sender, MouseEventArgs e)
        {
            // Keeps the selected image when video is the current mode.
            if (m_Setting.StreamingMode == (int)AppSetting.StreamMode.kVideoMode)
            {
                Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode_D.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(u1);
                imVideoMode.Source = i1;
            }
            else
            {
                Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(u1);
                imVideoMode.Source = i1;
            }
        }

        private void imVideoMode_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover again uses the selected _D image.
            Uri u1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\VideoMode_D.png", UriKind.Absolute);
            ImageSource i1 = new BitmapImage(u1);
            imVideoMode.Source = i1;
        }

        private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Choosing the current mode returns at once, so ChangeStreamMode is not repeated.
            if (m_Setting.StreamingMode == (int)AppSetting.StreamMode.kPresentationMode)
            {
                return;
            }
            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kAttrSet_StreamType_Display);
            m_Setting.StreamingMode = (int)AppSetting.StreamMode.kPresentationMode;
            
            // The zoom items come back only outside extended mode (MirrorMode 1) and only when
            // zoom is allowed, with their colours reset to black.
            if(m_Setting.MirrorMode != 1 && isAllowZoomIn)
            {
                MenuZoomIn.Visibility = Visibility.Visible;
                MirrorSpecificArea.Visibility = Visibility.Visible;
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Same guard against re-selecting the current mode.
            if (m_Setting.StreamingMode == (int)AppSetting.StreamMode.kVideoMode)
            {
                return;
            }
            m_Server.ChangeStreamMode(m_ScreenMirror, PMStream_AttributeSet.kAttrSet_StreamType_Video);
            m_Setting.StreamingMode = (int)AppSetting.StreamMode.kVideoMode;
            // Video mode hides MenuZoomIn; MirrorSpecificArea keeps its visibility.
            MenuZoomIn.Visibility = Visibility.Collapsed;
        }

        private void checkIPAddress(int rRes)
        {
            String commandName = "CheckIPAddress";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // The value goes under "Index" and is sent without a reply handler; a failure is only
            // logged.
            cmdParameters["Index"] = rRes;
            int err = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandName, cmdParameters, 0);
            if (err != 0)
            {
                Console.WriteLine("CheckIPAddress failed!!!");
            }
        }

        private void getOutputType(int rRes)
        {
            String commandName = "GetOutputType";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // The reply goes to OnReturnGetRes, which several getters in this class share, so that
            // handler receives answers to different commands.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnReturnGetRes),
                    0);
            if (err != 0)
            {
                Console.WriteLine("GetOutputType failed!!!");
            }
        }

        private void getResolution()
        {
            String commandName = "GetResolution";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // The current resolution also arrives through the shared OnReturnGetRes handler.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnReturnGetRes),
                    0);
            if (err != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
            }
        }

        private void initRatio()
        {
            String commandName = "GetResolution";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // Sends the same GetResolution command as getResolution; only the reply handler
            // differs, OnInitRatio instead of OnReturnGetRes.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnInitRatio),
                    0);
            if (err != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
            }
        }

        private void setAspectRatio(int rRatio)
        {
            String commandName = "SetAspectRatio";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // The code goes under "Index". Callers pass 1 to 4 from the ratio items or the stored
            // value chosen by AutoRatio_Click.
            cmdParameters["Index"] = rRatio;
            int err = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandName, cmdParameters, 0);
            if (err != 0)
            {
                Console.WriteLine("SetAspectRatio failed!!!");
            }
        }

        private void getRadioBand(int rBand)
        {
            String commandName = "GetRadioBand";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // Another empty request whose answer arrives in OnReturnGetRes.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnReturnGetRes),
                    0);
            if (err != 0)
            {
                Console.WriteLine("GetRadioBand failed!!!");
            }
        }

        private void getPlayerAttributes()
        {
            String commandName = "GetPlayerAttributes";
            Dictionary<string, Object> cmdParameters = new Dictionary<string, object>();
            // The only getter here with its own reply handler, OnReturnGetPlayerAttributes.
            int err = m_CommandAssistant.IssueTo(
                    m_Server.PlaybackController,
                    commandName,
                    cmdParameters,
                    new PBCReturnHandler(OnReturnGetPlayerAttributes),
                    0);
            if (err != 0)
            {
                Console.WriteLine("GetPlayerAttributes failed!!!");
            }
        }
    }
}
