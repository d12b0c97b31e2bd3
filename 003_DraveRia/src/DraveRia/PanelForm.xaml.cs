/*
 * Code-behind for a WPF control-panel window. The constructor subscribes to events of the shared
 * default NSSServer and wires mouse handlers onto the image buttons, the volume slider and the
 * attendee list. It hooks AppSetting change events to handlers that recolor menu items, registers
 * keyboard shortcuts, and creates the three scene controllers, with the basic one current. It
 * finishes by calling RestoreSetting. The setting handlers all repaint menu items the same way:
 * the active option turns red and the others turn black.
 */
namespace DraveRia {
  using System;
  using System.Runtime.InteropServices;
  using System.Threading;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Automation;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Interop;
  using System.Windows.Threading;
  using System.Diagnostics;
  using MessageBox = System.Windows.MessageBox;

  public partial class PanelForm : System.Windows.Window {
    protected DispatcherTimer Timer;

    /// <summary>
    /// These values are dwFlags bits for the mouse_event import below and can be OR-ed together,
    /// for example LEFTDOWN | LEFTUP (0x0006) for a full click in one call.
    /// </summary>
    public const int MOUSEEVENTF_LEFTDOWN = 0x0002;   //Left mouse button down,
    public const int MOUSEEVENTF_LEFTUP = 0x0004;     //Left mouse button up,
    public const int MOUSEEVENTF_RIGHTDOWN = 0x0008;  //Right mouse button down,

    public const int MOUSEEVENTF_RIGHTUP = 0x0010;	  //Right mouse button up,

    public const int MOUSEEVENTF_WHEEL = 0x0800;      //wheel was moved,

    /// <summary>
    /// With MOUSEEVENTF_WHEEL, mouse_event's cButtons argument carries the wheel amount in
    /// multiples of this value: 120 is one notch forward and -120 one notch back.
    /// </summary>
    public const int WHEEL_DELTA = 120;               //wheel delta

    // keyboard hook declaration

    public const int WH_KEYBOARD_LL = 13;

    public bool PlayingNow;
    public bool isSetup;
    public ShowVideo m_pShowVideo;
    public bool isAccept;
    public int Volume_num;
    public bool isMute;
    public Form1 DesktopAreaSelectionForm;
    public bool m_bCaptureAreaCreated;
    public bool isAllowSetResolution;
    public bool isWebPageSetup;
    public bool isAllowAirView;
    public bool isAllowAutoLoginAdmin;
    public bool isDefaultWebPage;
    public bool isAllowZoomIn;
    public bool isAllowExtendMode;
    public bool isAllowMirrorExtend;
    public bool isAllowAutoSave;
    public bool isAllowStreamModeSwitch;
    public bool isAllowAutoAdj;
    public int ContrlPanel;
    public int m_iScreenWidth;
    public int m_iScreenHeight;
    public bool isAllowAspectRatio;
    public bool isUserStop;
    public bool isAllowRemoteCursor;
    public bool isAllowUSBBackChannel;
    public bool isAllowAutoScaleDown;
    public bool isAllowDrop;
    private string TransferredJoinerName;
    private string AdminName;
    public bool m_bIamPresenter;
    public bool m_bStopByAdmin;
    public bool m_bBCasExtransmit;
    public bool isAllowConfCtrl;
    public bool isAllowMulticast;
    public AdmAuthWinInSettings AuthWin;
    public string strAdmPwd;
    private AppSetting m_Setting;
    private bool m_bOverwrite;
    public bool isAllowMenuCheckUpdate;
    public bool loadedWindows;
    public PanelSceneController m_CurrentSceneController;
    public BasicSceneController m_BasicSceneController;
    public ConferenceAdmSceneController m_ConferenceAdmSceneController;
    public ConferenceJoinerSceneController m_ConferenceJoinerSceneController;
    private bool m_bSystemExiting;
    private AboutForm af;
    /// <summary>
    /// Taken from NSSServer.GetDefaultNSSServer in the constructor; the window's event
    /// subscriptions are made on this shared instance.
    /// </summary>
    public NSSModel.NSSServer m_Server;
    /// <summary>
    /// Set to null in the constructor, so code that reads it has to allow for no presenter being
    /// known.
    /// </summary>
    public NSSModel.NSSJoiner m_Presenter;
    public NSSModel.NSSScreenMirror m_ScreenMirror;
    /// <summary>
    /// Kept in a field so that the exact delegate added to FeatureStatusChanged can be referenced
    /// again, for example to unsubscribe MirrorStatusChanged.
    /// </summary>
    private NSSModel.FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;
    public System.Diagnostics.Process AnnotatorProcess;

