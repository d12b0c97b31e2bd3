using System;
using System.IO;
using TalviVel;

namespace DraveRia
{
    /// <summary>
    /// The language lookup of the windows. AppSetting's language code is mapped through
    /// Language\Lang.ini to its .lng file, where "[section] key" is read; a text missing there is
    /// taken from English.lng, and then from the caller's default.
    /// </summary>
    public class GuiService
    {
        private static GuiService g_DefaultGuiService = null;

        /// <summary>The first service made becomes the default one.</summary>
        public GuiService()
        {
            if (g_DefaultGuiService == null) g_DefaultGuiService = this;
        }

        public static GuiService GetDefaultGuiService()
        {
            if (g_DefaultGuiService == null) new GuiService();
            return g_DefaultGuiService;
        }

        /// <summary>The folder of Lang.ini and the .lng files, beside the program.</summary>
        private static string LanguageFolder
        {
            get { return System.Windows.Forms.Application.StartupPath + "\\Language\\"; }
        }

        /// <summary>The language name that Lang.ini gives the code ("0409" and the like), if its .lng file exists.</summary>
        private string GetLanuageName(string sLanguageCode, string sDefaultString)
        {
            GetIniFile objIniFile = new GetIniFile(LanguageFolder + "Lang.ini");
            // An unmapped code maps to "English", but that name is returned only if its .lng file
            // exists. Otherwise sDefaultString is returned.
            string sName = objIniFile.GetStrValue("Language", sLanguageCode, "English");
            objIniFile.Dispose();
            if (File.Exists(LanguageFolder + sName + ".lng") == true)
            {
                return sName;
            }

            return sDefaultString;
        }

        /// <summary>The text of sKey in sSection of the current language, or sDefault.</summary>
        public string GetLanuageString(string sKey, string sSection, string sDefault = "")
        {
            string sName = GetLanuageName(AppSetting.GetDefaultSetting().m_bLanCode ?? string.Empty, "English");
            string sValue = GetProfileValue(LanguageFolder + sName + ".lng", sSection, sKey);
            if (sValue == string.Empty)
            {
                sValue = GetProfileValue(LanguageFolder + "English.lng", sSection, sKey);
            }

            return sValue == string.Empty ? sDefault : sValue;
        }

        private string GetProfileValue(string sProfileName, string sBlock, string sKey)
        {
            string sValue = string.Empty;
            if (File.Exists(sProfileName) == true)
            {
                GetIniFile objIni = new GetIniFile(sProfileName);
                sValue = objIni.GetStrValue(sBlock, sKey, string.Empty);
                objIni.Dispose();
            }

            return sValue;
        }
    }
}
