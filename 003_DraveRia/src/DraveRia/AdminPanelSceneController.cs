/*
 * Swaps the images of the admin panel's buttons and playback controls when the mouse enters,
 * leaves or presses them, and leaves scene changes to subclasses. Every handler works on the
 * AdminControlPanel in m_AdminControlPanel, so that field must be set before any handler runs.
 * Each swap builds an absolute file Uri from the application base directory plus a path under
 * UI\Default\AdminPanel, wraps it in a new BitmapImage and assigns it to the matching Image
 * control's Source. The play and setup handlers read server or panel state to choose between
 * images. A few handlers also minimize the window, disable the play button or collapse a menu.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Forms;

using System.Resources;

namespace DraveRia
{
    /// <summary>
    /// Abstract, so a subclass must implement ChangeScene, Engage and TakeRest. None of the mouse
    /// handlers below is virtual, so every subclass inherits them unchanged.
    /// </summary>
    public abstract class AdminPanelSceneController
    {
        /// <summary>
        /// Public and never assigned in this class, so whoever creates the controller sets it.
        /// Every handler dereferences it without a null check, and a handler called while it is
        /// null throws a NullReferenceException.
        /// </summary>
        public AdminControlPanel m_AdminControlPanel;

        /// <summary>
        /// Takes the state as a plain Int32, unlike imPlay_MouseLeftButtonDown_Scene, which takes
        /// an NSSModel.FeatureState value.
        /// </summary>
        public abstract void ChangeScene(Int32 m_FeatureState);

        public abstract void Engage();

        public abstract void TakeRest();

        /// <summary>
        /// The About button follows the common pattern: About_O.png on enter, About.png on leave
        /// and About_P.png on press. A new BitmapImage is built on every call, with no caching
        /// between calls.
        /// </summary>
        public void imAbout_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imAbout.Source = UISource;
        }
        public void imAbout_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imAbout.Source = UISource;
        }
        public void imAbout_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\About_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imAbout.Source = UISource;
        }
        public void imMin_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imMin.Source = UISource;
        }
        public void imMin_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imMin.Source = UISource;
        }
        /// <summary>
        /// Besides showing Min_P.png, a press minimizes the whole panel window through its
        /// WindowState.
        /// </summary>
        public void imMin_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Min_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imMin.Source = UISource;
            this.m_AdminControlPanel.WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// A press only swaps the image to Exit_P.png; this method does not close the window.
        /// </summary>
        public void imClose_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imClose.Source = UISource;
        }
        public void imClose_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imClose.Source = UISource;
        }
        public void imClose_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Exit.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imClose.Source = UISource;
        }
        /// <summary>
        /// Conference uses Conference_P.png on press and Conference_O.png on enter.
        /// </summary>
        public void imConference_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imConference.Source = UISource;
        }
        public void imConference_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imConference.Source = UISource;
        }
        /// <summary>
        /// Leaving restores Conference_D.png rather than an unsuffixed file, so the resting image
        /// breaks the pattern used by About, Min and Close.
        /// </summary>
        public void imConference_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Conference_D.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imConference.Source = UISource;
        }

        public void imDocShare_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imDocShare.Source = UISource;
        }
        public void imDocShare_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imDocShare.Source = UISource;
        }
        /// <summary>
        /// The resting image depends on a setting read on every call. If AllowDocShareControl is
        /// false, the Uri is replaced with DocShare_D.png; otherwise DocShare.png is kept.
        /// </summary>
        public void imDocShare_MouseLeave_Scene()
        {
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare.png", UriKind.Absolute);
            if (!AppSetting.GetDefaultSetting().AllowDocShareControl)
                UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\DocShare_D.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imDocShare.Source = UISource;
        }

        /// <summary>
        /// A FeatureStatus of 1 or 4 leaves the current image in place, 2 picks Pause_O.png, and
        /// any other value picks Play_O.png. For example, a status of 3 shows Play_O.png.
        /// </summary>
        public void imPlay_MouseEnter_Scene(){
            if (m_AdminControlPanel.m_Server.FeatureStatus == 1 ||
               m_AdminControlPanel.m_Server.FeatureStatus == 4)
            {
                return;
            }
    
            if (m_AdminControlPanel.m_Server.FeatureStatus == 2)
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_O.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                this.m_AdminControlPanel.imPlay.Source = UISource;
            }
            else
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_O.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                this.m_AdminControlPanel.imPlay.Source = UISource;
            }
        }
        /// <summary>
        /// Uses the same status checks as the enter handler, restoring Pause.png for 2 and Play.png
        /// for any value other than 1, 2 or 4. The two handlers must be changed together to keep
        /// hover and rest images paired.
        /// </summary>
        public void imPlay_MouseLeave_Scene(){
            if (m_AdminControlPanel.m_Server.FeatureStatus == 1 ||
               m_AdminControlPanel.m_Server.FeatureStatus == 4)
            {
                return;
            }

            if (m_AdminControlPanel.m_Server.FeatureStatus == 2)
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                this.m_AdminControlPanel.imPlay.Source = UISource;
            }
            else
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                this.m_AdminControlPanel.imPlay.Source = UISource;
            }
        }
        /// <summary>
        /// Takes the state as an enum. None returns at once, Running shows Pause_P.png, Suspend
        /// shows Play_P.png, and any other value changes nothing.
        /// </summary>
        public void imPlay_MouseLeftButtonDown_Scene(NSSModel.FeatureState m_FeatureState){
            if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_None)
            {
                return;
            }
            if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause_P.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                this.m_AdminControlPanel.imPlay.Source = UISource;
                // A disabled element takes no further mouse input, so more clicks on the play
                // image are not delivered. Nothing in this class sets IsEnabled back to true.
                this.m_AdminControlPanel.imPlay.IsEnabled = false;
                // Application.DoEvents processes the window messages already queued before
                // returning to the caller.
                System.Windows.Forms.Application.DoEvents();
            }
            else if (m_FeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_P.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                this.m_AdminControlPanel.imPlay.Source = UISource;
                this.m_AdminControlPanel.imPlay.IsEnabled = false;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// Stop shows Stop_O.png on enter and Stop.png on leave.
        /// </summary>
        public void imStop_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imStop.Source = UISource;
        }
        public void imStop_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imStop.Source = UISource;
        }
        /// <summary>
        /// Has an empty body, so leaving the base border changes nothing.
        /// </summary>
        public void brBase_MouseLeave_Scene(){

        }
        /// <summary>
        /// Refresh shows Refresh_O.png on enter and refresh.png on leave.
        /// </summary>
        public void imRefresh_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\Refresh_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imRefresh.Source = UISource;
        }
        public void imRefresh_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\refresh.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imRefresh.Source = UISource;
        }
        /// <summary>
        /// isSetup chooses between two branches that both load setup_O.png, so hovering looks the
        /// same either way. Each branch then calls DoEvents to process queued messages.
        /// </summary>
        public void imSetup_MouseEnter_Scene()
        {
            if (!m_AdminControlPanel.isSetup)
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_O.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                m_AdminControlPanel.imSetup.Source = UISource;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_O.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                m_AdminControlPanel.imSetup.Source = UISource;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// On leave, isSetup matters: false restores setup.png and true shows setup_D.png, so the
        /// button keeps a different resting image while isSetup is set.
        /// </summary>
        public void imSetup_MouseLeave_Scene()
        {
            if (!m_AdminControlPanel.isSetup)
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                m_AdminControlPanel.imSetup.Source = UISource;
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_D.png", UriKind.Absolute);
                ImageSource UISource = new BitmapImage(UIUri);
                m_AdminControlPanel.imSetup.Source = UISource;
                System.Windows.Forms.Application.DoEvents();
            }
        }
        public void imSetup_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\setup_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            m_AdminControlPanel.imSetup.Source = UISource;
        }

        /// <summary>
        /// A right press hides LeftClickMenu by collapsing it. Collapsed, unlike Hidden, also
        /// removes the menu's space from the layout.
        /// </summary>
        public void imSetup_MouseRightButtonDown_Scene()
        {
            m_AdminControlPanel.LeftClickMenu.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void imAnnotator_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator_O.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imAnnotator.Source = UISource;
        }
        public void imAnnotator_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imAnnotator.Source = UISource;
        }
        public void imAnnotator_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\annotator_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imAnnotator.Source = UISource;
        }
        /// <summary>
        /// StopAll shows stopAll_D.png on hover, not an _O file. Leaving restores stopAll.png, and
        /// a press shows stopAll_P.png.
        /// </summary>
        public void imStopAll_MouseEnter_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll_D.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imStopAll.Source = UISource;
        }
        public void imStopAll_MouseLeave_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imStopAll.Source = UISource;
        }
        public void imStopAll_MouseLeftButtonDown_Scene(){
            Uri UIUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Buttons\\stopAll_P.png", UriKind.Absolute);
            ImageSource UISource = new BitmapImage(UIUri);
            this.m_AdminControlPanel.imStopAll.Source = UISource;
        }
        /// <summary>
        /// All three full-screen handlers have empty bodies and change neither the image nor the
        /// window.
        /// </summary>
        public void imFullScreen_MouseEnter_Scene(){

        }
        public void imFullScreen_MouseLeave_Scene(){

        }
        public void imFullScreen_MouseLeftButtonDown_Scene(){

        }
    }
}