    private bool m_bCalStat = false;
    private object cmdHandlePageUp = null;
    private object cmdHandlePageDown = null;
    private object cmdHandleAspectRatioCycle = null;
    private object cmdHandleSuspendFromRC = null;
    private object cmdHandleStopFromRC = null;
    /// <summary>
    /// A delegate handed to SetWindowsHookEx must stay reachable from a field for as long as the
    /// hook is installed. A delegate held only in a local can be garbage-collected while native
    /// code still calls it.
    /// </summary>
    private LowLevelKeyboardProcDelegate LowLevelKeyboardProcedure = null;

    /// <summary>
    /// Built once in the constructor around ConfCtrl_Click, so the same instance can be added to
    /// and removed from menu items by reference.
    /// </summary>
    private System.Windows.RoutedEventHandler m_EnableConfCtrlHandler;
    private string m_AirViewAddress;
    private HwndSource hwndSource;
    private HwndSourceHook hshHwndSourceHook;
    private int m_UndiscoverNewShareSessionCount;

    /// <summary>
    /// Constructed unsignaled. Each Set releases exactly one waiting thread and then resets
    /// automatically, so one Set cannot satisfy two waits.
    /// </summary>
    public AutoResetEvent m_cmdFinished = new AutoResetEvent(false);
    public bool isAllowAdvanceSetting = true;
    public bool isAllowWebConfig = true;
    public bool isBasicMode = true;
    public bool m_bClientStopped = true;
    public bool m_bHostStopped = true;
    private AutoResetEvent m_ReadyForSystemExit = new AutoResetEvent(false);
    /// <summary>
    /// Starts at the None state until the server reports a feature change.
    /// </summary>
    public NSSModel.FeatureState m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
    private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
    private NSSModel.PBCCommandAssistant m_CommandAssistant = new NSSModel.PBCCommandAssistant();
    /// <summary>
    /// Holds -1 until a presenter index is stored.
    /// </summary>
    public int nLastPresenterIdx = -1;

    /// <summary>
    /// cmdShow value for ShowWindowAsync that activates a window and shows it at its normal size
    /// and position.
    /// </summary>
    private const int SW_SHOWNORMAL = 1;

    // keyboard hook definitions

    [DllImport("user32.dll")]
    public static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

    /// <summary>
    /// With WH_KEYBOARD_LL, lpfn is called for keystrokes across the whole desktop. For low-level
    /// hooks threadId is 0 and hInstance is usually a module handle from GetModuleHandle. The
    /// returned handle is 0 on failure and is what UnhookWindowsHookEx and CallNextHookEx expect.
    /// </summary>
    [DllImport("user32.dll",CharSet=CharSet.Auto,CallingConvention=CallingConvention.StdCall)]
    public static extern int SetWindowsHookEx(int idHook,
      LowLevelKeyboardProcDelegate lpfn,
      IntPtr hInstance,
      int threadId);

    [DllImport("user32.dll",CharSet=CharSet.Auto,CallingConvention=CallingConvention.StdCall)]
    public static extern bool UnhookWindowsHookEx(int idHook);

    /// <summary>
    /// A hook procedure calls this to pass the keystroke to the next hook in the chain. The
    /// KBDLLHOOKSTRUCT is passed by ref because the native API receives a pointer to it.
    /// </summary>
    [DllImport("user32.dll",CharSet=CharSet.Auto,CallingConvention=CallingConvention.StdCall)]
    public static extern int CallNextHookEx(int idHook,int nCode,
      IntPtr wParam,ref KBDLLHOOKSTRUCT lParam);

    /// <summary>
    /// SetLastError=true lets Marshal.GetLastWin32Error report why a null handle came back.
    /// </summary>
    [DllImport("kernel32",CharSet=CharSet.Auto,SetLastError=true)]
    static extern IntPtr GetModuleHandle(string lpModuleName);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// ShowWindowAsync posts the show request to the window's thread and returns without waiting,
    /// unlike ShowWindow.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("User32.dll")]
    private static extern bool ShowWindowAsync(System.IntPtr hWnd, int cmdShow);

