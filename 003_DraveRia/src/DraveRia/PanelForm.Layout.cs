/*
 * Sets up the panel window from ini files in the UI folder and reports facts about the screen.
 * ResetLanguage puts localized text on labels, tooltips, menu headers and the title.
 * ChangeLocation sizes, places and shows or hides controls from Position.ini. FunctionSwitch
 * copies feature switches from Functions.ini into boolean fields of the form. Each of these three
 * returns at once when its file is missing, so the form keeps its current state. CheckSystemDPI
 * logs the horizontal DPI, and GetTxAspectRatio measures a screen chosen by the mirror settings,
 * stores its size in shared fields and maps it to code 2, 3 or 4.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using NSSModel;
using System.Windows.Forms;

namespace DraveRia
{
    public partial class PanelForm : System.Windows.Window
    {
        /// <summary>
        /// Sets every listed control's text through the default GuiService. Each call passes a key
        /// and a second string to GetStrValue for the PanelForm section of Functions.ini, then
        /// passes that result to GetLanuageString with the section name and English text. Calling
        /// it again overwrites each entry it touches, and controls not listed keep the text they
        /// had.
        /// </summary>
        public void ResetLanguage()
        {
            // Without Functions.ini nothing is changed, so every control keeps its current text.
            if (!File.Exists(InitWindow.UiFolder +@"\Functions.ini"))
            {
                return;
            }

            // One reader is opened here and used for every lookup below.
            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

            #region -   Set Label String   -
            // Serves both as the ini section for every lookup and as the context argument to
            // GetLanuageString, so renaming it moves all keys to another section.
            String pName = "PanelForm";
            this.lbStatus.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "STATUS", "SERVER_STATUS"), pName, "Server Status");
            this.lbServerStatus.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "DISCONNECT", "DISCONNECT"), pName, "Disconnected");

            //  17/04/21 PM3-892 Change Windows / Menu / Tooltip Setting by Customer Name
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "WINDOW_TITLE", "TITLE"), pName, CustomerInfo.m_NssProductionName);

            //Function
            this.imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_MIN", "MINIMIZE"), pName, "Minimize");
            this.imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_ABOUT", "ABOUT"), pName, "About");
            this.imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_CLOSE", "CLOSE"), pName, "Close");
            this.imStop.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_STOP", "STOP"), pName, "Stop");
            this.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_PLAY", "PLAY"), pName, "Play");
            this.imSetup.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_MENU", "MENU"), pName, "Menu");
            this.imAnnotator.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_ANNOTATOR", "ANNOTATOR"), pName, "Annotator");
            // The conference image uses the same key pair and English text as the MenuConfCtrl
            // header below, so both show the same string.
            this.imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), pName, "Enable Conference Mode");
            this.VolumeSlider.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "SLIDE_VOLUMESLIDE", "VOLUME"), pName, "Volume");
            this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_MUTE", "MUTE"), pName, "Mute");

            //Setting - MirrorMode
            this.MenuCurrentMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_CURRENT_MODE", "MIRROR_MAIN"), pName, "Mirror Main");
            this.MenuPC2TVMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_PC2TV_MODE", "DISPLAY_MODE"), pName, "Display Mode");
            this.MenuMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_MIRROR_MODE", "MIRROR_MODE"), pName, "Mirror Mode");
            this.MirrorMainDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_MIRROR_MAIN_DISPLAY", "MAIN_DISPLAY"), pName, "Main Display");
            this.MirrorExtendDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_MIRROR_EXTEND_DISPLAY", "EXTEND_DISPLAY"), pName, "Extend Display");
            this.MenuExtend.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_EXTEND_MODE", "EXTEND_MODE"), pName, "Extend Mode");
            this.MenuStreamMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_STREAMING_MODE", "STREAMING_MODE"), pName, "Streaming Mode");
            this.MenuPresentationMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_PRESENTATION_MODE", "PRESENTATION_MODE"), pName, "Presentation Mode");
            this.MenuVideoMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VIDEO_MODE", "VIDEO_MODE"), pName, "Video Mode");
            this.MenuZoomIn.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ZOOM_IN", "ZOOM_IN"), pName, "Zoom In");
            this.MirrorSpecificArea.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_MIRROR_SPECCIFIC_AREA", "SPECCIFIC_AREA"), pName, "Specific Area");
            this.BackToMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_BACK_TO_MIRROR", "BACK_TO_MIRROR"), pName, "Back to Mirror");

            //Setting - HDMI Resolution
            this.MenuHDMIResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HDMI_RESOLUTION", "HDMI_RESOLUTION"), pName, "HDMI Resolution");
            this.r_NTSC.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_NTSC", "NTSC"), pName, "NTSC");
            this.r_PAL.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_PAL", "PAL"), pName, "PAL");
            this.r_480P.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_480P", "480P"), pName, "480P");
            this.r_576P.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_576P", "576P"), pName, "576P");
            this.r_720P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_720P_50Hz", "720P_50Hz"), pName, "720P 50Hz");
            this.r_720P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_720P_60Hz", "720P_60Hz"), pName, "720P 60Hz");
            this.r_1080i_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_1080I_50Hz", "1080I_50Hz"), pName, "1080I 50Hz");
            this.r_1080i_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_1080I_60Hz", "1080I_60Hz"), pName, "1080I 60Hz");
            this.r_1080P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_1080P_50Hz", "1080P_50Hz"), pName, "1080P 50Hz");
            this.r_1080P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_HR_1080P_60Hz", "1080P_60Hz"), pName, "1080P 60Hz");

            //Setting - VGA Resolution
            this.MenuVGAResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VGA_RESOLUTION", "VGA_RESOLUTION"), pName, "VGA Resolution");
            this.r_800X600.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VR_800_X_600", "800_X_600"), pName, "800 X 600");
            this.r_1024X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VR_1024_X_768", "1024_X_768"), pName, "1024 X 768");
            this.r_1280X800.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VR_1280_X_800", "1280_X_800"), pName, "1280 X 800");
            this.r_1280X1024.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VR_1280_X_1024", "1280_X_1024"), pName, "1280 X 1024");
            this.r_1366X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_VR_1366_X_768", "1366_X_768"), pName, "1366 X 768");

            //Setting - Aspect Ratio
            this.MenuAspectRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ASPECT_RATI", "ASPECT_RATIO"), pName, "Aspect Ratio");
            this.AutoRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ASPECT_RATIO_AUTO", "AUTO"), pName, "Auto");
            // These key names include the colon of the ratio, so the matching ini entries must
            // carry it too.
            this.Menu4_3_Pan.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3", "PAN_SCAN_4:3"), pName, "Pan Scan 4:3");
            this.Menu4_3_Letter.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ASPECT_RATIO_LETTER_BOX_4:3", "LETTER_BOX_4:3"), pName, "Letter Box 4:3");
            this.Menu16_10.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ASPECT_RATIO_16:10", "16:10"), pName, "16:10");
            this.Menu16_9.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ASPECT_RATIO_16:9", "16:9"), pName, "16:9");

            //Setting - Web Page
            this.MenuWebPage.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_WEB_PAGE", "WEB_PAGE"), pName, "Web Page");

            //Setting - Advance Setup
            this.MenuAdvOptions.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_SETTING", "SETTING"), pName, "Settings");

            //Setting - Conference Control Control (Also for Resource)
            try
            {
                // Only these two headers are wrapped. An exception from either is swallowed and
                // the assignments after the block still run. An exception from any other line
                // leaves the method and skips every control after it.
                this.MenuConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), pName, "Enable Conference Mode");
                this.MenuDisableConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), pName, "Disable Conference Mode");
            }
            catch {}

            this.MenuConfCtrl_BasicPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_CONF_CONTROL_BASIC_PANEL", "BASIC_CONTROL_PANEL"), pName, "Basic Control Panel");
            this.MenuConfCtrl_AdminPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_CONF_CONTROL_ADMIN_PANEL", "ADMIN_CONTROL_PANEL"), pName, "Admin Control Panel");

            //Setting - Admin Password
            this.MenuAdmPwdManagement.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_PASSWORD_MANAGEMENT", "PASSWORD_MANAGEMENT"), pName, "Password Management");
            this.MenuChangeAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_CHANGE_PASSWORD", "CHANGE_PASSWORD"), pName, "Change Password");
            this.MenuResetAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_RESET_PASSWORD", "RESET_PASSWORD"), pName, "Reset Password");

            //Setting - SW Update
            this.MenuCheckUpdate.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_SOFTWARE_UPDATE", "SOFTWARE_UPDATE"), pName, "Software Update");

            //Setting - Others
            this.MenuExit.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_EXIT", "EXIT"), pName, "Exit");
            // MenuAirView here and imAirView at the end use the same key pair, so the menu item
            // and the tooltip always match.
            this.MenuAirView.Header = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), pName, "AirView");

            //Main Windows
            this.LoginCode.Content = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "LABEL_LOGIN_CODE", "LOGIN_CODE"), pName, "Login Code");
            #endregion

            // These two tooltips sit outside the region but still run only when Functions.ini
            // exists.
            this.imDocShare.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "IMAGE_DOCSHARE", "DOCSHARE"), pName, "Document Share");
            this.imAirView.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue(pName, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), pName, "AirView");
        }

        /// <summary>
        /// Lays out the panel from Position.ini: window size, background height, and each control's
        /// size, left and top offset, and for some whether it is shown. Each read passes a fallback
        /// number, so a partial file still produces a full layout. All reads sit in one try block.
        /// The first exception silently drops the remaining steps, but Dispose is still reached
        /// because the catch is empty.
        /// </summary>
        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Position.ini"))
            {
                return;
            }

            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Position.ini");

            try
            {
                #region Panel Actual Size
                //Resize PanelForm.min and fit the Background.Height
                this.Width = ini.GetIntValue("PanelActualSize", "Width", 350);
                // Window height and background height come from separate sections, so they can
                // differ. Both fall back to 200.
                this.Height = ini.GetIntValue("PanelActualSize", "Height", 200);
                imBackground.Height = ini.GetIntValue("Background", "Height", 200);
                #endregion

                #region Drop, Broadcast
                // Each Thickness sets only left and top, with right and bottom at 0, so the file
                // values act as offsets from the container's top-left when the control is aligned
                // there.
                imDrop.Margin = new Thickness(ini.GetIntValue("Drop","Left",165), ini.GetIntValue("Drop","Top",66), 0, 0);
            // The attendee list has no section of its own and follows the Drop entry: 50 to the
            // left and 12 lower. The fallbacks 165,66 give 115,78.
            AttendeeList.Margin = new Thickness(ini.GetIntValue("Drop", "Left",165) - 50, ini.GetIntValue("Drop", "Top", 66) + 12, 0, 0);
            cbBroadcast.Margin = new Thickness(ini.GetIntValue("Broadcast", "Left", 215), ini.GetIntValue("Broadcast", "Top", 64), 0, 0);
            #endregion
            
            #region Label & Image
            // Convert.ToBoolean on an int is true for any non-zero value, so Visible=2 or -1 also
            // shows the image. Size and position are applied whether it is shown or not.
            if (Convert.ToBoolean(ini.GetIntValue("ConnectStatus", "Visible", 0)))
            {
                imConnectStatus.Visibility = Visibility.Visible;
            }
            else
            {
                imConnectStatus.Visibility = Visibility.Collapsed;
            }
            imConnectStatus.Height = ini.GetIntValue("ConnectStatus", "Height", 80);
            imConnectStatus.Width = ini.GetIntValue("ConnectStatus", "Width", 80);
            imConnectStatus.Margin = new Thickness(ini.GetIntValue("ConnectStatus", "Left", 314), ini.GetIntValue("ConnectStatus", "Top", 100), 0, 0);

            // Mute falls back to shown (1), while the volume up and down images below fall back to
            // hidden.
            if (Convert.ToBoolean(ini.GetIntValue("Mute", "Visible", 1)))
            {
                imMute.Visibility = Visibility.Visible;
            }
            else
            {
                imMute.Visibility = Visibility.Collapsed;
            }
            imMute.Height = ini.GetIntValue("Mute", "Height", 15);
            imMute.Width = ini.GetIntValue("Mute", "Width", 19);
            imMute.Margin = new Thickness(ini.GetIntValue("Mute", "Left", 217), ini.GetIntValue("Mute", "Top", 49), 0, 0);

            if (Convert.ToBoolean(ini.GetIntValue("VolumeUp", "Visible", 0)))
            {
                imVolumeUp.Visibility = Visibility.Visible;
            }
            else
            {
                imVolumeUp.Visibility = Visibility.Collapsed;
            }
            imVolumeUp.Height = ini.GetIntValue("VolumeUp", "Height", 32);
            imVolumeUp.Width = ini.GetIntValue("VolumeUp", "Width", 32);
            imVolumeUp.Margin = new Thickness(ini.GetIntValue("VolumeUp", "Left", 178), ini.GetIntValue("VolumeUp", "Top", 35), 0, 0);

            if (Convert.ToBoolean(ini.GetIntValue("VolumeDown", "Visible", 0)))
            {
                imVolumeDown.Visibility = Visibility.Visible;
            }
            else
            {
                imVolumeDown.Visibility = Visibility.Collapsed;
            }
            imVolumeDown.Height = ini.GetIntValue("VolumeDown", "Height", 32);
            imVolumeDown.Width = ini.GetIntValue("VolumeDown", "Width", 32);
            imVolumeDown.Margin = new Thickness(ini.GetIntValue("VolumeDown", "Left", 213), ini.GetIntValue("VolumeDown", "Top", 35), 0, 0);

            // Stop has no Visible key, so its visibility is left unchanged and only size and
            // position come from the file.
            imStop.Height = ini.GetIntValue("Stop", "Height", 39);
            imStop.Width = ini.GetIntValue("Stop", "Width", 40);
            imStop.Margin = new Thickness(ini.GetIntValue("Stop", "Left", 79), ini.GetIntValue("Stop", "Top", 21), 0, 0);

            // Play, like Stop, takes only size and position from the file.
            imPlay.Height = ini.GetIntValue("Play", "Height", 58);
            imPlay.Width = ini.GetIntValue("Play", "Width", 58);
            imPlay.Margin = new Thickness(ini.GetIntValue("Play", "Left", 13), ini.GetIntValue("Play", "Top", 11), 0, 0);
            
            if (Convert.ToBoolean(ini.GetIntValue("Annotator", "Visible", 1)))
            {
                imAnnotator.Visibility = Visibility.Visible;
            }
            else
            {
                imAnnotator.Visibility = Visibility.Collapsed;
            }
            imAnnotator.Height = ini.GetIntValue("Annotator", "Height", 39);
            imAnnotator.Width = ini.GetIntValue("Annotator", "Width", 40);
            imAnnotator.Margin = new Thickness(ini.GetIntValue("Annotator", "Left", 124), ini.GetIntValue("Annotator", "Top", 21), 0, 0);

            // Annotator, Conference and DocShare share the fallback offset 124,21. When more than
            // one is shown, the file must give them different positions or they overlap.
            if (Convert.ToBoolean(ini.GetIntValue("Conference", "Visible", 0)))
            {
                imConference.Visibility = Visibility.Visible;
            }
            else
            {
                imConference.Visibility = Visibility.Collapsed;
            }
            imConference.Height = ini.GetIntValue("Conference", "Height", 39);
            imConference.Width = ini.GetIntValue("Conference", "Width", 40);
            imConference.Margin = new Thickness(ini.GetIntValue("Conference", "Left", 124), ini.GetIntValue("Conference", "Top", 21), 0, 0);

            if (Convert.ToBoolean(ini.GetIntValue("DocShare", "Visible", 1)))
            {
                imDocShare.Visibility = Visibility.Visible;
            }
            else
            {
                imDocShare.Visibility = Visibility.Collapsed;
            }
            imDocShare.Height = ini.GetIntValue("DocShare", "Height", 39);
            imDocShare.Width = ini.GetIntValue("DocShare", "Width", 40);
            imDocShare.Margin = new Thickness(ini.GetIntValue("DocShare", "Left", 124), ini.GetIntValue("DocShare", "Top", 21), 0, 0);

            if (Convert.ToBoolean(ini.GetIntValue("AirView", "Visible", 0)))
            {
                imAirView.Visibility = Visibility.Visible;
            }
            else
            {
                imAirView.Visibility = Visibility.Collapsed;
            }
            imAirView.Height = ini.GetIntValue("AirView", "Height", 18);
            imAirView.Width = ini.GetIntValue("AirView", "Width", 22);
            imAirView.Margin = new Thickness(ini.GetIntValue("AirView", "Left", 157), ini.GetIntValue("AirView", "Top", 85), 0, 0);

            // Setup, About, Min and Close also have no Visible key and keep whatever visibility
            // they already had.
            imSetup.Height = ini.GetIntValue("Setup", "Height", 39);
            imSetup.Width = ini.GetIntValue("Setup", "Width", 40);
            imSetup.Margin = new Thickness(ini.GetIntValue("Setup", "Left", 169), ini.GetIntValue("Setup", "Top", 21), 0, 0);

            imAbout.Height = ini.GetIntValue("About", "Height", 15);
            imAbout.Width = ini.GetIntValue("About", "Width", 19);
            imAbout.Margin = new Thickness(ini.GetIntValue("About", "Left", 255), ini.GetIntValue("About", "Top", 0), 0, 0);

            imMin.Height = ini.GetIntValue("Min", "Height", 15);
            imMin.Width = ini.GetIntValue("Min", "Width", 19);
            imMin.Margin = new Thickness(ini.GetIntValue("Min", "Left", 275), ini.GetIntValue("Min", "Top", 0), 0, 0);

            imClose.Height = ini.GetIntValue("Close", "Height", 15);
            imClose.Width = ini.GetIntValue("Close", "Width", 19);
            imClose.Margin = new Thickness(ini.GetIntValue("Close", "Left", 295), ini.GetIntValue("Close", "Top", 0), 0, 0);

            if (Convert.ToBoolean(ini.GetIntValue("Logo", "Visible", 0)))
            {
                imLogo.Visibility = Visibility.Visible;
            }
            else
            {
                imLogo.Visibility = Visibility.Collapsed;
            }
            imLogo.Height = ini.GetIntValue("Logo", "Height", 12);
            imLogo.Width = ini.GetIntValue("Logo", "Width", 60);
            imLogo.Margin = new Thickness(ini.GetIntValue("Logo", "Left", 42), ini.GetIntValue("Logo", "Top", 12), 0, 0);

            // With Visible non-zero, the code label takes its position, size, font size and colour
            // from the file. The fallback colour string is ARGB hex, here opaque blue.
            if (Convert.ToBoolean(ini.GetIntValue("LoginCode", "Visible", 0)))
            {
                lbLoginCode.Visibility = Visibility.Visible;
                lbLoginCode.Margin = new Thickness(ini.GetIntValue("LoginCode", "Left", 145), ini.GetIntValue("LoginCode", "Top", 200), 0, 0);

                BrushConverter bc = new BrushConverter();
                String bcClore = ini.GetStrValue("LoginCode", "Foreground", "#FF0000FF");

                lbLoginCode.FontSize = ini.GetIntValue("LoginCode", "FontSize", 26);
                lbLoginCode.Width = ini.GetIntValue("LoginCode", "Width", 40);
                lbLoginCode.Height = ini.GetIntValue("LoginCode", "Height", 25);
                // ConvertFrom throws on a colour string it cannot parse. The outer catch then
                // skips the LoginCodeString and VolumeSlider sections.
                lbLoginCode.Foreground = (Brush)bc.ConvertFrom(bcClore);
            }
            else
            {
                // With Visible at 0, the label is still shown unless Collapsed is non-zero. It
                // then gets a fixed 100 by 40 light-gray bold style.
                if (Convert.ToBoolean(ini.GetIntValue("LoginCode", "Collapsed", 0)))
                {
                    lbLoginCode.Visibility = Visibility.Collapsed;
                }
                else
                {
                    lbLoginCode.Visibility = Visibility.Visible;
                }

                // This branch falls back to 232,11 rather than the 145,200 used when Visible is
                // set, so the two modes place the label differently when the file gives no
                // position.
                lbLoginCode.Margin = new Thickness(ini.GetIntValue("LoginCode", "Left", 232), ini.GetIntValue("LoginCode", "Top", 11), 0, 0);

                BrushConverter bc = new BrushConverter();
                lbLoginCode.Width = 100;
                lbLoginCode.Height = 40;
                lbLoginCode.Foreground = Brushes.LightGray;
                lbLoginCode.FontWeight = FontWeights.Bold;
                lbLoginCode.FontSize = ini.GetIntValue("LoginCode", "FontSize", 26);
            }

            // LoginCode is the caption whose text ResetLanguage sets, separate from lbLoginCode
            // above. It is shown only when its own Visible key is non-zero, and its style is then
            // read in full from the file.
            if (Convert.ToBoolean(ini.GetIntValue("LoginCodeString", "Visible", 0)))
            {
                LoginCode.Visibility = Visibility.Visible;
                LoginCode.Height = ini.GetIntValue("LoginCodeString", "Height", 12);
                LoginCode.Width = ini.GetIntValue("LoginCodeString", "Width", 60);
                LoginCode.Margin = new Thickness(ini.GetIntValue("LoginCodeString", "Left", 42), ini.GetIntValue("LoginCodeString", "Top", 12), 0, 0);
                LoginCode.FontSize = ini.GetIntValue("LoginCodeString", "FontSize", 26);

                String bcClore = ini.GetStrValue("LoginCodeString", "Foreground", "#FF0000FF");
                BrushConverter bc = new BrushConverter();
                LoginCode.Foreground = (Brush)bc.ConvertFrom(bcClore);
            }
            else
            {
                LoginCode.Visibility = Visibility.Collapsed;
            }

            // Slider size and position are read only when it is shown, so a hidden slider keeps
            // its earlier geometry.
            if (Convert.ToBoolean(ini.GetIntValue("VolumeSlider", "Visible", 0)))
            {
                VolumeSlider.Visibility = Visibility.Visible;
                VolumeSlider.Height = ini.GetIntValue("VolumeSlider", "Height", 20);
                VolumeSlider.Width = ini.GetIntValue("VolumeSlider", "Width", 80);
                VolumeSlider.Margin = new Thickness(ini.GetIntValue("VolumeSlider", "Left", 237), ini.GetIntValue("VolumeSlider", "Top", 50), 0, 0);
            }
            else
            {
                VolumeSlider.Visibility = Visibility.Collapsed;
            }

            #endregion
            }
            catch { }

            // Reached after success and after a swallowed exception alike, because the catch above
            // is empty.
            ini.Dispose();
        }

        /// <summary>
        /// Copies feature switches from the Functions section of Functions.ini into boolean fields
        /// of the form, each true for any non-zero value. All fall back to off except
        /// WebConfiguration, which falls back to on. With the file missing, every field keeps its
        /// earlier value. After an exception partway through, flags already read stay updated and
        /// the rest keep their previous values.
        /// </summary>
        public void FunctionSwitch()
        {
            if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
            

            TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

            try
            {
                #region Functions
   
                this.isAllowSetResolution = Convert.ToBoolean(ini.GetIntValue("Functions", "Resolution", 0));
                this.isWebPageSetup = Convert.ToBoolean(ini.GetIntValue("Functions", "WebPage", 0));
                this.isDefaultWebPage = Convert.ToBoolean(ini.GetIntValue("Functions", "DefaultWebPage", 0));
                this.isAllowAdvanceSetting = Convert.ToBoolean(ini.GetIntValue("Functions", "Advance", 0));
                this.isAllowExtendMode = Convert.ToBoolean(ini.GetIntValue("Functions", "ExtendMode", 0));
                this.isAllowMirrorExtend= Convert.ToBoolean(ini.GetIntValue("Functions", "MirrorExtend", 0));
                this.isAllowAutoSave = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoSave", 0));
                this.isAllowZoomIn = Convert.ToBoolean(ini.GetIntValue("Functions", "ZoomIn", 0));
                this.isAllowStreamModeSwitch = Convert.ToBoolean(ini.GetIntValue("Functions", "StreamModeSwitch", 0));
                this.isAllowAutoAdj = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoAdj", 0));
                this.isAllowAspectRatio = Convert.ToBoolean(ini.GetIntValue("Functions", "AspectRatio", 0));
                this.isAllowWebConfig = Convert.ToBoolean(ini.GetIntValue("Functions", "WebConfiguration", 1));
                this.isAllowUSBBackChannel = Convert.ToBoolean(ini.GetIntValue("Functions", "USBBackChannel", 0));
                this.isAllowRemoteCursor = Convert.ToBoolean(ini.GetIntValue("Functions", "RemoteCursor", 0));
                this.isAllowConfCtrl = Convert.ToBoolean(ini.GetIntValue("Functions", "ConferenceControl", 0));
                this.isAllowMulticast = Convert.ToBoolean(ini.GetIntValue("Functions", "Multicast", 0));
                this.isAllowAutoScaleDown = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoScaleDown", 0));
                this.isAllowDrop = Convert.ToBoolean(ini.GetIntValue("Functions", "Drop", 0));
                this.isAllowMenuCheckUpdate = Convert.ToBoolean(ini.GetIntValue("Functions", "MenuCheckUpdate", 0));
                this.isAllowAirView = Convert.ToBoolean(ini.GetIntValue("Functions", "AirView", 0));
                this.isAllowAutoLoginAdmin = Convert.ToBoolean(ini.GetIntValue("Functions", "AutoLoginAdmin", 0));
                #endregion

            }
            catch{}

            ini.Dispose();
        }

        /// <summary>
        /// Logs the horizontal DPI. TransformToDevice scales device-independent units (96 per inch)
        /// to pixels, so an M11 of 1.25 at 125% scaling gives 96 * 1.25 = 120.
        /// </summary>
        public void CheckSystemDPI()
        {
            PresentationSource source = PresentationSource.FromVisual(this);

            // FromVisual returns null while the window has no presentation source, such as before
            // it is shown, and then nothing is logged.
            if (source != null)
            {
                double XDpi = 96.0 * source.CompositionTarget.TransformToDevice.M11;
                double YDpi = 96.0 * source.CompositionTarget.TransformToDevice.M22;

                // Only the horizontal value is written to the debug output.
                PMSystem.OutputDebugMessage_F("System DPI is " + XDpi.ToString());
            }

        }

        /*====================================================================
        Function:      GetTxAspectRatio()
        Description:   Get xmtr aspect ratio:
                       2. 4:3
                       3. 16:10
                       4. 16:9    
        Input:             
        Output:    
        Other: 
        ====================================================================*/    
        public int GetTxAspectRatio()
        {
            // Every branch below assigns a value, so 0 is never returned.
            int iAR = 0;

            // When MirrorMode and MirrorDisplay are both 0, the primary monitor is measured. Any
            // other combination consults the list of screens.
            if (m_Setting.MirrorMode == 0 && m_Setting.MirrorDisplay == 0)
            {
                // The size is kept in m_iScreenWidth and m_iScreenHeight, which are fields of the
                // form, so measuring also updates them for any other reader.
                m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
            }
            else
            {
                Screen[] screen = Screen.AllScreens;
                
                // With one screen only, the primary monitor is used even though the mirror
                // settings asked for another display.
                if (screen.Length == 1)
                {
                    m_iScreenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    m_iScreenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
                }
                else if (screen.Length > 1)
                {
                    // The entry at index 1 of AllScreens is taken as the extended screen, and any
                    // further screens are ignored. If the list were empty, neither branch would
                    // run and the fields would keep their previous values.
                    Screen extendScreen = screen[1];  
                    
                    m_iScreenWidth = extendScreen.Bounds.Width;  
                    m_iScreenHeight = extendScreen.Bounds.Height;
                }
            }

            // Integer division truncates before the multiply. For 1024x768, 1024/4 = 256 and 256*3
            // = 768 matches the height, so the result is 2.
            if ((m_iScreenWidth / 4 * 3) == m_iScreenHeight)
            {
                iAR = 2;
            }
            else if ((m_iScreenWidth / 16 * 10) == m_iScreenHeight)
            {
                // Reached for 1280x800: 1280/4*3 = 960 fails the first test, while 1280/16*10 =
                // 800 matches.
                iAR = 3;
            }
            else
            {
                // Any size matching neither test lands here. 1920x1080 gives 1440 and 1200,
                // 1366x768 gives 1023 and 850, and 1280x1024 gives 960 and 800, so all three are
                // reported as 4.
                iAR = 4;
            }

            return iAR;
        }
       
    }
}
