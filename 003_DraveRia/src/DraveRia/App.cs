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
            // Every window looks GlobalFontStyle up with FindResource, so it always exists; a null
            // font leaves it empty and the windows keep the system font.
            Style style = new System.Windows.Style(typeof(Window));
            if (as1.m_FontFamily != null)
            {
                style.Setters.Add(new Setter(Control.FontFamilyProperty, new System.Windows.Media.FontFamily(as1.m_FontFamily)));
            }
            Resources.Add("GlobalFontStyle", style);
        }
    }
}
