/*
 * Updates an admin window's WPF controls from device attribute callbacks and from
 * old-value/new-value change handlers named after m_Setting's events. OnReturnGetPlayerAttributes
 * and OnInitRatio read key/value dictionaries and marshal their work onto the UI thread with
 * Dispatcher.Invoke. They then write into m_Setting (aspect ratio, resolution, radio band) and
 * push the resolution out through SendRTD1185Res. The m_Setting_*Changed handlers show the current
 * choice by colouring menu items red and the rest black. Role helpers map attendee names in
 * AttendeeList to Utility.eRole values and back to list indexes, and LoadImage sets the window's
 * images from files under the application base directory.
 */
using Microsoft.Win32;
using NSSModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class AdminControlPanel : Window
    {
        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the caller blocks until the whole loop has run on
        /// the UI thread at ApplicationIdle priority. Only the keys Mute, Volume, RadioBand and Res
        /// are acted on, and every key is logged. Enumeration order matters: the Volume branch
        /// reads isMute, so it sees the new mute state only if Mute was enumerated before it. An
        /// exception thrown in the loop stops the remaining keys from being applied.
        /// </summary>
        private void OnReturnGetPlayerAttributes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Dispatcher.Invoke(new Action(delegate
            {
                foreach (KeyValuePair<string, object> kvp in InData)
                {
                    Console.WriteLine("Key = {0}, Value = {1}", kvp.Key, kvp.Value);
                    if (kvp.Key == "Mute")
                    {
                        // The value is unboxed directly to int, so a boxed value of any other type
                        // throws InvalidCastException. Volume uses Convert.ToInt32 instead and
                        // accepts other numeric types.
                        if ((int)kvp.Value == 0)
                        {
                            // isMute is shared with the Volume branch below, which skips the
                            // slider while muted.
                            this.isMute = false;
                            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Volume.png", UriKind.Absolute);
                            ImageSource imgSource = new BitmapImage(uri);
                            imMute.Source = imgSource;
                            // The tooltip names the action a click would take next: when sound is
                            // on it shows Mute, and when muted it shows Unmute.
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                        }
                        else
                        {
                            this.isMute = true;
                            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                            ImageSource imgSource = new BitmapImage(uri);
                            imMute.Source = imgSource;
                            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                        }
                    }
                    if (kvp.Key == "Volume")
                    {
                        // The received volume is always stored. The slider moves only when not
                        // muted, so a muted panel keeps its slider where it was.
                        this.Volume_num = Convert.ToInt32(kvp.Value);
                        if (this.isMute == false)
                        {
                            VolumeSlider.Value = this.Volume_num;
                        }
                    }
                    // Band codes map as follows: 0 gives "Not available", 2 gives "2.4 GHz" and 5
                    // gives "5 GHz". Any other code, such as 1, falls through to the ini lookup.
                    if (kvp.Key == "RadioBand")
                    {
                        if ((int)kvp.Value == 0)
                        {
                            m_Setting.m_RadioBand = "Not available";
                        }
                        else if ((int)kvp.Value == 2)
                        {
                            this.m_Setting.m_RadioBand = "2.4 GHz";
                        }
                        else if ((int)kvp.Value == 5)
                        {
                            this.m_Setting.m_RadioBand = "5 GHz";
                        }
                        else
                        {
                            // When Functions.ini is missing only this key is skipped; any keys
                            // still to come in InData, such as Volume or Res, are still applied.
                            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                                continue;
                            // The string that GetStrValue returns for the AdminControlPanel /
                            // RADIO_BAND_OTHER / STATION_MODE arguments becomes the language key
                            // for GetLanuageString in the PanelForm section, which has a fallback
                            // of "Station Mode".
                            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            this.m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString (ini.GetStrValue("AdminControlPanel", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
                            // Dispose is called only on the normal path. If GetStrValue or
                            // GetLanuageString throws, it is not reached.
                            ini.Dispose();
                        }
                    }
                    if (kvp.Key == "Res")
                    {
                        // With AutoRatio on, the aspect ratio follows the reported resolution.
                        // Resolutions missing from this switch leave AspectRatio unchanged.
                        if (m_Setting.AutoRatio)
                        {
                            switch ((int)kvp.Value)
                            {
                                case (int)DeviceCaps_Resolution.CAP_NTSC:
                                case (int)DeviceCaps_Resolution.CAP_PAL:
                                case (int)DeviceCaps_Resolution.CAP_480P:
                                case (int)DeviceCaps_Resolution.CAP_576P:
                                case (int)DeviceCaps_Resolution.CAP_720P_50:
                                case (int)DeviceCaps_Resolution.CAP_720P_60:
                                case (int)DeviceCaps_Resolution.CAP_1080i_50:
                                case (int)DeviceCaps_Resolution.CAP_1080i_60:
                                case (int)DeviceCaps_Resolution.CAP_1080P_50:
                                case (int)DeviceCaps_Resolution.CAP_1080P_60:
                                case (int)DeviceCaps_Resolution.CAP_1366X768:
                                    // These codes match m_Setting_AspectRatioChanged: 4 marks
                                    // Menu16_9, 2 marks Menu4_3_Letter and 3 marks Menu16_10. Code
                                    // 1 (Menu4_3_Pan) is never chosen here. For example,
                                    // CAP_1024X768 gives 2 and CAP_720P_60 gives 4.
                                    m_Setting.AspectRatio = 4;
                                    break;
                                case (int)DeviceCaps_Resolution.CAP_800X600:
                                case (int)DeviceCaps_Resolution.CAP_1280X1024:
                                case (int)DeviceCaps_Resolution.CAP_1024X768:
                                    m_Setting.AspectRatio = 2;
                                    break;
                                case (int)DeviceCaps_Resolution.CAP_1280X800:
                                    m_Setting.AspectRatio = 3;
                                    break;
                            }
                        }
                        // The resolution index is stored whether or not AutoRatio is on, and after
                        // the aspect ratio, so any AspectRatio change is applied before the
                        // resolution change and before SendRTD1185Res is called.
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    }
                }
            })
            , System.Windows.Threading.DispatcherPriority.ApplicationIdle
            );
        }
        /// <summary>
        /// Does the same Res handling as OnReturnGetPlayerAttributes, but the loop runs on the
        /// calling thread and only the writes are marshaled. Each Res entry causes up to two
        /// separate blocking Invoke calls. The AutoRatio test itself is read on the calling thread.
        /// Because Invoke waits for each delegate to finish, the captured kvp still holds the
        /// current entry when the delegate runs. All keys other than Res are ignored.
        /// </summary>
        private void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                if (kvp.Key == "Res")
                {
                    if (m_Setting.AutoRatio)
                    {
                        Dispatcher.Invoke(new Action(delegate
                        {
                            switch ((int)kvp.Value)
                            {
                                case (int)DeviceCaps_Resolution.CAP_NTSC:
                                case (int)DeviceCaps_Resolution.CAP_PAL:
                                case (int)DeviceCaps_Resolution.CAP_480P:
                                case (int)DeviceCaps_Resolution.CAP_576P:
                                case (int)DeviceCaps_Resolution.CAP_720P_50:
                                case (int)DeviceCaps_Resolution.CAP_720P_60:
                                case (int)DeviceCaps_Resolution.CAP_1080i_50:
                                case (int)DeviceCaps_Resolution.CAP_1080i_60:
                                case (int)DeviceCaps_Resolution.CAP_1080P_50:
                                case (int)DeviceCaps_Resolution.CAP_1080P_60:
                                case (int)DeviceCaps_Resolution.CAP_1366X768:
                                    m_Setting.AspectRatio = 4;
                                    break;
                                case (int)DeviceCaps_Resolution.CAP_800X600:
                                case (int)DeviceCaps_Resolution.CAP_1280X1024:
                                case (int)DeviceCaps_Resolution.CAP_1024X768:
                                    m_Setting.AspectRatio = 2;
                                    break;
                                case (int)DeviceCaps_Resolution.CAP_1280X800:
                                    m_Setting.AspectRatio = 3;
                                    break;
                            }
                        })
                        , System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    Dispatcher.Invoke(new Action(delegate
                    {
                        // ResolutionIndex is assigned inside the dispatcher call, so its change
                        // handler, which recolours WPF controls, runs on the UI thread.
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    })
                        , System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
        }
        /// <summary>
        /// Red marks the active choice. Both the On/Off pair and the menu entry are updated, and
        /// the menu header text is set here in English rather than through GetLanuageString.
        /// </summary>
        private void m_Setting_AutoAdjChanged(object Sender, bool oldValue, bool newValue)
        {
            if (newValue)
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(Colors.Red);
                AutoAdjResOff.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoAdj.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoAdj.Header = "Auto Adj. Res. ON";
            }
            else
            {
                AutoAdjResOn.Foreground = new SolidColorBrush(Colors.Black);
                AutoAdjResOff.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoAdj.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoAdj.Header = "Auto Adj. Res. OFF";
            }
        }
        private void m_Setting_AutoRatioChanged(object Sender, bool oldValue, bool newValue)
        {
            if (newValue == true)
            {
                // Only this one item shows the AutoRatio state, red when on and black when off.
                AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
            }
            else
            {
                AutoRatio.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// All four items are reset to black before the new one is marked, so exactly one is red
        /// for values 1 to 4. Any other value, including 0, leaves all four black.
        /// </summary>
        private void m_Setting_AspectRatioChanged(object Sender, int oldValue, int newValue)
        {
            Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Black);
            Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Black);
            Menu16_10.Foreground = new SolidColorBrush(Colors.Black);
            Menu16_9.Foreground = new SolidColorBrush(Colors.Black);
            switch (newValue)
            {
                case 1:
                    Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 2:
                    Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 3:
                    Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case 4:
                    Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                    break;
            }
        }
        /// <summary>
        /// Resets all fifteen resolution items to black, then marks the one matching newValue. An
        /// index not listed in the switch leaves every item black.
        /// </summary>
        private void m_Setting_ResolutionIndexChanged(object Sender, int oldValue, int newValue)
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
            switch (newValue)
            {
                case (int)DeviceCaps_Resolution.CAP_NTSC:
                    r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_PAL:
                    r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_480P:
                    r_480P.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_576P:
                    r_576P.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_720P_50:
                    r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_720P_60:
                    r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1080i_50:
                    r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1080i_60:
                    r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1080P_50:
                    r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1080P_60:
                    r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_800X600:
                    r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1024X768:
                    r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1280X800:
                    r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1280X1024:
                    r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case (int)DeviceCaps_Resolution.CAP_1366X768:
                    r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                    break;
            }
        }
        /// <summary>
        /// 0 marks presentation mode and 1 marks video mode. Unlike the aspect ratio handler,
        /// nothing is reset first, so any other value leaves the previous colours in place.
        /// </summary>
        private void m_Setting_StreamingModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == 0)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(Colors.Black);
                MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == 1)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// 0 highlights the main display item and 1 highlights the extend display item. Other
        /// values change nothing.
        /// </summary>
        private void m_Setting_MirrorDisplayChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == 0)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == 1)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Red);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// This also sets the two display items that m_Setting_MirrorDisplayChanged colours, so
        /// whichever handler runs last decides their final colours. Mirror mode (0) highlights the
        /// main display. Extend mode (1) leaves both display items black.
        /// </summary>
        private void m_Setting_MirrorModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == 0)
            {
                MenuExtend.Foreground = new SolidColorBrush(Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Red);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == 1)
            {
                MenuExtend.Foreground = new SolidColorBrush(Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// -1 means no selection and returns None without touching the list. Any other index must
        /// be in range, or Items throws. The item must also be an AttendeeInfoForListBox, otherwise
        /// the as-cast yields null and reading JoinerName throws.
        /// </summary>
        public Utility.eRole GetRoleEnumValue(int nIdx)
        {
            Utility.eRole eRole = Utility.eRole.None;
            if (nIdx == -1)
                return eRole;
            string sJoiner = ( AttendeeList.Items[nIdx] as AttendeeInfoForListBox ).JoinerName;
            eRole = GetRoleEnumValue(sJoiner);
            return eRole;
        }
        public Utility.eRole GetRoleEnumValue(string sJoiner)
        {
            Utility.eRole eRole = Utility.eRole.None;
            // A null name, an empty name, or a name containing " (Admin)" is treated as the host.
            if (sJoiner == null || sJoiner == "" || sJoiner.IndexOf(" (Admin)") >= 0)
                eRole = Utility.eRole.Host;
            else
            {
                string sKey = "_Client";
                int index = sJoiner.IndexOf(sKey);
                if (index >= 0)
                {
                    // Takes the single character right after the first "_Client". For
                    // "Room_ClientC", index is 4 and 4 + 7 = 11, giving 'C' and so ClientC. A name
                    // ending exactly in "_Client" makes Substring throw, and any letter other than
                    // A to D leaves the role as None.
                    char chRole = sJoiner.Substring(index + sKey.Length, 1)[0];
                    switch (chRole)
                    {
                        case 'A': eRole = Utility.eRole.ClientA; break;
                        case 'B': eRole = Utility.eRole.ClientB; break;
                        case 'C': eRole = Utility.eRole.ClientC; break;
                        case 'D': eRole = Utility.eRole.ClientD; break;
                    }
                }
            }
            return eRole;
        }

        /// <summary>
        /// With no presenter the host is assumed to be presenting. Otherwise the presenter's
        /// JoinerID, not a list entry's name, is parsed with the same rules as the string overload.
        /// </summary>
        public Utility.eRole GetRoleEnumValue()
        {
            Utility.eRole eRole = Utility.eRole.None;
            if (m_Presenter == null)
                eRole = Utility.eRole.Host;
            else
                eRole = GetRoleEnumValue(m_Presenter.JoinerID);
            return eRole;
        }
        /// <summary>
        /// Returns the first matching list index, or -1 when nothing matches. Host is found by "
        /// (Admin)" in the name. Note that GetRoleEnumValue also counts null or empty names as
        /// host, but this search does not.
        /// </summary>
        public int GetJoinerIndex(Utility.eRole FireRole)
        {
            int nJoinerInex = -1;
            if (FireRole == Utility.eRole.Host)
            {
                for (int nIdx = 0; nIdx < AttendeeList.Items.Count; nIdx++)
                {
                    AttendeeInfoForListBox tmpJoiner = AttendeeList.Items[nIdx] as AttendeeInfoForListBox;
                    if (tmpJoiner.JoinerName.IndexOf(" (Admin)") >= 0)
                        return nIdx;
                }
            }
            else
            {
                for (int nIdx = 0; nIdx < AttendeeList.Items.Count; nIdx++)
                {
                    AttendeeInfoForListBox tmpJoiner = AttendeeList.Items[nIdx] as AttendeeInfoForListBox;
                    // Enum ToString gives the member name, so ClientA searches for "ClientA",
                    // which matches a name such as "Room_ClientA". None searches for the text
                    // "None".
                    if (tmpJoiner.JoinerName.IndexOf(FireRole.ToString()) >= 0)
                        return nIdx;
                }
            }
            return nJoinerInex;
        }
        public void LoadImage()
        {
            try
            {
                Uri uri;
                ImageSource imgSource;
                // FeatureStatus 2 selects the playing variants, Background_Play and the Pause
                // button. Every other value gets the plain background and the Play button.
                if (m_Server.FeatureStatus != 2)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imBackground.Source = imgSource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imBackground.Source = imgSource;
                }
                if (m_Server.FeatureStatus != 2)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imPlay.Source = imgSource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imPlay.Source = imgSource;
                }
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\refresh.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imRefresh.Source = imgSource;
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Setup.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imSetup.Source = imgSource;
                // Stop, StopAll, Conference and FullScreen are always loaded from their _D image
                // files here, whatever the current state.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imStop.Source = imgSource;
                // The logo has its own try, so a missing or unreadable logo file does not stop the
                // images after it from loading.
                try
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imLogo.Source = imgSource;
                }
                catch{}

                // The mute image is reset to Volume.png from the AdminPanel\Playback folder,
                // whatever isMute holds. OnReturnGetPlayerAttributes instead loads its mute icons
                // from UI\Default\Playback.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imMute.Source = imgSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\annotator.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imAnnotator.Source = imgSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\stopAll_D.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imStopAll.Source = imgSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\About.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imAbout.Source = imgSource;
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Min.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imMin.Source = imgSource;
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Exit.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imClose.Source = imgSource;
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\Conference_D.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imConference.Source = imgSource;
                // The DocShare button image reflects AllowDocShareControl: DocShare.png when
                // allowed, DocShare_D.png otherwise.
                if (m_Setting.AllowDocShareControl)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare.png", UriKind.Absolute);
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare_D.png", UriKind.Absolute);
                }
                imgSource = new BitmapImage(uri);
                imDocShare.Source = imgSource;
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\FullScreen_D.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imFullScreen.Source = imgSource;
            }
            catch
            {

            }
        }
    }
}
