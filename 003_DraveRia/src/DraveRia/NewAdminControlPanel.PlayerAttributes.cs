/*
 * Partial of the admin control panel window that applies device replies to the UI and keeps its
 * menus and icons in step with the shared m_Setting object. Replies to a player-attribute query
 * and to a GetResolution request are walked key by key; the work is marshalled onto the UI thread,
 * where mute state, volume, radio band text, the stored address and the resolution are applied.
 * When AutoRatio is on, a resolution index also picks an aspect ratio. The change handlers
 * recolour the matching menu items, with red for the current choice and black for the rest.
 * Helpers convert between attendee list entries and roles, and LoadImage fills the window's button
 * images from the UI folder.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Automation;
using System.Windows.Threading;
using System.Windows.Interop;
using System.IO;
using System.Windows.Threading;
using System.IO.Ports;

using TalviVel;
using System.Management;
using IxroVo;
using NSSModel;



namespace DraveRia
{
    public partial class NewAdminControlPanel : System.Windows.Window
    {

        /// <summary>
        /// Reply handler for the player-attribute query: InData carries the attribute keys and
        /// OutData is not read. The whole key loop is wrapped in one action and run on the window's
        /// dispatcher, because most keys end up changing controls.
        /// </summary>
        private void OnReturnGetPlayerAttributes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // All keys are applied inside this one action, so a single dispatcher round trip
            // covers the whole reply.
            System.Action aMaximize = () =>
            {
                foreach (KeyValuePair<string, object> kvp in InData)
                {
                    Console.WriteLine("Key = {0}, Value = {1}", kvp.Key, kvp.Value);

                    // Each key is handled on its own. "Type" and any key not listed here are
                    // ignored, so extra keys in a reply are harmless.
                    switch(kvp.Key)
                    {
                        case "Type":
                            break;

                        case "Mute":
                            // Value must arrive as a boxed int, because the direct unboxing cast
                            // throws for any other type. Any non-zero value is treated as muted.
                            if ( (int)kvp.Value == 0 )  //0:Active, 1:Mute
                            {
                                isMute = false;
                                // Unmuted state shows the volume icon with a "Mute" tooltip, since
                                // the button then offers to mute. The muted branch does the
                                // reverse.
                                Uri fileUri_imMute = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute);
                                ImageSource imgSource_mute = new BitmapImage(fileUri_imMute);
                                this.imMute.Source = imgSource_mute;
                                this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                                
                            }
                            else
                            {
                                isMute = true;
                                Uri fileUri_imMute = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", UriKind.Absolute);
                                ImageSource imgSource_mute = new BitmapImage(fileUri_imMute);
                                this.imMute.Source = imgSource_mute;
                                this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                            }
                            break;

                        case "Volume":
                            
                            // The reported volume is always stored, even while muted, so it can be
                            // restored later without asking the device again.
                            Volume_num = Convert.ToInt32(kvp.Value);
                            // isMute is whatever the loop last set it to. If "Mute" comes after
                            // "Volume" in the enumeration of InData, this check still sees the
                            // previous mute state.
                            if(!isMute)
                                VolumeSlider.Value = Volume_num;

                            break;
                        
                        case "RadioBand":
                            // Turns the band value into display text for the settings object. The
                            // text is stored but not shown to any control here.
                            if ((int)kvp.Value == (int)RadioBand.NotAvaiable)
                            {
                                m_Setting.m_RadioBand = "Not available";
                                
                            }
                            else if ((int)kvp.Value == (int)RadioBand.Band24Ghz)
                            {
                                m_Setting.m_RadioBand = "2.4 GHz";

                            }
                            else if ((int)kvp.Value == (int)RadioBand.Band5Ghz)
                            {
                                m_Setting.m_RadioBand = "5 GHz";
                            }
                            else
                            {
                                // Without Functions.ini there is no label for the other band.
                                // Only this key is skipped, so m_RadioBand keeps its previous
                                // text and later keys are still applied.
                                if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                                {
                                    continue;
                                }
                                // The reader is opened on every reply that reports an unrecognised
                                // band, not cached.
                                TalviVel.GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                                
                                // The value read from Functions.ini becomes the key for the
                                // language-string lookup in the PanelForm section, with "Station
                                // Mode" as the last fallback text.
                                m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
                                ini.Dispose();
                                
                            }
                            break;
                        
                    

                        case "AirViewAddress":
                            
                            // A null or empty address leaves m_AirViewAddress unchanged, so a
                            // blank reply never erases an address that is already known.
                            string _test = Convert.ToString(kvp.Value);
                            bool _b = false;
                            if (_test != null)
                            {
                                if (!_test.Equals(""))
                                {
                                    _b = true;
                                }
                            }
                            if (_b)
                            {
                                m_AirViewAddress = _test;
                            }
                            
                            break;
                        case "Res":
                            // Aspect ratio is derived from the resolution only when AutoRatio is
                            // on. With it off, the user's chosen ratio stays and only the
                            // resolution index is updated.
                            if (m_Setting.AutoRatio)
                            {
                                switch (((int)kvp.Value))
                                {
                                    case 1:   //NTSC
                                    case 2:   //PAL
                                    case 3:   //480p
                                    case 4:   //576p
                                    case 5:   //720p 50Hz
                                    case 6:   //720p 60Hz
                                    case 7:   //1080i 50Hz
                                    case 8:   //1080i 60Hz
                                    case 9:   //1080p 50Hz
                                    case 10:  //1080p 60Hz
                                    case 15:  //1366X768
                                        // The values 1 to 10 and 15 all select ratio 4, which
                                        // m_Setting_AspectRatioChanged shows by highlighting
                                        // Menu16_9. For example, Res 6 (720p 60Hz) gives 4.
                                        m_Setting.AspectRatio = 4;
                                        break;

                                    case 11:  //800X600
                                    case 12:  //1024X768
                                    case 14:   //1280X1024
                                        // The 4:3-shaped modes select ratio 2, which highlights
                                        // Menu4_3_Letter. For example, Res 12 (1024X768) gives 2.
                                        m_Setting.AspectRatio = 2;
                                        break;

                                    case 13:   //1280X800
                                        // Only 1280X800 maps to 3, which highlights Menu16_10.
                                        // Ratio 1 (Menu4_3_Pan) is never chosen automatically.
                                        m_Setting.AspectRatio = 3;
                                        break;

                                    // Values outside 1 to 15, such as 0 or 16, leave AspectRatio
                                    // as it was, although ResolutionIndex below still takes them.
                                    default:
                                        break;
                                }
                            }

                            // The index is stored and forwarded every time, even when it equals
                            // the current value. Any value, including unknown ones, is passed to
                            // SendRTD1185Res unchanged.
                            m_Setting.ResolutionIndex = ((int)kvp.Value);
                            //Send command to airsync
                            SendRTD1185Res(m_Setting.ResolutionIndex);
                            break;

                        default:
                            break;
                    }
                }
                

            }; // end of Maximize()

            // Dispatcher.Invoke is synchronous: the calling thread waits until the UI thread is
            // idle and has run the whole action, so the reply is fully applied when this method
            // returns.
            Dispatcher.Invoke(aMaximize, DispatcherPriority.ApplicationIdle);

        }
        /// <summary>
        /// Asks the playback controller for its current resolution, with an empty parameter
        /// dictionary, and names OnInitRatio as the reply handler.
        /// </summary>
        private void initRatio()
        {
            string ControllerName = "GetResolution";
            Dictionary<string, object> param = new Dictionary<string, object>();

            int GetResult = m_CommandAssistant.IssueTo(m_Server.PlaybackController, ControllerName, param, OnInitRatio);
            // A non-zero return from IssueTo is treated as failure. The failure is only logged to
            // the console and nothing is retried.
            if (GetResult != 0)
            {
                Console.WriteLine("GetResolution failed!!!");
                return;
            }
        }
        /// <summary>
        /// Reply handler for GetResolution. Unlike OnReturnGetPlayerAttributes, it loops on the
        /// calling thread and dispatches only the work for the "Res" key, reading no other key.
        /// </summary>
        private void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                
                switch (kvp.Key)
                {
                    case "Res":
                        // Same resolution-to-ratio table as in OnReturnGetPlayerAttributes. For
                        // example, Res 13 gives AspectRatio 3. A change to one table has to be
                        // copied to the other.
                        if (m_Setting.AutoRatio)
                        {
                            // Both Invoke calls are synchronous and run in order, so the aspect
                            // ratio is always updated before the resolution index and the command
                            // that follows it.
                            Dispatcher.Invoke(
                               new Action(
                                   delegate
                                   {
                                       switch (((int)kvp.Value))
                                       {
                                           case 1:   //NTSC
                                           case 2:   //PAL
                                           case 3:   //480p
                                           case 4:   //576p
                                           case 5:   //720p 50Hz
                                           case 6:   //720p 60Hz
                                           case 7:   //1080i 50Hz
                                           case 8:   //1080i 60Hz
                                           case 9:   //1080p 50Hz
                                           case 10:  //1080p 60Hz
                                           case 15:  //1366x768
                                               m_Setting.AspectRatio = 4;
                                               break;

                                           case 11:  //800X600
                                           case 12:  //1024X768
                                           case 14:  //1280X1024
                                               m_Setting.AspectRatio = 2;
                                               break;

                                           case 13:   //1280X800
                                               m_Setting.AspectRatio = 3;
                                               break;

                                           default:
                                               break;
                                       }

                                       return;
                                   }), DispatcherPriority.ApplicationIdle);
                        }
                        //update
                        Dispatcher.Invoke(
                            new Action(
                                delegate
                                {

                                    // Runs whether AutoRatio is on or off, so the resolution menu
                                    // and the forwarded command always follow the reported value.
                                    m_Setting.ResolutionIndex = ((int)kvp.Value);
                                    //Send command to airsync
                                    SendRTD1185Res(m_Setting.ResolutionIndex);
                                    return;
                                }), DispatcherPriority.ApplicationIdle);
                        break;

                    default:
                        break;
                }
            }
        }




        /// <summary>
        /// Reflects the auto-adjust-resolution flag in the UI: the ON label, the OFF label and the
        /// menu item are recoloured, and only newValue is used.
        /// </summary>
        private void m_Setting_AutoAdjChanged(Object Sender, bool oldValue, bool newValue)
        {
            if (newValue)
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                AutoAdjResOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuAutoAdj.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                // The header text is a fixed English literal, not looked up through GuiService
                // like the mute tooltip.
                MenuAutoAdj.Header = "Auto Adj. Res. ON";
            }
            else
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                AutoAdjResOff.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuAutoAdj.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuAutoAdj.Header = "Auto Adj. Res. OFF";
            }
        }

        /// <summary>
        /// Only the AutoRatio item's colour changes. The aspect-ratio items themselves are left to
        /// m_Setting_AspectRatioChanged.
        /// </summary>
        private void m_Setting_AutoRatioChanged(Object Sender, bool oldValue, bool newValue)
        {
            if (newValue)
            {
                AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

            }
            else
            {
                AutoRatio.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

        }


        /// <summary>
        /// All four ratio items are reset to black first, so at most one is red afterwards.
        /// </summary>
        private void m_Setting_AspectRatioChanged(Object Sender, int oldValue, int newValue)
        {
            Menu4_3_Pan.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Menu4_3_Letter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);


            // Worked case: newValue 2 turns Menu4_3_Letter red and leaves the others black. A
            // value outside 1 to 4 leaves every item black.
            switch (newValue)
            {
                case 1:
                    Menu4_3_Pan.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2:
                    Menu4_3_Letter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 3:
                    Menu16_10.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 4:
                    Menu16_9.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same reset-then-highlight pattern over the 15 resolution items. Their order matches the
        /// Res indices 1 to 15 used in the reply handlers.
        /// </summary>
        private void m_Setting_ResolutionIndexChanged(Object Sender, int oldValue, int newValue)
        {
            r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);


            // For example, newValue 14 turns r_1280X1024 red. Index 0 or anything above 15 leaves
            // all 15 items black.
            switch (newValue)
            {
                case 1:
                    r_NTSC.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 2:
                    r_PAL.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 3:
                    r_480P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 4:
                    r_576P.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 5:
                    r_720P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 6:
                    r_720P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 7:
                    r_1080i_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 8:
                    r_1080i_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 9:
                    r_1080P_50.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 10:
                    r_1080P_60.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 11:
                    r_800X600.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 12:
                    r_1024X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 13:
                    r_1280X800.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 14:
                    r_1280X1024.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                case 15:
                    r_1366X768.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the two known streaming modes recolour anything. Any other value leaves both items
        /// as they were, with no reset to black.
        /// </summary>
        private void m_Setting_StreamingModeChanged(Object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)StreamingMode.PresentationMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

            }
            else if (newValue == (int)StreamingMode.VideoMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

        }
        /// <summary>
        /// Same two-way toggle for the mirror target display. Unknown values change nothing.
        /// </summary>
        private void m_Setting_MirrorDisplayChanged(Object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)MirrorDisplay.MainDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

            }
            else if (newValue == (int)MirrorDisplay.ExtendedDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

        }

        /// <summary>
        /// Switching display mode also resets the mirror-display items, so this handler and
        /// m_Setting_MirrorDisplayChanged write the same two controls.
        /// </summary>
        private void m_Setting_MirrorModeChanged(Object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)DisplayMode.MirrorMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

                // Mirror mode always shows the main display as the target, whatever MirrorDisplay
                // was before.
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

            }
            else if (newValue == (int)DisplayMode.ExtendMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);

                // In extend mode neither display item is red until m_Setting_MirrorDisplayChanged
                // runs again.
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }

        #region Attendee position functions.
        /// <summary>
        /// Finds the role of the attendee at list position nIdx. -1, the usual "no selection" index
        /// of a list, gives eRole.None.
        /// </summary>
        public Utility.eRole GetRoleEnumValue(int nIdx)
        {
            Utility.eRole FireRole = Utility.eRole.None;

            if (nIdx == -1)
            {
                return (FireRole);
            }

            // The item must be a NewAttendeeInfoForListBox and nIdx must lie inside
            // AttendeeList.Items, otherwise the cast or the indexer throws.
            string JoinerName = ((NewAttendeeInfoForListBox)AttendeeList.Items[nIdx]).JoinerName;

            FireRole = this.GetRoleEnumValue(JoinerName);

            return (FireRole);
        }

        /// <summary>
        /// Parses a role from a joiner name or ID string. A null or empty string, or one containing
        /// " (Admin)", means the host.
        /// </summary>
        public Utility.eRole GetRoleEnumValue(string sJoiner)
        {
            Utility.eRole FireRole = Utility.eRole.None;

            if (string.IsNullOrEmpty(sJoiner) || (sJoiner.IndexOf(" (Admin)") >= 0))
            {
                FireRole = Utility.eRole.Host;
            }
            else
            {
                // The single character right after "_Client" picks the client. For example,
                // "Room_ClientB" gives ClientB.
                string client = "_Client";
                int i = sJoiner.IndexOf(client);
                if (i >= 0)
                {
                    // A string that ends right at "_Client" leaves no character for Substring,
                    // which then throws ArgumentOutOfRangeException.
                    string letter = sJoiner.Substring(i + client.Length, 1);
                    switch (letter)
                    {
                        case "A":
                            FireRole = Utility.eRole.ClientA;
                            break;

                        case "B":
                            FireRole = Utility.eRole.ClientB;
                            break;

                        case "C":
                            FireRole = Utility.eRole.ClientC;
                            break;

                        case "D":
                            FireRole = Utility.eRole.ClientD;
                            break;

                        // A letter other than A to D, for example "_ClientE", leaves the role as
                        // None.
                        default:
                            break;
                    }
                }
            }

            return (FireRole);
        }

        /// <summary>
        /// Role of the currently selected joiner. With no selection the host is assumed, not None.
        /// </summary>
        public Utility.eRole GetRoleEnumValue()
        {
            Utility.eRole FireRole = Utility.eRole.None;

            if (m_SelectedJoiner == null)
            {
                FireRole = Utility.eRole.Host;
            }
            else
            {
                // This passes JoinerID, not the display name, so the ID is expected to carry the
                // same "_ClientX" or " (Admin)" markers.
                FireRole = this.GetRoleEnumValue(m_SelectedJoiner.JoinerID);
            }

            return (FireRole);
        }

        /// <summary>
        /// Reverse of GetRoleEnumValue: returns the list position of the first attendee whose name
        /// matches the role, or -1 when none does.
        /// </summary>
        public int GetJoinerIndex(Utility.eRole FireRole)
        {
            int t = -1;

            if (FireRole == Utility.eRole.Host)
            {
                for (int idx = 0; idx < AttendeeList.Items.Count; idx++)
                {
                    NewAttendeeInfoForListBox zJoiner = (NewAttendeeInfoForListBox)AttendeeList.Items[idx];

                    // The host is found by the " (Admin)" marker, mirroring how
                    // GetRoleEnumValue(string) recognises it.
                    if (zJoiner.JoinerName.IndexOf(" (Admin)") >= 0)
                    {
                        return (idx);
                    }
                }
            }
            else
            {
                for (int idx = 0; idx < AttendeeList.Items.Count; idx++)
                {
                    NewAttendeeInfoForListBox zJoiner = (NewAttendeeInfoForListBox)AttendeeList.Items[idx];

                    // Matching uses the enum member name. For example, ClientC searches for
                    // "ClientC", which a name such as "PC_ClientC" contains. Passing None searches
                    // for "None".
                    if (zJoiner.JoinerName.IndexOf(FireRole.ToString()) >= 0)
                    {
                        return (idx);
                    }
                }
            }

            // -1 is also returned for an empty list, in the same convention GetRoleEnumValue(int)
            // treats as no selection.
            return (t);
        }

        #endregion
        /// <summary>
        /// Sets every button and background image from the application's UI\Default folder. The
        /// background and play button depend on whether playback is in the PLAY state.
        /// </summary>
        public void LoadImage()
        {
            // The outer catch swallows every failure, so an image that fails to load silently
            // skips all the assignments after it.
            try
            {
                // Both checks use the same condition: while playing, the window gets the play
                // background and a pause icon; otherwise, the normal background and a play icon.
                if (m_Server.FeatureStatus != (int)FeatureStatusType.PLAY)
                {
                    Uri uri_imBackground = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background.png", UriKind.Absolute);
                    ImageSource imSource_background = new BitmapImage(uri_imBackground);
                    this.imBackground.Source = imSource_background;
                }
                else
                {
                    Uri uri_imBackground = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background_Play.png", UriKind.Absolute);
                    ImageSource imSource_background = new BitmapImage(uri_imBackground);
                    this.imBackground.Source = imSource_background;
                }

                if (m_Server.FeatureStatus != (int)FeatureStatusType.PLAY)
                {
                    Uri uri_imBackground = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute);
                    ImageSource imSource_background = new BitmapImage(uri_imBackground);
                    this.imPlay.Source = imSource_background;

                }
                else
                {
                    Uri uri_imBackground = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute);
                    ImageSource imSource_background = new BitmapImage(uri_imBackground);
                    this.imPlay.Source = imSource_background;
                }
                
                Uri uri_imRefresh = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\refresh.png", UriKind.Absolute);
                ImageSource imgSource_Refresh = new BitmapImage(uri_imRefresh);
                this.imRefresh.Source = imgSource_Refresh;

                Uri uri_imSetup = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Setup.png", UriKind.Absolute);
                ImageSource imgSource_Setup = new BitmapImage(uri_imSetup);
                this.imSetup.Source = imgSource_Setup;

                Uri uri_imStop = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_D.png", UriKind.Absolute);
                ImageSource imgSource_stop = new BitmapImage(uri_imStop);
                this.imStop.Source = imgSource_stop;
                // The logo has its own try block, so a missing logo file does not stop the images
                // loaded after it.
                try
                {
                    Uri uri_imLogo = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Company_logo.png", UriKind.Absolute);
                    ImageSource imgSource_Logo = new BitmapImage(uri_imLogo);
                    this.imLogo.Source = imgSource_Logo;
                }
                catch
                {
                }
                // This sets the unmuted icon unconditionally. Mute state from a later attribute
                // reply replaces it through OnReturnGetPlayerAttributes.
                Uri fileUri_imMute = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Volume.png", UriKind.Absolute);
                ImageSource imgSource_mute = new BitmapImage(fileUri_imMute);
                this.imMute.Source = imgSource_mute;
                
                Uri uri_imAnnotator = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator.png", UriKind.Absolute);
                ImageSource imgSource_Annotator = new BitmapImage(uri_imAnnotator);
                this.imAnnotator.Source = imgSource_Annotator;

                Uri uri_stopAll = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll.png", UriKind.Absolute);
                ImageSource imgSource_stopAll = new BitmapImage(uri_stopAll);
                this.imStopAll.Source = imgSource_stopAll;

                Uri uri_imAbout = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About.png", UriKind.Absolute);
                ImageSource imgSource_About = new BitmapImage(uri_imAbout);
                this.imAbout.Source = imgSource_About;

                Uri uri_imMin = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min.png", UriKind.Absolute);
                ImageSource imgSource_Min = new BitmapImage(uri_imMin);
                this.imMin.Source = imgSource_Min;

                Uri uri_imClose = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit.png", UriKind.Absolute);
                ImageSource imgSource_Close = new BitmapImage(uri_imClose);
                this.imClose.Source = imgSource_Close;

                Uri uri_imConference = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference.png", UriKind.Absolute);
                ImageSource imgSource_Conference = new BitmapImage(uri_imConference);
                this.imConference.Source = imgSource_Conference;

                Uri uri_imDocShare = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare.png", UriKind.Absolute);
                ImageSource imgSource_DocShare = new BitmapImage(uri_imDocShare);
                this.imDocShare.Source = imgSource_DocShare;

                Uri uri_imFullSCreen = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\FullScreen.png", UriKind.Absolute);
                ImageSource imgSource_Fullscreen = new BitmapImage(uri_imFullSCreen);
                this.imFullScreen.Source = imgSource_Fullscreen;

            }
            catch
            {
            }

        }
    }
}
