using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Timers;
using TalviVel;
using IxroVo;
using NSSModel;
using System.Threading;

namespace DraveRia
{
    public partial class MultiCastPanel : Window, BelongingsScanObserver
    {
        #region variable Setting
        /// <summary>
        /// Static, so every panel instance shares this one command object. The handler scDebugMode,
        /// which matches it by name, flips m_Setting.m_bDebug when it runs.
        /// </summary>
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();
        /// <summary>
        /// Static command that the constructor gives an Alt+F4 gesture and binds to closeWindows.
        /// Alt+F4 therefore runs the same shutdown as the close button instead of the default
        /// window close.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        /// <summary>
        /// Holds the last About window opened from this panel, so that the next About click can
        /// close it before it builds a new one.
        /// </summary>
        private AboutForm af;
        /// <summary>
        /// Kept as fields so that the source and the hook delegate stay referenced for as long as
        /// the window lives. Window_Loaded fills both once the window has a handle.
        /// </summary>
        private System.Windows.Interop.HwndSource hwndSource;
        private System.Windows.Interop.HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Default server instance taken at construction. Each row's commands go to that row's own
        /// NSSServer instead, which addDiscoverBelongingRecord creates per row.
        /// </summary>
        public NSSServer m_Server;
        /// <summary>
        /// One assistant sends every command from this panel, whichever row's PlaybackController it
        /// targets, including mute, volume, attribute queries and the settings pushed on start.
        /// </summary>
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        /// <summary>
        /// Application settings read at construction. sendParametersToServer reads the USB
        /// back-channel and remote-cursor flags from it, scDebugMode flips the debug flag, and
        /// SaveSetting writes it back during shutdown.
        /// </summary>
        private AppSetting m_Setting;
        public NSSScreenMirror m_ScreenMirror;
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        /// <summary>
        /// Number of checked rows, shown as selected/total in LabSelectingCount. Only the row
        /// Checked and Unchecked handlers change it, and they clamp it to the range 0 to
        /// AttendeeList.Items.Count.
        /// </summary>
        private int selected_row_count;
        /// <summary>
        /// Ticks every second on the UI thread and runs CheckingBindingEventHandler_Timeout, which
        /// keeps trying to wire each row's template controls until all of them are found.
        /// </summary>
        private DispatcherTimer m_checkingBindingEventHandler_Timer;
        /// <summary>
        /// Ticks every thirty seconds. Each tick first removes rows against mRecords and then
        /// empties mRecords, so between ticks the dictionary holds only the addresses reported
        /// since the previous sweep.
        /// </summary>
        private DispatcherTimer m_updatingServer_Timer;
        private UIInfoForListBox attendeListUIInfo = new UIInfoForListBox();
        private bool test_update_servers = false;
        private bool test_bind_ui_to_info = false;
        private bool test_functional_log = false;
        private bool test_record_log = false;
        private bool test_ui_mouse_event = false;
        private bool test_state_change = false;
        /// <summary>
        /// Latest discovery record per address. addDiscoverBelongingRecord writes it and
        /// UpdatingServer_Timeout reads and clears it. Every access locks the dictionary object
        /// itself, because the writer need not run on the UI thread that runs the timer.
        /// </summary>
        private Dictionary<string, BelongingsRecordManaged> mRecords = new Dictionary<string, BelongingsRecordManaged>();
        #endregion variable Setting

        private delegate void ToggleSpinButton();

        /// <summary>
        /// The order of steps matters: InitializeComponent must build the named controls before the
        /// style, the handlers, the pictures and the ini-driven layout touch them. The mirror is
        /// stored before the timers start, so it is already set when the first tick or discovery
        /// callback builds a row with it.
        /// </summary>
        public MultiCastPanel(NSSScreenMirror m_ScreenMirror)
        {
            InitializeComponent();

            // FindResource throws when the key is absent. When the key is found, the as-cast
            // leaves Style null for any resource that is not a Style.
            object resource = this.FindResource("GlobalFontStyle");
            if (resource != null)
            {
                this.Style = resource as System.Windows.Style;
            }
            // The message hook is installed in Loaded, because the window has no native handle
            // before it is shown and WindowInteropHelper would give a zero handle.
            Loaded += new RoutedEventHandler(Window_Loaded);
            m_Server = NSSServer.GetDefaultNSSServer();
            m_Setting = AppSetting.GetDefaultSetting();
            //************************************Event handle function************************************//
            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            // Each toolbar image works as a button. MouseEnter shows the _O hover picture and
            // MouseLeave restores the normal picture, and a left press shows the _P pressed
            // picture before the action runs.
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);
            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);
            imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            chkSelectAll.Checked += new RoutedEventHandler(chkSelectAll_Checked);
            chkSelectAll.Unchecked += new RoutedEventHandler(chkSelectAll_Unchecked);
            imPauseAll.MouseLeftButtonDown += new MouseButtonEventHandler(imPauseAll_MouseLeftButtonDown);
            imPauseAll.MouseEnter += new MouseEventHandler(imPauseAll_MouseEnter);
            imPauseAll.MouseLeave += new MouseEventHandler(imPauseAll_MouseLeave);
            imPlayAll.MouseLeftButtonDown += new MouseButtonEventHandler(imPlayAll_MouseLeftButtonDown);
            imPlayAll.MouseEnter += new MouseEventHandler(imPlayAll_MouseEnter);
            imPlayAll.MouseLeave += new MouseEventHandler(imPlayAll_MouseLeave);
            imStopAll.MouseLeftButtonDown += new MouseButtonEventHandler(imStopAll_MouseLeftButtonDown);
            imStopAll.MouseEnter += new MouseEventHandler(imStopAll_MouseEnter);
            imStopAll.MouseLeave += new MouseEventHandler(imStopAll_MouseLeave);
            imSetting.MouseLeftButtonDown += new MouseButtonEventHandler(imSetting_MouseLeftButtonDown);
            imSetting.MouseEnter += new MouseEventHandler(imSetting_MouseEnter);
            imSetting.MouseLeave += new MouseEventHandler(imSetting_MouseLeave);

            // The four imTest images run helpers. imTest1 adds ten made-up rows, imTest2 logs out
            // the checked connected rows, imTest3 visits the checked rows, and imTest4 wires the
            // controls of the first row.
            imTest1.MouseLeftButtonDown += new MouseButtonEventHandler(imTest1_MouseLeftButtonDown);
            imTest1.MouseEnter += new MouseEventHandler(imTest1_MouseEnter);
            imTest1.MouseLeave += new MouseEventHandler(imTest1_MouseLeave);
            imTest2.MouseLeftButtonDown += new MouseButtonEventHandler(imTest2_MouseLeftButtonDown);
            imTest2.MouseEnter += new MouseEventHandler(imTest2_MouseEnter);
            imTest2.MouseLeave += new MouseEventHandler(imTest2_MouseLeave);
            imTest3.MouseLeftButtonDown += new MouseButtonEventHandler(imTest3_MouseLeftButtonDown);
            imTest3.MouseEnter += new MouseEventHandler(imTest3_MouseEnter);
            imTest3.MouseLeave += new MouseEventHandler(imTest3_MouseLeave);
            imTest4.MouseLeftButtonDown += new MouseButtonEventHandler(imTest4_MouseLeftButtonDown);
            imTest4.MouseEnter += new MouseEventHandler(imTest4_MouseEnter);
            imTest4.MouseLeave += new MouseEventHandler(imTest4_MouseLeave);

            // A left press anywhere on the base border drags the borderless window, and the
            // handler checks that the button is down before calling DragMove.
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(Panel_IsVisibleChanged);

            // FunctionSwitch and ResetLanguage read Functions.ini, and ChangeLocation reads
            // Position.ini, all from InitWindow.UiFolder. Each returns without changes when its
            // file is missing, so the XAML defaults stay in place.
            FunctionSwitch();
            LoadImage();
            ChangeLocation();
            ResetLanguage();
            // Alt+F4 becomes a gesture of the static close command. The binding on the next line
            // routes it to closeWindows, which calls the close button's handler.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            this.m_ScreenMirror = m_ScreenMirror;

            // Row controls exist only once the ListBox has generated the row's container, and that
            // can happen after the row is added. Polling every second retries the wiring until
            // each row's controls are found.
            m_checkingBindingEventHandler_Timer = new DispatcherTimer();
            m_checkingBindingEventHandler_Timer.Tick += new EventHandler(CheckingBindingEventHandler_Timeout);
            m_checkingBindingEventHandler_Timer.Interval = new TimeSpan(0, 0, 1);
            m_checkingBindingEventHandler_Timer.Start();

