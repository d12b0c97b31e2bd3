/*
 * Code-behind for a status bar user control. The one handler with a body opens the connection
 * status panel's context menu just above the panel. The other handlers are named for mirror,
 * display mode, resolution, aspect ratio, auto-adjust, auto-save, password, information and exit
 * items. Their bodies are empty, so in this class those events change nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using NSSModel;
using DraveRia;
using System.Windows.Interop;

namespace OutlookUI_HOL
{
    public partial class MyStatusBarControl : UserControl
    {
        public MyStatusBarControl()
        {
            // Builds the control's elements, including myConnectionStatusStackPanel and its
            // ContextMenu, which the mouse-up handler needs.
            InitializeComponent();
        }

        /// <summary>
        /// Opens the context menu from code on mouse up instead of waiting for the usual
        /// right-click; it does not check e.ChangedButton, so releasing any button opens it.
        /// </summary>
        private void ConnectionStatusPreviewMouseUp(object sender,MouseButtonEventArgs e) {
             // Anchors the menu to the panel so that Top placement is measured against the panel
             // rather than against the mouse or the window.
             myConnectionStatusStackPanel.ContextMenu.PlacementTarget = myConnectionStatusStackPanel;
            this.myConnectionStatusStackPanel.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            // Also stores Top as the panel's ContextMenuService placement, so a menu opened by the
            // service uses the same position as one opened here.
            System.Windows.Controls.ContextMenuService.SetPlacement(this.myConnectionStatusStackPanel, System.Windows.Controls.Primitives.PlacementMode.Top);
            // Opening the menu is the last step, so it appears with the target and placement
            // already set.
            myConnectionStatusStackPanel.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Empty handler; this event leaves mirroring unchanged.
        /// </summary>
        private void MirrorMainDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void MirrorExtendDisplay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {

        }
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {

        }
        private void MenuPresentationMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void MirrorSpecificArea_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void BackToMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Handlers from here to r_1366X768 are named for output formats and resolutions, and all
        /// have empty bodies.
        /// </summary>
        private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {



        }

        private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {



        }

        private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {

        }

        private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {

        }
        private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handlers from here to Menu16_9 are named for aspect ratio choices and do nothing.
        /// </summary>
        private void AutoRatio_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Menu4_3_Pan_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Menu4_3_Letter_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Menu16_10_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Menu16_9_Click(object sender, RoutedEventArgs e)
        {
        }
        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// The auto-adjust and auto-save on and off handlers change no setting in this class.
        /// </summary>
        private void AutoAdjResOn_Click(object sender, RoutedEventArgs e)
        {
        }
        private void AutoAdjResOff_Click(object sender, RoutedEventArgs e)
        {
        }
        private void AutoSaveOn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void AutoSaveOff_Click(object sender, RoutedEventArgs e)
        {
        }
        private void MenuAdvOptions_Click(object sender, RoutedEventArgs e)
        {
        }
        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// The conference control and password handlers have empty bodies.
        /// </summary>
        private void ConfCtrl_Click(object sender, RoutedEventArgs e)
        {
        }
        private void ChangePwd_Click(object sender, RoutedEventArgs e)
        {

        }
        private void ResetPwd_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Empty, so this event does not close or exit anything.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }

    }
}
