/*
 * Drives the admin control panel's images, tooltips, enabled flags and menu visibility from
 * NSSModel feature states (Init/None, Preparing, Running, Suspend, Stopping). ChangeScene is the
 * entry point and is gated by m_State: Engage moves it from 0 to 1, TakeRest returns it to 0, and
 * the first ChangeScene after Engage moves it to 2 and first rebuilds the idle (None) layout. Each
 * SetupState method records the state it applied in m_CurrentFeatureState; ChangeScene compares
 * against it to skip repeats, and SetupStateRunning reads it to tell a resume from a fresh start.
 * Resolution menus are also refreshed from the AppSetting ResolutionTypeChanged event.
 * CheckMonitors sets the Mirror/Extend menus from the monitor count and the MirrorMode setting.
 */
using TalviVel;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Management;
using System.Windows.Forms;
using System.IO;
using DraveRia.Properties;
namespace DraveRia
{
   /// <summary>
   /// Holds no panel of its own; every visual change goes through the m_AdminControlPanel reference
   /// supplied at construction.
   /// </summary>
   public class NewConferenceAdmSceneController4AdmPanel : NewAdminPanelSceneController
    {
       
        /// <summary>
        /// Default AppSetting instance, read for ResolutionType, MirrorMode and the update URL, and
        /// written (MirrorDisplay) by CheckMonitors.
        /// </summary>
        private AppSetting m_Setting;
        // before doing any action/function using button directly, change the flag
        // 0 = init, 1 = ready, 2 = in use
        private int m_State;
    
        /// <summary>
        /// Leaves the controller dormant (m_State 0), so neither ChangeScene nor the resolution
        /// handler does anything until Engage is called.
        /// </summary>
        public NewConferenceAdmSceneController4AdmPanel(NewAdminControlPanel adminControlPanel)
          
        {
            m_AdminControlPanel = adminControlPanel;
            // Starts at Init, which differs from every state a SetupState method records, so the
            // first real request is never skipped as a repeat.
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Init;

            // retrieve the resolution type and set to control panel
            m_Setting = AppSetting.GetDefaultSetting();

            // initial m_State 
            m_State = 0;

            // The handler checks m_State itself, so events raised before Engage or after TakeRest
            // are ignored.
            m_Setting.ResolutionTypeChanged += m_Setting_ResolutionTypeChanged;
        }
               
