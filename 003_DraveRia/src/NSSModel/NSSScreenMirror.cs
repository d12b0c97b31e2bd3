/*
 * Manages the desktop-sharing side of the screen mirror feature. Start and restart post a
 * reconstruct request reflecting the current mode, and did-start records the size of the screen
 * being shared. While running, OnScreenChanged reports the current size to the server on every
 * call. Stop always requests a mirror-mode reconstruct and turns off mirror-area capture if it is
 * on. Changing the mode or display ID republishes the display settings and support-option bits
 * through SetDisplayMode2Core.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;

using IxroVo;

namespace NSSModel
{
    /// <summary>
    /// Screen mirror feature. It pushes display mode, mirror area and name changes to the engine as
    /// IxroVo notifications, each carrying its value under "VALUE". m_CurrentStatus uses the
    /// joiner's codes: 5 is idle and 2 is running.
    /// </summary>
    public class NSSScreenMirror : NSSFeature
    {

        /// <summary>
        /// Handlers receive only the mirror object itself; they must query it for the new size or
        /// mode.
        /// </summary>
        public delegate void ScreenChangedEventHandler(object Sender);

        public enum DisplayID
        {
            kSM_MainDisplay,
            kSM_SecondDisplay
        }
        public enum MirrorMode
        {
            kSM_MirrorMode,
            kSM_ExtendedMode
        };
        
        /// <summary>
        /// Backing delegate for ScreenChanged, added and removed with a compare-and-swap loop.
        /// </summary>
        ScreenChangedEventHandler eh;

        MirrorMode m_CurrentMode;
        DisplayID m_CurrentDisplayID;
        string m_ExtendedDisplayName = "";

        bool m_bMirrorArea;

        /// <summary>
        /// Stays true: nothing assigns it after initialisation, and the property exposes no setter.
        /// </summary>
        bool m_hasVirtualDisplay = true;

        int m_CurrentStatus;

        /// <summary>
        /// Last screen size reported, used by OnScreenChanged to detect a resolution change.
        /// </summary>
        int m_iScreenWidth;
        int m_iScreenHeight;

        //==============================================================================//
        //                              Public Method                                   //
        //==============================================================================//
        //建構子/解構子
        public NSSScreenMirror() : base(FeatureID.kNSSServer_Feature_ScreenMirror)
        {
            // The base constructor has already set the ScreenMirror ID and the default server; the
            // feature starts idle.
            m_CurrentStatus = 5;
        }

        /// <summary>
        /// Posts the request, then records the flag; it returns true whatever the notification
        /// does.
        /// </summary>
        public bool StartMirrorArea()
        {
            IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", true);
            nManaged.PostNotification("PM_Desktop_MirrorArea", dictionary);

            m_bMirrorArea = true;
            return true;
        }

        public void StopMirrorArea()
        {
            IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", false);
            nManaged.PostNotification("PM_Desktop_MirrorArea", dictionary);

            m_bMirrorArea = false;
        }

        /// <summary>
        /// Posts each coordinate separately, then posts Change = true to apply the set. Values are
        /// sent as given, without checks, and the call is made whether or not mirror area is on.
        /// </summary>
        public void ChangeMirrorArea(int left, int top, int width, int height)
        {
            IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            Dictionary<string, object> dictionary1 = new Dictionary<string, object>();
            dictionary1.Add("VALUE", left);
            nManaged.PostNotification("PM_Desktop_MirrorArea_Left", dictionary1);

            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2.Add("VALUE", top);
            nManaged.PostNotification("PM_Desktop_MirrorArea_Top", dictionary2);

            Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
            dictionary3.Add("VALUE", width);
            nManaged.PostNotification("PM_Desktop_MirrorArea_Width", dictionary3);

            Dictionary<string, object> dictionary4 = new Dictionary<string, object>();
            dictionary4.Add("VALUE", height);
            nManaged.PostNotification("PM_Desktop_MirrorArea_Height", dictionary4);

            Dictionary<string, object> dictionary5 = new Dictionary<string, object>();
            dictionary5.Add("VALUE", true);
            nManaged.PostNotification("PM_Desktop_MirrorArea_Change", dictionary5);
        }

        //==============================================================================//
        //                              Public Method - override                        //
        //=============================================================================//
        public override void OnFeatureStart()
        {
            // Start reuses the restart path, so both post the same reconstruct request.
            OnFeatureRestart();
        }

        public override void OnFeatureDidStart()
        {
            m_CurrentStatus = 2;

            int width = 0;
            int height = 0;

            // Mirror mode on the main display uses the primary monitor's size. Any other
            // combination uses the second screen, taken by index in Screen.AllScreens; with a
            // single screen it falls back to the primary size.
            if (m_CurrentMode == NSSScreenMirror.MirrorMode.kSM_MirrorMode && m_CurrentDisplayID == NSSScreenMirror.DisplayID.kSM_MainDisplay)
            {
                width = SystemInformation.PrimaryMonitorSize.Width;
                height = SystemInformation.PrimaryMonitorSize.Height;
            }
            else
            {
                Screen[] allScreens = Screen.AllScreens;

                if (allScreens.Length == 1)
                {
                    width = SystemInformation.PrimaryMonitorSize.Width;
                    height = SystemInformation.PrimaryMonitorSize.Height;
                }
                else if (allScreens.Length > 1)
                {
                    width = allScreens[1].Bounds.Width;
                    height = allScreens[1].Bounds.Height;
                }
            }

            // With no screens reported, width and height stay 0.
            m_iScreenWidth = width;
            m_iScreenHeight = height;
        }

        public override void OnFeatureRestart()
        {
            bool flag = false;

            // Reconstruct is true only in mirror mode; extended mode sends false.
            if (CurrentMode == NSSScreenMirror.MirrorMode.kSM_MirrorMode)
            {
                flag = true;
            }

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", flag);

            IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            nManaged.PostNotification("PM_Desktop_Reconstruct", dictionary);
        }

        public override void OnFeatureDidRestart()
        {
        }

        public override void OnFeatureStop()
        {
            // Unlike restart, stop sends true regardless of the current mode.
            bool flag = true;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", flag);

            IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            nManaged.PostNotification("PM_Desktop_Reconstruct", dictionary);

            // Mirror area is switched off only if it was on, so stopping never posts a redundant
            // false.
            if (isMirrorArea == true)
            {
                StopMirrorArea();
            }
        }

        public override void OnFeatureDidStop()
        {
            m_CurrentStatus = 5;
        }
        
        //==============================================================================//
        //                              Change Event                                    //
        //==============================================================================//
        public void OnScreenChanged()
        {
            // Size tracking applies only while running (2); in other states only the ScreenChanged
            // event fires.
            if (m_CurrentStatus == 2)
            {
                int width = 0;
                int height = 0;

                if (m_CurrentMode == NSSScreenMirror.MirrorMode.kSM_MirrorMode && m_CurrentDisplayID == NSSScreenMirror.DisplayID.kSM_MainDisplay)
                {
                    width = SystemInformation.PrimaryMonitorSize.Width;
                    height = SystemInformation.PrimaryMonitorSize.Height;
                }
                else
                {
                    Screen[] allScreens = Screen.AllScreens;
                    // Unlike OnFeatureDidStart, this picks the first screen not flagged Primary.
                    // If there is none, the size stays 0 x 0.
                    foreach (Screen sc in allScreens)
                    {
                        if (sc.Primary == false)
                        {
                            width = sc.Bounds.Width;
                            height = sc.Bounds.Height;
                            break;
                        }
                    }
                }

                // Both branches report the size to the server; a change only also updates the
                // stored size. Example: a stored size of 1920 x 1080 and a new one of 1280 x 720
                // stores 1280 x 720 and sends it. An unchanged size is sent again.
                if ((width != m_iScreenWidth) || (height != m_iScreenHeight))
                {
                    Console.WriteLine("Resolution Change!");
                    
                    m_iScreenWidth = width;
                    m_iScreenHeight = height;

                    m_nSSServer.ChangeVideoDimension(this, width, height);
                }
                else
                {
                    Console.WriteLine("Resolution Change!");
                   
                    m_nSSServer.ChangeVideoDimension(this, width, height);
                }
            }

            // Subscribers are notified after the server update and in every state.
            if (eh != null)
                eh(this);
        }
        public event ScreenChangedEventHandler ScreenChanged
        {
            add
            {
                ScreenChangedEventHandler h = eh;
                ScreenChangedEventHandler eh2;
                do
                {
                    eh2 = h;
                    ScreenChangedEventHandler eh3 = (ScreenChangedEventHandler)Delegate.Combine(eh2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref eh, eh3, eh2);
                }
                while (h != eh2);
            }
            remove
            {
                ScreenChangedEventHandler h = eh;
                ScreenChangedEventHandler eh2;
                do
                {
                    eh2 = h;
                    ScreenChangedEventHandler eh3 = (ScreenChangedEventHandler)Delegate.Remove(eh2, value);
                    h = System.Threading.Interlocked.CompareExchange(ref eh, eh3, eh2);
                }
                while (h != eh2);
            }
        }

        //==============================================================================//
        //              Profile                                                         //
        //==============================================================================//
        public MirrorMode CurrentMode
        {
            get
            {
                return m_CurrentMode;
            }
            set
            {
                // An unchanged mode posts nothing. Otherwise the new mode is stored before
                // SetDisplayMode2Core reads it.
                if (m_CurrentMode == value)
                    return;

                m_CurrentMode = value;
                SetDisplayMode2Core();


            }
        }
        public DisplayID CurrentDisplayID
        {
            get
            {
                return m_CurrentDisplayID;
            }
            set
            {
                if (m_CurrentDisplayID == value)
                    return;

                m_CurrentDisplayID = value;
                SetDisplayMode2Core();
            }
        }
        public string ExtendedDisplayName
        {
            get
            {
                return m_ExtendedDisplayName;
            }

            set
            {
                // Plain string comparison; a new name is stored and posted at once, even while the
                // feature is idle.
                if (m_ExtendedDisplayName == value)
                    return;

                m_ExtendedDisplayName = value;

                IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();

                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("VALUE", m_ExtendedDisplayName);
                nManaged.PostNotification("PM_Desktop_Extended_DisplayName", dictionary);
            }
        }
        public bool isMirrorArea
        {
            get
            {

                return m_bMirrorArea;
            }
        }

        public bool hasVirtualDisplay
        {
            get
            {

                return m_hasVirtualDisplay;
            }
        }

        /// <summary>
        /// Publishes the display settings derived from mode and display. Mirror on main gives
        /// extended false and main true. Mirror on the second display gives false and false.
        /// Extended mode on either display gives true and false.
        /// </summary>
        private void SetDisplayMode2Core()
        {
            bool mainDisplay = true;
            bool extended = false;
            if (m_CurrentMode == MirrorMode.kSM_MirrorMode && m_CurrentDisplayID != DisplayID.kSM_MainDisplay)
            {
                mainDisplay = false;
            }
            else if (m_CurrentMode == MirrorMode.kSM_ExtendedMode)
            {
                mainDisplay = false;
                extended = true;
            }


            IxroVo.NotificationManagerManaged nManaged = IxroVo.NotificationManagerManaged.defaultNotificationManager();

            //Extended Mode
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", extended);
            nManaged.PostNotification("PM_Desktop_Extended", dictionary);

            //MainDisplay
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2.Add("VALUE", mainDisplay);
            nManaged.PostNotification("PM_Desktop_MirrorMain", dictionary2);

            //SupportOptions
            Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
            // The base bits 0, 1, 2, 4, 5, 8, 9 and 10 sum to 1847.
            uint opts = 0;
            opts |= (1 << 0);
            opts |= (1 << 1);
            opts |= (1 << 2);
            opts |= (1 << 4);
            opts |= (1 << 5);
            opts |= (1 << 8);
            opts |= (1 << 9);
            opts |= (1 << 10);
            OperatingSystem os = Environment.OSVersion;
            // Bit 13 (8192) is added only for the main display on OS version 6.2 or later, giving
            // 10039.
            if (mainDisplay)
            {
                if (os.Version.Major == 6 && os.Version.Minor >= 2)
                    opts |= (1 << 13);
                else if (os.Version.Major > 6)
                    opts |= (1 << 13);
            }
            dictionary3.Add("VALUE", opts);
            nManaged.PostNotification("PM_Desktop_SupportOptions", dictionary3);

        }
    }
}
