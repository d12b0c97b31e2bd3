/*
 * Draws one bitmap stretched over the canvas's full render size. Init loads a default PNG from the
 * application's base directory. Render swaps in an image decoded from a stream, or a second PNG
 * when the stream is null, and then calls InvalidateVisual so that WPF runs OnRender again.
 * OnRender prefers the loaded bitmap and uses the CanvasImageSource dependency property only while
 * no bitmap has been created.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.IO;

namespace DraveRia
{
    public class ImageCanvas : Canvas
    {
        private BitmapImage m_CurrentBmp;

        public static readonly DependencyProperty CanvasImageSourceProperty = DependencyProperty.Register(
            "CanvasImageSource", typeof(ImageSource), typeof(ImageCanvas), new FrameworkPropertyMetadata((ImageSource)null));

        public ImageSource CanvasImageSource
        {
            get
            {
                return (ImageSource)GetValue(CanvasImageSourceProperty);
            }
            set
            {
                SetValue(CanvasImageSourceProperty, value);
            }
        }

        public Boolean Init()
        {
            m_CurrentBmp = new BitmapImage();
            m_CurrentBmp.BeginInit();
            m_CurrentBmp.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\ICON_T_3.png", UriKind.Absolute);
            m_CurrentBmp.EndInit();
            return true;
        }

        public void Render(ref MemoryStream stream)
        {
            m_CurrentBmp = new BitmapImage();

            if (stream != null)
            {
                m_CurrentBmp.BeginInit();
                m_CurrentBmp.StreamSource = stream;
                // OnLoad decodes the whole stream during EndInit, so the bitmap no longer depends
                // on the stream afterwards; Freeze makes it read-only and usable from any thread.
                m_CurrentBmp.CacheOption = BitmapCacheOption.OnLoad;
                m_CurrentBmp.EndInit();
                m_CurrentBmp.Freeze();
            }
            else
            {
                m_CurrentBmp.BeginInit();
                m_CurrentBmp.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\ICON_T_3X.png", UriKind.Absolute);
                m_CurrentBmp.EndInit();
            }
            // Only marks the visual as dirty; the drawing happens later in OnRender, on the UI
            // thread.
            InvalidateVisual();
        }
		
		protected override void OnRender(DrawingContext dc)
        {
            if (m_CurrentBmp != null)
            {
                dc.DrawImage(m_CurrentBmp, new Rect(RenderSize));
            }
            else
            {
                dc.DrawImage(this.CanvasImageSource, new Rect(RenderSize));
            }
            base.OnRender(dc);
        }
    }
}
