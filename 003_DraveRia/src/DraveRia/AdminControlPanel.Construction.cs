/*
 * Builds the administrator control panel. The constructor takes the shared NSSServer and
 * AppSetting objects and subscribes to their connection, control-mode, feature, joiner and
 * display-setting events. It wires the icons, menu items and resolution choices to their handlers,
 * binds keyboard shortcuts, creates the conference scene controller and restores saved settings
 * last. Once the window has loaded, a window-procedure hook is attached. Each time the panel is
 * shown it reads the login record, asks the playback controller for its state, syncs the display
 * menus, engages the current scene controller and starts the document-share blink if needed;
 * hiding it rests the scene and stops the blink, and closing it ends the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using NSSModel;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel's fields, P/Invokes and constructor.
    /// </summary>
    public partial class AdminControlPanel : System.Windows.Window
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// Starts at None; AttendeeList_MouseDoubleClick reads it to choose between starting and
        /// stopping a share.
        /// </summary>
        public FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;

        /// <summary>
        /// Both are set in Window_Loaded, and only when the window handle maps to an HwndSource;
        /// they stay null until then.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;

        private AboutForm af = null;
        /// <summary>
        /// Number of received share sessions not yet checked; while nonzero the document-share icon blinks.
        /// </summary>
        int m_UndiscoverNewShareSessionCount = 0;

        /// <summary>
        /// The process-wide server returned by NSSServer.GetDefaultNSSServer, assigned in the
        /// constructor before any server event is subscribed.
        /// </summary>
        public NSSServer m_Server;
        /// <summary>
        /// The joiner presenting now; null while the admin's own screen is shared.
        /// </summary>
        public NSSJoiner m_Presenter;
        /// <summary>
        /// The mirror handed to the constructor; the panel stores it and does not create one.
        /// </summary>
        public NSSScreenMirror m_ScreenMirror;

        /// <summary>
        /// Kept in a field so the same delegate instance that was added to FeatureStatusChanged is
        /// at hand if it has to be removed with -=.
        /// </summary>
        FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;

        AppSetting m_Setting;
        /// <summary>
        /// Feature switches for this panel. Only isAllowAdvanceSetting and isAllowWebConfig start
        /// true; isAllowRemoteCursor, isAllowUSBBackChannel and isDefaultWebPage start false, and
        /// the others start at the bool default of false until other code sets them.
        /// </summary>
        public bool isAllowSetResolution;
        public bool isAllowAdvanceSetting = true;
        public bool isWebPageSetup;
        public bool isAllowAirView;
        public bool isAllowAutoLoginAdmin;
        public bool isAllowWebConfig = true;
        public bool isDefaultWebPage = false;
        public bool isAllowZoomIn;
        public bool isAllowExtendMode;
        public bool isAllowStreamModeSwitch;
        public bool isAllowAspectRatio;
        public bool isAllowConfCtrl;
        public bool isAllowRemoteCursor = false;
        public bool isAllowUSBBackChannel = false;
        public bool isAllowMirrorExtend;
        public bool isAllowAutoSave;
        public bool isAllowAutoAdj;
        public bool isAllowMenuCheckUpdate;

        /// <summary>
        /// How the admin preview is refreshed while sharing (1 to 4, from Functions.ini).
        /// </summary>
        public int AdminPreviewRefreshScheme;

        private bool isMute = false;
        /// <summary>
        /// Starts at -1, which is outside any list index.
        /// </summary>
        public int m_AdmPanel_UserIndex = -1;
        private int m_iScreenWidth;
        private int m_iScreenHeight;

        private String m_AdmNameInAttendeeList = null;

        public int Volume_num;

        // NSSJoiner id to its JoinerPreviewer.
        private Dictionary<string, JoinerPreviewer> m_DesktopPreviewers = new Dictionary<string, JoinerPreviewer>();
        /// <summary>
        /// Null until a previewer is chosen; entries in m_DesktopPreviewers are looked up by the
        /// joiner id.
        /// </summary>
        private JoinerPreviewer m_CurrentPreviewer = null;
        private Process AnnotatorProcess;
        public bool isSetup = false;

        private Form1 DesktopAreaSelectionForm;

        /// <summary>
        /// Sends named commands to the server's PlaybackController. Each command gets a reply
        /// handler, and a nonzero return from IssueTo means the command was not sent; getRadioBand,
        /// getPlayerAttributes and initRatio all use it this way.
        /// </summary>
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        /// <summary>
        /// The panel rests this controller when it is hidden and engages it again when it is shown,
        /// so a null here simply skips both steps.
        /// </summary>
        public AdminPanelSceneController m_CurrentSceneController = null;

        /// <summary>
        /// Created once near the end of the constructor with this panel passed in; it is separate
        /// from m_CurrentSceneController, which starts as null.
        /// </summary>
        public ConferenceAdmSceneController4AdmPanel m_AdmSceneController = null;

        private bool joinerCountType = false;

        /// <summary>
        /// Passed to NewAdminControlPanel.CreateTriggersForListBox together with AttendeeList in
        /// Window_Loaded.
        /// </summary>
        private UIInfoForListBox attendeListUIInfo = new UIInfoForListBox();

        /// <summary>
        /// New a AdminPanel Object
        /// </summary>
        /// <param name="m_ScreenMirror">Screen mirror used by the panel</param>
        public AdminControlPanel(NSSScreenMirror m_ScreenMirror)
        {
            // Must come first, because every later line uses named elements from the XAML, such as
            // AttendeeList, imPreviewCanvas and the menu items.
            InitializeComponent();

            object obj = this.FindResource("GlobalFontStyle");
            if (obj != null)
                this.Style = (Style)obj;

            // A window handle exists only after the window is shown, so the message hook is
            // attached in Window_Loaded and not here.
            this.Loaded += new RoutedEventHandler(Window_Loaded);

            m_Server = NSSServer.GetDefaultNSSServer();
            // These server events drive the panel's reaction to connection, control-mode and
            // feature-state changes and to incoming features from the server or from joiners.
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);

            m_FeatureStatusChangedHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
            m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;

            m_Server.FeatureIncoming += new FeatureIncomingEventHandler(OnNSSServerFeatureIncoming);
            m_Server.JoinerFeatureIncoming += new FeatureIncomingEventHandler(OnJoinerFeatureIncoming);

            m_Presenter = null;

            m_Server.JoinersChanged += new NSSServer.JoinersChangedEventHandler(OnJoinersChanged);

            m_Setting = AppSetting.GetDefaultSetting();

            AttendeeList.SelectionChanged += new SelectionChangedEventHandler(AttendeeList_SelectionChanged);
            AttendeeList.MouseDoubleClick += new MouseButtonEventHandler(AttendeeList_MouseDoubleClick);

            // The parameter has the same name as the field, so "this." is required; without it,
            // the parameter would be assigned to itself and the field would stay null.
            this.m_ScreenMirror = m_ScreenMirror;

            // Prepares the preview canvas before any previewer draws into it.
            imPreviewCanvas.Init();

            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

            // Each image button below gets a MouseEnter, a MouseLeave and a left-click handler;
            // imClose lists its click handler first, which has no effect on behaviour.
            imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);

            imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);

            imStop.MouseEnter += new MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += new MouseButtonEventHandler(imStop_MouseLeftButtonDown);

            imRefresh.MouseEnter += new MouseEventHandler(imRefresh_MouseEnter);
            imRefresh.MouseLeave += new MouseEventHandler(imRefresh_MouseLeave);
            imRefresh.MouseLeftButtonDown += new MouseButtonEventHandler(imRefresh_MouseLeftButtonDown);

            imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);

            // The slider's thumb handles the ordinary mouse-up itself, hence the Preview event.
            VolumeSlider.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(VolumeSlider_MouseUp);

            imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);
            // Only the setup icon also reacts to the right mouse button.
            imSetup.MouseRightButtonDown += new MouseButtonEventHandler(imSetup_MouseRightButtonDown);

            // The items for turning conference control off, choosing the basic or admin conference
            // panel, and changing or resetting the admin password.
            MenuDisableConfCtrl.Click += new RoutedEventHandler(ConfCtrl_Click);
            MenuConfCtrl_BasicPanel.Click += new RoutedEventHandler(MenuConfCtrl_BasicPanel_Click);
            MenuConfCtrl_AdminPanel.Click += new RoutedEventHandler(MenuConfCtrl_AdminPanel_Click);
            MenuChangeAdmPwd.Click += new RoutedEventHandler(ChangePwd_Click);
            MenuResetAdmPwd.Click += new RoutedEventHandler(ResetPwd_Click);

            MirrorMainDisplay.Click += new RoutedEventHandler(MirrorMainDisplay_MouseLeftButtonDown);
            MirrorExtendDisplay.Click += new RoutedEventHandler(MirrorExtendDisplay_MouseLeftButtonDown);
            MenuExtend.Click += new RoutedEventHandler(MenuExtend_MouseLeftButtonDown);

            MenuPresentationMode.Click += new RoutedEventHandler(MenuPresentationMode_MouseLeftButtonDown);
            MenuVideoMode.Click += new RoutedEventHandler(MenuVideoMode_MouseLeftButtonDown);

            MirrorSpecificArea.Click += new RoutedEventHandler(MirrorSpecificArea_MouseLeftButtonDown);
            BackToMirror.Click += new RoutedEventHandler(BackToMirror_MouseLeftButtonDown);

            // Each output format, from the TV standards through the fixed PC sizes, has its own
            // Click handler, so adding a format needs both a menu item and a handler.
            r_NTSC.Click += new RoutedEventHandler(r_NTSC_MouseLeftButtonDown);
            r_PAL.Click += new RoutedEventHandler(r_PAL_MouseLeftButtonDown);
            r_480P.Click += new RoutedEventHandler(r_480P_MouseLeftButtonDown);
            r_576P.Click += new RoutedEventHandler(r_576P_MouseLeftButtonDown);
            r_720P_50.Click += new RoutedEventHandler(r_720P_50_MouseLeftButtonDown);
            r_720P_60.Click += new RoutedEventHandler(r_720P_60_MouseLeftButtonDown);
            r_1080i_50.Click += new RoutedEventHandler(r_1080i_50_MouseLeftButtonDown);
            r_1080i_60.Click += new RoutedEventHandler(r_1080i_60_MouseLeftButtonDown);
            r_1080P_50.Click += new RoutedEventHandler(r_1080P_50_MouseLeftButtonDown);
            r_1080P_60.Click += new RoutedEventHandler(r_1080P_60_MouseLeftButtonDown);
            r_800X600.Click += new RoutedEventHandler(r_800X600_MouseLeftButtonDown);
            r_1024X768.Click += new RoutedEventHandler(r_1024X768_MouseLeftButtonDown);
            r_1280X800.Click += new RoutedEventHandler(r_1280X800_MouseLeftButtonDown);
            r_1280X1024.Click += new RoutedEventHandler(r_1280X1024_MouseLeftButtonDown);
            r_1366X768.Click += new RoutedEventHandler(r_1366X768_MouseLeftButtonDown);

            // Aspect ratio choices: automatic, two 4:3 variants, 16:10 and 16:9.
            AutoRatio.Click += new RoutedEventHandler(AutoRatio_Click);
            Menu4_3_Pan.Click += new RoutedEventHandler(Menu4_3_Pan_Click);
            Menu4_3_Letter.Click += new RoutedEventHandler(Menu4_3_Letter_Click);
            Menu16_10.Click += new RoutedEventHandler(Menu16_10_Click);
            Menu16_9.Click += new RoutedEventHandler(Menu16_9_Click);

            // Automatic resolution adjustment and auto-save each have a separate On item and Off
            // item.
            AutoAdjResOn.Click += new RoutedEventHandler(AutoAdjResOn_Click);
            AutoAdjResOff.Click += new RoutedEventHandler(AutoAdjResOff_Click);
            AutoSaveOn.Click += new RoutedEventHandler(AutoSaveOn_Click);
            AutoSaveOff.Click += new RoutedEventHandler(AutoSaveOff_Click);

            MenuAdvOptions.Click += new RoutedEventHandler(MenuAdvOptions_Click);
            MenuWebPage.Click += new RoutedEventHandler(webRemote_MouseLeftButtonDown);
            MenuWebConfig.Click += new RoutedEventHandler(webConfiguration_MouseLeftButtonDown);
            MenuInfo.Click += new RoutedEventHandler(MenuInformation_MouseLeftButtonDown);
            MenuCheckUpdate.Click += new RoutedEventHandler(MenuUpdate_MouseLeftButtonDown);
            MenuAirView.Click += new RoutedEventHandler(AirView_MouseLeftButtonDown);
            MenuExit.Click += new RoutedEventHandler(MenuExit_MouseLeftButtonDown);

            // All refreshing on show and clean-up on hide happens in AdminPanel_IsVisibleChanged,
            // not in Loaded, so it repeats each time the panel is shown again.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(AdminPanel_IsVisibleChanged);
            Closed += new EventHandler(AdminControlPanel_Closed);

            imAnnotator.MouseEnter += new MouseEventHandler(imAnnotator_MouseEnter);
            imAnnotator.MouseLeave += new MouseEventHandler(imAnnotator_MouseLeave);
            imAnnotator.MouseLeftButtonDown += new MouseButtonEventHandler(imAnnotator_MouseLeftButtonDown);

            imStopAll.MouseEnter += new MouseEventHandler(imStopAll_MouseEnter);
            imStopAll.MouseLeave += new MouseEventHandler(imStopAll_MouseLeave);
            imStopAll.MouseLeftButtonDown += new MouseButtonEventHandler(imStopAll_MouseLeftButtonDown);

            imFullScreen.MouseEnter += new MouseEventHandler(imFullScreen_MouseEnter);
            imFullScreen.MouseLeave += new MouseEventHandler(imFullScreen_MouseLeave);
            imFullScreen.MouseLeftButtonDown += new MouseButtonEventHandler(imFullScreen_MouseLeftButtonDown);

            imConference.MouseEnter += new MouseEventHandler(imConference_MouseEnter);
            imConference.MouseLeave += new MouseEventHandler(imConference_MouseLeave);
            imConference.MouseLeftButtonDown += new MouseButtonEventHandler(imConference_MouseLeftButtonDown);

            imDocShare.MouseEnter += new MouseEventHandler(imDocShare_MouseEnter);
            imDocShare.MouseLeave += new MouseEventHandler(imDocShare_MouseLeave);
            imDocShare.MouseLeftButtonDown += new MouseButtonEventHandler(imDocShare_MouseLeftButtonDown);

            // These keep the menus in step when settings change from elsewhere.
            m_Setting.MirrorModeChanged += new AppSetting.MirrorModeChangedEventHandler(m_Setting_MirrorModeChanged);
            m_Setting.MirrorDisplayChanged += new AppSetting.MirrorDisplayChangedEventHandler(m_Setting_MirrorDisplayChanged);
            m_Setting.StreamingModeChanged += new AppSetting.StreamingModeChangedEventHandler(m_Setting_StreamingModeChanged);
            m_Setting.ResolutionIndexChanged += new AppSetting.ResolutionIndexChangedEventHandler(m_Setting_ResolutionIndexChanged);
            m_Setting.AspectRatioChanged += new AppSetting.AspectRatioChangedEventHandler(m_Setting_AspectRatioChanged);
            m_Setting.AutoRatioChanged += new AppSetting.AutoRatioChangedEventHandler(m_Setting_AutoRatioChanged);
            m_Setting.AutoAdjChanged += new AppSetting.AutoAdjChangedEventHandler(m_Setting_AutoAdjChanged);

            // Runs after all handlers are attached and before the images, position and texts are
            // loaded.
            FunctionSwitch();

            LoadImage();
            ChangeLocation();

            ResetLanguage();

            // Created after the language texts are set, with this panel passed in as its owner.
            m_AdmSceneController = new ConferenceAdmSceneController4AdmPanel(this);

            // No scene is active until ControlModeChanged assigns one.
            m_CurrentSceneController = null;

            // Ctrl+Alt+D toggles debug output, Alt+F4 closes through closeWindows, Ctrl+T opens
            // the self-test window, Esc leaves area mirroring and Ctrl+M switches the stream mode.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Alt | ModifierKeys.Control));
            // Each shortcut is a command whose gesture is added before the command is bound to the
            // window; the binding makes the gesture work while this window has focus.
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            scSelfTestCommand.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scSelfTestCommand, scSelfTest));

            scEscZoomInCommand.InputGestures.Add(new KeyGesture(Key.Escape));
            this.CommandBindings.Add(new CommandBinding(scEscZoomInCommand, scEscZoomIn));

            scChangeModeCommand.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scChangeModeCommand, scChangeMode));

            // Runs last, once all the AppSetting change handlers above are in place.
            RestoreSetting();
        }

        /// <summary>
        /// Kill ends the process at once, so the normal application shutdown and the closing
        /// handlers of other windows do not run after this panel closes.
        /// </summary>
        void AdminControlPanel_Closed(object sender, EventArgs e)
        {
            // Ends the whole process as soon as this panel closes.
            Process.GetCurrentProcess().Kill();
        }

        private void AttendeeList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // None starts sharing for the selected attendee, Running or Suspend stops it.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_None)
            {
                imPlay_MouseLeftButtonDown(sender, e);
                return;
            }

            // Any other feature state leaves the double-click without effect.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running ||
                m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                imStop_MouseLeftButtonDown(sender, e);
            }
        }

        #region Hocker
        void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Builds the list box triggers here, once the visual tree exists, using the shared
            // attendeListUIInfo.
            NewAdminControlPanel.CreateTriggersForListBox(AttendeeList, attendeListUIInfo);

            // FromHwnd returns null when the handle has no HwndSource, which is why the hook is
            // added only after the check.
            hwndSource = (HwndSource)HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Logs the old and new values before flipping them, for example "DebugMode: False ->
            // True".
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
        }

        void scSelfTest(object sender, ExecutedRoutedEventArgs e)
        {
            // Shows the self-tester window without making it modal, so the panel stays usable.
            SelfTestWindow selfTestWindow = InitWindow.GetSelfTester();
            selfTestWindow.Show();
        }
        #endregion //Hocker

        void AdminPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == false)
            {
                // Hiding rests the active scene so that it stops updating while the panel is not
                // visible.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.TakeRest();

                // Removes the blinking animation.
                if (m_UndiscoverNewShareSessionCount != 0) imDocShare.BeginAnimation(OpacityProperty, null);
                return;
            }

            // The login record is read again on every show, so a password changed while the panel
            // was hidden appears here.
            BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
            // The default login password is shown masked.
            if (record.m_Password.CompareTo(InitWindow.sDefaultLoginPwd) == 0)
                lbLoginCode.Content = "* * * *";
            else
                lbLoginCode.Content = record.m_Password;

            // Receivers at version 1.0 or later answer one combined attributes query.
            if (record.IsVersionGreaterThan_EqualTo(1, 0))
            {
                // A single query answered by OnReturnGetPlayerAttributes replaces the four
                // separate queries that older receivers need.
                getPlayerAttributes();
            }
            else
            {
                // Older receivers get four separate requests, each answered later by its own
                // handler and in no fixed order.
                getAudioMute(0);
                getAudioVolume(0);
                getRadioBand(0);
                initRatio();
            }

            // Red marks the active choice; in extend mode (1) neither display item is.
            m_Setting_MirrorModeChanged(this, m_Setting.MirrorMode, m_Setting.MirrorMode);
            if (m_Setting.MirrorMode != 1)
                m_Setting_MirrorDisplayChanged(this, m_Setting.MirrorDisplay, m_Setting.MirrorDisplay);

            // The scene controller is engaged on every show, matching TakeRest on hide, then moved
            // to the server's current FeatureStatus, which may have changed while the panel was
            // hidden.
            if (m_CurrentSceneController != null)
            {
                m_CurrentSceneController.Engage();
                m_CurrentSceneController.ChangeScene(m_Server.FeatureStatus);
            }

            // The count is read again on every show; zero means no blinking.
            m_UndiscoverNewShareSessionCount = InitWindow.UncheckedDownloadSessionCount();
            if (m_UndiscoverNewShareSessionCount != 0)
            {
                // Blinks once a second until the panel is hidden.
                DoubleAnimation Ani = new DoubleAnimation();
                // Opacity goes from 1 to 0 in 0.5 s and back in 0.5 s, so one blink cycle lasts 1
                // s and repeats until the hide branch clears it.
                Ani.From = 1;
                Ani.To = 0;
                Ani.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                Ani.AutoReverse = true;
                Ani.RepeatBehavior = RepeatBehavior.Forever;
                imDocShare.BeginAnimation(OpacityProperty, Ani);
            }
        }

        /// <summary>
        /// Sends GetRadioBand with an empty parameter dictionary; a failure to send is only written
        /// to the console, and the panel keeps running.
        /// </summary>
        private void getRadioBand(int rBand)
        {
            // The answer arrives later through OnReturnGetRes; a nonzero rc means it was not issued.
            int rc = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetRadioBand", new Dictionary<string, object>(),
                                                new PBCReturnHandler(OnReturnGetRes));
            if (rc != 0)
                Console.WriteLine("GetRadioBand failed!!!");
        }

        /// <summary>
        /// Used only for receivers at version 1.0 or later; OnReturnGetPlayerAttributes handles the
        /// reply.
        /// </summary>
        private void getPlayerAttributes()
        {
            int rc = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetPlayerAttributes", new Dictionary<string, object>(),
                                                new PBCReturnHandler(OnReturnGetPlayerAttributes));
            if (rc != 0)
                Console.WriteLine("GetPlayerAttributes failed!!!");
        }

        /// <summary>
        /// Asks the playback controller for the current resolution; OnInitRatio receives the reply.
        /// </summary>
        private void initRatio()
        {
            // Used only for receivers older than version 1.0; the request carries no parameters.
            int rc = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetResolution", new Dictionary<string, object>(),
                                                new PBCReturnHandler(OnInitRatio));
            if (rc != 0)
                Console.WriteLine("GetResolution failed!!!");
        }
    }
}
