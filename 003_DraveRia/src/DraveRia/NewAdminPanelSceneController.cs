/*
 * Swaps the images on an admin control panel's buttons as the mouse enters, leaves or presses
 * them, and leaves the scene changes and per-state setup to subclasses. Each handler joins the
 * application base directory with a fixed relative path, wraps it in an absolute Uri, and puts a
 * fresh BitmapImage into the matching image control on the panel held in m_AdminControlPanel.
 * Image names follow one pattern: MouseEnter loads the "_O" file, MouseLeave the plain file and
 * MouseLeftButtonDown the "_P" file. The play, setup and full-screen handlers first read state
 * from the panel (its feature state, isSetup flag, selected attendee, or server and joiner status)
 * to pick an image or skip the change. m_AdminControlPanel must be assigned before any handler
 * runs, because every handler dereferences it.
 */
namespace DraveRia
{
    using System;
    using System.Windows.Media;
    using NSSModel;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Subclasses must supply ChangeScene, Engage, TakeRest and the five SetupState hooks. They
    /// inherit every mouse-event image handler as it stands, because none of the handlers is
    /// virtual.
    /// </summary>
    public abstract class NewAdminPanelSceneController
    {
        /// <summary>
        /// Stores the state only in this controller's field. The playback handlers below read
        /// m_AdminControlPanel.m_CurrentFeatureState instead, so calling this does not change which
        /// play or pause image they choose.
        /// </summary>
        public void setCurrentFeatureState(FeatureState status)
        {
            m_CurrentFeatureState = status;
        }

        /// <summary>
        /// The parameter is a plain int, not a FeatureState, so callers pass a numeric value that
        /// subclasses interpret.
        /// </summary>
        public abstract void ChangeScene(int m_FeatureState);

        /// <summary>
        /// Abstract hook with no base behavior; each subclass decides what engaging does.
        /// </summary>
        public abstract void Engage();

        /// <summary>
        /// Abstract hook with no base behavior; each subclass decides what resting does.
        /// </summary>
        public abstract void TakeRest();

        /// <summary>
        /// Panel whose image controls, window state, menus and attendee list every handler reads or
        /// writes. It is public and unset here, so the owner must assign it first; while it is
        /// null, any handler throws NullReferenceException.
        /// </summary>
        public NewAdminControlPanel m_AdminControlPanel;

