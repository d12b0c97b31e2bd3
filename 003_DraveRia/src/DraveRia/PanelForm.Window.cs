/*
 * Builds the main panel window's control tree in code and centres and shows the window. It also
 * decides at launch whether to start playback automatically, and reacts to Win32 messages through
 * an HwndSource hook. Window_Loaded registers WndProc, which kills the process on one message and
 * forces termination when the volume holding the dongle drive is removed during a sharing mode.
 * FireClient moves a role-based trigger onto the UI thread. There it either switches the presenter
 * on the active admin control panel through StopPresenters and PlayPresenter, or toggles play and
 * stop on this panel. GetJoinerIndex maps a role to a row of the admin panel's attendee list by
 * name, and OnDocumentShareEvent counts unseen share sessions to start and stop a blinking
 * document-share icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using TalviVel;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Security.Cryptography;
using NSSModel;



namespace DraveRia
{
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Sequential layout keeps the five 32-bit fields in declaration order when marshalled, so
        /// they must stay in the order vkCode, scanCode, flags, time, dwExtraInfo to line up with
        /// the low-level keyboard hook data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public Int32 vkCode;
            public Int32 scanCode;
            public Int32 flags;
            public Int32 time;
            public Int32 dwExtraInfo;
        };

        /// <summary>
        /// Callback shape for a low-level keyboard hook; the event data arrives by reference as a
        /// KBDLLHOOKSTRUCT rather than as a raw pointer.
        /// </summary>
        public delegate Int32 LowLevelKeyboardProcDelegate(Int32 nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

        public static Int32 hHook = 0;

        /// <summary>
        /// Static, so one instance of each command is shared by every PanelForm.
        /// </summary>
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        public static RoutedCommand scShowFPSCommand = new RoutedCommand();
        public static RoutedCommand scShowInternalVerCommand = new RoutedCommand();

        private static String VSCONFIG_DEFAULT = "Default";
        private static String PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        private static String PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        private static String DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";

        public static RoutedCommand scEscZoomInCommand = new RoutedCommand();
        public static RoutedCommand scChangeModeCommand = new RoutedCommand();
        public static RoutedCommand scSelfTestCommand = new RoutedCommand();

        private static bool bWinkeyDown = false;
        private static bool bPKeyDown = false;

        /// <summary>
        /// These fields are assigned in InitializeComponent and stay null until it has run, so no
        /// handler may touch them earlier.
        /// </summary>
        internal System.Windows.Controls.Border brBase;
        internal System.Windows.Controls.Grid grBase;
        internal System.Windows.Controls.Image imBackground;
        internal System.Windows.Controls.Border brStarus;
        internal System.Windows.Controls.Image imWantedFeature;
        internal System.Windows.Controls.Label lbServerName;
        internal System.Windows.Controls.Label lbAddress;
        internal System.Windows.Controls.Label lbTimeNow;
        internal System.Windows.Controls.Label lbStatus;
        internal System.Windows.Controls.Label lbServerStatus;
        internal System.Windows.Controls.Image imSetup;
        internal System.Windows.Controls.ContextMenu LeftClickMenu;
        internal System.Windows.Controls.MenuItem MenuCurrentMode;
        internal System.Windows.Controls.MenuItem MenuPC2TVMode;
        internal System.Windows.Controls.MenuItem MenuMirror;
        internal System.Windows.Controls.MenuItem MirrorMainDisplay;
        internal System.Windows.Controls.MenuItem MirrorExtendDisplay;
        internal System.Windows.Controls.MenuItem MenuExtend;
        internal System.Windows.Controls.MenuItem MenuStreamMode;
        internal System.Windows.Controls.MenuItem MenuPresentationMode;
        internal System.Windows.Controls.MenuItem MenuVideoMode;
        internal System.Windows.Controls.MenuItem MenuZoomIn;
        internal System.Windows.Controls.MenuItem MirrorSpecificArea;
        internal System.Windows.Controls.MenuItem BackToMirror;
        internal System.Windows.Controls.MenuItem MenuHDMIResolution;
        internal System.Windows.Controls.MenuItem r_NTSC;
        internal System.Windows.Controls.MenuItem r_PAL;
        internal System.Windows.Controls.MenuItem r_480P;
        internal System.Windows.Controls.MenuItem r_576P;
        internal System.Windows.Controls.MenuItem r_720P_50;
        internal System.Windows.Controls.MenuItem r_720P_60;
        internal System.Windows.Controls.MenuItem r_1080i_50;
        internal System.Windows.Controls.MenuItem r_1080i_60;
        internal System.Windows.Controls.MenuItem r_1080P_50;
        internal System.Windows.Controls.MenuItem r_1080P_60;
        internal System.Windows.Controls.MenuItem MenuVGAResolution;
        internal System.Windows.Controls.MenuItem r_800X600;
        internal System.Windows.Controls.MenuItem r_1024X768;
        internal System.Windows.Controls.MenuItem r_1280X800;
        internal System.Windows.Controls.MenuItem r_1280X1024;
        internal System.Windows.Controls.MenuItem r_1366X768;
        internal System.Windows.Controls.MenuItem MenuAspectRatio;
        internal System.Windows.Controls.MenuItem AutoRatio;
        internal System.Windows.Controls.MenuItem Menu4_3_Pan;
        internal System.Windows.Controls.MenuItem Menu4_3_Letter;
        internal System.Windows.Controls.MenuItem Menu16_10;
        internal System.Windows.Controls.MenuItem Menu16_9;
        internal System.Windows.Controls.MenuItem MenuAutoAdj;
        internal System.Windows.Controls.MenuItem AutoAdjResOn;
        internal System.Windows.Controls.MenuItem AutoAdjResOff;
        internal System.Windows.Controls.MenuItem MenuAutoSave;
        internal System.Windows.Controls.MenuItem AutoSaveOn;
        internal System.Windows.Controls.MenuItem AutoSaveOff;
        internal System.Windows.Controls.MenuItem MenuConfCtrl;
        internal System.Windows.Controls.MenuItem MenuConfCtrl_BasicPanel;
        internal System.Windows.Controls.MenuItem MenuConfCtrl_AdminPanel;
        internal System.Windows.Controls.MenuItem MenuDisableConfCtrl;
        internal System.Windows.Controls.MenuItem MenuAdmPwdManagement;
        internal System.Windows.Controls.MenuItem MenuChangeAdmPwd;
        internal System.Windows.Controls.MenuItem MenuResetAdmPwd;
        internal System.Windows.Controls.MenuItem MenuAdvOptions;
        internal System.Windows.Controls.MenuItem MenuWebPage;
        internal System.Windows.Controls.MenuItem MenuInfo;
        internal System.Windows.Controls.MenuItem MenuCheckUpdate;
        internal System.Windows.Controls.MenuItem MenuAirView;
        internal System.Windows.Controls.MenuItem MenuExit;
        internal System.Windows.Controls.Image imMin;
        internal System.Windows.Controls.Image imStop;
        internal System.Windows.Controls.Image imPlay;
        internal System.Windows.Controls.Image imVideoMode;
        internal System.Windows.Controls.Image imPresentationMode;
        internal System.Windows.Controls.Image imLogo;
        internal System.Windows.Controls.Image imConnectStatus;
        internal System.Windows.Controls.Image imAbout;
        internal System.Windows.Controls.Image imMute;
        internal System.Windows.Controls.Image imVolumeUp;
        internal System.Windows.Controls.Image imVolumeDown;
        internal System.Windows.Controls.Label lbLoginCode;
        internal System.Windows.Controls.Label LoginCode;
        internal System.Windows.Controls.Image imClose;
        internal System.Windows.Controls.Slider VolumeSlider;
        internal System.Windows.Controls.Image imDrop;
        internal System.Windows.Controls.ListBox AttendeeList;
        internal System.Windows.Controls.Label lbPresenter;
        internal System.Windows.Controls.Label lbPresenterName;
        internal System.Windows.Controls.CheckBox cbBroadcast;
        internal System.Windows.Controls.Image imAnnotator;
        internal System.Windows.Controls.Image imConference;
        internal System.Windows.Controls.Image imDocShare;
        internal System.Windows.Controls.Image imAirView;

        /// <summary>
        /// Builds the visual tree by hand: brBase becomes the window content and hosts grBase, and
        /// each AddToBase call stacks one control in the grid. The Loaded handler is attached first
        /// so the hook is registered once the window has a handle. Menu items created with a null
        /// handler only act as headers that open their nested items. The cbBroadcast Checked and
        /// Unchecked handlers are attached right after creation.
        /// </summary>
        public void InitializeComponent()
        {
            this.Loaded += new RoutedEventHandler(Window_Loaded);

            brBase = new System.Windows.Controls.Border();
            grBase = new System.Windows.Controls.Grid();
            brBase.Child = grBase;
            this.Content = brBase;

            imBackground = AddToBase(new System.Windows.Controls.Image());
            brStarus = AddToBase(new System.Windows.Controls.Border());
            imWantedFeature = AddToBase(new System.Windows.Controls.Image());
            lbServerName = AddToBase(new System.Windows.Controls.Label());
            lbAddress = AddToBase(new System.Windows.Controls.Label());
            lbTimeNow = AddToBase(new System.Windows.Controls.Label());
            lbStatus = AddToBase(new System.Windows.Controls.Label());
            lbServerStatus = AddToBase(new System.Windows.Controls.Label());
            imSetup = AddToBase(new System.Windows.Controls.Image());

            LeftClickMenu = new System.Windows.Controls.ContextMenu();
            imSetup.ContextMenu = LeftClickMenu;

            MenuCurrentMode = AddMenuItem(LeftClickMenu, null);
            MenuPC2TVMode = AddMenuItem(LeftClickMenu, null);
            MenuMirror = AddMenuItem(MenuPC2TVMode, null);
            MirrorMainDisplay = AddMenuItem(MenuMirror, MirrorMainDisplay_MouseLeftButtonDown);
            MirrorExtendDisplay = AddMenuItem(MenuMirror, MirrorExtendDisplay_MouseLeftButtonDown);
            MenuExtend = AddMenuItem(MenuPC2TVMode, MenuExtend_MouseLeftButtonDown);
            MenuStreamMode = AddMenuItem(LeftClickMenu, null);
            MenuPresentationMode = AddMenuItem(MenuStreamMode, MenuPresentationMode_MouseLeftButtonDown);
            MenuVideoMode = AddMenuItem(MenuStreamMode, MenuVideoMode_MouseLeftButtonDown);
            MenuZoomIn = AddMenuItem(LeftClickMenu, null);
            MirrorSpecificArea = AddMenuItem(MenuZoomIn, MirrorSpecificArea_MouseLeftButtonDown);
            BackToMirror = AddMenuItem(MenuZoomIn, BackToMirror_MouseLeftButtonDown);
            MenuHDMIResolution = AddMenuItem(LeftClickMenu, null);
            r_NTSC = AddMenuItem(MenuHDMIResolution, r_NTSC_MouseLeftButtonDown);
            r_PAL = AddMenuItem(MenuHDMIResolution, r_PAL_MouseLeftButtonDown);
            r_480P = AddMenuItem(MenuHDMIResolution, r_480P_MouseLeftButtonDown);
            r_576P = AddMenuItem(MenuHDMIResolution, r_576P_MouseLeftButtonDown);
            r_720P_50 = AddMenuItem(MenuHDMIResolution, r_720P_50_MouseLeftButtonDown);
            r_720P_60 = AddMenuItem(MenuHDMIResolution, r_720P_60_MouseLeftButtonDown);
            r_1080i_50 = AddMenuItem(MenuHDMIResolution, r_1080i_50_MouseLeftButtonDown);
            r_1080i_60 = AddMenuItem(MenuHDMIResolution, r_1080i_60_MouseLeftButtonDown);
            r_1080P_50 = AddMenuItem(MenuHDMIResolution, r_1080P_50_MouseLeftButtonDown);
            r_1080P_60 = AddMenuItem(MenuHDMIResolution, r_1080P_60_MouseLeftButtonDown);
            MenuVGAResolution = AddMenuItem(LeftClickMenu, null);
            r_800X600 = AddMenuItem(MenuVGAResolution, r_800X600_MouseLeftButtonDown);
            r_1024X768 = AddMenuItem(MenuVGAResolution, r_1024X768_MouseLeftButtonDown);
            r_1280X800 = AddMenuItem(MenuVGAResolution, r_1280X800_MouseLeftButtonDown);
            r_1280X1024 = AddMenuItem(MenuVGAResolution, r_1280X1024_MouseLeftButtonDown);
            r_1366X768 = AddMenuItem(MenuVGAResolution, r_1366X768_MouseLeftButtonDown);
            MenuAspectRatio = AddMenuItem(LeftClickMenu, null);
            AutoRatio = AddMenuItem(MenuAspectRatio, AutoRatio_Click);
            Menu4_3_Pan = AddMenuItem(MenuAspectRatio, Menu4_3_Pan_Click);
            Menu4_3_Letter = AddMenuItem(MenuAspectRatio, Menu4_3_Letter_Click);
            Menu16_10 = AddMenuItem(MenuAspectRatio, Menu16_10_Click);
            Menu16_9 = AddMenuItem(MenuAspectRatio, Menu16_9_Click);
            MenuAutoAdj = AddMenuItem(LeftClickMenu, null);
            AutoAdjResOn = AddMenuItem(MenuAutoAdj, AutoAdjResOn_Click);
            AutoAdjResOff = AddMenuItem(MenuAutoAdj, AutoAdjResOff_Click);
            MenuAutoSave = AddMenuItem(LeftClickMenu, null);
            AutoSaveOn = AddMenuItem(MenuAutoSave, AutoSaveOn_Click);
            AutoSaveOff = AddMenuItem(MenuAutoSave, AutoSaveOff_Click);
            MenuConfCtrl = AddMenuItem(LeftClickMenu, null);
            MenuConfCtrl_BasicPanel = AddMenuItem(MenuConfCtrl, null);
            MenuConfCtrl_AdminPanel = AddMenuItem(MenuConfCtrl, null);
            MenuDisableConfCtrl = AddMenuItem(MenuConfCtrl, ConfCtrl_Click);
            MenuAdmPwdManagement = AddMenuItem(LeftClickMenu, null);
            MenuChangeAdmPwd = AddMenuItem(MenuAdmPwdManagement, ChangePwd_Click);
            MenuResetAdmPwd = AddMenuItem(MenuAdmPwdManagement, ResetPwd_Click);
            MenuAdvOptions = AddMenuItem(LeftClickMenu, MenuAdvOptions_Click);
            MenuWebPage = AddMenuItem(LeftClickMenu, webRemote_MouseLeftButtonDown);
            MenuInfo = AddMenuItem(LeftClickMenu, MenuInformation_MouseLeftButtonDown);
            MenuCheckUpdate = AddMenuItem(LeftClickMenu, MenuUpdate_MouseLeftButtonDown);
            MenuAirView = AddMenuItem(LeftClickMenu, AirView_MouseLeftButtonDown);
            MenuExit = AddMenuItem(LeftClickMenu, MenuExit_MouseLeftButtonDown);

            imMin = AddToBase(new System.Windows.Controls.Image());
            imStop = AddToBase(new System.Windows.Controls.Image());
            imPlay = AddToBase(new System.Windows.Controls.Image());
            imVideoMode = AddToBase(new System.Windows.Controls.Image());
            imPresentationMode = AddToBase(new System.Windows.Controls.Image());
            imLogo = AddToBase(new System.Windows.Controls.Image());
            imConnectStatus = AddToBase(new System.Windows.Controls.Image());
            imAbout = AddToBase(new System.Windows.Controls.Image());
            imMute = AddToBase(new System.Windows.Controls.Image());
            imVolumeUp = AddToBase(new System.Windows.Controls.Image());
            imVolumeDown = AddToBase(new System.Windows.Controls.Image());
            lbLoginCode = AddToBase(new System.Windows.Controls.Label());
            LoginCode = AddToBase(new System.Windows.Controls.Label());
            imClose = AddToBase(new System.Windows.Controls.Image());
            VolumeSlider = AddToBase(new System.Windows.Controls.Slider());
            imDrop = AddToBase(new System.Windows.Controls.Image());
            AttendeeList = AddToBase(new System.Windows.Controls.ListBox());
            lbPresenter = AddToBase(new System.Windows.Controls.Label());
            lbPresenterName = AddToBase(new System.Windows.Controls.Label());
            cbBroadcast = AddToBase(new System.Windows.Controls.CheckBox());
            cbBroadcast.Checked += new RoutedEventHandler(cbBroadcast_Checked);
            cbBroadcast.Unchecked += new RoutedEventHandler(cbBroadcast_Unchecked);
            imAnnotator = AddToBase(new System.Windows.Controls.Image());
            imConference = AddToBase(new System.Windows.Controls.Image());
            imDocShare = AddToBase(new System.Windows.Controls.Image());
            imAirView = AddToBase(new System.Windows.Controls.Image());
        }

        /// <summary>
        /// Children are added in call order, so a later element is drawn above an earlier one in
        /// the same grid cell. Reordering the calls in InitializeComponent changes which control is
        /// on top. Every child but the first (the background) stands at the top-left corner, so the
        /// Margin (Left, Top) ChangeLocation gives it places it there; the labels take no mouse input.
        /// </summary>
        private T AddToBase<T>(T element) where T : UIElement
        {
            // Elements that are not FrameworkElements have no alignment to set; the Count check
            // exempts the first child (imBackground), which keeps its default stretch alignment
            // and so fills the grid.
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && grBase.Children.Count > 0)
            {
                fe.HorizontalAlignment = HorizontalAlignment.Left;
                fe.VerticalAlignment = VerticalAlignment.Top;
            }
            // Labels are made transparent to the mouse so clicks fall through to whatever lies
            // beneath them; every other element is explicitly made hit-testable.
            element.IsHitTestVisible = !(element is System.Windows.Controls.Label);
            // Returning the same element lets the caller create, add and assign a control in a
            // single expression.
            grBase.Children.Add(element);
            return element;
        }

        /// <summary>
        /// MenuItem is itself an ItemsControl, so passing a MenuItem as parent nests the new item
        /// as a submenu entry; passing the ContextMenu adds a top-level entry. A null click leaves
        /// the item without a handler from here.
        /// </summary>
        private static System.Windows.Controls.MenuItem AddMenuItem(System.Windows.Controls.ItemsControl parent, RoutedEventHandler click)
        {
            System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem();
            if (click != null)
            {
                item.Click += click;
            }
            parent.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Hides the startup window and forces a redraw before the panel appears, so the two
        /// windows are not seen together.
        /// </summary>
        public void ShowUp()
        {
            if (InitWindow.StartupWindow != null)
            {
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;
                Utility.RedrawUi();
            }
            this.ShowInTaskbar = true;
            // Restores the window if it was minimized, so it can be shown and centred.
            this.WindowState = WindowState.Normal;
            Rect area = SystemParameters.WorkArea;
            // Centres on the work area, which excludes the taskbar; e.g. work area right 1920,
            // ActualWidth 400 gives Left = 960 - 200 = 760.
            this.Left = area.Right / 2 - this.ActualWidth / 2;
            this.Top = area.Bottom / 2 - this.ActualHeight / 2;

            Show();
        }

        /// <summary>
        /// Has three outcomes. If auto-play is off, the panel is simply shown. If it is on and an
        /// admin exists, a warning is shown first and then the panel. Otherwise playback starts at
        /// once and the panel itself is not shown.
        /// </summary>
        public void AutoPlay()
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");

            if (m_Setting.m_psSetting.bAutoPlay == true)
            {
                Utility.CloseWarningMessageBox();
                
                if (m_Server.isAdminExist == true)
                {
                    // Without Functions.ini this branch returns before ShowUp, so neither the
                    // warning nor the panel appears.
                    if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
                    {
                        return;
                    }

                    // Each ini value is a key passed to GetLanuageString, with the last argument
                    // as fallback text. The reader is disposed before the message box so the file
                    // is released while the box blocks.
                    TalviVel.GetIniFile object_function = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                    String str_warning = GuiService.GetDefaultGuiService().GetLanuageString(object_function.GetStrValue("PanelForm", "WARNING", "WARNING"),
                        "PanelForm", "Warning");
                    String autoplay_warning = GuiService.GetDefaultGuiService().GetLanuageString(object_function.GetStrValue("PanelForm", "MESSAGEBOX_AUTOPLAY_WARNING", "AUTOPLAY_WARNING"),
                    "PanelForm", "Moderator Mode Active!");
                    object_function.Dispose();
                    // MessageBox.Show blocks until dismissed, so the panel appears only after the
                    // user acknowledges the warning.
                    MessageBox.Show(autoplay_warning, str_warning, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.Yes);

                    ShowUp();

                    return;
                }
                else
                {
                    // m_bOverwrite is cleared before ExecutePlay runs.
                    m_bOverwrite = false;
                    Rect area = SystemParameters.WorkArea;
                    // Positions InitWindow.MainPanel, not necessarily this window, and sizes by
                    // the background image instead of the window.
                    InitWindow.MainPanel.Left = area.Right / 2 - imBackground.ActualWidth / 2;
                    InitWindow.MainPanel.Top = area.Bottom / 2 - imBackground.ActualHeight / 2;

                    ExecutePlay();

                    // Calls the mouse-leave handler with null sender and args as if the pointer
                    // had left the play image, so that handler must tolerate nulls.
                    imPlay_MouseLeave(null, null);

                    // In the auto-play path the startup window is hidden only after playback
                    // starts, and ShowUp is never called.
                    if (InitWindow.StartupWindow != null)
                    {
                        InitWindow.StartupWindow.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                ShowUp();
            }
        }

        /// <summary>
        /// The native handle exists only once the window is loaded, which is why the hook is added
        /// here. The delegate is kept in a field so it stays referenced while the hook is
        /// registered.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            hwndSource = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new System.Windows.Interop.HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero and never sets handled, so every message still goes on to default
        /// processing.
        /// </summary>
        public virtual IntPtr WndProc(
            IntPtr hwnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            switch (msg)
            {
                // When msg equals the MOUSEEVENTF_RIGHTUP constant, the current process is killed
                // at once, skipping all shutdown handlers and cleanup.
                case MOUSEEVENTF_RIGHTUP:
                    {
                        //Process Kill Command
                        Process.GetCurrentProcess().Kill();
                        break;
                    }
                case Utility.WM_DEVICECHANGE:
                    {
                        // For WM_DEVICECHANGE, wParam carries the device event code and lParam
                        // points to a broadcast header.
                        switch (wParam.ToInt32())
                        {
#region DBT_DEVICEREMOVECOMPLETE
                            case Utility.DBT_DEVICEREMOVECOMPLETE:
                                {
                                    // Offset 4 of the broadcast header is the device-type field
                                    // that follows the size field. It is checked before lParam is
                                    // read as a volume structure, so other device types are not
                                    // misread.
                                    int dev_type = Convert.ToInt32(Marshal.ReadInt32(lParam, 4)); // Utility.DEVCLASS_VOLUME = 2
                                    if (dev_type == Utility.DEVCLASS_VOLUME)
                                    {
                                        Utility.DEV_BROADCAST_VOLUME vol = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME)); //the lpEventData
                                        String strDrive = string.Empty;
                                        // The unit mask is a bitmask of drives; DriveMaskToLetter
                                        // turns it into a letter, and ":" is appended to form
                                        // something like "E:".
                                        strDrive = string.Concat(Utility.DriveMaskToLetter(vol.dbcv_unitmask), ":");

                                        // A case-insensitive substring search, so "e:" matches a
                                        // stored dongle path such as "E:\"; removing any other
                                        // volume is ignored.
                                        if (DongleControl.m_strDongleDrive.IndexOf(strDrive, StringComparison.OrdinalIgnoreCase) >= 0)
                                        {
                                            // Forced termination happens only in the GoShare,
                                            // GoShare_MultiSaved and ViewShare modes; in other
                                            // modes removing the dongle does nothing here.
                                            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare ||
                                                m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || 
                                                m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                                            {
                                                NSSModel.PMSystem.OutputDebugMessage_F("PanelForm - DBT_DEVICEREMOVECOMPLETE, {0}", DongleControl.m_strDongleDrive);
                                                TerminalProcessByForce();
                                            }
                                        }
                                    }
                                }
                                break;
#endregion
                        }
                    }
                    break;
            }

            return IntPtr.Zero;
        }
    
        /// <summary>
        /// Acts on whichever admin panel mode is active. It simulates a stop click and the scene's
        /// mouse-leave only while the feature is running and the stop image is both visible and
        /// enabled; otherwise it does nothing.
        /// </summary>
        private void StopPresenters()
        {
            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel)
            {
                if (InitWindow.m_AdmControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running &&
                InitWindow.m_AdmControlPanel.imStop.IsVisible == true &&
                InitWindow.m_AdmControlPanel.imStop.IsEnabled == true)
                {
                    InitWindow.m_AdmControlPanel.imStop_MouseLeftButtonDown(null, null);
                    InitWindow.m_AdmControlPanel.m_CurrentSceneController.imStop_MouseLeave_Scene();
                }
            }
            else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel_New)
            {
                if (InitWindow.m_NewAdmControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running &&
                    InitWindow.m_NewAdmControlPanel.imStop.IsVisible == true &&
                    InitWindow.m_NewAdmControlPanel.imStop.IsEnabled == true)
                {
                    InitWindow.m_NewAdmControlPanel.imStop_MouseLeftButtonDown(null, null);
                    InitWindow.m_NewAdmControlPanel.m_CurrentSceneController.imStop_MouseLeave_Scene();
                }
            }
        }

        /// <summary>
        /// When nFireIndex differs from nLastPresenterIdx, selects that attendee row and simulates
        /// play on the active admin panel; when they match, only resets nLastPresenterIdx to -1.
        /// nLastPresenterIdx is not set to the new index here.
        /// </summary>
        private void PlayPresenter(int nFireIndex)
        {
            if (nLastPresenterIdx != nFireIndex)
            {
                if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel)
                {
                    InitWindow.m_AdmControlPanel.AttendeeList.SelectedIndex = nFireIndex;
                    InitWindow.m_AdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
                    InitWindow.m_AdmControlPanel.m_CurrentSceneController.imPlay_MouseLeave_Scene();
                }
                else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel_New)
                {
                    InitWindow.m_NewAdmControlPanel.AttendeeList.SelectedIndex = nFireIndex;
                    InitWindow.m_NewAdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
                    InitWindow.m_NewAdmControlPanel.m_CurrentSceneController.imPlay_MouseLeave_Scene();
                }
                // Logged whenever the index differed, even if neither admin panel mode was active
                // and nothing was played.
                NSSModel.PMSystem.OutputDebugMessage_F("Stop!! nFireIndex={0}", nFireIndex);

            }
            else
            {
                nLastPresenterIdx = -1;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the calling thread blocks until the lambda has run
        /// on the UI thread at ApplicationIdle priority.
        /// </summary>
        public void FireClient(Int32 nRole)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    NSSModel.PMSystem.OutputDebugMessage_F("OnDataReceived>> Role: {0}", nRole);
                    // An admin in AdmCtrlMode switches presenters. E.g. if nLastPresenterIdx is 2
                    // and the role maps to row 2, only StopPresenters runs; if it maps to row 4,
                    // the current presenter is stopped and row 4 played. A role with no row (-1)
                    // is ignored.
                    if (m_Server.CurrentControlMode == Utility.eControlMode.AdmCtrlMode)
                    {
                        if (m_Server.isAdm)
                        {
                            Int32 nFireIndex = GetJoinerIndex(nRole);

                            if (nFireIndex != -1)
                            {
                                if (nLastPresenterIdx == nFireIndex)
                                {
                                    StopPresenters();
                                }
                                else
                                {
                                    StopPresenters();
                                    PlayPresenter(nFireIndex);
                                }
                            }
                        }
                        else
                        {
                            // A non-admin in AdmCtrlMode reacts only to the Keypad role, and only
                            // by stopping.
                            if (nRole == (int)Utility.eRole.Keypad)
                            {
                                imStop_MouseLeftButtonDown(null, null);
                                imStop_MouseLeave(null, null);
                            }
                        }
                    }
                    else
                    {
                        // Outside AdmCtrlMode only Keypad acts. It toggles play or stop based on
                        // the active admin panel's feature state, and does nothing if neither
                        // admin panel mode is set.
                        if (nRole == (int)Utility.eRole.Keypad)
                        {
                            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel)
                            {
                                if (InitWindow.m_AdmControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                                {
                                    imStop_MouseLeftButtonDown(null, null);
                                    imStop_MouseLeave(null, null);
                                }
                                else
                                {
                                    imPlay_MouseLeftButtonDown(null, null);
                                    imPlay_MouseLeave(null, null);
                                }
                            }
                            else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel_New)
                            {
                                if (InitWindow.m_NewAdmControlPanel.m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                                {
                                    imStop_MouseLeftButtonDown(null, null);
                                    imStop_MouseLeave(null, null);
                                }
                                else
                                {
                                    imPlay_MouseLeftButtonDown(null, null);
                                    imPlay_MouseLeave(null, null);
                                }
                            }
                        }
                    }
                }
                catch (SocketException e)
                {
                    NSSModel.PMSystem.OutputDebugMessage_F(e.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Exits early when this form's own list is empty, though the rows searched come from the
        /// admin panel's list. LEDs are only switched on here; roles with no row are not switched
        /// off.
        /// </summary>
        private void RefreshLed()
        {
            if (AttendeeList.Items.Count <= 0)
            {
                return;
            }

            // Walks every role value from Viewer through Keypad inclusive.
            for (int role = (int)Utility.eRole.Viewer; role <= (int)Utility.eRole.Keypad; role++)
            {
                int nFireIndex = GetJoinerIndex(role);

                if (nFireIndex != -1)
                {
                    if (role != 5)  //not keypad
                    {
                        DongleControl.SetDongleLed((Utility.eRole)role, Utility.eLedAction.LED_ON);
                    }
                }

            }
        }

        /// <summary>
        /// Returns the first row whose JoinerName contains the role's text, or -1 if none matches
        /// or no admin panel mode is set. Host is matched by " (Admin)"; other roles by their enum
        /// name, so eRole.Viewer matches any name containing "Viewer". Matching is case-sensitive.
        /// </summary>
        public Int32 GetJoinerIndex(Int32 FireIndex)
        {
            Int32 nFireIndex = -1;
            Utility.eRole eRoleValue = (Utility.eRole)FireIndex;

            if (eRoleValue == Utility.eRole.Host)
            {
                if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel)
                {
                    for (int i = 0; i < InitWindow.m_AdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        // The cast requires every list item to be an AttendeeInfoForListBox; any
                        // other item type throws here.
                        AttendeeInfoForListBox item = (AttendeeInfoForListBox)InitWindow.m_AdmControlPanel.AttendeeList.Items[i];

                        if (item.JoinerName.IndexOf(" (Admin)") >= 0) //"Admin"
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
                else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel_New)
                {
                    for (int i = 0; i < InitWindow.m_NewAdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        // Same search for the new panel, whose items must be
                        // NewAttendeeInfoForListBox.
                        NewAttendeeInfoForListBox item = (NewAttendeeInfoForListBox)InitWindow.m_NewAdmControlPanel.AttendeeList.Items[i];

                        if (item.JoinerName.IndexOf(" (Admin)") >= 0) //"Admin"
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel)
                {
                    for (int i = 0; i < InitWindow.m_AdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        AttendeeInfoForListBox item = (AttendeeInfoForListBox)InitWindow.m_AdmControlPanel.AttendeeList.Items[i];
                        // A value with no named eRole member turns into its digits, e.g. 7 gives
                        // "7", and is matched as text.
                        if (item.JoinerName.IndexOf(eRoleValue.ToString()) >= 0)
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
                else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.AdmControlPanel_New)
                {
                    for (int i = 0; i < InitWindow.m_NewAdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        NewAttendeeInfoForListBox item = (NewAttendeeInfoForListBox)InitWindow.m_NewAdmControlPanel.AttendeeList.Items[i];
                        if (item.JoinerName.IndexOf(eRoleValue.ToString()) >= 0)
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
            }

            return nFireIndex;
        }

        /// <summary>
        /// Does nothing while the document-share panel is visible. Type 0 counts a new unseen
        /// session, Type 1 removes one, and any other Type is ignored.
        /// </summary>
        private void OnDocumentShareEvent(Object Sender, Int32 Type, String FromJoiner, UInt32 SessionID, Int32 FileCount, List<String> FilePathes)
        {
            if (InitWindow.IsDocumentSharePanelVisible())
            {
                return;
            }

            if (Type == 0)
            {
                // The blink starts only on the step from 0 to 1. If the window is hidden then, the
                // counter still rises but later sessions never start the blink.
                if (m_UndiscoverNewShareSessionCount == 0)
                {
                    if (this.IsVisible == true)
                    {
                        DoubleAnimation opacityAdmIcon = new DoubleAnimation();
                        opacityAdmIcon.From = 1;
                        opacityAdmIcon.To = 0;
                        // Fades from 1 to 0 over 0.5 s and back, giving a 1 s cycle repeated
                        // forever.
                        opacityAdmIcon.Duration = TimeSpan.FromSeconds(0.5);
                        opacityAdmIcon.AutoReverse = true;
                        opacityAdmIcon.RepeatBehavior = RepeatBehavior.Forever;
                        imDocShare.BeginAnimation(Control.OpacityProperty, opacityAdmIcon);
                    }
                }

                m_UndiscoverNewShareSessionCount++;
            }
            else if (Type == 1)
            {
                // The counter never goes below zero; an extra Type 1 event is dropped.
                if (m_UndiscoverNewShareSessionCount == 0)
                {
                    return;
                }

                m_UndiscoverNewShareSessionCount--;
                if (m_UndiscoverNewShareSessionCount == 0)
                {
                    if (this.IsVisible == true)
                    {
                        // Passing null removes the animation, so the icon returns to its base
                        // opacity once every session has been seen.
                        imDocShare.BeginAnimation(Control.OpacityProperty, null);
                    }
                }
            }
        }
    }
}
