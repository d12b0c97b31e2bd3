/*
 * Drives the administrator panel's buttons and menus from the feature-state numbers passed to
 * ChangeScene. Engage arms the controller and TakeRest disarms it. While disarmed, ChangeScene and
 * the resolution-change handler both return at once. The first ChangeScene after Engage always
 * rebuilds the idle layout through SetupStateNone before applying the requested state, so each
 * engagement starts from the same panel. Each SetupState method changes PanelForm controls and
 * then records the state it built in m_CurrentFeatureState. ChangeScene reads that field to drop
 * repeated requests, and SetupStateRunning reads it to tell a resume from a fresh start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using TalviVel;
using NSSModel;
namespace DraveRia
{
    /// <summary>
    /// m_PanelForm belongs to the base class and is assigned only in the constructor. Every method
    /// here uses it without a null check.
    /// </summary>
    public class ConferenceAdmSceneController:PanelSceneController
    {

        #region variable
        /// <summary>
        /// Shared settings object from AppSetting.GetDefaultSetting. It supplies the doc-share,
        /// resolution and mirror options, and CheckMonitors writes MirrorDisplay back into it.
        /// </summary>
        AppSetting m_Setting;
        /// <summary>
        /// Holds the last scene this controller built. The field initializer is replaced by Init in
        /// the constructor, and SetupStateNone replaces that with None on the first armed
        /// ChangeScene.
        /// </summary>
        FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        /// <summary>
        /// Only three paths change this value: Engage moves it from 0 to 1, the first armed
        /// ChangeScene moves it from 1 to 2, and TakeRest sets it back to 0.
        /// </summary>
        int m_State;    ////0:不接收變更 1:正在處理變更 2:允許變更
        #endregion

        /// <summary>
        /// Starts disarmed, so the panel stays untouched until Engage. The ResolutionTypeChanged
        /// subscription is made once here and TakeRest does not remove it, which is why the handler
        /// checks m_State itself.
        /// </summary>
        public ConferenceAdmSceneController(
            PanelForm panelForm)
        {
            this.m_PanelForm = panelForm;
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Init;
            this.m_Setting = AppSetting.GetDefaultSetting();

            m_State = 0;    ////0:不接收變更 1:正在處理變更 2:允許變更

            m_Setting.ResolutionTypeChanged += new AppSetting.ResolutionTypeChangedEventHandler(m_Setting_ResolutionTypeChanged);
        }

        /// <summary>
        /// Trace after Engage with m_FeatureState = Running: m_State goes from 1 to 2,
        /// SetupStateNone resets the panel and records None, None differs from Running, so
        /// SetupStateRunning takes its fresh-start branch. A number outside the five handled states
        /// leaves the panel unchanged.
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
                m_State = 2;    ////允許變更
                // This reset also sets m_CurrentFeatureState to None. A request for None on this
                // first call is then dropped by the repeat check below, with the idle layout
                // already in place.
                SetupStateNone();
            }

            // Compares by int, so sending the same state twice rebuilds the panel only once.
            if ((int)m_CurrentFeatureState == m_FeatureState)
            {
                ////已經是同模式, 不需更改
                return;
            }

            switch (m_FeatureState)
            {
                // None (the feature has left) maps to the idle panel.
                case (int)FeatureState.kNSSServer_FeatureState_None:
                    SetupStateNone();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Preparing:
                    SetupStatePreparing();
                    break;
                // From Suspend this performs a resume. From any other recorded state it lays out a
                // full start.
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
        /// Arms the controller only from 0. Calling it again while armed (1 or 2) does nothing, so
        /// a second Engage does not force another idle reset.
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
        /// Disarms unconditionally and keeps m_CurrentFeatureState. The next
        /// Engage-then-ChangeScene cycle resets that field through SetupStateNone.
        /// </summary>
        public override void TakeRest()
        {
            m_State = 0;    ////不接收變更
        }

        #region Change Scene
        /// <summary>
        /// Builds the idle layout. Stop is disabled, play is shown and enabled, doc-share follows
        /// the settings, and each optional menu follows its PanelForm permission flag and
        /// InitWindow.m_AdminPanelMode. The method records None at the end.
        /// </summary>
        public void SetupStateNone()
        {
            // Each image path is the application base directory plus a fixed relative path, loaded
            // by BitmapImage from that absolute URI.
            Uri uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imBackground.Source = imageSource;

            m_PanelForm.imStop.IsEnabled = false;
            uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_D.png", UriKind.Absolute);
            imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imStop.Source = imageSource;

            m_PanelForm.imPlay.IsEnabled = true;
            m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Visible;

            // Doc-share gets both its image and its enabled flag from AllowDocShareControl, so the
            // disabled look and the disabled control always match.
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


            // The connection logo is swapped only while it is shown. A hidden logo keeps its
            // previous image.
            if (m_PanelForm.imConnectStatus.Visibility == Visibility.Visible)
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imConnectStatus.Source = imageSource;
            }

            m_PanelForm.imSetup.Visibility = System.Windows.Visibility.Visible;

            #region No Log in User, No Connection
            m_PanelForm.AttendeeList.Visibility = System.Windows.Visibility.Hidden;
            m_PanelForm.lbPresenter.Visibility = System.Windows.Visibility.Hidden;
            m_PanelForm.lbPresenterName.Visibility = System.Windows.Visibility.Hidden;
            #endregion
            #region Resolution
            /*
             * 管理者模式：開啟管理者模式 App Mode = 管理者模式 Resolution 關閉
             * 授權模式：  App Mode = 授權連線模式 Resolution 關閉
             * 會議模式 App Mode = 會議模式 Resolution 依照設定檔設定
             * 單純投影 App Mode = 單純投影 Resolution 依照設定檔設定
             */
            if (InitWindow.m_AdminPanelMode == 0)
            {
                // A resolution menu appears only when m_AdminPanelMode is 0 and resolution setting
                // is allowed. ResolutionType 0 shows HDMI and 1 shows VGA. Any other value leaves
                // both menus as they were.
                if (this.m_PanelForm.isAllowSetResolution == true)
                {
                    if (m_Setting.ResolutionType == 0)
                    {
                        this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                        this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else if (m_Setting.ResolutionType == 1)
                    {
                        this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Hidden;
                        this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Hidden;
                    this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Hidden;
                this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Hidden;
            }

            #endregion
            #region Extend
            // This choice can be overridden later. CheckMonitors runs afterwards and shows
            // MenuExtend whenever MirrorMode is non-zero, even when isAllowExtendMode is false.
            if (m_PanelForm.isAllowExtendMode == true)
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Hidden;
            }
            #endregion
            #region MenuDrop
            // The drop icon is only ever made visible here. When isAllowDrop is false, its
            // visibility is left as it was.
            if (m_PanelForm.isAllowDrop == true)
            {
                m_PanelForm.imDrop.Visibility = Visibility.Visible;
            }
            #endregion
            #region WebPage
            // The web-page menu needs both m_AdminPanelMode 0 and isWebPageSetup. Any other admin
            // mode hides it.
            if (InitWindow.m_AdminPanelMode == 0)
            {
                if (m_PanelForm.isWebPageSetup == true)
                {
                    this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {// 管理者模式沒有網頁捲動、按鈕
                this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Hidden;
            }
            #endregion
            #region AirView
            if (m_PanelForm.isAllowAirView == true)
            {
                this.m_PanelForm.MenuAirView.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuAirView.Visibility = System.Windows.Visibility.Hidden;
            }
            #endregion
            #region AdvOptions
            if (m_PanelForm.isAllowAdvanceSetting == true)
            {
                this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Hidden;
            }
            #endregion
            #region Aspectratio
            if (InitWindow.m_AdminPanelMode == 0)
            {
                if (m_PanelForm.isAllowAspectRatio == true)
                {
                    this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else
            {
                this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Hidden;
            }
            #endregion
            #region ConfCtrl
            // When conference control is allowed, the idle layout offers the disable entry and
            // password management. MenuConfCtrl is hidden in both branches.
            if (m_PanelForm.isAllowConfCtrl == true)
            {
                this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Hidden;
            }
            #endregion
            #region MirrorExtendDisplay
            // Must stay after the Extend region, because its last branch sets MenuExtend.
            CheckMonitors();
            #endregion
            ////// setting
            this.m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Hidden;
            // The zoom and specific-area menus are hidden while idle. SetupStateRunning may show
            // them again.
            this.m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Hidden;
            this.m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Visible;

            // Recorded after every control change, so the repeat filter sees None only once the
            // layout is complete.
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        }

        /// <summary>
        /// Only records the state. No controls change, so the panel keeps whatever the previous
        /// scene showed.
        /// </summary>
        public void SetupStatePreparing()
        {
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Preparing;
        }
        /// <summary>
        /// Has two branches. Coming from Suspend, it only restores the play button. From any other
        /// state, it performs a full start, which a set presenter cuts short.
        /// </summary>
        public void SetupStateRunning()
        {
            Uri uriSource;
            ImageSource imageSource;

            // Resume path: only the play button's image, enabled flag and tooltip change. The
            // menus set by the earlier start stay as they are.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                #region Resume

                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_O.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.m_PanelForm.imPlay.Source = imageSource;

                m_PanelForm.imPlay.IsEnabled = true;

                // The tooltip changes only if Functions.ini exists in InitWindow.UiFolder. The
                // IMAGE_PAUSE value from section PanelForm (fallback "PAUSE") is passed to
                // GetLanuageString together with "PanelForm" and "Pause".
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

                m_PanelForm.imPlay.IsEnabled = true;
                m_PanelForm.imStop.IsEnabled = true;
                // With a presenter set, play is hidden and the method returns early. The stop
                // image, background, connection logo and menu changes below are skipped, while
                // play and stop keep the enabled flags set just above.
                if (m_PanelForm.m_Presenter != null)
                {
                    this.m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Hidden;
                    this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
                    return;
                }
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(
                            iniFile.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    iniFile.Dispose();
                }
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_O.png", UriKind.Absolute);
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

                #region Menu Stream
                // The && short-circuits, so m_ScreenMirror is read only when stream switching is
                // allowed. The stream menu is shown here but never hidden.
                if (m_PanelForm.isAllowStreamModeSwitch == true && (m_PanelForm.m_ScreenMirror.isMirrorArea == false))
                {
                    this.m_PanelForm.MenuStreamMode.Visibility = System.Windows.Visibility.Visible;
                }
                #endregion

                ////// Setting 
                this.m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Hidden;
                // Hides advanced options only if they were permitted, which is the only case in
                // which SetupStateNone shows them.
                if (m_PanelForm.isAllowAdvanceSetting == true)
                {
                    this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Hidden;
                }
                // MirrorMode 1 suppresses both zoom menus. For example, MirrorMode 0 with
                // isAllowZoomIn true shows both.
                if (this.m_Setting.MirrorMode != 1 && m_PanelForm.isAllowZoomIn)
                {
                    this.m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Visible;
                    this.m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Visible;
                }
                // The conference-control entries shown by the idle layout are hidden for the whole
                // running session.
                m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Hidden;
                m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Hidden;
                this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;

                #endregion
            }
        }
        /// <summary>
        /// Turns play into a resume control: its tooltip switches to Play and its image to Play_O,
        /// and it is enabled. Stop and the menus keep their running layout. Recording Suspend is
        /// what sends the next Running request down the resume branch.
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
        /// Only the stop image changes, to the _D variant. imStop.IsEnabled and the play button are
        /// left as they were. The idle layout is rebuilt only when a None state arrives.
        /// </summary>
        public void SetupStateStopping()
        {
            Uri uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_D.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.m_PanelForm.imStop.Source = imageSource;

            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Stopping;
        }
        /// <summary>
        /// Reads the live monitor count. Two or more monitors with mirror-extend allowed and
        /// MirrorMode 0 show the extend-display menu. MirrorMode 0 in any other case forces mirror
        /// mode and resets MirrorDisplay to 0. Any other MirrorMode shows MenuExtend and hides the
        /// extend-display menu. Example: two monitors, isAllowMirrorExtend false and MirrorMode 0
        /// take the middle branch.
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
                    // Skipped when no mirror object is attached. MirrorDisplay is reset to 0
                    // either way.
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
        /// Runs on every ResolutionType change in the shared settings. It is ignored while
        /// disarmed, when resolution setting is not allowed, or when m_AdminPanelMode is 1.
        /// Otherwise it applies the same 0-to-HDMI, 1-to-VGA mapping as SetupStateNone, using
        /// newValue. oldValue is not read, and other values leave the menus untouched.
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