            // The prune interval also sets how long a silent receiver stays listed: a row survives
            // a sweep only if its address was reported at least once in the preceding thirty
            // seconds.
            m_updatingServer_Timer = new DispatcherTimer();
            m_updatingServer_Timer.Tick += new EventHandler(UpdatingServer_Timeout);
            m_updatingServer_Timer.Interval = new TimeSpan(0, 0, 30);
            m_updatingServer_Timer.Start();
        }

        /// <summary>
        /// Removes each row whose address is not a key of mRecords, then clears mRecords. For
        /// example, with rows A, B and C and reports for A and C during the window, only B goes. If
        /// no report at all arrived, the Count test skips every row, so a scan that reports nothing
        /// never empties the list.
        /// </summary>
        private void UpdatingServer_Timeout(object sender, EventArgs e)
        {
            Dictionary<String, MultiCastAttendeeInfoForListBox> mAttendeeIndexes = new Dictionary<String, MultiCastAttendeeInfoForListBox>();

            foreach (Object item in AttendeeList.Items)
            {
                bool exist = false;
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                // The lock is taken once per row rather than around the whole loop, so a discovery
                // callback waits only for one row's check.
                lock (mRecords)
                {
                    if (mRecords.Count > 0)
                    {
                        foreach (KeyValuePair<String, BelongingsRecordManaged> subItem in mRecords)
                        {
                            BelongingsRecordManaged record = subItem.Value;
                            // A linear scan over the values gives the same answer as a key lookup
                            // here, because addDiscoverBelongingRecord always uses the record's
                            // own address as its key.
                            if (record.m_Address.Equals(info.NSSServerRecord.m_Record.m_Address))
                            {
                                exist = true;
                                break;
                            }
                        }

                        if (!exist)
                        {
                            // Rows to drop are collected first and removed after the loop, because
                            // removing from AttendeeList.Items while enumerating it would throw.
                            // The key carries a running number so rows sharing an address are all kept.
                            mAttendeeIndexes.Add(info.NSSServerRecord.m_Record.m_Address + "#" + mAttendeeIndexes.Count, info);
                        }
                    }
                }
            }

            if (mAttendeeIndexes.Count > 0)
            {
                foreach (KeyValuePair<String, MultiCastAttendeeInfoForListBox> item in mAttendeeIndexes)
                {
                    MultiCastAttendeeInfoForListBox info = item.Value;
                    AttendeeList.Items.Remove(info);
                }
            }

            // Clearing starts a new reporting window, so each row must be rediscovered before the
            // next tick to survive it.
            lock (mRecords)
            {
                mRecords.Clear();
            }
        }

        /// <summary>
        /// Runs each second in two passes. The first pass wires any row that still lacks one of six
        /// handler flags, and starts a connect for such a row when it is temporary and
        /// disconnected. The toolbar is enabled only when no row needed wiring on this tick. The
        /// second pass applies each fully found row's state: temporary rows get every control
        /// enabled and a connect picture that follows the connection, while other rows are logged
        /// out if connected and keep only the select box enabled.
        /// </summary>
        private void CheckingBindingEventHandler_Timeout(object sender, EventArgs e)
        {
            bool test_flag = true;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                // A row counts as wired only when all six of these flags are set. The disconnect
                // button's flag is not part of this test, so a missing disconnect control never
                // blocks the toolbar.
                if (!info.addEventHandler_SelectCb
                    || !info.addEventHandler_ConnectBt
                    || !info.addEventHandler_PlayBt
                    || !info.addEventHandler_StopBt
                    || !info.addEventHandler_MuteBt
                    || !info.addEventHandler_VolumeSr)
                {
                    test_flag = false;
                    // This can still leave some flags false when the row's container is not
                    // generated yet, and then the next tick tries again.
                    AddEventsHandlerToAttendListInfo(info);

                    // This sits inside the branch for rows that are not fully wired, so a
                    // temporary row is auto-connected only on ticks when some of its handlers were
                    // still missing. Once all six flags are set, this call is no longer reached
                    // for that row.
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_DISCONNECTED &&
                        (info.NSSServerRecord.m_Record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                    {
                        info.imConnect_Click();
                    }
                }
            }

            // test_flag stays true only if every row was already wired when the tick began. For
            // example, a tick that wires the last row still disables the toolbar, and the next
            // tick enables it.
            if (test_flag)
            {
                chkSelectAll.IsEnabled = true;
                imPauseAll.IsEnabled = true;
                imPlayAll.IsEnabled = true;
                imStopAll.IsEnabled = true;
                imSetting.IsEnabled = true;
            }
            else
            {
                chkSelectAll.IsEnabled = false;
                imPauseAll.IsEnabled = false;
                imPlayAll.IsEnabled = false;
                imStopAll.IsEnabled = false;
                imSetting.IsEnabled = false;
            }

            // The second pass uses the controls stored on each row, so it depends on the first
            // pass having found them, possibly on an earlier tick.
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;

                ListBoxItem list_box_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info) as ListBoxItem;

                // Rows whose controls have not been found yet are skipped until they are wired.
                if (info.SelectBt == null || info.ConnectBt == null || info.PlayBt == null
                    || info.StopBt == null || info.MuteBt == null || info.VolumeSr == null)
                    continue;

                // The temporary bit is the only attribute this panel branches on. When set, the
                // row is fully operable and its connect picture follows the server. When clear,
                // the row is forced to a logged-out state in which only the select box is enabled.
                if ((info.NSSServerRecord.m_Record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                {
                    info.SelectBt.IsEnabled = true;
                    info.ConnectBt.IsEnabled = true;
                    info.PlayBt.IsEnabled = true;
                    info.StopBt.IsEnabled = true;
                    info.MuteBt.IsEnabled = true;
                    info.VolumeSr.IsEnabled = true;

                    // The connect picture is loaded from disk again on every tick for these rows,
                    // so it follows connection changes even when no status event reached the row.
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_CONNECTED)
                    {
                        info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png"));
                        info.ConnectBt.Source = info.ConnectPicPath;
                    }
                    else
                    {
                        info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
                        info.ConnectBt.Source = info.ConnectPicPath;
                    }
                }

                else
                {
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_CONNECTED)
                    {
                        // A connected row without the temporary bit is logged out on the next
                        // tick. That happens, for example, after a discovery update clears the bit
                        // on a row that was connected.
                        info.imLogout_Click();
                    }

                    info.SelectBt.IsEnabled = true;
                    info.ConnectBt.IsEnabled = false;
                    info.PlayBt.IsEnabled = false;
                    info.StopBt.IsEnabled = false;
                    info.MuteBt.IsEnabled = false;
                    info.VolumeSr.IsEnabled = false;

                    info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_conference_logo_d.png"));
                    info.ConnectBt.Source = info.ConnectPicPath;
                }
            }
        }

        /// <summary>
        /// Starts a scan on the PMSystem that the default server returns. The results reach this
        /// panel only through the observer that Window_Loaded registers.
        /// </summary>
        private void StartScanBelongings()
        {
            PMSystem pm_system = NSSServer.GetDefaultNSSServer().GetPMSystem();
            pm_system.StartScanBelongings();
        }

        private void ProbeLanDomain()
        {
        }

        private void StartSpinAction()
        {
        }

        private void StopSpinAction()
        {
        }

        /// <summary>
        /// Observer callback for one discovered receiver. Records below version 2.1 are dropped at
        /// once. A valid record is stored in mRecords under its address, and a stored entry is
        /// replaced only when the temporary bit differs. The list change is then posted to the
        /// dispatcher: an existing row only takes the new record when its temporary bit flipped,
        /// and otherwise a new row with its own server is built.
        /// </summary>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            // Older receivers never reach mRecords or the list, because this check runs before any
            // lock or dispatch.
            if (record.IsVersionGreaterThan_EqualTo(2, 1) == false)
                return;

            bool update = false;

            // Records whose discovery way is DiscoveryWay_INVALIDE are not stored, so they cannot
            // keep a row alive through the sweep. They still reach the dispatched block below.
            if (record.m_CommWay != DiscoveryWay.DiscoveryWay_INVALIDE)
            {
                lock (mRecords)
                {
                    if (mRecords.ContainsKey(record.m_Address) == false)
                    {
                        mRecords.Add(record.m_Address, record);
                    }

                    else
                    {
                        BelongingsRecordManaged oldRecord = mRecords[record.m_Address];
                        // Replacement happens when the temporary bit flips in either direction.
                        // For example, if the stored record has the bit and the new one lacks it,
                        // update becomes true. If both have it, the stored object stays in place
                        // even if other fields differ; the address is present either way, which is
                        // all the sweep checks.
                        if ((oldRecord.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                        {
                            if ((record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) == 0)
                                update = true;
                        }

                        else
                        {
                            if ((record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                                update = true;
                        }
                    }

                    if (update)
                        mRecords[record.m_Address] = record;
                }
            }

            // BeginInvoke queues the list work on the window's dispatcher and returns at once. The
            // list is then touched only on the UI thread, and ApplicationIdle runs the work after
            // pending input and rendering.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A record with DiscoveryWay_INVALIDE fails this test before CheckServerExist is
                // called, so it always falls through to building a new row.
                if (record.m_CommWay != DiscoveryWay.DiscoveryWay_INVALIDE && CheckServerExist(record))
                {
                    // CheckServerExist matches XMPP records by jid, but this lookup is by address.
                    // A jid match can therefore still return null here, and then the action ends
                    // without change.
                    MultiCastAttendeeInfoForListBox existing_info = findInfoFromMultiCastAttendeeList(record);
                    if (existing_info == null)
                        return;
                    BelongingsRecordManaged recordOld = existing_info.NSSServerRecord.m_Record;
                    bool changed = false;

                    if ((recordOld.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                    {
                        if ((record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) == 0)
                            changed = true;

                    }
                    else
                    {
                        if ((record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                            changed = true;

                    }

                    // Only the record is swapped. The row keeps its NSSServer and its connection,
                    // and the next binding tick applies the enabled state and pictures that go
                    // with the new temporary bit.
                    if (changed && existing_info != null)
                    {
                        nSSServerRecord existingServerRecord = existing_info.NSSServerRecord;
                        existingServerRecord.setCurrentRecord(record);
                        existing_info.NSSServerRecord = existingServerRecord;
                    }

                    return;
                }

                // The wanted feature is written into the caller's record object itself, and that
                // object then becomes the new row's record.
                record.m_WantedFeature = 2048;
                BelongingsRecordManaged belongingsRecord_Server = record;
                // Each row gets a separate NSSServer that logs to PMPlayer.log in the settings
                // folder. All three of its status events come back to this panel, where they are
                // matched to a row through the server's current login record address.
                nSSServerRecord nSSServerRecordInfo = new nSSServerRecord(belongingsRecord_Server, new NSSServer(InitWindow.SettingFolder + "PMPlayer.log"), m_ScreenMirror);
                nSSServerRecordInfo.m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
                nSSServerRecordInfo.m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);
                FeatureStatusChangedEventHandler featureHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
                nSSServerRecordInfo.m_Server.FeatureStatusChanged += featureHandler;

                // The handler flags start false, so the binding timer will look up and wire this
                // row's template controls once the ListBox has generated its container.
                MultiCastAttendeeInfoForListBox attendee_info = new MultiCastAttendeeInfoForListBox();
                attendee_info.ServerName = belongingsRecord_Server.m_Name;
                // Temporary rows start with the operable disconnect picture, and other rows with
                // the conference picture that the binding timer also uses for them, so the first
                // tick does not change the picture.
                if ((belongingsRecord_Server.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                {
                    attendee_info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
                }
                else
                {
                    attendee_info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_conference_logo_d.png"));
                }
                attendee_info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
                attendee_info.StopPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png"));
                attendee_info.MutePicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png"));
                // Volume starts at 1. The slider and reply handlers of this panel treat a volume
                // of 1 as muted.
                attendee_info.VolumeValue = 1;
                attendee_info.NSSServerRecord = nSSServerRecordInfo;
                attendee_info.SelectColor = "Red";
                attendee_info.addEventHandler_SelectCb = false;
                attendee_info.addEventHandler_ConnectBt = false;
                attendee_info.addEventHandler_PlayBt = false;
                attendee_info.addEventHandler_StopBt = false;
                attendee_info.addEventHandler_MuteBt = false;
                attendee_info.addEventHandler_VolumeSr = false;
                attendee_info.addEventHandler_DisConnectBt = false;
                attendee_info.SelectBtState = false;
                attendee_info.IsMute = false;
                // Adding the item is what makes the ListBox generate a container. Until it does,
                // the template controls cannot be found.
                AttendeeList.Items.Add(attendee_info);

                // The counter is shown as selected/total; for example, 2 checked rows out of 5
                // shows 2/5. Only the total changes here.
                LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;

            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Disappearance notices change nothing here. Rows leave the list only through the
        /// thirty-second sweep in UpdatingServer_Timeout.
        /// </summary>
        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        { 
        }

        /// <summary>
        /// Returns true when a row already represents the receiver. XMPP records match on jid and
        /// Bonjour records on address. A record with any other discovery way never matches, so such
        /// records always lead to a new row.
        /// </summary>
        private bool CheckServerExist(BelongingsRecordManaged record)
        {
            if (record == null)
                return false;

            bool exist = false;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox attendee_info = (MultiCastAttendeeInfoForListBox)item;
                BelongingsRecordManaged attendee_info_record = attendee_info.NSSServerRecord.m_Record;

                if (record.m_CommWay == DiscoveryWay.DiscoveryWay_XMPP)
                {
                    if (record.jid != attendee_info_record.jid)
                        continue;

                    exist = true;
                    break;
                }
                else if (record.m_CommWay == DiscoveryWay.DiscoveryWay_Bonjour)
                {
                    if (record.m_Address == attendee_info_record.m_Address)
                    {
                        exist = true;
                        break;
                    }

                }
            }


            return exist;
        }

        /// <summary>
        /// Scan status codes are only written to the debug log, and codes not listed are ignored.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch (status)
            {
                case NSSServer.EVENT_DOMAIN_SCAN_START:
                    PMSystem.OutputDebugMessage("Domain Scan Start");
                    break;
                case NSSServer.EVENT_DOMAIN_SCAN_STOPPED:
                    PMSystem.OutputDebugMessage("Domain Scan stopped");
                    break;
                case NSSServer.EVENT_DOMAIN_PROBING_START:
                    PMSystem.OutputDebugMessage("Domain probing Start, change UI");
                    break;
                case NSSServer.EVENT_DOMAIN_PROBING_INPROGRESS:
                    PMSystem.OutputDebugMessage("Domain probing Inprogress");
                    break;
                case NSSServer.EVENT_DOMAIN_PROBING_STOPPED:
                    PMSystem.OutputDebugMessage("Domain probing Stopped, change UI");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Installs the message hook once the window has a handle, then registers the panel as scan
        /// observer of the default PMSystem. When no default exists yet, a PMSystem is created with
        /// the PMPlayer.log path. Discovery callbacks start reaching addDiscoverBelongingRecord
        /// from this assignment on.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // FromHwnd returns null when no HwndSource belongs to the handle. In that case no hook
            // is installed, and WndProc never sees messages for this window.
            hwndSource = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new System.Windows.Interop.HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }

            String LogFilePath = InitWindow.SettingFolder + "PMPlayer.log";
            PMSystem pm_system = PMSystem.GetDefaultPMSystem();
            if (pm_system == null)
                pm_system = new PMSystem(LogFilePath);
            pm_system.m_BelongingsScanObserver = this;
        }

        /// <summary>
        /// Flips the debug flag in memory only. The value is written to disk when SaveSetting runs
        /// during shutdown.
        /// </summary>
        private void scDebugMode(Object sender, ExecutedRoutedEventArgs e)
        {
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
        }

        private void Panel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Boolean show = this.IsVisible;
        }

        /// <summary>
        /// Loads the normal pictures of the toolbar and the background from
        /// UI\Default\MultiCastWindow under the application base directory. All loads share one try
        /// block, so if one throws, that image and every later one keep their XAML source.
        /// </summary>
        public void LoadImage()
        {
            try
            {
                Uri d0 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min.png", UriKind.Absolute);
                ImageSource i0 = new BitmapImage(d0);
                imMin.Source = i0;

                Uri d1 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit.png", UriKind.Absolute);
                ImageSource i1 = new BitmapImage(d1);
                imClose.Source = i1;

                Uri d5 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About.png", UriKind.Absolute);
                ImageSource i5 = new BitmapImage(d5);
                imAbout.Source = i5;

                Uri d11 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\MultiCastWindow_bg.png", UriKind.Absolute);
                ImageSource i11 = new BitmapImage(d11);
                imBackground.Source = i11;

                Uri d17 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause.png", UriKind.Absolute);
                ImageSource i17 = new BitmapImage(d17);
                imPauseAll.Source = i17;

                Uri d18 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png", UriKind.Absolute);
                ImageSource i18 = new BitmapImage(d18);
                imPlayAll.Source = i18;

                Uri d19 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png", UriKind.Absolute);
                ImageSource i19 = new BitmapImage(d19);
                imStopAll.Source = i19;

                Uri d20 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\setup.png", UriKind.Absolute);
                ImageSource i20 = new BitmapImage(d20);
                imSetting.Source = i20;

                // The imTest images reuse the About, Min and Exit pictures, and their hover and
                // press handlers switch between the matching _O and _P files.
                Uri d25 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About.png", UriKind.Absolute);
                ImageSource i25 = new BitmapImage(d25);
                imTest1.Source = i25;

                Uri d26 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min.png", UriKind.Absolute);
                ImageSource i26 = new BitmapImage(d26);
                imTest2.Source = i26;

                Uri d27 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit.png", UriKind.Absolute);
                ImageSource i27 = new BitmapImage(d27);
                imTest3.Source = i27;

                Uri d28 = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit.png", UriKind.Absolute);
                ImageSource i28 = new BitmapImage(d28);
                imTest4.Source = i28;
            }
            catch { ; }
        }

        /// <summary>
        /// Applies localized text to the title, tooltips and selection label. For each item, a
        /// value read from the MultiCastPanel section of Functions.ini is passed to
        /// GetLanuageString together with the section name and a last literal argument. Returns
        /// without changes when Functions.ini is missing.
        /// </summary>
        public void ResetLanguage()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            // The reader is disposed at the end after every lookup, and no file access happens
            // after that.
            GetIniFile tmp = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            string section = "MultiCastPanel";
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "WINDOW_TITLE", "TITLE"), section, CustomerInfo.m_NssProductionName);
            imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_ABOUT", "ABOUT"), section, "About");
            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_MIN", "MIN"), section, "Min");
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_CLOSE", "CLOSE"), section, "Close");
            imPauseAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_PAUSEALL", "PAUSEALL"), section, "Pause all");
            imPlayAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_PLAYALL", "PLAYALL"), section, "Play all");
            imStopAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_STOPALL", "STOPALL"), section, "Stop all");
            imSetting.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "IMAGE_SETTING", "SETTING"), section, "Setting");
            LabSelecting.Content = GuiService.GetDefaultGuiService().GetLanuageString(tmp.GetStrValue(section, "LAB_SELECTCOUNT", "SELECTCOUNT"), section, "Receiver List");
            tmp.Dispose();
            tmp = null;
        }

        /// <summary>
        /// Reads size, position, visibility and colour for each control from Position.ini, using
        /// the defaults written in the calls. Margins set only left and top, so positions are
        /// offsets from the top-left corner. A Visible value of 0 collapses a control and any other
        /// integer shows it. The title label defaults to hidden and the other controls to shown.
        /// </summary>
        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Position.ini"))
            {
                return;
            }
            GetIniFile tmp = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            try
            {
                // The window, the base border and the background image read the same Width and
                // Height pair, 640 by 390 by default, so they keep the same size.
                this.Width = tmp.GetIntValue("MultiCastPanel_Background", "Width", 640);
                this.Height = tmp.GetIntValue("MultiCastPanel_Background", "Height", 390);
                brBase.Width = tmp.GetIntValue("MultiCastPanel_Background", "Width", 640);
                brBase.Height = tmp.GetIntValue("MultiCastPanel_Background", "Height", 390);
                imBackground.Width = tmp.GetIntValue("MultiCastPanel_Background", "Width", 640);
                imBackground.Height = tmp.GetIntValue("MultiCastPanel_Background", "Height", 390);

                // Convert.ToBoolean on an int is true for any nonzero value, so for example a
                // Visible of 2 also shows the label.
                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_TitleLabel", "Visible", 0)))
                {
                    LabTitle.Visibility = System.Windows.Visibility.Visible;  
                }
                else
                {
                    LabTitle.Visibility = System.Windows.Visibility.Collapsed;
                }
                LabTitle.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_TitleLabel", "Left", 253), tmp.GetIntValue("MultiCastPanel_TitleLabel", "Top", 77), 0, 0);

                BrushConverter bConvert = new BrushConverter();
                string foreground_color = tmp.GetStrValue("MultiCastPanel_TitleLabel", "Foreground", "#FFFFFFFF");
                LabTitle.FontSize = tmp.GetIntValue("MultiCastPanel_TitleLabel", "FontSize", 18);
                LabTitle.Width = tmp.GetIntValue("DocSharePanel_TitleLabel", "Width", 387);
                LabTitle.Height = tmp.GetIntValue("MultiCastPanel_TitleLabel", "Height", 32);
                // BrushConverter throws on a colour string it cannot parse. The catch below then
                // leaves every control after this line at its XAML values.
                LabTitle.Foreground = (SolidColorBrush)bConvert.ConvertFrom(foreground_color);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_CloseButton", "Visible", 1)))
                {
                    imClose.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imClose.Visibility = System.Windows.Visibility.Collapsed;
                }
                imClose.Width = tmp.GetIntValue("MultiCastPanel_CloseButton", "Width", 16);
                imClose.Height = tmp.GetIntValue("MultiCastPanel_CloseButton", "Height", 16);
                imClose.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_CloseButton", "Left", 592), tmp.GetIntValue("MultiCastPanel_CloseButton", "Top", 20), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_MinButton", "Visible", 1)))
                {
                    imMin.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imMin.Visibility = System.Windows.Visibility.Collapsed;
                }
                imMin.Width = tmp.GetIntValue("MultiCastPanel_MinButton", "Width", 16);
                imMin.Height = tmp.GetIntValue("MultiCastPanel_MinButton", "Height", 16);
                imMin.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_MinButton", "Left", 562), tmp.GetIntValue("MultiCastPanel_MinButton", "Top", 20), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_AboutButton", "Visible", 1)))
                {
                    imAbout.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imAbout.Visibility = System.Windows.Visibility.Collapsed;
                }
                imAbout.Width = tmp.GetIntValue("MultiCastPanel_AboutButton", "Width", 16);
                imAbout.Height = tmp.GetIntValue("MultiCastPanel_AboutButton", "Height", 16);
                imAbout.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_AboutButton", "Left", 532), tmp.GetIntValue("MultiCastPanel_AboutButton", "Top", 20), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_ServerView", "Visible", 1)))
                {
                    brAttendeeList.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    brAttendeeList.Visibility = System.Windows.Visibility.Collapsed;
                }
                brAttendeeList.Width = tmp.GetIntValue("MultiCastPanel_ServerView", "Width", 606);
                brAttendeeList.Height = tmp.GetIntValue("MultiCastPanel_ServerView", "Height", 244);
                brAttendeeList.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_ServerView", "Left", 13), tmp.GetIntValue("MultiCastPanel_ServerView", "Top", 133), 0, 0);
                
                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_SelectAllButton", "Visible", 1)))
                {
                    chkSelectAll.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    chkSelectAll.Visibility = System.Windows.Visibility.Collapsed;
                }
                chkSelectAll.Width = tmp.GetIntValue("MultiCastPanel_SelectAllButton", "Width", 16);
                chkSelectAll.Height = tmp.GetIntValue("MultiCastPanel_SelectAllButton", "Height", 16);
                chkSelectAll.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_SelectAllButton", "Left", 40), tmp.GetIntValue("MultiCastPanel_SelectAllButton", "Top", 88), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_PauseAllButton", "Visible", 1)))
                {
                    imPauseAll.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imPauseAll.Visibility = System.Windows.Visibility.Collapsed;
                }
                imPauseAll.Width = tmp.GetIntValue("MultiCastPanel_PauseAllButton", "Width", 32);
                imPauseAll.Height = tmp.GetIntValue("MultiCastPanel_PauseAllButton", "Height", 32);
                imPauseAll.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_PauseAllButton", "Left", 347), tmp.GetIntValue("MultiCastPanel_PauseAllButton", "Top", 76), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_PlayAllButton", "Visible", 1)))
                {
                    imPlayAll.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imPlayAll.Visibility = System.Windows.Visibility.Collapsed;
                }
                imPlayAll.Width = tmp.GetIntValue("MultiCastPanel_PlayAllButton", "Width", 32);
                imPlayAll.Height = tmp.GetIntValue("MultiCastPanel_PlayAllButton", "Height", 32);
                imPlayAll.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_PlayAllButton", "Left", 389), tmp.GetIntValue("MultiCastPanel_PlayAllButton", "Top", 76), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_StopAllButton", "Visible", 1)))
                {
                    imStopAll.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imStopAll.Visibility = System.Windows.Visibility.Collapsed;
                }
                imStopAll.Width = tmp.GetIntValue("MultiCastPanel_StopAllButton", "Width", 32);
                imStopAll.Height = tmp.GetIntValue("MultiCastPanel_StopAllButton", "Height", 32);
                imStopAll.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_StopAllButton", "Left", 431), tmp.GetIntValue("MultiCastPanel_StopAllButton", "Top", 76), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_SettingButton", "Visible", 1)))
                {
                    imSetting.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imSetting.Visibility = System.Windows.Visibility.Collapsed;
                }
                imSetting.Width = tmp.GetIntValue("MultiCastPanel_SettingButton", "Width", 32);
                imSetting.Height = tmp.GetIntValue("MultiCastPanel_SettingButton", "Height", 32);
                imSetting.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_SettingButton", "Left", 555), tmp.GetIntValue("MultiCastPanel_SettingButton", "Top", 76), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_LabSelectingCount", "Visible", 1)))
                {
                    LabSelectingCount.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    LabSelectingCount.Visibility = System.Windows.Visibility.Collapsed;
                }
                LabSelectingCount.Width = tmp.GetIntValue("MultiCastPanel_LabSelectingCount", "Width", 40);
                LabSelectingCount.Height = tmp.GetIntValue("MultiCastPanel_LabSelectingCount", "Height", 30);
                LabSelectingCount.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_LabSelectingCount", "Left", 107), tmp.GetIntValue("MultiCastPanel_LabSelectingCount", "Top", 77), 0, 0);

                if (Convert.ToBoolean(tmp.GetIntValue("MultiCastPanel_LabSelecting", "Visible", 1)))
                {
                    LabSelecting.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    LabSelecting.Visibility = System.Windows.Visibility.Collapsed;
                }
                LabSelecting.Width = tmp.GetIntValue("MultiCastPanel_LabSelecting", "Width", 205);
                LabSelecting.Height = tmp.GetIntValue("MultiCastPanel_LabSelecting", "Height", 30);
                LabSelecting.Margin = new Thickness(tmp.GetIntValue("MultiCastPanel_LabSelecting", "Left", 143), tmp.GetIntValue("MultiCastPanel_LabSelecting", "Top", 77), 0, 0);
            }
            catch { ;}
            // Dispose sits after the catch, so it runs whether or not a read inside the try threw.
            tmp.Dispose();
            tmp = null;
        }

        /// <summary>
        /// Shows the pressed picture and then ends the application. The Alt+F4 command and the
        /// window message hook call this with a null event argument, which works because e is never
        /// read.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imClose.Source = i;
            TerminalProcessByForce();
        }

        /// <summary>
        /// The order is fixed. The flag is set and the windows are hidden, every playing or paused
        /// row is stopped, every row that is not disconnected is logged out, and settings are
        /// saved. Only then is the process killed. Kill ends the process at once, so no Closing
        /// handlers or later code run, and anything that must persist has to be written before it.
        /// </summary>
        private void TerminalProcessByForce()
        {
            // Setting InitWindow.m_bClosing first means any code that reads the flag sees the
            // shutdown as started before the windows disappear.
            InitWindow.m_bClosing = true;
            Hide();

            if (InitWindow.m_AdmControlPanel != null)
                InitWindow.m_AdmControlPanel.Hide();

            if (InitWindow.m_NewAdmControlPanel != null)
                InitWindow.m_NewAdmControlPanel.Hide();

            // Stop commands go to every streaming row in this first loop, before any logout is
            // sent in the second.
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox attendee_info = (MultiCastAttendeeInfoForListBox)item;
                if (attendee_info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PLAYING
                    || attendee_info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PAUSING)
                {
                    attendee_info.imStop_Click();
                }
            }
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox attendee_info = (MultiCastAttendeeInfoForListBox)item;
                if (attendee_info.NSSServerRecord.m_Server.ConnectStatus != NSSServer.CONNECT_STATUS_DISCONNECTED)
                {
                    attendee_info.imLogout_Click();
                }
            }

            // Settings are written here because Kill leaves no later chance to save them.
            SaveSetting();
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            currentProcess.Kill();
        }

        private void SaveSetting()
        {
            AppSetting.SaveSetting(m_Setting);
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {  
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imClose.Source = i;
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imClose.Source = i;
        }

        /// <summary>
        /// Each click replaces the About window: an existing one is closed and a new one built, so
        /// at most one is open from this panel. The band, IP address and SSID labels are collapsed,
        /// and the version label and number are moved to the left and centred vertically.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imAbout.Source = i;
            if (af == null)
                af = new AboutForm();
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            af.lbBand.Visibility = Visibility.Collapsed;
            af.lbRadioBand.Visibility = Visibility.Collapsed;
            af.lbIPAddr.Visibility = Visibility.Collapsed;
            af.lbIPAddress.Visibility = Visibility.Collapsed;
            af.lbSSID.Visibility = Visibility.Collapsed;
            af.lbSSIDName.Visibility = Visibility.Collapsed;
            af.lbVersion.VerticalAlignment = VerticalAlignment.Center;
            af.lbVersionNum.VerticalAlignment = VerticalAlignment.Center;
            af.lbVersion.HorizontalAlignment = HorizontalAlignment.Left;
            af.lbVersionNum.HorizontalAlignment = HorizontalAlignment.Left;
            af.lbVersion.Margin = new Thickness(17, 0, 0, 0);
            af.lbVersionNum.Margin = new Thickness(139, 0, 0, 0);
            af.Show();
        }

        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imAbout.Source = i;
        }

        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imAbout.Source = i;
        }

        /// <summary>
        /// Checks each row's box that is not checked yet. Setting IsChecked raises that box's
        /// Checked event, so AttendeeListSelect_Checked updates the colour, the state and the
        /// counter for each row. Rows whose checkbox has not been stored yet are skipped and stay
        /// unselected.
        /// </summary>
        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info != null)
                {
                    if (!info.SelectBtState)
                    {
                        if (info.SelectBt != null)
                        {
                            info.SelectBt.IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks each selected row's box. The Unchecked event then runs
        /// AttendeeListSelect_Unchecked per row, which restores the colour and lowers the counter.
        /// Rows without a stored checkbox are skipped.
        /// </summary>
        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                ListBoxItem list_box_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                if (info != null)
                {
                    if (info.SelectBtState)
                    {
                        if (info.SelectBt != null)
                        {
                            info.SelectBt.IsChecked = false;

                        }

                    }
                }
            }
        }

        /// <summary>
        /// For every checked row that is playing, imPlay_Click is called. That is the same call the
        /// row's own play button makes, and the row button shows a pause picture when the row is
        /// playing. Rows that are paused, stopped or unchecked are left alone.
        /// </summary>
        private void imPauseAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imPauseAll.Source = i;
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;

                if (info != null)
                {
                    if (info.SelectBt != null)
                    {
                        if (info.SelectBtState && info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PLAYING)
                            info.imPlay_Click();
                    }
                }
            }
        }

        private void imPauseAll_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imPauseAll.Source = i;
        }

        private void imPauseAll_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imPauseAll.Source = i;
        }

        /// <summary>
        /// Calls imPlay_Click on checked rows that are stopped or paused. Rows that are already
        /// playing are skipped, so a second click does not toggle them.
        /// </summary>
        private void imPlayAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imPlayAll.Source = i;
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info != null)
                {
                    if (info.SelectBt != null)
                    {
                        if (info.SelectBtState)
                        {
                            if ((info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_STOPPED) || (info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PAUSING))
                                info.imPlay_Click();
                        }
                    }
                }
            }
        }

        private void imPlayAll_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imPlayAll.Source = i;
        }

        private void imPlayAll_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imPlayAll.Source = i;
        }

        /// <summary>
        /// Sends stop to every checked row that has a stored checkbox, whatever its current feature
        /// status.
        /// </summary>
        private void imStopAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imStopAll.Source = i;
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info != null)
                {
                    if (info.SelectBt != null)
                    {
                        if (info.SelectBtState)
                        {
                            info.imStop_Click();
                        }
                    }
                }
            }
        }

        private void imStopAll_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imStopAll.Source = i;
        }

        private void imStopAll_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imStopAll.Source = i;
        }

        /// <summary>
        /// Opens AdvancedOptions as a modal dialog. When the default server reports
        /// isRxControlBackChannel, the USB back-channel and remote-cursor options are switched off
        /// on the dialog before it shows. ShowDialog blocks until the user closes it.
        /// </summary>
        private void imSetting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\setup_p.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imSetting.Source = i;
            AdvancedOptions sf = new AdvancedOptions();
            if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                sf.isAllowUSBBackChannel = false;
                sf.isAllowRemoteCursor = false;
            }
            sf.ShowDialog();
            sf.Close();
            sf = null;
        }

        private void imSetting_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\setup.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imSetting.Source = i;
        }

        private void imSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\setup_o.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imSetting.Source = i;
        }

        /// <summary>
        /// Finds the row that owns an image control by comparing references. The image's template
        /// name chooses which row field to compare, so a connect image is compared only with
        /// ConnectBt. Returns null when the name is not one of the five handled, or when no row has
        /// stored this image yet.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findMultiCastAttendListInfo(System.Windows.Controls.Image image)
        {
            MultiCastAttendeeInfoForListBox attendee_info = null;
            String name = image.Name.ToString();
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                ListBoxItem list_box_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;

                if (name.Equals("imAttendeeListConnect"))
                {
                    if (info.ConnectBt == image)
                    {
                        attendee_info = info;
                        break;
                    }
                }

                else if (name.Equals("imAttendeeListDisConnect"))
                {
                    if (info.DisConnectBt == image)
                    {
                        attendee_info = info;
                        break;
                    }
                }

                else if (name.Equals("imAttendeeListPlay"))
                {
                    if (info.PlayBt == image)
                    {
                        attendee_info = info;
                        break;
                    }
                }

                else if (name.Equals("imAttendeeListStop"))
                {
                    if (info.StopBt == image)
                    {
                        attendee_info = info;
                        break;
                    }
                }

                else if (name.Equals("imAttendeeListMute"))
                {
                    if (info.MuteBt == image)
                    {
                        attendee_info = info;
                        break;
                    }
                }
            }

            return attendee_info;
        }

        /// <summary>
        /// Finds the row whose stored VolumeSr is this exact slider instance, or returns null when
        /// none is.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findMultiCastAttendListInfo(System.Windows.Controls.Slider slider)
        {
            if (slider == null)
                return null;

            MultiCastAttendeeInfoForListBox attendee_info = null;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info.VolumeSr == slider)
                {
                    attendee_info = info;
                    break;
                }
            }

            return attendee_info;
        }

        /// <summary>
        /// Finds the row whose stored SelectBt is this exact checkbox instance, or returns null
        /// when none is.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findMultiCastAttendListInfo(System.Windows.Controls.CheckBox check_box)
        {
            if (check_box == null)
                return null;

            MultiCastAttendeeInfoForListBox attendee_info = null;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info.SelectBt == check_box)
                {
                    attendee_info = info;
                    break;
                }
            }

            return attendee_info;
        }

        /// <summary>
        /// One handler serves every per-row image button. The sender's template name picks the
        /// action, and findMultiCastAttendListInfo finds the row by reference. The picture set
        /// before each action reflects the state before the click: for example, a playing row shows
        /// Pause_P and then imPlay_Click runs. Images with an empty name are ignored.
        /// </summary>
        private void imAttendeeList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            System.Windows.Controls.Image image = (System.Windows.Controls.Image)sender;
            String name = image.Name.ToString();
            if (!name.Equals(""))
            {
                MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(image);

                /****************************** Connect Bt ******************************/
                if (name.Equals("imAttendeeListConnect"))
                {
                    Uri image_uri;
                    // A connected row shows the connecting picture and an unconnected one shows
                    // the disconnect picture, and then imConnect_Click runs.
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_CONNECTED)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                    info.imConnect_Click();
                }

                /****************************** Disconnect Bt ******************************/
                else if (name.Equals("imAttendeeListDisConnect"))
                {
                    Uri image_uri;
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_CONNECTED)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                    info.imLogout_Click();
                }

                /****************************** Play Bt ******************************/
                else if (name.Equals("imAttendeeListPlay"))
                {
                    Uri image_uri;
                    if (info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PLAYING)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause_P.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play_P.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                    info.imPlay_Click();
                }

                /****************************** Stop Bt ******************************/
                else if (name.Equals("imAttendeeListStop"))
                {
                    Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop_P.png", UriKind.Absolute);
                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                    info.imStop_Click();
                }

                /****************************** Mute Bt ******************************/
                else if (name.Equals("imAttendeeListMute"))
                {
                    // Mute toggles a local flag. Unmuting sends SetAudioMute with 0 and puts the
                    // slider back to the remembered VolumeValue. Muting sends 1 and moves the
                    // slider to 1, the value this panel treats as muted. VolumeValue is not
                    // changed while muted, so unmuting can restore it: for example, volume 7,
                    // mute, then unmute returns the slider to 7.
                    Uri image_uri;
                    if (info.IsMute)
                    {
                        setAudioMute(0, info.NSSServerRecord.m_Server);
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Volume.png", UriKind.Absolute);
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                        info.IsMute = false;
                        info.VolumeSr.Value = info.VolumeValue;
                    }
                    else
                    {
                        setAudioMute(1, info.NSSServerRecord.m_Server);
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png", UriKind.Absolute);
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                        info.IsMute = true;
                        info.VolumeSr.Value = 1;

                    }

                    // The picture is set on MuteBt rather than on the sender, which is the same
                    // control when the mute image was clicked.
                    ImageSource image_source = new BitmapImage(image_uri);
                    info.MuteBt.Source = image_source;
                }
            }
        }

        /// <summary>
        /// Restores the normal picture of a row button. The same state tests as in the press
        /// handler choose the picture, so it matches the row's connection, playback or mute state.
        /// </summary>
        private void imAttendeeList_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image image = (System.Windows.Controls.Image)sender;
            String name = image.Name.ToString();
            if (!name.Equals(""))
            {
                MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(image);

                /****************************** Connect Bt ******************************/
                if (name.Equals("imAttendeeListConnect"))
                {
                    Uri image_uri;
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_CONNECTED)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Disconnect Bt ******************************/
                else if (name.Equals("imAttendeeListDisConnect"))
                {
                    Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);
                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Play Bt ******************************/
                else if (name.Equals("imAttendeeListPlay"))
                {
                    Uri image_uri;
                    if (info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PLAYING)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Stop Bt ******************************/
                else if (name.Equals("imAttendeeListStop"))
                {
                    Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png", UriKind.Absolute);
                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Mute Bt ******************************/
                else if (name.Equals("imAttendeeListMute"))
                {
                    Uri image_uri;
                    if (info.IsMute)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Volume.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    info.MuteBt.Source = image_source;
                }
            }
        }

        /// <summary>
        /// Shows the hover picture of a row button, chosen by connection, playback or mute state in
        /// the same way as the leave and press handlers.
        /// </summary>
        private void imAttendeeList_MouseEnter(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image image = (System.Windows.Controls.Image)sender;
            String name = image.Name.ToString();
            if (!name.Equals(""))
            {
                MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(image);

                /****************************** Connect Bt ******************************/
                if (name.Equals("imAttendeeListConnect"))
                {
                    Uri image_uri;
                    if (info.NSSServerRecord.m_Server.ConnectStatus == NSSServer.CONNECT_STATUS_CONNECTED)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Disconnect Bt ******************************/
                else if (name.Equals("imAttendeeListDisConnect"))
                {
                    Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png", UriKind.Absolute);
                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Play Bt ******************************/
                else if (name.Equals("imAttendeeListPlay"))
                {
                    Uri image_uri;
                    if (info.NSSServerRecord.m_Server.FeatureStatus == NSSServer.FEATURE_STATUS_PLAYING)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause_O.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play_O.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Stop Bt ******************************/
                else if (name.Equals("imAttendeeListStop"))
                {
                    Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop_O.png", UriKind.Absolute);
                    ImageSource image_source = new BitmapImage(image_uri);
                    image.Source = image_source;
                }

                /****************************** Mute Bt ******************************/
                else if (name.Equals("imAttendeeListMute"))
                {
                    Uri image_uri;
                    if (info.IsMute)
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute_O.png", UriKind.Absolute);
                    else
                        image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Volume_O.png", UriKind.Absolute);

                    ImageSource image_source = new BitmapImage(image_uri);
                    info.MuteBt.Source = image_source;
                }
            }
        }

        /// <summary>
        /// Sends the slider position as the new volume once the button is released, cut to an int:
        /// for example, 7.8 becomes 7. A value of exactly 1 marks the row muted and any other value
        /// unmuted, and VolumeValue stores the value, including 1. The mute picture and tooltip are
        /// then set to match IsMute.
        /// </summary>
        private void AttendeeListVolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Slider slider = (System.Windows.Controls.Slider)sender;

            MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(slider);

            if (info == null)
                return;
           
            double tmp = info.VolumeSr.Value;
            // The cast drops the fraction, so values from 1.0 up to just below 2.0 all give 1 and
            // count as muted.
            int i = (int)tmp;
       
            setAudioVolume(i, info.NSSServerRecord.m_Server);
            if (i == 1)
                info.IsMute = true;
            else
                info.IsMute = false;
            info.VolumeValue = i;

            if (info.IsMute)
            {
                setAudioMute(0, info.NSSServerRecord.m_Server);
                Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png", UriKind.Absolute);
                info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                ImageSource image_source = new BitmapImage(image_uri);
                info.MuteBt.Source = image_source;
            }
            else
            {
                Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Volume.png", UriKind.Absolute);
                info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                ImageSource image_source = new BitmapImage(image_uri);
                info.MuteBt.Source = image_source;
            }
        }

        /// <summary>
        /// Marks the row selected, paints its template border with the selected colour and raises
        /// the counter, keeping it at most the row count. The SelectBtState test makes a repeated
        /// Checked event for a row that is already selected do nothing. For example, with 3 rows
        /// and the counter at 3, a further Checked leaves it at 3.
        /// </summary>
        private void AttendeeListSelect_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox check_box = (System.Windows.Controls.CheckBox)sender;

            MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(check_box);

            if (info != null)
            {
                ListBoxItem list_box_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info) as ListBoxItem;

                if (!info.SelectBtState)
                {
                    info.SelectColor = "Blue";
                    info.SelectBtState = true;
                    String color = "#FF727171";
                    // The border is looked up in the generated template each time. When the
                    // container is not generated, the lookup returns null and only the state and
                    // the counter change.
                    Border border_layer = FindBorderFromAttendeeList(info, "brAttendeeListBorder");

                    if (border_layer != null)
                    {
                        BrushConverter bConvert = new BrushConverter();
                        border_layer.Background = bConvert.ConvertFrom(color) as SolidColorBrush;
                    }

                    if (selected_row_count >= AttendeeList.Items.Count)
                    {
                        selected_row_count = AttendeeList.Items.Count;
                    }
                    else
                    {
                        selected_row_count++;
                    }
                    LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
                }
            }
        }

        /// <summary>
        /// Clears the row's selection, restores the border colour and lowers the counter, which
        /// stays at 0 at the lowest. The SelectBtState test stops a repeated Unchecked from
        /// lowering the counter twice.
        /// </summary>
        private void AttendeeListSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox check_box = (System.Windows.Controls.CheckBox)sender;

            MultiCastAttendeeInfoForListBox info = findMultiCastAttendListInfo(check_box);

            if (info != null)
            {
                ListBoxItem list_box_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(info) as ListBoxItem;

                if (info.SelectBtState)
                {
                    info.SelectColor = "Red";
                    info.SelectBtState = false;
                    Border border_layer = FindBorderFromAttendeeList(info, "brAttendeeListBorder");
                    String color = "#FF595757";

                    if (border_layer != null)
                    { 
                        BrushConverter bConvert = new BrushConverter();
                        border_layer.Background = bConvert.ConvertFrom(color) as SolidColorBrush;
                    }

                    if (selected_row_count >= 1)
                    {
                        selected_row_count--;
                    }
                    else
                    {
                        selected_row_count = 0;
                    }
                    LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type
        /// childItem. Each child is tested before its own children are searched, and null comes
        /// back when none matches. The callers rely on the first ContentPresenter below a
        /// ListBoxItem being the one that hosts the row's data template.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up a named Border inside a row's generated data template. ContainerFromItem
        /// returns null until the ListBox has generated that row's container, for example right
        /// after the row is added, and then null comes back. The direct cast throws if the named
        /// element exists but is not a Border.
        /// </summary>
        private System.Windows.Controls.Border FindBorderFromAttendeeList(MultiCastAttendeeInfoForListBox item, String name)
        {
            ListBoxItem list_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (list_item == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter content_presenter = FindVisualChild<ContentPresenter>(list_item);
            if (content_presenter == null)
                return null;

            DataTemplate dataTemplate = content_presenter.ContentTemplate;
            Border border = (Border)dataTemplate.FindName(name, content_presenter);
            return border;
        }

        /// <summary>
        /// Same lookup as FindBorderFromAttendeeList, for an Image that serves as a row button.
        /// Returns null when the container, the presenter or the name is missing.
        /// </summary>
        private System.Windows.Controls.Image FindImageButtonFromAttendeeList(MultiCastAttendeeInfoForListBox item, String name)
        {
            ListBoxItem list_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (list_item == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter content_presenter = FindVisualChild<ContentPresenter>(list_item);
            if (content_presenter == null)
                return null;

            DataTemplate dataTemplate = content_presenter.ContentTemplate;
            System.Windows.Controls.Image button = (System.Windows.Controls.Image)dataTemplate.FindName(name, content_presenter);
            return button;
        }

        /// <summary>
        /// Same lookup for the row's selection CheckBox. The cast throws if the named element is of
        /// another type.
        /// </summary>
        private System.Windows.Controls.CheckBox FindCheckBoxFromAttendeeList(MultiCastAttendeeInfoForListBox item, String name)
        {
            ListBoxItem list_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (list_item == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter content_presenter = FindVisualChild<ContentPresenter>(list_item);
            if (content_presenter == null)
                return null;

            DataTemplate dataTemplate = content_presenter.ContentTemplate;
            System.Windows.Controls.CheckBox checkbox = (System.Windows.Controls.CheckBox)dataTemplate.FindName(name, content_presenter);
            return checkbox;
        }

        /// <summary>
        /// Same lookup for the row's volume Slider, returning null until the container has been
        /// generated.
        /// </summary>
        private System.Windows.Controls.Slider FindSliderFromAttendeeList(MultiCastAttendeeInfoForListBox item, String name)
        {

            ListBoxItem list_item = AttendeeList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (list_item == null)
                return null;

            if (name == null || name.Equals(""))
                return null;

            ContentPresenter content_presenter = FindVisualChild<ContentPresenter>(list_item);
            if (content_presenter == null)
                return null;

            DataTemplate dataTemplate = content_presenter.ContentTemplate;
            System.Windows.Controls.Slider slider = (System.Windows.Controls.Slider)dataTemplate.FindName(name, content_presenter);
            return slider;
        }

        /// <summary>
        /// Finds the first row with the same address as current_info and handles each of its seven
        /// controls. A control that is not stored yet is looked up in the template and stored only
        /// if found. Handlers are attached at most once, guarded by the addEventHandler flags,
        /// which matters because the timer calls this every second. Tooltips are set when a control
        /// is first stored or first hooked.
        /// </summary>
        private void AddEventsHandlerToAttendListInfo(MultiCastAttendeeInfoForListBox current_info)
        {
            if (current_info == null)
                return;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info.NSSServerRecord.m_Record.m_Address.Equals(current_info.NSSServerRecord.m_Record.m_Address))
                {
                    System.Windows.Controls.Image connect_button, disconnect_button, play_button, stop_button, mute_button;
                    System.Windows.Controls.Slider volume_slider;
                    System.Windows.Controls.CheckBox select_checkbok;

                    // Two paths: if the control is not stored, it is looked up, hooked if its flag
                    // is false, and stored. If it is already stored but not hooked, the handlers
                    // go on the stored control.
                    if (info.ConnectBt == null)
                    {
                        connect_button = FindImageButtonFromAttendeeList(info, "imAttendeeListConnect");
                        if (connect_button != null)
                        {
                            if (!info.addEventHandler_ConnectBt)
                            {
                                connect_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                                connect_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                                connect_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                                info.addEventHandler_ConnectBt = true;
                            }
                            info.ConnectBt = connect_button;
                            info.ConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_CONNECT_BUTTON", "MultiCastPanel", "Connect");
                        }
                    }
                    else
                    {
                        if (!info.addEventHandler_ConnectBt)
                        {
                            info.ConnectBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            info.ConnectBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            info.ConnectBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_ConnectBt = true;
                            info.ConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_CONNECT_BUTTON", "MultiCastPanel", "Connect");
                        }
                    }

                    // The disconnect button gets the same treatment, but its flag is not part of
                    // the binding timer's test, so finding it is not required for the toolbar to
                    // be enabled.
                    if (info.DisConnectBt == null)
                    {
                        disconnect_button = FindImageButtonFromAttendeeList(info, "imAttendeeListDisConnect");
                        if (disconnect_button != null)
                        {
                            if (!info.addEventHandler_DisConnectBt)
                            {
                                disconnect_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                                disconnect_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                                disconnect_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                                info.addEventHandler_DisConnectBt = true;
                            }

                            info.DisConnectBt = disconnect_button;
                            info.DisConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_DISCONNECT_BUTTON", "MultiCastPanel", "Disconnect");
                        }


                    }
                    else
                    {
                        if (!info.addEventHandler_DisConnectBt)
                        {
                            info.DisConnectBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            info.DisConnectBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            info.DisConnectBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_DisConnectBt = true;
                            info.DisConnectBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_DISCONNECT_BUTTON", "MultiCastPanel", "Disconnect");
                        }
                    }

                    if (info.PlayBt == null)
                    {
                        play_button = FindImageButtonFromAttendeeList(info, "imAttendeeListPlay");
                        if (play_button != null)
                        {
                            if (!info.addEventHandler_PlayBt)
                            {
                                play_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                                play_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                                play_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                                info.addEventHandler_PlayBt = true;
                            }
                            info.PlayBt = play_button;
                            info.PlayBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PLAY", "MultiCastPanel", "Play");
                        }
                    }
                    else
                    {
                        if (!info.addEventHandler_PlayBt)
                        {
                            info.PlayBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            info.PlayBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            info.PlayBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_PlayBt = true;
                            info.PlayBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PLAY", "MultiCastPanel", "Play");
                        }
                    }

                    if (info.StopBt == null)
                    {
                        stop_button = FindImageButtonFromAttendeeList(info, "imAttendeeListStop");
                        if (stop_button != null)
                        {
                            if (!info.addEventHandler_StopBt)
                            {
                                stop_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                                stop_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                                stop_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                                info.addEventHandler_StopBt = true;
                            }

                            info.StopBt = stop_button;
                            info.StopBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_STOP_BUTTON", "MultiCastPanel", "Stop");
                        }
                    }
                    else
                    {
                        if (!info.addEventHandler_StopBt)
                        {
                            info.StopBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            info.StopBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            info.StopBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_StopBt = true;
                            info.StopBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_STOP_BUTTON", "MultiCastPanel", "Stop");
                        }
                    }

                    if (info.MuteBt == null)
                    {
                        mute_button = FindImageButtonFromAttendeeList(info, "imAttendeeListMute");
                        if (mute_button != null)
                        {
                            if (!info.addEventHandler_MuteBt)
                            {
                                mute_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                                mute_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                                mute_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                                info.addEventHandler_MuteBt = true;
                            }
                            info.MuteBt = mute_button;
                            info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                        }
                    }
                    else
                    {
                        if (!info.addEventHandler_MuteBt)
                        {
                            info.MuteBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            info.MuteBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            info.MuteBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_MuteBt = true;
                            info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                        }
                    }

                    if (info.VolumeSr == null)
                    {
                        volume_slider = FindSliderFromAttendeeList(info, "srAttendeeListVolume");
                        if (volume_slider != null)
                        {
                            if (!info.addEventHandler_VolumeSr)
                            {
                                // The tunnelling preview event reaches this handler even when the
                                // slider's own parts handle the button-up, so the volume is sent
                                // when the user lets go of the thumb or the track.
                                volume_slider.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                                info.addEventHandler_VolumeSr = true;
                            }
                            info.VolumeSr = volume_slider;
                            info.VolumeSr.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_VOLUME_SLIDER", "MultiCastPanel", "Volume");
                        }
                    }
                    else
                    {
                        if (!info.addEventHandler_VolumeSr)
                        {
                            info.VolumeSr.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                            info.addEventHandler_VolumeSr = true;
                            info.VolumeSr.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_VOLUME_SLIDER", "MultiCastPanel", "Volume");
                        }
                    }

                    if (info.SelectBt == null)
                    {
                        // The select checkbox gets Checked and Unchecked handlers but no tooltip,
                        // unlike the image buttons above.
                        select_checkbok = FindCheckBoxFromAttendeeList(info, "cbAttendeeListSelect");
                        if (select_checkbok != null)
                        {
                            if (!info.addEventHandler_SelectCb)
                            {
                                select_checkbok.Checked += new RoutedEventHandler(AttendeeListSelect_Checked);
                                select_checkbok.Unchecked += new RoutedEventHandler(AttendeeListSelect_Unchecked);
                                info.addEventHandler_SelectCb = true;
                            }
                            info.SelectBt = select_checkbok;
                        }
                    }
                    else
                    {
                        if (!info.addEventHandler_SelectCb)
                        {
                            info.SelectBt.Checked += new RoutedEventHandler(AttendeeListSelect_Checked);
                            info.SelectBt.Unchecked += new RoutedEventHandler(AttendeeListSelect_Unchecked);
                            info.addEventHandler_SelectCb = true;
                        }
                    }

                    // Only the first row with a matching address is handled, and the rest of the
                    // list is not visited.
                    break;
                }
            }
        }

        /// <summary>
        /// Visits the rows whose checkbox is checked and reads each server name.
        /// </summary>
        private void printLogForSelectedRow()
        {
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info != null)
                {
                    if (info.SelectBt != null)
                    {
                        bool? ischecked = info.SelectBt.IsChecked;
                        if (ischecked.GetValueOrDefault() == true && ischecked.HasValue)
                        {
                            String ServerName = info.ServerName;
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Adds count made-up rows named testing_data(i). Each row's address ends in first and i
        /// joined as text: for example, first 23 and count 10 give endings 230 to 239.
        /// </summary>
        private void testingSlidingBar(int count, int first)
        {
            for (int i = 0; i < count; i++)
            {
                testingDataToSlidingBar("testing_data(" + i + ")", "192.168.1." + first + "" + i);
            }
        }

        /// <summary>
        /// Builds a row like addDiscoverBelongingRecord does, but from a made-up record with
        /// DiscoveryWay_INVALIDE, and without storing it in mRecords. Such a row is removed at the
        /// next sweep that finds any record, unless a discovery report carries the same address.
        /// </summary>
        private void testingDataToSlidingBar(String name, String ip_address)
        {
            BelongingsRecordManaged belongingsRecord_Server = new BelongingsRecordManaged();
            belongingsRecord_Server.m_Address = ip_address;
            belongingsRecord_Server.m_bValid = true;
            belongingsRecord_Server.m_Port = 6618;
            belongingsRecord_Server.m_WantedFeature = 2048;
            // The state and the discovery way mark the record as not coming from a live scan. The
            // binding timer still wires the row like any other.
            belongingsRecord_Server.m_DiscoveringState = BelongingsState.STATE_DISAPPEAR;
            belongingsRecord_Server.m_CommWay = DiscoveryWay.DiscoveryWay_INVALIDE;
            belongingsRecord_Server.m_Password = "";
            belongingsRecord_Server.m_Name = name;

            nSSServerRecord nSSServerRecordInfo = new nSSServerRecord(belongingsRecord_Server, new NSSServer(InitWindow.SettingFolder + "PMPlayer.log"), m_ScreenMirror);
            nSSServerRecordInfo.m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            nSSServerRecordInfo.m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);
            FeatureStatusChangedEventHandler featureHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
            nSSServerRecordInfo.m_Server.FeatureStatusChanged += featureHandler;

            MultiCastAttendeeInfoForListBox attendee_info = new MultiCastAttendeeInfoForListBox();
            attendee_info.ServerName = belongingsRecord_Server.m_Name;
            attendee_info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
            attendee_info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
            attendee_info.StopPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Stop.png"));
            attendee_info.MutePicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png"));
            attendee_info.VolumeValue = 1;
            attendee_info.NSSServerRecord = nSSServerRecordInfo;
            attendee_info.SelectColor = "Red";
            attendee_info.SelectBtState = false;
            attendee_info.addEventHandler_SelectCb = false;
            attendee_info.addEventHandler_ConnectBt = false;
            attendee_info.addEventHandler_PlayBt = false;
            attendee_info.addEventHandler_StopBt = false;
            attendee_info.addEventHandler_MuteBt = false;
            attendee_info.addEventHandler_VolumeSr = false;
            attendee_info.IsMute = false;
            AttendeeList.Items.Add(attendee_info);

            LabSelectingCount.Content = selected_row_count + "/" + AttendeeList.Items.Count;
        }

        /// <summary>
        /// Adds ten made-up rows through testingSlidingBar so the list's scrolling and wiring can
        /// be exercised without real receivers.
        /// </summary>
        private void imTest1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest1.Source = i;

            testingSlidingBar(10, 23);
        }

        private void imTest1_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest1.Source = i;
        }

        private void imTest1_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\About_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest1.Source = i;
        }

        /// <summary>
        /// Logs out every checked row whose server is not disconnected, leaving the rows in the
        /// list.
        /// </summary>
        private void imTest2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest2.Source = i;
            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;

                if (info != null)
                {
                    if (info.SelectBt != null)
                    {
                        if (info.SelectBtState && info.NSSServerRecord.m_Server.ConnectStatus != NSSServer.CONNECT_STATUS_DISCONNECTED)
                        {
                            info.imLogout_Click();
                        }
                    }
                }
            }
        }

        private void imTest2_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest2.Source = i;
        }

        private void imTest2_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest2.Source = i;
        }

        /// <summary>
        /// Runs printLogForSelectedRow over the checked rows.
        /// </summary>
        private void imTest3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest3.Source = i;

            printLogForSelectedRow();
        }

        private void imTest3_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest3.Source = i;
        }

        private void imTest3_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest3.Source = i;
        }

        /// <summary>
        /// Wires the controls of the first row only, because the loop body ends with break. Unlike
        /// AddEventsHandlerToAttendListInfo, it sets no tooltips and does not handle the disconnect
        /// button. The handler flags stop it from hooking a control twice.
        /// </summary>
        private void imTest4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest4.Source = i;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;

                if (info.ConnectBt == null)
                {
                    System.Windows.Controls.Image connect_button;
                    connect_button = FindImageButtonFromAttendeeList(info, "imAttendeeListConnect");
                    if (connect_button != null)
                    {
                        if (!info.addEventHandler_ConnectBt)
                        {
                            connect_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            connect_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            connect_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_ConnectBt = true;
                        }
                        info.ConnectBt = connect_button;
                    }
                }

                else
                {
                    if (!info.addEventHandler_ConnectBt)
                    {
                        info.ConnectBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.ConnectBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                        info.ConnectBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                        info.addEventHandler_ConnectBt = true;
                    }
                }

                if (info.PlayBt == null)
                {
                    System.Windows.Controls.Image play_button;
                    play_button = FindImageButtonFromAttendeeList(info, "imAttendeeListPlay");
                    if (play_button != null)
                    {
                        if (!info.addEventHandler_PlayBt)
                        {
                            play_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            play_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            play_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_PlayBt = true;
                        }
                        info.PlayBt = play_button;
                    }
                }

                else
                {
                    if (!info.addEventHandler_PlayBt)
                    {
                        info.PlayBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.PlayBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                        info.PlayBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                        info.addEventHandler_PlayBt = true;
                    }
                }

                if (info.StopBt == null)
                {
                    System.Windows.Controls.Image stop_button;
                    stop_button = FindImageButtonFromAttendeeList(info, "imAttendeeListStop");
                    if (stop_button != null)
                    {
                        if (!info.addEventHandler_StopBt)
                        {
                            stop_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            stop_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            stop_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_StopBt = true;
                        }

                        info.StopBt = stop_button;
                    }
                }

                else
                {
                    if (!info.addEventHandler_StopBt)
                    {
                        info.StopBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.StopBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                        info.StopBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                        info.addEventHandler_StopBt = true;
                    }
                }

                if (info.MuteBt == null)
                {
                    System.Windows.Controls.Image mute_button;
                    mute_button = FindImageButtonFromAttendeeList(info, "imAttendeeListMute");
                    if (mute_button != null)
                    {
                        if (!info.addEventHandler_MuteBt)
                        {
                            mute_button.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                            mute_button.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                            mute_button.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                            info.addEventHandler_MuteBt = true;
                        }
                        info.MuteBt = mute_button;
                    }
                }

                else
                {
                    if (!info.addEventHandler_MuteBt)
                    {
                        info.MuteBt.MouseLeftButtonDown += new MouseButtonEventHandler(imAttendeeList_MouseLeftButtonDown);
                        info.MuteBt.MouseEnter += new MouseEventHandler(imAttendeeList_MouseEnter);
                        info.MuteBt.MouseLeave += new MouseEventHandler(imAttendeeList_MouseLeave);

                        info.addEventHandler_MuteBt = true;
                    }
                }

                if (info.VolumeSr == null)
                {
                    System.Windows.Controls.Slider volume_slider;
                    volume_slider = FindSliderFromAttendeeList(info, "srAttendeeListVolume");
                    if (volume_slider != null)
                    {
                        if (!info.addEventHandler_VolumeSr)
                        {
                            volume_slider.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                            info.addEventHandler_VolumeSr = true;
                        }
                        info.VolumeSr = volume_slider;
                    }
                }

                else
                {
                    if (!info.addEventHandler_VolumeSr)
                    {
                        info.VolumeSr.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(AttendeeListVolumeSlider_MouseUp);
                        info.addEventHandler_VolumeSr = true;
                    }
                }

                if (info.SelectBt == null)
                {
                    System.Windows.Controls.CheckBox select_checkbok;
                    select_checkbok = FindCheckBoxFromAttendeeList(info, "cbAttendeeListSelect");
                    if (select_checkbok != null)
                    {
                        if (!info.addEventHandler_SelectCb)
                        {
                            select_checkbok.Checked += new RoutedEventHandler(AttendeeListSelect_Checked);
                            select_checkbok.Unchecked += new RoutedEventHandler(AttendeeListSelect_Unchecked);
                            info.addEventHandler_SelectCb = true;
                        }
                        info.SelectBt = select_checkbok;
                    }
                }

                else
                {
                    if (!info.addEventHandler_SelectCb)
                    {
                        info.SelectBt.Checked += new RoutedEventHandler(AttendeeListSelect_Checked);
                        info.SelectBt.Unchecked += new RoutedEventHandler(AttendeeListSelect_Unchecked);
                        info.addEventHandler_SelectCb = true;
                    }
                }

                break;
            }
        }

        private void imTest4_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest4.Source = i;
        }

        private void imTest4_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Exit_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imTest4.Source = i;
        }

        /// <summary>
        /// DragMove throws InvalidOperationException unless the left button is pressed, and the
        /// check makes sure it is.
        /// </summary>
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shows the pressed picture and minimizes the window. The hover handlers restore the
        /// normal picture afterwards.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min_P.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imMin.Source = i;
            WindowState = WindowState.Minimized;
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imMin.Source = i;
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri d = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Min_O.png", UriKind.Absolute);
            ImageSource i = new BitmapImage(d);
            imMin.Source = i;
        }

        /// <summary>
        /// Pushes local options to a server when its feature reaches the starting state. Servers
        /// older than version 1.0 get the USB back-channel and remote-cursor flags as commands,
        /// stopping at the first failing return code, which also skips the notification. For
        /// servers without isRxControlBackChannel, a cursor blending notification is then posted
        /// with the opposite of m_bRemoteCursorEnable: remote cursor on posts VALUE false, and off
        /// posts true.
        /// </summary>
        private void sendParametersToServer(NSSServer server)
        {
            if (server == null)
                return;

            int re_code = 0;
            // A server that is not logged in has no current record, and nothing is sent to it.
            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record == null)
                return;

            if (current_record.IsVersionLessThan(1, 0) == true)
            {
                // 1. USBBackchannel
                Dictionary<String, Object> out_parameters = new Dictionary<string, object>();
                out_parameters["Enable"] = m_Setting.m_bUSBBackChannelEnable;
                re_code = m_CommandAssistant.IssueTo(server.PlaybackController, "USBBackChannelEnable", out_parameters, 0, false, false);
                if (re_code != NSSServer.NSS_SUCCESS)
                    return;

                // 2. Remote Cursor
                out_parameters = new Dictionary<string, object>();
                out_parameters["Enable"] = m_Setting.m_bRemoteCursorEnable;
                re_code = m_CommandAssistant.IssueTo(server.PlaybackController, "RemoteCursorEnable", out_parameters, 0, false, false);
                if (re_code != NSSServer.NSS_SUCCESS)
                    return;
            }

            NotificationManagerManaged oNotificationManager = NotificationManagerManaged.defaultNotificationManager();
            if (!server.isRxControlBackChannel)
            {
                Dictionary<String, Object> notify_parameters = new Dictionary<string, object>();
                if (m_Setting.m_bRemoteCursorEnable) notify_parameters.Add("VALUE", false);
                else notify_parameters.Add("VALUE", true);
                oNotificationManager.PostNotification("PM_Desktop_Config_Cursor_Blending", notify_parameters);
            }
        }
      
        /// <summary>
        /// Returns the first row whose record address equals the record's address, or null. When
        /// rows share an address, the earlier row wins.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findInfoFromMultiCastAttendeeList(BelongingsRecordManaged record)
        {
            if (record == null)
                return null;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info != null)
                {
                    nSSServerRecord serverRecord = info.NSSServerRecord;
                    if (serverRecord != null && serverRecord.m_Record.m_Address.Equals(record.m_Address))
                    {
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first row whose server Equals the given one, which is reference equality
        /// unless NSSServer overrides Equals.
        /// </summary>
        private MultiCastAttendeeInfoForListBox findInfoFromMultiCastAttendeeList(NSSServer server)
        {
            if (server == null)
                return null;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox info = (MultiCastAttendeeInfoForListBox)item;
                if (info != null)
                {
                    nSSServerRecord serverRecord = info.NSSServerRecord;
                    if (serverRecord != null && serverRecord.m_Server.Equals(server))
                    {
                        return info;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Updates a row's pictures after a server event. MirrorStatusChanged maps the feature
        /// status to the play or pause picture and sends the mute state again when playback starts.
        /// ConnectionStatusChanged shows or hides the playback controls according to the
        /// connection. The row is found by the record's address, and nothing happens for a null
        /// record, an empty type or an address with no row.
        /// </summary>
        private void updateMultiCastAttendeeListImage(BelongingsRecordManaged record, String type)
        {
            if (record == null || type == null || type.Equals(""))
                return;

            nSSServerRecord serverRecord = null;
            MultiCastAttendeeInfoForListBox info = null;

            info = findInfoFromMultiCastAttendeeList(record);
            if (info != null)
                serverRecord = info.NSSServerRecord;

            if (serverRecord != null && info != null)
            {
                // On PLAYING the stored mute state is sent again, so the receiver matches the
                // row's mute picture for the new stream. STARTING leaves the pictures as they are
                // and pushes settings instead.
                if (type.Equals("MirrorStatusChanged"))
                {
                    int status = serverRecord.m_Server.FeatureStatus;
                    switch (status)
                    {
                        case NSSServer.FEATURE_STATUS_PLAYING:
                            info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Pause.png"));
                            info.PlayBt.Source = info.PlayPicPath;
                            info.PlayBt.Visibility = Visibility.Visible;
                            info.PlayBt.ToolTip = DraveRia.GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PAUSE", "MultiCastPanel", "Pause");

                            if (info.IsMute)
                                setAudioMute(1, info.NSSServerRecord.m_Server);
                            else
                                setAudioMute(0, info.NSSServerRecord.m_Server);
                            break;

                        case NSSServer.FEATURE_STATUS_STOPPED:
                            info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
                            info.PlayBt.Source = info.PlayPicPath;
                            info.PlayBt.ToolTip = DraveRia.GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_PLAY_BUTTON_PLAY", "MultiCastPanel", "Play");
                            break;

                        case NSSServer.FEATURE_STATUS_STARTING:
                            sendParametersToServer(serverRecord.m_Server);
                            break;

                        default:
                            info.PlayPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Play.png"));
                            info.PlayBt.Source = info.PlayPicPath;
                            break;
                    }
                }
                else if (type.Equals("ConnectionStatusChanged"))
                {
                    int status = serverRecord.m_Server.ConnectStatus;
                    // A status event can arrive before the binding timer has stored the row's
                    // controls. In that case this event shows nothing, and the timer's own
                    // connect-picture update on later ticks covers only the connect button.
                    if (info.ConnectBt == null || info.PlayBt == null || info.StopBt == null
                        || info.MuteBt == null || info.VolumeSr == null)
                        return;
                    switch (status)
                    {
                        case NSSServer.CONNECT_STATUS_DISCONNECTED:

                            // When disconnected, a temporary row shows the operable disconnect
                            // picture and other rows the conference picture. The playback controls
                            // are hidden, so only connect and select remain visible.
                            if ((info.NSSServerRecord.m_Record.m_Attr & BelongingsRecordManaged.BELONGING_ATTR_TEMPORARY) != 0)
                                info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_logo.png"));
                            else
                                info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Disconnect_conference_logo_d.png"));

                            info.ConnectBt.Source = info.ConnectPicPath;
                            info.PlayBt.Visibility = Visibility.Collapsed;
                            info.StopBt.Visibility = Visibility.Collapsed;
                            info.MuteBt.Visibility = Visibility.Collapsed;
                            info.VolumeSr.Visibility = Visibility.Collapsed;
                            break;

                        case NSSServer.CONNECT_STATUS_CONNECTED:
                            info.ConnectPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Connecting_logo.png"));
                            info.ConnectBt.Source = info.ConnectPicPath;
                            info.PlayBt.Visibility = Visibility.Visible;
                            info.StopBt.Visibility = Visibility.Visible;
                            info.MuteBt.Visibility = Visibility.Visible;
                            info.VolumeSr.Visibility = Visibility.Visible;
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the connection event of each row's server. The event is matched to a row through
        /// the server's current login record, so an event without a login record changes nothing.
        /// On connect, servers of version 1.0 or later are asked for all player attributes in one
        /// request. Older servers get separate mute and volume queries, and their replies are only
        /// logged.
        /// </summary>
        private void ConnectionStatusChanged(Object Sender, int oldValue, int newValue)
        {
            NSSServer server = (NSSServer)Sender;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record != null)
                updateMultiCastAttendeeListImage(current_record, "ConnectionStatusChanged");

            if (newValue == NSSServer.CONNECT_STATUS_CONNECTED && current_record != null)
            {
                if (current_record.IsVersionGreaterThan_EqualTo(1, 0))
                {
                    getPlayerAttributes(server);
                }
                else
                {
                    getAudioMute(0, server);
                    getAudioVolume(0, server);
                }
            }
        }

        /// <summary>
        /// A control mode change refreshes the same play and pause pictures as a feature status
        /// change.
        /// </summary>
        private void ControlModeChanged(Object Sender, int oldValue, int newValue)
        {
            NSSServer server = (NSSServer)Sender;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record != null)
                updateMultiCastAttendeeListImage(current_record, "MirrorStatusChanged");
        }

        /// <summary>
        /// Handles the feature status event, and updateMultiCastAttendeeListImage reads the new
        /// status from the server rather than from newValue.
        /// </summary>
        private void MirrorStatusChanged(Object Sender, int oldValue, int newValue)
        {
            NSSServer server = (NSSServer)Sender;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record != null)
                updateMultiCastAttendeeListImage(current_record, "MirrorStatusChanged");
        }

        /// <summary>
        /// Sends SetAudioMute with the given value under Index; the callers pass 0 or 1. Nothing is
        /// sent when the server has no current login record, and a failing return code is only
        /// logged.
        /// </summary>
        private void setAudioMute(int rMute, NSSServer server)
        {
            if (server == null)
                return;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record == null)
                return;

            Dictionary<String, Object> out_parameters = new Dictionary<string, object>();
            out_parameters["Index"] = rMute;
            int re_code = m_CommandAssistant.IssueTo(server.PlaybackController, "SetAudioMute", out_parameters, 0, false, false);

            if (re_code != NSSServer.NSS_SUCCESS)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - setAudioMute is called - set audio mute failed!!!");
            }
        }

        /// <summary>
        /// Sends SetAudioVolume with the given level under Index, in the same way. The callers pass
        /// the slider value cut to an int.
        /// </summary>
        private void setAudioVolume(int rVolume, NSSServer server)
        {
            if (server == null)
                return;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record == null)
                return;

            Dictionary<String, Object> out_parameters = new Dictionary<string, object>();
            out_parameters["Index"] = rVolume;
            int re_code = m_CommandAssistant.IssueTo(server.PlaybackController, "SetAudioVolume", out_parameters, 0, false, false);

            if (re_code != NSSServer.NSS_SUCCESS)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - setAudioVolume is called - set audio volume failed!!!");
            }
        }
   

        /// <summary>
        /// Asks for the current volume. The reply goes to OnReturnGetRes, which only logs the
        /// returned keys and values.
        /// </summary>
        private void getAudioVolume(int rVolume, NSSServer server)
        {
            if (server == null)
                return;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record == null)
                return;

            Dictionary<String, Object> out_parameters = new Dictionary<string, object>();
            int re_code = m_CommandAssistant.IssueTo(server.PlaybackController, "GetAudioVolume", out_parameters, OnReturnGetRes, 0, false, false);

            if (re_code != NSSServer.NSS_SUCCESS)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - getAudioVolume is called - get audio volume failed!!!");
            }
        }

        /// <summary>
        /// Asks for the mute state, and the reply is only logged by OnReturnGetRes.
        /// </summary>
        private void getAudioMute(int rMute, NSSServer server)
        {
            if (server == null)
                return;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record == null)
                return;

            Dictionary<String, Object> out_parameters = new Dictionary<string, object>();
            int re_code = m_CommandAssistant.IssueTo(server.PlaybackController, "GetAudioMute", out_parameters, OnReturnGetRes, 0, false, false);

            if (re_code != NSSServer.NSS_SUCCESS)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - getPlayerAttributes is called - get audio mute failed!!!");
            }
        }

        /// <summary>
        /// Binds the reply to a row in advance: a PlayerAttributesCallback holds this panel and the
        /// first row whose address matches the login record. The reply handler then needs no
        /// address from the reply itself. No request is sent when no row matches.
        /// </summary>
        private void getPlayerAttributes(NSSServer server)
        {
            if (server == null)
                return;

            BelongingsRecordManaged current_record = server.GetCurrentLoginRecord();
            if (current_record == null)
                return;

            String channelName = "GetPlayerAttributes";
            Dictionary<String, Object> out_parameters = new Dictionary<string, object>();
            PlayerAttributesCallback callback = new PlayerAttributesCallback();
            MultiCastAttendeeInfoForListBox info = null;

            foreach (Object item in AttendeeList.Items)
            {
                MultiCastAttendeeInfoForListBox first_info = (MultiCastAttendeeInfoForListBox)item;
                if (current_record.m_Address == first_info.NSSServerRecord.m_Record.m_Address)
                {
                    info = first_info;
                    break;
                }
            }

            if (info == null)
                return;

            callback.panel = this;
            callback.info = info;
            int re_code = m_CommandAssistant.IssueTo(server.PlaybackController, channelName, out_parameters, callback.OnReturnGetPlayerAttributes, 0, false, false);

            if (re_code != NSSServer.NSS_SUCCESS)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - getPlayerAttributes is called - GetPlayerAttributes failed!!!");
            }
        }

        /// <summary>
        /// Logs every key and value of a reply, and makes no change to the UI.
        /// </summary>
        private void OnReturnGetRes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            foreach (KeyValuePair<String, Object> item in InData)
            {
                PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - OnReturnGetRes is called - Key = {0}, Value = {1}", item.Key, item.Value);
            }
        }

        /// <summary>
        /// Applies a player-attributes reply to the row whose address equals the reply's ServerIP
        /// entry. A Mute of 0 means unmuted and any other int means muted, and a Volume of 1 also
        /// counts as muted. The slider and VolumeValue change only when the row ends up unmuted.
        /// Invoke blocks the calling thread until the UI thread has run the update at
        /// ApplicationIdle.
        /// </summary>
        private void OnReturnGetPlayerAttributes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Boolean mute = false;
                int volume_num = 0;
                String server_ip = null;

                foreach (KeyValuePair<String, Object> item in InData)
                {
                    PMSystem.OutputDebugMessage_F("20191220 - MultiCastPanel - OnReturnGetPlayerAttributes is called - Key = {0}, Value = {1}", item.Key, item.Value);
                    if (item.Key == "Type")
                    {
                        continue;
                    }

                    else if (item.Key == "ServerIP")
                    {
                        server_ip = (String)item.Value;
                    }

                    else if (item.Key == "Mute")
                    {
                        // This is an unboxing cast, so Mute must arrive as a boxed int. Any other
                        // type throws inside the dispatched action.
                        if ((int)item.Value == 0)
                        {
                            mute = false;
                        }

                        else
                        {
                            mute = true;
                        }
                    }

                    else if (item.Key == "Volume")
                    {
                        // Convert accepts any numeric type or a numeric string, and it turns null
                        // into 0.
                        volume_num = Convert.ToInt32(item.Value);
                    }
                }

                MultiCastAttendeeInfoForListBox info = null;

                foreach (Object item in AttendeeList.Items)
                {
                    MultiCastAttendeeInfoForListBox list_info = (MultiCastAttendeeInfoForListBox)item;
                    if (list_info != null)
                    {
                        nSSServerRecord serverRecord = list_info.NSSServerRecord;
                        if (serverRecord != null && serverRecord.m_Record.m_Address.Equals(server_ip))
                        {
                            info = list_info;
                            break;
                        }
                    }
                }

                if (info != null)
                {
                    // For example, Mute 0 with Volume 1 ends muted and leaves the slider where it
                    // was, while Mute 0 with Volume 6 ends unmuted, with the slider and
                    // VolumeValue at 6.
                    info.IsMute = mute;

                    if (volume_num == 1)
                        info.IsMute = true;

                    if (info.IsMute)
                    {
                        Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png", UriKind.Absolute);
                        ImageSource image_source = new BitmapImage(image_uri);
                        info.MuteBt.Source = image_source;
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                    }
                    else
                    {
                        Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Volume.png", UriKind.Absolute);
                        ImageSource image_source = new BitmapImage(image_uri);
                        info.MuteBt.Source = image_source;
                        info.MuteBt.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                    }

                    if (!info.IsMute)
                    {
                        info.VolumeSr.Value = volume_num;
                        info.VolumeValue = volume_num;
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Carries the target row and the panel into the reply callback, one instance per request.
        /// Replies from different servers therefore each update their own row, without needing an
        /// address in the reply.
        /// </summary>
        private class PlayerAttributesCallback
        { 
            public MultiCastAttendeeInfoForListBox info {get; set;}
            public MultiCastPanel panel { get; set; }

            public void OnReturnGetPlayerAttributes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
            {
                PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - info = " + info + " panel = " + panel);
                // Both references are set by getPlayerAttributes before the request is issued, so
                // this check stops a callback that was never bound.
                if (info == null || panel == null)
                    return;

                PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - info = " + info + " server name = " + info.NSSServerRecord.m_Record.m_Name + " panel = " + panel);
                // The UI update is sent to the panel's dispatcher at ApplicationIdle with Invoke,
                // so a reply thread other than the UI thread waits until the update has run.
                panel.Dispatcher.Invoke(new Action(() =>
                {
                    Boolean mute = false;
                    int volume_num = 0;

                    foreach (KeyValuePair<String, Object> item in InData)
                    {
                        PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - Key = {0}, Value = {1}", item.Key, item.Value);
                        if (item.Key == "Type")
                        {
                            continue;

                        }

                        else if (item.Key == "Mute")
                        {
                            // The same unboxing cast as in the panel's own handler, so a non-int
                            // Mute value throws inside the dispatched action.
                            if ((int)item.Value == 0)
                            {
                                mute = false;
                            }

                            else
                            {
                                mute = true;
                            }
                        }

                        else if (item.Key == "Volume")
                        {
                            volume_num = Convert.ToInt32(item.Value);
                        }

                        else if (item.Key == "RadioBand")
                        {
                            // RadioBand, AirViewAddress and Res are accepted and skipped, and keys
                            // not listed here are ignored as well.
                            continue;
                        }

                        else if (item.Key == "AirViewAddress")
                        {
                            continue;
                        }

                        else if (item.Key == "Res")
                        {
                            continue;
                        }
                    }

                    if (info != null)
                    {
                        info.IsMute = mute;

                        // A volume of 1 forces the row muted even when Mute was 0, which matches
                        // how the slider handler treats 1.
                        if (volume_num == 1)
                            info.IsMute = true;

                        if (info.IsMute)
                        {
                            Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Mute.png", UriKind.Absolute);
                            ImageSource image_source = new BitmapImage(image_uri);
                            info.MuteBt.Source = image_source;
                            info.MuteBt.ToolTip = DraveRia.GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_UNMUTE", "MultiCastPanel", "Unmute");
                        }
                        else
                        {
                            Uri image_uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\MultiCastWindow\\Volume.png", UriKind.Absolute);
                            ImageSource image_source = new BitmapImage(image_uri);
                            info.MuteBt.Source = image_source;
                            info.MuteBt.ToolTip = DraveRia.GuiService.GetDefaultGuiService().GetLanuageString("SERVERVIEW_MUTE_BUTTON_MUTE", "MultiCastPanel", "Mute");
                        }

                        PMSystem.OutputDebugMessage_F("20191220 - PlayerAttributesCallback - OnReturnGetPlayerAttributes is called - isMute = {0}, Volume_num = {1}", info.IsMute, volume_num);

                        // When muted, the remembered volume and the slider stay as they were, so a
                        // later unmute from the row button restores the earlier level.
                        if (!info.IsMute)
                        {
                            info.VolumeSr.Value = volume_num;
                            info.VolumeValue = volume_num;
                        }

                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
            }
        }

        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            GetIniFile tmp = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            tmp.Dispose();
            tmp = null;
        }

        private void OnReturnSetRes(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
        }

        /// <summary>
        /// Hook added in Window_Loaded. The message 0x0010 is passed to the close handler, which
        /// ends the process. handled is never set, so every message, including that one, goes on to
        /// normal processing.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0010:
                    imClose_MouseLeftButtonDown(this, null);
                    break;
                default:
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs for the Alt+F4 gesture bound in the constructor, and takes the same shutdown path
        /// as the close button.
        /// </summary>
        private void closeWindows(Object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(this, null);
        }
    }
}
