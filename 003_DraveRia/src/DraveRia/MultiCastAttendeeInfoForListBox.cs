/*
 * Holds the state behind one multicast attendee list row and turns that row's clicks into calls on
 * its server record. The row keeps a server name, icon sources, its WPF controls and volume, mute
 * and selection state. The click methods read the server, login record and feature from
 * NSSServerRecord. Connect fills the owner ID and password before logging in, and logout runs
 * unless the server is idle. Play steps mirroring forward based on the server's current
 * FeatureStatus, and stop ends it. When a call fails, it is written to debug output and nothing is
 * returned or thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using IxroVo;
using NSSModel;
using TalviVel;
using OutlookUI_HOL;

namespace DraveRia
{
    /// <summary>
    /// Pairs a server record with the controls and display state of one list row; the
    /// addEventHandler_ flags are plain settable booleans with no logic in this class.
    /// </summary>
    class MultiCastAttendeeInfoForListBox
    {
        public string ServerName { get; set; }
        public ImageSource ConnectPicPath { get; set; }
        public ImageSource PlayPicPath { get; set; }
        public ImageSource StopPicPath { get; set; }
        public ImageSource MutePicPath { get; set; }
        public CheckBox SelectBt { get; set; }
        public Image ConnectBt { get; set; }
        public Image DisConnectBt { get; set; }
        public Image PlayBt { get; set; }
        public Image StopBt { get; set; }
        public Image MuteBt { get; set; }
        public Slider VolumeSr { get; set; }
        /// <summary>
        /// Bundles m_Server, m_Record and m_Feature, which every click method reads.
        /// </summary>
        public nSSServerRecord NSSServerRecord { get; set; }
        public int VolumeValue { get; set; }
        public Boolean IsMute { get; set; }
        public Boolean SelectBtState { get; set; }
        public string SelectColor { get; set; }
        public Boolean addEventHandler_SelectCb { get; set; }
        public Boolean addEventHandler_ConnectBt { get; set; }
        public Boolean addEventHandler_DisConnectBt { get; set; }
        public Boolean addEventHandler_PlayBt { get; set; }
        public Boolean addEventHandler_StopBt { get; set; }
        public Boolean addEventHandler_MuteBt { get; set; }
        public Boolean addEventHandler_VolumeSr { get; set; }


        /// <summary>
        /// Does nothing when no record is set or the server's FeatureStatus is IDLE_MODE; otherwise
        /// it asks the server to log out.
        /// </summary>
        public void imLogout_Click()
        {
            if (NSSServerRecord != null && NSSServerRecord.m_Server.FeatureStatus != (int)_NssFeature.IDLE_MODE)
            {
                NSSServerRecord.m_Server.Logout();
            }
        }

        public void imConnect_Click()
        {
            if (NSSServerRecord != null)
            {
                AppSetting appSetting = AppSetting.GetDefaultSetting();
                // Overwrites the record's owner ID only when the app setting has one, so a null
                // JoinerID leaves the earlier owner ID in place.
                if (appSetting.JoinerID != null)
                    NSSServerRecord.m_Record.m_OwnerID = appSetting.JoinerID;
                // If the AT_NO_UPDATE_PWD bit is set in m_Attr, the login uses an empty password;
                // if that bit is clear, it uses InitWindow's default login password.
                if ((NSSServerRecord.m_Record.m_Attr & (int)PMPlayerAttend.AT_NO_UPDATE_PWD) != 0)
                {
                    NSSServerRecord.m_Record.m_Password = "";
                }
                else
                {
                    NSSServerRecord.m_Record.m_Password = InitWindow.sDefaultLoginPwd;
                }
                PMPlayerError ret = NSSServerRecord.m_Server.Login(NSSServerRecord.m_Record);

                // Any result other than PM_ERROR_SUCCESS is only logged; there is no retry and the
                // caller is not told.
                if (ret != PMPlayerError.PM_ERROR_SUCCESS)
                {
                   NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - imConnect_Click is called - server name = " + ServerName + " - login fail", new Object[0]);
                }
            }
        }

        /// <summary>
        /// Makes the play button a three-way toggle: LISTEN_MODE starts mirroring, MIRROR_MODE
        /// suspends it and MIRROR_SUSPEND resumes it, while any other status does nothing. Each
        /// branch returns, so one click makes at most one transition even if FeatureStatus changes
        /// during the call.
        /// </summary>
        public void imPlay_Click()
        {
            if (NSSServerRecord.m_Server.FeatureStatus == (int)_NssFeature.LISTEN_MODE)
            {
                StartMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
                return;
            }
            if (NSSServerRecord.m_Server.FeatureStatus == (int)_NssFeature.MIRROR_MODE)
            {
                SuspendMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
                return;
            }
            if (NSSServerRecord.m_Server.FeatureStatus == (int)_NssFeature.MIRROR_SUSPEND)
            {
                ResumeMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
                return;
            }
        }

        /// <summary>
        /// Stops mirroring only while it is running or suspended; in any other state the click has
        /// no effect.
        /// </summary>
        public void imStop_Click()
        {
            if (NSSServerRecord.m_Server.FeatureStatus == (int)_NssFeature.MIRROR_MODE ||
                NSSServerRecord.m_Server.FeatureStatus == (int)_NssFeature.MIRROR_SUSPEND)
            {
                StopMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
            }
        }

        private void StartMirror(NSSServer server, NSSFeature feature)
        {
            // Extra options passed to StartFeature; the keys are strings that the server side
            // reads.
            Dictionary<String, Object> extendParam = new Dictionary<String, Object>();

            BelongingsRecordManaged record = server.GetCurrentLoginRecord();
            int ret = 0;
            // For login records at version 1.0 or later, and only when the receiver is not
            // controlling the back channel, the USB back channel and remote cursor choices from
            // the app settings are sent as well.
            if (record.IsVersionGreaterThan_EqualTo(1, 0))
            {
                if (!server.isRxControlBackChannel)
                {
                    extendParam["EnableUSBBackChannel"] = AppSetting.GetDefaultSetting().m_bUSBBackChannelEnable;
                    extendParam["EnableRemoteCursor"] = AppSetting.GetDefaultSetting().m_bRemoteCursorEnable;
                }
            }
            // Force is set on every start, whatever the record version.
            extendParam["Force"] = true;
            ret = server.StartFeature(feature, extendParam);

            // A nonzero result from StartFeature counts as failure and is only logged.
            if (ret != 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - StartMirror is called - server name = " + ServerName + " StartMirror fail",  new Object[0]);
            }
        }


        private void SuspendMirror(NSSModel.NSSServer server, NSSFeature feature)
        {
            // A nonzero return counts as failure, as it does for resume and stop.
            int ret = server.SuspendFeature(feature);
            if (ret != 0)
            {
               NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - SuspendMirror is called - server name = " + ServerName + " SuspendMirror fail",  new Object[0]);
            }
        }

        private void ResumeMirror(NSSModel.NSSServer server, NSSFeature feature)
        {
            int ret = server.ResumeFeature(feature);
            if (ret != 0)
            {
               NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - ResumeMirror is called - server name = " + ServerName + " ResumeMirror fail",  new Object[0]);
            }
        }

        /// <summary>
        /// Public, unlike the other transitions, so callers outside the row can stop any server and
        /// feature they pass in.
        /// </summary>
        public void StopMirror(NSSModel.NSSServer server, NSSFeature feature)
        {
            int ret = 0;
            ret = server.StopFeature(feature);
            if (ret != 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - StopMirror is called - server name = " + ServerName + " StopMirror fail",  new Object[0]);
            }
        }
    }
}
