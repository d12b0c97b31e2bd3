/*
 * Window code-behind that reacts to setting changes, server connection and control-mode events,
 * and screen-mirror feature states by recoloring menu entries, swapping the active scene
 * controller and driving the dongle LEDs. Setting handlers mark the chosen menu entry red and the
 * rest black, and server handlers route each change through m_CurrentSceneController, which is
 * replaced when the control mode changes. MirrorStatusChanged and OnStartFeatureRequest share the
 * job of sending cursor and back-channel options: the start request carries them for newer
 * receivers, and older receivers get them as separate commands while preparing. The two
 * TerminalProcess variants tear everything down in a fixed order and end by killing the process.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using NSSModel;
using IxroVo;
using static DraveRia.Utility;

using System.IO;

namespace DraveRia
{
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Keeps the resolution menu in sync with the setting: all fifteen entries are painted
        /// black first, so that exactly one entry ends up red for indexes 1 to 15.
        /// </summary>
        private void m_Setting_ResolutionIndexChanged(object Sender, int oldValue, int newValue)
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
            // Index 1 maps to NTSC and 15 to 1366x768, in menu order; any other value, such as 0,
            // leaves every entry black.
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
            }
        }
        /// <summary>
        /// Marks the active streaming mode red and the other black; a value matching neither mode
        /// leaves both colors as they were.
        /// </summary>
        private void m_Setting_StreamingModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)AppSetting.StreamMode.kPresentationMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (newValue == (int)AppSetting.StreamMode.kVideoMode)
            {
                MenuVideoMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }
        /// <summary>
        /// Marks the selected mirror target (main or extended display) red; other values leave the
        /// two entries unchanged.
        /// </summary>
        private void m_Setting_MirrorDisplayChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)eDisplaySelect.MainDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (newValue == (int)eDisplaySelect.ExtendDisplay)
            {
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }
        /// <summary>
        /// Repaints the mirror/extend menu entries when the mirror mode setting changes.
        /// </summary>
        private void m_Setting_MirrorModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)Utility.eMirrorMode.Mirror)
            {
                // The monitor check runs before any recoloring.
                CheckMonitors();

                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);

                // Refreshes the display-target entries by handing the same arguments on to the
                // display handler.
                m_Setting_MirrorDisplayChanged(Sender, oldValue, newValue);
            }
            else if (newValue == (int)Utility.eMirrorMode.ExtendMode)
            {
                MenuExtend.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                // In extend mode neither display target is marked, and the extended-display entry
                // is hidden by collapsing it.
                MirrorExtendDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                MirrorExtendDisplay.Visibility = Visibility.Collapsed;
            }
        }

        //Server event response
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            // On connect, enables the window and registers the remote-control command handlers; on
            // disconnect, removes them and disables the window.
            if (newValue == (int)NSSModel.NSSServer.ConnectionStatus.Connected)
            {
                this.IsEnabled = true;

                // The returned handles are kept in fields because RemoveCommandHandler needs the
                // same handle to unregister on disconnect.
                CommandManagerManaged cm = NSSModel.PMSystem.GetDefaultPMSystem().m_CommandManager;
                cmdHandlePageUp = cm.AddCommandHandler("PageUp", OnGetCommand);
                cmdHandlePageDown = cm.AddCommandHandler("PageDown", OnGetCommand);
                cmdHandleAspectRatioCycle = cm.AddCommandHandler("AspectRatioCycle", OnGetCommand);
                cmdHandleSuspendFromRC = cm.AddCommandHandler("SuspendFromRC", OnSuspendFromRC);
                cmdHandleStopFromRC = cm.AddCommandHandler("StopFromRC", OnStopFromRC);

                // Conference control is only ever turned off here, never back on, so a later
                // connection without the flag leaves the previous value in place.
                if (m_Server.isConferenceControlDisable)
                    isAllowConfCtrl = false;
            }
            else if (newValue == (int)NSSModel.NSSServer.ConnectionStatus.Disconnected)
            {
                // Each handle is checked for null because a disconnect can arrive without a prior
                // connect having registered it.
                CommandManagerManaged cm = NSSModel.PMSystem.GetDefaultPMSystem().m_CommandManager;
                if (cmdHandlePageUp != null)
                {
                    cm.RemoveCommandHandler("PageUp", cmdHandlePageUp);
                }
                if (cmdHandlePageDown != null)
                {
                    cm.RemoveCommandHandler("PageDown", cmdHandlePageDown);
                }
                if (cmdHandleAspectRatioCycle != null)
                {
                    cm.RemoveCommandHandler("AspectRatioCycle", cmdHandleAspectRatioCycle);
                }
                if (cmdHandleSuspendFromRC != null)
                {
                    cm.RemoveCommandHandler("SuspendFromRC", cmdHandleSuspendFromRC);
                }
                if (cmdHandleStopFromRC != null)
                {
                    cm.RemoveCommandHandler("StopFromRC", cmdHandleStopFromRC);
                }
                this.IsEnabled = false;
                // Cancels any command the assistant is still waiting on, since no reply will come
                // once the server is gone.
                m_CommandAssistant.CancelWait();
            }
        }

        /// <summary>
        /// Switches the active scene controller to match the server's control mode, stopping the
        /// old one before the new one starts.
        /// </summary>
        private void ControlModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)NSSModel.NSSServer.ControlMode.Conference)
            {
                //for view share 
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // In view-share mode the host LED is switched off first, and the ring light
                    // comes on only when a role has been assigned.
                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_OFF);
                    if (m_Setting.m_erRole != eRole.None)
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_ON);
                }
                    // The outgoing controller must rest before the field is reassigned, otherwise
                    // its scene stays active beside the new one.
                    m_CurrentSceneController.TakeRest();
                    if (m_Server.isAdm)
                    {
                        // Admins get the admin conference controller and a refreshed attendee
                        // list; everyone else gets the joiner controller.
                        m_CurrentSceneController = (PanelSceneController)m_ConferenceAdmSceneController;
                        RefreshAttendeeList();
                    }
                    else
                    {
                        m_CurrentSceneController = (PanelSceneController)m_ConferenceJoinerSceneController;
                    }
                    // When the window is hidden the conference controller is selected but not
                    // engaged or given a scene.
                    if (this.IsVisible)
                    {
                        m_CurrentSceneController.Engage();
                        m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
                    }
            }
            else if (newValue == (int)NSSModel.NSSServer.ControlMode.Basic)
            {
                //for view share 
               if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // Reverse of the conference case: the ring light goes off, and the host LED
                    // comes on when a role is set.
                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_OFF);
                    if (m_Setting.m_erRole != eRole.None)
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_ON);
                }
                    // Basic mode engages its controller and restores the current feature scene
                    // whether or not the window is visible.
                    m_CurrentSceneController.TakeRest();
                    m_CurrentSceneController = m_BasicSceneController;
                    m_CurrentSceneController.Engage();
                    m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
            }
        }
        /// <summary>
        /// Fits the server resolution inside the client size while keeping its aspect ratio,
        /// writing the result to the ref outputs; the server width and height are expected to be
        /// nonzero.
        /// </summary>
        private void FindSuitableResForScale(int CurSrvX, int CurSrvY, int CliX, int CliY, ref int ScaledSrvX, ref int ScaledSrvY)
        {
            // Equal sizes are returned as they are, with no rounding.
            if (CurSrvX == CliX && CurSrvY == CliY)
            {
                ScaledSrvX = (int)(CliX);
                ScaledSrvY = (int)(CliY);

                return;
            }

            // Tries full client width first, rounding the scaled height to nearest by adding 0.5
            // before truncation; e.g. server 1920x1080 into 1280x1024 gives 1280x720.
            ScaledSrvX = (int)(CliX);
            ScaledSrvY = (int)((float)CliX * CurSrvY / CurSrvX + 0.5f);
            // If the height overflows, fits to full client height instead; e.g. server 1024x768
            // into 1920x1080 first gives height 1440, which exceeds 1080, so the result becomes
            // 1440x1080.
            if (ScaledSrvY > CliY)
            {
                ScaledSrvY = (int)(CliY);
                ScaledSrvX = (int)((float)CliY * CurSrvX / CurSrvY + 0.5f);
            }
        }

        /// <summary>
        /// Reacts to screen-mirror state changes, moving the scene to the new state and, depending
        /// on the state, sending options, setting the aspect ratio and audio, or driving the LEDs.
        /// </summary>
        private void MirrorStatusChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)FeatureState.kNSSServer_FeatureState_None)
            {
                // Back to idle: when an exit is pending, signalling the event lets the exit path
                // know the feature has stopped.
                m_CurrentSceneController.ChangeScene(newValue);
                if (m_bSystemExiting)
                    m_ReadyForSystemExit.Set();
                //for view share 
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // In view-share mode the idle LED follows the control mode: the host LED in
                    // basic mode, the ring LED in conference.
                    if (m_Server.CurrentControlMode == eControlMode.Basic)
                    {
                        DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_OFF);
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_ON);
                    }
                    else
                    {
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_OFF);
                        DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_ON);
                    }
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                // A hidden window only moves the scene and returns early, so m_CurrentFeatureState
                // is not updated for this transition.
                if (!this.IsVisible)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                    return;
                }
                else
                {
                    int requestID = 0;
                    BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();

                    // Receivers older than version 1.0 do not take these options in the start
                    // request, so they are sent as two separate commands here.
                    if (record.IsVersionLessThan(1, 0))
                    {
                        Dictionary<string, object> retApdu = new Dictionary<string, object>();
                        retApdu["Enable"] = m_Setting.m_bUSBBackChannelEnable;

                        requestID = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "USBBackChannelEnable", retApdu);
                        // A nonzero request ID is treated as failure; the remote-cursor command is
                        // sent only after the back-channel command returns 0.
                        if (requestID != 0)
                        {
                            Console.WriteLine("CMD_EnableUSBBackChannel failed!!!");
                        }
                        else
                        {
                            retApdu = new Dictionary<string, object>();
                            retApdu["Enable"] = m_Setting.m_bRemoteCursorEnable;

                            requestID = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "RemoteCursorEnable", retApdu);
                            if (requestID != 0)
                            {
                                Console.WriteLine("CMD_EnableRemoteCursor_ARG_Enable failed!!!");
                            }
                        }
                    }

                    // The desktop notifications are posted only when no command failed, or when
                    // none was needed for a newer receiver.
                    if (requestID == 0)
                    {
                        NotificationManagerManaged NotificationCenter = NotificationManagerManaged.defaultNotificationManager();
                        Dictionary<String, object> PostData;
                        // Cursor blending is posted as the inverse of remote cursor: with remote
                        // cursor on, VALUE is false.
                        if(!NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
                        {
                            PostData = new Dictionary<string, object>();
                            if (m_Setting.m_bRemoteCursorEnable)
                            {
                                PostData.Add("VALUE", false);
                            }
                            else
                            {
                                PostData.Add("VALUE", true);
                            }
                            NotificationCenter.PostNotification("PM_Desktop_Config_Cursor_Blending", PostData);
                        }

                        PostData = new Dictionary<string, object>();
                        // The setting is forced to true just before the check, so VALUE is always
                        // true when this notification is posted.
                        m_Setting.m_bAutoScaleDown = true;
                        if (m_Setting.m_bAutoScaleDown)
                        {
                            PostData.Add("VALUE", true);
                        }
                        else
                        {
                            PostData.Add("VALUE", false);
                        }
                        NotificationCenter.PostNotification("PM_VS_Scale_Down_HiDPI", PostData);

                        PostData = new Dictionary<string, object>();
                        PostData.Add("VALUE", m_Setting.AutoAdj);
                        NotificationCenter.PostNotification("PM_Desktop_Auto_Adjust", PostData);

                        // The PowerPoint presentation mode is applied before the scene moves to
                        // the preparing state.
                        EnablePresentationMode(m_Setting.m_bPowerPointPresentationMode);

                        m_CurrentSceneController.ChangeScene(newValue);
                    }
                    else
                    {
                        // On failure the scene is left as it was and the pending request is
                        // cancelled on the server.
                        m_Server.CancelOperation(requestID);
                    }
                }
            }
            else if (oldValue == (int)FeatureState.kNSSServer_FeatureState_Suspend && newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {//No need to re-issue requests, we are back to an existing restarting state
                // Resuming from suspend only moves the scene; the aspect ratio, audio and LED
                // steps below are skipped.
                m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                m_CurrentSceneController.ChangeScene(newValue);
                // Aspect ratio and audio mute are applied only when this client is the presenter
                // itself, not a joiner feature.
                if (m_Presenter == null)
                {
                    setAspectRatio(m_Setting.AspectRatio);
                    if(isMute)
                        setAudioMute(1);
                    else
                        setAudioMute(0);

                    // With auto ratio on, the transmitter's ratio replaces the saved one only when
                    // they differ, and the new value is written back to the setting.
                    if (m_Setting.AutoRatio == true)
                    {
                        int ar_tmp = GetTxAspectRatio();

                        if (ar_tmp != m_Setting.AspectRatio)
                        {
                            setAspectRatio(ar_tmp);
                            m_Setting.AspectRatio = ar_tmp;
                        }
                    }
                    else
                    {
                        setAspectRatio(m_Setting.AspectRatio);
                    }
                }
                //for view share 
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // While running in view-share mode, the LED that blinks follows the control
                    // mode: the host LED in basic mode, the ring LED in conference.
                    if (m_Server.CurrentControlMode == eControlMode.Basic)
                    {
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_TWINKLE_ON);
                    }
                    else
                    {
                        DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_TWINKLE_ON);
                    }
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Suspend)
            {
                m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Stopping)
            {
                m_CurrentSceneController.ChangeScene(newValue);
            }

            // Records the state that later scene switches (e.g. in ControlModeChanged) restore;
            // only the hidden-preparing early return skips this.
            m_CurrentFeatureState = (FeatureState)newValue;
        }

        /// <summary>
        /// Binds the screen-mirror feature object to an incoming server feature; other feature IDs
        /// leave the ref unchanged.
        /// </summary>
        private void OnNSSServerFeatureIncoming(Object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = m_ScreenMirror;
        }
        /// <summary>
        /// A joiner feature makes the sender the presenter, so status updates must come from it
        /// instead of the server.
        /// </summary>
        private void OnJoinerFeatureIncoming(Object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            m_Presenter = (NSSJoiner)Sender;

            // The shared status handler is detached from the server before it is attached to the
            // joiner, so each update is delivered once and from one source.
            m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
            m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
                bindingFeature = m_ScreenMirror;
        }

        /// <summary>
        /// Starts screen mirroring on the server and reports the resulting request ID through
        /// ShowNSSError.
        /// </summary>
        private void OnStartFeatureRequest(Object Sender, UInt32 FeatureID)
        {
            int requestID = 0;
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();

            // A conference joiner who is not admin starts with only Force=false and no cursor or
            // back-channel options.
            if (m_Server.CurrentControlMode == eControlMode.Conference && !m_Server.isAdm)
            {
                m_Presenter = null;

                Parameters["Force"] = false;
                requestID = m_Server.StartFeature(m_ScreenMirror, Parameters);
            }
            else
            {
                // Receivers at version 1.0 or newer take the cursor and USB back-channel options
                // inside the start request, unless the receiver controls the back channel; older
                // receivers get them as commands during the preparing state.
                if (record.IsVersionGreaterThan_EqualTo(1, 0)
                    && !NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
                {
                    Parameters["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                    Parameters["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
                }



                // Clearing the presenter makes later status handling treat this client as the
                // presenter.
                m_Presenter = null;

                Parameters["Force"] = false;
                requestID = m_Server.StartFeature(m_ScreenMirror, Parameters);
            }
            ShowNSSError(requestID);
        }

        #region "Monitor"
        #region "Button event"
        /// <summary>
        /// The minimize, about and close buttons forward their mouse events to the active scene
        /// controller, which owns their look.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseLeftButtonDown_Scene();
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseLeave_Scene();
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseEnter_Scene();
        }

        /// <summary>
        /// Only one About window is kept: an existing one is closed and replaced by a new one each
        /// time the button is clicked.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseLeftButtonDown_Scene();
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            af.Show();
        }

        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseLeave_Scene();
        }

        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseEnter_Scene();
        }

        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without Functions.ini the click does nothing at all: no prompt and no exit.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) return;
            TalviVel.GetIniFile iFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // Each text is looked up by an ini key, falling back to the given key, and then
            // translated, with the English text as the final fallback.
            string title = GuiService.GetDefaultGuiService().GetLanuageString(iFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string message = GuiService.GetDefaultGuiService().GetLanuageString(iFile.GetStrValue("PanelForm", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "PanelForm", "Do you really want to exit?");
            iFile.Dispose();
            // Yes is the default button, and only Yes goes on to exit.
            MessageBoxResult result = System.Windows.MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
            if (result != MessageBoxResult.Yes)
                return;
            TerminalProcess();
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imClose_MouseLeave_Scene();
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imClose_MouseEnter_Scene();
        }
        #endregion

        #region "Menu event"
        /// <summary>
        /// Same confirm-and-exit flow as the close button, reached from the menu.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) return;
            TalviVel.GetIniFile iFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string title = GuiService.GetDefaultGuiService().GetLanuageString(iFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string message = GuiService.GetDefaultGuiService().GetLanuageString(iFile.GetStrValue("PanelForm", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "PanelForm", "Do you really want to exit?");
            iFile.Dispose();
            MessageBoxResult result = System.Windows.MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
            if (result != MessageBoxResult.Yes)
                return;
            TerminalProcess();
        }
        #endregion

        /// <summary>
        /// Exit path that hides the windows, stops the feature, logs out, saves settings and cleans
        /// up before killing the process, without the update-library cleanup or LED shutdown done
        /// by TerminalProcess.
        /// </summary>
        private void TerminalProcessByForce()
        {
            PMSystem.OutputDebugMessage_F("In");

            // The closing flag is set first so code checking InitWindow.m_bClosing knows shutdown
            // has begun.
            InitWindow.m_bClosing = true;

            PMSystem.OutputDebugMessage_F("Hide Basic Panel");
            this.Hide();

            if (InitWindow.m_AdmControlPanel != null)
            {
                PMSystem.OutputDebugMessage_F("Hide Admin Control Panel");
                InitWindow.m_AdmControlPanel.Hide();
            }

            if (InitWindow.m_NewAdmControlPanel != null)
            {
                PMSystem.OutputDebugMessage_F("Hide New Admin Control Panel");
                InitWindow.m_NewAdmControlPanel.Hide();
            }

            PMSystem.OutputDebugMessage_F("Close Scene");
            m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();

            PMSystem.OutputDebugMessage_F("Stop feature");
            // A stop request returning -10 skips the logout that follows.
            bool bLogout = true;
            if (m_Presenter != null)
            {
                if (m_Presenter.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    // When a joiner is presenting, only its running feature is stopped; a
                    // suspended joiner feature is not.
                    int requestID = m_Server.StopJoinerFeature(m_Presenter, m_Presenter.CurrentFeature);
                    if (requestID == -10)
                        bLogout = false;
                }
            }
            else
            {
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running ||
                    m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Suspend)
                {
                    this.m_bSystemExiting = true;

                    // Running or suspended server features are stopped, with the exit flag set so
                    // the idle transition can signal m_ReadyForSystemExit.
                    int requestID = m_Server.StopFeature(m_Server.CurrentFeature);
                    if (requestID == -10)
                        bLogout = false;
                    else
                        this.m_bSystemExiting = true;
                }
            }

            if (bLogout)
            {
                PMSystem.OutputDebugMessage_F("logout");
                m_Server.Logout();
            }

            PMSystem.OutputDebugMessage_F("Save settings");
            SaveSetting();

            PMSystem.OutputDebugMessage_F("Close Annotator");
            // Only the first process named PMAnnotator is killed; any others keep running.
            System.Diagnostics.Process[] anProc = System.Diagnostics.Process.GetProcessesByName("PMAnnotator");
            PMSystem.OutputDebugMessage_F("Annotator: {0}", anProc.Length);
            if (anProc.Length == 0)
            {
                PMSystem.OutputDebugMessage_F("Annotator is not running");
            }
            else
            {
                PMSystem.OutputDebugMessage_F("Annotator is running, close it");
                anProc[0].Kill();
            }

            // Detaches the extended display and clears the saved attached display to an empty name
            // and 0.
            ExtendedDisplayControllerManaged extendedDisplay = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (extendedDisplay != null)
            {
                extendedDisplay.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }

            // In view-share mode the dongle drive is looked up by the profile label name.
            if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                DongleControl.SearchDrive(m_Setting.m_pdProfile.sLabelName);


            //for wifi channel switch as user closes the program
            if (m_Setting.m_psSetting.niWlanInterface != null&& !DongleControl.dongleRemove)
            {
                // The Wi-Fi connection is dropped only when an interface exists and the dongle has
                // not been removed.
                m_Setting.m_psSetting.niWlanInterface.DisconnectOurConnection();
            }
            PMSystem.OutputDebugMessage_F("Exit");
            // Killing the process ends everything at once, so nothing after this line runs and no
            // window close events follow.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Normal exit path: same order as TerminalProcessByForce, but it also releases the update
        /// library and turns the LEDs off, and drops Wi-Fi whenever an interface exists.
        /// </summary>
        private void TerminalProcess()
        {
            PMSystem.OutputDebugMessage_F("In");

            InitWindow.m_bClosing = true;

            PMSystem.OutputDebugMessage_F("Hide all windows");
            this.Hide();
            if (InitWindow.m_AdmControlPanel != null)
            {
                InitWindow.m_AdmControlPanel.Hide();
            }
            if (InitWindow.m_NewAdmControlPanel != null)
            {
                InitWindow.m_NewAdmControlPanel.Hide();
            }

            // The update library is cleaned up only when an update URL is configured.
            if (!string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
            {
                PMSystem.OutputDebugMessage_F("Release sparkle");
                Utility.win_sparkle_cleanup();
            }
   
            PMSystem.OutputDebugMessage_F("Close Scene");
            m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();

            PMSystem.OutputDebugMessage_F("Stop feature");
            // Same stop rules as the forced exit: a joiner's running feature, or the server's
            // running or suspended feature, and a -10 result skips logout.
            bool bLogout = true;
            if (m_Presenter != null)
            {
                if (m_Presenter.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
                {
                    int requestID = m_Server.StopJoinerFeature(m_Presenter, m_Presenter.CurrentFeature);
                    if (requestID == -10)
                        bLogout = false;
                }
            }
            else
            {
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running ||
                    m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Suspend)
                {
                    this.m_bSystemExiting = true;

                    int requestID = m_Server.StopFeature(m_Server.CurrentFeature);
                    if (requestID == -10)
                        bLogout = false;
                    else
                        this.m_bSystemExiting = true;
                }
            }

            if (bLogout)
            {
                PMSystem.OutputDebugMessage_F("logout");
                m_Server.Logout();
            }

            PMSystem.OutputDebugMessage_F("Save settings");
            SaveSetting();

            PMSystem.OutputDebugMessage_F("Close Annotator");
            System.Diagnostics.Process[] anProc = System.Diagnostics.Process.GetProcessesByName("PMAnnotator");
            if (anProc.Length == 0)
            {
                PMSystem.OutputDebugMessage_F("Annotator is not running");
            }
            else
            {
                PMSystem.OutputDebugMessage_F("Annotator is running, close it");
                anProc[0].Kill();
            }

            PMSystem.OutputDebugMessage_F("Turn off LED");
            //for view share 
            if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
            {
                // Both the LED and the ring light are switched off before the process ends.
                DongleControl.SetDongleLed(eRole.None, eLedAction.LED_OFF);
                DongleControl.SetDongleLed(eRole.None, eLedAction.LED_RING_OFF);
            }

            ExtendedDisplayControllerManaged extendedDisplay = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (extendedDisplay != null)
            {
                extendedDisplay.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }

            //for wifi channel switch as user closes the program
            if (m_Setting.m_psSetting.niWlanInterface != null)
            {
                // Unlike the forced exit, the dongle-removed state is not checked before
                // disconnecting.
                m_Setting.m_psSetting.niWlanInterface.DisconnectOurConnection();
            }

            PMSystem.OutputDebugMessage_F("Exit");
            // Ends the process directly, so any cleanup not done above is skipped.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Closing the panel window ends the whole process immediately.
        /// </summary>
        private void PanelForm_Closed(object sender, EventArgs e)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void PanelForm_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// State changes such as minimize are handled by the visibility handler, called with empty
        /// event arguments.
        /// </summary>
        private void PanelForm_StateChanged(object sender, EventArgs e)
        {
            PanelForm_IsVisibleChanged(sender, new DependencyPropertyChangedEventArgs());
        }
        #endregion
    }
}
