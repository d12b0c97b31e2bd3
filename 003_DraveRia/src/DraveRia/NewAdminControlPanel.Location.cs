/*
 * Lays out the admin control panel window from a Position.ini skin file and handles its title-bar
 * buttons, exit, and connection and control-mode events. ChangeLocation reads one ini section per
 * element and applies size, left/top offset, visibility, fonts and colors; anything it never
 * reaches keeps its existing value. Mouse handlers forward to m_CurrentSceneController, which
 * ControlModeChanged sets to the admin scene controller only in admin mode when the server reports
 * isAdm, and resets to null otherwise, so every forward is guarded by a null check. The close and
 * exit prompts take their caption and text from Functions.ini through the GUI service's language
 * lookup.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;
using System.Media;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Timers;
using NSSModel;
using static DraveRia.Utility;
using TalviVel;

namespace DraveRia
{
	public partial class NewAdminControlPanel : Window
    {
        /// <summary>
        /// Applies the skin layout. Each element reads its own section, and the literal passed as
        /// the last argument to GetIntValue or GetStrValue is the default written into the code,
        /// describing a 640x480 panel. Nothing is cached, so calling this again re-reads the file
        /// and reapplies every value.
        /// </summary>
        public void ChangeLocation()
        {
            // With no Position.ini the method returns before touching any element, so the layout
            // defined in XAML stays as it is.
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
                return;

            // The reader is opened outside the try block, so an exception while opening the file
            // propagates to the caller instead of being swallowed below.
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            // Any exception inside this block is swallowed and stops the layout at that point, for
            // example ConvertFromString rejecting a color string. Elements already set keep their
            // new values and all later elements keep their previous ones.
            try
            {
                //Resize the whole background
                this.Width = (double)ini.GetIntValue("NewAdminPanel_Background", "Width", 640);
                // The window, border and background image all read the same Width and Height keys,
                // so a skin with Width=800 makes all three 800 wide.
                this.Height = (double)ini.GetIntValue("NewAdminPanel_Background", "Height", 480);
                brBase.Width = (double)ini.GetIntValue("NewAdminPanel_Background", "Width", 640);
                brBase.Height = (double)ini.GetIntValue("NewAdminPanel_Background", "Height", 480);
                imBackground.Width = (double)ini.GetIntValue("NewAdminPanel_Background", "Width", 640);
                imBackground.Height = (double)ini.GetIntValue("NewAdminPanel_Background", "Height", 480);
                // Thickness(left, top, 0, 0) sets only the left and top margins, and every element
                // below is positioned this way; the right and bottom margins are always zero.
                imBackground.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Background", "Left", 0), (double)ini.GetIntValue("NewAdminPanel_Background", "Top", 0), 0, 0);

                //Resizing all buttons
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_Mute", "Visible", 1)))
                    imMute.Visibility = Visibility.Visible;
                else
                    imMute.Visibility = Visibility.Collapsed;
                // Visible is read as an integer and passed through Convert.ToBoolean, so any
                // nonzero value such as 2 shows the element and 0 collapses it. Size and margin
                // are still applied to a collapsed element.
                imMute.Width = (double)ini.GetIntValue("NewAdminPanel_Mute", "Width", 24);
                imMute.Height = (double)ini.GetIntValue("NewAdminPanel_Mute", "Height", 24);
                imMute.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Mute", "Left", 515), (double)ini.GetIntValue("NewAdminPanel_Mute", "Top", 368), 0, 0);

                // Stop and Play have no Visible key and keep whatever visibility they already had;
                // only their size and position come from the file.
                imStop.Width = (double)ini.GetIntValue("NewAdminPanel_Stop", "Width", 24);
                imStop.Height = (double)ini.GetIntValue("NewAdminPanel_Stop", "Height", 24);
                imStop.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Stop", "Left", 189), (double)ini.GetIntValue("NewAdminPanel_Stop", "Top", 368), 0, 0);

                imPlay.Width = (double)ini.GetIntValue("NewAdminPanel_Play", "Width", 24);
                imPlay.Height = (double)ini.GetIntValue("NewAdminPanel_Play", "Height", 24);
                imPlay.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Play", "Left", 165), (double)ini.GetIntValue("NewAdminPanel_Play", "Top", 368), 0, 0);

                // The refresh button needs both an AdminPreviewRefreshScheme of 1 or 2 and a
                // nonzero Visible key. That key defaults to 0, so with scheme 1 and no key the
                // button stays collapsed.
                if ((AdminPreviewRefreshScheme == 1 || AdminPreviewRefreshScheme == 2) && Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_PreviewRefresh", "Visible", 0)))
                    imRefresh.Visibility = Visibility.Visible;
                else
                    imRefresh.Visibility = Visibility.Collapsed;
                imRefresh.Width = (double)ini.GetIntValue("NewAdminPanel_PreviewRefresh", "Width", 24);
                imRefresh.Height = (double)ini.GetIntValue("NewAdminPanel_PreviewRefresh", "Height", 24);
                imRefresh.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_PreviewRefresh", "Left", 213), (double)ini.GetIntValue("NewAdminPanel_PreviewRefresh", "Top", 368), 0, 0);
                // The button is disabled here whether or not it is visible, so after each call it
                // stays disabled until other code enables it.
                imRefresh.IsEnabled = false;

                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_Annotator", "Visible", 1)))
                    imAnnotator.Visibility = Visibility.Visible;
                else
                    imAnnotator.Visibility = Visibility.Collapsed;
                imAnnotator.Width = (double)ini.GetIntValue("NewAdminPanel_Annotator", "Width", 48);
                imAnnotator.Height = (double)ini.GetIntValue("NewAdminPanel_Annotator", "Height", 48);
                imAnnotator.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Annotator", "Left", 455), (double)ini.GetIntValue("NewAdminPanel_Annotator", "Top", 416), 0, 0);

                // StopAll defaults to hidden. Its default Top of 535 is greater than the default
                // panel height of 480.
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_StopAll", "Visible", 0)))
                    imStopAll.Visibility = Visibility.Visible;
                else
                    imStopAll.Visibility = Visibility.Collapsed;
                imStopAll.Width = (double)ini.GetIntValue("NewAdminPanel_StopAll", "Width", 39);
                imStopAll.Height = (double)ini.GetIntValue("NewAdminPanel_StopAll", "Height", 33);
                imStopAll.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_StopAll", "Left", 320), (double)ini.GetIntValue("NewAdminPanel_StopAll", "Top", 535), 0, 0);

                // Setup, About, Min and Close have no Visible key either, so only their size and
                // position change.
                imSetup.Width = (double)ini.GetIntValue("NewAdminPanel_Setup", "Width", 48);
                imSetup.Height = (double)ini.GetIntValue("NewAdminPanel_Setup", "Height", 48);
                imSetup.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Setup", "Left", 503), (double)ini.GetIntValue("NewAdminPanel_Setup", "Top", 416), 0, 0);

                // By default About, Min and Close are 16x16 icons at Left 592, 608 and 624. That
                // puts them side by side, with the last one ending at 640, the default panel
                // width.
                imAbout.Height = (double)ini.GetIntValue("NewAdminPanel_About", "Height", 16);
                imAbout.Width = (double)ini.GetIntValue("NewAdminPanel_About", "Width", 16);
                imAbout.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_About", "Left", 592), (double)ini.GetIntValue("NewAdminPanel_About", "Top", 0), 0, 0);

                imMin.Width = (double)ini.GetIntValue("NewAdminPanel_Min", "Width", 16);
                imMin.Height = (double)ini.GetIntValue("NewAdminPanel_Min", "Height", 16);
                imMin.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Min", "Left", 608), (double)ini.GetIntValue("NewAdminPanel_Min", "Top", 0), 0, 0);

                imClose.Width = (double)ini.GetIntValue("NewAdminPanel_Close", "Width", 16);
                imClose.Height = (double)ini.GetIntValue("NewAdminPanel_Close", "Height", 16);
                imClose.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Close", "Left", 624), (double)ini.GetIntValue("NewAdminPanel_Close", "Top", 0), 0, 0);

                //Resizing logo image
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_Logo", "Visible", 1)))
                    imLogo.Visibility = Visibility.Visible;
                else
                    imLogo.Visibility = Visibility.Collapsed;
                // The logo defaults to 180x50 at 300,15, near the top of the panel.
                imLogo.Width = (double)ini.GetIntValue("NewAdminPanel_Logo", "Width", 180);
                imLogo.Height = (double)ini.GetIntValue("NewAdminPanel_Logo", "Height", 50);
                imLogo.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Logo", "Left", 300), (double)ini.GetIntValue("NewAdminPanel_Logo", "Top", 15), 0, 0);

                //Resizing login code label
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_LoginCode", "Visible", 1)))
                    lbLoginCode.Visibility = Visibility.Visible;
                else
                    lbLoginCode.Visibility = Visibility.Collapsed;
                lbLoginCode.Width = (double)ini.GetIntValue("NewAdminPanel_LoginCode", "Width", 150);
                lbLoginCode.Height = (double)ini.GetIntValue("NewAdminPanel_LoginCode", "Height", 60);
                lbLoginCode.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_LoginCode", "Left", 542), (double)ini.GetIntValue("NewAdminPanel_LoginCode", "Top", 424), 0, 0);
                // A FontSize of 0 leaves the label's current size. This label's default is 50, so
                // without the key its size is still set to 50.
                int fontsize = ini.GetIntValue("NewAdminPanel_LoginCode", "FontSize", 50);
                if (fontsize != 0)
                    lbLoginCode.FontSize = (double)fontsize;
                // An empty string keeps the current brush. Any other text goes through WPF's
                // BrushConverter, which accepts named colors and hex forms such as #FF8B0000.
                string color = ini.GetStrValue("NewAdminPanel_LoginCode", "ForegroundColor", "");
                BrushConverter converter = new System.Windows.Media.BrushConverter();
                if (color != "")
                    lbLoginCode.Foreground = (Brush)converter.ConvertFromString(color);
                color = ini.GetStrValue("NewAdminPanel_LoginCode", "BackgroundColor", "");
                if (color != "")
                {
                    // The literal text "null" removes the background entirely, so the label shows
                    // the panel image behind it. Only the two login code labels have this case;
                    // the other labels pass any non-empty value straight to the converter.
                    if (color == "null")
                        lbLoginCode.Background = null;
                    else
                        lbLoginCode.Background = (Brush)converter.ConvertFromString(color);
                }


                //Resizing login code label
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_LoginCodeString", "Visible", 0)))
                    LoginCode.Visibility = Visibility.Visible;
                else
                    LoginCode.Visibility = Visibility.Collapsed;
                // LoginCode has the same size, position and font defaults as lbLoginCode, but its
                // Visible defaults to 0. Both default to the same spot, and only lbLoginCode shows
                // unless the skin turns the other on.
                LoginCode.Width = (double)ini.GetIntValue("NewAdminPanel_LoginCodeString", "Width", 150);
                LoginCode.Height = (double)ini.GetIntValue("NewAdminPanel_LoginCodeString", "Height", 60);
                LoginCode.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_LoginCodeString", "Left", 542), (double)ini.GetIntValue("NewAdminPanel_LoginCodeString", "Top", 424), 0, 0);
                fontsize = ini.GetIntValue("NewAdminPanel_LoginCodeString", "FontSize", 50);
                if (fontsize != 0)
                    LoginCode.FontSize = (double)fontsize;
                color = ini.GetStrValue("NewAdminPanel_LoginCodeString", "ForegroundColor", "");
                // This new converter replaces the first one and is reused for every remaining
                // label below.
                converter = new System.Windows.Media.BrushConverter();
                if (color != "")
                    LoginCode.Foreground = (Brush)converter.ConvertFromString(color);
                color = ini.GetStrValue("NewAdminPanel_LoginCodeString", "BackgroundColor", "");
                if (color != "")
                {
                    if (color == "null")
                        LoginCode.Background = null;
                    else
                        LoginCode.Background = (Brush)converter.ConvertFromString(color);
                }


                //Reshage user list label
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_UserListLabel", "Visible", 1)))
                    lbUserList.Visibility = Visibility.Visible;
                else
                    lbUserList.Visibility = Visibility.Collapsed;
                lbUserList.Width = (double)ini.GetIntValue("NewAdminPanel_UserListLabel", "Width", 100);
                lbUserList.Height = (double)ini.GetIntValue("NewAdminPanel_UserListLabel", "Height", 32);
                lbUserList.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_UserListLabel", "Left", 31), (double)ini.GetIntValue("NewAdminPanel_UserListLabel", "Top", 56), 0, 0);
                // The default FontSize here is 0, so the user list label keeps its XAML font size
                // unless the skin sets one.
                fontsize = ini.GetIntValue("NewAdminPanel_UserListLabel", "FontSize", 0);
                if (fontsize != 0)
                    lbUserList.FontSize = (double)fontsize;
                color = ini.GetStrValue("NewAdminPanel_UserListLabel", "ForegroundColor", "");
                if (color != "")
                    lbUserList.Foreground = (Brush)converter.ConvertFromString(color);

                color = ini.GetStrValue("NewAdminPanel_UserListLabel", "BackgroundColor", "");
                if (color != "")
                    lbUserList.Background = (Brush)converter.ConvertFromString(color);

                //Resize attendee list
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_AttendeeList", "Visible", 1)))
                    AttendeeList.Visibility = Visibility.Visible;
                else
                    AttendeeList.Visibility = Visibility.Collapsed;
                // By default the attendee list is 165 wide from Left 0, so its right edge at 165
                // meets the preview canvas, which starts at Left 165.
                AttendeeList.Width = (double)ini.GetIntValue("NewAdminPanel_AttendeeList", "Width", 165);
                AttendeeList.Height = (double)ini.GetIntValue("NewAdminPanel_AttendeeList", "Height", 335);
                AttendeeList.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_AttendeeList", "Left", 0), (double)ini.GetIntValue("NewAdminPanel_AttendeeList", "Top", 115), 0, 0);
                // The hover, selection and text styling for the attendee list are stored on
                // attendeListUIInfo as raw strings and integers, with no conversion here. An
                // invalid color in these keys therefore raises nothing in this method.
                attendeListUIInfo.MouseOverBorder = ini.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBorder", "#FFFFFFFF");
                attendeListUIInfo.MouseOverBackground = ini.GetStrValue("NewAdminPanel_AttendeeList", "MouseOverBackground", "#FF696969");
                attendeListUIInfo.SelectedBorder = ini.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBorder", "#FFFFFFFF");
                attendeListUIInfo.SelectedBackground = ini.GetStrValue("NewAdminPanel_AttendeeList", "SelectedBackground", "#FF8B0000");
                attendeListUIInfo.BorderCornerRadius = ini.GetIntValue("NewAdminPanel_AttendeeList", "BorderCornerRadius", 15);
                attendeListUIInfo.BorderThickness = ini.GetIntValue("NewAdminPanel_AttendeeList", "BorderThickness", 1);
                attendeListUIInfo.TextColor = ini.GetStrValue("NewAdminPanel_AttendeeList", "TextColor", "#FFFFFFFF");

                //Reshage joiner count label
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_JoinerCount", "Visible", 1)))
                    lbJoinerCount.Visibility = Visibility.Visible;
                else
                    lbJoinerCount.Visibility = Visibility.Collapsed;
                lbJoinerCount.Width = (double)ini.GetIntValue("NewAdminPanel_JoinerCount", "Width", 100);
                lbJoinerCount.Height = (double)ini.GetIntValue("NewAdminPanel_JoinerCount", "Height", 32);
                lbJoinerCount.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_JoinerCount", "Left", 31), (double)ini.GetIntValue("NewAdminPanel_JoinerCount", "Top", 406), 0, 0);
                // The joiner count label follows the same pattern as the user list label: its
                // FontSize defaults to 0 and its colors are applied only when non-empty.
                fontsize = ini.GetIntValue("NewAdminPanel_JoinerCount", "FontSize", 0);
                if (fontsize != 0)
                    lbJoinerCount.FontSize = (double)fontsize;
                color = ini.GetStrValue("NewAdminPanel_JoinerCount", "ForegroundColor", "");
                if (color != "")
                    lbJoinerCount.Foreground = (Brush)converter.ConvertFromString(color);
                color = ini.GetStrValue("NewAdminPanel_JoinerCount", "BackgroundColor", "");
                if (color != "")
                    lbJoinerCount.Background = (Brush)converter.ConvertFromString(color);
                // Join counter shows either the joiner count or the user count
                joinerCountType = Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_JoinerCount", "Type", 0));

                //Resizing volume label
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_VolumeSlider", "Visible", 0)))
                {
                    VolumeSlider.Visibility = Visibility.Visible;
                    // The slider gets only a position and never a width or height. Its margin is
                    // set only when it is visible, so a hidden slider keeps its previous margin.
                    VolumeSlider.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_VolumeSlider", "Left", 548), (double)ini.GetIntValue("NewAdminPanel_VolumeSlider", "Top", 375), 0, 0);
                }
                else
                    VolumeSlider.Visibility = Visibility.Collapsed;

                //Resizing screen preview canvas
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_JoinerPreview", "Visible", 1)))
                    imPreviewCanvas.Visibility = Visibility.Visible;
                else
                    imPreviewCanvas.Visibility = Visibility.Collapsed;
                // The preview defaults to 475x295 at 165,65. That gives a right edge of
                // 165+475=640, the panel width, and a bottom edge of 65+295=360, just above the
                // default button row at Top 368.
                imPreviewCanvas.Width = (double)ini.GetIntValue("NewAdminPanel_JoinerPreview", "Width", 475);
                imPreviewCanvas.Height = (double)ini.GetIntValue("NewAdminPanel_JoinerPreview", "Height", 295);
                imPreviewCanvas.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_JoinerPreview", "Left", 165), (double)ini.GetIntValue("NewAdminPanel_JoinerPreview", "Top", 65), 0, 0);

                //Resizing image_conference button
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_Conference", "Visible", 0)))
                    imConference.Visibility = Visibility.Visible;
                else
                    imConference.Visibility = Visibility.Collapsed;
                // Conference and DocShare both default to hidden, so a skin has to set Visible to
                // a nonzero value to show them.
                imConference.Width = (double)ini.GetIntValue("NewAdminPanel_Conference", "Width", 21);
                imConference.Height = (double)ini.GetIntValue("NewAdminPanel_Conference", "Height", 21);
                imConference.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_Conference", "Left", 173), (double)ini.GetIntValue("NewAdminPanel_Conference", "Top", 10), 0, 0);

                //Resizing image_share button
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_DocShare", "Visible", 0)))
                    imDocShare.Visibility = Visibility.Visible;
                else
                    imDocShare.Visibility = Visibility.Collapsed;
                imDocShare.Width = (double)ini.GetIntValue("NewAdminPanel_DocShare", "Width", 16);
                imDocShare.Height = (double)ini.GetIntValue("NewAdminPanel_DocShare", "Height", 21);
                imDocShare.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_DocShare", "Left", 256), (double)ini.GetIntValue("NewAdminPanel_DocShare", "Top", 9), 0, 0);

                //Resizing image_fullscreen button
                if (Convert.ToBoolean(ini.GetIntValue("NewAdminPanel_FullScreen", "Visible", 1)))
                    imFullScreen.Visibility = Visibility.Visible;
                else
                    imFullScreen.Visibility = Visibility.Collapsed;
                // Full screen defaults to visible at Top 535, which, like StopAll, is greater than
                // the default 480 panel height.
                imFullScreen.Width = (double)ini.GetIntValue("NewAdminPanel_FullScreen", "Width", 31);
                imFullScreen.Height = (double)ini.GetIntValue("NewAdminPanel_FullScreen", "Height", 31);
                imFullScreen.Margin = new System.Windows.Thickness((double)ini.GetIntValue("NewAdminPanel_FullScreen", "Left", 280), (double)ini.GetIntValue("NewAdminPanel_FullScreen", "Top", 535), 0, 0);

            }
            catch
            {
            }
            // Dispose runs after the try block, both when the layout finished and when a caught
            // exception cut it short.
            ini.Dispose();

        }

        /// <summary>
        /// Tells the scene controller about the click first, then shows a fresh About window
        /// centered on the screen. Any window already held in af is closed and replaced, so this
        /// handler keeps at most one About window open.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imAbout_MouseLeftButtonDown_Scene();

            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            af.Show();
        }

        /// <summary>
        /// Hover-out on About only forwards to the scene controller; nothing happens when there is
        /// no controller.
        /// </summary>
        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imAbout_MouseLeave_Scene();
        }

        /// <summary>
        /// Hover-in on About forwards to the scene controller in the same way.
        /// </summary>
        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imAbout_MouseEnter_Scene();
        }

        /// <summary>
        /// The close button switches conference mode off after a Yes/No confirmation; the handler
        /// does not close the window itself.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without Functions.ini the click does nothing at all: no prompt and no mode change.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // Each prompt string is looked up in two steps. Functions.ini supplies a key, then
            // GetLanuageString resolves that key in the AdminControlPanel section, with the
            // English text as its last argument.
            string caption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string msgBox = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");
            // The ini reader is released before the modal dialog opens, so the file is not held
            // while the user decides.
            ini.Dispose();
            // Yes is the default result, so pressing Enter confirms.
            MessageBoxResult result = MessageBox.Show(msgBox,
                                        caption,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Warning,
                                        MessageBoxResult.Yes);
            if (result != MessageBoxResult.Yes)
                return;
            // The scene controller sees the click before conference mode is switched off.
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();
                        
            // The conference control's click handler is called directly, with this window as the
            // sender and null event arguments.
            ConfCtrl_Click(this, null);
            
            
        }

        /// <summary>
        /// Forwards hover-out on the close button to the scene controller, if there is one.
        /// </summary>
        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imClose_MouseLeave_Scene();
        }

        /// <summary>
        /// Forwards hover-in on the close button to the scene controller, if there is one.
        /// </summary>
        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imClose_MouseEnter_Scene();
        }

        /// <summary>
        /// Minimize only forwards the click; it changes the window state only if the scene
        /// controller does so.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imMin_MouseLeftButtonDown_Scene();
        }

        /// <summary>
        /// Forwards hover-out on the minimize button to the scene controller, if there is one.
        /// </summary>
        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imMin_MouseLeave_Scene();
        }

        /// <summary>
        /// Forwards hover-in on the minimize button to the scene controller, if there is one.
        /// </summary>
        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentSceneController != null)
                m_CurrentSceneController.imMin_MouseEnter_Scene();
        }

        //Make this panel draggable
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws InvalidOperationException when the left button is not down, so
            // the state is checked before calling it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Leaving the border area is reported to the scene controller, if there is one.
        /// </summary>
        private void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
            if(m_CurrentSceneController != null)
                m_CurrentSceneController.brBase_MouseLeave_Scene();
        }

        /// <summary>
        /// After a confirmation, shuts down the whole application: it logs out, saves settings,
        /// ends the annotator and then kills its own process. Like the close button, it does
        /// nothing without Functions.ini.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string caption = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string msgBox = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "AdminControlPanel", "Do you really want to exit?");
            ini.Dispose();
            MessageBoxResult result = MessageBox.Show(msgBox,
                                        caption,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Warning,
                                        MessageBoxResult.Yes);
            if (result != MessageBoxResult.Yes)
                return;
            

            // Shows the pressed exit image on the close button. The image is loaded from the
            // default UI folder under the application base directory, not from the skin folder.
            Uri uriX = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Exit_P.png", UriKind.Absolute);
			ImageSource srcX = new System.Windows.Media.Imaging.BitmapImage(uriX);
			imClose.Source = srcX;

            // Logout and saving must come before Kill. Kill ends the process at once, without
            // normal window closing or shutdown events, so nothing placed after it would run.
            m_Server.Logout();

            SaveSetting();
            
			Process[] processes;
			// Only the first process named PMAnnotator is killed; if several are running, the
			// others keep running.
			processes = Process.GetProcessesByName("PMAnnotator");
			if (processes.Length == 0)
			{
			System.Console.WriteLine("Annotator is not running");
			}else{
			System.Console.WriteLine("Annotator is running, close it");
			processes[0].Kill();
			}
            
            // Killing the current process is the final step, so nothing after this line ever
            // executes.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Persists the current m_Setting through AppSetting, on the exit path before the process
        /// is killed.
        /// </summary>
        private void SaveSetting()
        {
            AppSetting.SaveSetting(m_Setting);
        }

        /// <summary>
        /// Reacts to connection status. A value of 0 enables the window and shows the login code; 1
        /// disables it, clears the code and cancels any pending wait in the command assistant; any
        /// other value changes nothing.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == 0)
            {
                this.IsEnabled = true;

                // The login code label shows the m_Password member of the server's current login
                // record.
                IxroVo.BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
                lbLoginCode.Content = record.m_Password;
            }
            else if (newValue == 1)
            {
                this.IsEnabled = false;
                lbLoginCode.Content = "";
                // Cancelling the wait when the connection drops keeps the command assistant from
                // waiting on a link that is gone.
                m_CommandAssistant.CancelWait();
            }
        }

        /// <summary>
        /// Reacts to control mode: 1 is admin, 0 is attendee, and any other value changes nothing.
        /// </summary>
        private void ControlModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == 1)//admin mode
            {
                // In ViewShare mode the host LED is first switched off, then its ring is lit only
                // when a role is configured. The attendee branch does the reverse: ring off, then
                // steady on.
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)//View Share is supported
                {
                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_OFF);
                    if (m_Setting.m_erRole != eRole.None)
                    {
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_ON);
                    }
                }

                // The admin scene becomes current only when the server reports isAdm. The attendee
                // list is refreshed before the controller is engaged, and it then switches to the
                // current feature state cast to int.
                if (m_Server.isAdm)
                {
                    m_CurrentSceneController = m_AdmSceneController;
                    RefreshAttendeeList();
                    m_CurrentSceneController.Engage();
                    m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
                }
                else
                {
                    // The old controller is told to rest before the reference is cleared, and once
                    // cleared, the hover and click handlers stop forwarding.
                    if (m_CurrentSceneController != null)
                        m_CurrentSceneController.TakeRest();
                    m_CurrentSceneController = null;
                }
            }
            else if (newValue == 0)//attendee mode
            {
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)//View Share is supported
                {
                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_OFF);
                    if (m_Setting.m_erRole != eRole.None)
                    {
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_ON);
                    }
                }
                // Attendee mode always retires any current controller, so scene forwarding is off
                // until admin mode is entered again.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.TakeRest();
                m_CurrentSceneController = null;
            }
        }
    }
}
