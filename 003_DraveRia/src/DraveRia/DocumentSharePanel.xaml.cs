/*
 * Runs a WPF window where the user shares local documents with other joiners and receives
 * documents that others share. In the share view, files dropped on ShareFileList are kept in
 * m_DroppedFiles and attendees are picked in AttendeeList. The share button then opens a session
 * through the IxroVo document-share feature retained from m_Server and announces it to peers
 * through m_CommandAssistant. While m_DocumentSessionID is nonzero a share is running and the file
 * list cannot be edited. In the receive view, DocumentShareEvent callbacks add rows to
 * DownloadList, and each row's template controls are bound to its DownloadCellController once the
 * ListBox has generated the row's container. Layout, images and captions come from Position.ini,
 * Functions.ini and the GUI language service, and the constructor runs LoadImage, ChangeLocation
 * and ResetLanguage in that order.
 */
namespace DraveRia
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Input;

    using NSSModel;
    using IxroVo;
                
    /// <summary>
    /// Interaction logic for DocumentSharePanel.xaml
    /// </summary>
    public partial class DocumentSharePanel : System.Windows.Window
    {
        #region Variable
        public int SelectedFunction = 1;
        private AboutForm af = null;
        /// <summary>
        /// Static, so every DocumentSharePanel uses the same command object; the constructor
        /// attaches the Ctrl+Alt+D gesture and binds it to scDebugMode for its own window.
        /// </summary>
        public static RoutedCommand scDebugModeCommand = new RoutedCommand();        
        /// <summary>
        /// Bound to closeWindows, which goes through imClose_MouseLeftButtonDown, so Alt+F4 hides
        /// the window rather than closing it.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Set in IconImage_MouseUp to the icon last released with the right mouse button; the
        /// left-button path opens the file instead.
        /// </summary>
        private Image lastClicked;
        /// <summary>
        /// Server from NSSServer.GetDefaultNSSServer; the constructor subscribes to its connection,
        /// joiner and document-share events, and share sessions are retained and released through
        /// it.
        /// </summary>
        public NSSModel.NSSServer m_Server;
        AppSetting m_Setting;
                
        /// <summary>
        /// Created with the fields rather than in LoadImage, so ResetLanguage and the view switches
        /// can set their text and visibility even when LoadImage returns before adding them to
        /// grBase because Position.ini is missing.
        /// </summary>
        private ImageButton imbtnDelete = new ImageButton();
        private ImageButton imbtnDeleteAll = new ImageButton();
        private ImageButton imbtnSelectAll = new ImageButton();
        private ImageButton imbtnDeselectAll = new ImageButton();
        private ImageButton imbtnShare = new ImageButton();

        /// <summary>
        /// Captions that imbtnShare switches between; ResetLanguage fills them, and they stay empty
        /// if Functions.ini does not exist.
        /// </summary>
        public string Start_Share_String = "";
        public string Stop_Share_String = "";
        /// <summary>
        /// Download rows already added to DownloadList whose item containers have not yet been
        /// bound to their cell controllers; OnDownloadListBoxGeneratorStatusChanged drains it.
        /// </summary>
        private List<DownloadInfoForListBox> m_UnvisualDownloadInfosInListBox = new List<DownloadInfoForListBox>();
        /// <summary>
        /// Joiner IDs filled by OnReturnGetJoinerList, with key and value both set to the ID;
        /// RefreshJoinerList clears it before each request.
        /// </summary>
        private Dictionary<string, string> m_JoinerList = new Dictionary<string, string>();
        private string m_AdmNameInAttendeeList = "";
        /// <summary>
        /// Icon drag state: the flag is raised on left-button down over an icon and cleared on
        /// left-button up; while raised, imFileDropZone_MouseMove moves m_CurrentMoveIcon and its
        /// label.
        /// </summary>
        private bool m_bDragIconStart = false;
        /// <summary>
        /// Grab offset inside the icon, so the icon keeps the same point under the cursor while it
        /// is dragged.
        /// </summary>
        private Point m_pointInIconImage;
        private Point m_StartPointInFileDropZone;
        private Image m_CurrentMoveIcon = null;
        private DroppedFileInfo m_CurrentFileInfo = null;
        /// <summary>
        /// One DroppedFileInfo per file to share; when files come from ShareFileListBox_Drop, entry
        /// N matches row N of ShareFileList, which imbtnDelete relies on to remove by index.
        /// </summary>
        private List<DroppedFileInfo> m_DroppedFiles = new List<DroppedFileInfo>();
        
        /// <summary>
        /// Null while no share is open; StartShareDocument retains it from the server and both the
        /// stop path and the failed-start path release it and set it back to null, pairing each
        /// RetainDocumentShare with one ReleaseDocumentShare.
        /// </summary>
        private IxroVo.PMDocumentShareManaged m_DocumentShareFeature = null;
        /// <summary>
        /// Zero means no share session is running; any other value is the ID returned by
        /// StartShareSession, and while it is set the share button stops instead of starts and
        /// file-list edits are ignored.
        /// </summary>
        private uint m_DocumentSessionID = 0;
        private int m_WorkingResult;
        AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        /// <summary>
        /// Payload sent with the started and stopped notifications; after a successful start it
        /// keeps the joiner keys, JoinerCount, SessionID and FromJoinerID but no file keys.
        /// </summary>
        private Dictionary<string, object> m_ShareSessionInfo = null;        

        /// <summary>
        /// Limits copied from AppSetting in the constructor; zero for either one means no limit on
        /// file count or file size.
        /// </summary>
        public int DocShareCountLimit = 0;      
        public long DocShareFileSizeLimit = 0;

        /// <summary>
        /// Number of incoming share sessions that arrived while the window was hidden; when the
        /// window is shown again, a positive value makes it open in the receive view, and then the
        /// count is reset to zero.
        /// </summary>
        public int UndiscoverNewShareSessionCount = 0;
        
        /// <summary>
        /// Last AttendeeList index recorded by AttendeeList_SelectionChanged for an administrator;
        /// -1 until one is selected.
        /// </summary>
        public int m_AdmPanel_UserIndex = -1;
        
        /// <summary>
        /// Issues named commands to m_Server.PlaybackController for the joiner list and the share
        /// notifications; a disconnect cancels its waits.
        /// </summary>
        private NSSModel.PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();  
        #endregion    

        
        /// <summary>
        /// Builds the window, wires every event, then applies layout and captions; the later steps
        /// depend on the earlier ones, so reorder them with care.
        /// </summary>
        public DocumentSharePanel()
        {
            this.InitializeComponent();            

            // Insert code required on object creation below this point.
            object globalWindowFontStyle = FindResource("GlobalFontStyle");
            if (globalWindowFontStyle != null)
                this.Style = (Style)globalWindowFontStyle;

            // The window handle needed for the message hook only exists once the window is
            // created, so hooking is deferred to the Loaded event.
            this.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);

            // Events from the shared server can arrive for as long as this window lives; nothing
            // in this class unsubscribes from them.
            m_Server = NSSServer.GetDefaultNSSServer();
            m_Server.ConnectStatusChanged += new NSSModel.NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);            
            m_Server.JoinersChanged += new NSSModel.NSSServer.JoinersChangedEventHandler(OnJoinersChanged);

            m_Setting = AppSetting.GetDefaultSetting();
                        
            AttendeeList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(AttendeeList_SelectionChanged);

            //Control Event
            this.imMin.MouseEnter += new System.Windows.Input.MouseEventHandler(imMin_MouseEnter);
            this.imMin.MouseLeave += new System.Windows.Input.MouseEventHandler(imMin_MouseLeave);
            this.imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);
            this.imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            this.imClose.MouseEnter += new System.Windows.Input.MouseEventHandler(imClose_MouseEnter);
            this.imClose.MouseLeave += new System.Windows.Input.MouseEventHandler(imClose_MouseLeave);
            this.brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);            
            this.imTransceiver.MouseEnter += new System.Windows.Input.MouseEventHandler(imTransceiver_MouseEnter);
            this.imTransceiver.MouseLeave += new System.Windows.Input.MouseEventHandler(imTransceiver_MouseLeave);
            this.imTransceiver.MouseLeftButtonDown += new MouseButtonEventHandler(imTransceiver_MouseLeftButtonDown);
            this.imReceiver.MouseEnter += new System.Windows.Input.MouseEventHandler(imReceiver_MouseEnter);
            this.imReceiver.MouseLeave += new System.Windows.Input.MouseEventHandler(imReceiver_MouseLeave);
            this.imReceiver.MouseLeftButtonDown += new MouseButtonEventHandler(imReceiver_MouseLeftButtonDown);
            this.imbtnDelete.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnDelete_MouseLeftButtonDown);
            this.imbtnDeleteAll.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnDeleteAll_MouseLeftButtonDown);
            this.imbtnShare.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnShare_MouseLeftButtonDown);
            this.imbtnSelectAll.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnSelectAll_MouseLeftButtonDown);
            this.imbtnDeselectAll.MouseLeftButtonDown += new MouseButtonEventHandler(imbtnDeselectAll_MouseLeftButtonDown);
            this.imFileDropZone.MouseMove += new System.Windows.Input.MouseEventHandler(imFileDropZone_MouseMove);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Panel_IsVisibleChanged);

            // Incoming share sessions (Type 0) and their cancellations (Type 1) arrive through
            // this event and feed DownloadList.
            m_Server.DocumentShareEvent += new NSSServer.DocumentShareEventHandler(m_Server_DocumentShareEvent);
            // Rows added to DownloadList have no visual container until the generator runs, so
            // cell binding waits for this status change.
            DownloadList.ItemContainerGenerator.StatusChanged += new EventHandler(OnDownloadListBoxGeneratorStatusChanged);

            // LoadImage creates and places the five action buttons, ChangeLocation sizes the
            // window and panels, and ResetLanguage runs last so the share button gets the
            // localized start caption, which was still empty when LoadImage assigned it.
            FunctionSwitch();
            LoadImage();
            ChangeLocation();
            ResetLanguage();

            //Alt+Ctrl+D switch debug mode
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Alt | ModifierKeys.Control));
            // The gesture is added to the static command, and the binding to this window, so the
            // shortcut works only while this window has keyboard focus.
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            // start in share view
            this.brReceiver.Visibility = Visibility.Hidden;
            this.imFileDropZone.Visibility = Visibility.Visible;
            this.brAttendeeList.Visibility = Visibility.Visible;
            this.imbtnDelete.Visibility = Visibility.Visible;
            this.imbtnDeleteAll.Visibility = Visibility.Visible;
            this.imbtnSelectAll.Visibility = Visibility.Visible;
            this.imbtnDeselectAll.Visibility = Visibility.Visible;
            this.imbtnShare.Visibility = Visibility.Visible;
            // Limits are read once here; a later change to AppSetting does not reach an existing
            // panel.
            this.DocShareFileSizeLimit = this.m_Setting.DocShareFileSizeLimit;
            this.DocShareCountLimit = this.m_Setting.DocShareCountLimit;            
        }

        /// <summary>
        /// Adds WndProc as a hook on the window's HwndSource; FromHwnd gives null when there is no
        /// source for the handle, and then no hook is added.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            hwndSource = HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }            
        }

        /// <summary>
        /// Flips the debug flag in m_Setting and logs the change before and after the flip; the new
        /// value lives only in memory because nothing here calls SaveSetting.
        /// </summary>
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}",m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        /// <summary>
        /// Runs on every visibility change but does work only when the window becomes visible: it
        /// reloads attendees and chooses the view based on share sessions that arrived while
        /// hidden.
        /// </summary>
        private void Panel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsVisible)
            {
                return;
            }

            // When the share view is chosen, imTransceiver_MouseLeftButtonDown calls
            // RefreshJoinerList again, so the joiner list is requested twice on that path.
            RefreshJoinerList();            
            // Example: two sessions arrive while hidden, so the count is 2 and the window opens on
            // the receive view; with 0 it opens on the share view. The handlers never read their
            // event arguments, so null is passed.
            if (UndiscoverNewShareSessionCount > 0)
            {
                imReceiver_MouseLeftButtonDown(this,null);
            }
            else
            {
                imTransceiver_MouseLeftButtonDown(this, null);
            }

            // Reset only after the view is chosen, so the next hide starts counting from zero.
            UndiscoverNewShareSessionCount = 0;            
        }

        #region Icon Control Event Handler

        /// <summary>
        /// Casts the routed event source to Image; an event raised by any other element type would
        /// throw InvalidCastException here.
        /// </summary>
        private Image GetIcon(RoutedEventArgs s)
        {
            return (Image)s.Source;
        }

        /// <summary>
        /// Places an icon and a name label in imDropZoneGrid for each dropped file, starting at
        /// location and flowing left to right in 30-pixel steps, and records each as a
        /// DroppedFileInfo.
        /// </summary>
        private void AddFiles(string[] files, Point location)
        {
            Point pt = location;
            foreach (string file in files)
            {
                string fileName = file;

                // Empty paths are skipped, and directories are skipped below, so only regular
                // files get an icon.
                if (fileName == "")
                    continue;

                // File.GetAttributes throws if the path does not exist or cannot be read, which
                // ends the whole loop for the remaining files.
                FileAttributes fileAttribute = File.GetAttributes(fileName);

                if ((fileAttribute & FileAttributes.Directory) != FileAttributes.Directory)
                {
                    System.Drawing.Icon sysicon = System.Drawing.Icon.ExtractAssociatedIcon(fileName);

                    Image image = new System.Windows.Controls.Image
                    {
                        Width = 32,
                        Height = 32,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Source = ConvertToImageSource(sysicon)
                    };

                    // Wrap rule with a 510-wide zone and location.X 0: icons go at X 0, 30, ...,
                    // 450; the next one at 480 needs 512 > 510, so it moves back to X 0 and 30
                    // pixels lower, giving 16 icons per row.
                    if (pt.X + image.Width > imFileDropZone.Width)
                    {
                        pt.X = location.X;
                        pt.Y += 30;
                    }

                    Thickness thickness = image.Margin;
                    thickness.Left = pt.X;
                    thickness.Top = pt.Y;

                    // The step is 30 while the icon is 32 wide, so neighbouring icons overlap by 2
                    // pixels; the hover z-index handlers lift the icon under the mouse.
                    pt.X = pt.X + 30;
                    image.Margin = thickness;

                    image.MouseEnter += new System.Windows.Input.MouseEventHandler(IconImage_MouseEnter);
                    image.MouseLeave += new System.Windows.Input.MouseEventHandler(IconImage_MouseLeave);
                    image.MouseLeftButtonDown += new MouseButtonEventHandler(IconImage_MouseLeftButtonDown);
                    image.MouseLeftButtonUp += new MouseButtonEventHandler(IconImage_MouseLeftButtonUp);

                    System.Windows.Controls.Label iconLabel = new System.Windows.Controls.Label();
                    iconLabel.Content = Path.GetFileNameWithoutExtension(fileName);
                    iconLabel.Width = Double.NaN;

                    iconLabel.Height = Double.NaN;

                    iconLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    iconLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    iconLabel.Foreground = new SolidColorBrush(Colors.White);
                    // The label is measured with unlimited space before layout so its natural
                    // width can be used to center it under the icon.
                    iconLabel.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                    Size s = iconLabel.DesiredSize;

                    Thickness lblMargin = iconLabel.Margin;
                    // Example: icon at left 60 and label width 40 gives label left 60 + 16 - 20 =
                    // 56 and top 32 below the icon top; imFileDropZone_MouseMove repeats this
                    // formula with the stored FileLabelSize.
                    lblMargin.Left = thickness.Left + image.Width / 2 - s.Width / 2;
                    lblMargin.Top = thickness.Top + image.Height;
                    iconLabel.Margin = lblMargin;

                    // Keeps the image, label and measured size together so drag and right-click
                    // handlers can find the file and its label from the Image control alone.
                    DroppedFileInfo df = new DroppedFileInfo()
                    {
                        ImageControl = image,
                        FilePath = fileName,
                        FileName = Path.GetFileNameWithoutExtension(fileName),
                        FileIcon = sysicon,
                        FileLabel = iconLabel,
                        FileLabelSize = s
                    };

                    imDropZoneGrid.Children.Add(image);
                    imDropZoneGrid.Children.Add(iconLabel);

                    m_DroppedFiles.Add(df);
                }
            }
        }


        /// <summary>
        /// Removes the image from the grid and the DroppedFileInfo that owns it; if no entry
        /// matches, Find gives null and List.Remove simply returns false.
        /// </summary>
        private void RemoveIcon(System.Windows.Controls.Image Control)
        {
            imDropZoneGrid.Children.Remove(Control);
            DroppedFileInfo I = m_DroppedFiles.Find(delegate(DroppedFileInfo x)
            {
                return (x.ImageControl == Control);
            });
            m_DroppedFiles.Remove(I);
        }

        /// <summary>
        /// Drop handler for the icon zone: takes Explorer file paths from the FileDrop format and
        /// lays them out from the mouse position.
        /// </summary>
        private void Image_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] text = (string[])e.Data.GetData(DataFormats.FileDrop);

                // Mouse position relative to imFileDropZone becomes the top-left corner of the
                // first icon.
                Point location = Mouse.GetPosition((IInputElement)imFileDropZone);

                AddFiles(text, location);
            }
        }

        /// <summary>
        /// Drop handler for ShareFileList: appends regular files as rows plus matching
        /// m_DroppedFiles entries, within the count and size limits.
        /// </summary>
        private void ShareFileListBox_Drop(object sender, DragEventArgs e)
        {
            // Ignored while a share is running, so the files of a live session cannot change.
            if (m_DocumentSessionID != 0) return;

            // Checked once before reading the data and again per file below, so a multi-file drop
            // stops as soon as the list reaches the limit; for example, with a limit of 5 and 3
            // rows, only the first two files of a four-file drop are added.
            if (this.DocShareCountLimit != 0 && ShareFileList.Items.Count >= this.DocShareCountLimit)
                return;

            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                // autoConvert true lets the data object convert from compatible formats into
                // FileDrop.
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                                                
                foreach (string fileName in fileNames)
                {
                    if (fileName == "")
                        continue;

                    if (this.DocShareCountLimit != 0 && ShareFileList.Items.Count >= this.DocShareCountLimit)
                    {
                        break;
                    }

                    FileAttributes fileAttribute = File.GetAttributes(fileName);
                    if ((fileAttribute & FileAttributes.Directory) != FileAttributes.Directory)
                    {
                        string strFileName = Path.GetFileName(fileName);
                        // FileInfo.Length is the size in bytes that is compared with
                        // DocShareFileSizeLimit and formatted for display.
                        long fileSizeInBytes = new System.IO.FileInfo(fileName).Length;
                        string fileSize = GetBytesReadable(fileSizeInBytes);

                        // A file over the size limit is skipped silently; a limit of 0 accepts any
                        // size.
                        if ((this.DocShareFileSizeLimit == 0)
                            || (fileSizeInBytes <= this.DocShareFileSizeLimit))
                        {
                            // Row text is the file name with its readable size, for example
                            // "report.pdf(1.5 KB)"; the row string and the list entry are added
                            // together to keep their indexes aligned.
                            ShareFileList.Items.Add(strFileName + "(" + fileSize + ")");

                            DroppedFileInfo droppedFileInfo = new DroppedFileInfo()
                            {
                                FilePath = fileName,
                                FileName = strFileName  
                            };

                            m_DroppedFiles.Add(droppedFileInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats a byte count with binary units and up to two decimals. It picks the unit by
        /// absolute value, shifts the value to 1024 times the unit, then divides by 1024. Example:
        /// 3670016 bytes is at least 0x100000 (1 MiB), so readable = 3670016 &gt;&gt; 10 = 3584,
        /// and 3584 / 1024 = 3.5 gives "3.5 MB". Negative input keeps its sign because the shift
        /// uses i.
        /// </summary>
        private string GetBytesReadable(long i)
        {
            // Get absolute value
            long absolute_i = (i < 0 ? -i : i);
            // Determine the suffix and readable value
            string suffix;
            double readable;
            // Thresholds are powers of two: 0x1000000000000000 = 2^60, 0x4000000000000 = 2^50,
            // 0x10000000000 = 2^40, 0x40000000 = 2^30, 0x100000 = 2^20 and 0x400 = 2^10.
            if (absolute_i >= 0x1000000000000000) // Exabyte
            {
                suffix = "EB";
                readable = (i >> 50);
            }
            else if (absolute_i >= 0x4000000000000) // Petabyte
            {
                suffix = "PB";
                readable = (i >> 40);
            }
            else if (absolute_i >= 0x10000000000) // Terabyte
            {
                suffix = "TB";
                readable = (i >> 30);
            }
            else if (absolute_i >= 0x40000000) // Gigabyte
            {
                suffix = "GB";
                readable = (i >> 20);
            }
            else if (absolute_i >= 0x100000) // Megabyte
            {
                suffix = "MB";
                readable = (i >> 10);
            }
            else if (absolute_i >= 0x400) // Kilobyte
            {
                suffix = "KB";
                // For kilobytes no shift is needed: 1536 bytes stays 1536, and the division after
                // the chain gives 1.5, so the result is "1.5 KB".
                readable = i;
            }
            else
            {
                // Below 1024 the count is printed whole with a literal " B", for example 500
                // becomes "500 B".
                return i.ToString("0 B"); // Byte
            }
            // Divide by 1024 to get fractional value
            readable = (readable / 1024);
            // Return formatted number with suffix
            return readable.ToString("0.## ") + suffix;
        }
                

        /// <summary>
        /// Starts an icon drag: stores the grab offset inside the icon, the icon itself and its
        /// DroppedFileInfo so the move handler can shift the label too.
        /// </summary>
        void IconImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image imageControl = (Image)sender;
            m_bDragIconStart = true;
            m_pointInIconImage = Mouse.GetPosition((IInputElement)imageControl);
            m_StartPointInFileDropZone = Mouse.GetPosition((IInputElement)imFileDropZone);
            m_CurrentMoveIcon = imageControl;
            m_CurrentFileInfo = m_DroppedFiles.Find(delegate(DroppedFileInfo x)
            {
                return (x.ImageControl == imageControl);
            });
        }

        /// <summary>
        /// Ends the drag; moves are only tracked between this and the matching button-down on an
        /// icon.
        /// </summary>
        void IconImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_bDragIconStart = false;
            m_CurrentMoveIcon = null;
        }


        /// <summary>
        /// Right button only remembers the icon; any other button opens the file through the shell
        /// with Process.Start, which launches the program associated with its type.
        /// </summary>
        void IconImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                lastClicked = (Image)e.Source;
                return;
            }
            DroppedFileInfo I = m_DroppedFiles.Find(delegate(DroppedFileInfo x)
            {
                return (x.ImageControl == e.Source);
            });
            System.Diagnostics.Process.Start(I.FilePath);
        }

        /// <summary>
        /// Raises the hovered icon to z-index 99 so it draws above the 2-pixel overlap of its
        /// neighbours; leaving puts it back to 0.
        /// </summary>
        void IconImage_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Image icon = GetIcon(e);
            Panel.SetZIndex(icon, 99);
        }


        void IconImage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Image icon = GetIcon(e);
            Panel.SetZIndex(icon, 0);
        }

        /// <summary>
        /// Follows the mouse while a drag is active. Example: grab offset (10, 12) and mouse at
        /// (200, 50) in the zone put the icon margin at left 190, top 38, and the label top at 38 +
        /// 32 = 70.
        /// </summary>
        private void imFileDropZone_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_bDragIconStart)
            {
                Point ptCurrentMouseInDropZone = Mouse.GetPosition((IInputElement)imFileDropZone);

                Thickness imControlMargin = m_CurrentMoveIcon.Margin;
                imControlMargin.Top = ptCurrentMouseInDropZone.Y - m_pointInIconImage.Y;
                imControlMargin.Left = ptCurrentMouseInDropZone.X - m_pointInIconImage.X;
                m_CurrentMoveIcon.Margin = imControlMargin;

                Thickness thic = m_CurrentFileInfo.FileLabel.Margin;
                thic.Left = imControlMargin.Left + m_CurrentMoveIcon.Width / 2 - m_CurrentFileInfo.FileLabelSize.Width / 2;
                thic.Top = imControlMargin.Top + m_CurrentMoveIcon.Height;
                m_CurrentFileInfo.FileLabel.Margin = thic;
            }
        }

        /// <summary>
        /// Converts a System.Drawing icon handle into a WPF BitmapSource; Int32Rect.Empty takes the
        /// whole icon and empty size options keep its own size.
        /// </summary>
        public static ImageSource ConvertToImageSource(System.Drawing.Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        #endregion

        #region Joiner Function

        /// <summary>
        /// Returns the AttendeeList index of the first entry whose JoinerName contains a role
        /// marker, or -1 if none does.
        /// </summary>
        public int GetJoinerIndex(Utility.eRole FireRole)
        {
            int idx = -1;
            if (FireRole == Utility.eRole.Host)
            {
                for (int i = 0; i < AttendeeList.Items.Count; i++)
                {
                    _AttendeeInfoForListBox item = (_AttendeeInfoForListBox)AttendeeList.Items[i];
                    // The host is found by the " (Admin)" text in its display name rather than by
                    // an ID.
                    if (item.JoinerName.IndexOf(" (Admin)") >= 0)
                        return i;
                }
            }
            else
            {
                for (int i = 0; i < AttendeeList.Items.Count; i++)
                {
                    _AttendeeInfoForListBox item = (_AttendeeInfoForListBox)AttendeeList.Items[i];
                    // Other roles match on the enum member's name from ToString, as a substring
                    // anywhere in JoinerName.
                    if (item.JoinerName.IndexOf(FireRole.ToString()) >= 0)
                        return i;
                }
            }
            return idx;
        }
        #endregion

        #region Function

        /// <summary>
        /// Loads the window's button images, then builds the five action ImageButtons from
        /// Position.ini and adds them to grBase.
        /// </summary>
        public void LoadImage()
        {
            //setting GUI base on settingfile
            try
            {
                // Images are read from the UI\Default\DocSharePanel folder under the application
                // base directory; any load failure is swallowed by the empty catch and leaves the
                // remaining images unset.
                Uri utMin = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Min.png", UriKind.Absolute);
                ImageSource isMin = new BitmapImage(utMin);
                imMin.Source = isMin;
                Uri utClose = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Exit.png", UriKind.Absolute);
                ImageSource isClose = new BitmapImage(utClose);
                imClose.Source = isClose;
                Uri utBase = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\" + "Background_Transceiver.png", UriKind.Absolute);
                ImageSource isBase = new BitmapImage(utBase);
                imBackground.Source = isBase;
                Uri utTransceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Transceiver.png", UriKind.Absolute);
                ImageSource isTransceiver = new BitmapImage(utTransceiver);
                imTransceiver.Source = isTransceiver;
                Uri utReceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Receiver.png", UriKind.Absolute);
                ImageSource isReceiver = new BitmapImage(utReceiver);
                imReceiver.Source = isReceiver;
            }
            catch
            {
            }
            // Without Position.ini the method returns here, so none of the five action buttons is
            // added to grBase.
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
                return;
            TalviVel.GetIniFile LoadPosition = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            try
            {
                // Size of the plain button image; the delete, delete-all, select-all and
                // deselect-all buttons take its pixel size, while the share button uses its own
                // bitmap.
                BitmapImage ButtonBit = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                string fontsize = "";
                System.Windows.Media.BrushConverter bc = new BrushConverter();
                string fontcolor = "";
                //# deletefileButton
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeleteFileButton", "Visible", 1)))
                {
                    // GetIntValue returns the Visible key as a number and Convert.ToBoolean turns
                    // any nonzero value into visible; the key defaults to 1.
                    imbtnDelete.Visibility = Visibility.Visible;
                }
                else
                {
                    imbtnDelete.Visibility = Visibility.Hidden;
                }

                // Each ImageButton gets four state images: normal and disabled use Button.png,
                // hover and "up" use Button_O.png, and pressed uses Button_P.png.
                imbtnDelete.Name = "imbtnDelete";
                imbtnDelete.Group = 1;
                imbtnDelete.Type = 1;
                imbtnDelete.ImageUp = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnDelete.ImageLoad = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnDelete.ImageHover = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnDelete.ImageDown = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_P.png", UriKind.Absolute));
                imbtnDelete.ImageDisable = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                // Position comes from the Left and Top keys, defaulting to (185, 183) for this
                // button; the right and bottom margins are 0 with top-left alignment.
                imbtnDelete.Margin = new Thickness(Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeleteFileButton", "Left", 185)), Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeleteFileButton", "Top", 183)), 0, 0);
                imbtnDelete.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnDelete.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnDelete.Width = ButtonBit.PixelWidth;
                imbtnDelete.Height = ButtonBit.PixelHeight;
                
                // Caption text from the language service with the key, area and English fallback;
                // ResetLanguage sets the same text again later.
                imbtnDelete.Text = GuiService.GetDefaultGuiService().GetLanuageString("DELETE", "DocumentSharePanel", "Delete");
                fontsize = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeleteFileButton", "Fontsize", "12");
                imbtnDelete.TextSize = Convert.ToDouble(fontsize);
                imbtnDelete.FontWeight = FontWeights.Bold;
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeleteFileButton", "FontColor", "#FFFFFFFF");
                // BrushConverter parses color strings such as "#FFFFFFFF"; an invalid string
                // throws, and the shared catch then skips every button not yet added.
                imbtnDelete.TextColor = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeleteFileButton", "FontColorHover", "#FFFFFFFF");
                imbtnDelete.TextColorHover = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                // All five buttons sit in one try block, so an exception in one of them leaves it
                // and every button after it out of grBase.
                grBase.Children.Add(imbtnDelete);
                //# deleteallfileButton
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeleteAllFileButton", "Visible", 1)))
                {
                    imbtnDeleteAll.Visibility = Visibility.Visible;
                }
                else
                {
                    imbtnDeleteAll.Visibility = Visibility.Hidden;
                }

                imbtnDeleteAll.Name = "imbtnDeleteAll";
                imbtnDeleteAll.Group = 1;
                imbtnDeleteAll.Type = 1;
                imbtnDeleteAll.ImageUp = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnDeleteAll.ImageLoad = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnDeleteAll.ImageHover = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnDeleteAll.ImageDown = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_P.png", UriKind.Absolute));
                imbtnDeleteAll.ImageDisable = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnDeleteAll.Margin = new Thickness(Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeleteAllFileButton", "Left", 340)), Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeleteAllFileButton", "Top", 183)), 0, 0);
                imbtnDeleteAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnDeleteAll.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnDeleteAll.Width = ButtonBit.PixelWidth;
                imbtnDeleteAll.Height = ButtonBit.PixelHeight;

                imbtnDeleteAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("DELETE_ALL", "DocumentSharePanel", "Delete All");
                fontsize = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeleteAllFileButton", "Fontsize", "12");
                imbtnDeleteAll.TextSize = Convert.ToDouble(fontsize);
                imbtnDeleteAll.FontWeight = FontWeights.Bold;
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeleteAllFileButton", "FontColor", "#FFFFFFFF");
                imbtnDeleteAll.TextColor = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeleteAllFileButton", "FontColorHover", "#FFFFFFFF");
                imbtnDeleteAll.TextColorHover = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                grBase.Children.Add(imbtnDeleteAll);
                //# selectallButton
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_SelectAllButton", "Visible", 1)))
                {
                    imbtnSelectAll.Visibility = Visibility.Visible;
                }
                else
                {
                    imbtnSelectAll.Visibility = Visibility.Hidden;
                }

                imbtnSelectAll.Name = "imbtnSelectAll";
                imbtnSelectAll.Group = 1;
                imbtnSelectAll.Type = 1;
                imbtnSelectAll.ImageUp = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnSelectAll.ImageLoad = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnSelectAll.ImageHover = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnSelectAll.ImageDown = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_P.png", UriKind.Absolute));
                imbtnSelectAll.ImageDisable = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnSelectAll.Margin = new Thickness(Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_SelectAllButton", "Left", 185)), Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_SelectAllButton", "Top", 341)), 0, 0);
                imbtnSelectAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnSelectAll.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnSelectAll.Width = ButtonBit.PixelWidth;
                imbtnSelectAll.Height = ButtonBit.PixelHeight;
                imbtnSelectAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("SELECT_ALL", "DocumentSharePanel", "Select All");
                fontsize = LoadPosition.GetStrValue("DocSharePanel_ShareView_SelectAllButton", "Fontsize", "12");
                imbtnSelectAll.TextSize = Convert.ToDouble(fontsize);
                imbtnSelectAll.FontWeight = FontWeights.Bold;
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_SelectAllButton", "FontColor", "#FFFFFFFF");
                imbtnSelectAll.TextColor = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_SelectAllButton", "FontColorHover", "#FFFFFFFF");
                imbtnSelectAll.TextColorHover = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                grBase.Children.Add(imbtnSelectAll);
                //# shareButton
                BitmapImage ButtonShareBit = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Share_StopButton.png", UriKind.Absolute));

                // The share button uses the Share_StopButton image set, because the same control
                // toggles between start and stop captions.
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_ShareFileButton", "Visible", 1)))
                {
                    imbtnShare.Visibility = Visibility.Visible;
                }
                else
                {
                    imbtnShare.Visibility = Visibility.Hidden;
                }

                imbtnShare.Name = "imbtnShare";
                imbtnShare.Group = 1;
                imbtnShare.Type = 1;
                imbtnShare.ImageUp = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Share_StopButton_O.png", UriKind.Absolute));
                imbtnShare.ImageLoad = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Share_StopButton.png", UriKind.Absolute));
                imbtnShare.ImageHover = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Share_StopButton_O.png", UriKind.Absolute));
                imbtnShare.ImageDown = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Share_StopButton_P.png", UriKind.Absolute));
                imbtnShare.ImageDisable = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Share_StopButton.png", UriKind.Absolute));
                imbtnShare.Margin = new Thickness(Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_ShareFileButton", "Left", 707)), Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_ShareFileButton", "Top", 183)), 0, 0);
                imbtnShare.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnShare.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Sized from Share_StopButton.png instead of Button.png.
                imbtnShare.Width = ButtonShareBit.PixelWidth;
                imbtnShare.Height = ButtonShareBit.PixelHeight;
                // Start_Share_String is still empty at this point in the constructor;
                // ResetLanguage, which runs next, sets the real caption.
                imbtnShare.Text = Start_Share_String;
                fontsize = LoadPosition.GetStrValue("DocSharePanel_ShareView_ShareFileButton", "Fontsize", "12");
                imbtnShare.TextSize = Convert.ToDouble(fontsize);
                imbtnShare.FontWeight = FontWeights.Bold;
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_ShareFileButton", "FontColor", "#FFFFFFFF");
                imbtnShare.TextColor = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_ShareFileButton", "FontColorHover", "#FFFFFFFF");
                imbtnShare.TextColorHover = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                grBase.Children.Add(imbtnShare);
                //# deselectallButton
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeselectAllButton", "Visible", 1)))
                {
                    imbtnDeselectAll.Visibility = Visibility.Visible;
                }
                else
                {
                    imbtnDeselectAll.Visibility = Visibility.Hidden;
                }

                imbtnDeselectAll.Name = "imbtnDeselectAll";
                imbtnDeselectAll.Group = 1;
                imbtnDeselectAll.Type = 1;
                imbtnDeselectAll.ImageUp = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnDeselectAll.ImageLoad = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnDeselectAll.ImageHover = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_O.png", UriKind.Absolute));
                imbtnDeselectAll.ImageDown = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button_P.png", UriKind.Absolute));
                imbtnDeselectAll.ImageDisable = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Button.png", UriKind.Absolute));
                imbtnDeselectAll.Margin = new Thickness(Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeselectAllButton", "Left", 340)), Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_ShareView_DeselectAllButton", "Top", 341)), 0, 0);
                imbtnDeselectAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                imbtnDeselectAll.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                imbtnDeselectAll.Width = ButtonBit.PixelWidth;
                imbtnDeselectAll.Height = ButtonBit.PixelHeight;
                imbtnDeselectAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("DESELECT_ALL", "DocumentSharePanel", "Deselect All");
                fontsize = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeselectAllButton", "Fontsize", "12");
                imbtnDeselectAll.TextSize = Convert.ToDouble(fontsize);
                imbtnDeselectAll.FontWeight = FontWeights.Bold;
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeselectAllButton", "FontColor", "#FFFFFFFF");
                imbtnDeselectAll.TextColor = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_DeselectAllButton", "FontColorHover", "#FFFFFFFF");
                imbtnDeselectAll.TextColorHover = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                grBase.Children.Add(imbtnDeselectAll);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies localized window title, tooltips and button captions, and stores the start and
        /// stop captions that imbtnShare switches between.
        /// </summary>
        public void ResetLanguage()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile GetFunctions = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string AreaSection = "DocumentSharePanel";
            // The key for each text is first looked up in Functions.ini, then passed to the
            // language service with an English fallback.
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(AreaSection, "WINDOW_TITLE", "TITLE"), AreaSection, CustomerInfo.m_NssProductionName);

            this.imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(AreaSection, "IMAGE_MIN", "MINIMIZE"), AreaSection, "Minimize");
            this.imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(AreaSection, "IMAGE_CLOSE", "CLOSE"), AreaSection, "Close");

            // The ini reader is disposed before the remaining lookups, which use fixed keys and
            // need no ini file.
            GetFunctions.Dispose();
            // Only these two strings are kept as fields, because imbtnShare_MouseLeftButtonDown
            // swaps between them after the share state changes.
            Start_Share_String = GuiService.GetDefaultGuiService().GetLanuageString("START_SHARE", "DocumentSharePanel", "Share");
            Stop_Share_String = GuiService.GetDefaultGuiService().GetLanuageString("STOP_SHARE", "DocumentSharePanel", "STOP");

            // Set to the start caption unconditionally, so calling this during a running share
            // shows "Share" even though the button would stop the session.
            imbtnShare.Text = Start_Share_String;
            
            imbtnDelete.Text = GuiService.GetDefaultGuiService().GetLanuageString("DELETE", "DocumentSharePanel", "Delete");
            imbtnDeleteAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("DELETE_ALL", "DocumentSharePanel", "Delete All");            
            imbtnSelectAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("SELECT_ALL", "DocumentSharePanel", "Select All");
            imbtnDeselectAll.Text = GuiService.GetDefaultGuiService().GetLanuageString("DESELECT_ALL", "DocumentSharePanel", "Deselect All");
            
            LabDrag.Content = GuiService.GetDefaultGuiService().GetLanuageString("DRAGFILEHERE","DocumentSharePanel","Drag File Here");
        }

        /// <summary>
        /// Sizes and positions the window frame, title, min and close buttons, the file and
        /// attendee panels and the two view-switch buttons from Position.ini, using the built-in
        /// defaults for any missing key.
        /// </summary>
        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
                return;
            TalviVel.GetIniFile LoadPosition = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            try
            {
                
                //# Size base
                this.Width = Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_Background", "Width", 820));
                // Window, base border and background image all take the same
                // DocSharePanel_Background size, 820 by 388 by default.
                this.Height = Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_Background", "Height", 388));
                brBase.Width = Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_Background", "Width", 820));
                brBase.Height = Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_Background", "Height", 388));
                imBackground.Width = Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_Background", "Width", 820));
                imBackground.Height = Convert.ToInt32(LoadPosition.GetIntValue("DocSharePanel_Background", "Height", 388));
                //# WINDOW_TITLE
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_TitleLabel", "Visible", 1)))
                {
                    LabTitle.Visibility = Visibility.Visible;
                }
                else
                {
                    LabTitle.Visibility = Visibility.Hidden;
                }

                // The title uses left and right margins (297 and 303 by default), so its width
                // follows the window width.
                LabTitle.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_TitleLabel", "Left", 297), LoadPosition.GetIntValue("DocSharePanel_TitleLabel", "Top", 20), LoadPosition.GetIntValue("DocSharePanel_TitleLabel", "Right", 303), 0);
                System.Windows.Media.BrushConverter bc = new BrushConverter();
                string fontcolor = LoadPosition.GetStrValue("DocSharePanel_TitleLabel", "Foreground", "#FF808080");
                LabTitle.FontSize = LoadPosition.GetIntValue("DocSharePanel_TitleLabel", "FontSize", 26);
                LabTitle.Height = LoadPosition.GetIntValue("DocSharePanel_TitleLabel", "Height", 38);
                LabTitle.Foreground = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                //# CLOSE
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_CloseButton", "Visible", 1)))
                {
                    imClose.Visibility = Visibility.Visible;
                }
                else
                {
                    imClose.Visibility = Visibility.Hidden;
                }

                imClose.Width = LoadPosition.GetIntValue("DocSharePanel_CloseButton", "Width", 22);
                imClose.Height = LoadPosition.GetIntValue("DocSharePanel_CloseButton", "Height", 22);
                imClose.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_CloseButton", "Left", 780), LoadPosition.GetIntValue("DocSharePanel_CloseButton", "Top", 8), 0, 0);
                //# MINImage
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_MinButton", "Visible", 0)))
                {
                    // Unlike the other controls, the min button defaults to Visible 0, so it stays
                    // hidden unless Position.ini enables it.
                    imMin.Visibility = Visibility.Visible;
                }
                else
                {
                    imMin.Visibility = Visibility.Hidden;
                }

                imMin.Width = LoadPosition.GetIntValue("DocSharePanel_MinButton", "Width", 22);
                imMin.Height = LoadPosition.GetIntValue("DocSharePanel_MinButton", "Height", 22);
                imMin.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_MinButton", "Left", 750), LoadPosition.GetIntValue("DocSharePanel_MinButton", "Top", 8), 0, 0);
                //# imFileDropZone
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView", "Visible", 1)))
                {
                    imFileDropZone.Visibility = Visibility.Visible;
                }
                else
                {
                    imFileDropZone.Visibility = Visibility.Hidden;
                }

                imFileDropZone.Width = LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView", "Width", 510);
                imFileDropZone.Height = LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView", "Height", 102);
                imFileDropZone.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView", "Left", 185), LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView", "Top", 76), 0, 0);
                // Border width and corner radius are read as strings and parsed as doubles, so
                // fractional values are allowed.
                imFileDropZone.BorderThickness = new Thickness(Convert.ToDouble(LoadPosition.GetStrValue("DocSharePanel_ShareView_FileView", "BorderWidth", "1")));
                imFileDropZone.CornerRadius = new CornerRadius(Convert.ToDouble(LoadPosition.GetStrValue("DocSharePanel_ShareView_FileView", "BorderCornerRadius", "5")));
                bc = new BrushConverter();
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_FileView", "BorderColor", "#FFBEBEBE");
                imFileDropZone.BorderBrush = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                //# LabDrag
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Visible", 1)))
                {
                    LabDrag.Visibility = Visibility.Visible;
                }
                else
                {
                    LabDrag.Visibility = Visibility.Hidden;
                }

                LabDrag.Width = LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Width", 210);
                LabDrag.Height = LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Height", 47);
                LabDrag.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Left", 180), LoadPosition.GetIntValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Top", 25), 0, 0);
                bc = new BrushConverter();
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_FileView_DragFileHereLabel", "Foreground", "#FFFFFFFF");
                LabDrag.Foreground = (SolidColorBrush)bc.ConvertFrom(fontcolor);
                //# imAttendeeList
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Visible", 1)))
                {
                    brAttendeeList.Visibility = Visibility.Visible;
                }
                else
                {
                    brAttendeeList.Visibility = Visibility.Hidden;
                }

                brAttendeeList.Width = LoadPosition.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Width", 510);
                brAttendeeList.Height = LoadPosition.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Height", 102);
                brAttendeeList.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Left", 185), LoadPosition.GetIntValue("DocSharePanel_ShareView_AttendeeView", "Top", 227), 0, 0);
                brAttendeeList.BorderThickness = new Thickness(Convert.ToDouble(LoadPosition.GetStrValue("DocSharePanel_ShareView_AttendeeView", "BorderWidth", "1")));
                brAttendeeList.CornerRadius = new CornerRadius(Convert.ToDouble(LoadPosition.GetStrValue("DocSharePanel_ShareView_AttendeeView", "BorderCornerRadius", "5")));
                bc = new BrushConverter();
                fontcolor = LoadPosition.GetStrValue("DocSharePanel_ShareView_AttendeeView", "BorderColor", "#FFBEBEBE");
                brAttendeeList.BorderBrush = (SolidColorBrush)bc.ConvertFrom(fontcolor);

                //# receiverButton
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_DownloadButton", "Visible", 1)))
                {
                    imReceiver_br.Visibility = Visibility.Visible;
                }
                else
                {
                    imReceiver_br.Visibility = Visibility.Hidden;
                }

                imReceiver_br.Width = LoadPosition.GetIntValue("DocSharePanel_DownloadButton", "Width", 150);
                imReceiver_br.Height = LoadPosition.GetIntValue("DocSharePanel_DownloadButton", "Height", 150);
                imReceiver_br.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_DownloadButton", "Left", 10), LoadPosition.GetIntValue("DocSharePanel_DownloadButton", "Top", 223), 0, 0);
                //# transceiverButton
                if (Convert.ToBoolean(LoadPosition.GetIntValue("DocSharePanel_ShareButton", "Visible", 1)))
                {
                    imTransceiver_br.Visibility = Visibility.Visible;
                }
                else
                {
                    imTransceiver_br.Visibility = Visibility.Hidden;
                }

                imTransceiver_br.Width = LoadPosition.GetIntValue("DocSharePanel_ShareButton", "Width", 150);
                imTransceiver_br.Height = LoadPosition.GetIntValue("DocSharePanel_ShareButton", "Height", 150);
                imTransceiver_br.Margin = new Thickness(LoadPosition.GetIntValue("DocSharePanel_ShareButton", "Left", 10), LoadPosition.GetIntValue("DocSharePanel_ShareButton", "Top", 58), 0, 0);
            }
            catch
            {
            }
            // Dispose sits after the catch, so the ini reader is released even when a parse inside
            // the try fails.
            LoadPosition.Dispose();
        }
        #endregion

        #region "imClose"
        /// <summary>
        /// Hides the window rather than closing it, so the same instance can be shown again and
        /// will refresh on the next IsVisibleChanged; Alt+F4 comes here with null event arguments.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without Functions.ini the window is hidden at once, without the pressed-image swap.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                this.Hide();
                return;
            }
            Uri imUriClose = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Exit_P.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceClose = new BitmapImage(imUriClose);
            imClose.Source = imageSourceClose;
            TalviVel.GetIniFile GetFunctions = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            String warning = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue("DocumentSharePanel", "WARNING", "WARNING"), "DocumentSharePanel", "Warning");
            String msg = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue("DocumentSharePanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "DocumentSharePanel", "Do you really want to disable conference mode?");
            GetFunctions.Dispose();
            this.Hide();
        }

        private void imClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriClose = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Exit.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceClose = new BitmapImage(imUriClose);
            imClose.Source = imageSourceClose;
        }

        private void imClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriClose = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Exit_O.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceClose = new BitmapImage(imUriClose);
            imClose.Source = imageSourceClose;
        }
        #endregion

        #region "brBase"

        /// <summary>
        /// DragMove lets the borderless window be moved by its background, and it throws unless the
        /// left button is pressed, which is why the state is checked first.
        /// </summary>
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
            return;
        }

        private void brBase_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        #endregion

        #region "imMin"
        /// <summary>
        /// Shows the pressed minimize image and then minimizes; the window is hidden only from
        /// view, and its sessions keep running.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri imUriMin = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Min_P.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceMin = new BitmapImage(imUriMin);
            imMin.Source = imageSourceMin;
            this.WindowState = WindowState.Minimized;
        }

        private void imMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriMin = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Min.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceMin = new BitmapImage(imUriMin);
            imMin.Source = imageSourceMin;
        }

        private void imMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriMin = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Min_O.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceMin = new BitmapImage(imUriMin);
            imMin.Source = imageSourceMin;
        }
        #endregion

        #region "imTransceiver"

        /// <summary>
        /// Switches to the share view: transceiver background, drop zone, attendee list and the
        /// five action buttons visible, receive panel hidden, then reloads the attendees.
        /// </summary>
        private void imTransceiver_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri imUriTransceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Transceiver_P.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceTransceiver = new BitmapImage(imUriTransceiver);
            imTransceiver.Source = imageSourceTransceiver;
            Uri imUriBG = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\" + "Background_Transceiver.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceBG = new BitmapImage(imUriBG);
            imBackground.Source = imageSourceBG;
            brReceiver.Visibility = Visibility.Hidden;
            imFileDropZone.Visibility = Visibility.Visible;
            brAttendeeList.Visibility = Visibility.Visible;
            imbtnDelete.Visibility = Visibility.Visible;
            imbtnDeleteAll.Visibility = Visibility.Visible;
            imbtnSelectAll.Visibility = Visibility.Visible;
            imbtnDeselectAll.Visibility = Visibility.Visible;
            imbtnShare.Visibility = Visibility.Visible;

            RefreshJoinerList();
        }

        private void imTransceiver_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriTransceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Transceiver.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceTransceiver = new BitmapImage(imUriTransceiver);
            imTransceiver.Source = imageSourceTransceiver;
        }

        private void imTransceiver_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriTransceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Transceiver_O.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceTransceiver = new BitmapImage(imUriTransceiver);
            imTransceiver.Source = imageSourceTransceiver;
        }
        #endregion

        #region "imReceiver"
        /// <summary>
        /// Switches to the receive view by showing brReceiver and hiding every share-view control;
        /// unlike the share switch, nothing is reloaded.
        /// </summary>
        private void imReceiver_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri imUriReceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Receiver_P.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceReceiver = new BitmapImage(imUriReceiver);
            imReceiver.Source = imageSourceReceiver;
            Uri imUriBG = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\" + "Background_Receiver.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceBG = new BitmapImage(imUriBG);
            imBackground.Source = imageSourceBG;
            brReceiver.Visibility = Visibility.Visible;
            imFileDropZone.Visibility = Visibility.Hidden;
            brAttendeeList.Visibility = Visibility.Hidden;
            imbtnDelete.Visibility = Visibility.Hidden;
            imbtnDeleteAll.Visibility = Visibility.Hidden;
            imbtnSelectAll.Visibility = Visibility.Hidden;
            imbtnDeselectAll.Visibility = Visibility.Hidden;
            imbtnShare.Visibility = Visibility.Hidden;
        }

        private void imReceiver_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriTransceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Receiver.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceTransceiver = new BitmapImage(imUriTransceiver);
            imReceiver.Source = imageSourceTransceiver;
        }

        private void imReceiver_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri imUriTransceiver = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Buttons\\" + "Receiver_O.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imageSourceTransceiver = new BitmapImage(imUriTransceiver);
            imReceiver.Source = imageSourceTransceiver;
        }

        #endregion
        #region Window Functions

        /// <summary>
        /// Persists the in-memory settings, including the debug flag toggled by scDebugMode.
        /// </summary>
        private void SaveSetting()
        {
            AppSetting.SaveSetting(m_Setting);
        }
        #endregion

        /// <summary>
        /// Handles incoming share sessions from the server: Type 0 adds a download row for a new
        /// session, Type 1 cancels the row whose joiner and session ID match, and other types are
        /// ignored.
        /// </summary>
        private void m_Server_DocumentShareEvent(object Sender, int Type, string FromJoiner, uint SessionID, int FileCount, List<string> FilePathes)
        {
            // Each new session gets its own DownloadDocumentOperation and DownloadCellController;
            // the controller's CellRemoveRequest is what later takes the row out of DownloadList.
            if (Type == 0)
            {
                DownloadInfoForListBox item = new DownloadInfoForListBox();

                item.JoinerName = FromJoiner;
                item.DownloadOperation = new DocumentDownloadOperation();
                item.DownloadOperation.SourceJoiner = FromJoiner;
                item.DownloadOperation.SessionID = SessionID;
                item.DownloadOperation.FileCount = FileCount;
                item.DownloadOperation.FilePathes = FilePathes;

                item.CellController = new DownloadCellController(item);
                item.CellController.SetDownloadOperation(item.DownloadOperation);
                item.CellController.CellRemoveRequest += new DownloadCellController.CellRemoveRequestHandler(CellController_CellRemoveRequest);

                // Added to the pending list before the ListBox, so the row is already waiting when
                // the generator reports its container, and its controls can be bound then.
                m_UnvisualDownloadInfosInListBox.Add(item);
                DownloadList.Items.Add(item);
                
                // Counted only when the window is hidden, so showing it later opens the receive
                // view.
                if (!this.IsVisible)
                {
                    UndiscoverNewShareSessionCount++;
                }
            }
            else if (Type == 1)
            {
                // Cancels only the first matching row; a session that has already been removed is
                // simply not found.
                foreach (DownloadInfoForListBox item in DownloadList.Items)
                {
                    if ((item.DownloadOperation.SourceJoiner == FromJoiner)
                        && (item.DownloadOperation.SessionID == SessionID))
                    {
                        item.DownloadOperation.Cancel();
                        break;
                    }
                }
                
                // Undoes the hidden-window count for a cancelled session without going below zero;
                // a session cancelled while visible was never counted.
                if ((!this.IsVisible)
                    && (UndiscoverNewShareSessionCount > 0))
                {
                    UndiscoverNewShareSessionCount--;
                }
            }
        }

        /// <summary>
        /// Removes a download row when its controller asks, marshalled to the UI thread with
        /// BeginInvoke because the request may come from another thread.
        /// </summary>
        private void CellController_CellRemoveRequest(object Sender)
        {
            DownloadInfoForListBox removeInfo = ((DownloadCellController)Sender).DownloadInfo;

            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                bool slotFound = false;
                DownloadInfoForListBox item = null;

                foreach (object listBoxItem in DownloadList.Items)
                {
                    item = (DownloadInfoForListBox)listBoxItem;
                    // Matched by reference, so only the exact DownloadInfoForListBox that owns the
                    // controller is removed; a second request for an already removed row finds
                    // nothing and returns.
                    if ((object)item == (object)removeInfo)
                    {
                        slotFound = true;
                        break;
                    }
                }

                if (!slotFound)
                    return;

                // Links to the controller and operation are cleared before removal so the row no
                // longer holds them.
                item.CellController = null;
                item.DownloadOperation = null;

                DownloadList.Items.Remove(item);
            }

            ));
        }

        /// <summary>
        /// Binds pending rows once the ListBox reports that item containers exist; rows whose
        /// container is still missing stay pending for a later status change.
        /// </summary>
        private void OnDownloadListBoxGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (DownloadList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // Iterates over a copy because entries are removed from
                // m_UnvisualDownloadInfosInListBox inside the loop, and removing from a list while
                // enumerating it throws.
                List<DownloadInfoForListBox> pendingBindList = new List<DownloadInfoForListBox>(m_UnvisualDownloadInfosInListBox);

                bool success;
                foreach (DownloadInfoForListBox item in pendingBindList)
                {
                    success = BindDownloadCellFromDownloadList(item);
                    if (success)
                    {
                        m_UnvisualDownloadInfosInListBox.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search of the visual tree that returns the first descendant of
        /// type childItem; a child's subtree is searched before its next sibling, and null means
        /// none was found.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                    return (childItem)child;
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
        /// Connects a download row's template controls to its cell controller; returns false while
        /// the row has no generated container, so the caller retries it later.
        /// </summary>
        private bool BindDownloadCellFromDownloadList(DownloadInfoForListBox item)
        {
            // ContainerFromItem gives null for items whose container has not been generated, for
            // example rows scrolled out of view under virtualization.
            ListBoxItem converted = DownloadList.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
            if (converted == null)
                return false;

            // The item's DataTemplate is applied inside the container's ContentPresenter, and
            // FindName needs that presenter to resolve names.
            ContentPresenter cp = this.FindVisualChild<ContentPresenter>(converted);
            if (cp == null)
                return false; // it's an error

            // The template must define every named element looked up below; a missing Button gives
            // null and the caption assignment that follows throws.
            DataTemplate dt = cp.ContentTemplate;

            item.CellController.imReceiverConfirmGrid = dt.FindName("imReceiverConfirmGrid", cp) as Grid;
            item.CellController.imReceiverOpenGrid = dt.FindName("imReceiverOpenGrid", cp) as Grid;
            item.CellController.imReceiverProgressInfoGrid = dt.FindName("imReceiverProgressInfoGrid", cp) as Grid;

            item.CellController.imFileName = dt.FindName("imFileName", cp) as TextBlock;
            item.CellController.imReceiverProgress = dt.FindName("imReceiverProgress", cp) as ProgressBar;

            item.CellController.imReceiverYes = dt.FindName("imReceiverYes", cp) as Button;
            item.CellController.imReceiverNo = dt.FindName("imReceiverNo", cp) as Button;
            item.CellController.imReceiverOpen = dt.FindName("imReceiverOpen", cp) as Button;

            item.CellController.imReceiverYes.Content = GuiService.GetDefaultGuiService().GetLanuageString("BUTTON_DOWNLOADSESSIONLIST_YES", "DocumentSharePanel", "Yes");
            item.CellController.imReceiverNo.Content = GuiService.GetDefaultGuiService().GetLanuageString("BUTTON_DOWNLOADSESSIONLIST_NO", "DocumentSharePanel", "No");
            item.CellController.imReceiverOpen.Content = GuiService.GetDefaultGuiService().GetLanuageString("BUTTON_DOWNLOADSESSIONLIST_OPEN", "DocumentSharePanel", "Open");

            // All three buttons share the controller's Button_Click; because a row is removed from
            // the pending list after the first success, the handlers are attached once per row.
            item.CellController.imReceiverYes.Click += new RoutedEventHandler(item.CellController.Button_Click);
            item.CellController.imReceiverNo.Click += new RoutedEventHandler(item.CellController.Button_Click);
            item.CellController.imReceiverOpen.Click += new RoutedEventHandler(item.CellController.Button_Click);

            // A new row starts in the confirm state with Yes and No buttons, while progress and
            // open panels stay hidden.
            item.CellController.imReceiverProgressInfoGrid.Visibility = Visibility.Hidden;
            item.CellController.imReceiverConfirmGrid.Visibility = Visibility.Visible;
            item.CellController.imReceiverOpenGrid.Visibility = Visibility.Hidden;

            return true;
        }

        /// <summary>
        /// Removes the selected ShareFileList rows and their m_DroppedFiles entries, but only while
        /// no share is running.
        /// </summary>
        private void imbtnDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_DocumentSessionID != 0) return;

            // Each pass removes the first selected row, and removing it from Items also drops it
            // from SelectedItems, so the loop ends. Example: rows A, B, C with A and C selected: A
            // goes at index 0, then C, now at index 1, goes next.
            while (ShareFileList.SelectedItems.Count > 0)
            {
                object selectedItem = ShareFileList.SelectedItems[0];
                int selectedIdx = ShareFileList.Items.IndexOf(selectedItem);

                // Removal by the row's index assumes m_DroppedFiles entries line up with
                // ShareFileList rows, as ShareFileListBox_Drop adds them in pairs.
                m_DroppedFiles.RemoveAt(selectedIdx);
                ShareFileList.Items.RemoveAt(selectedIdx);
            }
        }

        /// <summary>
        /// Empties both lists together to keep them aligned; ignored while a share is running.
        /// </summary>
        private void imbtnDeleteAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_DocumentSessionID != 0) return;

            ShareFileList.Items.Clear();
            m_DroppedFiles.Clear();
        }

        /// <summary>
        /// Toggles the share: with no session it starts one, otherwise it stops the current one;
        /// the controls change only when the call reports success.
        /// </summary>
        private void imbtnShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_DocumentSessionID == 0)
            {
                bool bResult = StartShareDocument();
                if (bResult)
                {
                    // While sharing, attendee selection and the drop zone are disabled so the
                    // recipients and files of the live session stay fixed.
                    AttendeeList.IsEnabled = false;
                    imFileDropZone.IsEnabled = false;

                    imbtnShare.Text = Stop_Share_String;
                }
            }
            else
            {
                bool bResult = StopShareDocument();
                if (bResult)
                {
                    AttendeeList.IsEnabled = true;
                    imFileDropZone.IsEnabled = true;

                    imbtnShare.Text = Start_Share_String;
                }
            }
        }

        private void imbtnSelectAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AttendeeList.SelectAll();
        }

        private void imbtnDeselectAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AttendeeList.UnselectAll();
        }

        /// <summary>
        /// Opens a share session for the files in m_DroppedFiles and announces it to the selected
        /// attendees. Example: 2 attendees and 3 files build Joiner0, Joiner1, JoinerCount=2,
        /// File0..File2 and FileCount=3. After a successful start, SessionID and FromJoinerID are
        /// added, the notification is issued, and the file keys are removed again. On failure the
        /// feature is released, the payload dropped and an error box shown.
        /// </summary>
        private bool StartShareDocument()
        {            
            bool bResult = true;
            uint SessionID=0;

            m_ShareSessionInfo = new Dictionary<string, object>();
            
            int i = 0;
            // Joiner keys are numbered in selection order from 0; with nothing selected,
            // JoinerCount is 0 and the session is still started.
            foreach (object item in AttendeeList.SelectedItems)
            {
                _AttendeeInfoForListBox attendee = (_AttendeeInfoForListBox)item;

                string Key = "Joiner" + Convert.ToString(i);
                m_ShareSessionInfo[Key] = attendee.JoinerName;

                i++;                
            }
            m_ShareSessionInfo["JoinerCount"] = i;

            // Retained only when none is held, so a start after a stop or a failed start retains a
            // fresh feature.
            if (m_DocumentShareFeature == null)
            {
                m_DocumentShareFeature = m_Server.RetainDocumentShare();
            }

            List<string> filePathes = new List<string>();
            i = 0;
            foreach (DroppedFileInfo droppedFileInfo in m_DroppedFiles)
            {
                string strFilePath = droppedFileInfo.FilePath;

                string strKey = "File" + Convert.ToString(i);

                // File paths are sent as Base64 of their UTF-8 bytes so any characters in a path
                // survive the command payload; the plain paths go to StartShareSession.
                byte[] byteFilePath = System.Text.Encoding.UTF8.GetBytes(strFilePath);
                string decodedStrFilePath = Convert.ToBase64String(byteFilePath);

                m_ShareSessionInfo[strKey] = decodedStrFilePath;

                filePathes.Add(strFilePath);
                                
                i++;
            }
            m_ShareSessionInfo["FileCount"] = i;

            // A returned ID of 0 means the session did not start.
            SessionID = m_DocumentShareFeature.StartShareSession(filePathes);
            if (SessionID==0)
            {
                bResult = false;
            }
            else
            {
                // FromJoinerID is the local login's owner ID, the same ID RefreshAttendeeList
                // skips in the attendee list.
                m_ShareSessionInfo["SessionID"] = SessionID;
                m_ShareSessionInfo["FromJoinerID"] = m_Server.GetCurrentLoginRecord().m_OwnerID;

                // A failed notification is only logged; the session stays open and is still
                // recorded as running below.
                int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "NotifyDS_ShareSessionStarted", m_ShareSessionInfo, 0);
                if (ret != 0)
                {
                    PMSystem.OutputDebugMessage("Issue command, Notify_DS_ShareSessionStarted failed");
                }

                // Set only after a successful start; from here on the file list is locked and the
                // share button stops this session.
                m_DocumentSessionID = SessionID;

                // clear extra information
                i = 0;
                // File keys are removed by the same count as m_DroppedFiles, which cannot change
                // during the share, so exactly the keys added above go away and the stop
                // notification carries only the joiners and session IDs.
                foreach (DroppedFileInfo droppedFileInfo in m_DroppedFiles)
                {                                        
                    string strKey = "File" + Convert.ToString(i);

                    m_ShareSessionInfo.Remove(strKey);
                    i++;
                }
                m_ShareSessionInfo.Remove("FileCount");

            }

            if (!bResult)
            {
                if (SessionID!=0)
                {
                    m_DocumentShareFeature.StopShareSession(SessionID);
                }

                if (m_DocumentShareFeature != null)
                {
                    // Releases the feature retained above, keeping retain and release paired even
                    // when the start fails.
                    m_Server.ReleaseDocumentShare();
                    m_DocumentShareFeature = null;
                }

                if (m_ShareSessionInfo != null)
                {
                    m_ShareSessionInfo = null;
                }

                MessageBox.Show("Error", "Share document failed", System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return bResult;
        }

        /// <summary>
        /// Ends the current share; returns true at once when none is running, and otherwise always
        /// succeeds.
        /// </summary>
        private bool StopShareDocument()
        {
            if (m_DocumentSessionID == 0)
            {
                return true;
            }
            
            if (m_ShareSessionInfo != null)
            {
                // The stop notification reuses the payload from the start, so it reaches the same
                // joiners with the same SessionID; a failed issue is only logged.
                int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "NotifyDS_ShareSessionStopped", m_ShareSessionInfo, 0);
                if (ret != 0)
                {
                    PMSystem.OutputDebugMessage("Issue command, Notify_DS_ShareSessionStopped failed");
                }

                m_ShareSessionInfo = null;
            }

            // Order matters: the session is stopped before its ID is cleared and before the
            // feature it belongs to is released and set to null.
            m_DocumentShareFeature.StopShareSession(m_DocumentSessionID);
            m_DocumentSessionID = 0;

            m_Server.ReleaseDocumentShare();

            m_DocumentShareFeature = null;
            return true;
        }
        
        /// <summary>
        /// Requests the joiner list from the playback controller with OnReturnGetJoinerList as the
        /// reply handler, then rebuilds AttendeeList from m_JoinerList.
        /// </summary>
        private bool RefreshJoinerList()
        {
            // Cleared first so the reply handler's Add calls start from an empty dictionary.
            m_JoinerList.Clear();

            Dictionary<string, object> InData = new Dictionary<string, object>();
                                   
            // send get joiners list            
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetJoinerList", InData, new PBCReturnHandler(OnReturnGetJoinerList),0,true);
            // On failure AttendeeList is not rebuilt and keeps its previous entries, while
            // m_JoinerList stays empty.
            if (ret != 0)
            {
                PMSystem.OutputDebugMessage("issue command failed!!!");
                return false;
            }

            // Reads m_JoinerList right after IssueTo returns, so the list shows only joiners that
            // OnReturnGetJoinerList has added by then.
            RefreshAttendeeList();
            return true;
        }

        /// <summary>
        /// Rebuilds AttendeeList from m_JoinerList, leaving out the local login's own ID.
        /// </summary>
        private void RefreshAttendeeList()
        {
            int nCount = 0;

            // Cleared before the Functions.ini check, so a missing file leaves the list empty.
            AttendeeList.Items.Clear();

            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile GetFunctions = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string area = "DocumentSharePanel";
            string joinersText = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "LABEL_JOINERCOUNT", "JOINERS"), area, "Joiners");
            string joinerText = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "LABEL_JOINER", "JOINER"), area, "Joiner");
            GetFunctions.Dispose();
            foreach (KeyValuePair<string, string> Item in m_JoinerList)
            {
                string key = Item.Key;

                // The local user is compared by owner ID and never added, so the user cannot pick
                // themselves as a recipient.
                if (key ==  m_Server.GetCurrentLoginRecord().m_OwnerID)
                {
                    _AttendeeInfoForListBox Attendee = new _AttendeeInfoForListBox();
                }
                else
                {
                    _AttendeeInfoForListBox Attendee = new _AttendeeInfoForListBox();

                    Attendee.JoinerName = Item.Key;
                    Attendee.InfoPicPath = null;
                    Attendee.IsSelected = false;
                    AttendeeList.Items.Add(Attendee);
                }

                nCount++;
            }
        }

        /// <summary>
        /// Fills m_JoinerList from the reply; the reply's keys are ignored and each value's string
        /// form becomes both key and value.
        /// </summary>
        private void OnReturnGetJoinerList(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // An empty reply leaves m_JoinerList empty.
            if (InData.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<string, object> Item in InData)
            {
                string key, value;

                Console.WriteLine("Key = {0}, Value = {1}", Item.Key, Item.Value);

                key = Item.Value.ToString();
                value = key;
                // Dictionary.Add throws on a duplicate key, so a reply that repeats a joiner ID
                // ends the loop with an exception.
                m_JoinerList.Add(key, value);
            }
        }

        /// <summary>
        /// Enables the whole window only while connected and disables it on disconnect; other
        /// status values leave it as it is.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)NSSServer.ConnectionStatus.Connected)
            {
                this.IsEnabled = true;
            }
            else if (newValue == (int)NSSServer.ConnectionStatus.Disconnected)
            {
                this.IsEnabled = false;

                // Cancels whatever m_CommandAssistant is waiting on, since no reply will arrive
                // after a disconnect.
                m_CommandAssistant.CancelWait();
            }
        }

        public void ResetUI()
        {
            TalviVel.GetIniFile LoadPosition = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");            
        }

        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile UiSetting = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");            
            UiSetting.Dispose();
        }

        /// <summary>
        /// Applies joiner adds and removals from the server to AttendeeList; other State values are
        /// ignored.
        /// </summary>
        private void OnJoinersChanged(object Sender, int State, Dictionary<string, object> changeList)
        {            
            // Dispatcher.Invoke blocks the calling thread until the UI thread runs the action at
            // ApplicationIdle priority, that is, after pending input and rendering work.
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                    if (State == (int)NSSJoiners.NSS_JOINER_ACTION_ADD)
                    {
                        AddJoiners(changeList);                        
                    }
                    else if (State == (int)NSSJoiners.NSS_JOINER_ACTION_REMOVE)
                    {
                        RemoveJoiners(changeList);
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Appends one attendee row per changeList key, using the key as the display name.
        /// </summary>
        private void AddJoiners(Dictionary<string, object> changeList)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile GetFunctions = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string area = "DocumentSharePanel";
            string strJoinersText = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "LABEL_JOINERCOUNT", "JOINERS"), area, "Joiners");
            string strJoinerText = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "LABEL_JOINER", "JOINER"), area, "Joiner");
            GetFunctions.Dispose();
            // Keys are appended as they come: an ID already in the list gets a second row, and the
            // local user's own ID is not filtered out here.
            foreach (var Item in changeList)
            {
                _AttendeeInfoForListBox Attendee = new _AttendeeInfoForListBox();

                Attendee.JoinerName = Item.Key;
                Attendee.InfoPicPath = null;
                Attendee.IsSelected = false;
                AttendeeList.Items.Add(Attendee);
            }

            int count;
            count = m_Server.Joiners.Count;
        }

        /// <summary>
        /// Removes the attendee row for each joiner in changeList, matching the row's JoinerName
        /// against the NSSJoiner's JoinerID.
        /// </summary>
        private void RemoveJoiners(Dictionary<string, object> changeList)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            TalviVel.GetIniFile GetFunctions = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string area = "DocumentSharePanel";
            string strJoinersText = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "LABEL_JOINERCOUNT", "JOINERS"), area, "Joiners");
            string strJoinerText = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "LABEL_JOINER", "JOINER"), area, "Joiner");
            GetFunctions.Dispose();
            foreach (var Item in changeList)
            {
                _AttendeeInfoForListBox AttendeeForRemove = null;

                // The values, not the keys, identify the joiner here; each must be an NSSJoiner or
                // the cast throws.
                NSSJoiner RemovedJoiner = (NSSJoiner)Item.Value;
                bool bMatched = false;
                foreach (object obj in AttendeeList.Items)
                {
                    AttendeeForRemove = (_AttendeeInfoForListBox)obj;
                    // Only the first matching row is removed for each joiner.
                    if (AttendeeForRemove.JoinerName == RemovedJoiner.JoinerID)
                    {
                        bMatched = true;
                        break;
                    }
                }

                // The flag separates a real match from the loop ending on the last row, since
                // AttendeeForRemove holds the last row either way.
                if (bMatched)
                {
                    AttendeeList.Items.Remove(AttendeeForRemove);
                }
            }

            int count;
            count = m_Server.Joiners.Count;
        }
       
        private void OnReturnSetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
        }

        #region imFileDropZone

        /// <summary>
        /// For an administrator, records the newly selected attendee index in m_AdmPanel_UserIndex;
        /// cleared selection (-1) and reselecting the same index leave it unchanged.
        /// </summary>
        private void AttendeeList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Non-administrators never update m_AdmPanel_UserIndex, so it stays -1 for them.
            if (!m_Server.isAdm)
                return;

            if (AttendeeList.SelectedIndex == -1)
                return;

            if (m_AdmPanel_UserIndex == AttendeeList.SelectedIndex)
                return;

            m_AdmPanel_UserIndex = AttendeeList.SelectedIndex;
        }
        #endregion

        /// <summary>
        /// Shows a localized warning box for a nonzero NSS result and then shows this window;
        /// kNSSError_NoError does nothing.
        /// </summary>
        private void ShowNSSError(int result)
        {
            string area = "DocumentSharePanel";
            // Without Functions.ini an error returns silently, with no message box.
            if (result != (int)IxroVo.NSSError.kNSSError_NoError)
            {
                if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                    return;
                TalviVel.GetIniFile GetFunctions = new TalviVel.GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                string warningmsg = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "WARNING", "WARNING"), area, "Warning");
                string msg = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "ERROR", "ERROR"), area, "Error");
                string StrError_Code = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "ERROR_CODE", "ERROR_CODE"), area, "Error Code :");
                // Known codes produce "Error Code :" plus the number plus a localized suffix, for
                // example code 5 would read "Error Code :5-Argument error"; unlisted codes keep
                // the plain localized "Error".
                switch (result)
                {
                    case (int)IxroVo.NSSError.kNSSErrorCode_ArgError:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_ARGUMENT_ERROR_WARNING", "KNSSERROR_ARGUMENT_ERROR_WARNING"), area, "-Argument error");
                        break;
                    case (int)IxroVo.NSSError.kNSSErrorCode_FeatureExist:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_FEATURE_EXIT_WARNING", "KNSSERROR_FEATURE_EXIT_WARNING"), area, "-Feature exist");
                        break;
                    case (int)IxroVo.NSSError.kNSSErrorCode_FeatureNotSupport:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_FEATURE_NOT_SUPPORT_WARNING", "KNSSERROR_FEATURE_NOT_SUPPORT_WARNING"), area, "-Feature not support");
                        break;
                    case (int)IxroVo.NSSError.kNSSErrorCode_GenericError:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_GENERIC_ERROR_WARNING", "KNSSERROR_GENERIC_ERROR_WARNING"), area, "-Generic error");
                        break;
                    case (int)IxroVo.NSSError.kNSSErrorCode_JoinerNotExist:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_JOINER_NOT_EXIST_WARNING", "KNSSERROR_JOINER_NOT_EXIST_WARNING"), area, "-Joiner not exist");
                        break;
                    case (int)IxroVo.NSSError.kNSSErrorCode_OtherTaskInprogress:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING", "KNSSERROR_OTHER_TASK_IN_PROGRESS_WARNING"), area, "-Other task in progress");
                        break;
                    // Presenter-exist shows a wait message without the code, and the code goes to
                    // the debug log instead.
                    case (int)IxroVo.NSSError.kNSSErrorCode_PresenterExist:
                        PMSystem.OutputDebugMessage_F("Error Code :" + result.ToString() + "-Presenter exist");
                        msg = GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_PRESENTER_EXIST_WARNING", "KNSSERROR_PRESENTER_EXIST_WARNING"), area, "-Occupied!\nPlease Wait....");
                        break;
                    case (int)IxroVo.NSSError.kNSSErrorCode_PresenterNotExist:
                        msg = StrError_Code + result.ToString() + GuiService.GetDefaultGuiService().GetLanuageString(GetFunctions.GetStrValue(area, "MESSAGEBOX_KNSSERROR_PRESENTER_NOT_EXIST_WARNING", "KNSSERROR_PRESENTER_NOT_EXIST_WARNING"), area, "-Presenter not exist");
                        break;
                }
                GetFunctions.Dispose();
                System.Windows.MessageBox.Show(msg, warningmsg, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                // Show makes the window visible again in case it was hidden when the error came
                // in.
                Show();
            }
        }

        /// <summary>
        /// Sets an attendee row's status picture: None clears it, Running shows play.png, and any
        /// other status leaves it unchanged.
        /// </summary>
        private void ChangeAttendeeStatusInAttendeeList(NSSJoiner Attendee, int Status)
        {
            _AttendeeInfoForListBox old = null;
            string id;
            // A null joiner stands for the administrator and is looked up by
            // m_AdmNameInAttendeeList.
            if (Attendee == null)
                id = m_AdmNameInAttendeeList;
            else
                id = Attendee.JoinerID;

            foreach (object obj in AttendeeList.Items)
            {
                old = (_AttendeeInfoForListBox)obj;
                if (old.JoinerName == id)
                    break;
            }
            if (old == null)
                return;

            switch (Status)
            {
                case (int)FeatureState.kNSSServer_FeatureState_None:
                    old.InfoPicPath = null;
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Running:
                    old.InfoPicPath = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\" + "DocSharePanel" + "\\Status\\" + "play.png"));
                    break;
            }
            return;


        }
        /// <summary>
        /// Window-procedure hook added in Window_Loaded; with no cases, every message falls through
        /// with handled left false, so WPF processes it as usual.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {

            }
            return IntPtr.Zero;
        }   

        #region ShortcutKey
        /// <summary>
        /// Alt+F4 handler; it hides the window through the close button's handler, which does not
        /// read its event arguments.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(this, null);
        }


        #endregion
    }
}