        /// <summary>
        /// Starts at None and changes only through setCurrentFeatureState or a direct write, since
        /// the field is public.
        /// </summary>
        public FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        #region Min,About,Exit
        /// <summary>
        /// Hover image for About. The path is rebuilt from AppDomain.CurrentDomain.BaseDirectory
        /// each time, so images load from the install folder whatever the current working directory
        /// is.
        /// </summary>
        public void imAbout_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imAbout.Source = imgSrc;
        }
        /// <summary>
        /// Puts back the normal About image when the pointer leaves.
        /// </summary>
        public void imAbout_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imAbout.Source = imgSrc;
        }
        /// <summary>
        /// Shows the pressed About image. Only the picture changes; any About action is handled
        /// outside this method.
        /// </summary>
        public void imAbout_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imAbout.Source = imgSrc;
        }
        public void imMin_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imMin.Source = imgSrc;
        }
        public void imMin_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imMin.Source = imgSrc;
        }
        /// <summary>
        /// Sets the pressed image first and then minimizes the panel window. If the pointer has
        /// left when the window is restored, the Min button may still show the pressed picture
        /// until the next enter or leave event.
        /// </summary>
        public void imMin_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imMin.Source = imgSrc;
            m_AdminControlPanel.WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// Only swaps in the pressed Exit image; this method does not close the window itself.
        /// </summary>
        public void imClose_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imClose.Source = imgSrc;
        }
        public void imClose_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imClose.Source = imgSrc;
        }
        public void imClose_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imClose.Source = imgSrc;
        }
        #endregion
        #region Conference,Doc Share
        /// <summary>
        /// Conference uses the same three-image pattern as the window buttons: plain, "_O" on
        /// hover, "_P" on press.
        /// </summary>
        public void imConference_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imConference.Source = imgSrc;
        }
        public void imConference_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imConference.Source = imgSrc;
        }
        public void imConference_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imConference.Source = imgSrc;
        }
        /// <summary>
        /// DocShare follows the Conference pattern, with its images in the same Buttons folder.
        /// </summary>
        public void imDocShare_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imDocShare.Source = imgSrc;
        }
        public void imDocShare_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imDocShare.Source = imgSrc;
        }
        public void imDocShare_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imDocShare.Source = imgSrc;
        }
        #endregion
        #region Playback
        /// <summary>
        /// Unlike the Buttons handlers, the playback handlers load images from the Playback folder,
        /// and the image chosen depends on the panel's current feature state.
        /// </summary>
        public void imPlay_MouseEnter_Scene()
        {
            // While the feature is Preparing or Stopping, nothing changes, so the button keeps
            // whatever image it last had.
            if (m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing || m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Stopping)
            {
                return;
            }
            // Running shows Pause; None, Suspend and any other state show Play. For example,
            // hovering while Suspend loads Play_O.png.
            if (m_AdminControlPanel.m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Running)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_O.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imgSrc;
            }
            else
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_O.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imgSrc;
            }
        }
        /// <summary>
        /// This mirrors imPlay_MouseEnter_Scene with the same early return and the same
        /// Running/Pause split, but loads the plain images, so hover and leave always agree on
        /// which icon is showing.
        /// </summary>
        public void imPlay_MouseLeave_Scene()
        {
            if (m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing || m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Stopping)
            {
                return;
            }
            if (m_AdminControlPanel.m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Running)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imgSrc;
            }
            else
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imgSrc;
            }
        }
        /// <summary>
        /// This handler decides only from the panel's current feature state. None returns at once,
        /// Running shows Pause_P and Suspend shows Play_P; Preparing, Stopping and any other state
        /// leave the button as it is.
        /// </summary>
        public void imPlay_MouseLeftButtonDown_Scene(FeatureState m_FeatureState)
        {
            if (m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_None)
            {
                return;
            }
            if (m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_P.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imgSrc;
                // Disabling the button stops further clicks from reaching it while the state
                // change is in progress. This class never sets IsEnabled back to true.
                m_AdminControlPanel.imPlay.IsEnabled = false;
                // Application.DoEvents pumps pending window messages before the handler returns,
                // so the new image and disabled state are handled before the caller goes on.
                System.Windows.Forms.Application.DoEvents();
            }
            else if (m_AdminControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                // Suspend is the resume case: the pressed image is Play_P, and the button is
                // disabled and messages pumped as in the Running branch.
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_P.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imPlay.Source = imgSrc;
                m_AdminControlPanel.imPlay.IsEnabled = false;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// Stop ignores the feature state and always uses the plain, "_O" and "_P" pattern, so it
        /// reacts even when Play returns early.
        /// </summary>
        public void imStop_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imStop.Source = imgSrc;
        }
        public void imStop_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imStop.Source = imgSrc;
        }
        #endregion
        #region Refresh,Setup,Annotator,StopAll,FullScreen...
        /// <summary>
        /// Empty body; leaving the base border changes nothing.
        /// </summary>
        public void brBase_MouseLeave_Scene()
        {
        }
        /// <summary>
        /// Refresh has hover and leave images only; no pressed image is set here.
        /// </summary>
        public void imRefresh_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Refresh_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imRefresh.Source = imgSrc;
        }
        /// <summary>
        /// The leave image name is lowercase "refresh.png", while the hover image uses
        /// "Refresh_O.png".
        /// </summary>
        public void imRefresh_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\refresh.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imRefresh.Source = imgSrc;
        }
        /// <summary>
        /// Both branches load setup_O.png and pump messages, so hovering looks the same whether or
        /// not isSetup is set.
        /// </summary>
        public void imSetup_MouseEnter_Scene()
        {
            if (!m_AdminControlPanel.isSetup)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_O.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imSetup.Source = imgSrc;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_O.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imSetup.Source = imgSrc;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// The isSetup flag decides which image is restored on leave. When false it loads
        /// setup.png, and when true it loads setup_D.png, so the button keeps a distinct look while
        /// setup is active.
        /// </summary>
        public void imSetup_MouseLeave_Scene()
        {
            if (!m_AdminControlPanel.isSetup)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imSetup.Source = imgSrc;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_D.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imSetup.Source = imgSrc;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// Shows setup_P.png on every left press, whatever isSetup is. The following leave event
        /// restores setup.png or setup_D.png.
        /// </summary>
        public void imSetup_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imSetup.Source = imgSrc;
        }

        /// <summary>
        /// A right press changes no image; it only collapses LeftClickMenu, so the menu is taken
        /// out of the layout, not just hidden.
        /// </summary>
        public void imSetup_MouseRightButtonDown_Scene()
        {
            m_AdminControlPanel.LeftClickMenu.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Annotator uses the plain, "_O" and "_P" image set from the Buttons folder.
        /// </summary>
        public void imAnnotator_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imAnnotator.Source = imgSrc;
        }
        public void imAnnotator_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imAnnotator.Source = imgSrc;
        }
        public void imAnnotator_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imAnnotator.Source = imgSrc;
        }
        /// <summary>
        /// StopAll uses the same three-image pattern, with lowercase "stopAll" file names.
        /// </summary>
        public void imStopAll_MouseEnter_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll_O.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imStopAll.Source = imgSrc;
        }
        public void imStopAll_MouseLeave_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imStopAll.Source = imgSrc;
        }
        public void imStopAll_MouseLeftButtonDown_Scene()
        {
            Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll_P.png", UriKind.Absolute);
            ImageSource imgSrc = new BitmapImage(uri);
            m_AdminControlPanel.imStopAll.Source = imgSrc;
        }


        /// <summary>
        /// This needs a selected attendee. It reads a full-screen status from the selected joiner,
        /// or from the server when no joiner is set, and picks the FullScreen or MinimizeScreen
        /// hover image.
        /// </summary>
        public void imFullScreen_MouseEnter_Scene()
        {
            // SelectedIndex is -1 when the list has no selection, and in that case the image is
            // left unchanged.
            if (m_AdminControlPanel.AttendeeList.SelectedIndex == -1)
            {
                return;
            }

            int currentStatus;

            // A null m_SelectedJoiner makes the server's status the one to read. The server object
            // itself must then be non-null.
            if (m_AdminControlPanel.m_SelectedJoiner == null)
            {
                currentStatus = m_AdminControlPanel.m_Server.FullScreenStatus;
            }
            else
            {
                currentStatus = m_AdminControlPanel.m_SelectedJoiner.FullScreenStatus;
            }

            // Status 0 selects the FullScreen image and 1 selects MinimizeScreen. Any other value
            // leaves the current image unchanged; for example, a status of 2 changes nothing.
            if (currentStatus == 0)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\FullScreen_O.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imFullScreen.Source = imgSrc;
            }
            else if (currentStatus == 1)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\MinimizeScreen_O.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imFullScreen.Source = imgSrc;
            }
        }
        /// <summary>
        /// This repeats the enter logic with the plain images, so leave always restores the picture
        /// that matches the same 0 or 1 status.
        /// </summary>
        public void imFullScreen_MouseLeave_Scene()
        {
            if (m_AdminControlPanel.AttendeeList.SelectedIndex == -1)
            {
                return;
            }

            int currentStatus;

            if (m_AdminControlPanel.m_SelectedJoiner == null)
            {
                currentStatus = m_AdminControlPanel.m_Server.FullScreenStatus;
            }
            else
            {
                currentStatus = m_AdminControlPanel.m_SelectedJoiner.FullScreenStatus;
            }

            if (currentStatus == 0)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\FullScreen.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imFullScreen.Source = imgSrc;
            }
            else if (currentStatus == 1)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\MinimizeScreen.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imFullScreen.Source = imgSrc;
            }
        }
        /// <summary>
        /// This chooses the pressed image by the same status rules. It does not toggle the status;
        /// that happens outside this method.
        /// </summary>
        public void imFullScreen_MouseLeftButtonDown_Scene()
        {
            if (m_AdminControlPanel.AttendeeList.SelectedIndex == -1)
            {
                return;
            }

            int currentStatus;
            if (m_AdminControlPanel.m_SelectedJoiner == null)
            {
                currentStatus = m_AdminControlPanel.m_Server.FullScreenStatus;
            }
            else
            {
                currentStatus = m_AdminControlPanel.m_SelectedJoiner.FullScreenStatus;
            }

            if (currentStatus == 0)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\FullScreen_P.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imFullScreen.Source = imgSrc;
            }
            else if (currentStatus == 1)
            {
                Uri uri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\MinimizeScreen_P.png", UriKind.Absolute);
                ImageSource imgSrc = new BitmapImage(uri);
                m_AdminControlPanel.imFullScreen.Source = imgSrc;
            }
        }




        #endregion
        /// <summary>
        /// One abstract hook is declared for each of the five feature states that the playback
        /// handlers check: None, Preparing, Running, Suspend and Stopping.
        /// </summary>
        public abstract void SetupStateNone();

        public abstract void SetupStatePreparing();

        public abstract void SetupStateRunning();

        public abstract void SetupStateSuspend();

        public abstract void SetupStateStopping();
    }
}