       // adjust the setting for admin panel and its setup state
        public override void ChangeScene(int m_FeatureState)
        {
            // if it still in booting mode, do nothing.
            if (m_State == 0)
            {
                // Requests made while dormant are dropped, not queued; the panel keeps whatever
                // layout it last had.
                return;
            }

            // State is Ready to change 
            if (m_State == 1)
            {
                // change the flag to state inuse
                m_State = 2;
                // change the current scenario to None state, in order to avoid multi operate
                SetupStateNone();
            }

            // Compared after the optional reset above. Example: after Engage, ChangeScene(Running)
            // sets m_State to 2, SetupStateNone records None, Running differs, so
            // SetupStateRunning runs; a second ChangeScene(Running) then returns here.
            if (m_CurrentFeatureState == (NSSModel.FeatureState)m_FeatureState)
            {
                return;
            }

            // An int that matches no case falls through the switch, leaving the panel and
            // m_CurrentFeatureState unchanged.
            switch ((NSSModel.FeatureState)m_FeatureState)
            {
                case NSSModel.FeatureState.kNSSServer_FeatureState_Init:
                // Init and None share the idle layout; since SetupStateNone records None, a later
                // Init request never equals the stored state and always rebuilds the layout.
                case NSSModel.FeatureState.kNSSServer_FeatureState_None:
                    // hide resolution menu & extend setting menu 
                    SetupStateNone();                    
                    break;
                case NSSModel.FeatureState.kNSSServer_FeatureState_Preparing:
                    SetupStatePreparing();
                    break;
                case NSSModel.FeatureState.kNSSServer_FeatureState_Running:
                    SetupStateRunning();
                    break;
                case NSSModel.FeatureState.kNSSServer_FeatureState_Suspend:
                    SetupStateSuspend();
                    break;
                case NSSModel.FeatureState.kNSSServer_FeatureState_Stopping:
                    SetupStateStopping();
                    break;
            }
        }
       // function to engage admin panel after complete system boot up setting.
        public override void Engage()
        {
            // Only a dormant controller can be engaged; calling this while ready or in use does
            // not reset the in-use flag.
            if (m_State != 0)
            {
                return;
            }
            // otherwise, change flag to Ready State
            m_State = 1;
        }
        public override void TakeRest()
        {
            // Returns to dormant from any state but keeps m_CurrentFeatureState; after the next
            // Engage, the first ChangeScene resets to None again anyway.
            m_State = 0;
        }
       // change the resolution menu appearance when the resolution type change.
        public void m_Setting_ResolutionTypeChanged(object Sender, int oldValue, int newValue)
        {
            if (m_State == 0)
            {
                return;
            }

            // Resolution menus are only touched when the panel allows resolution setting, matching
            // the rule SetupStateNone applies.
            if (!m_AdminControlPanel.isAllowSetResolution)
                return;

            // Only mode 1 is skipped here, while SetupStateNone hides both resolution menus for
            // any nonzero mode.
            if (InitWindow.m_AdminPanelMode == 1)
                return;

            // Values other than 0 or 1 leave both menus as they were.
            if (newValue == 0) // TV Resolution Mode
            {
                // Show TV Resolution
                m_AdminControlPanel.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                // Hide VGA Resolution
                m_AdminControlPanel.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (newValue == 1) // VGA Resolution mode
            {
                // Hide TV Resolution
                m_AdminControlPanel.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                // Show VGA Resolution
                m_AdminControlPanel.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
            }
        }

        // setup function for each setup state
        public override void SetupStateNone()
        {
            // The Play tooltip text is found by reading a key from Functions.ini in the UI folder
            // and passing it to GuiService for the language string.
            TalviVel.GetIniFile iniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Set Background Images.
            Uri tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background.png", UriKind.Absolute);
            ImageSource tempImageSource = new BitmapImage(tempImageUri);
            m_AdminControlPanel.imBackground.Source = tempImageSource;

            tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute);
            tempImageSource = new BitmapImage(tempImageUri);
            m_AdminControlPanel.imPlay.Source = tempImageSource;
            // In the idle layout Stop is disabled and shows its disabled image, while Play is
            // enabled and visible.
            m_AdminControlPanel.imStop.IsEnabled = false;
            tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute);
            tempImageSource = new BitmapImage(tempImageUri);
            m_AdminControlPanel.imStop.Source = tempImageSource;

            m_AdminControlPanel.imPlay.IsEnabled = true;            
            m_AdminControlPanel.imPlay.Visibility = System.Windows.Visibility.Visible;
            m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            m_AdminControlPanel.imSetup.Visibility = System.Windows.Visibility.Visible;

