/*
 * Drives screen mirroring from the admin panel. Button handlers call StartMirror, SuspendMirror,
 * ResumeMirror or StopMirror on the server. Feature-state events come back from the server, or
 * from a presenting joiner, through MirrorStatusChanged, which switches the scene, pushes playback
 * settings and sets dongle LEDs. Which object raises those events is shared state:
 * m_FeatureStatusChangedHandler moves from m_Server onto m_Presenter when a joiner is chosen to
 * present, and back when mirroring returns to None or a joiner start fails. m_CurrentFeatureState,
 * stored after each handled state change, gates the Play, Stop and hover handlers. The rest covers
 * volume and mute commands, the setup menu, launching or raising the annotator, leaving conference
 * mode, document share and auto save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows; // for Window
using System.Windows.Controls; // for ToolTip
using System.Windows.Input; // for KeyEventHandler
using System.Windows.Media;
using WinForms = System.Windows.Forms;
using IxroVo;
using NSSModel;
using Microsoft.Win32;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的邏輯互動項目
    /// </summary>
    public partial class AdminControlPanel : Window
    {
		/// <summary>
		/// Handles a feature-state change from whichever object currently holds
		/// m_FeatureStatusChangedHandler, branching on newValue and, for Suspend to Running, on
		/// oldValue too. Each branch forwards the state to the scene controller when one exists.
		/// After any branch, including a state that matches no branch, m_CurrentFeatureState is
		/// updated and the attendee list redrawn. The Preparing branch returns early while the
		/// window is hidden, so in that case the stored state and the list stay unchanged.
		/// </summary>
		private void MirrorStatusChanged(Object Sender, int oldValue, int newValue)
		{
            // Mirroring has ended: update the scene, mark the presenter's entry, hand events back
            // to the server and, in view-share mode, put the dongle LEDs back to their idle
            // pattern.
            if(newValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_None)
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
				// Runs before m_Presenter is cleared, so the presenting joiner's entry still gets
				// the None status; when the local machine presented, null is passed.
				ChangeAttendeeStatusInAttendeeList(m_Presenter, newValue);
				
				if (m_Presenter != null)
				{
					// Undoes the swap made when a joiner was started, so later state events come
					// from m_Server again.
					m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
					m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					m_Presenter = null;
				}

				// nLastPresenterIdx is only set above -1 by the Running branch in view-share mode.
				// It is reset to -1 at the end, so this LED restore runs once for each recorded
				// presentation.
				if (InitWindow.MainPanel.nLastPresenterIdx > -1 && m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
				{
					// Role of the joiner that was presenting, looked up from the stored index.
					Utility.eRole loRole = GetRoleEnumValue(InitWindow.MainPanel.nLastPresenterIdx);
					if (m_Server.CurrentControlMode == (int)NSSModel.NSSServer.ControlMode.Conference)
					{
						// The host LED is turned off first, then one LED is lit again from the
						// local role and the last presenter's role. Example: local Host with
						// presenter Host gives LED_RING_ON on Host. Local Host with another
						// presenter role lights that role with LED_ON. Any other non-None local
						// role gives LED_RING_ON on Host. If either role is None, the LEDs stay
						// off.
						DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);
						if (m_Setting.m_erRole != Utility.eRole.None && loRole != Utility.eRole.None)
						{
							if (m_Setting.m_erRole == Utility.eRole.Host)
							{
								if (loRole == Utility.eRole.Host)
								{
									DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
								}
								else
								{
									DongleControl.SetDongleLed(loRole, Utility.eLedAction.LED_ON);
								}
							}
							else
							{
								DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
							}
						}
					}
					// Cleared whether or not conference mode applied, so a stale index is never
					// reused.
					InitWindow.MainPanel.nLastPresenterIdx = -1;
				}
            }
            else if(newValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Preparing)
            {
                // When the panel is hidden, only the scene is updated. No commands or
                // notifications are sent, and the stored state is left as it was.
                if (!this.IsVisible)
                {
                    if (m_CurrentSceneController != null)
                    {
                        m_CurrentSceneController.ChangeScene(newValue);
                    }
                    return ;
                }

                // ret is only assigned by the two commands for older login records; the check at
                // L_FAILED compares whatever it holds with NSS_SUCCESS.
                int ret = 0;
				IxroVo.BelongingsRecordManaged theLoginRecord = m_Server.GetCurrentLoginRecord();
				// When the login record reports a version below 1.0, the USB back-channel and
				// remote-cursor flags go out as separate playback-controller commands. For 1.0 and
				// newer, StartMirror passes them as start arguments instead.
				if (theLoginRecord.IsVersionLessThan(1, 0))
				{
					Dictionary<String, Object> loArgsDict = new Dictionary<string, object>();
					loArgsDict["Enable"] = m_Setting.m_bUSBBackChannelEnable;
					ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "USBBackChannelEnable", loArgsDict);
					// A failed command skips every remaining setup step, including the scene
					// change, and jumps to L_FAILED, which cancels the operation with this code.
					if (ret != (int)NSSModel.NSSServer.NSS_SUCCESS)
					{
						NSSModel.PMSystem.OutputDebugMessage("CMD_EnableUSBBackChannel failed!!!");
						goto L_FAILED;
					}

					// A fresh dictionary, so the second command carries only its own Enable flag.
					loArgsDict = new Dictionary<string, object>();
					loArgsDict["Enable"] = m_Setting.m_bRemoteCursorEnable;
					ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "RemoteCursorEnable", loArgsDict);
					if (ret != (int)NSSModel.NSSServer.NSS_SUCCESS)
					{
						PMSystem.OutputDebugMessage("CMD_EnableRemoteCursor_ARG_Enable failed!!!");
						goto L_FAILED;
					}
				}

                // One manager instance posts all the setting notifications that follow.
                var loNotificationManager = IxroVo.NotificationManagerManaged.defaultNotificationManager();

                // Sent only when the receiver does not control the back channel. Cursor blending
                // is the inverse of remote cursor: remote cursor on sends VALUE false, off sends
                // VALUE true.
                if (NSSModel.NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
                {
                    var loArgsDict = new Dictionary<String, Object>();
                    if (m_Setting.m_bRemoteCursorEnable == true)
                    {
                        loArgsDict.Add("VALUE", false);
                    }
                    else
                    {
                        loArgsDict.Add("VALUE", true);
                    }

                    loNotificationManager.PostNotification("PM_Desktop_Config_Cursor_Blending", loArgsDict);
                }

                // Setting of PM_VS_Scale_Down_HiDPI
                var loNDict = new Dictionary<String, Object>();
                // Both branches post the same notification name; only VALUE differs, copied from
                // m_bAutoScaleDown.
                if (m_Setting.m_bAutoScaleDown == true)
                {
                    loNDict.Add("VALUE", true);
                    loNotificationManager.PostNotification("PM_VS_Scale_Down_HiDPI", loNDict);
                }
                else
                {
                    loNDict.Add("VALUE", false);
                    loNotificationManager.PostNotification("PM_VS_Scale_Down_HiDPI", loNDict);
                }

                var loRDict = new Dictionary<String, Object>();
                // AutoAdj is passed through unchanged as VALUE.
                loRDict.Add("VALUE", m_Setting.AutoAdj);
                loNotificationManager.PostNotification("PM_Desktop_Auto_Adjust", loRDict);


				// Reapplies the stored presentation-mode flag, which also posts the encoder
				// rate-control mode and the Aero setting.
				EnablePresentationMode(m_Setting.m_bPowerPointPresentationMode);

                // The scene moves to Preparing only after every setting above has been sent.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }

            // Reached both by falling through on success and by goto on a failed legacy command.
            L_FAILED:
                if (ret != (int)NSSModel.NSSServer.NSS_SUCCESS)
                {
                    // Cancels the pending start with the failing command's code.
                    m_Server.CancelOperation(ret);
                }
            }// playback
            else if(oldValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend  && newValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running )
            {
                // A resume from Suspend to Running only changes the scene. Because this branch is
                // tested first, the first-time Running setup below (aspect ratio, mute, presenter
                // index, LEDs) is not repeated on resume.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
            }
			else if(newValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running)// transmitting
            {
                // First entry into Running, from any old state other than Suspend.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }

                // Aspect ratio and mute are pushed only when the local machine presents; when a
                // joiner presents (m_Presenter set), this block is skipped.
                if (m_Presenter == null)
                {
                    // Sends the stored ratio first; with AutoRatio it may be replaced right after.
                    setAspectRatio(m_Setting.AspectRatio);
                    
                    
                    // isMute is sent as 1 for muted and 0 for unmuted, the same encoding the mute
                    // button uses.
                    if (isMute)
                    {
                        setAudioMute(1);
                    }
                    else
                    {
                        setAudioMute(0);
                    }
                    // With AutoRatio, the value from GetTxAspectRatio replaces the stored ratio
                    // only when they differ, and is saved to m_Setting. Example: stored 1 and
                    // returned 2 sends 2 and stores 2; returned 1 sends nothing more.
                    if (m_Setting.AutoRatio)
                    {
                        int Ratio = GetTxAspectRatio();
                        if (Ratio != m_Setting.AspectRatio)
                        {
                            setAspectRatio(Ratio);
                            m_Setting.AspectRatio = Ratio;
                        }
                    }
                    else
                    {
                        // Without AutoRatio the stored ratio is sent a second time.
                        setAspectRatio(m_Setting.AspectRatio);                        
                    }
                }
                // In view-share mode the presenter's joiner index is stored, so the None branch
                // can restore the LEDs later.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    Utility.eRole aViewRole = GetRoleEnumValue();
                    InitWindow.MainPanel.nLastPresenterIdx = GetJoinerIndex(aViewRole);

                    // While in conference mode, a blinking LED marks the presenter. A local Host
                    // blinks the Ring LED when the Host presents, and the presenter's own LED
                    // otherwise. Any other non-None local role blinks the Ring LED.
                    if (m_Server.CurrentControlMode == (int)NSSModel.NSSServer.ControlMode.Conference && m_Setting.m_erRole != Utility.eRole.None && aViewRole != Utility.eRole.None)
                    {
                        // roll presentation
                        // screen share presentation
                        if (m_Setting.m_erRole == Utility.eRole.Host)
                        {
                            if (aViewRole == Utility.eRole.Host)
                            {
                                DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_TWINKLE_ON);
                            }
                            else
                            {
                                DongleControl.SetDongleLed(aViewRole, Utility.eLedAction.LED_TWINKLE_ON);
                            }
                        }
                        else
                        {
                            DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_TWINKLE_ON);
                        }
                    }

                    // Logs the stored index, which is what the None branch will read.
                    PMSystem.OutputDebugMessage_F("Index: {0}", InitWindow.MainPanel.nLastPresenterIdx);
                }
                // Marks the presenter's list entry as Running; m_Presenter is null when the local
                // machine presents.
                ChangeAttendeeStatusInAttendeeList(m_Presenter, (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running);
            }
            else if(newValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                // Suspend and Stopping only change the scene; the resulting state is still stored
                // below.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
            }
            else if(newValue == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
            }

            // Stored after the branch work, so the Play, Stop and hover handlers act on the newest
            // state.
            m_CurrentFeatureState = (NSSModel.FeatureState)newValue;

            // Redraws the list so status changes made above become visible.
            AttendeeList.Items.Refresh();
		}// MirrorStatusChanged

        /// <summary>
        /// Accepts a feature only when it is an NSSScreenMirror. The mirror is kept as the one used
        /// by start, suspend, resume and stop, and its screen changes are subscribed to. Any other
        /// feature returns false and is left alone.
        /// </summary>
        public bool ControlFeature(NSSModel.NSSFeature Feature)
        {
            //Implement feature delegation
            if (Feature is NSSModel.NSSScreenMirror)
            {
                m_ScreenMirror = (NSSModel.NSSScreenMirror)Feature;
                m_ScreenMirror.ScreenChanged += new NSSModel.NSSScreenMirror.ScreenChangedEventHandler(m_ScreenMirror_ScreenChanged);                
                return true;
            }
            else
            {
                return false;
            }
        }// ControlFeature

        private void m_ScreenMirror_ScreenChanged(object Sender)
        {
            // Rechecks monitors whenever the mirror reports a screen change.
            CheckMonitors();
        }// m_ScreenMirror_ScreenChanged

        /// <summary>
        /// Clk button of Play
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The scene controller sees the click with the state before any command is issued. The
            // state then picks the action: None starts, Running suspends, Suspend resumes, and
            // Preparing or Stopping does nothing here.
            m_CurrentSceneController.imPlay_MouseLeftButtonDown_Scene(m_CurrentFeatureState);

            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_None)
            {
                StartMirror();
            }
            else if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {
                SuspendMirror();
            }
            else if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                ResumeMirror();
            }
        }

        /// <summary>
        /// Mouse leave the button of Play
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover effects on Play are frozen while Preparing, so the image set for start-up
            // stays in place.
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Preparing)
            {
                return;
            }

            m_CurrentSceneController.imPlay_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the button of Play
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Preparing)
            {
                return;
            }
            m_CurrentSceneController.imPlay_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the button of Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stop is accepted only in Running or Suspend; clicks in None, Preparing or Stopping
            // are ignored.
            if (m_CurrentFeatureState != NSSModel.FeatureState.kNSSServer_FeatureState_Running &&
                m_CurrentFeatureState != NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                return;
            }

            StopMirror();
        }

        /// <summary>
        /// Mouse leave the button of Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover effects on Stop are frozen while Stopping.
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
            {
                return;
            }

            m_CurrentSceneController.imStop_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the button of Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
            {
                return;
            }
            m_CurrentSceneController.imStop_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the button of Refresh
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imRefresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview refresh is allowed only under schemes 1 and 2, which show imRefresh. Other
            // schemes and a missing previewer do nothing.
            if (AdminPreviewRefreshScheme == 1 || AdminPreviewRefreshScheme == 2)
            {
                if (m_CurrentPreviewer != null)
                {
                    m_CurrentPreviewer.Refresh();
                }
            }
        }

        /// <summary>
        /// Mouse leave the button of Refresh
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imRefresh_MouseLeave(object sender, MouseEventArgs e)
        {
           // Refresh hover is forwarded in every state, unlike Play and Stop.
           m_CurrentSceneController.imRefresh_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the button of Refresh
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imRefresh_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imRefresh_MouseEnter_Scene();
        }
         
        /// <summary>
        /// StartMirror
        /// This function will try to start mirror for selected attendee
        /// If there is no selected attendee, mirror will start with whole screen, otherwise
        /// mirror will start with selected attendee(JoinerFeature)
        /// </summary>
        private void StartMirror()
        {
            // Presenter choice: outside conference mode, with no selection, or when the selected
            // name contains m_AdmNameInAttendeeList, the local screen is mirrored. Otherwise the
            // selected joiner presents. Example: in conference mode, selecting an entry whose
            // JoinerName lacks the admin's list name starts that joiner.
            bool bIsAdmin = true;
            string sSelectedAttendee = "";
            int ret = (int)NSSModel.NSSServer.NSS_SUCCESS;

            if (m_Server.CurrentControlMode == (int)NSSModel.NSSServer.ControlMode.Conference)
            {
                AttendeeInfoForListBox selectedAttendee = (AttendeeInfoForListBox)AttendeeList.SelectedItem;
                if (selectedAttendee != null)
                {
                    sSelectedAttendee = selectedAttendee.JoinerName;
                    if (!sSelectedAttendee.Contains(m_AdmNameInAttendeeList))
                    {
                        bIsAdmin = false;
                    }
                }
            }

            // For login records at version 1.0 or newer, and only when the receiver does not
            // control the back channel, the USB back-channel and remote-cursor flags travel as
            // start arguments. Otherwise the dictionary is sent empty, and MirrorStatusChanged
            // issues them as commands for older records.
            var loArgsDict = new Dictionary<String, Object>();
            var loRecord = m_Server.GetCurrentLoginRecord();
            if (loRecord.IsVersionGreaterThan_EqualTo(1, 0) && NSSModel.NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {
                loArgsDict["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                loArgsDict["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (bIsAdmin)
            {
                // A null m_Presenter marks the local machine as presenter, which StopMirror and
                // the Running branch rely on.
                m_Presenter = null;
				ret =  m_Server.StartFeature(m_ScreenMirror, loArgsDict);
            }                            
            else
            {
                // The joiner is looked up by the selected JoinerName.
                m_Presenter = (NSSModel.NSSJoiner)m_Server.Joiners[sSelectedAttendee];

                // Tell the server that we want event-handling responsibility for the joiner:
                NSSModel.NSSJoiner tempServer = m_Presenter;
                // The handler is moved onto the joiner before the start call, so state events
                // raised by the joiner's start reach MirrorStatusChanged.
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

                ret = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror, loArgsDict);

                // Only negative codes count as failure here. The handler swap is undone and
                // m_Presenter cleared, so the server carries events again.
                if (ret < (int)NSSModel.NSSServer.NSS_SUCCESS)
                {
                    tempServer.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }
            }
            // The code is passed on whether or not the start succeeded.
            ShowNSSError(ret);
        }

        /// <summary>
        /// Same selection, argument and handler-swap steps as StartMirror, but the start code is
        /// returned to the caller instead of being passed to ShowNSSError.
        /// </summary>
        public int StartMirrorWithResult()
        {
            bool bIsAdmin = true;
            string sSelectedAttendee = "";
            int ret = (int)NSSModel.NSSServer.NSS_SUCCESS;

            if (m_Server.CurrentControlMode == (int)NSSModel.NSSServer.ControlMode.Conference)
            {
                AttendeeInfoForListBox selectedAttendee = (AttendeeInfoForListBox)AttendeeList.SelectedItem;
                if (selectedAttendee != null)
                {
                    sSelectedAttendee = selectedAttendee.JoinerName;
                    if (!sSelectedAttendee.Contains(m_AdmNameInAttendeeList))
                    {
                        bIsAdmin = false;
                    }
                }
            }

            var loArgsDict = new Dictionary<String, Object>();
            var loRecord = m_Server.GetCurrentLoginRecord();
            if (loRecord.IsVersionGreaterThan_EqualTo(1, 0) && NSSModel.NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {
                loArgsDict["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                loArgsDict["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (bIsAdmin)
            {
                m_Presenter = null;
                ret = m_Server.StartFeature(m_ScreenMirror, loArgsDict);
            }
            else
            {
                m_Presenter = (NSSModel.NSSJoiner)m_Server.Joiners[sSelectedAttendee];

                // Tell the server that we want event-handling responsibility for the joiner:
                NSSModel.NSSJoiner tempServer = m_Presenter;
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

                ret = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror, loArgsDict);

                if (ret < (int)NSSModel.NSSServer.NSS_SUCCESS)
                {
                    tempServer.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// One flag drives two notifications. True selects Probe rate control and sets
        /// m_bDisableAero; false selects CBR and clears it. The flag is also written back to
        /// m_Setting, and the second notification sends the resulting m_bDisableAero value.
        /// </summary>
        private void EnablePresentationMode(bool bPresentationMode)
        {
             var loFilterDict = new Dictionary<string, Object>();

            if (bPresentationMode == true)
            {
                loFilterDict.Add(Utility.PM_VS_ENCODER_OPTION_RATE_CONTROL_Name, (uint)Utility.ePMVRCMode.Probe);

                m_Setting.m_bPowerPointPresentationMode = true;
                m_Setting.m_bDisableAero = true;
            }
            else
            {
                loFilterDict.Add(Utility.PM_VS_ENCODER_OPTION_RATE_CONTROL_Name, (uint)Utility.ePMVRCMode.CBR);

                m_Setting.m_bPowerPointPresentationMode = false;
                m_Setting.m_bDisableAero = false;
            }

            var loNotificationManager = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            System.GC.KeepAlive(loNotificationManager);
            loNotificationManager.PostNotification(Utility.PM_VSP_WRITE_CONFIG_VSVIDEOFRAMEFILTER_Name, loFilterDict);

            var loModifiedSystemSettings_Dict = new Dictionary<String, Object>();
            loModifiedSystemSettings_Dict.Add("VALUE", m_Setting.m_bDisableAero);
            loNotificationManager.PostNotification(Utility.NOTIFICATION_DEBUG_DESKTOP_DISABLE_AERO_Name, loModifiedSystemSettings_Dict);            
        }

        /// <summary>
        /// SuspendMirror
        /// Suspend mirror action
        /// </summary>
        private void SuspendMirror()
        {
            // Acts on whichever feature ControlFeature stored.
            m_Server.SuspendFeature(m_ScreenMirror);
        }

        /// <summary>
        /// ResumeMirror
        /// Resume mirror action
        /// </summary>
        private void ResumeMirror()
        {
            m_Server.ResumeFeature(m_ScreenMirror);
        }

        /// <summary>
        /// StopMirror
        /// Stop mirror action
        /// </summary>
        public void StopMirror()
        {
            // Stops through the same path used to start: the server feature when m_Presenter is
            // null, otherwise the joiner feature. Only negative codes are reported. m_Presenter is
            // not cleared here; the None branch of MirrorStatusChanged does that when the stop
            // completes.
            int ret = (int)NSSModel.NSSServer.NSS_SUCCESS;

            if (m_Presenter == null)
            {
                ret = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                ret = m_Server.StopJoinerFeature(m_Presenter, m_ScreenMirror);
            }

            if (ret < (int)NSSModel.NSSServer.NSS_SUCCESS)
            {
                ShowNSSError(ret);
            }
        }

        /// <summary>
        /// Volume
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The slider value is truncated to int, kept in Volume_num and sent as the volume
            // index. Example: 42.7 sends 42.
            double slider = VolumeSlider.Value;
            System.Console.WriteLine("Slider value = {0}", slider);
            Volume_num = (int)slider;

            setAudioVolume(Volume_num);

            // Releasing the slider while muted always unmutes and restores the Volume icon and
            // tooltip. When unmuted, a value of exactly 1 mutes, matching the 1 the mute button
            // writes to the slider.
            if (isMute)
            {
                setAudioMute(0);
                // Icons are loaded from the UI folder under the application base directory.
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Volume.png"), UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
            else
            {
                if (Volume_num == 1)
                {
                    setAudioMute(1);
                    Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Mute.png"), UriKind.Absolute);
                    isMute = true;
                    imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                    ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                    imMute.Source = imgSource;
                }
            }
        }

        /// <summary>
        /// Mute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles mute. Muting parks the slider at 1 but keeps Volume_num, so unmuting puts
            // the slider back to the last volume released on it. Only SetAudioMute is sent; the
            // volume itself is not changed.
            if (isMute)
            {
                setAudioMute(0);
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Volume.png"), UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                VolumeSlider.Value = Volume_num;
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
            else
            {
                setAudioMute(1);
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Mute.png"), UriKind.Absolute);
                isMute = true;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                VolumeSlider.Value = 1;
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
        }

        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the normal icon for the current mute state when the pointer leaves.
            if (isMute)
            {
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Mute.png"), UriKind.Absolute);
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
            else
            {
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Volume.png"), UriKind.Absolute);
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
        }

        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the hover (_O) variant of the icon for the current mute state.
            if (isMute)
            {
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Mute_O.png"), UriKind.Absolute);
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
            else
            {
                Uri uriSource = new Uri(((System.AppDomain.CurrentDomain.BaseDirectory) + "\\UI\\Default\\AdminPanel\\Playback\\Volume_O.png"), UriKind.Absolute);
                ImageSource imgSource = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                imMute.Source = imgSource;
            }
        }

        /// <summary>
        /// getAudioMute
        /// </summary>
        /// <param name="rMute"></param>
        private void getAudioMute(int rMute)
        {
            Dictionary<String, object> aArgsDict = new Dictionary<string, object>();
            // The reply is handed to OnReturnGetRes; rMute is not read. A nonzero return only
            // writes a console line.
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioMute", aArgsDict, OnReturnGetRes);
            if (ret != 0)
            {
                Console.WriteLine("get audio mute failed!!!");
            }
        }

        /// <summary>
        /// getAudioVolume
        /// </summary>
        /// <param name="rVolume"></param>
        private void getAudioVolume(int rVolume)
        {
            Dictionary<String, object> aArgsDict = new Dictionary<string, object>();
            // Same pattern as getAudioMute: empty arguments, reply to OnReturnGetRes, rVolume
            // unused.
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioVolume", aArgsDict, OnReturnGetRes);
            if (ret != 0)
            {
                Console.WriteLine("get audio volume failed!!!");
            }
        }

        /// <summary>
        /// setAudioVolume
        /// </summary>
        /// <param name="rVolume"></param>
        private void setAudioVolume(int rVolume)
        {
            Dictionary<String, object> aArgsDict = new Dictionary<string, object>();
            // The volume goes out as the Index argument; a nonzero return is only written to the
            // console.
            aArgsDict["Index"] = rVolume;
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioVolume", aArgsDict);
            if (ret != 0)
            {
                Console.WriteLine("set audio volume failed!!!");
            }
        }

        /// <summary>
        /// setAudioMute
        /// </summary>
        /// <param name="rMute"></param>
        private void setAudioMute(int rMute)
        {
            Dictionary<String, object> aArgsDict = new Dictionary<string, object>();
            // Callers pass 1 to mute and 0 to unmute, as the Index argument.
            aArgsDict["Index"] = rMute;
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioMute", aArgsDict);
            if (ret != 0)
            {
                Console.WriteLine("set audio mute failed!!!");
            }
        }

        /// <summary>
        /// Clk Setup Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeftButtonDown_Scene();
            // DoEvents processes pending window messages, so the scene change can show before the
            // notification and queries below run.
            System.Windows.Forms.Application.DoEvents();

            LeftClickMenu.PlacementTarget = this;
            // StreamingMode 1 selects the Interactive encoder profile; any other value selects
            // Streaming.
            if (m_Setting.StreamingMode == 1)
            {
                int profile = (int)Utility.ePMVEOProfile.Interactive;

                var loArgsDict = new Dictionary<String, Object>();
                loArgsDict.Add("VALUE", profile);
                NotificationManagerManaged loPMNotificationManager = NotificationManagerManaged.defaultNotificationManager();
                loPMNotificationManager.PostNotification("PM_VS_VideoEncoder_Option_Profile", loArgsDict);
            }
            else
            {
                int profile = (int)Utility.ePMVEOProfile.Streaming;

                var loArgsDict = new Dictionary<String, Object>();
                loArgsDict.Add("VALUE", profile);
                NotificationManagerManaged loPMNotificationManager = NotificationManagerManaged.defaultNotificationManager();
                loPMNotificationManager.PostNotification("PM_VS_VideoEncoder_Option_Profile", loArgsDict);
            }

            getOutputType(1);
            getResolution(1);

            // The menu is made visible and opened through BeginInvoke, so it opens after the
            // current click handling has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.LeftClickMenu.Visibility != Visibility.Visible)
                {
                    this.LeftClickMenu.Visibility = Visibility.Visible;
                }

                this.LeftClickMenu.IsOpen = true;
            }
            ));
        }

        /// <summary>
        /// Mouse leave the Setup button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the Setup button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the right key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imSetup_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseRightButtonDown_Scene();
        }

        /// <summary>
        /// Clk the Annotator button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imAnnotator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeftButtonDown_Scene();

            System.Windows.Forms.Application.DoEvents();

            // Without Functions.ini the click ends after the scene change, with no warning shown.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Message keys are read from the ini with defaults, then translated; only the
            // unavailable warning is shown below.
            string language_caption_warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string language_message_warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_UNAVAILABLE_WARNING", "ANNOTATOR_UNAVAILABLE_WARNING"), "AdminControlPanel", "Annotator.exe is not available");
            GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_RUNNING_WARNING", "ANNOTATOR_RUNNING_WARNING"), "AdminControlPanel", "Annotator.exe is running");
            ini.Dispose();
            Process[] processes;

            // Annotator type 0, the default, forces PMAnnotator.exe in the startup folder. A
            // nonzero type uses the configured name, with the configured path appended to the
            // startup folder. Example: path \Tools and name Ann gives StartupPath\Tools\Ann.exe.
            bool AnnotatorType = Convert.ToBoolean(ini.GetIntValue("Annotator", "type", 0));
            string AnnotatorPath = Convert.ToString(ini.GetStrValue("Annotator", "path", ""));
            string AnnotatorName = Convert.ToString(ini.GetStrValue("Annotator", "name", "PMAnnotator"));

            System.Diagnostics.ProcessStartInfo loProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
            if (AnnotatorType)
            {
                processes = Process.GetProcessesByName(AnnotatorName);
                loProcessStartInfo.FileName = System.Windows.Forms.Application.StartupPath + AnnotatorPath + "\\" + AnnotatorName + ".exe";
            }
            else
            {
                AnnotatorName = "PMAnnotator";
                processes = Process.GetProcessesByName("PMAnnotator");
                loProcessStartInfo.FileName = System.Windows.Forms.Application.StartupPath + "\\PMAnnotator.exe";
            }

            // With no running process of that name, the executable is started if its file exists,
            // otherwise the warning is shown. With matching processes, each one whose name matches
            // is restored and brought to the front.
            if (processes.Length == 0)
            {
                if (File.Exists(loProcessStartInfo.FileName))
                {
                    AnnotatorProcess = System.Diagnostics.Process.Start(loProcessStartInfo);
                }
                else
                {
                    System.Windows.MessageBox.Show(language_message_warning, language_caption_warning);
                }
            }
            else
            {
                //use loop incase there are other processes share same name
                foreach (Process item in processes)
                {
                    if (item.ProcessName == AnnotatorName)
                        HandleRunningInstance(item);
                }
            }
        }// imAnnotator_MouseLeftButtonDown

        /// <summary>
        /// Restores the process's main window through ShowWindowAsync and then gives it the
        /// foreground with SetForegroundWindow.
        /// </summary>
        public static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, 1); //SW_RESTORE
            SetForegroundWindow(instance.MainWindowHandle);
        }

        /// <summary>
        /// Mouse leave the Annotator button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imAnnotator_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the Annotator button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imAnnotator_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the Stop All Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imStopAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Mouse leave the Stop All button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imStopAll_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the Stop All button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imStopAll_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the Full Screen Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imFullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Mouse leave the Full Screen button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imFullScreen_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the Full Screen button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imFullScreen_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseEnter_Scene();
        }

        /// <summary>
        /// Mouse leave the conference button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imConference_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the conference button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imConference_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the conference button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Leaving conference mode needs Functions.ini for the message keys and a Yes answer.
            // The scene changes only after confirmation, and ConfCtrl_Click then runs with null
            // event arguments.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string language_caption_warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string language_message_warning = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");
            ini.Dispose();
            System.Windows.MessageBoxResult res = System.Windows.MessageBox.Show(language_message_warning, language_caption_warning, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, System.Windows.MessageBoxResult.Yes);
            if (res != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            m_CurrentSceneController.imConference_MouseLeftButtonDown_Scene();
            ConfCtrl_Click(this, null);
        }

        /// <summary>
        /// Mouse leave the document share button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imDocShare_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseLeave_Scene();
        }

        /// <summary>
        /// Mouse enter the document share button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imDocShare_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseEnter_Scene();
        }

        /// <summary>
        /// Clk the document share button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imDocShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click while the document share panel is already shown does nothing.
            if (InitWindow.IsDocumentSharePanelVisible() == true)
            {
                return;
            }
            m_CurrentSceneController.imDocShare_MouseLeftButtonDown_Scene();

            InitWindow.ShowDocumentSharePanel(0);

            // Once the panel is opened, the opacity animation on imDocShare is removed and
            // m_UndiscoverNewShareSessionCount is zeroed.
            if (m_UndiscoverNewShareSessionCount != 0)
            {
                imDocShare.BeginAnimation(OpacityProperty, null);
                m_UndiscoverNewShareSessionCount = 0;
            }
        }// imDocShare_MouseLeftButtonDown

        /// <summary>
        /// Set auto save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuAutoSave_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Each click flips AutoSave.
            if (m_Setting.AutoSave)
            {
                m_Setting.AutoSave = false;
            }
            else
            {
                m_Setting.AutoSave = true;
            }
        }
    }// public partial class AdminControlPanel
}
