/*
 * Relabels the admin control panel window for the current UI language. It reads label identifiers
 * from Functions.ini in the UI folder and resolves them through the default GuiService.
 * ResetLanguage belongs to the window's partial class, so it sets the named controls declared
 * alongside it: the title, image tooltips, labels and menu headers for display modes, resolutions,
 * aspect ratios, conference control, password management, update and exit. Each assignment takes
 * the same two steps: a GetStrValue lookup in the AdminControlPanel section, then a
 * GetLanuageString call that also receives the section name and an English fallback. One INI
 * reader is shared by every lookup and disposed at the end.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.Timers;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.IO;
using Microsoft.Win32;
using TalviVel;
using System.Net.NetworkInformation;

namespace DraveRia
{
    public partial class NewAdminControlPanel : Window
    {
		/// <summary>
		/// Reassigns every listed control on each call, so it can be run again after a language
		/// change. No state is kept between calls apart from the control text itself.
		/// </summary>
		public void ResetLanguage()
		{
		    // Checked before constructing the reader. A missing file returns at once and leaves
		    // every current title, tooltip and header as it was.
		    if (!File.Exists(InitWindow.UiFolder + @"\Functions.ini"))
            {
                return;
            }
		    // This single reader serves every lookup below and is disposed only at the end of the
		    // method, so any new lookup must be placed before the Dispose call.
		    TalviVel.GetIniFile m_pINIFile = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // Used twice per control: as the INI section read by GetStrValue and as the section
            // argument to GetLanuageString, so changing it moves both lookups together. The window
            // title, assigned next, is the one entry whose last argument is
            // CustomerInfo.m_NssProductionName rather than a fixed English word.
            string AdminControl = "AdminControlPanel";

//--------------------------------------------------------
//    標題
//--------------------------------------------------------
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "WINDOW_TITLE","TITLE"), AdminControl, CustomerInfo.m_NssProductionName);
			// Example for the minimize button: GetStrValue reads key IMAGE_MIN from section
			// AdminControlPanel, with MINIMIZE as its third argument. The string it returns is
			// passed to GetLanuageString together with AdminControlPanel and the English text
			// Minimize, and the result becomes the tooltip.
			this.imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_MIN", "MINIMIZE"), AdminControl, "Minimize");
            this.imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_ABOUT", "ABOUT"), AdminControl, "About");
			this.imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_CLOSE", "CLOSE"), AdminControl, "Close");

			// Playback and media controls follow: stop, play, menu, annotator, the volume slider
			// and mute. All of these receive tooltips rather than visible text.
			this.imStop.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_STOP", "STOP"), AdminControl, "Stop");
			this.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_PLAY", "PLAY"), AdminControl, "Play");
			this.imSetup.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_MENU", "MENU"), AdminControl, "Menu");
			this.imAnnotator.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_ANNOTATOR", "ANNOTATOR"), AdminControl, "Annotator");
			this.VolumeSlider.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "SLIDE_VOLUMESLIDE", "VOLUME"), AdminControl, "Volume");
            this.imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_MUTE", "MUTE"), AdminControl, "Mute");
            // Labels take their text through Content instead of ToolTip, so these strings appear
            // directly in the window.
            lbUserList.Content = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "LABEL_USERLIST", "USERLIST"), AdminControl, "User List");
            lbJoinerCount.Content = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "LABEL_JOINERCOUNT", "JOINERS"), AdminControl, "Joiners");
            this.imRefresh.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_REFRESH", "REFRESH"), AdminControl, "Refresh");
            // The conference image gets the same key, MENUITEM_DISABLE_CONF_CONTROL, the same
            // third argument and the same English text as MenuDisableConfCtrl further down. Its
            // tooltip therefore comes from the same inputs as that menu header.
            this.imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), AdminControl, "Disable Conference Mode");
			// Display-mode menu headers; MirrorMainDisplay and MirrorExtendDisplay belong to the
			// mirror group set up here.
			this.MenuCurrentMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_CURRENT_MODE", "MIRROR_MAIN"), AdminControl, "Mirror Main");
			this.MenuPC2TVMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_PC2TV_MODE", "DISPLAY_MODE"), AdminControl, "Display Mode");
			this.MenuMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_MIRROR_MODE", "MIRROR_MODE"), AdminControl, "Mirror Mode");
			this.MirrorMainDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_MIRROR_MAIN_DISPLAY", "MAIN_DISPLAY"), AdminControl, "Main Display");
			this.MirrorExtendDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_MIRROR_EXTEND_DISPLAY", "EXTEND_DISPLAY"), AdminControl, "Extend Display");
			this.MenuExtend.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_EXTEND_MODE", "EXTEND_MODE"), AdminControl, "Extend Mode");
			this.MenuStreamMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_STREAMING_MODE", "STREAMING_MODE"), AdminControl, "Streaming Mode");
			this.MenuPresentationMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_PRESENTATION_MODE", "PRESENTATION_MODE"), AdminControl, "Presentation Mode");
			this.MenuVideoMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VIDEO_MODE", "VIDEO_MODE"), AdminControl, "Video Mode");
			this.MenuZoomIn.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ZOOM_IN", "ZOOM_IN"), AdminControl, "Zoom In");
			// Keys are matched exactly as written. The INI must contain
			// MENUITEM_MIRROR_SPECCIFIC_AREA in this form for this lookup to find its entry.
			this.MirrorSpecificArea.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_MIRROR_SPECCIFIC_AREA", "SPECCIFIC_AREA"), AdminControl, "Specific Area");
			this.BackToMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_BACK_TO_MIRROR", "BACK_TO_MIRROR"), AdminControl, "Back to Mirror");
			//MenuHDMIResolution
			this.MenuHDMIResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HDMI_RESOLUTION", "HDMI_RESOLUTION"), AdminControl, "HDMI Resolution");
			// Each HDMI resolution item has its own key. Its English fallback is the third
			// argument with the underscore turned into a space, so 720P_50Hz becomes 720P 50Hz.
			this.r_NTSC.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_NTSC", "NTSC"), AdminControl, "NTSC");
			this.r_PAL.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_PAL", "PAL"), AdminControl, "PAL");
			this.r_480P.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_480P", "480P"), AdminControl, "480P");
			this.r_576P.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_576P", "576P"), AdminControl, "576P");
			this.r_720P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_720P_50Hz", "720P_50Hz"), AdminControl, "720P 50Hz");
			this.r_720P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_720P_60Hz", "720P_60Hz"), AdminControl, "720P 60Hz");
			this.r_1080i_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_1080I_50Hz", "1080I_50Hz"), AdminControl, "1080I 50Hz");
			this.r_1080i_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_1080I_60Hz", "1080I_60Hz"), AdminControl, "1080I 60Hz");
			this.r_1080P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_1080P_50Hz", "1080P_50Hz"), AdminControl, "1080P 50Hz");
			this.r_1080P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_HR_1080P_60Hz", "1080P_60Hz"), AdminControl, "1080P 60Hz");	
			
			//MenuVGAResolution
			this.MenuVGAResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VGA_RESOLUTION", "VGA_RESOLUTION"), AdminControl, "VGA Resolution");
			// VGA resolution items follow the same pattern. For example, key
			// MENUITEM_VR_1024_X_768 comes with 1024_X_768 as the third argument and 1024 X 768 as
			// the English fallback.
			this.r_800X600.Header= GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VR_800_X_600", "800_X_600"), AdminControl, "800 X 600");
			this.r_1024X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VR_1024_X_768", "1024_X_768"), AdminControl, "1024 X 768");
			this.r_1280X800.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VR_1280_X_800", "1280_X_800"), AdminControl, "1280 X 800");
			this.r_1280X1024.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VR_1280_X_1024", "1280_X_1024"), AdminControl, "1280 X 1024");
			this.r_1366X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_VR_1366_X_768", "1366_X_768"), AdminControl, "1366 X 768");

            // The key here is MENUITEM_ASPECT_RATI, and the INI entry has to use that exact name
            // to be found.
            this.MenuAspectRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ASPECT_RATI", "ASPECT_RATIO"), AdminControl, "Aspect Ratio");
			AutoRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ASPECT_RATIO_AUTO", "AUTO"), AdminControl, "Auto");
			// These keys contain a colon, as in MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3. The INI reader
			// has to accept a colon inside a key name for them to resolve.
			Menu4_3_Pan.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3", "PAN_SCAN_4:3"), AdminControl, "Pan Scan 4:3");
			Menu4_3_Letter.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ASPECT_RATIO_LETTER_BOX_4:3", "LETTER_BOX_4:3"), AdminControl, "Letter Box 4:3");
			Menu16_10.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ASPECT_RATIO_16:10", "16:10"), AdminControl, "16:10");
			Menu16_9.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ASPECT_RATIO_16:9", "16:9"), AdminControl, "16:9");
			this.MenuWebPage.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_WEB_PAGE", "WEB_PAGE"), AdminControl, "Web Page");
			this.MenuAdvOptions.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_SETTING", "SETTING"), AdminControl, "Settings");
            // Any exception from the two conference headers is caught and discarded. A failure
            // there leaves those headers unchanged, and the method carries on with the remaining
            // items.
            try
            {
                this.MenuConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), AdminControl, "Enable Conference Mode");
                this.MenuDisableConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), AdminControl, "Disable Conference Mode");
            }
            catch
            {}
			// Not covered by the try block above, so an exception from this or any later lookup
			// propagates to the caller.
			MenuConfCtrl_BasicPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_CONF_CONTROL_BASIC_PANEL", "BASIC_CONTROL_PANEL"), AdminControl, "Basic Control Panel");
			MenuConfCtrl_AdminPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_CONF_CONTROL_ADMIN_PANEL", "ADMIN_CONTROL_PANEL"), AdminControl, "Admin Control Panel");
			// Password management entries: a parent header with change and reset items under it.
			this.MenuAdmPwdManagement.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_PASSWORD_MANAGEMENT", "PASSWORD_MANAGEMENT"), AdminControl, "Password Management");
			this.MenuChangeAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_CHANGE_PASSWORD", "CHANGE_PASSWORD"), AdminControl, "Change Password");
			this.MenuResetAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_RESET_PASSWORD", "RESET_PASSWORD"), AdminControl, "Reset Password");
            this.MenuCheckUpdate.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_SOFTWARE_UPDATE", "SOFTWARE_UPDATE"), AdminControl, "Software Update");
			this.MenuExit.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_EXIT", "EXIT"), AdminControl, "Exit");
			// LoginCode is a label, so its text goes to Content, as with the user list and joiner
			// labels.
			LoginCode.Content = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "LABEL_LOGIN_CODE", "LOGIN_CODE"), AdminControl, "Login Code");

			// The last group sets the AirView menu header and the tooltips for stop all, full
			// screen and document share.
			this.MenuAirView.Header = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), AdminControl, "AirView");
			this.imStopAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_STOPALL", "STOPALL"), AdminControl, "Stop All");
			this.imFullScreen.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_FULLSCREEN", "FULLSCREEN"), AdminControl, "Full Screen");
			this.imDocShare.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_pINIFile.GetStrValue(AdminControl, "IMAGE_DOCSHARE", "DOCSHARE"), AdminControl, "Document Share");
			// Releases the INI reader after the final lookup; no GetStrValue call may follow this
			// line.
			m_pINIFile.Dispose();
		}
    }
}
