/*
 * Applies localized text to the admin control panel window by reading label keys from a
 * Functions.ini file in the UI folder and resolving each one through the default GUI service.
 * ResetLanguage is the only method here. It opens the INI reader, goes through the window title,
 * toolbar image tooltips, labels and menu item headers in a fixed order, and then disposes the
 * reader. For every control, a key is read from the "AdminControlPanel" section and passed to
 * GetLanuageString together with the section name and an English phrase. The resulting string is
 * then assigned to that control's Title, ToolTip, Content or Header.
 */
namespace DraveRia {
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Windows.Controls.Primitives;

    public partial class AdminControlPanel : Window {
        /// <summary>
        /// Can be called more than once. Each call builds a new INI reader, rereads the file, and
        /// overwrites every text property listed below, so nothing is cached between calls.
        /// Assignments run in source order. An exception from any assignment outside the
        /// conference-mode try block ends the method at that point: later controls keep their
        /// previous text, and the reader is not disposed.
        /// </summary>
        public void ResetLanguage() {
            // Returns before touching any control when the INI file is absent, so every control
            // keeps whatever text it already had, such as its XAML default. The path is built by
            // plain concatenation, so UiFolder is expected to have no trailing backslash, or the
            // result will contain a doubled one.
            if (!System.IO.File.Exists(InitWindow.UiFolder + @"\Functions.ini")) return;
            // The reader is local to this call and is released only by the Dispose call at the end
            // of the method.
            TalviVel.GetIniFile myIniUi = new TalviVel.GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // Used twice per control: as the INI section for the key lookup, and as the second
            // argument of GetLanuageString.
            string configSession = "AdminControlPanel";

            // Three-step pattern used for every control. GetStrValue reads a key (here
            // WINDOW_TITLE) from the section, with a second string passed alongside it.
            // GetLanuageString then receives that result, the section name and a final text
            // argument. Unlike the other controls, the title passes
            // CustomerInfo.m_NssProductionName as its final argument instead of a fixed English
            // phrase, so the title text can vary with that field.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "WINDOW_TITLE", "TITLE"), configSession, CustomerInfo.m_NssProductionName);
            // Toolbar image tooltips follow. Each key string must match an entry name in
            // Functions.ini exactly; changing a key here without the same change in the file
            // alters what GetStrValue receives.
            imMin.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_MIN", "MINIMIZE"), configSession, "Minimize");
            imAbout.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_ABOUT", "ABOUT"), configSession, "About");
            imClose.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_CLOSE", "CLOSE"), configSession, "Close");
            imStop.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_STOP", "STOP"), configSession, "Stop");
            imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_PLAY", "PLAY"), configSession, "Play");
            imSetup.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_MENU", "MENU"), configSession, "Menu");
            imAnnotator.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_ANNOTATOR", "ANNOTATOR"), configSession, "Annotator");
            VolumeSlider.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "SLIDE_VOLUMESLIDE", "VOLUME"), configSession, "Volume");
            imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_MUTE", "MUTE"), configSession, "Mute");
            // Labels take their text through Content rather than ToolTip, but resolve the same
            // way.
            lbUserList.Content = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "LABEL_USERLIST", "USERLIST"), configSession, "User List");
            lbJoinerCount.Content = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "LABEL_JOINERCOUNT", "JOINERS"), configSession, "Joiners");
            imRefresh.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_REFRESH", "REFRESH"), configSession, "Refresh");
            // Reads the same key and second string as MenuDisableConfCtrl in the conference-mode
            // block, so this tooltip and that menu header always get the same resolved text.
            imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), configSession, "Disable Conference Mode");

            // Menu headers start here. Each assignment is independent, so the order among them
            // only matters when one throws and stops the rest.
            MenuCurrentMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_CURRENT_MODE", "MIRROR_MAIN"), configSession, "Mirror Main");
            MenuPC2TVMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_PC2TV_MODE", "DISPLAY_MODE"), configSession, "Display Mode");
            MenuMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_MIRROR_MODE", "MIRROR_MODE"), configSession, "Mirror Mode");
            MirrorMainDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_MIRROR_MAIN_DISPLAY", "MAIN_DISPLAY"), configSession, "Main Display");
            MirrorExtendDisplay.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_MIRROR_EXTEND_DISPLAY", "EXTEND_DISPLAY"), configSession, "Extend Display");
            MenuExtend.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_EXTEND_MODE", "EXTEND_MODE"), configSession, "Extend Mode");
            MenuStreamMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_STREAMING_MODE", "STREAMING_MODE"), configSession, "Streaming Mode");
            MenuPresentationMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_PRESENTATION_MODE", "PRESENTATION_MODE"), configSession, "Presentation Mode");
            MenuVideoMode.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VIDEO_MODE", "VIDEO_MODE"), configSession, "Video Mode");
            MenuZoomIn.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ZOOM_IN", "ZOOM_IN"), configSession, "Zoom In");
            MirrorSpecificArea.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_MIRROR_SPECCIFIC_AREA", "SPECCIFIC_AREA"), configSession, "Specific Area");
            BackToMirror.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_BACK_TO_MIRROR", "BACK_TO_MIRROR"), configSession, "Back to Mirror");
            MenuHDMIResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HDMI_RESOLUTION", "HDMI_RESOLUTION"), configSession, "HDMI Resolution");
            // Output resolution items. The English phrases match the key suffixes, with
            // underscores shown as spaces, for example "720P_50Hz" becomes "720P 50Hz".
            r_NTSC.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_NTSC", "NTSC"), configSession, "NTSC");
            r_PAL.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_PAL", "PAL"), configSession, "PAL");
            r_480P.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_480P", "480P"), configSession, "480P");
            r_576P.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_576P", "576P"), configSession, "576P");
            r_720P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_720P_50Hz", "720P_50Hz"), configSession, "720P 50Hz");
            r_720P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_720P_60Hz", "720P_60Hz"), configSession, "720P 60Hz");
            r_1080i_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_1080I_50Hz", "1080I_50Hz"), configSession, "1080I 50Hz");
            r_1080i_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_1080I_60Hz", "1080I_60Hz"), configSession, "1080I 60Hz");
            r_1080P_50.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_1080P_50Hz", "1080P_50Hz"), configSession, "1080P 50Hz");
            r_1080P_60.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_HR_1080P_60Hz", "1080P_60Hz"), configSession, "1080P 60Hz");
            // The VGA resolution items below follow the same pattern. Their key suffixes use "_X_"
            // between width and height, for example "800_X_600" with the phrase "800 X 600".
            MenuVGAResolution.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VGA_RESOLUTION", "VGA_RESOLUTION"), configSession, "VGA Resolution");
            r_800X600.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VR_800_X_600", "800_X_600"), configSession, "800 X 600");
            r_1024X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VR_1024_X_768", "1024_X_768"), configSession, "1024 X 768");
            r_1280X800.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VR_1280_X_800", "1280_X_800"), configSession, "1280 X 800");
            r_1280X1024.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VR_1280_X_1024", "1280_X_1024"), configSession, "1280 X 1024");
            r_1366X768.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_VR_1366_X_768", "1366_X_768"), configSession, "1366 X 768");
            MenuAspectRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ASPECT_RATI", "ASPECT_RATIO"), configSession, "Aspect Ratio");
            AutoRatio.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ASPECT_RATIO_AUTO", "AUTO"), configSession, "Auto");
            // Aspect-ratio keys include a colon, as in "PAN_SCAN_4:3", and are passed to the INI
            // reader unchanged.
            Menu4_3_Pan.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ASPECT_RATIO_PAN_SCAN_4:3", "PAN_SCAN_4:3"), configSession, "Pan Scan 4:3");
            Menu4_3_Letter.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ASPECT_RATIO_LETTER_BOX_4:3", "LETTER_BOX_4:3"), configSession, "Letter Box 4:3");
            Menu16_10.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ASPECT_RATIO_16:10", "16:10"), configSession, "16:10");
            Menu16_9.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ASPECT_RATIO_16:9", "16:9"), configSession, "16:9");
            MenuWebPage.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_WEB_PAGE", "WEB_PAGE"), configSession, "Web Page");
            MenuAdvOptions.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_SETTING", "SETTING"), configSession, "Settings");

            // The only guarded assignments in the method. The empty catch discards any exception
            // from these two lines. If the first assignment throws, the second is skipped too, and
            // both headers keep their earlier text. Either way, execution continues with the menu
            // items below.
            try {
                MenuConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), configSession, "Enable Conference Mode");
                // Same key and second string as the imConference tooltip above.
                MenuDisableConfCtrl.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_DISABLE_CONF_CONTROL", "DISABLE_CONFERENCE_MODE"), configSession, "Disable Conference Mode");
            } catch { }
            // Back outside the guarded block, so a failure from here on ends the method as
            // described for ResetLanguage.
            MenuConfCtrl_BasicPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_CONF_CONTROL_BASIC_PANEL", "BASIC_CONTROL_PANEL"), configSession, "Basic Control Panel");
            MenuConfCtrl_AdminPanel.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_CONF_CONTROL_ADMIN_PANEL", "ADMIN_CONTROL_PANEL"), configSession, "Admin Control Panel");
            MenuAdmPwdManagement.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_PASSWORD_MANAGEMENT", "PASSWORD_MANAGEMENT"), configSession, "Password Management");
            MenuChangeAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_CHANGE_PASSWORD", "CHANGE_PASSWORD"), configSession, "Change Password");
            MenuResetAdmPwd.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_RESET_PASSWORD", "RESET_PASSWORD"), configSession, "Reset Password");
            MenuCheckUpdate.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_SOFTWARE_UPDATE", "SOFTWARE_UPDATE"), configSession, "Software Update");
            MenuExit.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_EXIT", "EXIT"), configSession, "Exit");
            // Another label, set through Content like the user list and joiner count labels.
            LoginCode.Content = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "LABEL_LOGIN_CODE", "LOGIN_CODE"), configSession, "Login Code");
            MenuAirView.Header = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "MENUITEM_WEB_AIR_VIEW", "WEB_AIR_VIEW"), configSession, "AirView");
            // The last three toolbar tooltips are set after the menus, so they are among the first
            // controls left unchanged if an earlier assignment throws.
            imStopAll.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_STOPALL", "STOPALL"), configSession, "Stop All");
            imFullScreen.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_FULLSCREEN", "FULLSCREEN"), configSession, "Full Screen");
            imDocShare.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(myIniUi.GetStrValue(configSession, "IMAGE_DOCSHARE", "DOCSHARE"), configSession, "Document Share");
            
            // Reached only when every unguarded assignment above has completed. It releases the
            // reader built for this call, and the next call opens a fresh one.
            myIniUi.Dispose();
        }
    }
}
