/*
 * Admin control panel window that mirrors the default NSSServer's sharing state and drives it from
 * image buttons, context menus and keyboard shortcuts. The constructor subscribes to server and
 * AppSetting events, wires every button and menu handler and then restores saved settings; the
 * Win32 message hook can only be added later, in Window_Loaded, once the window has a handle. Each
 * time the window is shown it re-reads the login code, queries the playback controller and
 * recolours the mirror-mode menu entries, and resumes the current scene controller. Commands go to
 * the playback controller through one PBCCommandAssistant, with replies routed to return handlers.
 * Closing the window ends the whole process.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

using System.Diagnostics;

using System.Threading;

using NSSModel;
using IxroVo;
using System.Runtime.InteropServices;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NewAdminControlPanel : System.Windows.Window
    {
        /// <summary>
        /// Set focus front mapped from Win32 SetForegroundWindow(IntPtr hWnd)
        /// </summary>
        /// <param name="hWnd">
        /// A handle to the window that should be activated and brought to the foreground.
        /// </param>
        /// <returns>
        /// If the window was brought to the foreground, the return value is true. 
        /// </returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd );

        /// <summary>
        /// Win32 ShowWindowAsync posts the show request to the target window's thread instead of
        /// waiting for it; the cmdShow value comes from the constant below.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// Value 1 matches the Win32 SW_SHOWNORMAL command, which activates the window and restores
        /// it if it is minimized or maximized.
        /// </summary>
        const int WS_SHOWNORMAL = 1;

        /// <summary>
        /// Refreshed from selectedJoinerFeatureStatus on each attendee double-click; that handler
        /// compares it with None, Running and Suspend to decide between play and stop.
        /// </summary>
        public FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;

        /// <summary>
        /// Created unsignaled, so a wait on it blocks until Set is called; being auto-reset, each
        /// Set releases only one waiter.
        /// </summary>
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);

        /// <summary>
        /// Both filled in by Window_Loaded; the hook field keeps the WndProc delegate reachable for
        /// as long as the window lives.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;

        private AboutForm af = null;
        /// <summary>
        /// Number of downloaded share sessions not yet checked, read from InitWindow each time the
        /// panel is shown; any non-zero value makes the document-share icon blink, and hiding the
        /// panel stops the blink.
        /// </summary>
        int m_UndiscoverNewShareSessionCount = 0;

        public NSSServer m_Server;
        public NSSJoiner m_SelectedJoiner;
        public NSSScreenMirror m_ScreenMirror;


        public FullScreenState m_CurrentFullScreenState;

        /// <summary>
        /// Held in fields so that the exact delegate instances subscribed to m_Server stay
        /// reachable and can be removed with -=.
        /// </summary>
        FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;
        FullScreenStatusChangedEventHandler m_FullScreenStatusChangedHandler;

        AppSetting m_Setting;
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

        public int AdminPreviewRefreshScheme;   //1：分享期間Preview +頻繁Refresh，2：分享期間Preview + Refresh(Stop)，
                                           //3：分享期間Preview + Refresh(Attendee退出)，4: 分享期間Preview + Refresh(動態)

        private bool isMute = false;
        public int m_AdmPanel_UserIndex = -1;
        private int m_iScreenWidth;
        private int m_iScreenHeight;
        
        private String m_AdmNameInAttendeeList=null;

        public int Volume_num;

        // NSSJoiner id to mapping to NSSJoinerPreviewer.
        private Dictionary<string, JoinerPreviewer> m_DesktopPreviewers = new Dictionary<string, JoinerPreviewer>();
        private JoinerPreviewer m_CurrentPreviewer = null;
        private Process AnnotatorProcess;
        public bool isSetup = false;

        private Form1 DesktopAreaSelectionForm;

        /// <summary>
        /// Sends named commands with an argument dictionary to m_Server.PlaybackController and
        /// routes each reply to the PBCReturnHandler given with it; IssueTo returning non-zero is
        /// treated as a failure to send.
        /// </summary>
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        /// <summary>
        /// Starts as null; the visibility handler calls TakeRest on hide and Engage plus
        /// ChangeScene on show only when a controller has been assigned.
        /// </summary>
        public NewAdminPanelSceneController m_CurrentSceneController = null;

        public NewConferenceAdmSceneController4AdmPanel m_AdmSceneController = null;

        private bool joinerCountType = false;

        private string m_AirViewAddress;

        // ListBoz
        private UIInfoForListBox attendeListUIInfo = new UIInfoForListBox();

        /// <summary>
        /// New a AdminPanel Object
        /// </summary>
        /// <param name="m_ScreenMirror">Screen mirror used by the panel</param>
        public NewAdminControlPanel(NSSScreenMirror m_ScreenMirror)
        {
            // Must run first: every later line uses elements named in the XAML, which are null
            // until the component is initialized.
            InitializeComponent();

            // and set it to the style defined in xaml.
            object obj = this.FindResource("GlobalFontStyle");
            // Applies the application-wide font style to the window itself when the resource
            // lookup returns an object.
            if (obj != null)
                this.Style = (Style)obj;

            // The message hook needs a window handle, which does not exist yet in the constructor,
            // so hook installation is deferred to Loaded.
            this.Loaded += new RoutedEventHandler(Window_Loaded);

            // All panels share the server returned by GetDefaultNSSServer, so these subscriptions
            // see the same connection, control-mode, feature and joiner changes as the rest of the
            // program.
            m_Server = NSSServer.GetDefaultNSSServer();
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);

            m_FeatureStatusChangedHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
            m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;

            m_FullScreenStatusChangedHandler = new FullScreenStatusChangedEventHandler(FullScreenStatusChanged);
            m_Server.FullScreenStatusChanged += m_FullScreenStatusChangedHandler;

            m_Server.FeatureIncoming += new FeatureIncomingEventHandler(OnNSSServerFeatureIncoming);
            m_Server.JoinerFeatureIncoming += new FeatureIncomingEventHandler(OnJoinerFeatureIncoming);

            // No attendee is selected when the panel is created.
            m_SelectedJoiner = null;

            m_Server.JoinersChanged += new NSSServer.JoinersChangedEventHandler(OnJoinersChanged);
            m_Server.DocumentShareEvent += new NSSServer.DocumentShareEventHandler(OnDocumentShareEvent);

            m_Setting = AppSetting.GetDefaultSetting();

            AttendeeList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(AttendeeList_SelectionChanged);

            // The parameter has the same name as the field, so the explicit this. is what stores
            // the mirror in the field.
            this.m_ScreenMirror = m_ScreenMirror;

            imPreviewCanvas.Init();

            brBase.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

            imAbout.MouseEnter += new System.Windows.Input.MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new System.Windows.Input.MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            imMin.MouseEnter += new System.Windows.Input.MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new System.Windows.Input.MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imClose.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new System.Windows.Input.MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new System.Windows.Input.MouseEventHandler(imClose_MouseLeave);

            imPlay.MouseEnter += new System.Windows.Input.MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new System.Windows.Input.MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imPlay_MouseLeftButtonDown);

            imStop.MouseEnter += new System.Windows.Input.MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new System.Windows.Input.MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imStop_MouseLeftButtonDown);

            imRefresh.MouseEnter += new System.Windows.Input.MouseEventHandler(imRefresh_MouseEnter);
            imRefresh.MouseLeave += new System.Windows.Input.MouseEventHandler(imRefresh_MouseLeave);
            imRefresh.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imRefresh_MouseLeftButtonDown);

            imMute.MouseEnter += new System.Windows.Input.MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new System.Windows.Input.MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imMute_MouseLeftButtonDown);

            // The Preview (tunneling) event is used because the slider's thumb handles the
            // bubbling mouse-up itself, so this handler still runs when a drag ends.
            VolumeSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(VolumeSlider_MouseUp);

            imSetup.MouseEnter += new System.Windows.Input.MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new System.Windows.Input.MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imSetup_MouseLeftButtonDown);
            // The setup button also reacts to a right click, which has its own handler.
            imSetup.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(imSetup_MouseRightButtonDown);

            MenuDisableConfCtrl.Click += new RoutedEventHandler(ConfCtrl_Click);
            MenuConfCtrl_BasicPanel.Click += new RoutedEventHandler(MenuConfCtrl_BasicPanel_Click);
            MenuConfCtrl_AdminPanel.Click += new RoutedEventHandler(MenuConfCtrl_AdminPanel_Click);

            MirrorMainDisplay.Click += new RoutedEventHandler(MirrorMainDisplay_MouseLeftButtonDown);
            MirrorExtendDisplay.Click += new RoutedEventHandler(MirrorExtendDisplay_MouseLeftButtonDown);
            MenuExtend.Click += new RoutedEventHandler(MenuExtend_MouseLeftButtonDown);

            MenuPresentationMode.Click += new RoutedEventHandler(MenuPresentationMode_MouseLeftButtonDown);
            MenuVideoMode.Click += new RoutedEventHandler(MenuVideoMode_MouseLeftButtonDown);

            MirrorSpecificArea.Click += new RoutedEventHandler(MirrorSpecificArea_MouseLeftButtonDown);
            BackToMirror.Click += new RoutedEventHandler(BackToMirror_MouseLeftButtonDown);

            // Every resolution menu item shares one handler, which has to tell the items apart by
            // the sender.
            r_NTSC.Click += new RoutedEventHandler(Resolution_Click);
            r_PAL.Click += new RoutedEventHandler(Resolution_Click);
            r_480P.Click += new RoutedEventHandler(Resolution_Click);
            r_576P.Click += new RoutedEventHandler(Resolution_Click);
            r_720P_50.Click += new RoutedEventHandler(Resolution_Click);
            r_720P_60.Click += new RoutedEventHandler(Resolution_Click);
            r_1080i_50.Click += new RoutedEventHandler(Resolution_Click);
            r_1080i_60.Click += new RoutedEventHandler(Resolution_Click);
            r_1080P_50.Click += new RoutedEventHandler(Resolution_Click);
            r_1080P_60.Click += new RoutedEventHandler(Resolution_Click);
            r_800X600.Click += new RoutedEventHandler(Resolution_Click);
            r_1024X768.Click += new RoutedEventHandler(Resolution_Click);
            r_1280X800.Click += new RoutedEventHandler(Resolution_Click);
            r_1280X1024.Click += new RoutedEventHandler(Resolution_Click);
            r_1366X768.Click += new RoutedEventHandler(Resolution_Click);

            AutoRatio.Click += new RoutedEventHandler(AutoRatio_Click);
            // The four fixed ratios share AspectRatio_Click, while AutoRatio has its own handler.
            Menu4_3_Pan.Click += new RoutedEventHandler(AspectRatio_Click);
            Menu4_3_Letter.Click += new RoutedEventHandler(AspectRatio_Click);
            Menu16_10.Click += new RoutedEventHandler(AspectRatio_Click);
            Menu16_9.Click += new RoutedEventHandler(AspectRatio_Click);

            // On and Off share one handler, which has to tell them apart by the sender.
            AutoAdjResOn.Click += new RoutedEventHandler(AutoAdjRes_Click);
            AutoAdjResOff.Click += new RoutedEventHandler(AutoAdjRes_Click);

            MenuChangeAdmPwd.Click += new RoutedEventHandler(ChangePwd_Click);
            MenuResetAdmPwd.Click += new RoutedEventHandler(ResetPwd_Click);

            MenuAdvOptions.Click += new RoutedEventHandler(MenuAdvOptions_Click);
            MenuWebPage.Click += new RoutedEventHandler(webRemote_MouseLeftButtonDown);
            MenuInfo.Click += new RoutedEventHandler(MenuInformation_MouseLeftButtonDown);
            MenuAirView.Click += new RoutedEventHandler(AirView_MouseLeftButtonDown);

            // Showing and hiding the window pauses and resumes the scene controller and refreshes
            // the panel state.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(AdminPanel_IsVisibleChanged);
            // Closing this window kills the process, so it ends the application.
            Closed += new EventHandler(NewAdminControlPanel_Closed);

            imAnnotator.MouseEnter += new System.Windows.Input.MouseEventHandler(imAnnotator_MouseEnter);
            imAnnotator.MouseLeave += new System.Windows.Input.MouseEventHandler(imAnnotator_MouseLeave);
            imAnnotator.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAnnotator_MouseLeftButtonDown);

            imStopAll.MouseEnter += new System.Windows.Input.MouseEventHandler(imStopAll_MouseEnter);
            imStopAll.MouseLeave += new System.Windows.Input.MouseEventHandler(imStopAll_MouseLeave);
            imStopAll.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imStopAll_MouseLeftButtonDown);

            imFullScreen.MouseEnter += new System.Windows.Input.MouseEventHandler(imFullScreen_MouseEnter);
            imFullScreen.MouseLeave += new System.Windows.Input.MouseEventHandler(imFullScreen_MouseLeave);
            imFullScreen.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imFullScreen_MouseLeftButtonDown);

            imConference.MouseEnter += new System.Windows.Input.MouseEventHandler(imConference_MouseEnter);
            imConference.MouseLeave += new System.Windows.Input.MouseEventHandler(imConference_MouseLeave);
            imConference.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imConference_MouseLeftButtonDown);

            imDocShare.MouseEnter += new System.Windows.Input.MouseEventHandler(imDocShare_MouseEnter);
            imDocShare.MouseLeave += new System.Windows.Input.MouseEventHandler(imDocShare_MouseLeave);
            imDocShare.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imDocShare_MouseLeftButtonDown);

            // Setting changes raised from anywhere in the program come back here so the menus stay
            // in step with AppSetting.
            m_Setting.MirrorModeChanged += new AppSetting.MirrorModeChangedEventHandler(m_Setting_MirrorModeChanged);
            m_Setting.MirrorDisplayChanged += new AppSetting.MirrorDisplayChangedEventHandler(m_Setting_MirrorDisplayChanged);
            m_Setting.StreamingModeChanged += new AppSetting.StreamingModeChangedEventHandler(m_Setting_StreamingModeChanged);
            m_Setting.ResolutionIndexChanged += new AppSetting.ResolutionIndexChangedEventHandler(m_Setting_ResolutionIndexChanged);
            m_Setting.AspectRatioChanged += new AppSetting.AspectRatioChangedEventHandler(m_Setting_AspectRatioChanged);
            m_Setting.AutoRatioChanged += new AppSetting.AutoRatioChangedEventHandler(m_Setting_AutoRatioChanged);
            m_Setting.AutoAdjChanged += new AppSetting.AutoAdjChangedEventHandler(m_Setting_AutoAdjChanged);

            FunctionSwitch();
            
            // this function should be placed here to avoid AttendeeList not initialized.
            LoadImage();
            ChangeLocation();

            ResetLanguage();

            //Create a wrapper to control the scene reconstruction for every scene
            m_AdmSceneController = new NewConferenceAdmSceneController4AdmPanel(this);

            // No scene is active until one is assigned; until then the visibility handler skips
            // the scene calls.
            m_CurrentSceneController = null;

            // Ctrl+Alt+D runs scDebugMode, which toggles the debug flag in AppSetting.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Alt | ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            // Alt+F4 is routed to closeWindows through a command binding.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));//Event for close windows

            // Ctrl+T opens the self-test window.
            scSelfTestCommand.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scSelfTestCommand, scSelfTest));


            // Runs last, after all handlers and AppSetting subscriptions are in place, so changes
            // applied while restoring settings reach the handlers wired above.
            RestoreSetting();
        }

        /// <summary>
        /// Process.Kill ends the process at once: no other window's closing logic, finally blocks
        /// or normal application shutdown run after this.
        /// </summary>
        void NewAdminControlPanel_Closed(object sender, EventArgs e)
        {
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Double-click acts as a toggle: with no feature running it starts sharing through the
        /// play handler, with a running or suspended feature it stops through the stop handler, and
        /// any other state does nothing.
        /// </summary>
        private void AttendeeList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("AttendeeList_MouseDoubleClick is called");
            m_CurrentFeatureState = selectedJoinerFeatureStatus();

            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_None)
            {
                imPlay_MouseLeftButtonDown(sender, e);
                return;
            }

            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running ||
                m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                imStop_MouseLeftButtonDown(sender, e);
            }
        }

        #region Hocker
        /// <summary>
        /// Runs once the window has a native handle. It builds the attendee list template first,
        /// then attaches WndProc to the window's HwndSource.
        /// </summary>
        void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            CreateTriggersForListBox(AttendeeList, attendeListUIInfo);

            hwndSource = (HwndSource)HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);

            // FromHwnd yields null when the handle has no HwndSource; in that case no hook is
            // installed and WndProc never sees messages.
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Builds the ListBoxItem template in code so its colors and border sizes come from
        /// attendeListUIInfo. The trigger setters find the outer border by its name "OuterBorder",
        /// so that name must stay the same in both places. AdminControlPanel builds its list with it too.
        /// </summary>
        internal static void CreateTriggersForListBox(ListBox AttendeeList, UIInfoForListBox attendeListUIInfo)
        {
            Style newStyle = new Style(typeof(ListBoxItem));
            // A null focus visual removes the dashed keyboard-focus rectangle, so only the trigger
            // colours show focus and selection.
            newStyle.Setters.Add(new Setter(ListBoxItem.FocusVisualStyleProperty, null));

            ControlTemplate listBoxItemControlTemplate = new ControlTemplate(typeof(ListBoxItem));

            FrameworkElementFactory contentPresenterFactory;
            // The content presenter sits 10 px from the left and right and 3 px from the top and
            // bottom inside the inner border.
            contentPresenterFactory = new FrameworkElementFactory(typeof(ContentPresenter), "Content");
            contentPresenterFactory.SetValue(ContentPresenter.MarginProperty, new Thickness(10, 3, 10, 3));

            FrameworkElementFactory innerBorderFactory;
            // The inner border is a fixed 1 px transparent frame with a corner radius of 2 that
            // wraps the content.
            innerBorderFactory = new FrameworkElementFactory(typeof(Border), "InnerBorder");
            innerBorderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            innerBorderFactory.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            innerBorderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            innerBorderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
            innerBorderFactory.AppendChild(contentPresenterFactory);

            FrameworkElementFactory outerBorderFactory;
            // The outer border takes its thickness and corner radius from attendeListUIInfo, and
            // both triggers below find it by the name OuterBorder.
            outerBorderFactory = new FrameworkElementFactory(typeof(Border), "OuterBorder");
            outerBorderFactory.SetValue(Border.MarginProperty, new Thickness(1));
            outerBorderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(attendeListUIInfo.BorderThickness));
            outerBorderFactory.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            outerBorderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            outerBorderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(attendeListUIInfo.BorderCornerRadius));
            outerBorderFactory.AppendChild(innerBorderFactory);

            // Resulting tree for each item: OuterBorder, then InnerBorder, then the content
            // presenter.
            listBoxItemControlTemplate.VisualTree = outerBorderFactory;

            BrushConverter brushConverter = new BrushConverter();

            // Set trigger based on mouse over and selection
            Trigger mouseOverTrigger = new Trigger { Property = ListBoxItem.IsMouseOverProperty, Value = true };
            // Only the exact, case-sensitive string "Transparent" maps to the shared
            // Brushes.Transparent. Any other value, such as "#FF3366CC" or a named colour, is
            // parsed by BrushConverter, so the value must be non-null and parseable or the build
            // stops with an exception.
            if (attendeListUIInfo.MouseOverBackground.Equals("Transparent"))
            {
                // ListBoxItem.BackgroundProperty and Border.BackgroundProperty are the same
                // dependency property shared through AddOwner, so this setter colours the named
                // Border. BorderBrush below works the same way.
                mouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.Transparent, "OuterBorder"));
            }
            else
            {
                mouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, (Brush)brushConverter.ConvertFrom(attendeListUIInfo.MouseOverBackground), "OuterBorder"));
            }
            // The border brush has no Transparent special case and always goes through
            // BrushConverter, which also accepts the named colour "Transparent".
            mouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BorderBrushProperty, (Brush)brushConverter.ConvertFrom(attendeListUIInfo.MouseOverBorder), "OuterBorder"));
            listBoxItemControlTemplate.Triggers.Add(mouseOverTrigger);

            // Added after the mouse-over trigger. When an item is both hovered and selected, the
            // later trigger wins for the same property, so the selected colours show.
            Trigger selectedTrigger = new Trigger { Property = ListBoxItem.IsSelectedProperty, Value = true };
            if (attendeListUIInfo.SelectedBackground.Equals("Transparent"))
            {
                selectedTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.Transparent, "OuterBorder"));
            }
            else
            {
                selectedTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, (Brush)brushConverter.ConvertFrom(attendeListUIInfo.SelectedBackground), "OuterBorder"));
            }
            selectedTrigger.Setters.Add(new Setter(ListBoxItem.BorderBrushProperty, (Brush)brushConverter.ConvertFrom(attendeListUIInfo.SelectedBorder), "OuterBorder"));
            listBoxItemControlTemplate.Triggers.Add(selectedTrigger);

            // The template is applied through the item container style, so every item the list
            // creates gets the same borders and triggers.
            newStyle.Setters.Add(new Setter(ListBoxItem.TemplateProperty, listBoxItemControlTemplate));
            AttendeeList.ItemContainerStyle = newStyle;

            // A null background and border let the panel behind the list show through, so only the
            // per-item borders are drawn.
            AttendeeList.Background = null;
            AttendeeList.BorderBrush = null;
            AttendeeList.Foreground = (Brush)new BrushConverter().ConvertFrom(attendeListUIInfo.TextColor);
        }

        void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Logs the old-to-new transition before and after the flip. Both lines print the same
            // pair of values, for example False -> True.
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        void scSelfTest(object sender, ExecutedRoutedEventArgs e)
        {
            // The self-tester comes from InitWindow and is shown modelessly, so the panel stays
            // usable while it is open.
            SelfTestWindow selfTestWindow = InitWindow.GetSelfTester();
            selfTestWindow.Show();
        }

        #endregion //Hocker

        /// <summary>
        /// On hide, the scene controller pauses and the share-icon blink stops. On show, the panel
        /// refreshes its state from the server and settings, resumes the scene and restarts the
        /// blink if needed.
        /// </summary>
        void AdminPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == false)
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.TakeRest();
                }

                // Passing null to BeginAnimation removes the running opacity animation, so the
                // icon returns to its base opacity.
                if (m_UndiscoverNewShareSessionCount != 0) imDocShare.BeginAnimation(OpacityProperty, null);
            }
            else
            {
                BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
                // CompareTo returns 0 when the two strings are equal, so a login code that is
                // still the default password is masked with asterisks instead of being shown.
                if (record.m_Password.CompareTo(InitWindow.sDefaultLoginPwd) == 0)
                {
                    lbLoginCode.Content = "* * * *";
                }
                else
                {
                    lbLoginCode.Content = record.m_Password;
                }

                // Records at version 1.0 or later get every player attribute with one
                // GetPlayerAttributes command. Older ones are asked for mute, volume and radio
                // band one at a time, and the ratio is initialized locally.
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

                // A MirrorMode of 1 means extend mode. The active mode's menu entry is drawn red
                // and the others black, and in extend mode neither mirror-display entry is marked.
                if (m_Setting.MirrorMode == 1)//extend mode
                {
                    MenuExtend.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    MenuMirror.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    MirrorMainDisplay.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    MirrorExtendDisplay.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                else//mirror mode
                {
                    MenuExtend.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    MenuMirror.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);

                    // MirrorDisplay 0 marks the main display. Any other value marks the extended
                    // display.
                    if (m_Setting.MirrorDisplay == 0)//main
                    {
                        MirrorMainDisplay.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        MirrorExtendDisplay.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                    else//extend
                    {
                        MirrorMainDisplay.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                        MirrorExtendDisplay.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    }
                }

                // Engage comes before ChangeScene, and the current server FeatureStatus is passed
                // in, so the re-shown panel matches whatever changed while it was hidden.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.Engage();
                    m_CurrentSceneController.ChangeScene(m_Server.FeatureStatus);
                }

                m_UndiscoverNewShareSessionCount = InitWindow.UncheckedDownloadSessionCount();
                if (m_UndiscoverNewShareSessionCount != 0)
                {
                    // Opacity goes from 1 to 0 in 0.5 s and back again with AutoReverse, repeating
                    // forever, so one full blink takes 1 s until the hide branch removes it.
                    DoubleAnimation Ani = new DoubleAnimation();

                    Ani.From = 1;
                    Ani.To = 0;

                    Ani.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    Ani.AutoReverse = true;
                    Ani.RepeatBehavior = RepeatBehavior.Forever;

                    imDocShare.BeginAnimation(OpacityProperty, Ani);
                }
            }
        }

        /// <summary>
        /// Sends GetRadioBand with an empty argument dictionary; the answer arrives in
        /// OnReturnGetRes. A non-zero result from IssueTo means the command was not sent, and that
        /// is only logged to the console.
        /// </summary>
        private void getRadioBand(int rBand)
        {
            string commandString = "GetRadioBand";
            Dictionary<string, object> argumentDict = new Dictionary<string, object>();

            int rc = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandString, argumentDict,
                                                new PBCReturnHandler(OnReturnGetRes));
            if (rc != 0)
            {
                Console.WriteLine("GetRadioBand failed!!!");
            }
        }

        /// <summary>
        /// Asks the playback controller for all player attributes in one command with no arguments;
        /// OnReturnGetPlayerAttributes receives the reply. A send failure is only logged, so the
        /// panel keeps its previous values.
        /// </summary>
        private void getPlayerAttributes()
        {
            string commandString = "GetPlayerAttributes";
            Dictionary<string, object> argumentDict = new Dictionary<string, object>();

            int rc = m_CommandAssistant.IssueTo(m_Server.PlaybackController, commandString, argumentDict,
                                                new PBCReturnHandler(OnReturnGetPlayerAttributes));
            if (rc != 0)
            {
                Console.WriteLine("GetPlayerAttributes failed!!!");
            }
        }
    }
}
