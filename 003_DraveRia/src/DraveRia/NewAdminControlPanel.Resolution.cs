/*
 * Queries and sets the playback controller's output state, and reflects the replies in this admin
 * window. getOutputType and getResolution send commands through m_CommandAssistant with
 * OnReturnGetRes as the reply callback. OnReturnGetRes walks the reply key by key, updating shared
 * fields such as isMute, Volume_num, m_Setting.m_RadioBand and m_AirViewAddress, and moves control
 * changes onto the UI thread with Dispatcher.Invoke. setResolution sends a chosen index without a
 * reply handler, then posts a desktop notification with the same index. The remaining members
 * drive the blinking document-share icon, counted in m_UndiscoverNewShareSessionCount, and read
 * entries from the attendee list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxroVo;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Ink;
using System.IO;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for NewAdminControlPanel.xaml
    /// </summary>
    public partial class NewAdminControlPanel : Window
    {
        /// <summary>
        /// Reply handler for the Get commands below. Every pair in InData is printed to the
        /// console, and keys it does not recognise are only printed. OutData is not read. The
        /// "Type", "Mute", "RadioBand" and "Res" values are unboxed with (int), so they must arrive
        /// as boxed Int32 or the cast throws. "Volume" goes through Convert.ToInt32 and accepts
        /// other numeric types.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, Object> InData, Dictionary<string, object> OutData)
        {
            System.Console.WriteLine();
            foreach (KeyValuePair<String, object> item in InData)
            {
                System.Console.WriteLine("Key = {0}, Value = {1}", item.Key, item.Value);

                if (item.Key == "Type")
                {
                    if ((int)item.Value == 0)
                    {
                        this.Dispatcher.Invoke(
                           new System.Action(delegate
                           {
                           }), DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(
                            new System.Action(delegate
                            {
                            }), DispatcherPriority.ApplicationIdle, null);
                    }
                }
                else if (item.Key == "Mute")
                {
                    if ((int)item.Value == 0)
                    {
                        // isMute is set on the calling thread and kept across replies. The Volume
                        // branch reads it inside its UI delegate, so once a nonzero Mute has been
                        // handled, later Volume values stop moving the slider.
                        isMute = false;
                        // Dispatcher.Invoke waits until the delegate has run on the UI thread at
                        // ApplicationIdle priority, so this loop does not go on to the next key
                        // until the control has been updated.
                        this.Dispatcher.Invoke(
                            new System.Action(delegate
                            {
                                // A Mute value of 0 means sound is on: the icon shows Volume.png
                                // and the tooltip offers the Mute action. Any nonzero value shows
                                // Mute.png with an Unmute tooltip.
                                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Volume.png", UriKind.Absolute);
                                ImageSource imgsrc = new BitmapImage(uri);
                                imMute.Source = imgsrc;
                                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                            }), DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        isMute = true;
                        this.Dispatcher.Invoke(
                            new System.Action(delegate
                            {
                                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Mute.png", UriKind.Absolute);
                                ImageSource imgsrc = new BitmapImage(uri);
                                imMute.Source = imgsrc;
                                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                            }), DispatcherPriority.ApplicationIdle, null);
                    }
                }
                else if (item.Key == "Volume")
                {
                    // The volume is stored even while muted, but the slider only follows it when
                    // not muted. For example, Volume=35 with isMute true leaves Volume_num at 35
                    // and the slider where it was.
                    Volume_num = Convert.ToInt32(item.Value);
                    this.Dispatcher.Invoke(
                              new System.Action(delegate
                              {
                                  if (!isMute)
                                  {
                                      VolumeSlider.Value = Volume_num;
                                  }
                              }), DispatcherPriority.ApplicationIdle, null);
                }
                else if (item.Key == "RadioBand")
                {
                    // 2 maps to "2.4 GHz" and 5 to "5 GHz". Any other value gets text from the
                    // language service, using the string read from Functions.ini under
                    // AdminControlPanel/RADIO_BAND_OTHER as its key. The field is written on the
                    // calling thread, not through the dispatcher.
                    if ((int)item.Value == 2)
                    {
                        this.m_Setting.m_RadioBand = "2.4 GHz";
                    }
                    else if ((int)item.Value == 5)
                    {
                        this.m_Setting.m_RadioBand = "5 GHz";
                    }
                    else
                    {
                        // If Functions.ini is missing, only this key is skipped: m_RadioBand keeps
                        // its previous value, and keys after it, such as "Res", are still processed.
                        if (!File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini"))
                        {
                            continue;
                        }
                        TalviVel.GetIniFile obj = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");
                        this.m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(obj.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"), "AdminControlPanel", "Station Mode");
                        obj.Dispose();
                    }
                }
                else if (item.Key == "GetAirViewAddress")
                {
                    // Convert.ToString returns an empty string for a null value, so a null or
                    // empty address skips the update and keeps the address stored earlier.
                    String strAirViewAddress = Convert.ToString(item.Value);

                    bool needUpdate = false;
                    if (strAirViewAddress != null && !(strAirViewAddress.Equals(""))) needUpdate = true;

                    if (needUpdate)
                    {
                        this.m_AirViewAddress = strAirViewAddress;
                    }
                }
                else if (item.Key == "Res")
                {

                    // Every resolution and aspect-ratio menu item is first reset to black and
                    // LeftClickMenu is opened. The switch and the checks that follow then paint
                    // the current choices red, so exactly one item marks the resolution.
                    this.Dispatcher.Invoke(
                             new System.Action(delegate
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
                             }), DispatcherPriority.ApplicationIdle, null);

                    // Indexes 1 to 15 select one resolution item in menu order, 1 being NTSC and
                    // 15 being 1366x768. For example, Res=6 turns r_720P_60 red. Any value outside
                    // 1–15 leaves every resolution item black.
                    switch ((int)item.Value)
                    {
                        case 1:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 2:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 3:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_480P.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 4:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_576P.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 5:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 6:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 7:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 8:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 9:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 10:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 11:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 12:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 13:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 14:
                            this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                            break;
                        case 15:
                             this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                                    break;
                        default:
                            break;
                    }

                    // The aspect-ratio marks come from m_Setting, not from the reply. AutoRatio
                    // can be red together with one aspect item.
                    if (m_Setting.AutoRatio)
                    {
                        this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                    }
                    // AspectRatio 2 marks the 4:3 letterbox item and 3 marks 16:10. Every other
                    // value, including 0 and 1, marks 16:9, so this method never paints
                    // Menu4_3_Pan red.
                    if (m_Setting.AspectRatio == 2)
                    {
                        this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                    }
                    else if (m_Setting.AspectRatio == 3)
                    {
                        this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(
                                new System.Action(delegate
                                {
                                    Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                                }), DispatcherPriority.ApplicationIdle, null);
                    }
                }
            }
        }

        /// <summary>
        /// Sends GetOutputType with an empty parameter set to the playback controller, and
        /// OnReturnGetRes receives the reply. A nonzero return from IssueTo is only logged.
        /// </summary>
        private void getOutputType(int rRes)
        {
            String command = "GetOutputType";
            Dictionary<String, dynamic> parameter = new Dictionary<String, dynamic>();
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, command, parameter, OnReturnGetRes);
            if (ret != 0) Console.WriteLine("GetOutputType failed!!!");
        }

        /// <summary>
        /// Requests the current resolution the same way; the reply's "Res" key drives the
        /// highlighting in OnReturnGetRes.
        /// </summary>
        private void getResolution(int rRes)
        {
            String command = "GetResolution";
            Dictionary<String, dynamic> parameter = new Dictionary<String, dynamic>();
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, command, parameter, OnReturnGetRes);
            if (ret != 0) Console.WriteLine("GetResolution failed!!!");
        }

        /// <summary>
        /// Sends the index with no reply callback, so the menu highlighting is not refreshed by
        /// this call.
        /// </summary>
        private void setResolution(int rRes)
        { 
            String command = "SetResolution";
            Dictionary<String, dynamic> parameter = new Dictionary<String, dynamic>();
            parameter["Index"] = rRes;
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, command, parameter);
            if (ret != 0) Console.WriteLine("SetResolution failed!!!");
            // The notification is posted even when IssueTo reported a failure.
            SendRTD1185Res(rRes);
        }

        /// <summary>
        /// Posts "PM_Desktop_RTD1185_Res" through the default notification manager, carrying the
        /// index under "VALUE".
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary<String, Object> dicData = new Dictionary<String, Object>();
            dicData.Add("VALUE", iRes);
            String eventName = "PM_Desktop_RTD1185_Res";
            NotificationManagerManaged nm = NotificationManagerManaged.defaultNotificationManager();
            nm.PostNotification(eventName, dicData);
        }

        /// <summary>
        /// Can only clear isAllowExtendMode, never set it: extend mode is turned off when no
        /// extended display controller is returned.
        /// </summary>
        public void RestoreSetting()
        {
            if (this.isAllowExtendMode)
            {
                ExtendedDisplayControllerManaged extendDisplayCtrl = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                if (extendDisplayCtrl == null)
                {
                    this.isAllowExtendMode = false;
                }
            }
        }

        #region main windows message callback

        /// <summary>
        /// Leaves handled untouched and returns zero for every message. Being virtual, it can be
        /// replaced in a derived class.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        #endregion

        /// <summary>
        /// Sends the close command down the same path as a click on the close image. The event args
        /// are passed as null, so that handler must not read them.
        /// </summary>
        private void closeWindows(Object sender, ExecutedRoutedEventArgs e)
        {
            this.imClose_MouseLeftButtonDown(this, null);
        }

        /// <summary>
        /// While the document-share panel is visible, events are dropped entirely and the counter
        /// does not change. Otherwise DST_NEW raises the count of unseen sessions and
        /// DST_DISCOVERED lowers it.
        /// </summary>
        private void OnDocumentShareEvent(Object Sender, int Type,
                                          String FromJoiner, uint SessionID,
                                          int FileCount, List<String> FilePathes)
        {
            if (InitWindow.IsDocumentSharePanelVisible()) return;

            if (Type == (int)DocumentShareNotificationType.DST_NEW)
            {
                // The blink starts only when the count moves from 0 to 1 while the window is
                // shown, so repeated DST_NEW events do not restart it. Each cycle fades opacity
                // from 1 to 0 in 0.5 s and back, about 1 s per cycle, and repeats forever.
                if (m_UndiscoverNewShareSessionCount == 0 && (this.IsVisible == true))
                {
                    DoubleAnimation db = new DoubleAnimation();
                    db.From = 1;
                    db.To = 0;
                    db.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    db.AutoReverse = true;
                    db.RepeatBehavior = RepeatBehavior.Forever;
                    this.imDocShare.BeginAnimation(OpacityProperty, db);
                }
                m_UndiscoverNewShareSessionCount++;
            }
            else if (Type == (int)DocumentShareNotificationType.DST_DISCOVERED)
            {
                // The zero check keeps the count from going negative when more DISCOVERED than NEW
                // events arrive.
                if (m_UndiscoverNewShareSessionCount == 0) return;

                m_UndiscoverNewShareSessionCount--;
                // For example, two DST_NEW events give a count of 2. The first DST_DISCOVERED
                // leaves the icon blinking, and the second reaches 0 and stops it. Passing null
                // removes the animation and restores the icon's base opacity.
                if (m_UndiscoverNewShareSessionCount == 0 && (this.IsVisible == true))
                {
                    this.imDocShare.BeginAnimation(OpacityProperty, null);
                }
            }
        }

        /// <summary>
        /// Returns the control itself, so callers can read and change its items directly.
        /// </summary>
        public ListBox GetAttendeeList()
        {
            return AttendeeList;
        }

        /// <summary>
        /// index must be within AttendeeList.Items and point at a NewAttendeeInfoForListBox.
        /// Otherwise GetItemAt or the cast throws.
        /// </summary>
        public String GetJoinerNameInAttendeeList(int index)
        {
            NewAttendeeInfoForListBox obj = (NewAttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index);
            return obj.JoinerName;
        }

        /// <summary>
        /// Same index rules as above. The test is a case-sensitive substring match, so if
        /// m_AdmNameInAttendeeList were "Admin", both "Admin" and "Admin2" would count as admin.
        /// </summary>
        public bool IsAdminInAttendeeList(int index)
        {
            NewAttendeeInfoForListBox attendeInfo = (NewAttendeeInfoForListBox)AttendeeList.Items.GetItemAt(index);
            String joinerName = attendeInfo.JoinerName;
            if (!joinerName.Contains(m_AdmNameInAttendeeList)) return false;
            return true;
        }
    }
}
