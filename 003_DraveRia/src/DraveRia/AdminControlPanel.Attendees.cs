/*
 * Keeps the admin panel's attendee list, joiner count label, dongle LEDs and desktop preview in
 * step with joiners that the server reports. Server callbacks may arrive off the UI thread, so
 * OnJoinersChanged marshals them through the Dispatcher before AddJoiners or RemoveJoiners touch
 * any controls. Selecting a row starts a preview through a per-joiner cache of JoinerPreviewer
 * objects, and m_CurrentPreviewer holds the one preview that is running. Removing a joiner takes
 * its previewer out of that cache and stops it if it is the current one. Localized text for the
 * count label and for error dialogs comes from Functions.ini in the UI folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using NSSModel;

using TalviVel;
using System.Windows.Interop;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class AdminControlPanel : Window
    {
        #region Event handler
        private void setAspectRatio(int rRatio)
        {
            // The command name and a single "Index" entry are passed to the playback controller
            // through the command assistant; a nonzero result is only written to the console and
            // is not shown to the user.
            string funName = "SetAspectRatio";

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Index", rRatio);
            int result = m_CommandAssistant.IssueTo(m_Server.PlaybackController, funName, param, 0, false,false);
            if (result != 0)
            {
                System.Console.WriteLine("SetAspectRatio failed!!!");
            }
        }
        /// <summary>
        /// Decides which display controls are visible from the monitor count, isAllowMirrorExtend
        /// and the saved MirrorMode.
        /// </summary>
        private void CheckMonitors()
        {
            int monCount = System.Windows.Forms.SystemInformation.MonitorCount;
            // With two or more monitors, extend allowed and MirrorMode 0, the mirror/extend
            // chooser is shown and the method returns early, so the Collapsed line at the end is
            // skipped.
            if (monCount > 1 && isAllowMirrorExtend)
            {
                //enable dual option
                if (m_Setting.MirrorMode == 0)
                {
                    MirrorExtendDisplay.Visibility = Visibility.Visible;
                    return;
                }
            }

            // Reached with a single monitor, when extend is not allowed, or when MirrorMode is not
            // 0; in every one of these cases the chooser ends up collapsed.
            if (m_Setting.MirrorMode == 0)
            {
                if (m_ScreenMirror != null)
                {
                    //Mirror mode
                    m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                }

                //default display 1 (primary monitor in MirrorMode mode)
                m_Setting.MirrorDisplay = 0;
            }
            else
            {
                //show extend controls
                MenuExtend.Visibility = Visibility.Visible;
            }

            MirrorExtendDisplay.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Hands the shared m_ScreenMirror object back through the ref parameter when the server
        /// asks for the screen-mirror feature; any other feature id leaves bindingFeature as the
        /// caller passed it.
        /// </summary>
        private void OnNSSServerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {

            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                bindingFeature = m_ScreenMirror;
                
            }
        }
        private void OnJoinerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {

            // The sender is taken to be the presenting joiner, and the status handler is moved
            // from the server to it. Each call adds the handler to the joiner again, while
            // removing it from the server has no effect once it is already gone.
            m_Presenter = (NSSJoiner)Sender;
            m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
            m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                bindingFeature = m_ScreenMirror;
            }
        }
        private void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {
            // Invoke blocks the calling thread until the UI thread runs the delegate at
            // ApplicationIdle priority. State 0 adds joiners, 1 removes them, and any other value
            // is ignored.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (State == 0)
                {
                    AddJoiners(changeList);
                }
                else if (State == 1)
                {
                    RemoveJoiners(changeList);
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

        }
        private void AddJoiners(Dictionary<string, object> changeList)
        {
            // Both label strings must be loaded before any row is added. If Functions.ini is
            // missing the method returns early, so no rows are added and no LEDs change.
            GetIniFile ini = null;
            string lang_Joiner;
            string lang_Joiners;

            // Get local language string
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                // GetLanuageString() is a member function of GuiService.
                lang_Joiner = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
                lang_Joiners = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
            }
            else
            {
                return;
            }
            ini.Dispose();

            foreach (KeyValuePair<string, object> incomingItem in changeList)
            {

                // Each key in changeList becomes one row. JoinerName keeps the full key, which
                // RemoveJoiners and the previewer cache match on, while AttendListJoinerName holds
                // the shortened display form when getSubString returns one.
                AttendeeInfoForListBox aifItem = new AttendeeInfoForListBox();
                aifItem.JoinerName = incomingItem.Key;
                aifItem.InfoPicPath = null;

                if (getSubString(incomingItem.Key) == null)
                {
                    aifItem.AttendListJoinerName = incomingItem.Key;
                }
                else
                {
                    aifItem.AttendListJoinerName = getSubString(incomingItem.Key);
                }

                AttendeeList.Items.Add(aifItem);

                // In ViewShare mode a joiner with a known role turns its dongle LED on; the Host
                // role lights the Ring LED rather than a Host LED.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    Utility.eRole role = GetRoleEnumValue(aifItem.JoinerName);
                    if (role != Utility.eRole.None)
                    {
                        if (role == Utility.eRole.Host)
                            DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_ON);
                        else
                            DongleControl.SetDongleLed(role, Utility.eLedAction.LED_ON);
                    }
                }
            }

            // The count is taken from m_Server.Joiners, not from the list rows. Exactly 1 uses the
            // singular label and every other count, 0 included, uses the plural. For example, with
            // 3 joiners and joinerCountType false the label reads "3 " followed by lang_Joiners;
            // with joinerCountType true it shows only the number.
            if (m_Server.Joiners.Count == 1)
            {
                this.lbJoinerCount.Content = "1";
                if (!joinerCountType)
                {
                    this.lbJoinerCount.Content = this.lbJoinerCount.Content + " " + lang_Joiner;
                }
            }
            else
            {
                this.lbJoinerCount.Content = m_Server.Joiners.Count.ToString();
                if (!joinerCountType)
                {
                    this.lbJoinerCount.Content = this.lbJoinerCount.Content + " " + lang_Joiners;
                }

            }
        }
        private void RemoveJoiners(Dictionary<string, object> changeList)
        {
            GetIniFile ini = null;
            string lang_Joiner;
            string lang_Joiners;

            // Get local language string
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                // The same early return as in AddJoiners applies: without the ini file nothing is
                // removed from the list.
                ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                // GetLanuageString() is a member function of GuiService.
                lang_Joiner = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "LABEL_JOINER", "JOINER"), "AdminControlPanel", "Joiner");
                lang_Joiners = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "LABEL_JOINERCOUNT", "JOINERS"), "AdminControlPanel", "Joiners");
            }
            else
            {
                return;
            }
            ini.Dispose();

            foreach (KeyValuePair<string, object> removedItem in changeList)
            {
                AttendeeInfoForListBox aifItem = null;
                // Values in a removal list are NSSJoiner objects, which are matched on JoinerID
                // against each row's JoinerName. Only the first matching row is used.
                NSSJoiner removedJoiner = (NSSJoiner)removedItem.Value;
                int removedCount = 0;

                foreach (Object ob in AttendeeList.Items)
                {
                    aifItem = (AttendeeInfoForListBox)ob;
                    if (aifItem.JoinerName == removedJoiner.JoinerID)
                    {
                        ++removedCount;
                        break;
                    }
                }

                // removedCount is nonzero only when the inner loop hit break, so aifItem then
                // points at the matching row and not just at the last row scanned.
                if (removedCount > 0)
                {
                    // Stop Previewer and release resources associated with it.
                    JoinerPreviewer jp = ReleaseDesktopPreviewer(removedJoiner.JoinerID);
                    // ReleaseDesktopPreviewer only takes the previewer out of the cache. A preview
                    // is stopped here only if it is the one currently showing; a cached previewer
                    // that is not running is just dropped.
                    if (jp != null)
                    {
                        if (m_CurrentPreviewer == jp)
                        {
                            m_CurrentPreviewer.StopPreview();
                            m_CurrentPreviewer = null;
                        }
                    }
                    jp = null;

                    AttendeeList.Items.Remove(aifItem);

                    // Mirrors the LED-on logic in AddJoiners, including the Host-to-Ring mapping,
                    // so a departing joiner's LED turns off.
                    if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                    {
                        Utility.eRole role = GetRoleEnumValue(aifItem.JoinerName);
                        if (role != Utility.eRole.None)
                        {
                            if (role == Utility.eRole.Host)
                                DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_OFF);
                            else
                                DongleControl.SetDongleLed(role, Utility.eLedAction.LED_OFF);
                        }
                    }
                }
            }


            if (m_Server.Joiners.Count == 1)
            {
                this.lbJoinerCount.Content = "1";
                if (!joinerCountType)
                {
                    this.lbJoinerCount.Content = this.lbJoinerCount.Content + " " + lang_Joiner;
                }
            }
            else
            {
                this.lbJoinerCount.Content = this.m_Server.Joiners.Count.ToString();
                if (!joinerCountType)
                {
                    this.lbJoinerCount.Content = this.lbJoinerCount.Content + " " + lang_Joiners;
                }
            }
        }

        private void OnReturnSetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
        }


        /// <summary>
        /// Previewing is available only to the admin, and a cleared selection (index -1) does
        /// nothing.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(!m_Server.isAdm)
            {
                return;
            }
            if(AttendeeList.SelectedIndex == -1)
            {
                return;
            }

            // Re-selecting the index already recorded in m_AdmPanel_UserIndex is ignored. The
            // index is stored before the preview attempt, so selecting the same row again after a
            // failed start does not retry it.
            if (m_AdmPanel_UserIndex == AttendeeList.SelectedIndex)
            {
                return;
            }
            m_AdmPanel_UserIndex = AttendeeList.SelectedIndex;

            // Only one preview runs at a time, so the previous one is stopped before a new joiner
            // is looked at.
            if(m_CurrentPreviewer != null)
            {
                m_CurrentPreviewer.StopPreview();
                m_CurrentPreviewer = null;
            }


            AttendeeInfoForListBox aibItemSelected = (AttendeeInfoForListBox)AttendeeList.SelectedItem;
            string JoinerID = aibItemSelected.JoinerName;
            // The admin's own row, identified by containing m_AdmNameInAttendeeList, has no
            // preview, and refresh stays disabled for it.
            if (JoinerID.Contains(m_AdmNameInAttendeeList))
            {
                imRefresh.IsEnabled = false;
                return;
            }

            JoinerPreviewer jp = GetDesktopPreviewer(JoinerID);
            if (jp == null)
            {
                imRefresh.IsEnabled = false;
                return;
            }
            // The refresh control is enabled only when the preview actually starts, and only then
            // does this previewer become m_CurrentPreviewer.
            bool result = jp.StartPreview(imPreviewCanvas, AdminPreviewRefreshScheme);
            if (result)
            {
                imRefresh.IsEnabled = true;
                m_CurrentPreviewer = jp;
            }
            else
            {
                jp = null;
                imRefresh.IsEnabled = false;
            }
        }
        #endregion Event handler

        #region Admin Attendee Selector
        /// <summary>
        /// Returns the cached previewer for JoinerID, or creates, initializes and caches a new one.
        /// A missing key shows up as KeyNotFoundException and is treated as a cache miss.
        /// </summary>
        private JoinerPreviewer GetDesktopPreviewer(string JoinerID)
        {
            JoinerPreviewer result = null;
            try
            {
                result = m_DesktopPreviewers[JoinerID];
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                // ignore
            }

            // exist
            if (result != null)
                return result;

            result = new JoinerPreviewer(JoinerID, m_Server.GetPMSystem().m_PMPlayer, m_Server.PlaybackController);
            if (result == null)
                return null;

            // A previewer whose Init fails is not cached, so the next selection of that joiner
            // builds and initializes a fresh one.
            bool isOk = result.Init();
            if (!isOk)
            {
                result = null;
                return null;
            }

            // add
            m_DesktopPreviewers[JoinerID] = result;
            return result;
        }

        /// <summary>
        /// Removes JoinerID's previewer from the cache and returns it without stopping it, leaving
        /// the caller to decide whether it must be stopped; it returns null when none was cached.
        /// </summary>
        private JoinerPreviewer ReleaseDesktopPreviewer(string JoinerID)
        {
            JoinerPreviewer result = null;
            try
            {
                result = m_DesktopPreviewers[JoinerID];
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                // ignore
            }

            // not exist
            if (result == null)
                return null;

            // clear
            m_DesktopPreviewers.Remove(JoinerID);
            return result;
        }
        #endregion Admin Attendee Selector

        #region Core
        /// <summary>
        /// A result of 0 does nothing. Any other result shows a localized warning dialog, but only
        /// when Functions.ini exists; otherwise the method returns silently.
        /// </summary>
        private void ShowNSSError(int result)
        {
            string controlName = "AdminControlPanel";

            string lang_Warning;
            string lang_Error;
            string lang_ErrorCode;

            // if result is not Ok, show error message
            if (result != 0)
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile Ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

                    lang_Warning = GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "WARNING", "WARNING"), controlName, "Warning");
                    lang_Error = GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "ERROR", "ERROR"), controlName, "Error");
                    lang_ErrorCode = GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "ERROR_CODE", "ERROR_CODE"), controlName, "Error Code :");

                    // Each known code is shown as the error-code label, then the numeric result,
                    // then its description. For example, -3 yields lang_ErrorCode + "-3" + the
                    // joiner-not-exist text. Codes not listed keep the plain lang_Error text.
                    switch (result)
                    {
                        case -2:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING"), controlName, "-Argument error");
                            break;
                        case -6:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING"), controlName, "-Feature exist");
                            break;
                        case -5:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"), controlName, "-Feature not support");
                            break;
                        case -1:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING"), controlName, "-Generic error");
                            break;
                        case -3:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING"), controlName, "-Joiner not exist");
                            break;
                        case -7:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"), controlName, "-Other task in progress");
                            break;
                        case -8:
                            // -8 is the one case that logs its code to debug output and shows only
                            // the description, with no code prefix, in the dialog.
                            PMSystem.OutputDebugMessage_F("Error Code :" + result + "-Presenter exist");
                            lang_Error = GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING"), controlName, "-Occupied!\nPlease Wait....");
                            break;
                        case -4:
                            lang_Error = lang_ErrorCode + result + GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, "MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"), controlName, "-Presenter not exist");
                            break;
                        default:
                            break;
                    }
                    Ini.Dispose();
                }
                else
                {
                    return;
                }

                MessageBox.Show(lang_Error, lang_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                // The panel is shown again after the user dismisses the dialog.
                this.Show();
                return;
            }
        }
        #endregion
        #region Misc
        /// <summary>
        /// A null Attendee means the admin's own row, which is found by m_AdmNameInAttendeeList.
        /// </summary>
        private void ChangeAttendeeStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            AttendeeInfoForListBox aifItem = null;
            string JoinerName;
            if (Attendee == null) JoinerName = m_AdmNameInAttendeeList;
            else JoinerName = Attendee.JoinerID;

            // If no row matches, aifItem stays null and no row is changed.
            foreach (Object ob in AttendeeList.Items)
            {
                AttendeeInfoForListBox item = (AttendeeInfoForListBox)ob;
                if (item.JoinerName == JoinerName)
                {
                    aifItem = item;
                    break;
                }
                    
            }

            if (aifItem == null) return;

            // Status 5 clears the row's status icon and status 2 sets the play icon loaded from
            // the application's base directory. Any other status leaves the icon unchanged.
            switch (Status)
            {
                case 5:
                    aifItem.InfoPicPath = null;
                    break;
                case 2:
                    aifItem.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Status\\play.png"));
                    break;
            }
        }
        #endregion
    }
}
