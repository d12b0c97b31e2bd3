/*
 * Handles the panel window's visibility changes, the mouse events of its toolbar images and its
 * menu commands. Most handlers first pass hover and click visuals to m_CurrentSceneController,
 * then act on shared fields such as m_Setting, m_Server, m_ScreenMirror and m_CurrentFeatureState.
 * When the panel becomes visible it reloads the login record, refreshes labels, player attributes
 * and mirror menu highlights, then engages the scene controller. RestoreSetting pushes saved
 * settings to the native side as named notifications and attaches or detaches the virtual display
 * used for extended mode. The play and stop handlers move the mirror between None, Running and
 * Suspend through StartMirror, SuspendMirror, ResumeMirror and StopMirror.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Shell;

using NSSModel;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// Logic behind panelfrom.xaml
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Runs on every show and hide of the panel: hiding rests the scene controller, and showing
        /// refreshes every displayed value from the current login record and m_Setting before
        /// engaging the controller.
        /// </summary>
        private void PanelForm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hidden branch: the controller is put to rest and the refresh below is skipped.
            if (IsVisible == false)
            {
                this.m_CurrentSceneController.TakeRest();

                // Stop animation when panel is hide
                if (m_UndiscoverNewShareSessionCount != 0)
                {
                    // Passing null as the animation removes the blinking opacity animation that is
                    // started further down when undiscovered share sessions exist.
                    imDocShare.BeginAnimation(Image.OpacityProperty, null);
                }

                return;
            }

            BelongingsRecordManaged currentRecord = m_Server.GetCurrentLoginRecord();

            // A minimized window can still count as visible, so for records at version 1.3 or
            // later it is treated like a hidden one; older records fall through and refresh as
            // usual.
            if (currentRecord.IsVersionGreaterThan_EqualTo(1, 3) == true &&
                WindowState == WindowState.Minimized)
            {
                this.m_CurrentSceneController.TakeRest();
                return;
            }

            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            lbServerName.Content = record.m_Name;
            lbAddress.Content = record.m_Address;
            // When the stored password equals the default login password, the label shows a masked
            // placeholder instead of the value.
            if (record.m_Password.CompareTo(InitWindow.sDefaultLoginPwd) == 0)
            {
                lbLoginCode.Content = "* * * *";
            }
            else
            {
                lbLoginCode.Content = record.m_Password;
            }

            // Records at version 1.0 or later fetch all player attributes in one call; older
            // records query mute, volume and radio band for index 0 one by one and then initialise
            // the ratio.
            if (record.IsVersionGreaterThan_EqualTo(1, 0))
            {
                getPlayerAttributes();
            }
            else
            {
                getAudioMute(0);
                getAudioVolume(0);
                getRadioBand(0);
                initRatio();
            }

            if (m_Setting.AllowDocShareControl == true)
            {
                imDocShare.IsEnabled = true;
            }
            else
            {
                imDocShare.IsEnabled = false;
            }

            // MirrorMode 1 marks the Extend item red and hides the extend-display choice; any
            // other mode marks Mirror red and highlights the chosen display, where MirrorDisplay 0
            // means the main display and any other value the extended one.
            if (m_Setting.MirrorMode == 1)
            {
                MenuExtend.Foreground = new SolidColorBrush(Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Black);

                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorExtendDisplay.Visibility = Visibility.Collapsed;
            }
            else
            {
                MenuExtend.Foreground = new SolidColorBrush(Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Red);

                if (m_Setting.MirrorDisplay == 0)
                {
                    MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
                    MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                    MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Red);
                }
            }

            // The flag is only cleared here, never set back to true, so once the server reports
            // conference control as disabled the conference image stays inert for this visibility
            // change.
            if (m_Server.isConferenceControlDisable == true)
            {
                isAllowConfCtrl = false;
            }

            // Engage has to run before ChangeScene so the controller is active when it switches to
            // the server's current feature status.
            this.m_CurrentSceneController.Engage();
            this.m_CurrentSceneController.ChangeScene(m_Server.FeatureStatus);
            // A non-zero count of unchecked download sessions makes the document-share image blink
            // until the user opens the share panel.
            m_UndiscoverNewShareSessionCount = InitWindow.UncheckedDownloadSessionCount();
            if(m_UndiscoverNewShareSessionCount != 0)
            {
                // Opacity fades from 1 to 0 in 0.5 s and auto-reverses, so one full blink takes 1
                // s and repeats until the animation is removed.
                DoubleAnimation DocumentHighlight = new DoubleAnimation();
                DocumentHighlight.From = 1.0;
                DocumentHighlight.To = 0.0;
                DocumentHighlight.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                DocumentHighlight.AutoReverse = true;
                DocumentHighlight.RepeatBehavior = RepeatBehavior.Forever;

                imDocShare.BeginAnimation(Image.OpacityProperty, DocumentHighlight);
            }
        }

        //caller: winproc
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the press state is checked
            // first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.brBase_MouseLeave_Scene();
        }

        /// <summary>
        /// Pushes the saved settings to the native side as notifications, but only when AutoSave is
        /// on; it also rebuilds the extended or mirrored display setup from MirrorMode and
        /// MirrorDisplay.
        /// </summary>
        public void RestoreSetting() //send restore setting message when mirror mode changed
        {
            // If extend mode is allowed but no extended-display controller exists, extend mode is
            // turned off so the MirrorMode 1 branch below falls back to mirroring the main
            // display.
            if (isAllowExtendMode == true)
            {
                ExtendedDisplayControllerManaged dc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                if (dc == null)
                {
                    isAllowExtendMode = false;
                }
            }

            if (m_Setting.AutoSave == true)
            {
                NotificationManagerManaged n = NotificationManagerManaged.defaultNotificationManager();

                // Each notification gets a new dictionary because Dictionary.Add throws on a
                // duplicate "VALUE" key.
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", m_Setting.m_bFileShareEnable);
                n.PostNotification("PM_FT_Enable", userInfo);
                // The PIN and root path are sent only when file sharing is on, and the root path
                // only when non-empty; PM_Desktop_Enable is then posted as false.
                if (m_Setting.m_bFileShareEnable == true)
                {
                    userInfo = new Dictionary<string, object>();
                    userInfo.Add("VALUE", m_Setting.m_FileSharePinCode);
                    n.PostNotification("PM_Desktop_Password", userInfo);

                    if (m_Setting.m_FileShareRootPath != "")
                    {
                        userInfo = new Dictionary<string, object>();
                        userInfo.Add("root", m_Setting.m_FileShareRootPath);
                        n.PostNotification("PM_FT_RootPaths", userInfo);
                    }

                    userInfo = new Dictionary<string, object>();
                    userInfo.Add("VALUE", false);
                    n.PostNotification("PM_Desktop_Enable", userInfo);
                }

                userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", m_Setting.m_bDisableAero);
                n.PostNotification("Desktop_Win_Options_DisableAero", userInfo);

                userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", m_Setting.m_iFPSConstraint);
                n.PostNotification("PM_Feature_Video_FPS", userInfo);

                string FilterName = "Default";
                string EncoderName = "Default";
                // The hardware filter and encoder names are used only when the hardware encoder is
                // enabled and its index is 1; every other case keeps both names "Default".
                if (m_Setting.m_bEnableHWEncoder == true && m_Setting.m_iHWEncIdx == 1)
                {
                    FilterName = "VSP_Filter_IPPNV12";
                    EncoderName = "VideoStream_Encoder_Video_MFX264";
                }

                userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", EncoderName);
                n.PostNotification("PM_VSP_VSVideoEncoder_Name", userInfo);

                userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", FilterName);
                n.PostNotification("PM_VSP_VSPFilter_Name", userInfo);

                // Each option that is set adds its own bit to flags: for example profile index 2
                // with bit rate 5000 gives flags 0x00004000 | 0x00000002 = 0x00004002, together
                // with the profile and bit-rate keys.
                UInt32 flags = 0;
                userInfo = new Dictionary<string, object>();
                // Indexes 1 to 4 pass the same number as the profile; any other non-zero index
                // sets the profile bit but adds no profile key.
                if (m_Setting.m_iEO_ProfileIdx != 0)
                {
                    flags |= 0x00004000;
                    if (m_Setting.m_iEO_ProfileIdx == 1)
                    {
                        userInfo.Add("PM_VS_VideoEncoder_Option_Profile", (int)1);
                    }
                    else if (m_Setting.m_iEO_ProfileIdx == 2)
                    {
                        userInfo.Add("PM_VS_VideoEncoder_Option_Profile", (int)2);
                    }
                    else if (m_Setting.m_iEO_ProfileIdx == 3)
                    {
                        userInfo.Add("PM_VS_VideoEncoder_Option_Profile", (int)3);
                    }
                    else if (m_Setting.m_iEO_ProfileIdx == 4)
                    {
                        userInfo.Add("PM_VS_VideoEncoder_Option_Profile", (int)4);
                    }
                }
                if (m_Setting.m_iEO_BitRate != 0)
                {
                    flags |= 0x00000002;
                    userInfo.Add("PM_VS_VideoEncoder_Option_BitRate", m_Setting.m_iEO_BitRate);
                }
                // The flags key is always added, so with no profile and no bit rate the
                // notification still goes out with flags 0.
                userInfo.Add("PM_VS_VideoEncoder_Option_Flags", flags);
                n.PostNotification("PM_VS_VideoEncoder_OptionSet_OEM", userInfo);


                userInfo = new Dictionary<string, object>();
                // The blending value posted is the inverse of m_bDisableOverlayBlending.
                if (m_Setting.m_bDisableOverlayBlending == true)
                    userInfo.Add("VALUE", false);
                else
                    userInfo.Add("VALUE", true);
                n.PostNotification("PM_Desktop_Config_Overlay_Blending", userInfo);



                // Any display recorded as attached by an earlier run is detached and the record
                // cleared before a new one may be attached, so at most one attached display is on
                // record.
                string deviceName = "";
                UInt32 targetID = 0;
                AppSetting.LoadLastAttachedDisplay(ref deviceName, ref targetID);
                if (deviceName != "")
                {
                    ExtendedDisplayControllerManaged.DeattachExtendedDisplay(deviceName, targetID);
                    AppSetting.SaveAttachedDisplay("", 0);
                }

                // MirrorMode 1 is extend mode; if extend mode is not allowed it falls back to
                // mirroring the main display and resets MirrorDisplay to 0.
                if (m_Setting.MirrorMode == 1)
                {
                    if (isAllowExtendMode == false)
                    {
                        m_Setting.MirrorDisplay = 0; //default, Main Display
                        m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
                    }
                    else
                    {
                        ExtendedDisplayControllerManaged dc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                        if (dc != null)
                        {
                            // On failure an error box is shown and m_ScreenMirror keeps its mode;
                            // on success the device name and target ID are saved so the next call
                            // can detach them.
                            bool isSucceeded = dc.AttachExtendedDisplay();

                            if (isSucceeded == false)
                            {
                                MessageBox.Show("Create virtual display failed", "Error");
                            }
                            else
                            {
                                deviceName = dc.AttachedDeviceName;
                                targetID = dc.AttachedTargetID;
                                AppSetting.SaveAttachedDisplay(deviceName, targetID);

                                m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                                m_ScreenMirror.ExtendedDisplayName = deviceName;
                            }
                        }
                    }
                }
                else
                {
                    // Mirror mode: MirrorDisplay 0 selects the main display, any other value the
                    // second display.
                    if (m_Setting.MirrorDisplay == 0)
                    {
                        m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
                    }
                    else
                    {
                        m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        m_ScreenMirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
                    }
                }

                // Auto-adjust is posted last, after the display mode has been applied.
                Dictionary<string, object> userInfo1 = new Dictionary<string, object>();
                userInfo1.Add("VALUE", m_Setting.AutoAdj);
                n.PostNotification("PM_Desktop_Auto_Adjust", userInfo1);
            }
        }

        /// <summary>
        /// Writes the current m_Setting object to persistent storage via AppSetting.
        /// </summary>
        private void SaveSetting()
        {
            AppSetting.SaveSetting(m_Setting);
        }

        /// <summary>
        /// Accepts only an NSSScreenMirror: it stores it, checks the monitors at once and then on
        /// every ScreenChanged event, and returns true; any other feature returns false and leaves
        /// m_ScreenMirror unchanged.
        /// </summary>
        public bool ControlFeature(NSSFeature Feature)
        {
            if (Feature is NSSScreenMirror)
            {
                m_ScreenMirror = (NSSScreenMirror)Feature;
                CheckMonitors();
                m_ScreenMirror.ScreenChanged += new NSSScreenMirror.ScreenChangedEventHandler(m_ScreenMirror_ScreenChanged);
                return true;
            }
            return false; 
        }

        /// <summary>
        /// Re-checks the monitors whenever the screen mirror reports a screen change.
        /// </summary>
        private void m_ScreenMirror_ScreenChanged(Object Sender)
        {
            CheckMonitors();
        }

        // Play/Pause/Resume button flow control
        private void ExecutePlay()
        {
            // The scene is told about the click with the state as it is before the mirror changes.
            this.m_CurrentSceneController.imPlay_MouseLeftButtonDown_Scene(m_CurrentFeatureState);

            // None starts the mirror, Running suspends it and Suspend resumes it; any other state,
            // such as Preparing, changes nothing here.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_None)
            {
                StartMirror(); //force start screen mirror if it isn't started.
            }
            else if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running)
            {
                SuspendMirror();
            }
            else if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                ResumeMirror();  //otherwise
            }
        }

        private void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bOverwrite = true;
            ExecutePlay();
        }

        private void imPlay_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover visuals are frozen while the feature is preparing so they do not overwrite the
            // preparing scene.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing)
                return;
            this.m_CurrentSceneController.imPlay_MouseLeave_Scene();
        }

        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing)
                return;
            this.m_CurrentSceneController.imPlay_MouseEnter_Scene();
        }

        private void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //first step of stopping screen shareing
        {
            // Stopping only applies to a running or suspended mirror; clicks in any other state
            // are ignored.
            if (m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Running && m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Suspend)
                return;
            StopMirror();
        }

        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imStop_MouseLeave_Scene();
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imStop_MouseEnter_Scene();
        }

        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)//Setup button back with light on itself
        {
            m_CurrentSceneController.imSetup_MouseLeftButtonDown_Scene();
            // DoEvents processes pending Windows Forms messages so the scene's pressed visual is
            // handled before the menu work below.
            System.Windows.Forms.Application.DoEvents();
            LeftClickMenu.PlacementTarget = this;  //ugly part to pop up left-click menu in the proper position(Screen left bottom)

            // The encoder profile value posted is 3 for KWStreaming mode and 2 for every other
            // streaming mode.
            if (m_Setting.StreamingMode == (int)Utility.eStreamingMode.KWStreaming)
            {
                int my_value = 3;                
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", my_value);
                NotificationManagerManaged n = NotificationManagerManaged.defaultNotificationManager();
                n.PostNotification("PM_VS_VideoEncoder_Option_Profile", userInfo);
            }
            else
            {
                int my_value = 2;                
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo.Add("VALUE", my_value);
                NotificationManagerManaged n = NotificationManagerManaged.defaultNotificationManager();
                n.PostNotification("PM_VS_VideoEncoder_Option_Profile", userInfo);
            }
                
            // Output type and resolution are refreshed before the menu opens so it shows current
            // values.
            getOutputType((int)Utility.eExtVidDevID.AVOGLV); // always ID =1 
            getResolution();
            // Opening is queued on the dispatcher so it runs after this mouse handler has
            // returned.
            this.Dispatcher.BeginInvoke(new Action(() => 
                {
                    if (LeftClickMenu.Visibility != Visibility.Visible)
                    {
                        LeftClickMenu.Visibility = Visibility.Visible;
                    }
                    LeftClickMenu.IsOpen = true;
                }), new object[0]);
        }

        private void imSetup_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.m_CurrentSceneController.imSetup_MouseRightButtonDown_Scene();
        }

        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imSetup_MouseLeave_Scene();
        }

        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imSetup_MouseEnter_Scene();
        }

        private void imAnnotator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();
            // Without Functions.ini the click does nothing: the warning texts and the annotator
            // configuration both come from it.
            if (File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
            {
                return;
            }
            TalviVel.GetIniFile oGetIniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // Each text is looked up by the key read from the ini file, with the last argument as
            // the fallback text.
            string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string sAnnotatorUnavailable = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "MESSAGEBOX_ANNOTATOR_UNAVAILABLE_WARNING", "ANNOTATOR_UNAVAILABLE_WARNING"), "PanelForm", "Annotator.exe is not available");
            string sAnnotatorRunning = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "MESSAGEBOX_ANNOTATOR_RUNNING_WARNING", "ANNOTATOR_RUNNING_WARNING"), "PanelForm", "Annotator.exe is running");
            oGetIniFile.Dispose();

            Process[] AnnotatorProcesses;
            // A non-zero "type" selects the configured annotator, whose name and subfolder come
            // from the ini; otherwise the default PMAnnotator next to the application is used.
            bool bIsOEM = Convert.ToBoolean(oGetIniFile.GetIntValue("Annotator", "type", 0));
            string sAnnotatorPath = Convert.ToString(oGetIniFile.GetStrValue("Annotator", "path", ""));
            string sProcessName = Convert.ToString(oGetIniFile.GetStrValue("Annotator", "name", "PMAnnotator"));
            ProcessStartInfo start = new ProcessStartInfo();
            if (bIsOEM == true)
            {
                AnnotatorProcesses = Process.GetProcessesByName(sProcessName);
                // The path is the startup path, the configured subfolder, a backslash, the name
                // and ".exe", so a folder "\Tools" and name "Ann" give StartupPath\Tools\Ann.exe;
                // the folder value must start with a backslash.
                start.FileName = System.Windows.Forms.Application.StartupPath + sAnnotatorPath + @"\" + sProcessName + ".exe";
            }
            else
            {
                sProcessName = "PMAnnotator";
                AnnotatorProcesses = Process.GetProcessesByName("PMAnnotator");
                start.FileName = System.Windows.Forms.Application.StartupPath + @"\PMAnnotator.exe";
            }
            // With no running instance the annotator is started if its file exists, otherwise a
            // warning is shown; if instances exist, each one is brought to the front instead.
            if (AnnotatorProcesses.Length == 0)
            {
                if (File.Exists(start.FileName))
                {
                    AnnotatorProcess = Process.Start(start);
                }
                else
                {
                    MessageBox.Show(sAnnotatorUnavailable, sWarning);
                }
            }
            else
            {
                foreach (Process Instance in AnnotatorProcesses)
                {
                    if (Instance.ProcessName == sProcessName)
                    {
                        HandleRunningInstance(Instance);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the given process's main window from minimized or maximized and then asks for
        /// it to become the foreground window.
        /// </summary>
        public static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, SW_SHOWNORMAL); //restore it
            SetForegroundWindow(instance.MainWindowHandle);
        }

        private void imAnnotator_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imAnnotator_MouseLeave_Scene();
        }

        private void imAnnotator_MouseEnter(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imAnnotator_MouseEnter_Scene();
        }

        private void imConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Conference control must be allowed first; otherwise click, enter and leave all do
            // nothing.
            if (isAllowConfCtrl == false)
            {
                return;
            }

            // The click is ignored on the joiner scene or while the mirror is running or
            // suspended, the same conditions the hover handlers below check.
            if(m_CurrentSceneController == m_ConferenceJoinerSceneController || m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running || m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                return;
            }
            // The admin control panel scheme is set to 1 before ConfCtrl_Click runs.
            m_Setting.m_AdmControlPanelScheme = 1;
            ConfCtrl_Click(sender, e);
        }

        private void imConference_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isAllowConfCtrl == false)
            {
                return;
            }

            // Same gates as the click handler, so the hover visuals only react when a click would
            // act.
            if(m_CurrentSceneController == m_ConferenceJoinerSceneController || m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running || m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                return;
            }
            this.m_CurrentSceneController.imConference_MouseLeave_Scene();
        }

        private void imConference_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isAllowConfCtrl == false)
            {
                return;
            }

            if(m_CurrentSceneController == m_ConferenceJoinerSceneController || m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running || m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                return;
            }
            this.m_CurrentSceneController.imConference_MouseEnter_Scene();
        }

        private void imAirView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The scene gets the click in every case, but the AirView page only opens when AirView
            // is allowed; the called handler ignores its sender and event arguments, so nulls are
            // passed.
            m_CurrentSceneController.imAirView_MouseLeftButtonDown_Scene();

            if (isAllowAirView == true)
            {
                AirView_MouseLeftButtonDown(null, null);
            }
        }

        private void imAirView_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imAirView_MouseLeave_Scene();
        }

        private void imAirView_MouseEnter(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imAirView_MouseEnter_Scene();
        }

        private void imDocShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click while the document share panel is already visible does nothing.
            if(InitWindow.IsDocumentSharePanelVisible() == true)
            {
                return;
            }
            m_CurrentSceneController.imDocShare_MouseLeftButtonDown_Scene();
            InitWindow.ShowDocumentSharePanel((int)Utility.eScreenShareMode.KWScreenShare);
            // Opening the panel ends the blinking and zeroes the count, so the hide handler no
            // longer removes the animation.
            if(m_UndiscoverNewShareSessionCount != 0)
            {
                imDocShare.BeginAnimation(Image.OpacityProperty, null);
                m_UndiscoverNewShareSessionCount = 0;                
            }                    
        }

        private void imDocShare_MouseLeave(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imDocShare_MouseLeave_Scene();
        }

        private void imDocShare_MouseEnter(object sender, MouseEventArgs e)
        {
            this.m_CurrentSceneController.imDocShare_MouseEnter_Scene();
        }

        private void imDrop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the attendee list and swaps the arrow image to match: Collapse.png while the
            // list is shown, Drop.png while collapsed.
            if (AttendeeList.Visibility != Visibility.Visible)
            {
                AttendeeList.Visibility = Visibility.Visible;
                Uri imageSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Collapse.png", UriKind.Absolute);
                ImageSource imageDropArrowUp = new BitmapImage(imageSource);
                imDrop.Source = imageDropArrowUp;
            }
            else
            {
                AttendeeList.Visibility = Visibility.Collapsed;
                Uri imageSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Drop.png", UriKind.Absolute);
                ImageSource imageDropArrowDown = new BitmapImage(imageSource);
                imDrop.Source = imageDropArrowDown;
            }
        }

        /// <summary>
        /// Flips AutoSave, which decides whether RestoreSetting pushes anything.
        /// </summary>
        private void MenuAutoSave_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.AutoSave == true)
            {
                m_Setting.AutoSave = false;
            }
            else
            {
                m_Setting.AutoSave = true;
            }
        }

        private void MenuUpdate_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // With no update URL configured, a localized error box is shown, provided
            // Functions.ini exists.
            if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl) == true)
            {
                if (File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
                {
                    return;
                }
                TalviVel.GetIniFile oGetIniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
                string sNoSWUpdateSetting = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "MESSAGEBOX_SOFTWARE_UPDATE_WARNING", "SOFTWARE_UPDATE_WARNING"), "PanelForm", "No software update setting!");
                oGetIniFile.Dispose();
                MessageBox.Show(sNoSWUpdateSetting, sWarning, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                // The DLL search directory is pointed at the startup path before the update calls,
                // then the feed URL is set and the library initialised before the check with UI.
                Utility.SetDllDirectory(System.Windows.Forms.Application.StartupPath);
                Utility.win_sparkle_set_appcast_url(m_Setting.m_strUpdateUrl);
                Utility.win_sparkle_init();
                Utility.win_sparkle_check_update_with_ui();
            }
        }

        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // A closed WPF window cannot be shown again, so an existing about form is closed and
            // replaced by a new instance before Show.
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
            af.Show();
        }
        
        private void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();

            // isDefaultWebPage chooses setup.html over admin.html on the device's address.
            if (isDefaultWebPage == true)
                Process.Start("http://" + record.m_Address + "/remote/setup.html");
            else
                Process.Start("http://" + record.m_Address + "/remote/admin.html");
        }

        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();

            Process.Start("http://" + record.m_Address + "/remote");
        }

        private void AirView_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            BelongingsRecordManaged currentRecord =m_Server.GetCurrentLoginRecord();
            if (currentRecord.m_DeviceType == (int)Utility.eDeviceModel.MD2PLUS || currentRecord.m_DeviceType == (int)Utility.eDeviceModel.ULTRALITE)
            {
                bool bAirViewIsEnalbe = false;
                if (m_AirViewAddress != null && !m_AirViewAddress.Equals(""))
                {
                    bAirViewIsEnalbe = true;
                }
                if (bAirViewIsEnalbe)
                {
                    Uri oUrl = new Uri(m_AirViewAddress);
                    Uri oNotifyURL = new Uri("http://" + currentRecord.m_Address + ":" + oUrl.Port.ToString() + oUrl.LocalPath);
                    Process.Start(oNotifyURL.ToString());
                }
                else
                {
                    // Without an announced address the page is opened on port 9090 of the device.
                    Process.Start("http://" + currentRecord.m_Address + ":" + "9090" + "/AirView.html");
                }             
            }
            else if (currentRecord.m_DeviceType == (int)Utility.eDeviceModel.PEND4)
            {
                // PEND4 serves AirView under /remote; any other device type opens nothing.
                Process.Start("http://" + currentRecord.m_Address + "/remote" + "/AirView.html");
            }                         
        }

        private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from this panel's back-channel and remote-cursor permissions; when
            // the server has the back channel under receiver control, both are forced off.
            AdvancedOptions advOptions = new AdvancedOptions() { isAllowUSBBackChannel = isAllowUSBBackChannel, isAllowRemoteCursor = isAllowRemoteCursor };
            if (NSSModel.NSSServer.GetDefaultNSSServer().isRxControlBackChannel == true)
            {
                advOptions.isAllowUSBBackChannel = false;
                advOptions.isAllowRemoteCursor = false;
            }
            // ShowDialog blocks until the dialog closes; Close and null then release it.
            advOptions.ShowDialog();
            advOptions.Close();
            advOptions = null;
        }

        public void ConfCtrl_Click(object sender, RoutedEventArgs e)
        {
            // Control mode 1 is the joiner: the attendee list is cleared, this panel hidden,
            // conference control disabled and the main panel shown.
            if (m_Server.CurrentControlMode == 1)
            {//Joinner
                AttendeeList.Items.Clear();
                Hide();
                m_Server.DisableConferenceControl();
                InitWindow.MainPanel.Show();
            }
            else
            {//admin
                // Admin path: a new authentication window is created for the current server and
                // centred on the primary screen.
                AuthWin = new AdmAuthWinInSettings();
                AuthWin.m_Server = m_Server;
                AuthWin.Left = SystemParameters.PrimaryScreenWidth / 2 - AuthWin.Width / 2;
                AuthWin.Top = SystemParameters.PrimaryScreenHeight / 2 - AuthWin.Height / 2;
                AuthWin.tbUserName.Focus();

                // With auto-login allowed the panel hides and logs in at once, except for the
                // ViewShare host, which is handled in the block below.
                if (isAllowAutoLoginAdmin == true)
                {
                    Hide();
                    if (m_Setting.m_essmMode != Utility.eScreenShareMode.ViewShare || (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && m_Setting.m_erRole != Utility.eRole.Host))
                    {
                        AuthWin.AutoLogin();
                    }
                }
                else
                {
                    AuthWin.Show();
                    Hide();
                }

                // ViewShare host: the startup window shows a mode-change message, the auth window
                // stays hidden while it auto-logs in, the LEDs are refreshed and the host dongle
                // LED is turned off and then set to ring.
                if ((m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && m_Setting.m_erRole == Utility.eRole.Host))
                {
                    InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_MODE", "Startup", "Changing mode.....");
                    InitWindow.StartupWindow.Show();
                    AuthWin.Hide();
                    AuthWin.AutoLogin();
                    if (m_Setting.m_erRole != Utility.eRole.None)
                    {
                        if (m_Setting.m_erRole == Utility.eRole.Host)
                        {
                            RefreshLed();
                        }
                        DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);
                        DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then shows the single shared password window centred on the
        /// primary screen and hides this panel; the window is created only once and reused after
        /// that.
        /// </summary>
        private void ChangePwd_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
            {
                return;
            }
            TalviVel.GetIniFile oGetIniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string sChangeAdminPassword = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "MESSAGEBOX_CHANGE_ADMIN_PASSWORD_WARNING", "CHANGE_ADMIN_PASSWORD_WARNING"), "PanelForm", "Do you want to change admin password?");
            oGetIniFile.Dispose();

            MessageBoxResult result = MessageBox.Show(sChangeAdminPassword,
                sWarning,
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                if (InitWindow.SetPwdWindow == null)
                {
                    InitWindow.SetPwdWindow = new SetAdmPwd();
                }
                InitWindow.SetPwdWindow.Left = SystemParameters.PrimaryScreenWidth / 2 - InitWindow.SetPwdWindow.Width / 2;
                InitWindow.SetPwdWindow.Top = SystemParameters.PrimaryScreenHeight / 2 - InitWindow.SetPwdWindow.Height / 2;
                InitWindow.SetPwdWindow.pbPassword.Focus();
                InitWindow.SetPwdWindow.Show();
                Hide();
            }
        }

        /// <summary>
        /// Asks for confirmation with localized texts from Functions.ini and, only on Yes, asks the
        /// server to reset the admin password.
        /// </summary>
        private void ResetPwd_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(InitWindow.UiFolder + @"\Functions.ini") == false)
            {
                return;
            }
            TalviVel.GetIniFile oGetIniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string sResetAdminPassword = GuiService.GetDefaultGuiService().GetLanuageString(oGetIniFile.GetStrValue("PanelForm", "MESSAGEBOX_RESET_ADMIN_PASSWORD_WARNING", "RESET_ADMIN_PASSWORD_WARNING"), "PanelForm", "Do you want to reset admin password?");
            oGetIniFile.Dispose();

            MessageBoxResult result = MessageBox.Show(sResetAdminPassword,
                sWarning,
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                m_Server.ResetAdminPassword();
            }
        }

        /// <summary>
        /// Unlike the toggle menu item, this one only turns AutoSave on.
        /// </summary>
        private void AutoSaveOn_Click(object sender, RoutedEventArgs e)
        {
            m_Setting.AutoSave = true;
        }
    }
}
