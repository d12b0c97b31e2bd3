/*
 * Fetches preview images of one remote joiner through the playback controller and shows them on an
 * ImageCanvas. The calls go constructor, then Init, then StartPreview. Init opens a message and
 * data exchange and blocks until its callback signals m_CMDReturnEvent. StartPreview registers a
 * data receiver and sends the first GetPreview2 request, and later frames are requested by a
 * DispatcherTimer or by Refresh. Incoming data events are copied and posted to the UI dispatcher,
 * where a state machine reads an 8-byte length header and then body chunks, renders the finished
 * image and returns to the Start state that allows the next request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows;
using NSSModel;

namespace DraveRia
{
    class JoinerPreviewer
    {
        /// <summary>
        /// Bytes gathered so far for the current chunk, and that chunk's expected size; a chunk is
        /// processed only when the two are equal.
        /// </summary>
        private long m_BufferOffset = 0;
        private long m_BufferLength = 0;
        /// <summary>
        /// Body bytes consumed so far, and the total body size read from the header.
        /// </summary>
        private long m_DataOffset = 0;
        private long m_DataLen = 0;

        /// <summary>
        /// Largest body chunk taken at once; longer images are gathered over several chunks.
        /// </summary>
        private int kFileReceiveOperationBufferSize = 32768;

        private IxroVo.PMPBCManaged m_PlaybackController = null;
        private IxroVo.PMPlayerManaged m_Player = null;
        private IxroVo.DataServiceManaged m_DataService = null;
        public String m_JoinerID;

        /// <summary>
        /// OnOpenMsgDataExchangeReturn sets this and Init waits on it, which turns the asynchronous
        /// open into a blocking call.
        /// </summary>
        private System.Threading.AutoResetEvent m_CMDReturnEvent = new System.Threading.AutoResetEvent(false);

        private UInt32 m_MsgExchangeID;

        private UInt32 m_DataExchangeID;

        private UInt32 m_DataTicket;

        /// <summary>
        /// The callbacks fill these in; they are copied into m_MsgExchangeID and m_DataExchangeID
        /// only after a non-negative result.
        /// </summary>
        private Int32 m_WorkingResult;

        private UInt32 m_WorkingMsgExchangeID;

        private UInt32 m_WorkingDataExchangeID;

        private ImageCanvas m_Canvas;

        private Boolean m_bRunning = false;

        private DispatcherTimer m_Timer = null;
        /// <summary>
        /// Timer interval in whole seconds; zero or less means that no timer is created.
        /// </summary>
        private int time = 1;

        /// <summary>
        /// 0 refreshes only by timer, 1 only through Refresh, and 2 by both, as tested in
        /// StartPreview, Refresh and the setting handler.
        /// </summary>
        private Int32 m_RefreshScheme;
        private FileReceivetate m_ReceiveState;
        private MemoryStream m_ReadStream;
        private MemoryStream m_ChunkStream = new MemoryStream();
        private AppSetting m_Setting;

        public JoinerPreviewer(String JoinerID,
                               IxroVo.PMPlayerManaged Player,
                               IxroVo.PMPBCManaged PlaybackController)
        {
            m_Player = Player;
            m_PlaybackController = PlaybackController;
            m_JoinerID = JoinerID;
        }

        public Boolean Init()
        {
            Boolean ret = true;
            Dictionary<string, object> InData = new Dictionary<string, object>();

            InData["ExchangeType"] = (Int32)0;

            InData["JoinerCount"] = (Int32)1;

            InData["JoinerID_0"] = m_JoinerID;

            m_WorkingResult = 0;

            m_WorkingMsgExchangeID = 0;

            m_WorkingDataExchangeID = 0;

            m_PlaybackController.Command("PM_PBC_CMD_OpenMsgDataExchange", InData, new IxroVo.PBCReturnHandler(this.OnOpenMsgDataExchangeReturn));

            // Waits with no timeout, so Init does not return until OnOpenMsgDataExchangeReturn
            // calls Set.
            NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            if (m_WorkingResult < 0)
            {
                ret = false;
            }
            else
            {
                m_MsgExchangeID = m_WorkingMsgExchangeID;
                m_DataExchangeID = m_WorkingDataExchangeID;
                object service = null;
                // Init returns false here when the controller does not provide the data service.
                ret = m_PlaybackController.GetServiceProvider("PMCom_DataService", ref service);
                if (ret == true)
                {
                    m_DataService = (IxroVo.DataServiceManaged)service;
                    m_DataTicket = 0;
                    this.m_Setting = AppSetting.GetDefaultSetting();
                    // This subscription lets the timer interval follow later changes to the
                    // preview time setting.
                    this.m_Setting.PreviewTimeChanged += new AppSetting.PreviewTimeChangedEventHandler(m_Setting_PreviewTimeChanged);
                    time = m_Setting.PreviewTime;
                }
            }
            return ret;
        }
        private void m_Setting_PreviewTimeChanged(object Sender, int oldValue, int newValue)
        {
            time = m_Setting.PreviewTime;
            // A timer is rebuilt only if one already exists. A preview started with time 0 gets no
            // timer even if the setting later becomes positive, and a new value of 0 stops the
            // running timer.
            if (m_RefreshScheme == 0 || m_RefreshScheme == 2)
            {
                if (m_Timer != null)
                {
                    m_Timer.Stop();
                    m_Timer = null;
                    if (time > 0)
                    {
                        m_Timer = new DispatcherTimer();
                        m_Timer.Tick += new EventHandler(OnTimedEvent);
                        m_Timer.Interval = new TimeSpan(0, 0, time);
                        m_Timer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Affects only timers created afterwards, whereas the setting handler restarts a running
        /// one.
        /// </summary>
        public void setPreviewTime(int secords)
        {
            time = secords;
        }

        public Boolean StartPreview(ImageCanvas Canvas, int RefreshScheme)
        {
            if (m_bRunning == true)
            {
                // With the same canvas the preview is already running and nothing is requested
                // again; with another canvas the old preview is stopped first.
                if (m_Canvas == Canvas)
                {
                    return true;
                }
                StopPreview();
            }

            m_DataTicket = m_DataService.RegisterDataReceiver((uint)0, new IxroVo.DataHandler(this.OnDataEvent2));
            // A ticket of 0 means the registration failed, and nothing else is changed in that
            // case.
            if (m_DataTicket <= 0)
            {
                return false;
            }

            m_Canvas = Canvas;

            m_RefreshScheme = RefreshScheme;

            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Width"] = m_Canvas.Width;
            InData["Height"] = m_Canvas.Height;
            InData["Quality"] = (Int32)5; // 1(low)~5(high)
            InData["RxTicket"] = (UInt32)m_DataTicket;
            InData["ExchangeID"] = (UInt32)m_DataExchangeID;

            Boolean bRet = m_PlaybackController.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", (Dictionary<string, object>)InData, new IxroVo.PBCReturnHandler(this.OnGetPreviewReturn), m_MsgExchangeID);
            if (bRet == true)
            {
                // Start means no transfer is in progress; the first data event moves the state
                // machine on from here.
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
            }

            if (m_RefreshScheme == 0 || m_RefreshScheme == 2)
            {
                if (time > 0)
                {
                    m_Timer = new DispatcherTimer();
                    m_Timer.Tick += new EventHandler(OnTimedEvent);
                    m_Timer.Interval = new TimeSpan(0, 0, time);
                    m_Timer.Start();
                }
            }

            // This is set whether or not the request was sent; the outcome is reported only
            // through the return value.
            m_bRunning = true;

            return bRet;
        }

        public void StopPreview()
        {
            if (m_bRunning == false)
            {
                return;
            }

            if (m_DataTicket > 0)
            {
                m_DataService.UnregisterDataReceiver(m_DataTicket);
                m_DataTicket = 0;
            }

            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer = null;
            }

            m_bRunning = false;

            MemoryStream stream = null;
            // A null stream makes the canvas load its alternate placeholder image.
            m_Canvas.Render(ref stream);
        }

        public Boolean Refresh()
        {
            if (m_bRunning == false)
            {
                return false;
            }

            // While a transfer is under way, this reports success without sending another request.
            if (m_ReceiveState != FileReceivetate.kFileReceiveOperationStateStart)
            {
                return true;
            }

            // Scheme 0 is driven only by the timer and rejects manual refreshes.
            if (m_RefreshScheme == 0)
            {
                return false;
            }

            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Width"] = m_Canvas.Width;
            InData["Height"] = m_Canvas.Height;
            InData["Quality"] = (Int32)5;
            InData["RxTicket"] = (UInt32)m_DataTicket;
            InData["ExchangeID"] = (UInt32)m_DataExchangeID;

            Boolean bRet = m_PlaybackController.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", (Dictionary<string, object>)InData, new IxroVo.PBCReturnHandler(this.OnGetPreviewReturn), m_MsgExchangeID);

            return bRet;
        }

        private void OnOpenMsgDataExchangeReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // The result is stored before Set, so Init reads it after waking.
            m_WorkingResult = (Int32)InData["ErrorCode"];
            if (m_WorkingResult >= 0)
            {
                object x = (UInt32)InData["MsgExchangeID"];
                object x2 = (UInt32)InData["DataExchangeID"];
                if (x != null)
                {
                    m_WorkingMsgExchangeID = (UInt32)x;
                    if (x2 != null)
                    {
                        m_WorkingDataExchangeID = (UInt32)x2;
                    }
                }
            }
            // Signalled on failure as well as on success, so Init wakes either way.
            m_CMDReturnEvent.Set();
        }

        private void OnDataEvent2(Dictionary<string, object> InData)
        {
            if (m_bRunning == false)
            {
                return;
            }

            UInt32 dataTicket = (UInt32)InData["Ticket"];
            UInt32 theEvent = (UInt32)InData["Event"];
            UInt32 bytesRead = (UInt32)InData["DataLen"];
            byte[] byteArray = null;
            // The native buffer is copied now, on the calling thread, so the queued work below
            // holds only managed data.
            if (bytesRead > 0)
            {
                byteArray = new byte[bytesRead];
                IntPtr x = (IntPtr)InData["Data"];
                Marshal.Copy(x, byteArray, 0, (Int32)bytesRead);
            }

            // Parsing and rendering run on the UI thread through the application dispatcher, at
            // Render priority.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, (Action)(() =>
            {
                // Drops events for a receiver that StopPreview unregistered or that a later
                // StartPreview replaced.
                if (dataTicket != m_DataTicket)
                {
                    return;
                }

                switch ((IxroVo.ePM_DataEvent)theEvent)
                {
                    case IxroVo.ePM_DataEvent.PM_DTS_EVT_RECVDATA:
                        {
                            if (m_ReceiveState == FileReceivetate.kFileReceiveOperationStateStart)
                            {
                                // A new image is starting: the counters and buffers are cleared
                                // and exactly 8 header bytes are expected.
                                m_BufferOffset = 0;
                                m_BufferLength = 0;
                                m_DataOffset = 0;
                                m_ReadStream = new MemoryStream();
                                m_ChunkStream.SetLength(0);
                                m_BufferLength = 8;
                                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateHeader;
                            }

                            if (bytesRead < 0)
                            {
                                break;
                            }
                            if (bytesRead == 0)
                            {
                                break;
                            }

                            m_ChunkStream.Write(byteArray, 0, (Int32)bytesRead);
                            m_BufferOffset += bytesRead;
                            // Example: a header that arrives as 3 bytes and then 5 bytes leaves
                            // m_BufferOffset at 3 and then 8, which matches m_BufferLength 8, so
                            // the joined block is passed on.
                            if (m_BufferOffset == m_BufferLength)
                            {
                                m_BufferOffset = 0;
                                byte[] block = m_ChunkStream.ToArray();
                                m_ChunkStream.SetLength(0);

                                if (m_ReceiveState == FileReceivetate.kFileReceiveOperationStateHeader)
                                {
                                    ProcessHeaderBuffer(block);
                                    SetupNextReceiveBuffer();
                                    break;
                                }
                                if (m_ReceiveState == FileReceivetate.kFileReceiveOperationStateBody)
                                {
                                    ProcessBodyBuffer(block);
                                    SetupNextReceiveBuffer();
                                    break;
                                }
                                if (m_ReceiveState == FileReceivetate.kFileReceiveOperationStateTrailer)
                                {
                                    ProcessTrailerBuffer(block);
                                    break;
                                }
                            }
                        }
                        break;
                }
            }));
        }

        private void ProcessHeaderBuffer(byte[] byteBuffer)
        {
            // The length is sent big-endian; BitConverter reads it in host order and
            // NetworkToHostOrder swaps it back. Example: the bytes 00 00 00 00 00 01 00 00 give
            // 65536.
            UInt64 u64 = BitConverter.ToUInt64(byteBuffer, 0);
            m_DataLen = System.Net.IPAddress.NetworkToHostOrder((Int64)u64);
            m_DataOffset = 0;
        }

        private void ProcessBodyBuffer(byte[] byteBuffer)
        {
            m_ReadStream.Write(byteBuffer, 0, byteBuffer.Count());

            // Advancing by m_BufferLength works because a block is processed only when exactly
            // that many bytes have arrived.
            m_DataOffset += m_BufferLength;
        }

        private void ProcessTrailerBuffer(byte[] byteBuffer)
        {
        }

        /// <summary>
        /// Example: an m_DataLen of 70000 asks for 32768, 32768 and then 4464 bytes before
        /// rendering; a length of 0 renders an empty stream straight after the header.
        /// </summary>
        private void SetupNextReceiveBuffer()
        {
            if (m_DataOffset < m_DataLen)
            {
                m_BufferLength = m_DataLen - m_DataOffset;
                if (m_BufferLength > kFileReceiveOperationBufferSize)
                {
                    m_BufferLength = kFileReceiveOperationBufferSize;
                }

                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateBody;
            }
            else
            {
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateTrailer;
                if (m_bRunning == false)
                {
                    return;
                }


                // Display
                m_ReadStream.Position = 0;
                // The stream was rewound just above because writing left it at its end; the canvas
                // decodes it fully during this call.
                m_Canvas.Render(ref m_ReadStream);

                m_BufferOffset = 0;
                m_BufferLength = 0;
                m_DataOffset = 0;
                // Going back to Start lets the timer or Refresh ask for the next image.
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
            }
        }

        private void OnGetPreviewReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // A failed request is only logged; m_ReceiveState is left unchanged.
            m_WorkingResult = (Int32)InData["ErrorCode"];
            if (m_WorkingResult < 0)
            {
                System.Console.WriteLine("GetPreview return failed!!!");
            }
        }

        private void OnTimedEvent(Object sender, EventArgs e)
        {
            // Ticks that land during a transfer are skipped, so a slow image delays the next
            // request instead of overlapping it.
            if (m_ReceiveState != FileReceivetate.kFileReceiveOperationStateStart)
            {
                return;
            }

            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Width"] = m_Canvas.Width;
            InData["Height"] = m_Canvas.Height;
            InData["Quality"] = (Int32)5;
            InData["RxTicket"] = (UInt32)m_DataTicket;
            InData["ExchangeID"] = (UInt32)m_DataExchangeID;

            Boolean bRet = m_PlaybackController.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", (Dictionary<string, object>)InData, new IxroVo.PBCReturnHandler(this.OnGetPreviewReturn), m_MsgExchangeID);
            if (bRet == true)
            {
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
            }
        }
    }
}
