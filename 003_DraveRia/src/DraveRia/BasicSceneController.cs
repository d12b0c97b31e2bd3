/*
 * Keeps the panel window's controls in step with the feature state the server reports. It sets the
 * play and stop images and tooltips, the connection and background images, which menus are
 * visible, and the dongle LEDs. ChangeScene is the entry point: it does nothing while the
 * controller is at rest, and its first call after Engage resets the panel to the None layout
 * before applying the requested state. Each SetupState method records the state it applied in
 * m_CurrentFeatureState, so a repeated request is ignored and SetupStateRunning can tell a resume
 * from Suspend apart from a fresh start. Menu visibility also depends on flags on the panel form,
 * on InitWindow.m_AdminPanelMode and on the default AppSetting, whose resolution-change event
 * updates the HDMI/VGA menus while engaged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using TalviVel;
using NSSModel;

using System.Windows.Interop;
using System.Windows;
using System.Windows.Media;

using System.IO;

namespace DraveRia
{
    public class BasicSceneController : PanelSceneController
    {
        /// <summary>
        /// Shared default settings, read for DocShare, resolution, mirror mode and update URL; its
        /// ResolutionTypeChanged event is handled by this controller from construction on.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// 0 means at rest, 1 means engaged but no scene applied yet, and 2 means engaged with the
        /// None layout already built by ChangeScene.
        /// </summary>
        private int m_State;


        /// <summary>
        /// Scene last applied by a SetupState method, compared by ChangeScene to skip repeats and
        /// by SetupStateRunning to detect a resume.
        /// </summary>
        private NSSModel.FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;

        /// <summary>AppSetting.ResolutionType values: the receiver's HDMI or VGA output.</summary>
        public enum ResolutionType
        {
            /// <summary>
            /// The members take AppSetting's values, so an (int) cast compares directly with
            /// m_Setting.ResolutionType and with the handler's newValue.
            /// </summary>
            kNSSServer_ResolutionType_HDMI = AppSetting.kResolutionType.kAppSetting_ResolutionHDMI,
            kNSSServer_ResolutionType_VGA = AppSetting.kResolutionType.kAppSetting_ResolutionVGA
        }

        /// <summary>AppSetting.MirrorMode values.</summary>
        public enum MirrorModeType
        {
            kMirror_MirrorMode = Utility.eMirrorMode.Mirror,
            kMirror_ExtendMode = Utility.eMirrorMode.ExtendMode
        }

        /// <summary>
        /// Starts at rest with the scene marked Init, so neither ChangeScene nor the resolution
        /// handler touches the UI until Engage is called.
        /// </summary>
        public BasicSceneController(PanelForm panelForm)
        {
            m_PanelForm = panelForm;
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Init;

            m_Setting = AppSetting.GetDefaultSetting();
            m_State = 0;

            m_Setting.ResolutionTypeChanged += new AppSetting.ResolutionTypeChangedEventHandler(m_Setting_ResolutionTypeChanged);
        }

        /// <summary>
        /// Trace: engaged (1), request Running gives state 2 and SetupStateNone, which records
        /// None; Running differs, so the full SetupStateRunning path runs. A later Suspend, then
        /// Running, takes the short resume path.
        /// </summary>
        public override void ChangeScene(int m_FeatureState)
        {
            if (m_State == 0)
                return;

            // The first call after Engage always rebuilds the None layout, so every later scene
            // starts from a known menu and image set.
            if (m_State == 1)	// engaged
            {
                m_State = 2;
                SetupStateNone();
            }

            // After the reset above the recorded scene is None, so a first request for None stops
            // here without being built twice.
            if (m_CurrentFeatureState == (FeatureState)m_FeatureState)
                return;

            switch (m_FeatureState)
            {
                case (int)FeatureState.kNSSServer_FeatureState_None:
                    {
                        SetupStateNone();
                        break;
                    }
                case (int)FeatureState.kNSSServer_FeatureState_Preparing:
                    {
                        SetupStatePreparing();
                        break;
                    }
                case (int)FeatureState.kNSSServer_FeatureState_Running:
                    {
                        SetupStateRunning();
                        break;
                    }
                case (int)FeatureState.kNSSServer_FeatureState_Suspend:
                    {
                        SetupStateSuspend();
                        break;
                    }
                case (int)FeatureState.kNSSServer_FeatureState_Stopping:
                    {
                        SetupStateStopping();
                        break;
                    }
                // Unknown values, Init among them, leave both the UI and the recorded scene
                // unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves only from rest to 1; a call while already engaged is ignored, so it cannot force a
        /// second None reset.
        /// </summary>
        public override void Engage()
        {
            if (m_State != 0)	// not rest
                return;

            m_State = 1;	//engaged
        }

        /// <summary>
        /// Works from any state; a later Engage sets 1 again, so the next ChangeScene rebuilds the
        /// None layout.
        /// </summary>
        public override void TakeRest()
        {
            m_State = 0;	// rest
        }

        /// <summary>
        /// Ignored at rest, when the form disallows resolution changes, or in admin panel mode 1;
        /// otherwise it shows only the menu that matches the new output.
        /// </summary>
        public void m_Setting_ResolutionTypeChanged(object Sender, int oldValue, int newValue)
        {
            if (m_State == 0)	// rest
                return;

            if (m_PanelForm.isAllowSetResolution == false)
                return;

            if (InitWindow.m_AdminPanelMode == 1)
                return;

            // A value that is neither HDMI nor VGA leaves both menus as they were.
            if (newValue == (int)ResolutionType.kNSSServer_ResolutionType_HDMI)
            {
                m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if(newValue == (int)ResolutionType.kNSSServer_ResolutionType_VGA)
            {
                m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds the idle layout: stop disabled, play enabled, setup button shown, session-only
        /// items hidden and option menus shown by their flags. It records None, turns the host LED
        /// on and clears the ring for role None.
        /// </summary>
        public void SetupStateNone()
        {
            // Images are loaded from absolute paths under the application's base directory, not
            // from InitWindow.UiFolder.
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Background.png" , UriKind.Absolute);
            ImageSource imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imBackground.Source = imgsource;			//background

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Playback\\Stop_D.png" , UriKind.Absolute);
            imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imStop.Source = imgsource;	//stop_d

            m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Visible;
            // Stop stays disabled while idle; the fresh path of SetupStateRunning enables it
            // again.
            m_PanelForm.imStop.IsEnabled = false;	//stop_d
            m_PanelForm.imPlay.IsEnabled = true;

            if (m_Setting.AllowDocShareControl)
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                m_PanelForm.imDocShare.Source = imgsource;
                m_PanelForm.imDocShare.IsEnabled = true;
            }
            else
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Buttons\\DocShare_D.png" , UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                m_PanelForm.imDocShare.Source = imgsource;	//docshare_d
                m_PanelForm.imDocShare.IsEnabled = false;
            }

            // The tooltip is set only when Functions.ini exists; its PLAY key, or "PLAY" if
            // absent, goes to GuiService with section PanelForm and fallback text "Play".
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile functionsini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(functionsini.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                functionsini.Dispose();
            }


            // The connection indicator's image changes only while it is shown; a hidden indicator
            // keeps its old image.
            if (m_PanelForm.imConnectStatus.Visibility == System.Windows.Visibility.Visible)
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Disconnect_logo.png" , UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                m_PanelForm.imConnectStatus.Source = imgsource;
            }

            m_PanelForm.imSetup.Visibility = System.Windows.Visibility.Visible;
            m_PanelForm.imDrop.Visibility = System.Windows.Visibility.Collapsed;


            m_PanelForm.AttendeeList.Visibility = System.Windows.Visibility.Collapsed;

            m_PanelForm.lbPresenter.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.lbPresenterName.Visibility = System.Windows.Visibility.Collapsed;


            // Any admin panel mode other than 0 falls to the else branch and hides both resolution
            // menus.
            if (InitWindow.m_AdminPanelMode == 0) //Nonadmin
            {
                if (m_PanelForm.isAllowSetResolution)
                {
                    if (m_Setting.ResolutionType == (int)ResolutionType.kNSSServer_ResolutionType_HDMI)
                    {
                        m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                        m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (m_Setting.ResolutionType == (int)ResolutionType.kNSSServer_ResolutionType_VGA)
                    {
                        m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                        m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                    m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                }


            }
            else//admin //hide resolution
            {
                m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            }
            //menuextend
            if (m_PanelForm.isAllowExtendMode)
            {
                m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Collapsed;
            }

            //admin should hidden weboption
            if (InitWindow.m_AdminPanelMode == 0) //Nonadmin
            {
                if (m_PanelForm.isWebPageSetup)
                {
                    m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Collapsed;
                }

            }
            else//admin //hide webpage
            {
                m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (m_PanelForm.isAllowAirView)
            {
                m_PanelForm.MenuAirView.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_PanelForm.MenuAirView.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (m_PanelForm.isAllowAdvanceSetting)
            {
                m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (InitWindow.m_AdminPanelMode == 0) //Nonadmin
            {
                if (m_PanelForm.isAllowAspectRatio)
                {
                    m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else//admin //hide menuaspectratio
            {
                m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Collapsed;
            }


            // The disable-conference and password menus are collapsed in both branches; only
            // MenuConfCtrl depends on the flag.
            if (m_PanelForm.isAllowConfCtrl)
            {
                m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Visible;
                m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            }

            // When the conference button is shown, it takes over from the menu: MenuConfCtrl is
            // hidden even if allowed, and the button gets the enable tooltip and normal image, or
            // the disabled image when not allowed.
            if (m_PanelForm.imConference.Visibility == System.Windows.Visibility.Visible)
            {
                if (m_PanelForm.isAllowConfCtrl)
                {
                    m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;

                    GetIniFile functionsini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(functionsini.GetStrValue("PanelForm", "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), "PanelForm", "Enable Conference Mode");
                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Buttons\\conference.png" , UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    m_PanelForm.imConference.Source = imgsource;
                }
                else
                {
                    m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;

                    uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Buttons\\conference_D.png" , UriKind.Absolute);
                    imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                    m_PanelForm.imConference.Source = imgsource;
                }
            }

            // The update-URL check below sets this menu again, so that later block decides its
            // final visibility.
            if (m_PanelForm.isAllowMenuCheckUpdate)
            {
                    m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }

            // In conference control-panel mode the first two sub-items of MenuConfCtrl are made
            // visible; the parent menu's own visibility is set above.
            if (m_PanelForm.ContrlPanel == (int)PanelForm.PannelControlMode.kControlPanel_Conference)
            {
                ((System.Windows.Controls.MenuItem)(m_PanelForm.MenuConfCtrl.Items.GetItemAt(0))).Visibility = System.Windows.Visibility.Visible;
                ((System.Windows.Controls.MenuItem)(m_PanelForm.MenuConfCtrl.Items.GetItemAt(1))).Visibility = System.Windows.Visibility.Visible;
            }
            #region check Monitors
            // Runs after the extend and mirror menus are set, so its choices override them.
            CheckMonitors();
            #endregion

            // Hides the items used only while running and shows PC2TV mode; SetupStateRunning does
            // the reverse.
            m_PanelForm.MenuZoomIn.Visibility = Visibility.Collapsed;
            m_PanelForm.MirrorSpecificArea.Visibility = Visibility.Collapsed;
            m_PanelForm.MenuCurrentMode.Visibility = Visibility.Collapsed;
            m_PanelForm.MenuPC2TVMode.Visibility = Visibility.Visible;

            //check updateurl
            if (m_PanelForm.isAllowMenuCheckUpdate)
            {
                // A null or empty update URL hides the menu even when update checks are allowed.
                if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                {
                    m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Recorded before the LED and hover calls so ChangeScene sees None from here on.
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
            imPlay_MouseLeave_Scene();
        }

        /// <summary>
        /// Records the state only; the panel keeps whatever the previous scene showed.
        /// </summary>
        public void SetupStatePreparing()
        {
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Preparing;
        }

        /// <summary>
        /// A fresh start enables play and stop, shows pause artwork, hides idle-only menus and
        /// shows session menus. Coming from Suspend it only swaps the play button back to pause and
        /// returns.
        /// </summary>
        public void SetupStateRunning()
        {
            // Suspend changes only the play button, so on resume the rest of the running layout is
            // still in place.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                Uri resumeUri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Playback\\Pause_O.png" , UriKind.Absolute);
                ImageSource resumeImgSource = new System.Windows.Media.Imaging.BitmapImage(resumeUri);
                m_PanelForm.imPlay.Source = resumeImgSource;

                m_PanelForm.imPlay.IsEnabled = true;

                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile functionsini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(functionsini.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    functionsini.Dispose();
                }

                m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
                
                return;
            }
            // Fresh start from None, Preparing or Stopping: both buttons enabled and the whole
            // running layout applied.
            m_PanelForm.imPlay.IsEnabled = true;
            m_PanelForm.imStop.IsEnabled = true;

            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile functionsini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(functionsini.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                functionsini.Dispose();
            }

            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Playback\\Pause_O.png" , UriKind.Absolute);
            ImageSource imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imPlay.Source = imgsource;

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Playback\\Stop.png" , UriKind.Absolute);
            imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imStop.Source = imgsource;

            // While the connection indicator is shown it gets the connecting image and the
            // background stays; otherwise the background switches to the play image.
            if (m_PanelForm.imConnectStatus.Visibility == System.Windows.Visibility.Visible)
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connecting_logo.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                m_PanelForm.imConnectStatus.Source = imgsource;
            }
            else
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background_Play.png", UriKind.Absolute);
                imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
                m_PanelForm.imBackground.Source = imgsource;
            }

            // Stream mode is offered only when allowed and the mirror is not limited to an area;
            // this method never collapses it.
            if(m_PanelForm.isAllowStreamModeSwitch == true)
            {
                if(m_PanelForm.m_ScreenMirror.isMirrorArea == false)
                {
                    m_PanelForm.MenuStreamMode.Visibility = System.Windows.Visibility.Visible;
                }
            }
            m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Visible;
            m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Collapsed;


            // Advanced options are hidden while running; SetupStateNone shows them again by the
            // same flag.
            if (m_PanelForm.isAllowAdvanceSetting)
            {
                m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Zoom and specific-area mirroring are offered in any mode but extend, and only when
            // the form allows zoom.
            if (m_Setting.MirrorMode != (int)MirrorModeType.kMirror_ExtendMode && m_PanelForm.isAllowZoomIn)
            {
                m_PanelForm.MenuZoomIn.Visibility = Visibility.Visible;
                m_PanelForm.MirrorSpecificArea.Visibility = Visibility.Visible;
            }


            // Conference controls, the admin password and update menus are hidden while running,
            // and the conference button loses its tooltip.
            m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
            if (m_PanelForm.imConference.Visibility == System.Windows.Visibility.Visible)
            {
                imConference_Disable_Scene();
            }
            m_PanelForm.imConference.ToolTip = null;

            m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;

            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
            imPlay_MouseLeave_Scene();
        }

        /// <summary>
        /// Shows the play artwork and tooltip so the button resumes; the stop button and menus are
        /// left as Running set them.
        /// </summary>
        public void SetupStateSuspend()
        {
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile functionsini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(functionsini.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                functionsini.Dispose();
            }

            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play_O.png", UriKind.Absolute);
            ImageSource imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imPlay.Source = imgsource;

            m_PanelForm.imPlay.IsEnabled = true;
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Suspend;

            imPlay_MouseLeave_Scene();
        }

        /// <summary>
        /// Swaps play to its normal image and stop to its disabled-look image and sets the Play
        /// tooltip; enabled states and menus are not changed here.
        /// </summary>
        public void SetupStateStopping()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Playback\\Play.png" , UriKind.Absolute);
            ImageSource imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imPlay.Source = imgsource;

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory +"\\UI\\Default\\Playback\\Stop_D.png" , UriKind.Absolute);
            imgsource = new System.Windows.Media.Imaging.BitmapImage(uri);
            m_PanelForm.imStop.Source = imgsource;

            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile functionsini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(functionsini.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                functionsini.Dispose();
            }

            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Stopping;
        }

        #region check Monitors
        /// <summary>
        /// Sets the mirror and extend display menus from monitor count, form flag and mirror mode.
        /// Trace: 2 monitors, allowed, extend mode fails the first test and shows MenuExtend. 1
        /// monitor in mirror mode forces mirror mode and display 0.
        /// </summary>
        private void CheckMonitors()
        {
            //extended display choice is offered only in mirror mode with several monitors
            int n = System.Windows.Forms.SystemInformation.MonitorCount;

            // This early return leaves MirrorDisplay and the mirror's current mode untouched.
            if (n > 1 && m_PanelForm.isAllowMirrorExtend == true && m_Setting.MirrorMode == (int)MirrorModeType.kMirror_MirrorMode)
            {
                m_PanelForm.MirrorExtendDisplay.Visibility = Visibility.Visible;
                return;
            }

            // With one monitor or the option disallowed, mirror mode resets to the first display
            // and sets the mirror object's mode when one exists.
            if (m_Setting.MirrorMode == (int)MirrorModeType.kMirror_MirrorMode)
            {
                if (m_PanelForm.m_ScreenMirror != null)
                    m_PanelForm.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                m_Setting.MirrorDisplay = 0;
            }
            else
            {
                // In extend mode MenuExtend is shown regardless of isAllowExtendMode.
                m_PanelForm.MenuExtend.Visibility = Visibility.Visible;
            }

            // Reached on every path except the early return, so the extended display choice is
            // hidden.
            m_PanelForm.MirrorExtendDisplay.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
