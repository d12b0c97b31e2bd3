using System.Windows;
using System.Windows.Controls;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Loads settings before StartupUri creates the first window, so the font style exists when
        /// that window is built.
        /// </summary>
        public App()
        {
            AppSetting as1 = AppSetting.GetDefaultSetting();
            AppSetting.LoadSetting(as1);
            // Adds GlobalFontStyle only when a font is configured. A null font leaves windows with
            // the system font, and anything that looks the key up finds nothing.
            if (as1.m_FontFamily != null)
            {
                Style style = new System.Windows.Style(typeof(Window));
                style.Setters.Add(new Setter(Control.FontFamilyProperty, new System.Windows.Media.FontFamily(as1.m_FontFamily)));
                Resources.Add("GlobalFontStyle", style);
            }
        }
    }
}
