/*
 * Handles the admin panel's reactions to the mirroring engine and to the user: status events from
 * the server or from the presenting joiner, joiners arriving and leaving, the playback, audio and
 * tool buttons, and the setup menu. The partial class's fields carry the state between these
 * handlers. m_SelectedJoiner says whose mirroring the panel follows, m_CurrentFeatureState decides
 * what play and stop clicks do, and m_Setting holds choices that later starts and engine
 * notifications read. Each change of m_SelectedJoiner goes through MoveStatusHandlers, so the two
 * status handlers stay with that joiner or with m_Server. Most button handlers first let
 * m_CurrentSceneController change the visuals, and most texts come from Functions.ini keys looked
 * up through GuiService.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxroVo;
using NSSModel;
using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// Playback, attendee list, menu and server event handlers of NewAdminControlPanel; the
    /// counterparts of AdminControlPanel.4, .5 and .6, with m_SelectedJoiner as the presenting joiner.
    /// </summary>
    public partial class NewAdminControlPanel : Window
    {
        #region Server events
        /// <summary>
        /// Runs on every feature state change of the server, or of m_SelectedJoiner while a joiner
        /// presents (the handler is moved to it by StartMirror and OnJoinerFeatureIncoming).
        /// </summary>
        private void MirrorStatusChanged(Object Sender, int oldValue, int newValue)
        {
            // Mirroring has ended, for the admin or for the presenting joiner. The row icon is
            // cleared while m_SelectedJoiner still names the presenter, because after it is reset
            // to null the same call would clear the admin's row instead.
            if (newValue == (int)FeatureState.kNSSServer_FeatureState_None)
            {
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);
                ChangeAttendeeStatusInAttendeeList(m_SelectedJoiner, newValue);

                // The handlers go back from the joiner to the server.
                if (m_SelectedJoiner != null)
                {
                    // After this the server raises the status events again, so the admin's next
                    // start is followed by the panel.
                    MoveStatusHandlers(m_SelectedJoiner, false);
                    m_SelectedJoiner = null;
                }

                // nLastPresenterIdx is set by the Running branch below, so a value above -1 means
                // a ViewShare presentation ran. It is reset to -1 at the end of this block, so the
                // LED reset runs once per presentation.
                if (InitWindow.MainPanel.nLastPresenterIdx > -1 && m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    // The stored index is turned back into the presenter's role, and that role
                    // decides which LED lights next.
                    Utility.eRole loRole = GetRoleEnumValue(InitWindow.MainPanel.nLastPresenterIdx);
                    if (m_Server.CurrentControlMode == (int)NSSServer.ControlMode.Conference)
                    {
                        // In conference control every session ends with the host LED off. Then, if
                        // this computer is the host and another role presented, that role's LED
                        // lights steadily. In any other case with known roles, the host LED rings.
                        DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);
                        if (m_Setting.m_erRole != Utility.eRole.None && loRole != Utility.eRole.None)
                        {
                            if (m_Setting.m_erRole == Utility.eRole.Host && loRole != Utility.eRole.Host)
                                DongleControl.SetDongleLed(loRole, Utility.eLedAction.LED_ON);
                            else
                                DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
                        }
                    }
                    InitWindow.MainPanel.nLastPresenterIdx = -1;
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                // While the panel is hidden, only the scene follows the preparing state. No
                // command or notification is sent, and the start is not cancelled.
                if (!this.IsVisible)
                {
                    if (m_CurrentSceneController != null)
                        m_CurrentSceneController.ChangeScene(newValue);
                    // Returning here also skips the m_CurrentFeatureState update at the end, so
                    // play and stop clicks still act on the previous state until the next change.
                    return;
                }

                // ret starts as success, so receivers of version 1.0 and later skip the command
                // block and go straight on to the notifications.
                int ret = NSSServer.NSS_SUCCESS;
                // The receiver version decides how the back channel and remote cursor choices are
                // delivered.
                BelongingsRecordManaged theLoginRecord = m_Server.GetCurrentLoginRecord();
                // Receivers below 1.0 take the back channel and remote cursor flags as commands;
                // later ones get them with the start request (StartMirror).
                if (theLoginRecord.IsVersionLessThan(1, 0))
                {
                    Dictionary<String, Object> loArgsDict = new Dictionary<string, object>();
                    loArgsDict["Enable"] = m_Setting.m_bUSBBackChannelEnable;
                    // The remote cursor command is issued only if the back channel command
                    // succeeded. A failure of either leaves ret non-zero, and the prepare is then
                    // cancelled below.
                    ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "USBBackChannelEnable", loArgsDict);
                    if (ret == NSSServer.NSS_SUCCESS)
                    {
                        loArgsDict = new Dictionary<string, object>();
                        loArgsDict["Enable"] = m_Setting.m_bRemoteCursorEnable;
                        ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "RemoteCursorEnable", loArgsDict);
                        if (ret != NSSServer.NSS_SUCCESS)
                            PMSystem.OutputDebugMessage("CMD_EnableRemoteCursor_ARG_Enable failed!!!");
                    }
                    else
                        PMSystem.OutputDebugMessage("CMD_EnableUSBBackChannel failed!!!");
                }

                // Reached with success either from a receiver of 1.0 or later or after both
                // commands were accepted.
                if (ret == NSSServer.NSS_SUCCESS)
                {
                    NotificationManagerManaged loNotificationManager = NotificationManagerManaged.defaultNotificationManager();
                    // When the receiver controls the back channel, no blending value is posted at
                    // all.
                    if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
                    {
                        // The cursor is blended into the frames unless the receiver draws it.
                        Dictionary<String, Object> loArgsDict = new Dictionary<String, Object>();
                        // The value is the inverse of the remote cursor choice: with remote cursor
                        // on, VALUE is false; with it off, VALUE is true.
                        loArgsDict.Add("VALUE", !m_Setting.m_bRemoteCursorEnable);
                        loNotificationManager.PostNotification("PM_Desktop_Config_Cursor_Blending", loArgsDict);
                    }

                    Dictionary<String, Object> loNDict = new Dictionary<String, Object>();
                    // Scale-down for high-DPI screens and auto-adjust are posted on every prepare,
                    // so the engine gets the current settings before the stream runs.
                    loNDict.Add("VALUE", m_Setting.m_bAutoScaleDown);
                    loNotificationManager.PostNotification("PM_VS_Scale_Down_HiDPI", loNDict);

                    Dictionary<String, Object> loRDict = new Dictionary<String, Object>();
                    loRDict.Add("VALUE", m_Setting.AutoAdj);
                    loNotificationManager.PostNotification("PM_Desktop_Auto_Adjust", loRDict);

                    // The stored presentation choice is applied again. EnablePresentationMode also
                    // writes it back to m_Setting and sets m_bDisableAero to match.
                    EnablePresentationMode(m_Setting.m_bPowerPointPresentationMode);

                    if (m_CurrentSceneController != null)
                        m_CurrentSceneController.ChangeScene(newValue);
                }
                else
                {
                    // The failing code goes to the server, which cancels the pending start. The
                    // scene is left as it was.
                    m_Server.CancelOperation(ret);
                }
            }
            else if (oldValue == (int)FeatureState.kNSSServer_FeatureState_Suspend && newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                // This branch comes before the plain Running branch, so a resume from suspend only
                // updates the scene. Mute, aspect ratio, LEDs and the row icon are set only on a
                // fresh start.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                // A fresh start has reached Running.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);

                // Aspect ratio and mute are pushed only while the admin's own screen is mirrored.
                if (m_SelectedJoiner == null)
                {
                    // The panel's mute state is sent again, so the receiver matches the mute
                    // button.
                    setAudioMute(isMute ? 1 : 0);
                    if (m_Setting.AutoRatio)
                    {
                        // With AutoRatio on, the ratio is measured from the mirrored display and
                        // stored. The stored ratio is then sent whether or not it is automatic.
                        int Ratio = GetTxAspectRatio();
                        if (Ratio != m_Setting.AspectRatio)
                            m_Setting.AspectRatio = Ratio;
                    }
                    setAspectRatio(m_Setting.AspectRatio);
                }
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    // The role of the current ViewShare presenter is turned into a joiner index
                    // and kept, so that the None branch can find the role again when the session
                    // ends.
                    Utility.eRole aViewRole = GetRoleEnumValue();
                    InitWindow.MainPanel.nLastPresenterIdx = GetJoinerIndex(aViewRole);

                    // The LED blinks while the presentation runs. A host admin makes another
                    // presenter's own LED blink; otherwise the ring LED blinks.
                    if (m_Server.CurrentControlMode == (int)NSSServer.ControlMode.Conference && m_Setting.m_erRole != Utility.eRole.None && aViewRole != Utility.eRole.None)
                    {
                        if (m_Setting.m_erRole == Utility.eRole.Host && aViewRole != Utility.eRole.Host)
                            DongleControl.SetDongleLed(aViewRole, Utility.eLedAction.LED_TWINKLE_ON);
                        else
                            DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_TWINKLE_ON);
                    }
                    // The stored index is written to the debug output.
                    PMSystem.OutputDebugMessage_F("Index: {0}", InitWindow.MainPanel.nLastPresenterIdx);
                }
                // The play icon goes on the presenter's row, which is the admin's row when
                // m_SelectedJoiner is null.
                ChangeAttendeeStatusInAttendeeList(m_SelectedJoiner, (int)FeatureState.kNSSServer_FeatureState_Running);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Suspend ||
                     newValue == (int)FeatureState.kNSSServer_FeatureState_Stopping)
            {
                // Suspend and stopping only change the scene; the row icon and LEDs stay as they
                // are until None or Running.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);
            }

            // The new state is stored for every branch that does not return early, and the list is
            // redrawn so that an icon changed above is shown.
            m_CurrentFeatureState = (FeatureState)newValue;
            AttendeeList.Items.Refresh();
        }

        /// <summary>
        /// Full-screen state of the server, or of m_SelectedJoiner while it presents: the
        /// full-screen button shows enter (0) or leave (1).
        /// </summary>
        private void FullScreenStatusChanged(Object Sender, int oldValue, int newValue)
        {
            // The state is kept for other handlers. Only the Full state shows the leave image;
            // every other value shows the enter image.
            m_CurrentFullScreenState = (FullScreenState)newValue;
            string file = (newValue == (int)FullScreenState.kNSSServer_FullScreenStatus_Full) ? "MinimizeScreen.png" : "FullScreen.png";
            // The image is loaded from the UI folder beside the program each time the state
            // changes.
            imFullScreen.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\" + file, UriKind.Absolute));
        }

        /// <summary>
        /// Moves the feature and full-screen status handlers from the server to the joiner
        /// (toJoiner) or back.
        /// </summary>
        private void MoveStatusHandlers(NSSJoiner joiner, bool toJoiner)
        {
            // Each direction unsubscribes from the old source before subscribing to the new one.
            // Callers must keep calls paired: event += adds duplicates, so a second true call for
            // the same joiner would deliver each event twice, while -= of an absent handler does
            // nothing.
            if (toJoiner)
            {
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Server.FullScreenStatusChanged -= m_FullScreenStatusChangedHandler;
                joiner.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                joiner.FullScreenStatusChanged += m_FullScreenStatusChangedHandler;
            }
            else
            {
                joiner.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                joiner.FullScreenStatusChanged -= m_FullScreenStatusChangedHandler;
                m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                m_Server.FullScreenStatusChanged += m_FullScreenStatusChangedHandler;
            }
        }

        /// <summary>
        /// The server asks which object serves an incoming feature; only screen mirror is bound to
        /// the panel's m_ScreenMirror.
        /// </summary>
        private void OnNSSServerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            // For any other feature id, bindingFeature is left as the caller passed it.
            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = m_ScreenMirror;
        }

        /// <summary>
        /// The sender becomes the presenting joiner, and its status events reach the panel.
        /// </summary>
        private void OnJoinerFeatureIncoming(object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            // Sender is compared by reference. A new sender takes over the handlers from the
            // previous presenter; a repeated event from the same joiner moves nothing. This
            // happens for any feature id, not only screen mirror.
            if (m_SelectedJoiner != Sender)
            {
                if (m_SelectedJoiner != null)
                    MoveStatusHandlers(m_SelectedJoiner, false);
                m_SelectedJoiner = (NSSJoiner)Sender;
                MoveStatusHandlers(m_SelectedJoiner, true);
            }

            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = m_ScreenMirror;
        }

        /// <summary>
        /// The changeList key is the joiner ID and the value is the joiner object.
        /// </summary>
        private void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {
            // Raised off the UI thread: State 0 adds and 1 removes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Invoke blocks the raising thread until the UI thread, at idle priority, has run
                // the update. State values other than 0 and 1 change nothing.
                if (State == 0)
                    AddJoiners(changeList);
                else if (State == 1)
                    RemoveJoiners(changeList);
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Without Functions.ini, no rows are added and the count label is not updated.
        /// </summary>
        private void AddJoiners(Dictionary<string, object> changeList)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            foreach (KeyValuePair<string, object> incomingItem in changeList)
            {
                NewAttendeeInfoForListBox aifItem = new NewAttendeeInfoForListBox();
                aifItem.JoinerName = incomingItem.Key;
                aifItem.InfoPicPath = null;
                // A name without a ViewShare prefix is shown in full; with one, it is shortened,
                // for example "ViewShare_ClientB_Room" becomes "B_Room".
                aifItem.AttendListJoinerName = getSubString(incomingItem.Key) ?? incomingItem.Key;
                AttendeeList.Items.Add(aifItem);

                // In ViewShare mode each arriving joiner with a known role lights its LED. The
                // host's presence is shown on the ring LED instead of the host LED.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    Utility.eRole role = GetRoleEnumValue(aifItem.JoinerName);
                    if (role != Utility.eRole.None)
                        DongleControl.SetDongleLed(role == Utility.eRole.Host ? Utility.eRole.Ring : role, Utility.eLedAction.LED_ON);
                }
            }
            ShowJoinerCount();
        }

        /// <summary>
        /// The joiner object in each entry supplies the ID that is matched against the rows'
        /// JoinerName.
        /// </summary>
        private void RemoveJoiners(Dictionary<string, object> changeList)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            foreach (KeyValuePair<string, object> removedItem in changeList)
            {
                // The entry's value is cast to NSSJoiner, so each value in a removal list must be
                // a joiner.
                NSSJoiner removedJoiner = (NSSJoiner)removedItem.Value;
                NewAttendeeInfoForListBox aifItem = null;
                foreach (Object ob in AttendeeList.Items)
                {
                    if (((NewAttendeeInfoForListBox)ob).JoinerName == removedJoiner.JoinerID)
                    {
                        aifItem = (NewAttendeeInfoForListBox)ob;
                        break;
                    }
                }
                // A joiner with no row is skipped, so no previewer, row or LED is touched for it.
                if (aifItem == null)
                    continue;

                // The leaving joiner's previewer is stopped and released.
                JoinerPreviewer jp = ReleaseDesktopPreviewer(removedJoiner.JoinerID);
                // A cached previewer is always removed from the cache, but it is stopped only when
                // it is the one on screen.
                if (jp != null && m_CurrentPreviewer == jp)
                {
                    m_CurrentPreviewer.StopPreview();
                    m_CurrentPreviewer = null;
                }

                AttendeeList.Items.Remove(aifItem);

                // The LED is switched off by the same rule that lit it in AddJoiners, with the
                // host mapped to the ring LED.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    Utility.eRole role = GetRoleEnumValue(aifItem.JoinerName);
                    if (role != Utility.eRole.None)
                        DongleControl.SetDongleLed(role == Utility.eRole.Host ? Utility.eRole.Ring : role, Utility.eLedAction.LED_OFF);
                }
            }
            ShowJoinerCount();
        }

        /// <summary>
        /// Shows the server's joiner count, with the singular or plural word unless joinerCountType
        /// asks for the bare number.
        /// </summary>
        private void ShowJoinerCount()
        {
            // The number comes from the server's joiner collection, not from the list rows.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // The INI entry gives the language key and the language file gives the word. For
            // example, 1 joiner shows "1 Joiner", 3 joiners show "3 Joiners", and with
            // joinerCountType set, "3".
            string key = (m_Server.Joiners.Count == 1) ? "LABEL_JOINER" : "LABEL_JOINERCOUNT";
            string word = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", key, (m_Server.Joiners.Count == 1) ? "JOINER" : "JOINERS"), "AdminControlPanel", (m_Server.Joiners.Count == 1) ? "Joiner" : "Joiners");
            ini.Dispose();

            lbJoinerCount.Content = m_Server.Joiners.Count.ToString();
            if (!joinerCountType)
                lbJoinerCount.Content += " " + word;
        }

        /// <summary>
        /// Selecting a joiner shows its desktop preview; the admin's own row has none.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Previews are for the admin only. An index of -1, for example after the list is
            // cleared, is ignored.
            if (!m_Server.isAdm || AttendeeList.SelectedIndex == -1)
                return;
            // Selecting the same index again does nothing. RefreshAttendeeList resets the stored
            // index to -1, so its first selection is handled.
            if (m_AdmPanel_UserIndex == AttendeeList.SelectedIndex)
                return;
            m_AdmPanel_UserIndex = AttendeeList.SelectedIndex;

            // The shown preview stops before anything else, so choosing the admin's row leaves no
            // preview running.
            if (m_CurrentPreviewer != null)
            {
                m_CurrentPreviewer.StopPreview();
                m_CurrentPreviewer = null;
            }

            string JoinerID = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
            // The admin's row is found by a Contains match on its name with " (Admin)", as built
            // in RefreshAttendeeList.
            if (JoinerID.Contains(m_AdmNameInAttendeeList))
            {
                imRefresh.IsEnabled = false;
                return;
            }

            // The previewer comes from the cache or is made and initialized.
            JoinerPreviewer jp = GetDesktopPreviewer(JoinerID);
            // A previewer counts as current only if StartPreview onto the canvas succeeds. The
            // refresh button is enabled only then.
            if (jp != null && jp.StartPreview(imPreviewCanvas, AdminPreviewRefreshScheme))
            {
                imRefresh.IsEnabled = true;
                m_CurrentPreviewer = jp;
            }
            else
            {
                imRefresh.IsEnabled = false;
            }
        }

        /// <summary>
        /// Feature state of the attendee selected in the list: the server's own for the admin's
        /// row or no selection, otherwise that joiner's.
        /// </summary>
        private FeatureState selectedJoinerFeatureStatus()
        {
            // No selection and the admin's row both report the server's own state.
            NewAttendeeInfoForListBox selected = (NewAttendeeInfoForListBox)AttendeeList.SelectedItem;
            if (selected == null || selected.JoinerName.Contains(m_AdmNameInAttendeeList))
                return (FeatureState)m_Server.FeatureStatus;

            NSSJoiner joiner;
            // A joiner that is no longer in the server's collection, or is not an NSSJoiner,
            // reports None.
            if (!m_Server.Joiners.ContainsKey(selected.JoinerName) || (joiner = m_Server.Joiners[selected.JoinerName] as NSSJoiner) == null)
                return FeatureState.kNSSServer_FeatureState_None;
            return (FeatureState)joiner.FeatureStatus;
        }

        private JoinerPreviewer GetDesktopPreviewer(string JoinerID)
        {
            JoinerPreviewer result;
            // A cached null entry is treated like a missing one and rebuilt.
            if (m_DesktopPreviewers.TryGetValue(JoinerID, out result) && result != null)
                return result;

            // The previewer is built for one joiner ID on the server's player and playback
            // controller.
            result = new JoinerPreviewer(JoinerID, m_Server.GetPMSystem().m_PMPlayer, m_Server.PlaybackController);
            // A previewer failing Init is not cached, so the next selection tries again.
            if (!result.Init())
                return null;
            m_DesktopPreviewers[JoinerID] = result;
            return result;
        }

        private JoinerPreviewer ReleaseDesktopPreviewer(string JoinerID)
        {
            JoinerPreviewer result;
            // The previewer is taken out of the cache without being stopped; RemoveJoiners stops
            // it only if it is on screen.
            if (!m_DesktopPreviewers.TryGetValue(JoinerID, out result))
                return null;
            m_DesktopPreviewers.Remove(JoinerID);
            return result;
        }
        #endregion

        #region Playback
        /// <summary>
        /// Play starts, pauses or resumes by the state before the click; clicks while preparing or
        /// stopping are ignored.
        /// </summary>
        public void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The scene controller gets the state before the click's action runs. Preparing and
            // Stopping start no action, though the scene still sees the click.
            m_CurrentSceneController.imPlay_MouseLeftButtonDown_Scene(m_CurrentFeatureState);

            // None starts, Running suspends and Suspend resumes.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_None)
                StartMirror();
            else if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running)
                SuspendMirror();
            else if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
                ResumeMirror();
        }

        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover visuals are left unchanged while a start is being prepared.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing)
                return;
            m_CurrentSceneController.imPlay_MouseLeave_Scene();
        }

        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing)
                return;
            m_CurrentSceneController.imPlay_MouseEnter_Scene();
        }

        public void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a running or suspended mirroring can be stopped; other states ignore the click.
            if (m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Running &&
                m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Suspend)
                return;
            StopMirror();
        }

        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover visuals are left unchanged while stopping.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            m_CurrentSceneController.imStop_MouseLeave_Scene();
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            m_CurrentSceneController.imStop_MouseEnter_Scene();
        }

        private void imRefresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A manual refresh needs scheme 1 or 2. FunctionSwitch stores 2 as 1, so scheme 1 is
            // what reaches this check.
            if ((AdminPreviewRefreshScheme == 1 || AdminPreviewRefreshScheme == 2)
                && m_CurrentPreviewer != null)
                m_CurrentPreviewer.Refresh();
        }

        private void imRefresh_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imRefresh_MouseLeave_Scene();
        }

        private void imRefresh_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imRefresh_MouseEnter_Scene();
        }

        private void StartMirror()
        {
            // ShowNSSError shows nothing for 0, so a successful start is silent.
            ShowNSSError(StartMirrorWithResult());
        }

        /// <summary>
        /// Starts mirroring the admin's own screen, or in presentation mode the screen of the
        /// joiner selected in the list, and returns the server's code.
        /// </summary>
        public int StartMirrorWithResult()
        {
            bool bIsAdmin = true;
            string sSelectedAttendee = "";
            int ret = NSSServer.NSS_SUCCESS;

            // A joiner can be the target only in conference control and only through its selected
            // row. In any other case the admin's own screen is started.
            if (m_Server.CurrentControlMode == (int)NSSServer.ControlMode.Conference)
            {
                NewAttendeeInfoForListBox selectedAttendee = (NewAttendeeInfoForListBox)AttendeeList.SelectedItem;
                if (selectedAttendee != null)
                {
                    sSelectedAttendee = selectedAttendee.JoinerName;
                    // Any selected row other than the admin's makes the selected joiner the
                    // presenter.
                    if (!sSelectedAttendee.Contains(m_AdmNameInAttendeeList))
                        bIsAdmin = false;
                }
            }

            Dictionary<String, Object> loArgsDict = new Dictionary<String, Object>();
            // The start request carries the back channel and remote cursor flags only for
            // receivers of 1.0 or later, and only if the receiver doesn't control the back
            // channel. Otherwise the dictionary goes out empty.
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) && NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {
                loArgsDict["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                loArgsDict["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (bIsAdmin)
            {
                // A previous presenter's handlers go back to the server, so the admin's own start
                // is followed.
                if (m_SelectedJoiner != null)
                    MoveStatusHandlers(m_SelectedJoiner, false);
                m_SelectedJoiner = null;
                // The server's start result is passed back to the caller as is.
                ret = m_Server.StartFeature(m_ScreenMirror, loArgsDict);
            }
            else
            {
                // The handlers move to the joiner before the start, so its first change is seen.
                m_SelectedJoiner = (NSSJoiner)m_Server.Joiners[sSelectedAttendee];
                // The joiner is looked up by the selected row's name.
                MoveStatusHandlers(m_SelectedJoiner, true);

                ret = m_Server.StartJoinerFeature(m_SelectedJoiner, m_ScreenMirror, loArgsDict);
                // A negative code means the start failed. The handlers then return to the server
                // and no joiner is selected, so the panel follows the admin again.
                if (ret < NSSServer.NSS_SUCCESS)
                {
                    MoveStatusHandlers(m_SelectedJoiner, false);
                    m_SelectedJoiner = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Presentation mode selects the MFX264 encoder and filter when the engine has them, or
        /// probe rate control otherwise, and disables Aero; leaving it restores the defaults.
        /// </summary>
        private void EnablePresentationMode(bool bPresentationMode)
        {
            // Both config strings start at the default and change only in the MFX264 presentation
            // case.
            string vspfilter = VSCONFIG_DEFAULT;
            string videoencoder = VSCONFIG_DEFAULT;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            object objValue = false;
            // objValue starts as false, which is the value the cast reads if the property manager
            // leaves it unchanged.
            PropertyManagerManaged.defaultPropertyManager().GetProperty("PM_Property_Encoder_HasMFX264", ref objValue);
            bool bHasMFX264 = (bool)objValue;

            // There are three cases. With MFX264 in presentation mode, the MFX264 encoder and
            // filter are chosen. With MFX264 outside presentation, the defaults are posted.
            // Without MFX264, a rate control entry is built instead: Probe in presentation mode,
            // CBR otherwise.
            if (bHasMFX264 && bPresentationMode)
            {
                vspfilter = "VSP_Filter_IPPNV12";
                videoencoder = "VideoStream_Encoder_Video_MFX264";
            }
            else if (!bHasMFX264)
            {
                dict.Add(Utility.PM_VS_ENCODER_OPTION_RATE_CONTROL_Name, (uint)(bPresentationMode ? Utility.ePMVRCMode.Probe : Utility.ePMVRCMode.CBR));
                // Bit 0 of the option flags asks for the rate control above.
                dict.Add("PM_VS_VideoEncoder_Option_Flags", (uint)0x00000001);
            }
            // Aero is turned off exactly when presentation mode is on, and both values are stored
            // for later starts.
            m_Setting.m_bPowerPointPresentationMode = bPresentationMode;
            m_Setting.m_bDisableAero = bPresentationMode;

            NotificationManagerManaged notifMgr = NotificationManagerManaged.defaultNotificationManager();
            if (bHasMFX264)
            {
                // The hardware encoder flag is set whenever MFX264 exists, even when presentation
                // mode is being turned off.
                m_Setting.m_bEnableHWEncoder = true;
                dict.Add("VALUE", videoencoder);
                notifMgr.PostNotification(PM_VSP_CONFIG_VSVIDEOENCODER_NAME, dict);
                dict = new Dictionary<string, object>();
                dict.Add("VALUE", vspfilter);
                notifMgr.PostNotification(PM_VSP_CONFIG_VSPFILTER_NAME, dict);
            }
            else
            {
                // Without MFX264, the rate control dictionary is written as the frame filter
                // configuration.
                notifMgr.PostNotification(Utility.PM_VSP_WRITE_CONFIG_VSVIDEOFRAMEFILTER_Name, dict);
            }
            // The Aero notification is posted in every case, after the encoder settings.
            dict = new Dictionary<string, object>();
            dict.Add("VALUE", m_Setting.m_bDisableAero);
            notifMgr.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_AERO, dict);
        }

        private void SuspendMirror()
        {
            // Suspend and resume act through the server on m_ScreenMirror.
            m_Server.SuspendFeature(m_ScreenMirror);
        }

        private void ResumeMirror()
        {
            m_Server.ResumeFeature(m_ScreenMirror);
        }

        public void StopMirror()
        {
            // Only negative codes are reported; zero and positive results are silent.
            int ret = StopMirrorWithResult();
            if (ret < NSSServer.NSS_SUCCESS)
                ShowNSSError(ret);
        }

        /// <summary>
        /// Stops the admin's own mirroring, or the presenting joiner's, and returns the code.
        /// </summary>
        public int StopMirrorWithResult()
        {
            // The stop goes to the presenting joiner when there is one, otherwise to the server's
            // own mirroring.
            if (m_SelectedJoiner == null)
                return m_Server.StopFeature(m_ScreenMirror);
            return m_Server.StopJoinerFeature(m_SelectedJoiner, m_ScreenMirror);
        }
        #endregion

        #region Audio
        private void VolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The slider value is truncated to an integer, stored and sent as the new volume
            // before the mute check.
            Volume_num = (int)VolumeSlider.Value;
            System.Console.WriteLine("Slider value = {0}", Volume_num);
            setAudioVolume(Volume_num);

            // Moving the slider while muted unmutes; moving it to 1, the muted floor, mutes.
            if (isMute)
                SetMute(false);
            else if (Volume_num == 1)
                SetMute(true);
        }

        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Muting moves the slider to 1 and keeps Volume_num for unmuting.
            SetMute(!isMute);
            // SetMute has already flipped isMute, so this reads the new state. Muting moves the
            // slider to 1, and unmuting restores the kept volume.
            VolumeSlider.Value = isMute ? 1 : Volume_num;
        }

        /// <summary>
        /// Sends the mute state to the receiver and shows it on the mute button.
        /// </summary>
        private void SetMute(bool mute)
        {
            // The command carries 1 for mute and 0 for unmute. isMute is updated afterwards, so
            // the tooltip and the image follow the new state.
            setAudioMute(mute ? 1 : 0);
            isMute = mute;
            imMute.ToolTip = mute ? GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute")
                                  : GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
            imMute.Source = MuteImage("");
        }

        /// <summary>
        /// The file name is built from the state and the suffix. For example, muted with "_O" (the
        /// hover image) gives Mute_O.png, and unmuted with "" gives Volume.png.
        /// </summary>
        private ImageSource MuteImage(string suffix)
        {
            return new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\" + (isMute ? "Mute" : "Volume") + suffix + ".png", UriKind.Absolute));
        }

        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            imMute.Source = MuteImage("");
        }

        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            imMute.Source = MuteImage("_O");
        }

        /// <summary>
        /// The answers of the get commands arrive through OnReturnGetRes.
        /// </summary>
        private void getAudioMute(int rMute)
        {
            // A non-zero return from IssueTo is only written to the console.
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioMute", new Dictionary<string, object>(), OnReturnGetRes) != 0)
                Console.WriteLine("get audio mute failed!!!");
        }

        private void getAudioVolume(int rVolume)
        {
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioVolume", new Dictionary<string, object>(), OnReturnGetRes) != 0)
                Console.WriteLine("get audio volume failed!!!");
        }

        private void setAudioVolume(int rVolume)
        {
            Dictionary<String, object> aArgsDict = new Dictionary<string, object>();
            // The value travels as the "Index" argument, as in the other set commands.
            aArgsDict["Index"] = rVolume;
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioVolume", aArgsDict) != 0)
                Console.WriteLine("set audio volume failed!!!");
        }

        private void setAudioMute(int rMute)
        {
            Dictionary<String, object> aArgsDict = new Dictionary<string, object>();
            aArgsDict["Index"] = rMute;
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioMute", aArgsDict) != 0)
                Console.WriteLine("set audio mute failed!!!");
        }

        private void setAspectRatio(int rRatio)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Index", rRatio);
            // The extra arguments are passed exactly as shown; a non-zero return is only logged.
            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAspectRatio", param, 0, false, false) != 0)
                System.Console.WriteLine("SetAspectRatio failed!!!");
        }

        /// <summary>
        /// Ratio of the mirrored screen: exact 4:3 or 16:10, anything else 16:9.
        /// </summary>
        public int GetTxAspectRatio()
        {
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            // Mirror mode on the main display, or a single screen, uses the primary monitor. Any
            // other case with more screens uses screens[1], including extend mode.
            if ((m_Setting.MirrorMode == 0 && m_Setting.MirrorDisplay == 0) || screens.Length == 1)
            {
                m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
            }
            else if (screens.Length > 1)
            {
                m_iScreenWidth = screens[1].Bounds.Width;
                m_iScreenHeight = screens[1].Bounds.Height;
            }

            // The tests use integer division. For 1024x768, 1024/4*3 is 768, so the ratio is 4:3.
            // For 1280x800, the 4:3 test gives 960, but 1280/16*10 is 800, so it is 16:10. For
            // 1920x1080 or 1366x768, neither test matches, so the ratio is 16:9.
            if (((m_iScreenWidth / 4) * 3) == m_iScreenHeight)
                return (int)Utility.eAspectRaito.AspectRatio_04_03_LetterBox;
            if (((m_iScreenWidth / 16) * 10) == m_iScreenHeight)
                return (int)Utility.eAspectRaito.AspectRatio_16_10_LetterBox;
            return (int)Utility.eAspectRaito.AspectRatio_16_09_LetterBox;
        }
        #endregion

        #region Buttons
        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeftButtonDown_Scene();
            // DoEvents lets the scene's click visuals draw before the notification and queries
            // below.
            System.Windows.Forms.Application.DoEvents();

            LeftClickMenu.PlacementTarget = this;
            // StreamingMode 1 posts the Interactive encoder profile, any other value Streaming.
            Dictionary<String, Object> loArgsDict = new Dictionary<String, Object>();
            // The encoder profile is posted each time the menu opens, from the stored
            // StreamingMode.
            loArgsDict.Add("VALUE", (int)(m_Setting.StreamingMode == 1 ? Utility.ePMVEOProfile.Interactive : Utility.ePMVEOProfile.Streaming));
            NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", loArgsDict);

            // Output type and resolution are queried before the menu opens.
            getOutputType(1);
            getResolution(1);

            // BeginInvoke opens the menu after the current mouse handling has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LeftClickMenu.Visibility = Visibility.Visible;
                this.LeftClickMenu.IsOpen = true;
            }));
        }

        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeave_Scene();
        }

        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseEnter_Scene();
        }

        private void imSetup_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseRightButtonDown_Scene();
        }

        /// <summary>
        /// Starts the annotator named in Functions.ini, or brings a running one to the front.
        /// </summary>
        private void imAnnotator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();

            // Without Functions.ini the click only changes the scene.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string language_caption_warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string language_message_warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_UNAVAILABLE_WARNING", "ANNOTATOR_UNAVAILABLE_WARNING"), "AdminControlPanel", "Annotator.exe is not available");
            // Type 0 uses PMAnnotator beside the program. A non-zero type takes the path and name
            // from the INI, so path "\Tools" with name "Ann" gives StartupPath\Tools\Ann.exe.
            bool AnnotatorType = Convert.ToBoolean(ini.GetIntValue("Annotator", "type", 0));
            string AnnotatorPath = ini.GetStrValue("Annotator", "path", "");
            string AnnotatorName = AnnotatorType ? ini.GetStrValue("Annotator", "name", "PMAnnotator") : "PMAnnotator";
            ini.Dispose();

            ProcessStartInfo loProcessStartInfo = new ProcessStartInfo();
            loProcessStartInfo.FileName = System.Windows.Forms.Application.StartupPath + (AnnotatorType ? AnnotatorPath : "") + "\\" + AnnotatorName + ".exe";
            // Running instances are found by process name, so a running annotator is brought
            // forward and no second one is started.
            Process[] processes = Process.GetProcessesByName(AnnotatorName);

            // A missing file only brings the warning; the process is not started.
            if (processes.Length == 0)
            {
                if (File.Exists(loProcessStartInfo.FileName))
                    AnnotatorProcess = Process.Start(loProcessStartInfo);
                else
                    MessageBox.Show(language_message_warning, language_caption_warning);
            }
            else
            {
                foreach (Process item in processes)
                {
                    if (item.ProcessName == AnnotatorName)
                        HandleRunningInstance(item);
                }
            }
        }

        public static void HandleRunningInstance(Process instance)
        {
            // The window is shown normally and then brought to the foreground, using its main
            // window handle.
            ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);
            SetForegroundWindow(instance.MainWindowHandle);
        }

        private void imAnnotator_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeave_Scene();
        }

        private void imAnnotator_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseEnter_Scene();
        }

        private void imStopAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseLeftButtonDown_Scene();
        }

        private void imStopAll_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseLeave_Scene();
        }

        private void imStopAll_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseEnter_Scene();
        }

        private void imFullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseLeftButtonDown_Scene();
        }

        private void imFullScreen_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseLeave_Scene();
        }

        private void imFullScreen_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseEnter_Scene();
        }

        private void imConference_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseLeave_Scene();
        }

        private void imConference_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseEnter_Scene();
        }

        /// <summary>
        /// Asks before disabling conference mode, like imClose.
        /// </summary>
        private void imConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string caption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");
            ini.Dispose();
            // Yes is the default button. Only Yes goes on, and without Functions.ini nothing
            // happens at all.
            if (MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                return;
            m_CurrentSceneController.imConference_MouseLeftButtonDown_Scene();
            // e is passed as null, which ConfCtrl_Click does not read.
            ConfCtrl_Click(this, null);
        }

        private void imDocShare_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseLeave_Scene();
        }

        private void imDocShare_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseEnter_Scene();
        }

        private void imDocShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // An open share panel makes the click do nothing, not even the scene change.
            if (InitWindow.IsDocumentSharePanelVisible())
                return;
            m_CurrentSceneController.imDocShare_MouseLeftButtonDown_Scene();
            InitWindow.ShowDocumentSharePanel(0);

            // Opening the share panel stops the blinking of new sessions.
            if (m_UndiscoverNewShareSessionCount != 0)
            {
                // Passing null as the animation removes the opacity animation from the button.
                imDocShare.BeginAnimation(OpacityProperty, null);
                m_UndiscoverNewShareSessionCount = 0;
            }
        }
        #endregion

        #region Menu
        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Any About window already open is closed and replaced.
            if (af != null)
                af.Close();
            // The new About window is shown without blocking.
            af = new AboutForm();
            af.Show();
        }

        /// <summary>
        /// All LEDs off, then the host LED on.
        /// </summary>
        private void RefreshLed()
        {
            // Switching role None off comes first, and then the host LED is lit.
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
        }

        /// <summary>
        /// Leaves conference mode: the preview stops, the list is cleared and the main panel
        /// comes back. e may be null.
        /// </summary>
        private void ConfCtrl_Click(object sender, RoutedEventArgs e)
        {
            // Outside conference control nothing changes.
            if (m_Server.CurrentControlMode != (int)Utility.eFeatureStatus.ConferenceMode)
                return;

            // The preview stops and the list is cleared before the panel hides, so no previewer
            // keeps drawing. The main panel shows only after conference control is disabled.
            if (m_CurrentPreviewer != null)
            {
                m_CurrentPreviewer.StopPreview();
                m_CurrentPreviewer = null;
            }
            AttendeeList.Items.Clear();
            this.Hide();
            m_Server.DisableConferenceControl();
            InitWindow.MainPanel.Show();

            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                RefreshLed();
                // The ring LED is turned off after the host LED has been set again.
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
            }
        }

        /// <summary>
        /// The panel scheme (0 basic, 1 admin) used the next time conference control starts.
        /// </summary>
        private void MenuConfCtrl_BasicPanel_Click(object sender, RoutedEventArgs e)
        {
            // The scheme is stored first, and then conference control is left, so the chosen panel
            // applies on the next entry.
            m_Setting.m_AdmControlPanelScheme = 0;
            this.ConfCtrl_Click(sender, e);
        }

        private void MenuConfCtrl_AdminPanel_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.m_AdmControlPanelScheme = 1;
            this.ConfCtrl_Click(sender, e);
        }

        /// <summary>
        /// Mirroring onto the main (MirrorDisplay 0) or the second display (1); any virtual
        /// extended display is detached first.
        /// </summary>
        private void MirrorOnDisplay(int display)
        {
            ExtendedDisplayControllerManaged ext_ctrl = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ext_ctrl != null)
            {
                // The virtual display is detached and the saved attachment is cleared, so no
                // extended display is left behind.
                ext_ctrl.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }
            // MirrorMode 0 with the display index is what GetTxAspectRatio and the area selection
            // read later.
            m_Setting.MirrorMode = 0;
            m_Setting.MirrorDisplay = display;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            m_ScreenMirror.CurrentDisplayID = display == 0 ? NSSScreenMirror.DisplayID.kSM_MainDisplay : NSSScreenMirror.DisplayID.kSM_SecondDisplay;
        }

        private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            MirrorOnDisplay(0);
        }

        private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            MirrorOnDisplay(1);
        }

        private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // StreamingMode 0 means presentation and 1 means video. A click on the mode already
            // active does nothing.
            if (m_Setting.StreamingMode == 0)
                return;
            m_Server.ChangeStreamMode(m_ScreenMirror, (PMStream_AttributeSet)Utility.NSS_ATTRIBUTE_SET_PRESENTATION);
            m_Setting.StreamingMode = 0;

            // Zoom and area mirroring come back outside extend mode when allowed.
            if (m_Setting.MirrorMode != 1 && isAllowZoomIn)
            {
                MenuZoomIn.Visibility = Visibility.Visible;
                MirrorSpecificArea.Visibility = Visibility.Visible;
                MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
                MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.StreamingMode == 1)
                return;
            // Video mode hides zoom. The area item is left as it was.
            m_Server.ChangeStreamMode(m_ScreenMirror, (PMStream_AttributeSet)Utility.NSS_ATTRIBUTE_SET_STREAMING);
            m_Setting.StreamingMode = 1;
            MenuZoomIn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts area mirroring and opens the full-screen area selection on the mirrored display;
        /// the panel hides meanwhile.
        /// </summary>
        private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // A second click during area mirroring is ignored.
            if (m_ScreenMirror.isMirrorArea)
                return;
            m_ScreenMirror.StartMirrorArea();
            BackToMirror.Visibility = Visibility.Visible;
            MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Red);

            DesktopAreaSelectionForm = new Form1(m_ScreenMirror);
            DesktopAreaSelectionForm.InstanceRef = this;
            // Manual start position makes the form use Location. The maximized form then covers
            // the screen that holds that point.
            DesktopAreaSelectionForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            // The main display, or a single screen, starts at (0,0). The second display starts at
            // the origin of screens[1].
            if (m_Setting.MirrorDisplay == 0 || screens.Length < 2)
                DesktopAreaSelectionForm.Location = new System.Drawing.Point(0, 0);
            else
                DesktopAreaSelectionForm.Location = screens[1].Bounds.Location;
            DesktopAreaSelectionForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            // The panel hides while selecting; Form1 shows it again through InstanceRef when it
            // closes.
            this.Hide();
            DesktopAreaSelectionForm.Show();
            // The stream mode items are collapsed during area mirroring and come back in
            // BackToMirror.
            if (isAllowStreamModeSwitch)
            {
                MenuStreamMode.Visibility = Visibility.Collapsed;
                MenuVideoMode.Visibility = Visibility.Collapsed;
                MenuPresentationMode.Visibility = Visibility.Collapsed;
            }
        }

        private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Only an active area mirroring can be ended.
            if (!m_ScreenMirror.isMirrorArea)
                return;
            m_ScreenMirror.StopMirrorArea();
            BackToMirror.Visibility = Visibility.Collapsed;
            BackToMirror.Foreground = new SolidColorBrush(Colors.Black);
            MirrorSpecificArea.Foreground = new SolidColorBrush(Colors.Black);
            MenuZoomIn.Foreground = new SolidColorBrush(Colors.Black);
            if (isAllowStreamModeSwitch)
            {
                MenuStreamMode.Visibility = Visibility.Visible;
                MenuVideoMode.Visibility = Visibility.Visible;
                MenuPresentationMode.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Extend mode on an attached virtual display, with USB back channel and remote cursor off.
        /// Only Yes to the warning goes on; without Functions.ini no warning is shown and nothing changes.
        /// </summary>
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // The order matters: warning, then controller, then attach. A failure at any step
            // leaves the settings unchanged.
            if (!AskYesNo("USB_BACK_CHANNEL_WARNING", "USB back channel control is not available in extend mode"))
                return;
            ExtendedDisplayControllerManaged ext_ctrl = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (ext_ctrl == null)
                return;
            if (!ext_ctrl.AttachExtendedDisplay())
            {
                MessageBox.Show("Create virtual display failed", "Error");
                return;
            }
            // The attached device name and target ID are saved, so MirrorOnDisplay can clear them
            // later.
            AppSetting.SaveAttachedDisplay(ext_ctrl.AttachedDeviceName, ext_ctrl.AttachedTargetID);
            m_Setting.MirrorMode = 1;
            m_Setting.m_bUSBBackChannelEnable = false;
            m_Setting.m_bRemoteCursorEnable = false;
            m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
            m_ScreenMirror.ExtendedDisplayName = ext_ctrl.AttachedDeviceName;
        }

        /// <summary>
        /// The r_ items send codes 1 (NTSC) to 15 (1366x768), in this order, as OnReturnGetRes
        /// marks them.
        /// </summary>
        private void Resolution_Click(object sender, RoutedEventArgs e)
        {
            // The array order matters because the code sent is the sender's index plus one. For
            // example, r_720P_60 at index 5 sends 6. A sender not in the array sends 0.
            MenuItem[] items = { r_NTSC, r_PAL, r_480P, r_576P, r_720P_50, r_720P_60, r_1080i_50, r_1080i_60, r_1080P_50, r_1080P_60,
                                 r_800X600, r_1024X768, r_1280X800, r_1280X1024, r_1366X768 };
            setResolution(Array.IndexOf(items, sender) + 1);
        }

        private void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
            // Auto ratio is turned on and measured at once, not only at the next start.
            m_Setting.AutoRatio = true;
            m_Setting.AspectRatio = GetTxAspectRatio();
            SendAspectRatioWhileStreaming();
        }

        /// <summary>
        /// A fixed ratio turns auto ratio off; only a changed ratio is sent.
        /// </summary>
        private void AspectRatio_Click(object sender, RoutedEventArgs e)
        {
            // The sender decides the ratio; any sender other than the three named ones gives 16:9.
            Utility.eAspectRaito ratio = sender == Menu4_3_Pan ? Utility.eAspectRaito.AspectRatio_04_03_PanBox
                : sender == Menu4_3_Letter ? Utility.eAspectRaito.AspectRatio_04_03_LetterBox
                : sender == Menu16_10 ? Utility.eAspectRaito.AspectRatio_16_10_LetterBox : Utility.eAspectRaito.AspectRatio_16_09_LetterBox;
            // Auto ratio is cleared even when the chosen ratio equals the stored one.
            m_Setting.AutoRatio = false;
            if (m_Setting.AspectRatio == (int)ratio)
                return;
            m_Setting.AspectRatio = (int)ratio;
            SendAspectRatioWhileStreaming();
        }

        /// <summary>
        /// While streaming, the stored ratio goes to the receiver after a 2 s pause on the UI thread.
        /// </summary>
        private void SendAspectRatioWhileStreaming()
        {
            if (m_Server.FeatureStatus != Utility.NSS_ATTRIBUTE_SET_STREAMING)
                return;
            System.Threading.Thread.Sleep(2000);
            setAspectRatio(m_Setting.AspectRatio);
        }

        /// <summary>
        /// Posts the new auto-adjust value as "VALUE" of "PM_Desktop_Auto_Adjust".
        /// </summary>
        private void AutoAdjRes_Click(object sender, RoutedEventArgs e)
        {
            // Only the AutoAdjResOn item gives true; any other sender turns auto-adjust off.
            m_Setting.AutoAdj = sender == AutoAdjResOn;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("VALUE", m_Setting.AutoAdj);
            NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_Desktop_Auto_Adjust", data);
        }

        /// <summary>
        /// Asks the [AdminControlPanel] MESSAGEBOX_ question of Functions.ini; false without the file.
        /// </summary>
        private bool AskYesNo(string key, string text)
        {
            // Without Functions.ini the answer is false, so the callers' actions don't run.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return false;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string caption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            // The key is prefixed with MESSAGEBOX_ in the INI lookup. The bare key is the INI
            // default, and text is the last fallback.
            string message = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_" + key, key), "AdminControlPanel", text);
            ini.Dispose();
            return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// One password window is shared through InitWindow, centred on the primary screen; it
        /// brings the admin panel back when done.
        /// </summary>
        private void ChangePwd_Click(object sender, RoutedEventArgs e)
        {
            if (!AskYesNo("CHANGE_ADMIN_PASSWORD_WARNING", "Do you want to change admin password?"))
                return;
            // The password window is created once and reused afterwards.
            if (InitWindow.SetPwdWindow == null)
                InitWindow.SetPwdWindow = new SetAdmPwd();
            // The window is centred on the primary screen: for example, a width of 1920 with a
            // window 400 wide gives Left 760.
            InitWindow.SetPwdWindow.Left = SystemParameters.PrimaryScreenWidth / 2 - InitWindow.SetPwdWindow.Width / 2;
            InitWindow.SetPwdWindow.Top = SystemParameters.PrimaryScreenHeight / 2 - InitWindow.SetPwdWindow.Height / 2;
            InitWindow.SetPwdWindow.pbPassword.Focus();
            InitWindow.SetPwdWindow.Show();
            // The admin panel hides while the password window is open.
            this.Hide();
        }

        private void ResetPwd_Click(object sender, RoutedEventArgs e)
        {
            // The reset runs only after Yes.
            if (AskYesNo("RESET_ADMIN_PASSWORD_WARNING", "Do you want to reset admin password?"))
                m_Server.ResetAdminPassword();
        }

        /// <summary>
        /// The receiver's control of the back channel turns USB back channel and remote cursor
        /// off in the dialog.
        /// </summary>
        private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the panel's own switches.
            AdvancedOptions options = new AdvancedOptions() { isAllowUSBBackChannel = isAllowUSBBackChannel, isAllowRemoteCursor = isAllowRemoteCursor };
            // Receiver control of the back channel overrides both switches, so the dialog shows
            // them off and locked.
            if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                options.isAllowUSBBackChannel = false;
                options.isAllowRemoteCursor = false;
            }
            // The dialog result is not read, because AdvancedOptions saves its own choices on OK.
            options.ShowDialog();
            options.Close();
        }

        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // The receiver's web remote page opens in the default browser at the login record's
            // address.
            Process.Start("http://" + m_Server.GetCurrentLoginRecord().m_Address + "/remote");
        }

        /// <summary>
        /// The AirView address the receiver reported gives the page's port and path on the login
        /// address; without one, only the ireadyS8 receiver has the AirView page.
        /// </summary>
        private void AirView_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            if (!string.IsNullOrEmpty(m_AirViewAddress))
            {
                // The reported address gives only the port and path; the host is always the login
                // record's address.
                Uri oUrl = new Uri(m_AirViewAddress);
                Process.Start("http://" + record.m_Address + ":" + oUrl.Port.ToString() + oUrl.LocalPath);
            }
            else if (record.m_DeviceType == (int)Utility.eFWVersion.ireadyS8)
                Process.Start("http://" + record.m_Address + "/remote/AirView.html");
        }
        #endregion

        #region Attendee list and settings
        /// <summary>
        /// Rebuilds the list from the server's joiners; the admin's row (its owner ID) gets
        /// " (Admin)" and is selected.
        /// </summary>
        private void RefreshAttendeeList()
        {
            // The list is cleared and the index reset before the Functions.ini check, so without
            // the file the list stays empty.
            int AdmIndex = -1;
            AttendeeList.Items.Clear();
            m_AdmPanel_UserIndex = -1;
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            // The owner ID is compared without case to find the admin's own joiner.
            string owner = m_Server.GetCurrentLoginRecord().m_OwnerID.ToLower();
            foreach (KeyValuePair<string, Object> item in m_Server.Joiners)
            {
                NewAttendeeInfoForListBox info = new NewAttendeeInfoForListBox();
                info.InfoPicPath = null;
                info.JoinerName = item.Key;
                if (item.Key.ToLower() == owner)
                {
                    // The admin's row name gets " (Admin)", and that name is kept as the marker
                    // that other handlers match with Contains.
                    info.JoinerName = item.Key + " (Admin)";
                    AdmIndex = AttendeeList.Items.Count;
                    m_AdmNameInAttendeeList = info.JoinerName;
                }
                // A prefixed admin key is shortened from the suffixed name. For example,
                // "ViewShare_Host_PC1" becomes "H_PC1 (Admin)".
                info.AttendListJoinerName = (getSubString(item.Key) == null) ? info.JoinerName : getSubString(info.JoinerName);
                AttendeeList.Items.Add(info);
            }
            // The count is shown before the selection is set.
            ShowJoinerCount();
            // Selecting the admin's row raises SelectionChanged, which finds it is the admin's row
            // and shows no preview.
            if (AdmIndex >= 0)
                AttendeeList.SelectedIndex = AdmIndex;
        }

        /// <summary>
        /// Shortens a ViewShare role prefix: "ViewShare_Host_Name" gives "H_Name"; null when the
        /// name has none.
        /// </summary>
        public string getSubString(string str)
        {
            string[] prefixes = { "ViewShare_Host_", "ViewShare_ClientA_", "ViewShare_ClientB_", "ViewShare_ClientC_", "ViewShare_ClientD_" };
            string[] tags = { "H_", "A_", "B_", "C_", "D_" };
            for (int i = 0; i < prefixes.Length; i++)
            {
                // The first listed prefix found anywhere in the string wins, and the rest after
                // the prefix's length is kept. For example, "ViewShare_ClientA_Desk" gives
                // "A_Desk".
                if (str.IndexOf(prefixes[i]) >= 0)
                    return tags[i] + str.Substring(prefixes[i].Length);
            }
            // null tells callers to keep the full name.
            return null;
        }

        /// <summary>
        /// Reads the [Functions] switches of Functions.ini; a missing key keeps the default.
        /// </summary>
        public void FunctionSwitch()
        {
            // Without the file, every switch keeps its value.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // An exception in any read leaves that switch and all later ones at their previous
            // values. The INI is still disposed afterwards.
            try
            {
                // Convert.ToBoolean turns any non-zero integer into true.
                isAllowSetResolution = Convert.ToBoolean(ini.GetIntValue("Functions", "Resolution", 0));
                isWebPageSetup = Convert.ToBoolean(ini.GetIntValue("Functions", "WebPage", 0));
                isDefaultWebPage = Convert.ToBoolean(ini.GetIntValue("Functions", "DefaultWebPage", 0));
                isAllowAdvanceSetting = Convert.ToBoolean(ini.GetIntValue("Functions", "Advance", 0));
                // Extend mode needs a virtual display.
                isAllowExtendMode = Convert.ToBoolean(ini.GetIntValue("Functions", "ExtendMode", 0)) && m_ScreenMirror.hasVirtualDisplay;
                isAllowMirrorExtend = Convert.ToBoolean(ini.GetIntValue("Functions", "MirrorExtend", 0));
                isAllowAutoSave = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoSave", 0));
                isAllowZoomIn = Convert.ToBoolean(ini.GetIntValue("Functions", "ZoomIn", 0));
                isAllowStreamModeSwitch = Convert.ToBoolean(ini.GetIntValue("Functions", "StreamModeSwitch", 0));
                isAllowAutoAdj = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoAdj", 0));
                isAllowAspectRatio = Convert.ToBoolean(ini.GetIntValue("Functions", "AspectRatio", 0));
                // WebConfiguration alone defaults to 1, so it is on unless the file turns it off.
                isAllowWebConfig = Convert.ToBoolean(ini.GetIntValue("Functions", "WebConfiguration", 1));
                isAllowUSBBackChannel = Convert.ToBoolean(ini.GetIntValue("Functions", "USBBackChannel", 0));
                isAllowRemoteCursor = Convert.ToBoolean(ini.GetIntValue("Functions", "RemoteCursor", 0));
                isAllowConfCtrl = Convert.ToBoolean(ini.GetIntValue("Functions", "ConferenceControl", 0));
                AdminPreviewRefreshScheme = ini.GetIntValue("Functions", "AdminPreviewRefreshScheme", 0);
                // Scheme 2 is stored as 1, so later checks see 0 or 1 only.
                if (AdminPreviewRefreshScheme == 2)
                    AdminPreviewRefreshScheme = 1;
                isAllowMenuCheckUpdate = Convert.ToBoolean(ini.GetIntValue("Functions", "MenuCheckUpdate", 0));
                isAllowAirView = Convert.ToBoolean(ini.GetIntValue("Functions", "AirView", 0));
                isAllowAutoLoginAdmin = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoLoginAdmin", 0));
            }
            catch
            {
            }
            ini.Dispose();
        }

        /// <summary>
        /// Status 5 (None) clears the row's icon and 2 (Running) shows the play icon on the row of
        /// the joiner, or of the admin when Attendee is null.
        /// </summary>
        private void ChangeAttendeeStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            // A null Attendee means the admin's own row, found under its " (Admin)" name.
            string JoinerName = (Attendee == null) ? m_AdmNameInAttendeeList : Attendee.JoinerID;
            foreach (Object ob in AttendeeList.Items)
            {
                NewAttendeeInfoForListBox aifItem = (NewAttendeeInfoForListBox)ob;
                if (aifItem.JoinerName != JoinerName)
                    continue;
                // Only the first matching row changes. Any status other than None and Running
                // leaves its icon as it was.
                if (Status == (int)FeatureState.kNSSServer_FeatureState_None)
                    aifItem.InfoPicPath = null;
                else if (Status == (int)FeatureState.kNSSServer_FeatureState_Running)
                    aifItem.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Status\\play.png"));
                return;
            }
        }

        /// <summary>
        /// Shows a server error code (negative) with its localized text; 0 shows nothing.
        /// </summary>
        private void ShowNSSError(int result)
        {
            const string controlName = "AdminControlPanel";
            // Zero shows nothing. Without Functions.ini, no error at all is shown.
            if (result == 0 || !File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            GetIniFile Ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // Each text is looked up the usual way: the INI gives the language key, which falls
            // back to def, and the language file falls back to text.
            Func<string, string, string, string> lang = (key, def, text) => GuiService.GetDefaultGuiService().GetLanuageString(Ini.GetStrValue(controlName, key, def), controlName, text);
            string lang_Warning = lang("WARNING", "WARNING", "Warning");
            string lang_Error = lang("ERROR", "ERROR", "Error");
            string lang_ErrorCode = lang("ERROR_CODE", "ERROR_CODE", "Error Code :");
            // Codes -1 to -7 show "Error Code :", then the number, then its text; for example, -3
            // shows "Error Code :-3-Joiner not exist". -8 shows only the occupied message. Any
            // other value shows the plain "Error" text.
            switch (result)
            {
                case -1: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING", "-Generic error"); break;
                case -2: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING", "-Argument error"); break;
                case -3: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING", "-Joiner not exist"); break;
                case -4: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "-Presenter not exist"); break;
                case -5: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "-Feature not support"); break;
                case -6: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING", "-Feature exist"); break;
                case -7: lang_Error = lang_ErrorCode + result + lang("MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "-Other task in progress"); break;
                case -8:
                    PMSystem.OutputDebugMessage_F("Error Code :" + result + "-Presenter exist");
                    lang_Error = lang("MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING", "-Occupied!\nPlease Wait....");
                    break;
            }
            Ini.Dispose();

            // The message box blocks until it is closed.
            MessageBox.Show(lang_Error, lang_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            // The panel is shown again after the message, even if it was hidden.
            this.Show();
        }
        #endregion
    }
}
