/*
 * Shows a small skinned WPF dialog that asks the user for a login code and leaves the answer in
 * the shared AppSetting record instead of returning it. The constructor applies the global font
 * style, localizes the title and message through IDs read from Functions.ini, and binds Alt+F4 to
 * closing. Loading the window sets the background and builds the buttons and widget layout from
 * Position.ini, then focuses the code box. Pressing OK or Enter copies the typed code into
 * m_prRecord.sLoginCode and closes. CloseWin clears that code before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// LoginCodeWindow.xaml 的互動邏輯
    /// </summary>
    public partial class LoginCodeWindow : Window
    {
        /// <summary>
        /// Static, so the command and its Alt+F4 gesture are shared by every instance of this
        /// window.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();

        /// <summary>
        /// Size of m_imgButtons; LoadButtons stores the button read from section i at index i, so
        /// no more than this many button sections can be loaded.
        /// </summary>
        private const Int32 nMaxBtns = 16;

        /// <summary>
        /// Assigned only in Window_Loaded, and the click handlers write the login code through it.
        /// </summary>
        private AppSetting m_Setting;

        private HwndSource hwndSource;
        /// <summary>
        /// Kept in a field so the delegate stays referenced for as long as it is registered on
        /// hwndSource.
        /// </summary>
        private HwndSourceHook hshHwndSourceHook;

        /// <summary>
        /// Filled from index 0 upward by LoadButtons; unused slots stay null, and GetButton skips
        /// them.
        /// </summary>
        private ImageButton[] m_imgButtons = new ImageButton[nMaxBtns];
        /// <summary>
        /// Folder that the bitmap file names from Position.ini are appended to.
        /// </summary>
        private String m_sSkinPath = InitWindow.UiFolder + "LoginCodeWindow\\";

        public LoginCodeWindow()
        {
            InitializeComponent();

            Object oAppCommon = this.FindResource("GlobalFontStyle");
            if (oAppCommon != null)
            {
                this.Style = (Style)oAppCommon;
            }

            GetIniFile config = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            String sConfigPath = "LoginCodeWindow";

            // Functions.ini supplies a text ID (default TITLE), which the GUI service turns into
            // the displayed string; the message line below follows the same pattern.
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(config.GetStrValue(sConfigPath, "WINDOW_TITLE", "TITLE"), "LoginCodeWindow", CustomerInfo.m_NssProductionName);
            this.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString(config.GetStrValue(sConfigPath, "WINDOW_MESSAGE", "IDS_LOGIN_CODE_WIN_MESSAGE"), "LoginCodeWindow", "Login Code");


            // Setup key shortcut(s) for the command.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            // Link the command to the events it handles.

            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.m_Setting = AppSetting.GetDefaultSetting();

            this.imBackground.Source = new BitmapImage(new Uri(InitWindow.UiFolder + "LoginCodeWindow\\LoginCodeWindow_bg.png"));
            imBackground.Visibility = Visibility.Visible;

            // LoadButtons also sets the window's Width and Height from the LoginCodeWindow
            // section.
            LoadButtons();
            LoadOtherWidget();

            // Focus goes to the code box so typing and the Enter shortcut in tbxLoginCode_KeyDown
            // work straight away.
            tbxLoginCode.Focus();

            // The window handle exists by the time Loaded fires, so the message hook can be
            // attached here.
            this.hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

            if (this.hwndSource != null)
            {
                // WndProc returns zero and leaves handled false, so every message passes through
                // unchanged unless a subclass overrides it.
                this.hshHwndSourceHook = new HwndSourceHook(WndProc);
                this.hwndSource.AddHook(hshHwndSourceHook);
            }
        }
        private void LoadOtherWidget()
        {
            GetIniFile config = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            String sConfigPath = "LoginCodeWindow_LoginCode";

            // Visible defaults to 1; any nonzero value shows the box and 0 collapses it.
            if (Convert.ToBoolean(config.GetIntValue(sConfigPath, "Visible", 1)))
            {
                tbxLoginCode.Visibility = Visibility.Visible;
            }
            else
            {
                tbxLoginCode.Visibility = Visibility.Collapsed;
            }
            // Only the exact value "Top" changes the alignment; any other value keeps the
            // alignment set in XAML.
            String sPos = config.GetStrValue(sConfigPath, "VerticalAlignment", "Center");
            if (sPos == "Top")
            {
                tbxLoginCode.VerticalAlignment = VerticalAlignment.Top;
            }

            tbxLoginCode.Height = config.GetIntValue(sConfigPath, "Height", 23);
            tbxLoginCode.Width = config.GetIntValue(sConfigPath, "Width", 167);
            // Only the left and top margins come from the file, defaulting to 124 and 30.
            tbxLoginCode.Margin = new Thickness(config.GetIntValue(sConfigPath, "Left", 124), config.GetIntValue(sConfigPath, "Top", 30), 0, 0);

            sConfigPath = "LoginCodeWindow_LoginCodeLabel";
            if (Convert.ToBoolean(config.GetIntValue(sConfigPath, "Visible", 1)))
            {
                tbkMsg.Visibility = Visibility.Visible;
            }
            else
            {
                tbkMsg.Visibility = Visibility.Collapsed;
            }
            sPos = config.GetStrValue(sConfigPath, "VerticalAlignment", "Center");
            if (sPos == "Top")
            {
                tbkMsg.VerticalAlignment = VerticalAlignment.Top;
            }

            // Parses colour strings such as #FFFFFF into brushes for the label foreground.
            BrushConverter bc = new BrushConverter();

            String sFont = config.GetStrValue(sConfigPath, "Foreground", "#FFFFFF");
            tbkMsg.Foreground = (Brush)bc.ConvertFrom(sFont);
            tbkMsg.Margin = new Thickness(config.GetIntValue(sConfigPath, "Left", 30), config.GetIntValue(sConfigPath, "Top", 30), 0, 0);

        }
        private void LoadButtons()
        {
            GetIniFile config = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");

            Int32 i = 0;
            // Stays 1, so button margins, sizes and font sizes equal the configured and bitmap
            // values.
            double fDpiFactor = 1;
            Utility.SystemInfo stInfo;

            String shpFontSize = "";

            // stInfo is a struct local; only its two font colour fields are set, and every button
            // uses them.
            stInfo.clFontColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(config.GetStrValue("LoginCodeWindow", "FontColor", "#FFFFFFFF"));
            stInfo.clFontColorHover = (System.Windows.Media.Color)ColorConverter.ConvertFromString(config.GetStrValue("LoginCodeWindow", "FontColorHover", "#FFFFFFFF"));

            this.Width = config.GetIntValue("LoginCodeWindow", "Width", 350);
            this.Height = config.GetIntValue("LoginCodeWindow", "Height", 180);

            // Reads sections "LoginCodeWindowButton 0", "LoginCodeWindowButton 1" and so on until
            // one lacks name or group or has a group other than 1; for example, valid sections 0
            // and 1 with no section 2 produce two buttons.
            while (true)
            {
                String sName = config.GetStrValue("LoginCodeWindowButton " + i, "name", "");
                String sGroup = config.GetStrValue("LoginCodeWindowButton " + i, "group", "");

                if (String.IsNullOrEmpty(sName) || String.IsNullOrEmpty(sGroup))
                    break;

                // Convert.ToInt32 throws if group is not numeric.
                if (System.Convert.ToInt32(sGroup) != 1)
                    break;

                m_imgButtons[i] = new ImageButton();
                // The bmp0 image is also loaded here just to size the button.
                BitmapImage bmpImage = new BitmapImage(new Uri(m_sSkinPath + config.GetStrValue("LoginCodeWindowButton " + i, "bmp0", "")));

                m_imgButtons[i].Name = sName;
                m_imgButtons[i].Group = System.Convert.ToInt32(sGroup);
                m_imgButtons[i].Type = config.GetIntValue("LoginCodeWindowButton " + i, "type", 1);

                // bmp2 serves as both the up and hover image, bmp0 as the load image, bmp1 as
                // pressed and bmp3 as disabled.
                m_imgButtons[i].ImageUp = new BitmapImage(new Uri(m_sSkinPath + config.GetStrValue("LoginCodeWindowButton " + i, "bmp2", "")));
                m_imgButtons[i].ImageLoad = new BitmapImage(new Uri(m_sSkinPath + config.GetStrValue("LoginCodeWindowButton " + i, "bmp0", "")));
                m_imgButtons[i].ImageHover = new BitmapImage(new Uri(m_sSkinPath + config.GetStrValue("LoginCodeWindowButton " + i, "bmp2", "")));
                m_imgButtons[i].ImageDown = new BitmapImage(new Uri(m_sSkinPath + config.GetStrValue("LoginCodeWindowButton " + i, "bmp1", "")));
                m_imgButtons[i].ImageDisable = new BitmapImage(new Uri(m_sSkinPath + config.GetStrValue("LoginCodeWindowButton " + i, "bmp3", "")));
                m_imgButtons[i].Margin = Utility.String2Thickness(config.GetStrValue("LoginCodeWindowButton " + i, "position", "0, 0, 0, 0"), fDpiFactor);
                m_imgButtons[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                // A zero left margin is taken to mean the button is anchored to the window's right
                // edge.
                if (m_imgButtons[i].Margin.Left == 0)
                    m_imgButtons[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

                m_imgButtons[i].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // The button is exactly as large as its bmp0 bitmap in pixels.
                m_imgButtons[i].Width = bmpImage.PixelWidth * fDpiFactor;
                m_imgButtons[i].Height = bmpImage.PixelHeight * fDpiFactor;

                String sTextId = config.GetStrValue("LoginCodeWindowButton " + i, "text", "");
                m_imgButtons[i].Text = GuiService.GetDefaultGuiService().GetLanuageString(sTextId, "LoginCodeWindow", "");
                shpFontSize = config.GetStrValue("LoginCodeWindowButton " + i, "fontsize", "12");
                m_imgButtons[i].TextFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei");
                m_imgButtons[i].TextSize = Convert.ToDouble(shpFontSize) * fDpiFactor;
                m_imgButtons[i].TextColor = new SolidColorBrush(stInfo.clFontColor);
                m_imgButtons[i].TextColorHover = new SolidColorBrush(stInfo.clFontColorHover);

                // All buttons share one handler, which tells them apart by Name.
                m_imgButtons[i].Click += new RoutedEventHandler(this.ImgBtnClick);

                this.MainGrid.Children.Add(m_imgButtons[i]);
                i++;
            }
        }

        /// <summary>
        /// Only the names CloseWin and OK have an effect; e is never read, so the Enter-key path
        /// can pass null.
        /// </summary>
        public void ImgBtnClick(Object sender, EventArgs e)
        {
            if (sender == null)
                return;

            ImageButton imgBtn = (ImageButton)sender;
            switch (imgBtn.Name)
            {
                case "CloseWin":
                    {
                        // An empty code is how a cancelled dialog is recorded in the shared
                        // setting.
                        this.m_Setting.m_prRecord.sLoginCode = String.Empty;
                        Close();

                        break;
                    }
                case "OK":
                    {
                        this.m_Setting.m_prRecord.sLoginCode = this.tbxLoginCode.Text;
                        Close();
                        break;
                    }
            }
        }

        /// <summary>
        /// Linear, case-sensitive search by Name; returns null when no loaded button matches.
        /// </summary>
        private ImageButton GetButton(String sName)
        {
            foreach (ImageButton imgBtn in m_imgButtons)
            {
                if (imgBtn == null)
                    continue;

                if (String.Compare(sName, imgBtn.Name) == 0)
                {
                    return imgBtn;
                }
            }
            return null;
        }

        private void tbxLoginCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts like clicking OK; if no button named OK was configured, GetButton returns
            // null and ImgBtnClick does nothing.
            if(e.Key == Key.Return)
            {
                ImageButton btnOK = GetButton("OK");
                ImgBtnClick(btnOK, null);
            }
        }
        public virtual System.IntPtr WndProc(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            return IntPtr.Zero;
        }
        /// <summary>
        /// Runs for Alt+F4 and closes without touching sLoginCode, so any earlier value stays in
        /// the record.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
    }
}
