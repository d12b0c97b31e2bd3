/*
 * Lays out and runs the admin control panel window: sizes and places its images, labels, list and
 * slider from Position.ini, and handles its title-bar, close and exit actions. ChangeLocation
 * reads every control's visibility, size, left/top margin and some colors and font sizes from the
 * ini, falling back to the numbers written in the code. Mouse handlers pass hover and click events
 * on to m_CurrentSceneController when one is set, and ControlModeChanged is the only method here
 * that sets or clears that controller. The close image asks before leaving conference mode, stops
 * any mirror and switches to direct mode. The exit menu stops running features, logs out, saves
 * settings and then kills the annotator and the current process.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Net.Sockets;
using AWindows = System.Windows;
using System.Windows.Resources;
using AForms = System.Windows.Forms;

using System.Diagnostics;
using System.Management;

using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// AdminControlPanel.xaml 的互動邏輯
    /// </summary>
    public partial class AdminControlPanel :System.Windows.Window
    {
        /// <summary>
        /// Change the location of buttons described in Position.ini
        /// </summary>
        public void ChangeLocation()
        {
            #region Check for if Position.ini file exists.
            // When Position.ini is missing the method returns before touching any control, so the
            // layout stays as the XAML defines it.
            if (!(File.Exists(InitWindow.UiFolder + "\\" + "Position.ini")))
                return;
            #endregion

            #region Initialize GetIniFile 
            // The reader stays open for the whole try block and is disposed after the catch.
            GetIniFile r;
            r = new GetIniFile(InitWindow.UiFolder + "\\" + "Position.ini");
            #endregion

            // Any exception, such as a color string BrushConverter cannot parse, jumps to the
            // empty catch. Controls set before that point keep their new values, later ones keep
            // their old ones, and r is still disposed afterwards.
            try
            {
                #region Set main window's background, size, and button's position
                //---- Change main window's size
                this.Width = r.GetIntValue("AdminPanel_Background", "Width", 640);
                // The window, the background image and brBase all read the same Width and Height
                // keys, so they stay the same size, 640 by 480 when the ini gives the defaults.
                this.Height = r.GetIntValue("AdminPanel_Background", "Height", 480);

                //---- Change main window's background
                imBackground.Width = r.GetIntValue("AdminPanel_Background", "Width", 640);
                // Only the left and top margins come from the ini. The right and bottom are 0, so
                // Left and Top act as the control's offset inside its parent.
                imBackground.Height = r.GetIntValue("AdminPanel_Background", "Height", 480);
                // The background image's offset comes from Left and Top, which default to 0,0, the
                // window's corner.
                imBackground.Margin = new Thickness(r.GetIntValue("AdminPanel_Background", "Left", 0),
                    r.GetIntValue("AdminPanel_Background", "Top", 0), 0d, 0d);
                // brBase is also the drag surface handled by brBase_MouseLeftButtonDown, so it is
                // sized to cover the whole background.
                brBase.Width = r.GetIntValue("AdminPanel_Background", "Width", 640);
                brBase.Height = r.GetIntValue("AdminPanel_Background", "Height", 480);
                //---- Change Mute button position
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_Mute", "Visible", 1)))
                    imMute.Visibility = Visibility.Visible;
                else
                    imMute.Visibility = Visibility.Collapsed;
                // Size and margin are set even when the control is collapsed. If it is made
                // visible later, it appears at the configured place.
                imMute.Width = r.GetIntValue("AdminPanel_Mute", "Width", 24);
                imMute.Height = r.GetIntValue("AdminPanel_Mute", "Height", 24);
                // A Visible value goes through Convert.ToBoolean, so any nonzero number shows the
                // control. For example, 2 shows it and only 0 collapses it.
                imMute.Margin = new Thickness(r.GetIntValue("AdminPanel_Mute", "Left", 515),
                    r.GetIntValue("AdminPanel_Mute", "Top", 368), 0d, 0d);

                //---- Change Stop PreView button position
                imStop.Width = r.GetIntValue("AdminPanel_Stop", "Width", 24);
                // Stop and Play share the default top of 368 and sit 24 apart (189 and 165), the
                // same as their default 24-pixel width, so by default they touch.
                imStop.Height = r.GetIntValue("AdminPanel_Stop", "Height", 24);
                // The Stop preview button has no Visible key and keeps whatever visibility it
                // already has.
                imStop.Margin = new Thickness(r.GetIntValue("AdminPanel_Stop", "Left", 189),
                    r.GetIntValue("AdminPanel_Stop", "Top", 368), 0d, 0d);
                //---- Change Play PreView button position
                imPlay.Width = r.GetIntValue("AdminPanel_Play", "Width", 24);
                // The Play preview button has no Visible key either. Only its size and position
                // are configurable.
                imPlay.Height = r.GetIntValue("AdminPanel_Play", "Height", 24);
                // Play's default left is 165, the same as the preview canvas's default left, so by
                // default the buttons line up under the preview's left edge.
                imPlay.Margin = new Thickness(r.GetIntValue("AdminPanel_Play", "Left", 165),
                    r.GetIntValue("AdminPanel_Play", "Top", 368), 0d, 0d);
                //---- Change Refresh PreView button position
                if(AdminPreviewRefreshScheme == 1 || AdminPreviewRefreshScheme == 2)
                {
                    // The refresh button can be shown only when AdminPreviewRefreshScheme is 1 or
                    // 2 and the ini's Visible is nonzero. Its default Visible is 0, so an ini
                    // without the key keeps it hidden even under those schemes.
                    if (Convert.ToBoolean(r.GetIntValue("AdminPanel_PreviewRefresh", "Visible", 0)))
                        imRefresh.Visibility = Visibility.Visible;
                    else
                        imRefresh.Visibility = Visibility.Collapsed;
                }
                else
                    imRefresh.Visibility = Visibility.Collapsed;

                // Refresh is sized and placed even when collapsed. Right after this it is set
                // disabled whatever the ini says.
                imRefresh.Width = r.GetIntValue("AdminPanel_PreviewRefresh", "Width", 24);
                imRefresh.Height = r.GetIntValue("AdminPanel_PreviewRefresh", "Height", 24);
                imRefresh.Margin = new Thickness(r.GetIntValue("AdminPanel_PreviewRefresh", "Left", 213),
                    r.GetIntValue("AdminPanel_PreviewRefresh", "Top", 368), 0d, 0d);
                //---- Disable imRefresh
                imRefresh.IsEnabled = false;

                #region Annotator button. 2012/03/12
                //---- Change Annotator button position
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_Annotator", "Visible", 1)))
                    imAnnotator.Visibility = Visibility.Visible;
                else
                    imAnnotator.Visibility = Visibility.Collapsed;
                // The Annotator button defaults to a 48 by 48 image at 455,416, beside the Setup
                // button's default at 503,416.
                imAnnotator.Width = r.GetIntValue("AdminPanel_Annotator", "Width", 48);
                imAnnotator.Height = r.GetIntValue("AdminPanel_Annotator", "Height", 48);
                imAnnotator.Margin = new Thickness(r.GetIntValue("AdminPanel_Annotator", "Left", 455),
                    r.GetIntValue("AdminPanel_Annotator", "Top", 416), 0d, 0d);
                #endregion

                #region Stop All button. 2012/03/12
                //---- Change Stop All button position
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_StopAll", "Visible", 0)))
                    imStopAll.Visibility = Visibility.Visible;
                else
                    imStopAll.Visibility = Visibility.Collapsed;
                // Stop All defaults to hidden (Visible 0) and 39 by 33 at 320,535, below the
                // default 480-pixel window height.
                imStopAll.Width = r.GetIntValue("AdminPanel_StopAll", "Width", 39);
                imStopAll.Height = r.GetIntValue("AdminPanel_StopAll", "Height", 33);
                imStopAll.Margin = new Thickness(r.GetIntValue("AdminPanel_StopAll", "Left", 320),
                    r.GetIntValue("AdminPanel_StopAll", "Top", 535), 0d, 0d);
                // Stop All starts disabled regardless of its Visible setting.
                imStopAll.IsEnabled = false;
                #endregion

                //---- Change Setup button position
                imSetup.Width = r.GetIntValue("AdminPanel_Setup", "Width", 48);
                // The Setup button has no Visible key, so only its size and position can change.
                imSetup.Height = r.GetIntValue("AdminPanel_Setup", "Height", 48);
                imSetup.Margin = new Thickness(r.GetIntValue("AdminPanel_Setup", "Left", 503),
                    r.GetIntValue("AdminPanel_Setup", "Top", 416), 0d, 0d);

                //---- Change About button position
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_About", "Visible", 1)))
                    imAbout.Visibility = Visibility.Visible;
                else
                    imAbout.Visibility = Visibility.Collapsed;
                // About, Min and Close default to 16-pixel squares at lefts 592, 608 and 624 on
                // the top edge. The last one ends at 624 + 16 = 640, the default window width.
                imAbout.Height = r.GetIntValue("AdminPanel_About", "Height", 16);
                imAbout.Width = r.GetIntValue("AdminPanel_About", "Width", 16);
                imAbout.Margin = new Thickness(r.GetIntValue("AdminPanel_About", "Left", 592),
                    r.GetIntValue("AdminPanel_About", "Top", 0), 0d, 0d);

                //---- Change Minimize button position
                imMin.Width = r.GetIntValue("AdminPanel_Min", "Width", 16);
                // The Minimize image is always visible from here. Only size and position are read.
                imMin.Height = r.GetIntValue("AdminPanel_Min", "Height", 16);
                imMin.Margin = new Thickness(r.GetIntValue("AdminPanel_Min", "Left", 608),
                    r.GetIntValue("AdminPanel_Min", "Top", 0), 0d, 0d);

                //---- Change Close window button position
                imClose.Width = r.GetIntValue("AdminPanel_Close", "Width", 16);
                // The Close image has no Visible key. Its left of 624 puts it at the right end of
                // the default top row.
                imClose.Height = r.GetIntValue("AdminPanel_Close", "Height", 16);
                imClose.Margin = new Thickness(r.GetIntValue("AdminPanel_Close", "Left", 624),
                    r.GetIntValue("AdminPanel_Close", "Top", 0), 0d, 0d);

                #region Items added for ini file. 2012/03/12
                #region Change app logo position
                // The logo defaults to 180 by 50 at 300,15.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_Logo", "Visible", 1)))
                    imLogo.Visibility = Visibility.Visible;
                else
                    imLogo.Visibility = Visibility.Collapsed;
                // The logo is sized and placed even when hidden.
                imLogo.Width = r.GetIntValue("AdminPanel_Logo", "Width", 180);
                imLogo.Height = r.GetIntValue("AdminPanel_Logo", "Height", 50);
                imLogo.Margin = new Thickness(r.GetIntValue("AdminPanel_Logo", "Left", 300),
                    r.GetIntValue("AdminPanel_Logo", "Top", 15), 0d, 0d);
                #endregion

                #region Change LoginCode Label position, size, foreground, background, etc.
                // The login code label defaults to visible, 150 by 60 at 542,424.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_LoginCode", "Visible", 1)))
                    lbLoginCode.Visibility = Visibility.Visible;
                else
                    lbLoginCode.Visibility = Visibility.Collapsed;
                // The label's geometry is read before its font and colors. A failing color
                // conversion further down still leaves the geometry applied.
                lbLoginCode.Width = r.GetIntValue("AdminPanel_LoginCode", "Width", 150);
                lbLoginCode.Height = r.GetIntValue("AdminPanel_LoginCode", "Height", 60);
                lbLoginCode.Margin = new Thickness(r.GetIntValue("AdminPanel_LoginCode", "Left", 542),
                    r.GetIntValue("AdminPanel_LoginCode", "Top", 424), 0d, 0d);
                // A FontSize of 0 means "leave the current font size". Here the default is 50, so
                // a missing key still sets 50, while an explicit 0 keeps the XAML size.
                int nLoginCodeFontSize = r.GetIntValue("AdminPanel_LoginCode", "FontSize", 50);
                if (nLoginCodeFontSize != 0)
                    lbLoginCode.FontSize = nLoginCodeFontSize;
                // An empty color string leaves the brush unchanged. Other strings go through
                // BrushConverter, which accepts forms such as "#FF8B0000" or a named color.
                string strLoginCodeForegroundColor = r.GetStrValue("AdminPanel_LoginCode", "ForegroundColor", "");
                // The same converter instance is reused for the following color conversions.
                BrushConverter c = new BrushConverter();
                // The foreground is changed only when a color string was given.
                if (strLoginCodeForegroundColor != "")
                    lbLoginCode.Foreground = (Brush)c.ConvertFrom(strLoginCodeForegroundColor);
                // The background has three cases: empty keeps the current brush, the literal text
                // "null" removes the brush, and anything else is converted.
                string strLoginCodeBackgroundColor = r.GetStrValue("AdminPanel_LoginCode", "BackgroundColor", "");
                if (strLoginCodeBackgroundColor != "")
                {
                    // The "null" check exists only for the two login code sections. In the user
                    // list and joiner count sections, "null" would go straight to ConvertFrom.
                    if (strLoginCodeBackgroundColor == "null")
                        lbLoginCode.Background = null;
                    else
                        lbLoginCode.Background = (Brush)c.ConvertFrom(strLoginCodeBackgroundColor);
                }
                #endregion

                #region Change LoginCode string position, size, foreground, background, etc.
                // The login code string defaults to hidden. Its default geometry (150 by 60 at
                // 542,424) equals the label's, so both occupy the same spot unless the ini moves
                // one.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_LoginCodeString", "Visible", 0)))
                    LoginCode.Visibility = Visibility.Visible;
                else
                    LoginCode.Visibility = Visibility.Collapsed;
                // The login code string uses its own section, so it can be placed apart from the
                // label.
                LoginCode.Width = r.GetIntValue("AdminPanel_LoginCodeString", "Width", 150);
                LoginCode.Height = r.GetIntValue("AdminPanel_LoginCodeString", "Height", 60);
                LoginCode.Margin = new Thickness(r.GetIntValue("AdminPanel_LoginCodeString", "Left", 542),
                    r.GetIntValue("AdminPanel_LoginCodeString", "Top", 424), 0d, 0d);
                // The variables from the label section are reused for the string section. Each one
                // is overwritten before it is read again.
                nLoginCodeFontSize = r.GetIntValue("AdminPanel_LoginCodeString", "FontSize", 50);
                if (nLoginCodeFontSize != 0)
                    LoginCode.FontSize = nLoginCodeFontSize;
                // The foreground again changes only when a non-empty string is given.
                strLoginCodeForegroundColor = r.GetStrValue("AdminPanel_LoginCodeString", "ForegroundColor", "");
                // A fresh converter replaces c and is then used for every later color in this
                // method.
                c = new BrushConverter();
                if (strLoginCodeForegroundColor != "")
                    LoginCode.Foreground = (Brush)c.ConvertFrom(strLoginCodeForegroundColor);
                // The same empty, "null" and color cases apply to the string's background.
                strLoginCodeBackgroundColor = r.GetStrValue("AdminPanel_LoginCodeString", "BackgroundColor", "");
                if (strLoginCodeBackgroundColor != "")
                {
                    // The literal text "null" sets the background to null instead of converting
                    // the string.
                    if (strLoginCodeBackgroundColor == "null")
                        LoginCode.Background = null;
                    else
                        LoginCode.Background = (Brush)c.ConvertFrom(strLoginCodeBackgroundColor);
                }
                #endregion

                #region Change UserList Label position, size, foreground, background, etc.
                // The user list label defaults to 100 by 32 at 31,56.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_UserListLabel", "Visible", 1)))
                    lbUserList.Visibility = Visibility.Visible;
                else
                    lbUserList.Visibility = Visibility.Collapsed;
                // The label is sized and placed whether or not it is visible.
                lbUserList.Width = r.GetIntValue("AdminPanel_UserListLabel", "Width", 100);
                lbUserList.Height = r.GetIntValue("AdminPanel_UserListLabel", "Height", 32);
                lbUserList.Margin = new Thickness(r.GetIntValue("AdminPanel_UserListLabel", "Left", 31),
                    r.GetIntValue("AdminPanel_UserListLabel", "Top", 56), 0d, 0d);
                // The default font size is 0 here, so without the key the label keeps its XAML
                // font size.
                int nUserListFontSize = r.GetIntValue("AdminPanel_UserListLabel", "FontSize", 0);
                if (nUserListFontSize != 0)
                    lbUserList.FontSize = nUserListFontSize;
                // The foreground changes only when a non-empty color string is given.
                string strUserListForegroundColor = r.GetStrValue("AdminPanel_UserListLabel", "ForegroundColor", "");
                if (strUserListForegroundColor != "")
                    lbUserList.Foreground = (Brush)c.ConvertFrom(strUserListForegroundColor);
                // Unlike the login code sections, any non-empty background string is converted,
                // with no "null" case.
                string strUserListBackgroundColor = r.GetStrValue("AdminPanel_UserListLabel", "BackgroundColor", "");
                if (strUserListBackgroundColor != "")
                    lbUserList.Background = (Brush)c.ConvertFrom(strUserListBackgroundColor);
                #endregion

                #region Change AttendeeList position, size, foreground, background, etc.
                // This section is named with a "NewAdminPanel_" prefix, unlike the others, so an
                // ini must use that exact name for the attendee list.
                if (Convert.ToBoolean(r.GetIntValue("NewAdminPanel_AttendeeList", "Visible", 1)))
                    AttendeeList.Visibility = Visibility.Visible;
                else
                    AttendeeList.Visibility = Visibility.Collapsed;
                // The list defaults to 165 by 335 at 0,115, down the left side beside the preview
                // canvas's default left of 165.
                AttendeeList.Width = r.GetIntValue("NewAdminPanel_AttendeeList", "Width", 165);
                AttendeeList.Height = r.GetIntValue("NewAdminPanel_AttendeeList", "Height", 335);
                AttendeeList.Margin = new Thickness(r.GetIntValue("NewAdminPanel_AttendeeList", "Left", 0),
                    r.GetIntValue("NewAdminPanel_AttendeeList", "Top", 115), 0d, 0d);
                // These colors are stored as strings on attendeListUIInfo, not converted here. A
                // bad value cannot throw at this point.
                attendeListUIInfo.MouseOverBorder = r.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBorder", "#FFFFFFFF");
                attendeListUIInfo.MouseOverBackground = r.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBackground", "#FF696969");
                attendeListUIInfo.SelectedBorder = r.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBorder", "#FFFFFFFF");
                attendeListUIInfo.SelectedBackground = r.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBackground", "#FF8B0000");
                // The corner radius and border thickness are stored as integers, defaulting to 15
                // and 1.
                attendeListUIInfo.BorderCornerRadius = r.GetIntValue("NewAdminPanel_AttendeeList", "BorderCornerRadius", 15);
                attendeListUIInfo.BorderThickness = r.GetIntValue("NewAdminPanel_AttendeeList", "BorderThickness", 1);
                // The text color defaults to "#FFFFFFFF" and is also kept as a string.
                attendeListUIInfo.TextColor = r.GetStrValue("NewAdminPanel_AttendeeList", "TextColor", "#FFFFFFFF");
                #endregion

                #region Change joiner count Label position, size, foreground, background, etc.
                // The joiner count label defaults to 100 by 32 at 31,406, below the user list
                // label's default top of 56.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_JoinerCount", "Visible", 1)))
                    lbJoinerCount.Visibility = Visibility.Visible;
                else
                    lbJoinerCount.Visibility = Visibility.Collapsed;
                // The label is sized and placed whether or not it is visible.
                lbJoinerCount.Width = r.GetIntValue("AdminPanel_JoinerCount", "Width", 100);
                lbJoinerCount.Height = r.GetIntValue("AdminPanel_JoinerCount", "Height", 32);
                lbJoinerCount.Margin = new Thickness(r.GetIntValue("AdminPanel_JoinerCount", "Left", 31),
                    r.GetIntValue("AdminPanel_JoinerCount", "Top", 406), 0d, 0d);
                // A font size of 0, the default, keeps the existing font size.
                int nJoinerCountFontSize = r.GetIntValue("AdminPanel_JoinerCount", "FontSize", 0);
                if (nJoinerCountFontSize != 0)
                    lbJoinerCount.FontSize = nJoinerCountFontSize;
                // An empty foreground string leaves the current brush in place.
                string strJoinerCountForegroundColor = r.GetStrValue("AdminPanel_JoinerCount", "ForegroundColor", "");
                if (strJoinerCountForegroundColor != "")
                    lbJoinerCount.Foreground = (Brush)c.ConvertFrom(strJoinerCountForegroundColor);
                // A non-empty background string is converted. There is no "null" case here.
                string strJoinerCountBackgroundColor = r.GetStrValue("AdminPanel_JoinerCount", "BackgroundColor", "");
                if (strJoinerCountBackgroundColor != "")
                    lbJoinerCount.Background = (Brush)c.ConvertFrom(strJoinerCountBackgroundColor);
                // joinerCountType becomes true for any nonzero Type and false for the default 0.
                joinerCountType = Convert.ToBoolean(r.GetIntValue("AdminPanel_JoinerCount", "Type", 0));
                #endregion

                #region
                // The volume slider's position is read only when it is visible. Its width and
                // height are never read from the ini.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_VolumeSlider", "Visible", 1)))
                {
                        // The slider is made visible and then moved to the configured left and
                        // top.
                        VolumeSlider.Visibility = Visibility.Visible;
                        // The slider's default position is 548,375.
                        VolumeSlider.Margin = new Thickness(r.GetIntValue("AdminPanel_VolumeSlider", "Left", 548),
                            r.GetIntValue("AdminPanel_VolumeSlider", "Top", 375), 0d, 0d);
                }
                else
                    VolumeSlider.Visibility = Visibility.Collapsed;
                #endregion

                #region Change joiner preview Label position, size, foreground, background, etc.
                // The preview canvas defaults to 475 by 295 at 165,65.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_JoinerPreview", "Visible", 1)))
                    imPreviewCanvas.Visibility = Visibility.Visible;
                else
                    imPreviewCanvas.Visibility = Visibility.Collapsed;
                // The canvas is sized and placed whether or not it is visible.
                imPreviewCanvas.Width = r.GetIntValue("AdminPanel_JoinerPreview", "Width", 475);
                imPreviewCanvas.Height = r.GetIntValue("AdminPanel_JoinerPreview", "Height", 295);
                // The canvas's default left of 165 matches the attendee list's default width, so
                // by default the two sit side by side.
                imPreviewCanvas.Margin = new Thickness(r.GetIntValue("AdminPanel_JoinerPreview", "Left", 165),
                    r.GetIntValue("AdminPanel_JoinerPreview", "Top", 65), 0d, 0d);
                #endregion
                #endregion

                #region Conference mode. 2012/02/22
                //---- Change conference button position
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_Conference", "Visible", 0)))
                    imConference.Visibility = Visibility.Visible;
                else
                    imConference.Visibility = Visibility.Collapsed;
                // The conference button defaults to hidden, 21 by 21 at 173,10.
                imConference.Width = r.GetIntValue("AdminPanel_Conference", "Width", 21);
                imConference.Height = r.GetIntValue("AdminPanel_Conference", "Height", 21);
                imConference.Margin = new Thickness(r.GetIntValue("AdminPanel_Conference", "Left", 173),
                    r.GetIntValue("AdminPanel_Conference", "Top", 10), 0d, 0d);
                // The conference button is always left disabled here, whatever its visibility.
                imConference.IsEnabled = false;
                #endregion
                #region //---- Change DocShare button position
                // The DocShare button defaults to hidden, 16 by 21 at 256,9.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_DocShare", "Visible", 0)))
                    imDocShare.Visibility = Visibility.Visible;
                else
                    imDocShare.Visibility = Visibility.Collapsed;
                imDocShare.Width = r.GetIntValue("AdminPanel_DocShare", "Width", 16);
                imDocShare.Height = r.GetIntValue("AdminPanel_DocShare", "Height", 21);
                // The DocShare button is placed before its enabled state is decided.
                imDocShare.Margin = new Thickness(r.GetIntValue("AdminPanel_DocShare", "Left", 256),
                    r.GetIntValue("AdminPanel_DocShare", "Top", 9), 0d, 0d);
                // DocShare is the only control here whose enabled state follows a setting,
                // m_Setting.AllowDocShareControl. The others are forced disabled.
                if(m_Setting.AllowDocShareControl)
                {
                    // Allowed by the setting, so the button is enabled.
                    imDocShare.IsEnabled = true;
                }
                else
                {
                    // Not allowed by the setting, so the button is disabled.
                    imDocShare.IsEnabled = false;
                }
                #endregion
                #region FullScreen button position
                // The FullScreen button defaults to visible, 31 by 31 at 280,535.
                if (Convert.ToBoolean(r.GetIntValue("AdminPanel_FullScreen", "Visible", 1)))
                    imFullScreen.Visibility = Visibility.Visible;
                else
                    imFullScreen.Visibility = Visibility.Collapsed;
                // FullScreen is sized and placed whether or not it is visible.
                imFullScreen.Width = r.GetIntValue("AdminPanel_FullScreen", "Width", 31);
                imFullScreen.Height = r.GetIntValue("AdminPanel_FullScreen", "Height", 31);
                imFullScreen.Margin = new Thickness(r.GetIntValue("AdminPanel_FullScreen", "Left", 280),
                    r.GetIntValue("AdminPanel_FullScreen", "Top", 535), 0d, 0d);
                // Like Stop All, FullScreen starts disabled.
                imFullScreen.IsEnabled = false;
                #endregion
                #endregion
            }
            catch
            {
            }

            //---- Dispose r
            r.Dispose();
        }
        /// <summary>
        /// Display about window.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The scene controller gets the click first, then the About window is opened.
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imAbout_MouseLeftButtonDown_Scene();
            // At most one About window is tracked in af. A second click closes the old one and
            // opens a new one rather than stacking windows.
            if (af == null)
            {
                // First click: no About window exists yet, so one is created.
                af = new AboutForm();
            }
            else
            {
                // The earlier window is closed before af is pointed at a new instance.
                af.Close();
                // af is cleared before the new window is created.
                af = null;
                // A new About window replaces the closed one.
                af = new AboutForm();
            }


            // The startup location must be set before Show for it to take effect.
            af.WindowStartupLocation = WindowStartupLocation.CenterScreen;


            // Show is modeless, so the admin panel stays usable while About is open.
            af.Show();
        }

        /// <summary>
        /// Hover events are only passed on. With no scene controller set they do nothing.
        /// </summary>
        private void imAbout_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imAbout_MouseLeave_Scene();
        }
        /// <summary>
        /// Mouse enter on About is passed on only when a scene controller is set.
        /// </summary>
        private void imAbout_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imAbout_MouseEnter_Scene();
        }
        /// <summary>
        /// The close image does not close the window. After confirmation it leaves conference mode.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            #region Load Functions.ini file
            //---- Check for if the file exists
            if (!(File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini")))
            {
                // Without Functions.ini the click does nothing at all, and no question is asked.
                return;
            }

            //---- Initial GetIniFile
            GetIniFile r;
            // Functions.ini is read only for the message texts and is disposed before the dialog
            // is shown.
            r = new GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");

            // The ini value is passed as the lookup key to GetLanuageString, together with the
            // section name and an English text.
            string strWarning = GuiService.GetDefaultGuiService().GetLanuageString(r.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            // The confirmation text is looked up the same way as the warning title.
            string strDisableConferenceWarning = GuiService.GetDefaultGuiService().GetLanuageString(r.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");
            //---- Dispose r after using it
            r.Dispose();
            #endregion

            // Yes is the default button, so pressing Enter confirms.
            MessageBoxResult result = MessageBox.Show(strDisableConferenceWarning, strWarning, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
            // Any answer other than Yes leaves the mode unchanged.
            if (result != MessageBoxResult.Yes)
                return;

            // The scene controller is null unless ControlModeChanged has installed one, which
            // only happens for an admin in control.
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();
  
            #region Conference mode. 2012/02/22
            //---- Stop the presentation if it appears.
            if (m_Server.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {
                // A running mirror is stopped.
                StopMirror();
            }
            // FeatureStatus is read again after the first check. A suspended mirror is resumed and
            // then stopped, and finally ConfCtrl_Click switches to direct mode.
            if (m_Server.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                // The mirror is resumed first so that it is running when StopMirror is called.
                ResumeMirror();
                // The resumed mirror is then stopped.
                StopMirror();
            }
            //---- Change to direct mode
            ConfCtrl_Click(this, null);
            #endregion
        }

        /// <summary>
        /// Mouse leave on Close is passed on only when a scene controller exists.
        /// </summary>
        private void imClose_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imClose_MouseLeave_Scene();
        }
        /// <summary>
        /// Mouse enter on Close is passed on the same way.
        /// </summary>
        private void imClose_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imClose_MouseEnter_Scene();
        }

        /// <summary>
        /// The minimize click is only passed to the scene controller. This handler does not change
        /// WindowState itself.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imMin_MouseLeftButtonDown_Scene();
        }

        /// <summary>
        /// Mouse leave on Minimize is passed on when a controller is set.
        /// </summary>
        private void imMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imMin_MouseLeave_Scene();
        }
        /// <summary>
        /// Mouse enter on Minimize is passed on when a controller is set.
        /// </summary>
        private void imMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imMin_MouseEnter_Scene();
        }

        /// <summary>
        /// Clicking the background border drags the whole borderless window.
        /// </summary>
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so the
            // state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }

        }
        /// <summary>
        /// Mouse leave on the background is passed on when a controller is set.
        /// </summary>
        private void brBase_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.brBase_MouseLeave_Scene();
        }

        /// <summary>
        /// Exit runs in a fixed order: confirm, show the pressed image, stop the feature, log out,
        /// save settings, kill the annotator, then kill this process.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            #region Load Functions.ini file
            //---- Check for if the file exists
            if (!(File.Exists(InitWindow.UiFolder + "\\" + "Functions.ini")))
            {
                // Without Functions.ini the exit request is ignored.
                return;
            }

            //---- Initial GetIniFile
            GetIniFile r;
            // Functions.ini is read only for the exit dialog's texts.
            r = new GetIniFile(InitWindow.UiFolder + "\\" + "Functions.ini");

            // The warning title and exit message are looked up through GetLanuageString with
            // English texts given.
            string strWarning = GuiService.GetDefaultGuiService().GetLanuageString(r.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string strMsg = GuiService.GetDefaultGuiService().GetLanuageString(r.GetStrValue("AdminControlPanel", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "AdminControlPanel", "Do you really want to exit?");
            //---- Dispose r after using it
            r.Dispose();
            #endregion

            // Yes is the default button, and any other answer cancels the exit.
            MessageBoxResult result = MessageBox.Show(strMsg, strWarning, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
            if (result != MessageBoxResult.Yes)
                return;

            #region deal with the image change.
            // Before shutting down, the close image shows its pressed picture.
            Uri userUri;
            ImageSource userIS;
            // The path is built from the application base directory and the Default theme, not
            // from InitWindow.UiFolder.
            userUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\" + "UI" + "\\" + "Default" + "\\" + "Buttons" + "\\" + "Exit_P.png", UriKind.Absolute);
            userIS = new BitmapImage(userUri);
            // The pressed picture is loaded and set as the close image's source.
            imClose.Source = userIS;
            #endregion

            // With a presenter set, that joiner's feature is stopped through the server. Otherwise
            // the server's own feature is stopped.
            if (m_Presenter != null)
            {
                #region Stop the presenter's feature. 2012/03/09
                // The presenter's feature is stopped only while Running. A suspended presenter
                // feature is left as is.
                if (m_Presenter.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                {
                    m_Server.StopJoinerFeature(m_Presenter, m_Presenter.CurrentFeature);
                }
                #endregion
            }
            else
            {
                #region Stop the server's feature. 2012/03/09
                // The server's feature is stopped when it is Running or Suspended.
                if (m_Server.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running ||
                    m_Server.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                {
                    m_Server.StopFeature(m_Server.CurrentFeature);
                }
                #endregion
            }
            #region
            // Logout happens after the feature is stopped and before settings are saved.
            m_Server.Logout();
            #endregion
            
            #region
            // Settings are saved before any process is killed, because killing this process gives
            // no later chance to save.
            SaveSetting();
            //-- Check process. 
            //-- Kill PMAnnotator
            Process[] localAll = Process.GetProcessesByName("PMAnnotator");
            // Only the first process found under that name is killed. Any others keep running.
            if (localAll.Length == 0)
            {
                // With no annotator running, this only writes a console line.
                Console.WriteLine("Annotator is not running");
            }
            else
            {
                Console.WriteLine("Annotator is running, close it");
                // After this the current process is killed outright, so no window closing handlers
                // run.
                localAll[0].Kill();
            }
            //-- Kill the current process
            Process.GetCurrentProcess().Kill();
            #endregion
        }

        
        /// <summary>
        /// AppSetting.SaveSetting receives m_Setting as it stands at the time of the call.
        /// </summary>
        private void SaveSetting()
        {
            AppSetting.SaveSetting(m_Setting);
        }

        /// <summary>
        /// Only the Connected and Disconnected values are acted on. Any other status leaves the
        /// window as it is.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == ((int)NSSModel.NSSServer.ConnectionStatus.Connected))
            {
                // On Connected the window is re-enabled.
                this.IsEnabled = true;
                // The current login record's m_Password is shown as the login code.
                IxroVo.BelongingsRecordManaged CurrentUserRecord = m_Server.GetCurrentLoginRecord();
                lbLoginCode.Content = CurrentUserRecord.m_Password;
            }
            else if (newValue == ((int)NSSModel.NSSServer.ConnectionStatus.Disconnected))
            {
                // On Disconnected the whole window is disabled and the login code is cleared.
                this.IsEnabled = false;
                lbLoginCode.Content = "";

                // Any pending wait in m_CommandAssistant is cancelled so that it does not hang
                // after the link is lost.
                m_CommandAssistant.CancelWait();
            }
        }
        /// <summary>
        /// Entering Conference installs the admin scene controller only when m_Server.isAdm is
        /// true. Any other case, and the Basic mode, rests and drops the current controller.
        /// </summary>
        private void ControlModeChanged(object Sender, int oldValue, int newValue)
        {
            // Entering Conference mode.
            if(newValue == ((int)NSSModel.NSSServer.ControlMode.Conference))
            {
                // The dongle LED changes only in ViewShare mode.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    #region Dongle led issue, 2012.01.13
                    // The LED is first turned off. The ring is lit only when a role is set, so
                    // with eRole.None it stays off.
                    DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);
                    if (m_Setting.m_erRole != Utility.eRole.None)
                        DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);
                    #endregion
                }
                // Only an admin gets the admin scene controller.
                if (m_Server.isAdm == true)
                {
                    // The controller is assigned before the attendee list is refreshed, then it
                    // engages and takes the current feature state's scene, in that order.
                    m_CurrentSceneController = m_AdmSceneController;
                    RefreshAttendeeList();
                    m_CurrentSceneController.Engage();
                    // m_CurrentFeatureState is passed to ChangeScene as its integer value.
                    m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
                }
                else
                {
                    // The old controller is told to rest before the reference is dropped, so it is
                    // not left engaged.
                    if (m_CurrentSceneController != null)
                        m_CurrentSceneController.TakeRest();
                    // With no controller, the mouse handlers above become no-ops.
                    m_CurrentSceneController = null;
                }

            }
            else if (newValue == ((int)NSSModel.NSSServer.ControlMode.Basic))
            {
                // Basic mode mirrors the Conference LED steps: ring off, then steady on only when
                // a role is set.
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    #region Dongle led issue, 2012.01.13
                    // The ring is turned off first.
                    DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_OFF);
                    if (m_Setting.m_erRole != Utility.eRole.None)
                        DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
                    #endregion
                }
                // Leaving for Basic always rests and clears any controller, for admins too.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.TakeRest();
                // The controller is cleared, so the mouse handlers above stop forwarding.
                m_CurrentSceneController = null;
            }
        }
    }
}
