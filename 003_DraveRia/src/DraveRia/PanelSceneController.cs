/*
 * Swaps the images on a panel form's buttons as the mouse enters, leaves or presses them, and
 * declares abstract scene operations for subclasses to implement. Most *_Scene methods build an
 * absolute path under the application base directory's UI\Default folder, load it into a new
 * BitmapImage and assign it to the matching Image control on m_PanelForm. Image names follow one
 * pattern: the plain name at rest, _O on hover, _P when pressed and _D when disabled. Some
 * handlers first read state such as the server's feature status, isAllowConfCtrl, isAllowAirView
 * or isSetup, and then choose an image or skip the change. m_PanelForm is the only shared state,
 * and it must be set before any handler runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using NSSModel;
using System.Windows.Forms;

namespace DraveRia
{
    /// <summary>
    /// Base class for scene controllers; the form's event handlers call into it to change how
    /// buttons look. Subclasses supply the scene-level behaviour through the abstract members.
    /// </summary>
    public abstract class PanelSceneController
    {
        /// <summary>
        /// The form whose controls every handler reads and writes. Nothing in this class assigns
        /// it, so a handler called while it is null throws NullReferenceException.
        /// </summary>
        public PanelForm m_PanelForm;

        /// <summary>
        /// Subclasses must implement these three operations. This class never calls them itself, so
        /// when and in what order they run depends on the callers.
        /// </summary>
        public abstract void ChangeScene(int m_FeatureState);
        public abstract void Engage();
        public abstract void TakeRest();

        /// <summary>
        /// Hover image for the play/pause button, which depends on the server's current feature
        /// status. For example, Running shows Pause_O and Suspend shows Play_O.
        /// </summary>
        public void imPlay_MouseEnter_Scene()
        {
            // While the feature is None or Preparing the button is left untouched, so hovering
            // gives no visual feedback until the feature reaches another state.
            if (m_PanelForm.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_None || m_PanelForm.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                return;
            }

            // FeatureStatus is stored as an int, so it is compared against the enum cast to int.
            if (m_PanelForm.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                // When the feature is running, the button offers pause, so the hover image is
                // Pause_O. Every other status that reaches this point falls to the Play_O branch.
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause_O.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imPlay.Source = m_imBitmap;
            }
            else
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play_O.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imPlay.Source = m_imBitmap;
            }
        }

        /// <summary>
        /// Mirrors the enter handler with the plain images, so a status that is Running when the
        /// mouse leaves restores Pause.png. The same None/Preparing guard applies.
        /// </summary>
        public void imPlay_MouseLeave_Scene()
        {
            if (m_PanelForm.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_None || m_PanelForm.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                return;
            }

            if (m_PanelForm.m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imPlay.Source = m_imBitmap;
            }
            else
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imPlay.Source = m_imBitmap;
            }
        }

        /// <summary>
        /// Shows the pressed image and disables the button. The state comes from the caller rather
        /// than from m_PanelForm.m_Server, so it can differ from what the hover handlers read.
        /// </summary>
        public void imPlay_MouseLeftButtonDown_Scene(FeatureState m_FeatureState)
        {
            // Unlike the hover handlers, only None returns early here. Any state other than
            // Running or Suspend, Preparing included, matches neither branch below and changes
            // nothing.
            if (m_FeatureState == FeatureState.kNSSServer_FeatureState_None)
            {
                return;
            }

            if (m_FeatureState == FeatureState.kNSSServer_FeatureState_Running)
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause_P.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imPlay.Source = m_imBitmap;
                // Disabling the button blocks further presses. No method in this class sets
                // IsEnabled back to true.
                m_PanelForm.imPlay.IsEnabled = false;
                // Application.DoEvents processes pending Windows Forms messages before returning,
                // so the pressed image and disabled state are handled before the caller goes on.
                System.Windows.Forms.Application.DoEvents();
            }
            else if (m_FeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                // A suspended feature shows the pressed play image, the counterpart of Pause_P for
                // Running.
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play_P.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imPlay.Source = m_imBitmap;
                m_PanelForm.imPlay.IsEnabled = false;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void brBase_MouseLeave_Scene()
        {

        }

        /// <summary>
        /// The stop button ignores feature status and always swaps between Stop_O and Stop.
        /// </summary>
        public void imStop_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imStop.Source = m_imBitmap;

        }

        public void imStop_MouseLeave_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imStop.Source = m_imBitmap;
        }
        /// <summary>
        /// The annotator handlers change the image only; they check no permission or state.
        /// </summary>
        public void imAnnotator_MouseLeave_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\annotator.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAnnotator.Source = m_imBitmap;
        }

        public void imAnnotator_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\annotator_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAnnotator.Source = m_imBitmap;
        }


        /// <summary>
        /// Shows the pressed image only. The action itself is not started here.
        /// </summary>
        public void imAnnotator_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\annotator_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAnnotator.Source = m_imBitmap;
        }

        /// <summary>
        /// Each conference hover and press handler returns early when conference control is not
        /// allowed. This keeps the disabled image from imConference_Disable_Scene from being
        /// replaced on hover or press.
        /// </summary>
        public void imConference_MouseLeave_Scene()
        {
            // With isAllowConfCtrl false, the Image keeps whatever source it already had.
            if (!m_PanelForm.isAllowConfCtrl)
                return;

            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Conference.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imConference.Source = m_imBitmap;
        }

        public void imConference_MouseEnter_Scene()
        {
            if (!m_PanelForm.isAllowConfCtrl)
                return;

            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Conference_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imConference.Source = m_imBitmap;
        }

        public void imConference_MouseLeftButtonDown_Scene()
        {
            if (!m_PanelForm.isAllowConfCtrl)
                return;

            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Conference_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imConference.Source = m_imBitmap;
        }

        /// <summary>
        /// Sets the disabled image without checking isAllowConfCtrl; the guards in the other
        /// conference handlers then keep it in place.
        /// </summary>
        public void imConference_Disable_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Conference_D.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imConference.Source = m_imBitmap;
        }

        /// <summary>
        /// Chooses the at-rest document-share image from the application settings instead of from a
        /// form flag.
        /// </summary>
        public void imDocShare_MouseLeave_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare.png", UriKind.Absolute);

            // When AllowDocShareControl is true the button returns to DocShare.png; otherwise it
            // shows DocShare_D.png.
            if (AppSetting.GetDefaultSetting().AllowDocShareControl)
            {
                m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare.png", UriKind.Absolute);
            }
            else
            {
                m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare_D.png", UriKind.Absolute);
            }

            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imDocShare.Source = m_imBitmap;
        }

        /// <summary>
        /// Enter and press do not read AllowDocShareControl; only the leave handler does.
        /// </summary>
        public void imDocShare_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imDocShare.Source = m_imBitmap;
        }

        public void imDocShare_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imDocShare.Source = m_imBitmap;
        }

        public void imDocShare_Disable_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare_D.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imDocShare.Source = m_imBitmap;
        }

        /// <summary>
        /// The at-rest AirView image depends on the form's isAllowAirView flag: true restores
        /// AirView.png and false shows AirView_D.png.
        /// </summary>
        public void imAirView_MouseLeave_Scene()
        {
            Uri m_strUri;
            if (m_PanelForm.isAllowAirView)
            {
                m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView.png", UriKind.Absolute);
            }
            else
            {
                m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView_D.png", UriKind.Absolute);
            }
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAirView.Source = m_imBitmap;
        }

        public void imAirView_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAirView.Source = m_imBitmap;
        }

        public void imAirView_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAirView.Source = m_imBitmap;
        }

        public void imAirView_Disable_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\AirView_D.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAirView.Source = m_imBitmap;
        }

        /// <summary>
        /// Hover always ends with setup_O.png, because both branches load the same file.
        /// </summary>
        public void imSetup_MouseEnter_Scene()
        {
            if (m_PanelForm.isSetup)
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\setup_O.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imSetup.Source = m_imBitmap;
            }
            else
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\setup_O.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imSetup.Source = m_imBitmap;
            }
        }

        /// <summary>
        /// The image shown at rest depends on isSetup: true shows setup_D.png and false shows
        /// setup.png.
        /// </summary>
        public void imSetup_MouseLeave_Scene()
        {
            if (!m_PanelForm.isSetup)
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\setup.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imSetup.Source = m_imBitmap;
            }
            else
            {
                Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\setup_D.png", UriKind.Absolute);
                ImageSource m_imBitmap = new BitmapImage(m_strUri);
                m_PanelForm.imSetup.Source = m_imBitmap;
            }
        }

        public void imSetup_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\setup_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imSetup.Source = m_imBitmap;
        }

        /// <summary>
        /// A right click on the setup button hides LeftClickMenu without changing the button image.
        /// </summary>
        public void imSetup_MouseRightButtonDown_Scene()
        {
            // Visibility.Hidden keeps the menu's layout space, whereas Collapsed would release it.
            m_PanelForm.LeftClickMenu.Visibility = Visibility.Hidden;
        }

        public void imAbout_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\About_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAbout.Source = m_imBitmap;
        }

        public void imAbout_MouseLeave_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\About.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAbout.Source = m_imBitmap;
        }

        public void imAbout_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\About_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imAbout.Source = m_imBitmap;
        }

        public void imMin_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Min_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imMin.Source = m_imBitmap;
        }

        public void imMin_MouseLeave_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Min.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imMin.Source = m_imBitmap;
        }

        /// <summary>
        /// The only handler here that acts beyond swapping an image: after showing Min_P it
        /// minimizes the form.
        /// </summary>
        public void imMin_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Min_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imMin.Source = m_imBitmap;
            // The image is set before the window is minimized, so the form is minimized with Min_P
            // still showing; this method does not restore Min.png.
            m_PanelForm.WindowState = WindowState.Minimized;
        }

        public void imClose_MouseEnter_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Exit_O.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imClose.Source = m_imBitmap;
        }

        public void imClose_MouseLeave_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Exit.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imClose.Source = m_imBitmap;
        }

        /// <summary>
        /// Shows the pressed exit image only. Closing the form is not done here.
        /// </summary>
        public void imClose_MouseLeftButtonDown_Scene()
        {
            Uri m_strUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\Exit_P.png", UriKind.Absolute);
            ImageSource m_imBitmap = new BitmapImage(m_strUri);
            m_PanelForm.imClose.Source = m_imBitmap;
        }
    }
}
