/*
 * Applies replies and remote-control commands, which arrive as key/value dictionaries, to the
 * panel window's settings and controls. The keys cover resolution index, output type, mute,
 * volume, radio band, an address string, and play/stop requests. Most handlers hand their work to
 * the window's Dispatcher at ApplicationIdle priority; the calls to Dispatcher.Invoke block until
 * that work has run. When AutoRatio is on, a resolution index from 1 to 15 picks an aspect-ratio
 * code; the index is then stored and passed to SendRTD1185Res. A process-wide low-level keyboard
 * hook, which KeyHook installs and removes, keeps static flags for whether the Windows keys and
 * key code 80 are held. Functions.ini supplies warning texts and decides which click handlers the
 * conference-control menu gets.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls.Primitives;
using TalviVel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Diagnostics;

namespace DraveRia
{
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Acts only on the "Res" key and ignores every other key. Each Dispatcher.Invoke blocks
        /// until it has run, so any automatic ratio is settled before the index is stored and sent.
        /// Example: Res = 13 with AutoRatio on gives AspectRatio 3, then ResolutionIndex 13, then
        /// SendRTD1185Res(13). The value must be a boxed int, because the cast throws
        /// InvalidCastException for other types.
        /// </summary>
        private void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                if (kvp.Key == "Res")
                {
                    if (m_Setting.AutoRatio)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Indexes 1–10 and 15 give code 4, indexes 11, 12 and 14 give 2, and
                            // 13 gives 3. Any other index, such as 0 or 16, leaves AspectRatio as
                            // it was.
                            switch ((int)kvp.Value)
                            {
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 15:
                                    m_Setting.AspectRatio = 4;
                                    break;
                                case 11:
                                case 12:
                                case 14:
                                    m_Setting.AspectRatio = 2;
                                    break;
                                case 13:
                                    m_Setting.AspectRatio = 3;
                                    break;
                                default:
                                    break;
                            }
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                    }
                    // Runs whether or not AutoRatio is on, so the index is always stored and
                    // forwarded even when the ratio is left alone.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_Setting.ResolutionIndex = (int)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
        }
        /// <summary>
        /// Keys are handled in the dictionary's enumeration order, and each UI change is sent to
        /// the dispatcher on its own. Unlike OnReturnGetPlayerAttributes, a "Res" value here only
        /// repaints and opens the resolution menu. It does not store or send the index.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            foreach (KeyValuePair<string, object> kvp in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}",
                   kvp.Key, kvp.Value);
                // The mapping is inverted: a received 0 stores ResolutionType 1, and any other
                // value stores 0.
                if (kvp.Key == "Type")
                {
                    if ((Int32)kvp.Value == 0)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_Setting.ResolutionType = 1;
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_Setting.ResolutionType = 0;
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
                else if (kvp.Key == "Mute")
                {
                    // isMute is written on the calling thread before the icon update is
                    // dispatched. A "Volume" key that comes later in the same dictionary therefore
                    // already sees the new mute state. A "Volume" key that came earlier was
                    // checked against the old state.
                    if ((Int32)kvp.Value == 0)    //Mute off
                    {
                        isMute = false;
                        //Show Volume icon
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // The icon is loaded from a file under the application's base
                            // directory, not from an embedded resource. The path is built by plain
                            // string concatenation.
                            System.Uri resourceUri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", System.UriKind.Absolute);
                            System.Windows.Media.ImageSource imageSource = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
                            this.imMute.Source = imageSource;
                            // The tooltip names the action the button now offers. While sound is
                            // on it reads Mute; in the other branch it reads Unmute.
                            this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                    }
                    else
                    {
                        isMute = true;
                        //Show mute icon
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            System.Uri resourceUri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", System.UriKind.Absolute);
                            System.Windows.Media.ImageSource imageSource = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
                            this.imMute.Source = imageSource;
                            this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
                else if (kvp.Key == "Volume")
                {
                    // Convert.ToInt32 accepts any convertible value here, unlike the direct
                    // (Int32) casts used for the other keys. The raw level is kept in Volume_num
                    // even while muted.
                    Volume_num = Convert.ToInt32(kvp.Value);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // While muted, the slider is left where it is, but Volume_num still holds
                        // the latest reported level.
                        if (!isMute)    //Mute off
                        {
                            this.VolumeSlider.Value = Volume_num;
                        }
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                }
                else if (kvp.Key == "RadioBand")
                {
                    if ((Int32)kvp.Value == 2)
                    {
                        // m_RadioBand is set on the calling thread, not through the dispatcher.
                        m_Setting.m_RadioBand = "2.4 GHz";
                    }
                    else if ((Int32)kvp.Value == 5)
                    {
                        m_Setting.m_RadioBand = "5 GHz";
                    }
                    else
                    {
                        // Every value other than 2 or 5 takes this branch, including 0, which
                        // OnReturnGetPlayerAttributes shows as "Not available" instead.
                        if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                        {
                            GetIniFile iniFunctions = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            // The ini value under PanelForm/RADIO_BAND_OTHER, with "STATION_MODE"
                            // as the third argument, names a language key. GetLanuageString turns
                            // that key into the displayed text, with "Station Mode" as its third
                            // argument.
                            m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(iniFunctions.GetStrValue("PanelForm", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
                            iniFunctions.Dispose();
                        }
                        else
                        {
                            // Leaves the whole method, not just this branch, so any keys still to
                            // be enumerated in InData are skipped.
                            return;
                        }
                    }

                }
                else if (kvp.Key == "Res")
                {
                    // Resets all twenty resolution and ratio items to black and opens
                    // LeftClickMenu before marking any item. The later calls block and run in
                    // order after this one, so the red marks are never overwritten by this reset.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        r_NTSC.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_PAL.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_480P.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_576P.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_720P_50.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_720P_60.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1080i_50.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1080i_60.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1080P_50.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1080P_60.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

                        r_800X600.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1024X768.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1280X800.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1280X1024.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        r_1366X768.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        AutoRatio.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        Menu4_3_Pan.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        Menu4_3_Letter.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        Menu16_10.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        Menu16_9.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        LeftClickMenu.IsOpen = true;
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    // Index 1–15 selects one resolution item to mark red, and any other index
                    // leaves them all black. Only the display changes here;
                    // m_Setting.ResolutionIndex is not touched.
                    switch ((Int32)kvp.Value)
                    {
                        case 1://r_NTSC
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_NTSC.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 2://r_PAL
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_PAL.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 3://r_480P
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_480P.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 4://r_576P
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_576P.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 5://r_720P_50
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_720P_50.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 6://r_720P_60
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_720P_60.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 7://r_1080i_50
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080i_50.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 8://r_1080i_60
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080i_60.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 9://r_1080P_50
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080P_50.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 10://r_1080P_60
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1080P_60.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        // Cases 11 to 15 map in order to 800X600, 1024X768, 1280X800, 1280X1024
                        // and 1366X768.
                        case 11:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_800X600.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 12:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1024X768.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 13:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1280X800.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 14:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1280X1024.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        case 15:
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                r_1366X768.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            break;
                        default:
                            break;
                    }

                    // With AutoRatio on, the AutoRatio item is marked red as well as one of the
                    // ratio items below, so two ratio-area items can be red at once.
                    if (m_Setting.AutoRatio)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            AutoRatio.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    // This uses AspectRatio as it already stands; it is not worked out from the
                    // index here. Ratio 2 marks Menu4_3_Letter. Any ratio other than 2 or 3,
                    // including 4, marks 16:9.
                    if (m_Setting.AspectRatio == 2)
                    {

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Menu4_3_Letter.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    else if (m_Setting.AspectRatio == 3)
                    {

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Menu16_10.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {

                        // Menu4_3_Pan is reset above but is not marked red by any branch in this
                        // method.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            Menu16_9.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the whole loop inside one dispatcher call, so every key is applied on the UI thread
        /// in a single pass. The calling thread waits until the pass finishes. Compared with
        /// OnReturnGetRes, it also handles "AirViewAddress", maps a radio band of 0 to "Not
        /// available", and treats "Res" as a setting to apply rather than a menu to repaint.
        /// </summary>
        private void OnReturnGetPlayerAttributes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {

            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (KeyValuePair<string, object> kvp in InData)
                {
                    Console.WriteLine("Key = {0}, Value = {1}",
                       kvp.Key, kvp.Value);
                    if (kvp.Key == "Type")
                    {
                        if ((Int32)kvp.Value == 0)
                        {
                            m_Setting.ResolutionType = 1;
                        }
                        else
                        {
                            m_Setting.ResolutionType = 0;
                        }
                    }
                    else if (kvp.Key == "Mute")
                    {
                        // isMute changes during the same pass that handles "Volume". Whether the
                        // slider moves therefore depends on whether "Mute" is enumerated before
                        // "Volume".
                        if ((Int32)kvp.Value == 0)    //Mute off
                        {
                            isMute = false;
                            //Show Volume icon
                            System.Uri resourceUri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", System.UriKind.Absolute);
                            System.Windows.Media.ImageSource imageSource = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
                            this.imMute.Source = imageSource;
                            this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "PanelForm", "Mute");

                        }
                        else
                        {
                            //Show mute icon
                            isMute = true;
                            System.Uri resourceUri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Mute.png", System.UriKind.Absolute);
                            System.Windows.Media.ImageSource imageSource = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
                            this.imMute.Source = imageSource;
                            this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "PanelForm", "Unmute");
                        }
                    }
                    else if (kvp.Key == "Volume")
                    {
                        // Volume_num is always updated, so it keeps the last reported level to
                        // restore once mute is off.
                        Volume_num = Convert.ToInt32(kvp.Value);
                        if (!isMute)    //Mute off
                        {
                            this.VolumeSlider.Value = Volume_num;
                        }
                    }
                    else if (kvp.Key == "RadioBand")
                    {
                        // Example: 0 gives "Not available", 2 gives "2.4 GHz" and 5 gives "5 GHz".
                        // Any other value, such as 1, reads the localized text through
                        // Functions.ini.
                        if ((Int32)kvp.Value == 0)
                        {
                            m_Setting.m_RadioBand = "Not available";
                        }
                        else if ((Int32)kvp.Value == 2)
                        {
                            m_Setting.m_RadioBand = "2.4 GHz";
                        }
                        else if ((Int32)kvp.Value == 5)
                        {
                            m_Setting.m_RadioBand = "5 GHz";
                        }
                        else
                        {
                            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                            {
                                GetIniFile iniFunctions = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                                m_Setting.m_RadioBand = GuiService.GetDefaultGuiService().GetLanuageString(iniFunctions.GetStrValue("PanelForm", "RADIO_BAND_OTHER", "STATION_MODE"), "PanelForm", "Station Mode");
                                iniFunctions.Dispose();
                            }
                            else
                            {
                                // Returns from the dispatched lambda, so the remaining keys in
                                // InData are not applied in this pass.
                                return;
                            }
                        }
                    }
                    else if (kvp.Key == "AirViewAddress")
                    {
                        // An empty value leaves m_AirViewAddress unchanged, so an address received
                        // earlier survives a later reply that carries none.
                        string temp = Convert.ToString(kvp.Value);
                        Boolean bIs = false;
                        if (temp != null && !temp.Equals(""))
                            bIs = true;
                        if (bIs)
                            m_AirViewAddress = temp;
                    }
                    else if (kvp.Key == "Res")
                    {
                        // Same index-to-ratio table as OnInitRatio. For example, 15 gives 4, 14
                        // gives 2 and 13 gives 3, while an unknown index keeps the current ratio.
                        if (m_Setting.AutoRatio)
                        {
                            switch ((Int32)kvp.Value)
                            {
                                case 1://r_NTSC
                                case 2://r_PAL
                                case 3://r_480P
                                case 4://r_576P
                                case 5://r_720P_50
                                case 6://r_720P_60
                                case 7://r_1080i_50
                                case 8://r_1080i_60
                                case 9://r_1080P_50
                                case 10://r_1080P_60
                                case 15://r_1366X768
                                    m_Setting.AspectRatio = 4;
                                    break;
                                case 11://800*600
                                case 12://1024*768
                                case 14://1280*1024
                                    m_Setting.AspectRatio = 2;
                                    break;
                                case 13://1280*800
                                    m_Setting.AspectRatio = 3;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Stored and sent whether or not AutoRatio is on, as in OnInitRatio.
                        m_Setting.ResolutionIndex = (Int32)kvp.Value;
                        SendRTD1185Res(m_Setting.ResolutionIndex);
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
    #region "user32"

        /// <summary>  
        /// Low level keyboard proc (does all the work)  
        /// </summary>  
        public static int LowLevelKeyboardProc(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam)  
        {  
            // 0x100 and 0x104 are the Win32 key-down and system-key-down messages, and 0x101 and
            // 0x105 are the matching key-up messages. The system variants are handled so the flags
            // also follow keys pressed while Alt is held.
            Int64 nParam = wParam.ToInt64();  
            switch (nParam)  
            {  
                // Key codes 91 and 92 are the left and right Windows keys, and both share one
                // flag. Releasing either one clears it, even if the other is still held.
                case 0x100:  
                case 0x104:  
                    // Windows key down  
                    if (lParam.vkCode == 91 || lParam.vkCode == 92)  
                    bWinkeyDown = true;  
                    //P key  
                    if (lParam.vkCode == 80)  
                    bPKeyDown = true;  
                    break;  
                case 0x101:  
                case 0x105:  
                    // Windows key up  
                    if (lParam.vkCode == 91 || lParam.vkCode == 92)  
                    bWinkeyDown = false;  
                    if (lParam.vkCode == 80)  
                    bPKeyDown = false;  
                    break;  
            }  
            // Every event is passed to the next hook, and its result is returned, so this callback
            // only records key state and never blocks a keystroke.
            return CallNextHookEx(hHook, nCode, (IntPtr)wParam, ref lParam); 
        }  
    #endregion 
        /// <summary>
        /// true installs the hook once, guarded by hHook being 0, and false removes it. hHook is
        /// shared static state: it is non-zero exactly while this code believes a hook is
        /// installed.
        /// </summary>
        private void KeyHook(bool bKeyHook)
        {
            if (bKeyHook)
            {
                if (hHook == 0)
                {
                    // The Process and ProcessModule objects are disposed once the module handle
                    // has been obtained. The hook itself stays installed until UnhookWindowsHookEx
                    // is called.
                    using (Process curProcess = Process.GetCurrentProcess())
                    using (ProcessModule curModule = curProcess.MainModule)
                    {
                        // The delegate is kept in a field so the garbage collector does not free
                        // it while native code still holds a pointer to it. A delegate that lives
                        // only in a local variable could be collected and crash the callback.
                        LowLevelKeyboardProcedure = new LowLevelKeyboardProcDelegate(LowLevelKeyboardProc);
                        // Thread id 0 with the process's main-module handle asks for a low-level
                        // hook that sees keyboard input system-wide.
                        hHook = SetWindowsHookEx(
                          WH_KEYBOARD_LL,
                          LowLevelKeyboardProcedure,
                          GetModuleHandle(curModule.ModuleName), 0);
                    }
                    // On failure hHook stays 0, so a later KeyHook(true) call tries again. The
                    // warning text comes from Functions.ini; if that file is missing, the failure
                    // passes silently.
                    if (hHook == 0)
                    {
                        if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                        {
                            GetIniFile iniFunctions = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            String strWarning = GuiService.GetDefaultGuiService().GetLanuageString(iniFunctions.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
                            String strFailed = GuiService.GetDefaultGuiService().GetLanuageString(iniFunctions.GetStrValue("PanelForm", "MESSAGEBOX_KEY_HOOK_FAILED_WARNING", "KEY_HOOK_FAILED_WARNING"), "PanelForm", "SetWindowsHookEx Failed");
                            iniFunctions.Dispose();
                            MessageBox.Show(strFailed, strWarning);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                // Does nothing when no hook is installed, so calling KeyHook(false) twice is
                // harmless.
                if (hHook != 0)
                    if (!UnhookWindowsHookEx(hHook))    // Close hook
                    {
                        if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                        {
                            GetIniFile iniFunctions = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            String strWarning = GuiService.GetDefaultGuiService().GetLanuageString(iniFunctions.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
                            String strFailed = GuiService.GetDefaultGuiService().GetLanuageString(iniFunctions.GetStrValue("PanelForm", "MESSAGEBOX_KEY_UNHOOK_WARNING", "KEY_UNHOOK_FAILED_WARNING"), "PanelForm", "KeyUnhook failed!");
                            iniFunctions.Dispose();
                            MessageBox.Show(strFailed, strWarning);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Cleared only after a successful unhook. If unhooking fails, the old
                        // handle is kept and a later KeyHook(false) can retry.
                        hHook = 0;
                    }
            }
        }
        /// <summary>
        /// Handles a remote-control play/pause request. Admin users go to whichever admin panel
        /// m_AdminPanelMode selects: 0 for m_AdmControlPanel, 1 for m_NewAdmControlPanel, and any
        /// other mode does nothing. BeginInvoke queues the work and returns at once, unlike the
        /// blocking Invoke used above. The request is dropped unless the play image is both visible
        /// and enabled, so a press that is not available on screen is ignored.
        /// </summary>
        private void OnSuspendFromRC(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            if (m_Server.isAdm)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (InitWindow.m_AdminPanelMode == 0)
                    {
                        if (InitWindow.m_AdmControlPanel.imPlay.IsVisible && InitWindow.m_AdmControlPanel.imPlay.IsEnabled)
                        {
                            // The click handler is called with null sender and arguments, so it
                            // must not depend on either.
                            InitWindow.m_AdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
                        }
                    }
                    else if (InitWindow.m_AdminPanelMode == 1)
                    {
                        if (InitWindow.m_NewAdmControlPanel.imPlay.IsVisible && InitWindow.m_NewAdmControlPanel.imPlay.IsEnabled)
                        {
                            InitWindow.m_NewAdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
                        }
                    }
                    
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (imPlay.IsVisible && imPlay.IsEnabled)
                    {
                        // Non-admin users call ExecutePlay directly, not the image's click
                        // handler.
                        ExecutePlay();
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Mirrors OnSuspendFromRC for the stop control, with the same admin-panel selection and
        /// visible-and-enabled check. Here the non-admin path also goes through the image's click
        /// handler, called with null arguments.
        /// </summary>
        private void OnStopFromRC(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            if (m_Server.isAdm)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (InitWindow.m_AdminPanelMode == 0)
                    {
                        if (InitWindow.m_AdmControlPanel.imStop.IsVisible && InitWindow.m_AdmControlPanel.imStop.IsEnabled)
                        {
                            InitWindow.m_AdmControlPanel.imStop_MouseLeftButtonDown(null, null);
                        }
                    }
                    else if (InitWindow.m_AdminPanelMode == 1)
                    {
                        if (InitWindow.m_NewAdmControlPanel.imStop.IsVisible && InitWindow.m_NewAdmControlPanel.imStop.IsEnabled)
                        {
                            InitWindow.m_NewAdmControlPanel.imStop_MouseLeftButtonDown(null, null);
                        }
                    }
                    
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (imStop.IsVisible && imStop.IsEnabled)
                    {
                        imStop_MouseLeftButtonDown(null, null);
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        private void cbBroadcast_Checked(object sender, RoutedEventArgs e)
        {
            // The check box state is copied into m_bBCasExtransmit; unchecking clears it again
            // below.
            m_bBCasExtransmit = true;
        }

        private void cbBroadcast_Unchecked(object sender, RoutedEventArgs e)
        {
            m_bBCasExtransmit = false;
        }
        /// <summary>
        /// The scheme is written before ConfCtrl_Click runs, so anything that call reads from
        /// m_Setting already holds 0, the basic panel. The admin handler below writes 1.
        /// </summary>
        private void MenuConfCtrl_BasicPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 0;
            this.ConfCtrl_Click(sender, e);
        }

        private void MenuConfCtrl_AdminPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 1;
            this.ConfCtrl_Click(sender, e);
        }

        /// <summary>
        /// Wires the conference-control menu from the ConferencePanel value in Functions.ini. With
        /// 0, the two sub-items each get their own handler. With 1 or 2, the parent item itself
        /// opens the basic or the admin panel. Without the ini file, or with any other value, no
        /// handler is attached. Each call adds handlers again, so calling it twice makes one click
        /// run a handler twice.
        /// </summary>
        private void MenuConfPanelSwitch()
        {
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile iniFunctions = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                try
                {
                    // A failed read is swallowed, and ContrlPanel then keeps whatever value it
                    // held before.
                    ContrlPanel = iniFunctions.GetIntValue("MenuMode", "ConferencePanel", 0);
                }
                catch
                {

                }
                if (ContrlPanel == 0)
                {
                    MenuConfCtrl_BasicPanel.Click += new RoutedEventHandler(MenuConfCtrl_BasicPanel_Click);
                    MenuConfCtrl_AdminPanel.Click += new RoutedEventHandler(MenuConfCtrl_AdminPanel_Click);
                }
                else if (ContrlPanel == 1)
                {
                    MenuConfCtrl.Click += new RoutedEventHandler(MenuConfCtrl_BasicPanel_Click);
                    // Removing the sub-items makes the parent a single command that runs the
                    // attached handler, instead of opening the two-item submenu.
                    MenuConfCtrl.Items.Clear();
                }
                else if (ContrlPanel == 2)
                {
                    MenuConfCtrl.Click += new RoutedEventHandler(MenuConfCtrl_AdminPanel_Click);
                    MenuConfCtrl.Items.Clear();
                }
            }
        }
    }
}