    /// <summary>
    /// The parameter has the same name as the field, so inside this constructor m_ScreenMirror
    /// means the argument; the assignment further down uses this. to store it. InitializeComponent
    /// must run first because it creates the named elements (brBase, imPlay, AttendeeList, the menu
    /// items) that the rest of the constructor uses.
    /// </summary>
    public PanelForm(NSSModel.NSSScreenMirror m_ScreenMirror) {
      this.InitializeComponent();

      // A style found under this key replaces the window's Style, so the shared font settings
      // apply to the panel.
      object newStyle = this.FindResource("GlobalFontStyle");
      if(newStyle != null) {
        this.Style = (Style)newStyle;
      }

      // Insert code required on object creation below this point.

      m_Server = NSSModel.NSSServer.GetDefaultNSSServer();
      // Each server event is bound to a handler method of this window. Because the server is the
      // shared default instance, these events reach this window wherever the server raises them.
      m_Server.ConnectStatusChanged += new NSSModel.NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
      m_Server.ControlModeChanged += new NSSModel.NSSServer.ControlModeChangedEventHandler(ControlModeChanged);

      m_FeatureStatusChangedHandler = new NSSModel.FeatureStatusChangedEventHandler(MirrorStatusChanged);
      m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;

      m_Server.FeatureIncoming += new NSSModel.FeatureIncomingEventHandler(OnNSSServerFeatureIncoming);
      m_Server.JoinerFeatureIncoming += new NSSModel.FeatureIncomingEventHandler(OnJoinerFeatureIncoming);
      m_Server.StartFeatureRequest += new NSSModel.NSSServer.StartFeatureRequestEventHandler(OnStartFeatureRequest);
      m_Presenter = null;
      m_Server.JoinersChanged += new NSSModel.NSSServer.JoinersChangedEventHandler(OnJoinersChanged);
      m_Server.DocumentShareEvent += new NSSModel.NSSServer.DocumentShareEventHandler(OnDocumentShareEvent);
      m_Setting = AppSetting.GetDefaultSetting();
      // Mouse button Events
      brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
      // Each image button follows the same pattern: MouseEnter and MouseLeave for hover, and
      // MouseLeftButtonDown for its action. imPlay and imSetup also take a right-click handler.
      brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

      imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
      imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
      imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);
      imPlay.MouseRightButtonDown += new MouseButtonEventHandler(imPlay_MouseRightButtonDown);

      imStop.MouseEnter += new MouseEventHandler(imStop_MouseEnter);
      imStop.MouseLeave += new MouseEventHandler(imStop_MouseLeave);
      imStop.MouseLeftButtonDown += new MouseButtonEventHandler(imStop_MouseLeftButtonDown);

      imAnnotator.MouseEnter += new MouseEventHandler(imAnnotator_MouseEnter);
      imAnnotator.MouseLeave += new MouseEventHandler(imAnnotator_MouseLeave);
      imAnnotator.MouseLeftButtonDown += new MouseButtonEventHandler(imAnnotator_MouseLeftButtonDown);

      imConference.MouseEnter += new MouseEventHandler(imConference_MouseEnter);
      imConference.MouseLeave += new MouseEventHandler(imConference_MouseLeave);
      imConference.MouseLeftButtonDown += new MouseButtonEventHandler(imConference_MouseLeftButtonDown);

      imDocShare.MouseEnter += new MouseEventHandler(imDocShare_MouseEnter);
      imDocShare.MouseLeave += new MouseEventHandler(imDocShare_MouseLeave);
      imDocShare.MouseLeftButtonDown += new MouseButtonEventHandler(imDocShare_MouseLeftButtonDown);

      imAirView.MouseEnter += new MouseEventHandler(imAirView_MouseEnter);
      imAirView.MouseLeave += new MouseEventHandler(imAirView_MouseLeave);
      imAirView.MouseLeftButtonDown += new MouseButtonEventHandler(imAirView_MouseLeftButtonDown);

      imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
      imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
      imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);
      imSetup.MouseRightButtonDown += new MouseButtonEventHandler(imSetup_MouseRightButtonDown);

      imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
      imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
      imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

      imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
      imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
      imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

      imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
      imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
      imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);

      // Window-level events: position changes and closing here, visibility and minimize/maximize
      // state changes further down.
      this.LocationChanged += new EventHandler(PanelForm_LocationChanged);

      this.Closed += new EventHandler(PanelForm_Closed);


      imVideoMode.MouseEnter += new MouseEventHandler(imVideoMode_MouseEnter);
      imVideoMode.MouseLeave += new MouseEventHandler(imVideoMode_MouseLeave);
      imVideoMode.MouseLeftButtonDown += new MouseButtonEventHandler(imVideoMode_MouseLeftButtonDown);

      imPresentationMode.MouseEnter += new MouseEventHandler(imPresentationMode_MouseEnter);
      imPresentationMode.MouseLeave += new MouseEventHandler(imPresentationMode_MouseLeave);
      imPresentationMode.MouseLeftButtonDown += new MouseButtonEventHandler(imPresentationMode_MouseLeftButtonDown);

      imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
      imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
      imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);

      imVolumeUp.MouseEnter += new MouseEventHandler(imVolumeUp_MouseEnter);
      imVolumeUp.MouseLeave += new MouseEventHandler(imVolumeUp_MouseLeave);
      imVolumeUp.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeUp_MouseLeftButtonDown);

      imVolumeDown.MouseEnter += new MouseEventHandler(imVolumeDown_MouseEnter);
      imVolumeDown.MouseLeave += new MouseEventHandler(imVolumeDown_MouseLeave);
      imVolumeDown.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeDown_MouseLeftButtonDown);

      this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(PanelForm_IsVisibleChanged);
      this.StateChanged += new EventHandler(PanelForm_StateChanged);

      // The preview (tunneling) event is used because the Slider's thumb handles the bubbling
      // left-button-up itself, so an ordinary MouseLeftButtonUp handler would miss the release at
      // the end of a drag.
      VolumeSlider.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(VolumeSlider_MouseUp);

      imDrop.MouseLeftButtonDown += new MouseButtonEventHandler(imDrop_MouseLeftButtonDown);


      AttendeeList.SelectionChanged += new SelectionChangedEventHandler(AttendeeList_SelectionChanged);

      // Conf Control Menu Item Events

      m_EnableConfCtrlHandler = new System.Windows.RoutedEventHandler(ConfCtrl_Click);






      // Bind these menu to setting object event
      m_Setting.MirrorModeChanged += new AppSetting.MirrorModeChangedEventHandler(m_Setting_MirrorModeChanged);
      m_Setting.MirrorDisplayChanged += new AppSetting.MirrorDisplayChangedEventHandler(m_Setting_MirrorDisplayChanged);
      m_Setting.StreamingModeChanged += new AppSetting.StreamingModeChangedEventHandler(m_Setting_StreamingModeChanged);
      m_Setting.ResolutionIndexChanged += new AppSetting.ResolutionIndexChangedEventHandler(m_Setting_ResolutionIndexChanged);
      // The int values this event delivers are matched against AppSetting.DisplayRatio casts in
      // m_Setting_AspectRatioChanged.
      m_Setting.AspectRatioChanged += new AppSetting.AspectRatioChangedEventHandler(m_Setting_AspectRatioChanged);
      m_Setting.AutoRatioChanged += new AppSetting.AutoRatioChangedEventHandler(m_Setting_AutoRatioChanged);
      m_Setting.AutoAdjChanged += new AppSetting.AutoAdjChangedEventHandler(m_Setting_AutoAdjChanged);
      m_Setting.AutoSaveChanged += new AppSetting.AutoSaveChangedEventHandler(m_Setting_AutoSaveChanged);
      // All server, control and setting handlers are attached before this sequence of setup calls,
      // so change events raised during these calls already reach the recoloring handlers.
      FunctionSwitch();

      ChangeLocation();

      MenuConfPanelSwitch();

      CheckMonitors();

      ResetLanguage();

      ChangeFontSize();


      LoadImage();
      // Keyboard Commands
      scShowFPSCommand.InputGestures.Add(new KeyGesture(Key.F,ModifierKeys.Control));
      CommandBindings.Add(new CommandBinding(scShowFPSCommand,new ExecutedRoutedEventHandler(scShowFPS)));

      scShowInternalVerCommand.InputGestures.Add(new KeyGesture(Key.V,ModifierKeys.Control));
      CommandBindings.Add(new CommandBinding(scShowInternalVerCommand,new ExecutedRoutedEventHandler(scShowVersion)));

      // Escape with no modifier is routed to scEscZoomIn.
      scEscZoomInCommand.InputGestures.Add(new KeyGesture(Key.Escape));
      CommandBindings.Add(new CommandBinding(scEscZoomInCommand,new ExecutedRoutedEventHandler(scEscZoomIn)));

      // Ctrl+M is routed to scChangeMode.
      scChangeModeCommand.InputGestures.Add(new KeyGesture(Key.M,ModifierKeys.Control));
      CommandBindings.Add(new CommandBinding(scChangeModeCommand,new ExecutedRoutedEventHandler(scChangeMode)));

      KeyHook(true);


      // Each controller receives this window. m_CurrentSceneController starts as the basic
      // controller, and changing scene means pointing this field at another of the three.
      m_BasicSceneController = new BasicSceneController(this);
      m_ConferenceAdmSceneController = new ConferenceAdmSceneController(this);
      m_ConferenceJoinerSceneController = new ConferenceJoinerSceneController(this);
      m_CurrentSceneController = m_BasicSceneController;

      // The this. prefix is required because the constructor parameter shadows the field; without
      // it the parameter would be assigned to itself and the field would stay null.
      this.m_ScreenMirror = m_ScreenMirror;

      #region debug & self-test command binding
      // Ctrl+Alt+D toggles debug mode; Ctrl+T (next binding) opens the self-test window.
      scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D,ModifierKeys.Alt | ModifierKeys.Control));
      CommandBindings.Add(new CommandBinding(scDebugModeCommand,new ExecutedRoutedEventHandler(scDebugMode)));
      scSelfTestCommand.InputGestures.Add(new KeyGesture(Key.T,ModifierKeys.Control));
      CommandBindings.Add(new CommandBinding(scSelfTestCommand,new ExecutedRoutedEventHandler(scSelfTest)));
      #endregion

      // Runs last, after the scene controllers and m_ScreenMirror are set and all setting events
      // are bound.
      RestoreSetting();
    }

    /// <summary>
    /// Flips m_Setting.m_bDebug and logs the transition twice, once before and once after the flip.
    /// The second message negates the new value to recover the old one, so both lines print the
    /// same pair; starting from false, each prints "DebugMode: False -&gt; True".
    /// </summary>
    private void scDebugMode(object sender,ExecutedRoutedEventArgs e) {
      NSSModel.PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}",m_Setting.m_bDebug,!m_Setting.m_bDebug);
      m_Setting.m_bDebug = !m_Setting.m_bDebug;
      NSSModel.PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}",!m_Setting.m_bDebug,m_Setting.m_bDebug);
    }

    private void scSelfTest(object sender,ExecutedRoutedEventArgs e) {
      // Show opens the self-test window without blocking, so this handler returns at once and the
      // panel stays usable.
      SelfTestWindow win = InitWindow.GetSelfTester();
      win.Show();
    }

    /// <summary>
    /// Only newValue decides the colors; oldValue is ignored, so repeating the same value repaints
    /// the same state. When it is true, AutoSaveOn and the menu item turn red, AutoSaveOff turns
    /// black, and the header reads "Auto Save ON". When it is false the colors swap and the header
    /// reads "Auto Save OFF". Each call assigns new SolidColorBrush instances.
    /// </summary>
    private void m_Setting_AutoSaveChanged(object Sender,bool oldValue,bool newValue) {
      if(newValue) {
        AutoSaveOn.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        AutoSaveOff.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        MenuAutoSave.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        MenuAutoSave.Header = "Auto Save ON";
      }
      else {
        AutoSaveOn.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        AutoSaveOff.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        MenuAutoSave.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        MenuAutoSave.Header = "Auto Save OFF";
      }
    }

    /// <summary>
    /// Same scheme as the auto-save handler, applied to the AutoAdjResOn/AutoAdjResOff items and
    /// the MenuAutoAdj header.
    /// </summary>
    private void m_Setting_AutoAdjChanged(object Sender,bool oldValue,bool newValue) {
      if(newValue) {
        AutoAdjResOn.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        AutoAdjResOff.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        MenuAutoAdj.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        MenuAutoAdj.Header = "Auto Adj. Res. ON";
      }
      else {
        AutoAdjResOn.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        AutoAdjResOff.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        MenuAutoAdj.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        MenuAutoAdj.Header = "Auto Adj. Res. OFF";
      }
    }

    /// <summary>
    /// Only one item reflects this setting: AutoRatio is red when it is on and black when it is
    /// off.
    /// </summary>
    private void m_Setting_AutoRatioChanged(object Sender,bool oldValue,bool newValue) {
      if(newValue) {
        AutoRatio.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
      }
      else {
        AutoRatio.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
      }
    }

    /// <summary>
    /// Every ratio item is first reset to black, then the item matching newValue turns red, so at
    /// most one is highlighted. For example, newValue equal to (int)DisplayRatio._16to10 leaves
    /// only Menu16_10 red. A value matching none of the four cases leaves all four black.
    /// </summary>
    private void m_Setting_AspectRatioChanged(object Sender,int oldValue,int newValue) {

      Menu4_3_Pan.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
      Menu4_3_Letter.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
      Menu16_10.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
      Menu16_9.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

      switch(newValue) {
        case (int)AppSetting.DisplayRatio._4to3_Pan:
          Menu4_3_Pan.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
          break;
        case (int)AppSetting.DisplayRatio._4to3_Letter:
          Menu4_3_Letter.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
          break;
        case (int)AppSetting.DisplayRatio._16to10:
          Menu16_10.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
          break;
        case (int)AppSetting.DisplayRatio._16to9:
          Menu16_9.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
          break;
      }
    }
  }
}
