/*
 * Drives the conference-joiner panel with the same arming scheme and feature-state dispatch as the
 * administrator scene. Engage arms, TakeRest disarms, and the first ChangeScene after arming
 * rebuilds the idle layout through SetupStateNone before applying the requested state. Compared
 * with the administrator layout, the joiner's idle panel hides the play button and the resolution,
 * web-page, aspect-ratio and conference-control menus outright. It always shows advanced options
 * and also sets the check-update menu and the dongle LED. m_CurrentFeatureState lets ChangeScene
 * drop repeated requests and lets SetupStateRunning tell a resume from a fresh start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalviVel;
using System.Windows.Media.Imaging;
using System.IO;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// m_PanelForm is inherited and assigned only in the constructor. Every method uses it without
    /// a null check.
    /// </summary>
    public class ConferenceJoinerSceneController : PanelSceneController
    {
        #region variable
        /// <summary>
        /// Shared settings from AppSetting.GetDefaultSetting. It supplies doc-share, update URL and
        /// mirror mode, and CheckMonitors writes MirrorDisplay back into it.
        /// </summary>
        AppSetting m_Setting;
        /// <summary>
        /// Holds the last scene built. The constructor overwrites it with Init, and the first armed
        /// ChangeScene sets it to None through SetupStateNone.
        /// </summary>
        FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        /// <summary>
        /// Only three paths change this value: Engage moves it from 0 to 1, the first armed
        /// ChangeScene moves it from 1 to 2, and TakeRest sets it to 0.
        /// </summary>
        int m_State;    ////0:不接收變更 1:正在處理變更 2:允許變更
        #endregion
        /// <summary>
        /// Starts disarmed, so nothing on the panel changes until Engage is called.
        /// </summary>
        public ConferenceJoinerSceneController(
            PanelForm panelForm)
        {
            this.m_PanelForm = panelForm;
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Init;

            this.m_Setting = AppSetting.GetDefaultSetting();
            m_State = 0; ////0:不接收變更 1:正在處理變更 2:允許變更
        }
        /// <summary>
        /// Trace after Engage with Suspend: m_State goes from 1 to 2, SetupStateNone hides and
        /// disables play and records None, then SetupStateSuspend enables play with the Play_O
        /// image but does not change its visibility, so play stays hidden.
        /// </summary>
        public override void ChangeScene(int m_FeatureState)
        {
            if (m_State == 0)
            {
                ////不變更
                return;
            }
            else if (m_State == 1)
            {
                ////TakeRest後的第一次變更
                m_State = 2;	////允許變更
                SetupStateNone();
            }

            // Compares by int, so the same state arriving twice rebuilds the panel only once.
            if ((int)m_CurrentFeatureState == m_FeatureState)
            {
                ////已經是同模式, 不需更改
                return;
            }

            switch (m_FeatureState)
            {
                case (int)FeatureState.kNSSServer_FeatureState_None:
                    SetupStateNone();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Preparing:
                    SetupStatePreparing();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Running:
                    SetupStateRunning();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Suspend:
                    SetupStateSuspend();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Stopping:
                    SetupStateStopping();
                    break;
            }
        }

        /// <summary>
        /// Arms only from 0. A repeated Engage while armed does not trigger another idle reset.
        /// </summary>
        public override void Engage()
        {
            if (m_State != 0)
            {
                return;
            }
            m_State = 1;    ////正在處理變更
        }

        /// <summary>
        /// Disarms unconditionally. m_CurrentFeatureState is kept until the next armed ChangeScene
        /// resets it.
        /// </summary>
        public override void TakeRest()
        {
            m_State = 0;    ////不接收變更
        }

        #region Change Scene
        /// <summary>
        /// Idle layout for a joiner: stop and play are disabled, play is hidden, and doc-share
        /// follows the settings. Most menus are fixed here regardless of PanelForm permission
        /// flags. Extend follows isAllowExtendMode, and the check-update menu needs both permission
        /// and a non-empty update URL.
        /// </summary>
        public void SetupStateNone()
        {
            Uri uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imBackground.Source = imageSource;

            m_PanelForm.imStop.IsEnabled = false;
            uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_D.png", UriKind.Absolute);
            imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imStop.Source = imageSource;

            this.m_PanelForm.imPlay.IsEnabled = false;
            this.m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Hidden;

            if (m_Setting.AllowDocShareControl == true)
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\DocShare.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imDocShare.Source = imageSource;
                this.m_PanelForm.imDocShare.IsEnabled = true;
            }
            else
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\DocShare_D.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imDocShare.Source = imageSource;
                this.m_PanelForm.imDocShare.IsEnabled = false;
            }

            // The connection logo is swapped only while it is shown.
            if (m_PanelForm.imConnectStatus.Visibility == Visibility.Visible)
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imConnectStatus.Source = imageSource;
            }
            m_PanelForm.imSetup.Visibility = System.Windows.Visibility.Visible;
            // The drop icon is hidden unconditionally in this role.
            m_PanelForm.imDrop.Visibility = System.Windows.Visibility.Hidden;
            m_PanelForm.AttendeeList.Visibility = Visibility.Hidden;
            m_PanelForm.lbPresenter.Visibility = Visibility.Hidden;
            m_PanelForm.lbPresenterName.Visibility = Visibility.Hidden;
            if (m_PanelForm.isAllowExtendMode == true)
            {
                #region Extend
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
                #endregion

            }
            else
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Hidden;
            }
            
            #region Resolution
            this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Hidden;
            #endregion
            #region WebPage
            this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Hidden;
            #endregion
            #region AdvOptions
            // Shown regardless of isAllowAdvanceSetting. SetupStateRunning hides it
            // unconditionally.
            this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            #endregion
            #region Aspectratio
            this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Hidden;
            #endregion
            #region ConfCtrl
            this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Hidden;
            #endregion
            #region NSXClient
            // imConference_Disable_Scene runs only while the conference icon is visible. The
            // tooltip is cleared in either case.
            if ((int)m_PanelForm.imConference.Visibility == (int)Visibility.Visible)
            {
                imConference_Disable_Scene();
            }
            this.m_PanelForm.imConference.ToolTip = null;
            #endregion

            this.m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Visible;
            // Example: permission true with an empty or null m_strUpdateUrl still hides the menu.
            if (m_PanelForm.isAllowMenuCheckUpdate)
            {
                if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                {
                    m_PanelForm.MenuCheckUpdate.Visibility = Visibility.Hidden;
                }
                else
                {
                    m_PanelForm.MenuCheckUpdate.Visibility = Visibility.Visible;
                }
            }
            else
            {
                m_PanelForm.MenuCheckUpdate.Visibility = Visibility.Hidden;
            }
            
            // Passes role None and LED_RING_ON to DongleControl before the idle state is recorded.
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_ON);
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;

        }

        /// <summary>
        /// Only records the state. The panel keeps the previous scene's controls.
        /// </summary>
        public void SetupStatePreparing()
        {
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Preparing;
        }
        /// <summary>
        /// Coming from Suspend, only the play button is restored. From any other state, a full
        /// start is laid out, cut short when a presenter is set.
        /// </summary>
        public void SetupStateRunning()
        {
            Uri uriSource;
            ImageSource imageSource;

            // Resume path: the play image, enabled flag and Pause tooltip are set. The menus stay
            // as the earlier start left them.
            if (this.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                #region Resume
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_O.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imPlay.Source = imageSource;

                this.m_PanelForm.imPlay.IsEnabled = true;
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(
                            iniFile.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    iniFile.Dispose();
                }
                this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;

                #endregion
            }
            else
            {
                #region Just Start
                // Here play is made visible and its Pause tooltip set before the presenter check.
                // With a presenter, play is hidden again at once but keeps the new tooltip.
                m_PanelForm.imPlay.IsEnabled = true;
                m_PanelForm.imStop.IsEnabled = true;
                this.m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Visible;
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(
                            iniFile.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    iniFile.Dispose();
                }

                // With a presenter set, the method returns here. The stop image, background,
                // connection logo and menu changes below are skipped.
                if (m_PanelForm.m_Presenter != null)
                {
                    this.m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Hidden;
                    this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
                    return;
                }


                // A fresh start uses Pause.png, while a resume from Suspend uses Pause_O.png.
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imPlay.Source = imageSource;

                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imStop.Source = imageSource;

                if (m_PanelForm.imConnectStatus.Visibility == Visibility.Visible)
                {
                    uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connecting_logo.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uriSource);
                    this.m_PanelForm.imConnectStatus.Source = imageSource;
                }
                else
                {
                    uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background_Play.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uriSource);
                    this.m_PanelForm.imBackground.Source = imageSource;
                }
                this.m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Hidden;
                // Advanced options are hidden unconditionally while running. The idle layout shows
                // them again.
                this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Hidden;
                // MirrorMode 1 suppresses both zoom menus. Any other mode shows them when
                // isAllowZoomIn is true.
                if (this.m_Setting.MirrorMode != 1 && m_PanelForm.isAllowZoomIn)
                {
                    this.m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Visible;
                    this.m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Visible;
                }
                this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
                #endregion
            }
        }
        /// <summary>
        /// Makes play a resume control with the Play tooltip and Play_O image, without changing its
        /// visibility. Recording Suspend sends the next Running request down the resume branch.
        /// </summary>
        public void SetupStateSuspend()
        {
            Uri uriSource;
            ImageSource imageSource;
            #region Pause
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(
                        iniFile.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                iniFile.Dispose();
            }
            uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play_O.png", UriKind.Absolute);
            imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imPlay.Source = imageSource;
            this.m_PanelForm.imPlay.IsEnabled = true;
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Suspend;
            #endregion
        }
        /// <summary>
        /// Only the stop image changes. imStop.IsEnabled stays as it was until a None state
        /// rebuilds the idle layout.
        /// </summary>
        public void SetupStateStopping()
        {
            Uri uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_D.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imStop.Source = imageSource;
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Stopping;
        }
        /// <summary>
        /// Multiple monitors with extend allowed and MirrorMode 0 show the extend-display menu.
        /// MirrorMode 0 otherwise forces mirror mode when a mirror object exists and resets
        /// MirrorDisplay to 0. Other modes show MenuExtend and hide the extend-display menu.
        /// </summary>
        private void CheckMonitors()
        {
            int count = System.Windows.Forms.SystemInformation.MonitorCount;
            if (count > 1 && m_PanelForm.isAllowMirrorExtend && m_Setting.MirrorMode == 0)
            {
                this.m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Visible;
            }
            else if (m_Setting.MirrorMode == 0) //單顯示器
            {
                if (this.m_PanelForm.m_ScreenMirror != null)
                {
                    this.m_PanelForm.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                }
                this.m_Setting.MirrorDisplay = 0;   ////主螢幕
                this.m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Hidden;
            }

        }


        #endregion

        #region MirrorExtend Reset

        /// <summary>
        /// Ignored while disarmed, when resolution setting is not allowed, or when m_AdminPanelMode
        /// is 1. Otherwise newValue 0 shows the HDMI menu, 1 shows the VGA menu, and other values
        /// change nothing. oldValue is not read.
        /// </summary>
        public void m_Setting_ResolutionTypeChanged(System.Object Sender, int oldValue, int newValue)
        {
            if (m_State == 0)
            {
                ////不接收變更
                return;
            }

            if (this.m_PanelForm.isAllowSetResolution == false)
            {
                return;
            }
            if (InitWindow.m_AdminPanelMode == 1)
            {
                return;
            }

            if (newValue == 0)
            {
                this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (newValue == 1)
            {
                this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Hidden;
                this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
            }

        }
        #endregion
    }
}