            // Resolution menus appear only in mode 0 with resolution setting allowed;
            // ResolutionType 0 shows HDMI, 1 shows VGA, and any other value leaves both as they
            // were.
            if (InitWindow.m_AdminPanelMode == 0) // Online Teaching
            {
                if (m_AdminControlPanel.isAllowSetResolution) // Resolution Setting Allow
                {
                    if (m_Setting.ResolutionType == 0) // TV-Resolution
                    {
                        // Show TV Resolution
                        m_AdminControlPanel.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                        // Hide VGA Resolutoin
                        m_AdminControlPanel.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (m_Setting.ResolutionType == 1) // VGA-Resolution
                    {
                        //Hide TV Resolution
                        m_AdminControlPanel.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                        // Show VGA Resolution
                        m_AdminControlPanel.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else // Resolution Setting Not Allow
                {
                    // Hide TV Resolution
                    m_AdminControlPanel.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                    // Hide VGA Resolution
                    m_AdminControlPanel.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else // Online Meeting
            {
                // Hide TV Resolution
                m_AdminControlPanel.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                // Hide VGA Resolution
                m_AdminControlPanel.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Extend, AirView and advanced-option menus follow their panel flags directly;
            // CheckMonitors may later make MenuExtend visible again.
            if (m_AdminControlPanel.isAllowExtendMode)
            {
                // Show Extend Display mode
                m_AdminControlPanel.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hide Extend Display mode
                m_AdminControlPanel.MenuExtend.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isAllowAirView)
            {

                // Show AirView Contorl
                m_AdminControlPanel.MenuAirView.Visibility = System.Windows.Visibility.Visible;
                
                
            }
            else
            {
                // Hide AirView Contorl
                m_AdminControlPanel.MenuAirView.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isAllowAdvanceSetting)
            {
                // Show Advance Setting
                m_AdminControlPanel.MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hide Advance Setting
                m_AdminControlPanel.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
            }

            //Coditional Control Menu
            if (m_AdminControlPanel.isAllowConfCtrl)
            {
                // MenuConfCtrl is collapsed in both branches; the flag only decides whether
                // MenuDisableConfCtrl shows in the idle layout.
                m_AdminControlPanel.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;

                m_AdminControlPanel.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_AdminControlPanel.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;

                m_AdminControlPanel.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (m_AdminControlPanel.isAllowMenuCheckUpdate)
            {
                // The check-update menu needs both the panel flag and a non-empty update URL in
                // the settings.
                if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                {
                    m_AdminControlPanel.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    m_AdminControlPanel.MenuCheckUpdate.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                m_AdminControlPanel.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Check Display Whether Mirror or Extend
            CheckMonitors();
            // Password management is offered only when admin auto-login is not allowed;
            // SetupStateRunning applies the same rule.
            if(m_AdminControlPanel.isAllowAutoLoginAdmin)
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            else
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Visible;
            

            // Zoom, area mirroring and current-mode menus are hidden while idle and PC2TV shown;
            // SetupStateRunning swaps these.
            m_AdminControlPanel.MenuZoomIn.Visibility = System.Windows.Visibility.Collapsed;
            m_AdminControlPanel.MirrorSpecificArea.Visibility = System.Windows.Visibility.Collapsed;
            m_AdminControlPanel.MenuCurrentMode.Visibility = System.Windows.Visibility.Collapsed;
            m_AdminControlPanel.MenuPC2TVMode.Visibility = System.Windows.Visibility.Visible;
            // Recorded last, so ChangeScene's repeat check treats a later None request as already
            // applied.
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
        }
        public override void SetupStatePreparing()
        {
            // No visual change: the panel keeps the previous state's layout while preparing.
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Preparing;
        }
        /// <summary>
        /// Three paths: resuming from Suspend with no selected joiner only swaps Play to the Pause
        /// image; with a selected joiner Play is hidden and the background changed; otherwise the
        /// full running layout is built.
        /// </summary>
        public override void SetupStateRunning()
        {
            // if suspend => running state, it should need to show Pause ( Play button appearance )
            // then, after user selected the request user screen, play button to stop share, stop button to clean the selected client
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend && m_AdminControlPanel.m_SelectedJoiner == null)
            {
                // this branch is use to change to suspend to running state.
                m_AdminControlPanel.imPlay.ToolTip = "Pause";
                // The resume path uses Pause.png, not the Pause_O.png of a fresh start, and leaves
                // Stop and all menus as Suspend left them.
                Uri tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause.png", UriKind.Absolute);
                ImageSource tempImageSource = new BitmapImage(tempImageUri);
                m_AdminControlPanel.imPlay.Source = tempImageSource;
                m_AdminControlPanel.imPlay.IsEnabled = true;

                m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;

                return;
            }

           
            // Both buttons are enabled before the branch below, so they stay enabled on the
            // selected-joiner path too.
            m_AdminControlPanel.imPlay.IsEnabled = true;
            m_AdminControlPanel.imStop.IsEnabled = true;
            m_AdminControlPanel.imPlay.Visibility = System.Windows.Visibility.Visible;

            // Returns before the menu changes below, so stream-mode, current-mode and similar
            // menus keep their previous visibility.
            if (m_AdminControlPanel.m_SelectedJoiner != null)
            {
                //play button is hide, the currentstate should be change now.
                m_AdminControlPanel.imPlay.Visibility = System.Windows.Visibility.Collapsed;
                m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;

                Uri tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute);
                ImageSource tempImageSource = new BitmapImage(tempImageUri);
                m_AdminControlPanel.imBackground.Source = tempImageSource;
                return;
            }
            // Fresh start: Play becomes a Pause button, background switches, Stop regains its
            // normal image.
            m_AdminControlPanel.imPlay.ToolTip = "Pause";

            // Change Play Button to Pause Button
            Uri imgUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause_O.png", UriKind.Absolute);
            ImageSource imgSource = new BitmapImage(imgUri);
            m_AdminControlPanel.imPlay.Source = imgSource;

            // Change Background Image to black
            imgUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute);
            imgSource = new BitmapImage(imgUri);
            m_AdminControlPanel.imBackground.Source = imgSource;

            // Change Stop Button to normal button
            imgUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop.png", UriKind.Absolute);
            imgSource = new BitmapImage(imgUri);
            m_AdminControlPanel.imStop.Source = imgSource;


            // Show Stream Mode Menu
            if (m_AdminControlPanel.isAllowStreamModeSwitch)
            {
                // Shown only when stream-mode switching is allowed; this method does not hide it
                // otherwise.
                m_AdminControlPanel.MenuStreamMode.Visibility = System.Windows.Visibility.Visible;
            }

            m_AdminControlPanel.MenuCurrentMode.Visibility = System.Windows.Visibility.Visible;
            m_AdminControlPanel.MenuPC2TVMode.Visibility = System.Windows.Visibility.Collapsed;
            // Advanced options are collapsed while running; the flag check that follows sets the
            // same value, so the result does not depend on the flag.
            m_AdminControlPanel.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
            if (m_AdminControlPanel.isAllowAdvanceSetting)
            {
                m_AdminControlPanel.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Zoom and specific-area mirroring are offered when MirrorMode is anything other than
            // 1 and zoom is allowed.
            if (m_Setting.MirrorMode != 1
                   && m_AdminControlPanel.isAllowZoomIn == true)// check is request mirror mode
            {
                m_AdminControlPanel.MenuZoomIn.Visibility = System.Windows.Visibility.Visible;
                m_AdminControlPanel.MirrorSpecificArea.Visibility = System.Windows.Visibility.Visible;
            }

            //disable the Menu Config
            m_AdminControlPanel.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
            // Both conference-control menus are hidden while running, whatever isAllowConfCtrl
            // says.
            m_AdminControlPanel.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;

            if (m_AdminControlPanel.isAllowAutoLoginAdmin)
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            else
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Visible;
            
            // Recorded only on this full path; the two early returns record Running themselves.
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
        }
        public override void SetupStateSuspend()
        {
            TalviVel.GetIniFile iniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Suspend restores the localized Play tooltip and the Play_O image; Stop is not
            // touched, so it keeps the enabled state set in Running.
            m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            // Change the Pause Image to Play Button
            Uri tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play_O.png", UriKind.Absolute);
            ImageSource tempImageSource = new BitmapImage(tempImageUri);
            m_AdminControlPanel.imPlay.Source = tempImageSource;
            m_AdminControlPanel.imPlay.IsEnabled = true;
            m_AdminControlPanel.imPlay.Visibility = System.Windows.Visibility.Visible;
      
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Suspend;
        }
        public override void SetupStateStopping()
        {
            // Only images and the tooltip change here; IsEnabled and Visibility keep the values
            // set by earlier states.
            TalviVel.GetIniFile iniFile = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Change the Pause to Play Button
            Uri tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute);
            ImageSource tempImageSource = new BitmapImage(tempImageUri);
            // Uses Play.png, the same image as the idle layout, unlike Suspend's Play_O.png.
            m_AdminControlPanel.imPlay.Source = tempImageSource;
            m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");

            // Change the Stop Button to Invalid
            tempImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute);
            tempImageSource = new BitmapImage(tempImageUri);
            m_AdminControlPanel.imStop.Source = tempImageSource;

            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Stopping;
        }

        private void CheckMonitors()
        {
            // MonitorCount from Windows Forms counts attached display monitors; it is read each
            // time the idle layout is built.
            int monitors = SystemInformation.MonitorCount;

            // Check Mirror Extend is Allow or Not
            if (monitors > 1 && m_AdminControlPanel.isAllowMirrorExtend && m_Setting.MirrorMode == 0)
            {
                // Show Mirror/Extend
                m_AdminControlPanel.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Visible;
                // Returning skips the final collapse, so MirrorExtendDisplay stays visible only
                // when there are two or more monitors, mirror/extend is allowed and MirrorMode is
                // 0.
                return;
            }
            else if (m_Setting.MirrorMode == 0)
            {
                // Enable Mirror
                if (m_AdminControlPanel.m_ScreenMirror != null)
                {
                    // With MirrorMode 0 but one monitor or mirror/extend not allowed, the screen
                    // mirror (if present) is forced to mirror mode and the shared setting's
                    // MirrorDisplay is reset to the primary display.
                    m_AdminControlPanel.m_ScreenMirror.CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                }
                // Default set to primary display
                m_Setting.MirrorDisplay = 0;
            }
            else // extend mode
            {
               // Any MirrorMode other than 0 shows MenuExtend, overriding the isAllowExtendMode
               // choice SetupStateNone made just before calling this.
               m_AdminControlPanel.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }

            // Hide Mirror Extend
            m_AdminControlPanel.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Collapsed; 
        }
    }
}
