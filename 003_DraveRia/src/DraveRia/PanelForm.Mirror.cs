/*
 * Keeps the panel's attendee list in step with the server's joiners, and starts, suspends, resumes
 * and stops the screen-mirror feature on this host or on a chosen joiner. It also restores the
 * panel's images and menus to their idle or playing look. Server callbacks for commands and joiner
 * changes are run through Dispatcher.Invoke before they touch any control. Three fields link the
 * methods: selecting a list entry sets TransferredJoinerName, StartMirror reads it to choose a
 * local or joiner start and records the joiner in m_Presenter, and StopMirror uses m_Presenter to
 * pick the matching stop call. Failed results go to ShowNSSError, which builds a localized message
 * from Functions.ini.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Threading;
using NSSModel;
using IxroVo;
using System.Net;
using TalviVel;
using System.IO;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32;

namespace DraveRia
{
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Rebuilds the list from m_Server.Joiners in enumeration order. The joiner whose key
        /// matches the login record's owner ID, compared after ToLower so case is ignored, is shown
        /// with an " (Admin)" suffix and selected. Its original-cased key is stored in AdminName
        /// and shown as presenter. If no key matches, nothing is selected and AdminName keeps
        /// whatever value it had before.
        /// </summary>
        private void RefreshAttendeeList()
        {
            // Counts the entries added so far, so it always equals the index of the item being
            // added.
            int nListIndex = 0;
            AttendeeList.Items.Clear();
            foreach (KeyValuePair<string, object> j in m_Server.Joiners)
            {
                string key = j.Key.ToLower();
                string owner = m_Server.GetCurrentLoginRecord().m_OwnerID.ToLower();
                if (key == owner)
                {
                    AdminName = j.Key;
                    string str = AdminName + " (Admin)";
                    AttendeeList.Items.Add(str);
                    // Selecting by index raises SelectionChanged on the list, as WPF does whenever
                    // the selection changes.
                    AttendeeList.SelectedIndex = nListIndex;
                    lbPresenterName.Content = AdminName;
                }
                else
                {
                    AttendeeList.Items.Add(j.Key);
                }
                ++nListIndex;
            }
        }

        /// <summary>
        /// Handles a command dictionary. Only the "index" key is acted on. A value of "PageUp" or
        /// "PageDown" is replayed as a keystroke, and any other value steps the aspect-ratio
        /// setting one place. OutData is not written.
        /// </summary>
        private void OnGetCommand(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info = InData;
            // All work is done in this delegate so that m_Setting and the aspect-ratio calls run
            // on the window's dispatcher thread.
            Action action = delegate
            {
                int aspectRatio;
                foreach (var item in info)
                {
                    Console.WriteLine("Key = {0}, Value = {1}", item.Key, item.Value);
                    if (item.Key == "index")
                    {
                        // The value under "index" must be a string or null; any other type makes
                        // this cast throw inside the dispatched action.
                        if ((string)item.Value == "PageUp")
                        {
                            // SendWait sends the key to whichever window is active and waits until
                            // it has been processed.
                            System.Windows.Forms.SendKeys.SendWait("{PGUP}");
                        }
                        else if ((string)item.Value == "PageDown")
                        {
                            System.Windows.Forms.SendKeys.SendWait("{PGDN}");
                        }
                        else
                        {
                            // Cycle order: auto, then 2, 3, 4, then back to auto with AspectRatio
                            // 0. For example, AspectRatio 4 with auto off becomes 5, which exceeds
                            // 4, so it resets to 0 and auto is turned on. The next step then goes
                            // to 2, so ratio 1 is never reached from this cycle.
                            if (m_Setting.AutoRatio == true)
                            {
                                m_Setting.AspectRatio = 2;
                                m_Setting.AutoRatio = false;
                            }
                            else
                            {
                                m_Setting.AspectRatio += 1;
                                if (m_Setting.AspectRatio > 4)
                                {
                                    m_Setting.AspectRatio = 0;
                                    m_Setting.AutoRatio = true;
                                }
                            }
                            // When FeatureStatus is not 2, only the stored setting changes and
                            // nothing is sent.
                            if (m_Server.FeatureStatus == 2) // velriTia on playback
                            {
                                if (m_Setting.AutoRatio == true)
                                {
                                    // In auto mode the ratio comes from GetTxAspectRatio. Entering
                                    // auto just set AspectRatio to 0, so any nonzero value
                                    // returned here is applied and then stored.
                                    aspectRatio = GetTxAspectRatio();
                                    if (aspectRatio != m_Setting.AspectRatio)
                                    {
                                        setAspectRatio(aspectRatio);
                                        m_Setting.AspectRatio = aspectRatio;
                                    }
                                }
                                else
                                {
                                    setAspectRatio(m_Setting.AspectRatio);
                                }
                            }
                        }
                    }
                }
            };
            // Invoke is synchronous: the caller blocks until the action has run at ApplicationIdle
            // priority, which is after pending input and render work.
            Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Puts the panel back into its idle state. It resets the background, disables Stop, shows
        /// or hides menus for the current control mode, restores the Play button and checks the
        /// monitors. A non-admin in client-control mode leaves early, so the menu, tooltip and
        /// monitor steps below are skipped for that user.
        /// </summary>
        public void ResetUI()
        {
            Uri uri11;
            ImageSource imgSource11;
            // Image paths are built from the application's base directory, so the UI\Default
            // folder must sit next to the executable.
            uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute);
            imgSource11 = new BitmapImage(uri11);
            imBackground.Source = imgSource11;
            imStop.IsEnabled = false;
            if (m_Server.CurrentControlMode == (byte)NSSServer.ControlType.kClientControl)
            {
                if(m_Server.isAdm == false)
                {
                    imPlay.Visibility = Visibility.Hidden;

                    // A missing or unreadable image is swallowed here so that the early return
                    // below still happens.
                    try
                    {
                        // When the connect-status image is shown it gets the disconnected logo;
                        // otherwise the background is loaded again.
                        if(imConnectStatus.Visibility == Visibility.Visible)
                        {
                            uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute);
                            imgSource11 = new BitmapImage(uri11);
                            imConnectStatus.Source = imgSource11;
                        }
                        else
                        {
                            uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute);
                            imgSource11 = new BitmapImage(uri11);
                            imBackground.Source = imgSource11;
                        }

                    }
                    catch { }                    


                    return;
                }
                else
                {
                    // Admin in client-control mode: the disable-conference-control and
                    // password-management menus are shown, and the conference-control menu is
                    // hidden.
                    MenuDisableConfCtrl.Visibility = Visibility.Visible;
                    MenuConfCtrl.Visibility = Visibility.Hidden;
                    MenuAdmPwdManagement.Visibility = Visibility.Visible;
                }
            }
            else if (m_Server.CurrentControlMode == (byte)NSSServer.ControlType.kServerControl)
            {
                // Server-control mode shows the inverse set of these three menus.
                MenuDisableConfCtrl.Visibility = Visibility.Hidden;
                MenuConfCtrl.Visibility = Visibility.Visible;
                MenuAdmPwdManagement.Visibility = Visibility.Hidden;
            }
            // Reached in client-control mode only by an admin, because non-admins returned above.
            // Server-control mode leaves Drop and Play visibility as they were.
            if (m_Server.CurrentControlMode == (byte)NSSServer.ControlType.kClientControl)
            {
                imDrop.Visibility = Visibility.Visible;
                imPlay.Visibility = Visibility.Visible;
            }

            // Functions.ini supplies the lookup key for each localized string. GetStrValue falls
            // back to "PLAY", and GetLanuageString falls back to "Play".
            TalviVel.GetIniFile GetINIValue = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play.png", UriKind.Absolute);
            imgSource11 = new BitmapImage(uri11);
            imPlay.Source = imgSource11;
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
            imPlay.IsEnabled = true;
            // The menu is only ever made visible here; a false flag does not hide it.
            if (isAllowAdvanceSetting == true)
            {
                MenuAdvOptions.Visibility = Visibility.Visible;
            }
            // Same connect-status choice as in the non-admin branch, repeated for the paths that
            // reach this point.
            try
            {
                if (imConnectStatus.Visibility == Visibility.Visible)
                {
                    uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute);
                    imgSource11 = new BitmapImage(uri11);
                    imConnectStatus.Source = imgSource11;
                }
                else
                {
                    uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute);
                    imgSource11 = new BitmapImage(uri11);
                    imBackground.Source = imgSource11;
                }

            }
            catch { }

            

            MenuZoomIn.Visibility = Visibility.Hidden;
            MirrorSpecificArea.Visibility = Visibility.Hidden;
            BackToMirror.Visibility = Visibility.Hidden;

            // When stream-mode switching is allowed, its menu is hidden and the streaming mode is
            // reset to 0.
            if (isAllowStreamModeSwitch == true)
            {
                MenuStreamMode.Visibility = Visibility.Hidden;
                m_Setting.StreamingMode = 0;
            }

            MenuCurrentMode.Visibility = Visibility.Hidden;
            MenuPC2TVMode.Visibility = Visibility.Visible;

            // Runs last so the extend-display option reflects the current monitor count.
            CheckMonitors();

        }

        /// <summary>
        /// The extend-display option is shown only with more than one monitor, isAllowMirrorExtend
        /// set and MirrorMode 0. For example, one monitor with MirrorMode 0 hides the option,
        /// forces kSM_MirrorMode and sets MirrorDisplay to 0. Two monitors with MirrorMode 1 show
        /// MenuExtend and hide the option.
        /// </summary>
        private void CheckMonitors()
        {
            int monitorCount = System.Windows.Forms.SystemInformation.MonitorCount;

            if(monitorCount > 1 && isAllowMirrorExtend && m_Setting.MirrorMode == 0)
            {
                MirrorExtendDisplay.Visibility = Visibility.Visible;
            }
            else
            {
                if(m_Setting.MirrorMode == 0)
                {
                    // m_ScreenMirror may not exist yet, so the mode is pushed only when it does.
                    // The stored setting is reset either way.
                    if(m_ScreenMirror != null)
                    {
                        m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                    }
                    
                    m_Setting.MirrorDisplay = 0;
                }
                else
                {
                    MenuExtend.Visibility = Visibility.Visible;
                }
                
                MirrorExtendDisplay.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Starts mirroring and reports any error in a dialog. In client-control mode, a selected
        /// joiner name other than this machine's host name means the feature is started on that
        /// joiner; the comparison is case-sensitive. In every other mode it starts locally.
        /// </summary>
        private void StartMirror()
        {
            bool bMetPriv = true;
            int result = 0;
            if (m_Server.CurrentControlMode == (int)NSSServer.ControlType.kClientControl)
            {
                if (TransferredJoinerName != Dns.GetHostName())
                {
                    bMetPriv = false;
                }
            }


            Dictionary<string, object> param = new Dictionary<string, object>();
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            // The back-channel and remote-cursor options are sent only when the login record's
            // version is at least 1.0 and isRxControlBackChannel is false.
            if (record.IsVersionGreaterThan_EqualTo(1, 0) && NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {

                param["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                param["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (bMetPriv)
            {
                // Clearing m_Presenter makes StopMirror later use the local StopFeature. "Force"
                // carries m_bOverwrite.
                m_Presenter = null;
                param["Force"] = m_bOverwrite;
                result = m_Server.StartFeature(m_ScreenMirror, param);
            }
            else
            {
                // The selected name must be a key in Joiners whose value is an NSSJoiner.
                m_Presenter = (NSSJoiner)m_Server.Joiners[TransferredJoinerName];
                NSSJoiner joiner = m_Presenter;
                // The status handler is moved from the server to the joiner, so status changes now
                // come from the presenter. Removing before adding keeps it from being attached
                // twice.
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                result = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror);

                // A negative result undoes the swap and clears m_Presenter, leaving the handlers
                // and state as they were before the call.
                if (result < 0)
                {
                    joiner.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }

                joiner = null;
            }


            // Called on every result; ShowNSSError itself ignores kNSSError_NoError.
            ShowNSSError(result);
        }

        /// <summary>
        /// Same steps as StartMirror, but the code is returned instead of shown, so the caller
        /// handles errors.
        /// </summary>
        public int StartMirrorWithResult()
        {
            bool bMetPriv = true;
            int result = 0;
            if (m_Server.CurrentControlMode == (int)NSSServer.ControlType.kClientControl)
            {
                if (TransferredJoinerName != Dns.GetHostName())
                {
                    bMetPriv = false;
                }
            }


            Dictionary<string, object> param = new Dictionary<string, object>();
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            if (record.IsVersionGreaterThan_EqualTo(1, 0) && NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {

                param["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                param["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (bMetPriv)
            {
                m_Presenter = null;
                param["Force"] = m_bOverwrite;
                result = m_Server.StartFeature(m_ScreenMirror, param);
            }
            else
            {
                m_Presenter = (NSSJoiner)m_Server.Joiners[TransferredJoinerName];
                NSSJoiner joiner = m_Presenter;
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                result = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror);

                if (result < 0)
                {
                    joiner.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }

                joiner = null;
            }

            return result;
        }

        /// <summary>
        /// Switches the encoder setup for presentation mode. The path depends on the
        /// PM_Property_Encoder_HasMFX264 property. With it, named filter and encoder values are
        /// posted when the mode is on, and VSCONFIG_DEFAULT when it is off. Without it, a
        /// rate-control option of 2 (on) or 1 (off) is posted. Either way the PowerPoint and Aero
        /// flags in m_Setting follow the mode.
        /// </summary>
        private void EnablePresentationMode(bool bPresentationMode)
        {
            bool bHasMFX264 = false;
            string vspfilter = VSCONFIG_DEFAULT;
            string videoencoder = VSCONFIG_DEFAULT;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            PropertyManagerManaged propMgr = PropertyManagerManaged.defaultPropertyManager();
            string strValue = "PM_Property_Encoder_HasMFX264";
            // Starts as false, so a property that is not set reads as absent. The property's value
            // must be a bool for the cast below.
            object objValue = false;
            propMgr.GetProperty(strValue, ref objValue);
            if ((bool)objValue != false)
            {
                bHasMFX264 = true;
            }

            if (bPresentationMode)
            {
                if (bHasMFX264)
                {
                    vspfilter = "VSP_Filter_IPPNV12";
                    videoencoder = "VideoStream_Encoder_Video_MFX264";
                }
                else
                {
                    dict.Add("PM_VS_VideoEncoder_Option_RateControl", 2);
                }
                m_Setting.m_bPowerPointPresentationMode = true;
                m_Setting.m_bDisableAero = true;
            }
            else
            {
                if (bHasMFX264)
                {
                    vspfilter = VSCONFIG_DEFAULT;
                    videoencoder = VSCONFIG_DEFAULT;
                }
                else
                {
                    dict.Add("PM_VS_VideoEncoder_Option_RateControl", 1);
                }
                m_Setting.m_bPowerPointPresentationMode = false;
                m_Setting.m_bDisableAero = false;
            }   

            NotificationManagerManaged notifMgr = NotificationManagerManaged.defaultNotificationManager();
            if (bHasMFX264)
            {
                // Set to true whenever the property is present, in both modes.
                m_Setting.m_bEnableHWEncoder = true;
                dict.Add("VALUE", videoencoder);
                notifMgr.PostNotification(PM_VSP_CONFIG_VSVIDEOENCODER_NAME, dict);
                // A fresh dictionary for each notification keeps the filter message from also
                // carrying the encoder's VALUE.
                dict = new Dictionary<string, object>();
                dict.Add("VALUE", vspfilter);
                notifMgr.PostNotification(PM_VSP_CONFIG_VSPFILTER_NAME, dict);
            }
            else
            {
                // On this path dict already holds the rate-control entry, so rate control and
                // flags (value 1) go out in one option-set notification.
                UInt32 requestedOptionFlags = 0;
                requestedOptionFlags |= 0x00000001;
                dict.Add("PM_VS_VideoEncoder_Option_Flags", requestedOptionFlags);
                string PM_VS_VideoEncoder_OptionSet_PMPlayer = "PM_VS_VideoEncoder_OptionSet_PMPlayer";
                notifMgr.PostNotification(PM_VS_VideoEncoder_OptionSet_PMPlayer, dict);
            }
            // Posted in every case, so the Aero option always follows m_bDisableAero.
            dict = new Dictionary<string, object>();
            dict.Add("VALUE", m_Setting.m_bDisableAero);
            notifMgr.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_AERO, dict);
        }

        /// <summary>
        /// The result is only logged; no dialog is shown. Suspend and resume always call the local
        /// feature methods, even when m_Presenter is set.
        /// </summary>
        private void SuspendMirror()
        {
            int result = m_Server.SuspendFeature(m_ScreenMirror);
            PMSystem.OutputDebugMessage_F("PanelForm - SuspendMirror - result = {0}", result);
        }

        private void ResumeMirror()
        {
            m_Server.ResumeFeature(m_ScreenMirror);
        }

        /// <summary>
        /// Uses the joiner stop when StartMirror recorded a presenter. A dialog is shown only for a
        /// negative result. m_Presenter and the moved status handler are left as they are.
        /// </summary>
        public void StopMirror()
        {
            int result = 0;
            if (m_Presenter == null)
            {
                result = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                result = m_Server.StopJoinerFeature(m_Presenter, m_ScreenMirror);            
            }
            if(result < 0)
            {
                ShowNSSError(result);
            }
        }

        /// <summary>
        /// Same choice as StopMirror, but the code is returned with no dialog.
        /// </summary>
        public int StopMirrorWithResult()
        {
            int result = 0;
            if (m_Presenter == null)
            {
                result = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                result = m_Server.StopJoinerFeature(m_Presenter, m_ScreenMirror);
            }

            return result;
        }

        #region EVENT MANAGEMENTS

        /// <summary>
        /// Turns the chosen entry into the mirroring target. An entry containing AdminName as a
        /// substring, such as the one with the " (Admin)" suffix, resolves to the bare AdminName.
        /// Other entries are used as they are. When the selection is cleared, for example by
        /// Items.Clear or by removing the selected item, the target falls back to AdminName and the
        /// presenter label is left unchanged.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AttendeeList.SelectedIndex != -1)
            {
                string tag = AttendeeList.SelectedItem.ToString();


                if (tag.Contains(AdminName))
                {
                    TransferredJoinerName = AdminName;
                }
                else
                {
                    TransferredJoinerName = tag;
                }

                lbPresenterName.Content = TransferredJoinerName;
            }
            else
            {
                TransferredJoinerName = AdminName;
            }
            // The drop-down list closes after any selection change, and its arrow image is
            // reloaded.
            AttendeeList.Visibility = Visibility.Hidden;
            try
            {
                Uri uri11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Drop.png", UriKind.Absolute);
                ImageSource imgSource11 = new BitmapImage(uri11);
                imDrop.Source = imgSource11;
            }
            catch { }

        }

        /// <summary>
        /// Shows a warning box for any result other than kNSSError_NoError. Without Functions.ini
        /// it returns without showing anything. The caption is the localized "Warning". The body
        /// defaults to the localized "Error" and, for known codes, becomes "&lt;Error
        /// Code&gt;(code): text". For example, kNSSErrorCode_PresenterExist with no translation
        /// gives the code followed by "-Occupied!" and "Please Wait...." on a second line.
        /// </summary>
        private void ShowNSSError(int result)
        {
            string filename = "PanelForm";

            if(result != (int)NSSError.kNSSError_NoError)
            {
                if(File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                {
                    return;
                }
               
                TalviVel.GetIniFile GetINIValue = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string strtmp_1 = GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "WARNING", "WARNING"), filename, "Warning");
                string strtmp_2 = GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "ERROR", "ERROR"), filename, "Error");
                string strCode = GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "ERROR_CODE", "ERROR_CODE"), filename, "Error Code");
                switch (result)
                {
                    case (int)NSSError.kNSSErrorCode_ArgError:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING"), filename, "-Argument error");
                        break;
                    case (int)NSSError.kNSSErrorCode_FeatureExist:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING"), filename, "-Feature exist");
                        break;
                    case (int)NSSError.kNSSErrorCode_FeatureNotSupport:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"), filename, "-Feature not support");
                        break;
                    case (int)NSSError.kNSSErrorCode_GenericError:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING"), filename, "-Generic error");
                        break;
                    case (int)NSSError.kNSSErrorCode_JoinerNotExist:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING"), filename, "-Joiner not exist");
                        break;
                    case (int)NSSError.kNSSErrorCode_OtherTaskInprogress:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"), filename, "-Other task in progress");
                        break;
                    case (int)NSSError.kNSSErrorCode_PresenterExist:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING"), filename, "-Occupied!\nPlease Wait....");
                        break;
                    case (int)NSSError.kNSSErrorCode_PresenterNotExist:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"), filename, "-Presenter not exist");
                        break;
                    case (int)NSSError.kNSSErrorCode_SendCommandFailed:
                        strtmp_2 = strCode + "(" + result.ToString() + "): " + GuiService.GetDefaultGuiService().GetLanuageString(GetINIValue.GetStrValue(filename, "MESSAGEBOX_KNSSERROR_FAILED_TO_SEND_COMMAND", "KNSSERROR_FAILED_TO_SEND_COMMAND"), filename, "-Failed to send command");
                        break;
                }

                // The ini reader is released before the modal box blocks.
                GetINIValue.Dispose();
                // Owned by this window, so the box is modal to the panel. ShowUp runs only after
                // it is closed.
                System.Windows.MessageBox.Show(this,
                        strtmp_2,
                        strtmp_1,
                        MessageBoxButton.OK,
                        MessageBoxImage.None);
                ShowUp();
            } 
        }

        /// <summary>
        /// State 0 adds the listed joiners, state 1 removes them, and any other state is ignored.
        /// The work runs synchronously on the dispatcher at ApplicationIdle.
        /// </summary>
        private void OnJoinersChanged(System.Object Sender, int State, Dictionary<string, object> changeList)
        {
            Action action = delegate
            {
                if (State == 0) //added
                {
                    AddJoiners(changeList);
                }
                else if (State == 1) // removed
                {
                    RemoveJoiners(changeList);
                }


            };
            this.Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Appends each key in its plain form at the end of the list, without the admin suffix and
        /// without a duplicate check.
        /// </summary>
        private void AddJoiners(Dictionary<string, object> changeList)
        {
            foreach (KeyValuePair<string, object> j in changeList)
            {
                AttendeeList.Items.Add(j.Key);
            }
        }

        /// <summary>
        /// Items.Remove drops the first entry equal to the key, so the admin's suffixed entry does
        /// not match its bare name. If the removed name is the current presenter label, the list
        /// scans from the end for the last entry containing AdminName and selects it. That raises
        /// the selection handler, which points TransferredJoinerName back at the admin.
        /// </summary>
        private void RemoveJoiners(Dictionary<string, object> changeList)
        {
            string selectedPresenter;

            foreach (KeyValuePair<string, object> j in changeList)
            {
                AttendeeList.Items.Remove(j.Key);
                selectedPresenter = lbPresenterName.Content.ToString();
                if (selectedPresenter == j.Key)
                {//if selectedPresenter logout, move highlight to admin
                    for (int i = AttendeeList.Items.Count - 1; i >= 0; --i)
                    {
                        if (AttendeeList.Items[i].ToString().Contains(AdminName) == true)
                        {
                            AttendeeList.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends SetResolution with the given Index to the playback controller. A failure is only
        /// written to the console, and the same value is then always posted through SendRTD1185Res.
        /// </summary>
        private void setResolution(int rRes)
        {
            string commandName = "SetResolution";
            Dictionary<string, object> input = new Dictionary<string, object>();

            input["Index"] = rRes;
            int result = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandName, input, 0);
            if (result != (int)NSSError.kNSSError_NoError)
            {
                Console.WriteLine("SetResolution failed!!!");
            }
            SendRTD1185Res(rRes);
        }

        /// <summary>
        /// Posts the value under "VALUE" in the PM_Desktop_RTD1185_Res notification.
        /// </summary>
        public void SendRTD1185Res(int iRes)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("VALUE", iRes);
            string msg = "PM_Desktop_RTD1185_Res";
            NotificationManagerManaged notifMgr = NotificationManagerManaged.defaultNotificationManager();
            notifMgr.PostNotification(msg, dict);
        }

        /// <summary>
        /// Applies fixed point sizes to the address, server, status and clock labels.
        /// </summary>
        public void ChangeFontSize()
        {
            lbAddress.FontSize = 12.0;
            lbServerName.FontSize = 12.0;
            lbServerStatus.FontSize = 10.0;
            lbStatus.FontSize = 10.0;
            lbTimeNow.FontSize = 9.0;
        }

        /// <summary>
        /// Reloads every skin image from UI\Default. FeatureStatus 2 selects the playing variants
        /// (Connecting logo or Background_Play, and Pause); any other status selects the idle ones
        /// (Background, Disconnect logo, Play). The outer catch-all means one missing unguarded
        /// file silently stops every load after it. The inner try blocks keep the drop arrow,
        /// company logo and volume images from doing that.
        /// </summary>
        public void LoadImage()
        {
            try
            {
                Uri uri;
                ImageSource imgSource;
                if (m_Server.FeatureStatus != 2)
                {
                    //background logo
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imBackground.Source = imgSource;

                    // When idle, the background is always reloaded and the status logo only when
                    // it is visible. When playing, exactly one of the two is updated.
                    if(imConnectStatus.Visibility == Visibility.Visible)
                    {
                        uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute);
                        imgSource = new BitmapImage(uri);
                        imConnectStatus.Source = imgSource;
                    }


                }
                else
                {
                    if(imConnectStatus.Visibility == Visibility.Visible)
                    {
                        uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connecting_logo.png", UriKind.Absolute);
                        imgSource = new BitmapImage(uri);
                        imConnectStatus.Source = imgSource;
                    }
                    else
                    {
                        uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background_Play.png", UriKind.Absolute);
                        imgSource = new BitmapImage(uri);
                        imBackground.Source = imgSource;
                    }
                    
                }

                try
                {
                    //Drop Menu
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Drop.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imDrop.Source = imgSource;
                }
                catch { }

                if (m_Server.FeatureStatus != 2)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imPlay.Source = imgSource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imPlay.Source = imgSource;
                }

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Setup.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imSetup.Source = imgSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\About.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imAbout.Source = imgSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Min.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imMin.Source = imgSource;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Exit.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imClose.Source = imgSource;

                //Annotator
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\annotator.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imAnnotator.Source = imgSource;

                //Conference
                if (imConference.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Conference.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imConference.Source = imgSource;
                }

                //Document Share
                if (imDocShare.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imDocShare.Source = imgSource;
                }

                //Air View
                if(imAirView.Visibility == Visibility.Visible)
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imAirView.Source = imgSource;
                }
                else
                {
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView_D.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imAirView.Source = imgSource;
                }


                // Stop always receives its "_D" image here, matching ResetUI disabling it.
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop_D.png", UriKind.Absolute);
                imgSource = new BitmapImage(uri);
                imStop.Source = imgSource;

                try
                {
                    //Company logo
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Company_logo.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imLogo.Source = imgSource;
                }
                catch { }

                try
                {
                    //Mute
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Volume.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imMute.Source = imgSource;

                    //Volume control
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeUp.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imVolumeUp.Source = imgSource;

                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\VolumeDown.png", UriKind.Absolute);
                    imgSource = new BitmapImage(uri);
                    imVolumeDown.Source = imgSource;
                }
                catch { }
            }
            catch { }
        }
        #endregion
    }
}
