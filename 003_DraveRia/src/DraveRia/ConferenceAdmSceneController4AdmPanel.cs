/*
 * Drives the admin control panel's look as the server feature state changes: it swaps the play,
 * stop and background images and shows or hides menu items according to the panel's permission
 * flags and the shared settings. ChangeScene is the entry point, gated by m_State: Engage arms the
 * controller, the first ChangeScene afterwards resets the panel to the idle layout, and TakeRest
 * disarms it so later calls are ignored. Each SetupState method ends by recording the state it
 * applied, which lets ChangeScene skip repeated requests for the same state. While engaged, a
 * resolution-type change in the settings toggles the HDMI and VGA menus, and CheckMonitors adjusts
 * mirror and extend options from the monitor count.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalviVel;
using static TalviVel.Wlan;
using NSSModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using IxroVo;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.Principal;
using System.Security.AccessControl;

namespace DraveRia
{
    public class ConferenceAdmSceneController4AdmPanel : AdminPanelSceneController
    {
        /// <summary>
        /// Shared default settings, read for doc share, resolution type, mirror mode and update
        /// URL, and the source of the resolution change event.
        /// </summary>
        AppSetting m_Setting;
        /// <summary>
        /// Last scene applied, compared in ChangeScene to drop repeated requests; the constructor
        /// starts it at Init, a value no switch case handles.
        /// </summary>
        NSSModel.FeatureState m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
        /// <summary>
        /// Engage moves it from 0 to 1, the first ChangeScene after that moves it from 1 to 2, and
        /// TakeRest sets it back to 0.
        /// </summary>
        int m_State;  // Disabled, Pending, ReadyToWork
      
        /// <summary>
        /// Starts disarmed; the resolution handler is subscribed here for the controller's whole
        /// lifetime and checks m_State itself.
        /// </summary>
        public ConferenceAdmSceneController4AdmPanel(AdminControlPanel adminControlPanel)
        {
            m_AdminControlPanel = adminControlPanel;
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Init;
            m_Setting = AppSetting.GetDefaultSetting() ;
            m_State = 0;
            m_Setting.ResolutionTypeChanged += new AppSetting.ResolutionTypeChangedEventHandler(m_Setting_ResolutionTypeChanged);
        }
      
        /// <summary>
        /// The int is a FeatureState value. Example: after Engage, ChangeScene(Running) sees
        /// m_State 1, moves it to 2 and runs SetupStateNone, which records None; Running differs
        /// from None, so SetupStateRunning then lays out the playing panel.
        /// </summary>
        public override void ChangeScene(int m_FeatureState)
        {
            if( m_State == 0 )
                return ;
            // One-time reset to the idle layout after each Engage, so the panel starts from a
            // known state whatever scene was shown before TakeRest.
            if (m_State == 1)
            {
                m_State = 2;
                SetupStateNone();
            }
                
            // Requests for the scene already applied are dropped; this also drops a None request
            // right after the reset above.
            if ((int)m_CurrentFeatureState == m_FeatureState)
                return;

            switch ( ( FeatureState )m_FeatureState )
            {
                case FeatureState.kNSSServer_FeatureState_None  :
                    SetupStateNone();
                    break;
                case FeatureState.kNSSServer_FeatureState_Preparing:
                    SetupStatePreparing();
                    break;
                case FeatureState.kNSSServer_FeatureState_Running:
                    SetupStateRunning();
                    break;
                case FeatureState.kNSSServer_FeatureState_Suspend:
                    SetupStateSuspend();
                    break;
                case FeatureState.kNSSServer_FeatureState_Stopping:
                    SetupStateStopping();
                    break;
                // Init and any unlisted value leave the panel unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Only arms a disarmed controller; a second Engage while armed does not schedule another
        /// reset.
        /// </summary>
        public override void Engage()
        {
            if (m_State != 0)
                return;
            m_State = 1;
        }

        /// <summary>
        /// Disarms without touching the panel; ChangeScene and the resolution handler then do
        /// nothing until Engage runs again.
        /// </summary>
        public override void TakeRest()
        {
            m_State = 0;
        }

        /// <summary>
        /// Handles AppSetting.ResolutionTypeChanged with the same rules as SetupStateNone: ignored
        /// while disarmed, when resolution setting is not allowed, or in admin panel mode 1. New
        /// value 0 shows only the HDMI menu, 1 only the VGA menu, and any other value leaves both
        /// menus as they were.
        /// </summary>
        public void m_Setting_ResolutionTypeChanged(object Sender, int oldValue, int newValue)
        {
            if (m_State == 0)
                return;

            if (!m_AdminControlPanel.isAllowSetResolution)
                return;
            if (InitWindow.m_AdminPanelMode == 1)
                return;
            
            if (newValue == 0)
            {
                m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Visible;
                m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
            }
            else if (newValue == 1)
            {
                m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Visible;
            }

        }

        public void SetupStateNone()
        {
            Uri uri;
            ImageSource imageSource;

            // The IMAGE_PLAY entry in section AdminControlPanel picks the language key for the
            // play tooltip, falling back to PLAY; the language lookup itself falls back to the
            // text Play.
            GetIniFile myIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Images load from the UI\Default folder under the application base directory as
            // absolute URIs.
            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imBackground.Source = imageSource;

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imPlay.Source = imageSource;            
            
            // Idle layout: stop is disabled with its dimmed image, while play is enabled, visible
            // and given its tooltip.
            m_AdminControlPanel.imStop.IsEnabled = false;
            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_D.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imStop.Source = imageSource;

            m_AdminControlPanel.imPlay.IsEnabled = true;
            m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;
            m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIni.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            
            // The doc share button is enabled only when the settings allow doc share control.
            if (m_Setting.AllowDocShareControl)
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare.png", UriKind.Absolute);
                m_AdminControlPanel.imDocShare.IsEnabled = true;
            }
            else
            {
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_D.png", UriKind.Absolute);
                m_AdminControlPanel.imDocShare.IsEnabled = false;
            }

            m_AdminControlPanel.imSetup.Visibility = Visibility.Visible;

            // Resolution menus can appear only in admin panel mode 0 with resolution setting
            // allowed, and then at most one of them: HDMI for ResolutionType 0, VGA for 1; other
            // values leave both unchanged.
            if (InitWindow.m_AdminPanelMode == 0)
            {
                if (m_AdminControlPanel.isAllowSetResolution)
                {
                    if (m_Setting.ResolutionType == 0)
                    {
                        m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Visible;
                        m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
                    }
                    else if (m_Setting.ResolutionType == 1)
                    {
                        m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                        m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                    m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
            }

            // Each of the following permission flags shows its menu when set and collapses it
            // otherwise.
            if (m_AdminControlPanel.isAllowExtendMode)
            {
                m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuExtend.Visibility = Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isWebPageSetup)
            {
                m_AdminControlPanel.MenuWebPage.Visibility = Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuWebPage.Visibility = Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isAllowAirView)
            {
                m_AdminControlPanel.MenuAirView.Visibility = Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuAirView.Visibility = Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isAllowAdvanceSetting)
            {
                m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isAllowAspectRatio)
            {
                m_AdminControlPanel.MenuAspectRatio.Visibility = Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuAspectRatio.Visibility = Visibility.Collapsed;
            }

            // When conference control is allowed, only the disable item is shown; otherwise both
            // items are hidden.
            if (m_AdminControlPanel.isAllowConfCtrl)
            {
                m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
                m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
                m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
            }

            // The update check item needs both the permission flag and a non-null, non-empty
            // update URL.
            if (m_AdminControlPanel.isAllowMenuCheckUpdate)
            {
                if (String.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                {
                    m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Visible;
                }
            }
            else
            {
                m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Collapsed;
            }

            // Runs after the MenuExtend flag above because it can force MenuExtend visible when
            // MirrorMode is not 0, overriding that flag.
            CheckMonitors();

            // Admin password management is offered only when automatic admin login is off.
            if (m_AdminControlPanel.isAllowAutoLoginAdmin)
            {
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
            }

            // While idle, zoom and mirror-area items are hidden and the PC2TV mode item replaces
            // the current mode item; SetupStateRunning swaps these.
            m_AdminControlPanel.MenuZoomIn.Visibility = Visibility.Collapsed;

            m_AdminControlPanel.MirrorSpecificArea.Visibility = Visibility.Collapsed;

            m_AdminControlPanel.MenuCurrentMode.Visibility = Visibility.Collapsed;
            m_AdminControlPanel.MenuPC2TVMode.Visibility = Visibility.Visible;

            // Recorded last so ChangeScene can skip a repeated None request.
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;

        }

        /// <summary>
        /// Preparing changes no visuals; it only records the state.
        /// </summary>
        public void SetupStatePreparing()
        {
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Preparing;

        }

        /// <summary>
        /// Takes one of three paths: resuming from Suspend only turns play into a pause button;
        /// with a presenter set it hides play and shows the playing background; otherwise it
        /// applies the full running layout with menus.
        /// </summary>
        public void SetupStateRunning()
        {
            Uri uri;
            ImageSource imageSource;

            // from suspend to running
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                m_AdminControlPanel.imPlay.ToolTip = "Pause";
                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imageSource;
                m_AdminControlPanel.imPlay.IsEnabled = true;
                m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;

                // Returning here leaves the stop button, background and menus as they already
                // were.
                return;
            }

            m_AdminControlPanel.imPlay.IsEnabled = true;
            m_AdminControlPanel.imStop.IsEnabled = true;

            m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;
            // With m_Presenter set, play is hidden right after being made visible, and of the
            // images only the background changes.
            if (m_AdminControlPanel.m_Presenter != null)
            {
                m_AdminControlPanel.imPlay.Visibility = Visibility.Collapsed;

                m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;

                uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background_Play.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                m_AdminControlPanel.imBackground.Source = imageSource;

                return;
            }

            m_AdminControlPanel.imPlay.ToolTip = "Pause";
            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_O.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imPlay.Source = imageSource;

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background_Play.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imBackground.Source = imageSource;

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imStop.Source = imageSource;

            // The stream mode menu is only shown here, never hidden.
            if (m_AdminControlPanel.isAllowStreamModeSwitch)
            {
                m_AdminControlPanel.MenuStreamMode.Visibility = Visibility.Visible;
            }

            // Running swaps the mode items, the reverse of the idle layout: current mode shown,
            // PC2TV hidden.
            m_AdminControlPanel.MenuCurrentMode.Visibility = Visibility.Visible;
            m_AdminControlPanel.MenuPC2TVMode.Visibility = Visibility.Collapsed;

            m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;

            if (m_AdminControlPanel.isAllowAdvanceSetting)
            {
                m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
            }

            // Zoom and mirror-area items appear only when MirrorMode is not 1 and zoom is allowed;
            // otherwise they keep their idle state.
            if (m_Setting.MirrorMode != 1)
            {
                if (m_AdminControlPanel.isAllowZoomIn)
                {
                    m_AdminControlPanel.MenuZoomIn.Visibility = Visibility.Visible;
                    m_AdminControlPanel.MirrorSpecificArea.Visibility = Visibility.Visible;
                }
            }

            // Both conference control items are hidden while running, whatever the permission
            // flag.
            m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
            m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;

            if (m_AdminControlPanel.isAllowAutoLoginAdmin)
            {
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
            }

            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
        }

        /// <summary>
        /// Suspend turns the play button back into a localized play control with the Play_O image
        /// and leaves stop and menus untouched.
        /// </summary>
        public void SetupStateSuspend()
        {
            Uri uri;
            ImageSource imageSource;

            GetIniFile myIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIni.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_O.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imPlay.Source = imageSource;
            m_AdminControlPanel.imPlay.IsEnabled = true;

            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Suspend;
        }

        /// <summary>
        /// Stopping restores the plain play image and tooltip and gives stop its dimmed image;
        /// enabled states and menus are left as they were.
        /// </summary>
        public void SetupStateStopping()
        {
            Uri uri;
            ImageSource imageSource;
            GetIniFile myIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imPlay.Source = imageSource;
            m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIni.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");

            uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_D.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            m_AdminControlPanel.imStop.Source = imageSource;

            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Stopping;
        }

        /// <summary>
        /// Sets mirror and extend options from the Windows Forms monitor count. MirrorExtendDisplay
        /// is shown only with more than one monitor, mirror-extend allowed and MirrorMode 0; in
        /// every other case it is hidden, and then MirrorMode 0 forces the screen mirror into
        /// mirror mode on the main display while any other MirrorMode shows MenuExtend.
        /// </summary>
        private void CheckMonitors()
        {
            int monitorCount = System.Windows.Forms.SystemInformation.MonitorCount;

            //Check Mirror Extend    
            if (monitorCount > 1)
            {
                if ((m_AdminControlPanel.isAllowMirrorExtend) && (m_Setting.MirrorMode == 0))
                {
                    m_AdminControlPanel.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    if ( m_Setting.MirrorMode == 0 )
                    {
                        // The screen mirror may not exist yet; the display index is reset either
                        // way.
                        if (m_AdminControlPanel.m_ScreenMirror != null)
                            m_AdminControlPanel.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        
                        m_Setting.MirrorDisplay = 0; //force to main display
                    }
                    else
                    {
                        m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
                    }
                    
                    m_AdminControlPanel.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else //Single monitor
            {
                if (m_Setting.MirrorMode == 0)
                {
                    if (m_AdminControlPanel.m_ScreenMirror != null)
                        m_AdminControlPanel.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                    m_Setting.MirrorDisplay = 0; //force to main display
                }
                else
                {
                    m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
                }                
                
                m_AdminControlPanel.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
