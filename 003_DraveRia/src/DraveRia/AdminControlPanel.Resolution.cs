/*
 * Turns the playback controller's replies into admin-panel state and highlights, and sends
 * resolution changes back to it. getOutputType and getResolution each send a command with an empty
 * argument dictionary and name OnReturnGetRes as the reply handler. OnReturnGetRes walks the
 * reply's key/value pairs. It updates shared fields such as m_Setting, isMute and Volume_num
 * directly, and runs every visual change through Dispatcher.Invoke so that WPF elements are
 * touched on the dispatcher's thread. setResolution sends the chosen index with no reply handler,
 * then posts a desktop notification carrying the same index. The remaining members are small
 * helpers for restoring the extend-mode flag, closing the panel and reading the attendee list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Management;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using IxroVo;
using NSSModel;


namespace DraveRia
{
    public partial class AdminControlPanel
    {
        /// <summary>
        /// Reply handler for the GetOutputType and GetResolution commands. It applies each reply
        /// key on its own, so a reply can carry any mix of Type, Mute, Volume, RadioBand and Res,
        /// and unknown keys are only logged. Each Dispatcher.Invoke call blocks this thread until
        /// the dispatcher has run the action at ApplicationIdle priority, which is below input and
        /// rendering. Field writes made outside those calls take effect at once on the calling
        /// thread.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, Object> InData,
                              Dictionary<string, Object> OutData)
        {
            // Every pair is echoed to the console before it is interpreted, with a blank line
            // separating one reply from the next.
            Console.WriteLine();
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", kvp.Key, kvp.Value);

                if (kvp.Key == "Type")
                {
                    // The cast unboxes, so it throws InvalidCastException unless the boxed value
                    // is exactly an int. The same holds for the Mute, RadioBand and Res casts
                    // below; only Volume goes through Convert. A reported Type of 0 stores
                    // ResolutionType 1, and any other value stores 0.
                    if ((int)(kvp.Value) == 0)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            m_Setting.ResolutionType = 1;
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            m_Setting.ResolutionType = 0;
                        }));
                    }
                }
                else if (kvp.Key == "Mute")
                {
                    if ((int)(kvp.Value) == 0)
                    {
                        // isMute is set immediately rather than inside the dispatcher action, so a
                        // Volume entry handled later in this same loop already sees the new mute
                        // state.
                        isMute = false;
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            // The icon path is built from the application base directory. If
                            // Volume.png is missing there, the BitmapImage fails when WPF tries to
                            // load it.
                            var temp_speakers = new
                            System.Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png",
                            UriKind.Absolute);
                            ImageSource icon = new BitmapImage(temp_speakers);
                            imMute.Source = icon;
                            // The unmuted state shows the speaker icon, and its tooltip offers the
                            // opposite action, muting.
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                        }));
                    }
                    else
                    {
                        isMute = true;
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            var temp_speakers = new
                            System.Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png",
                            UriKind.Absolute);
                            ImageSource icon = new BitmapImage(temp_speakers);
                            imMute.Source = icon;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                        }));
                    }
                }
                else if (kvp.Key == "Volume")
                {
                    // Convert.ToInt32 accepts any convertible numeric or string value, unlike the
                    // unboxing casts used elsewhere. Volume_num is stored even while muted, so it
                    // keeps the last reported level.
                    Volume_num = Convert.ToInt32(kvp.Value);
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                            // isMute is read when the action runs, not when it is queued. While
                            // muted, the slider keeps its current position instead of jumping to
                            // the reported level.
                            if (!isMute)
                            {
                                VolumeSlider.Value = Volume_num;
                            }
                    }));
                }
                else if (kvp.Key == "RadioBand")
                {
                    // Band code 2 maps to "2.4 GHz" and 5 maps to "5 GHz". Any other code, for
                    // example 0, takes the localized Functions.ini path below.
                    if ((int)(kvp.Value) == 2)
                    {
                        m_Setting.m_RadioBand = "2.4 GHz";
                    }
                    else if ((int)(kvp.Value) == 5)
                    {
                        m_Setting.m_RadioBand = "5 GHz";
                    }
                    else
                    {
                        // When Functions.ini is absent only this key is skipped; any keys still to
                        // come in InData, such as Res, are still applied.
                        if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
                            continue;

                        // The ini file is opened only for the fallback case and is released right
                        // after the one lookup.
                        TalviVel.GetIniFile iniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

                        // The text stored is what GetLanuageString returns for the key read from
                        // the AdminControlPanel section of Functions.ini. The raw band code is
                        // never stored in this case.
                        m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(
                            iniFile.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"),
                            "AdminControlPanel", "Station Mode");

                        iniFile.Dispose();
                    }
                }
                else if (kvp.Key == "Res")
                {
                    // All resolution and aspect-ratio menu items are first reset to black and the
                    // context menu is opened. The highlights below then paint at most one
                    // resolution item red, and this reset must run first for that to hold. Each
                    // later highlight is its own Invoke, queued after this one.
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        r_NTSC.Foreground = new SolidColorBrush(Colors.Black);
                        r_PAL.Foreground = new SolidColorBrush(Colors.Black);
                        r_480P.Foreground = new SolidColorBrush(Colors.Black);
                        r_576P.Foreground = new SolidColorBrush(Colors.Black);
                        r_720P_50.Foreground = new SolidColorBrush(Colors.Black);
                        r_720P_60.Foreground = new SolidColorBrush(Colors.Black);
                        r_1080i_50.Foreground = new SolidColorBrush(Colors.Black);
                        r_1080i_60.Foreground = new SolidColorBrush(Colors.Black);
                        r_1080P_50.Foreground = new SolidColorBrush(Colors.Black);
                        r_1080P_60.Foreground = new SolidColorBrush(Colors.Black);
                        r_800X600.Foreground = new SolidColorBrush(Colors.Black);
                        r_1024X768.Foreground = new SolidColorBrush(Colors.Black);
                        r_1280X800.Foreground = new SolidColorBrush(Colors.Black);
                        r_1280X1024.Foreground = new SolidColorBrush(Colors.Black);
                        r_1366X768.Foreground = new SolidColorBrush(Colors.Black);
                        AutoRatio.Foreground = new SolidColorBrush(Colors.Black);
                        Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Black);
                        Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Black);
                        Menu16_10.Foreground = new SolidColorBrush(Colors.Black);
                        Menu16_9.Foreground = new SolidColorBrush(Colors.Black);
                        LeftClickMenu.IsOpen = true;
                    }));
                    // Codes 1 to 15 each select one menu item; for example, Res 9 paints
                    // r_1080P_50 red. Any other code matches no case, so every resolution item
                    // stays black while the aspect-ratio highlights still apply.
                    switch ((int)kvp.Value)
                    {
                        case 1: // RES_TYPE_NTSC
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 2: // RES_TYPE_PAL
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 3: // RES_TYPE_480P
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_480P.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 4: // RES_TYPE_576P
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_576P.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 5: // RES_TYPE_720P50HZ
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 6: // RES_TYPE_720P60HZ
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 7: // RES_TYPE_1080I50HZ
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 8: // RES_TYPE_1080I60HZ
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 9: // RES_TYPE_1080P50HZ
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 10: // RES_TYPE_1080P60HZ
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 11: // RES_TYPE_DVO_800X600
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 12: // RES_TYPE_DVO_1024X768
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 13: // RES_TYPE_DVO_1280X800
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 14: // RES_TYPE_DVO_1280X1024
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                        case 15: // RES_TYPE_DVO_1366X768
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                            }));
                            break;
                    }
                    // The auto-ratio and aspect-ratio highlights come from m_Setting as it stands
                    // when the reply arrives, not from the reply itself.
                    if (m_Setting.AutoRatio == true)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
                        }));
                    }
                    // AspectRatio 2 highlights 4:3 letterbox and 3 highlights 16:10. Every other
                    // value, including 0 and 1, falls through to 16:9.
                    if (m_Setting.AspectRatio == 2)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                        }));
                    }
                    else if (m_Setting.AspectRatio == 3)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                        }));
                    }
                }
            }
        }

        private void getOutputType(int rRes)
        {
            // The reply is delivered through OnReturnGetRes; the rRes argument is not sent.
            string strCmdName = "GetOutputType";
            Dictionary <string, Object> InData = new Dictionary<string, Object>();
            int issueReturn = m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                                         strCmdName, InData,
                                                         this.OnReturnGetRes, 0, false);
            // A nonzero IssueTo result is only logged. No retry is made, and the panel keeps
            // whatever it last showed.
            if (issueReturn != 0)
            {
                Console.WriteLine("GetOutputType failed!!!");
            }
        }

        /// <summary>
        /// Same request pattern as getOutputType, with a different command name. Both replies share
        /// one handler, so whichever keys come back decide what is updated.
        /// </summary>
        private void getResolution(int rRes)
        {
            string strCmdName = "GetResolution";
            Dictionary <string, Object> InData = new Dictionary<string, Object>();
            int issueReturn = m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                                         strCmdName, InData,
                                                         this.OnReturnGetRes, 0, false);
            if (issueReturn != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
            }
        }

        /// <summary>
        /// rRes uses the same numbering as the Res codes in OnReturnGetRes, for example 9 for 1080p
        /// 50 Hz. The panel is not refreshed from here, because no reply handler is passed.
        /// </summary>
        private void setResolution(int rRes)
        {
            string strCmdName = "SetResolution";
            Dictionary <string, Object> InData = new Dictionary<string, Object>();
            Int32 targetIndex = rRes;
            InData["Index"] = targetIndex;
            int issueReturn = m_CommandAssistant.IssueTo(m_Server.PlaybackController,
                                                         strCmdName, InData);
            if (issueReturn != 0)
            {
                Console.WriteLine("SetResolution failed!!!");
            }
            // The notification is posted whether or not SetResolution was issued successfully.
            SendRTD1185Res(rRes);
        }

        /// <summary>
        /// Posts a notification carrying the index under the key VALUE. It is public so callers
        /// outside the panel can announce a resolution without issuing SetResolution.
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary <string, Object> kwData = new Dictionary<string, Object>();
            kwData.Add("VALUE", iRes);

            string strCommand = "PM_Desktop_RTD1185_Res";
            NotificationManagerManaged nm = NotificationManagerManaged.defaultNotificationManager();
            nm.PostNotification(strCommand, kwData);
        }

        public void RestoreSetting()
        {
            // Extend mode can only be switched off here, when no default extended display
            // controller is available. Nothing in this method sets it back to true.
            if (isAllowExtendMode)
            {
                ExtendedDisplayControllerManaged edc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                if (edc == null)
                {
                    isAllowExtendMode = false;
                }

            }
        }

        /// <summary>
        /// Hook-style window procedure that handles nothing: it returns zero and leaves handled
        /// unchanged. It is virtual so a derived panel can intercept messages.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            // The close command reuses the close-button handler and passes null event arguments,
            // so that handler must not read them.
            imClose_MouseLeftButtonDown(this, null);
        }

        /// <summary>
        /// Exposes the live ListBox itself, so callers see and can change the same items the panel
        /// displays.
        /// </summary>
        public ListBox GetAttendeeList()
        {
            return AttendeeList;
        }

        //get joiner name in attendee list by index
        public string GetJoinerNameInAttendeeList(int index)
        {
            // GetItemAt throws ArgumentOutOfRangeException for an index outside the item count.
            // The cast throws if the item is not an AttendeeInfoForListBox.
            AttendeeInfoForListBox temp = (AttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index);

            string joinerName = temp.JoinerName;

            return joinerName;
        }

        //judge weher the current person is administrator
        public Boolean IsAdminInAttendeeList(int index)
        {
            AttendeeInfoForListBox temp = (AttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index);

            string joinerName = temp.JoinerName;

            // This is a substring test, not equality: with an admin name of "Ann", a joiner named
            // "Anna" also counts as the administrator. The comparison is case-sensitive.
            if (joinerName.Contains(m_AdmNameInAttendeeList) == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
