/*
 * Runs repeatable mirror self-tests from a window: a start/stop loop on whichever panel is
 * showing, a start/stop loop that walks the admin panel's attendee list, and a preview loop that
 * only moves the attendee selection. Button clicks on the UI thread check the loop count and
 * interval and post a message to a worker thread created in Window_Loaded. MessageHandler on that
 * thread starts the chosen test, and a timer set with SetTimer then calls a check-state method on
 * each tick. Each tick reads m_FeatureState, which MirrorStatusChanged copies from
 * FeatureStatusChanged events, and any panel or control work goes back to the UI thread through a
 * synchronous Dispatcher.Invoke. A test ends when its loop count is reached or a click sets
 * m_bUserStop, and a small converter mapping a data type to a font weight sits alongside.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.IO;
using System.Threading;
using TalviVel;
using System.IO.Ports;
using NSSModel;
using ThreadMessaging;
using ThreadMessaging.Messages;
namespace DraveRia
{
	/// <summary>
	/// SelfTestWindow.xaml 的互動邏輯  自用測試視窗
	/// </summary>
	public partial class SelfTestWindow : Window
	{
		#region Varibale Defintine

		public static RoutedCommand scClosedCommand = new RoutedCommand();

	    public NSSServer m_Server;
        AppSetting m_Setting;
        /// <summary>
        /// Index into the admin panel's attendee list of the entry the list tests currently select;
        /// -1 until a list test starts.
        /// </summary>
        int m_indexSelectedAttendee = -1;
        /// <summary>
        /// In the plain play/stop test this counts starts issued so far; in the two attendee-list
        /// tests it counts passes over the list and grows only when the selection wraps back to the
        /// first entry.
        /// </summary>
        int m_PlayStopLoopCurrentCount;
        /// <summary>
        /// Last newValue received by MirrorStatusChanged, compared with NSSFeatureState values by
        /// the check-state ticks; starts as stopped.
        /// </summary>
        int m_FeatureState;
        /// <summary>
        /// Set true while a start or stop is sent through the dispatcher; the play/stop tick
        /// handlers act only when it is false.
        /// </summary>
        bool m_bCMDProgressing;
        private IThread m_SelfTestThread;
        /// <summary>
        /// Which test is running; kSTNone means idle, and each button treats a match with its own
        /// mode as a request to stop.
        /// </summary>
        SelfTestMode m_CurrentTest;
        SelfTestState m_State;
        /// <summary>
        /// Stop request from a button; tests read it only in their finish check, so a running
        /// play/stop test ends after the mirror is next seen stopped.
        /// </summary>
        bool m_bUserStop;        
        private int m_PlayStopLoopCount;
        private int m_PlayStopInterval;
        private int m_CurrentPanelType = 0; //1:BasicPanel 2:ControlPanel
        /// <summary>
        /// Ticks counted toward m_PlayStopInterval; the plain test resets it to 1 on each start,
        /// the list tests to 0 after each wait.
        /// </summary>
        private int m_IntervalCounter;

        /// <summary>
        /// Joiner whose FeatureStatusChanged event currently feeds MirrorStatusChanged in the
        /// attendee-list play/stop test; null while the server's event feeds it.
        /// </summary>
        private NSSJoiner m_Presenter;
        /// <summary>
        /// Kept in a field so the same delegate can be removed from the server or a joiner and
        /// added back.
        /// </summary>
        private FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;
        private PanelForm m_BasicPanel;
        private NewAdminControlPanel m_AdminPanel;


		#endregion
		/// <summary>
		/// Subscribes to the server's feature status before any test runs, so m_FeatureState is
		/// current from the start; the worker thread is created later, in Window_Loaded.
		/// </summary>
		public SelfTestWindow()
		{
			InitializeComponent();
			
			object res = FindResource("GlobalFontStyle");
			if (res != null) Style = (Style)res;
			
			m_Setting = AppSetting.GetDefaultSetting();
			
			m_Server=NSSServer.GetDefaultNSSServer();
			Closing += new CancelEventHandler(OnWindowClosing);
            m_FeatureStatusChangedHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
            m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
            
			m_PlayStopLoopCurrentCount = 0;
			m_CurrentTest = SelfTestMode.kSTNone;
			m_FeatureState = (int)NSSFeatureState.kfsStopped;
			m_SelfTestThread = null;
			m_State = SelfTestState.KSTSStandby;
			m_bUserStop = false;			
		}

		

		/// <summary>
		/// Creates the worker that receives test messages through MessageHandler; the buttons call
		/// m_SelfTestThread.SendMessage, so they rely on this having run first.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			IThreadManager threadManager = ThreadManager.GetThreadManager();
			m_SelfTestThread = threadManager.CreateThread("Self Test Thread", MessageHandler);
			threadManager.StartAllThreads();
            
		}

		/// <summary>
		/// Stops and clears every thread held by the shared thread manager, not only the self-test
		/// thread, then detaches the status handler from the server.
		/// </summary>
		private void OnWindowClosing(object sender, CancelEventArgs e)
		{			
			IThreadManager threadManager = ThreadManager.GetThreadManager();
            
            threadManager.StopAllThreads();
			threadManager.ClearAllThreads();	
            	
            m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
		}
        /// <param name="Panel"></param>
        /// <param name="AdminPanel"></param>       
        public void SetPanel(PanelForm Panel, NewAdminControlPanel AdminPanel)
        {
            // The tests and the list buttons read both panels, so this must be called before a
            // test is started.
            m_BasicPanel = Panel;
            m_AdminPanel = AdminPanel;
        }


		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// A second click while the plain test runs only requests a stop; the tick handler
			// finishes the current cycle and puts the caption back to OK.
			if( m_CurrentTest == SelfTestMode.kSTPlayStop)
			{
				m_bUserStop = true;
				btnOK.Content = "Stopping";
				return;
			}

			m_bUserStop = false;
			// An empty or non-numeric box does nothing.
			int nLoopCount;
			if( !int.TryParse(imPlayStopLoopCount.Text, out nLoopCount) )
				return;

			// Zero or negative loop counts start nothing.
			if (nLoopCount <= 0)
				return;

			// An empty, non-numeric, zero or negative interval becomes 0, which means no extra wait.
			int nInterval;
			if (!int.TryParse(imPlayStopInterval.Text, out nInterval) || nInterval < 0)
				nInterval = 0;
			
			// The test runs on the self-test thread, so the UI thread is not held while the test
			// waits on mirror state.
			MSG_PlayStopTest StopTestMessage = new MSG_PlayStopTest(nLoopCount, nInterval);
			m_SelfTestThread.SendMessage(StopTestMessage);

		}
		
		private void imAttendedListPlayStopBtn_Click(object sender, RoutedEventArgs e)
		{
			// A second click while this test runs only requests a stop, as with the plain test.
			if( m_CurrentTest == SelfTestMode.kSTAttendedListPlayStop )
			{
				m_bUserStop = true;
				imAttendedListPlayStopBtn.Content = "Stopping";
				return;
			}
			// List tests drive the admin panel's attendee list, so they start only while that
			// panel is shown.
			if (m_AdminPanel.IsVisible == false)
				return;
			
			m_bUserStop = false;
			if( imAttendedListPlayStopLoopCount.Text == "" )
				return;
			int nLoopCount = System.Convert.ToInt32(imAttendedListPlayStopLoopCount.Text);

			if (nLoopCount <= 0)
				return;

			int nInterval = 0;
			// For example "0" or "-2" leaves the interval at 0, while "5" gives 5.
			if (imAttendedListPlayStopInterval.Text != "" && System.Convert.ToInt32(imAttendedListPlayStopInterval.Text) > 0)
				nInterval = System.Convert.ToInt32(imAttendedListPlayStopInterval.Text);
			
			MSG_AttendedListPlayStopTest StopTestMessage = new MSG_AttendedListPlayStopTest(nLoopCount, nInterval);
			m_SelfTestThread.SendMessage(StopTestMessage);
			
		}

		private void imAttendeeListPreviewBtn_Click(object sender, RoutedEventArgs e)
		{			
			if( m_CurrentTest == SelfTestMode.kSTAttendedListPreview )
			{
				m_bUserStop = true;
				imAttendeeListPreviewBtn.Content = "Stopping";
				return;
			}
			// The preview also walks the admin panel's list, so it needs that panel shown.
			if (m_AdminPanel.IsVisible == false)
				return;
			
			m_bUserStop = false;
			if( imAttendeeListPreviewLoopCount.Text == "" )
				return;
			int nLoopCount = System.Convert.ToInt32(imAttendeeListPreviewLoopCount.Text);

			if (nLoopCount <= 0)
				return;

			int nInterval = 0;
			if (imAttendeeListPreviewInterval.Text != "" && System.Convert.ToInt32(imAttendeeListPreviewInterval.Text) > 0)
				nInterval = System.Convert.ToInt32(imAttendeeListPreviewInterval.Text);
			
			MSG_AttendedListPreviewTest StopTestMessage = new MSG_AttendedListPreviewTest(nLoopCount, nInterval);
			m_SelfTestThread.SendMessage(StopTestMessage);
			
		}

		/// <summary>
		/// Does nothing while any test is running. Stores the loop settings, starts the mirror on
		/// the visible panel (the basic panel is checked first) and registers
		/// execPlayStopTestCheckState for ticks of 1000; this first start counts as loop 1.
		/// </summary>
		private void execPlayStopTest(int loopCount, int interval)
		{
			if( m_CurrentTest != SelfTestMode.kSTNone )
				return;
			
			m_PlayStopLoopCount = loopCount;
			m_PlayStopLoopCurrentCount = 0;
			m_PlayStopInterval = interval;
			m_CurrentTest = SelfTestMode.kSTPlayStop;
			
			m_bCMDProgressing = true;
			
			Application.Current.Dispatcher.Invoke(new Action(
				() =>
				{
				    // The panel is chosen once per test; every later start and stop in this test
				    // uses the stored type.
				    if (m_BasicPanel.IsVisible == true)
                    {
                        m_CurrentPanelType = 1;
                    }
                    else if (m_AdminPanel.IsVisible == true)
                    {
                        m_CurrentPanelType = 2;
                    }
					
					int result = 0;
					m_IntervalCounter = 1;
                    if (m_CurrentPanelType == 1)
                    {
                        result = m_BasicPanel.StartMirrorWithResult();
                    }
                    else if (m_CurrentPanelType == 2)
                    {
                        result = m_AdminPanel.StartMirrorWithResult();
                    }
                    
					// A failed start is only logged; the loop still counts it, and the tick
					// handler waits until m_FeatureState reports playing or stopped.
					if (result < 0)
                    {
						PMSystem.OutputDebugMessage("Start mirror failed");

					}
					
					string message = "Running Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount + 1);
					imPlayStopMessage.Content = message;
					btnOK.Content = "Stop";
				}
			));
			
			m_bCMDProgressing = false;
			m_PlayStopLoopCurrentCount ++;
			m_State = SelfTestState.KSTSPlayCMDProgressing;
						
			m_SelfTestThread.SetTimer(true, 1000, execPlayStopTestCheckState);
		}

		/// <summary>
		/// Alternates stop and start from m_FeatureState. While playing, it waits until
		/// m_IntervalCounter reaches m_PlayStopInterval and then stops the mirror; while stopped,
		/// it either ends the test or starts the next loop. Any other state leaves everything as it
		/// is until a later tick.
		/// </summary>
		private void execPlayStopTestCheckState(MSG_TickEvent tickEvent)
		{
			PMSystem.OutputDebugMessage("PlayStopTestCheckState - m_FeatureState : {0}, cmd progrssing : {1}", m_FeatureState, m_bCMDProgressing?"YES":"NO");
			if( m_FeatureState == (int)NSSFeatureState.kfsPlaying && m_bCMDProgressing == false )
			{
				// With interval 3, the counter starts at 1, the first two playing ticks raise it
				// to 2 and 3, and the third playing tick sends the stop; an interval of 0 or 1
				// stops on the first playing tick.
				if( m_IntervalCounter < m_PlayStopInterval)
				{
					m_IntervalCounter ++;
					return;
				}

				PMSystem.OutputDebugMessage("Stop feature!!!");
				m_bCMDProgressing = true;
				
				Application.Current.Dispatcher.Invoke(new Action(
					() =>
					{
                        if (m_CurrentPanelType == 1)
                        {
                            m_BasicPanel.StopMirrorWithResult();
                        }
                        else if (m_CurrentPanelType == 2)
                        {
                            m_AdminPanel.StopMirrorWithResult();
                        }				
					}
				));

				m_bCMDProgressing = false;
				m_State = SelfTestState.KSTSStopCMDProgressing;
				return;
			}

			if( m_FeatureState == (int)NSSFeatureState.kfsStopped && m_bCMDProgressing == false )
			{
				// With a loop count of 2, the first start sets the count to 1, the next stopped
				// tick starts loop 2 and sets it to 2, and the stopped tick after that ends the
				// test with "Stopped Count:2".
				if( m_PlayStopLoopCurrentCount >= m_PlayStopLoopCount || m_bUserStop == true ) //stop the test for this time.
				{
					PMSystem.OutputDebugMessage("Stop test!!!");
					
					// Turns the timer off so no further ticks reach this handler.
					m_SelfTestThread.SetTimer(false, -1, null);
					
					Application.Current.Dispatcher.Invoke(new Action(
						() =>
						{
							btnOK.Content = "OK";
							
							string message = "Stopped Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount);
							imPlayStopMessage.Content = message;
						}
					));
					
					// Clearing the mode lets a button start a new test.
					m_CurrentTest = SelfTestMode.kSTNone;
					m_State = SelfTestState.KSTSStandby;
					return;
				}
				
				//Play next!!!
				PMSystem.OutputDebugMessage("Play next!!!");
				
				m_bCMDProgressing = true;
				
				Application.Current.Dispatcher.Invoke(new Action(
					() =>
					{
						int result = 0;
						m_IntervalCounter = 1;
                        if (m_CurrentPanelType == 1)
                        {
                            result = m_BasicPanel.StartMirrorWithResult();
                        }
                        else if (m_CurrentPanelType == 2)
                        {
                            result = m_AdminPanel.StartMirrorWithResult();
                        }
						if (result < 0)
                        {
							PMSystem.OutputDebugMessage("Start mirror failed");
						}
						
						string message = "Running Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount + 1);
						imPlayStopMessage.Content = message;
						btnOK.Content = "Stop";
					}
				));
				
				m_bCMDProgressing = false;
				m_PlayStopLoopCurrentCount ++;
				m_State = SelfTestState.KSTSPlayCMDProgressing;
				
				return;
			}


		}

		/// <summary>
		/// Starts the list play/stop test on the admin panel at attendee 0. If that entry is not
		/// the admin, the status handler moves from the server to that joiner so m_FeatureState
		/// follows the joiner's mirror. execAttendeeListPlayStopTestCheckState then stops, waits
		/// and advances through the list.
		/// </summary>
		private void execAttendedListPlayStopTest(int loopCount, int interval)
		{
            if( m_CurrentTest == SelfTestMode.kSTAttendedListPlayStop )
				return;
			
			m_PlayStopLoopCount = loopCount;
			m_PlayStopLoopCurrentCount = 0;
			m_PlayStopInterval = interval;
			m_CurrentTest = SelfTestMode.kSTAttendedListPlayStop;
			
			m_indexSelectedAttendee = 0; // always select first participants
			m_IntervalCounter = 0;
			
			m_bCMDProgressing = true;
			
			Application.Current.Dispatcher.Invoke(new Action(
				() =>
				{
					m_CurrentPanelType = 2;
					
					int result = 0;
					ListBox _listAttendee = m_AdminPanel.GetAttendeeList();
					bool bAdminInAttendeeList = m_AdminPanel.IsAdminInAttendeeList(m_indexSelectedAttendee);
					m_Presenter = null;
					string _strJoinerIDName = m_AdminPanel.GetJoinerNameInAttendeeList(m_indexSelectedAttendee);
					// Removing before adding leaves exactly one server subscription, whether or
					// not the handler was already attached.
					if(true == bAdminInAttendeeList)
					{
						m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
						m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					}
					else
					{						
						// Looks up the joiner by the name taken from the list; from here the
						// server's events no longer update m_FeatureState.
						m_Presenter = (NSSJoiner)m_Server.Joiners[_strJoinerIDName];
						m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
						m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					}
					_listAttendee.SelectedIndex = m_indexSelectedAttendee;

					result = m_AdminPanel.StartMirrorWithResult();
					if (result < 0)
                    {
						PMSystem.OutputDebugMessage("Start mirror failed");
						// On a failed start the handler goes back to the server, so later state
						// comes from there.
						if (null != m_Presenter)
						{
							m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
							// add back   
							m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
							m_Presenter = null;
						}
					}
					
					string message = "Running Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount + 1) + ", JoinerName:" + _strJoinerIDName;
					imAttendedListPlayStopMessage.Content = message;
					imAttendedListPlayStopBtn.Content = "Stop";
				}
			));
			
			m_bCMDProgressing = false;
			m_PlayStopLoopCurrentCount ++;
			m_State = SelfTestState.KSTSPlayCMDProgressing;
						
			m_SelfTestThread.SetTimer(true, 1000, execAttendeeListPlayStopTestCheckState);

        }
        
		/// <summary>
		/// Unlike the plain test, the stop is sent on the first playing tick, and the interval is
		/// spent while stopped, before the next attendee starts.
		/// </summary>
		private void execAttendeeListPlayStopTestCheckState(MSG_TickEvent tickEvent)
		{
			PMSystem.OutputDebugMessage("execAttendeeListPlayStopTestCheckState - m_FeatureState : {0}, cmd progrssing : {1}", m_FeatureState, m_bCMDProgressing?"YES":"NO");
			if( m_FeatureState == (int)NSSFeatureState.kfsPlaying && m_bCMDProgressing == false )
			{
				PMSystem.OutputDebugMessage("Stop feature!!!");
				m_bCMDProgressing = true;
				Application.Current.Dispatcher.Invoke(new Action(
					() =>
					{
						m_AdminPanel.StopMirrorWithResult();					
					}
				));
				m_bCMDProgressing = false;
				m_State = SelfTestState.KSTSStopCMDProgressing;
				return;
			}

			if( m_FeatureState == (int)NSSFeatureState.kfsStopped && m_bCMDProgressing == false )
			{
				// Once stopped, a joiner subscription is handed back to the server, so each cycle
				// begins with the server feeding MirrorStatusChanged.
				if(null != m_Presenter)
				{
					m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
					m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
					m_Presenter = null;
				}
				if( m_PlayStopLoopCurrentCount >= m_PlayStopLoopCount || m_bUserStop == true ) //stop the test for this time.
				{
					PMSystem.OutputDebugMessage("Stop test!!!");
					
					m_SelfTestThread.SetTimer(false, -1, null);
					
					Application.Current.Dispatcher.Invoke(new Action(
						() =>
						{
							imAttendedListPlayStopBtn.Content = "OK";
							
							string message = "Stopped Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount);
							imAttendedListPlayStopMessage.Content = message;
						}
					));
					
					m_CurrentTest = SelfTestMode.kSTNone;
					m_State = SelfTestState.KSTSStandby;
					return;
				}
				
				//Play next!!!
				PMSystem.OutputDebugMessage("Play next!!!");
				
				// With interval 2, stopped ticks raise the counter from 0 to 1 and then 2, and the
				// third stopped tick starts the next attendee; interval 0 starts it on the first
				// stopped tick.
				if( m_IntervalCounter < m_PlayStopInterval)
				{
					m_IntervalCounter ++;
					return;
				}
				m_IntervalCounter = 0;
				m_bCMDProgressing = true;
				
				Application.Current.Dispatcher.Invoke(new Action(
					() =>
					{
						int _indexSelectedAttendee = this.m_indexSelectedAttendee ;
						int _loopCount = this.m_PlayStopLoopCurrentCount ;
						
						// The selection moves one entry per cycle and wraps to 0 past the last,
						// and only a wrap raises the pass count. With 3 attendees and a loop count
						// of 2, attendees 0, 1, 2 and then 0 again are mirrored before the finish
						// check sees a count of 2.
						_indexSelectedAttendee ++;
						ListBox _listAttendee = m_AdminPanel.GetAttendeeList();
						if (_listAttendee.Items.Count <= _indexSelectedAttendee)
						{
							_indexSelectedAttendee = 0; // select First
							_loopCount++;
						}
						
						bool bAdminInAttendeeList = m_AdminPanel.IsAdminInAttendeeList(_indexSelectedAttendee);
                        m_Presenter = null;
						string _strJoinerIDName = m_AdminPanel.GetJoinerNameInAttendeeList( _indexSelectedAttendee);

						if(true == bAdminInAttendeeList)
						{
							m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
							m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
						}
						else
						{							
							m_Presenter = (NSSJoiner)m_Server.Joiners[_strJoinerIDName];
							m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
							m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;
						}
						
						_listAttendee.SelectedIndex = _indexSelectedAttendee;
						int result = m_AdminPanel.StartMirrorWithResult();
						if (result < 0)
                        {
							PMSystem.OutputDebugMessage("Start mirror failed");
							if (null != m_Presenter)
							{
								m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
								m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
								m_Presenter = null;
							}
							
						}
						
						string message = "Running Count:" + System.Convert.ToString(_loopCount) + ", JoinerName:" + _strJoinerIDName;
						imAttendedListPlayStopMessage.Content = message;
						imAttendedListPlayStopBtn.Content = "Stop";
						
						// The locals are written back only at the end of the dispatched block, so
						// both fields change together.
						this.m_indexSelectedAttendee = _indexSelectedAttendee;
						this.m_PlayStopLoopCurrentCount = _loopCount;
					}
				));
				
				m_bCMDProgressing = false;
				m_State = SelfTestState.KSTSPlayCMDProgressing;
				
				return;
			}
		}

		/// <summary>
		/// Starts no mirror; it only moves the admin panel's attendee selection, on ticks of 100,
		/// and never looks at m_FeatureState.
		/// </summary>
		private void execAttendedListPreviewTest(int loopCount, int interval)
		{
			if( m_CurrentTest == SelfTestMode.kSTAttendedListPreview )
				return;
			
			m_PlayStopLoopCount = loopCount;
			m_PlayStopLoopCurrentCount = 0;
			m_PlayStopInterval = interval;
			m_CurrentTest = SelfTestMode.kSTAttendedListPreview;
			
			m_indexSelectedAttendee = 0; // always select first participants
			
			m_IntervalCounter = 0;
			m_bCMDProgressing = true;
			
			Application.Current.Dispatcher.Invoke(new Action(
				() =>
				{
					m_CurrentPanelType = 2;
					ListBox _listAttendee = m_AdminPanel.GetAttendeeList();

					string _strJoinerIDName = m_AdminPanel.GetJoinerNameInAttendeeList(m_indexSelectedAttendee);
					_listAttendee.SelectedIndex = m_indexSelectedAttendee;

					string message = "Running Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount + 1) + ", JoinerName:" + _strJoinerIDName;
					imAttendeeListPreviewMessage.Content = message;
					imAttendeeListPreviewBtn.Content = "Stop";
				}
			));
			
			m_bCMDProgressing = false;
			m_PlayStopLoopCurrentCount ++;
			m_State = SelfTestState.KSTSPlayCMDProgressing;
						
			m_SelfTestThread.SetTimer(true, 100, execAttendeeListPreviewTestCheckState);
		}

		/// <summary>
		/// Each tick first checks for the end, then waits m_PlayStopInterval ticks, then selects
		/// the next attendee. With a loop count of 1, the first tick ends the test, because the
		/// start already set the count to 1.
		/// </summary>
		private void execAttendeeListPreviewTestCheckState(MSG_TickEvent tickEvent)
		{
			PMSystem.OutputDebugMessage("execAttendeeListPreviewTestCheckState - m_FeatureState : {0}, cmd progrssing : {1}", m_FeatureState, m_bCMDProgressing?"YES":"NO");

			if( m_PlayStopLoopCurrentCount >= m_PlayStopLoopCount || m_bUserStop == true ) //stop the test for this time.
			{
				PMSystem.OutputDebugMessage("Stop test!!!");
				
				m_SelfTestThread.SetTimer(false, -1, null);
				
				Application.Current.Dispatcher.Invoke(new Action(
					() =>
					{
						imAttendeeListPreviewBtn.Content = "OK";
						
						string message = "Stopped Count:" + System.Convert.ToString(m_PlayStopLoopCurrentCount);
						imAttendeeListPreviewMessage.Content = message;
					}
				));
				
				m_CurrentTest = SelfTestMode.kSTNone;
				m_State = SelfTestState.KSTSStandby;
				return;
			}
			
			//Play next!!!
			PMSystem.OutputDebugMessage("Play next!!!");
			
			if( m_IntervalCounter < m_PlayStopInterval)
			{
				m_IntervalCounter ++;
				return;
			}
			m_IntervalCounter = 0;
			m_bCMDProgressing = true;
			
			Application.Current.Dispatcher.Invoke(new Action(
				() =>
				{
					int _indexSelectedAttendee = this.m_indexSelectedAttendee ;
					int _loopCount = this.m_PlayStopLoopCurrentCount ;

					_indexSelectedAttendee ++;
					ListBox _listAttendee = m_AdminPanel.GetAttendeeList();
					if (_listAttendee.Items.Count <= _indexSelectedAttendee)
					{
						_indexSelectedAttendee = 0; // select First
						_loopCount++;
					}

					_listAttendee.SelectedIndex = _indexSelectedAttendee;
					string _strJoinerIDName = m_AdminPanel.GetJoinerNameInAttendeeList( _indexSelectedAttendee);

					string message = "Running Count:" + System.Convert.ToString(_loopCount) + ", JoinerName:" + _strJoinerIDName;
					imAttendeeListPreviewMessage.Content = message;
					imAttendeeListPreviewBtn.Content = "Stop";
					
					this.m_indexSelectedAttendee = _indexSelectedAttendee;
					this.m_PlayStopLoopCurrentCount = _loopCount;
				}
			));

			m_bCMDProgressing = false;
			m_State = SelfTestState.KSTSPlayCMDProgressing;
			
		}
		
		/// <summary>
		/// Returns without effect when Functions.ini is missing from InitWindow.UiFolder; otherwise
		/// it opens the file and disposes the reader straight away.
		/// </summary>
		public void ResetLanguage()
		{
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                return;
            GetIniFile xmlLanguage = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
			xmlLanguage.Dispose();
		}
		#region Event Handle Func

		/// <summary>
		/// Close raises the Closing event, so the cleanup in OnWindowClosing also runs on this
		/// path.
		/// </summary>
		private void closeWindows(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Raised by the server or, during the list play/stop test, by the current joiner; the
		/// value is stored as is and read by the tick handlers on another thread.
		/// </summary>
		private void MirrorStatusChanged(object Sender, int oldValue, int newValue)
		{
			m_FeatureState = newValue;
		}

		#endregion

		/// <summary>
		/// Runs on the self-test thread; each message is cast to its derived type to read LoopCount
		/// and Interval, and other types are ignored.
		/// </summary>
		public void MessageHandler(BaseMessage msg)
        {
			switch(msg.MsgType)
			{
				case MessageType.MSG_PlayStopTest:
				{
					MSG_PlayStopTest spt = (MSG_PlayStopTest)msg;
					execPlayStopTest(spt.LoopCount, spt.Interval);
					break;
				}
				case MessageType.MSG_AttendedListPlayStopTest:
				{
					MSG_AttendedListPlayStopTest spt = (MSG_AttendedListPlayStopTest)msg;
					execAttendedListPlayStopTest(spt.LoopCount, spt.Interval);
					break;
				}
				case MessageType.MSG_AttendedListPreviewTest:
				{
					MSG_AttendedListPreviewTest spt = (MSG_AttendedListPreviewTest)msg;
					execAttendedListPreviewTest(spt.LoopCount, spt.Interval);
					break;
				}
				default:
				{
					break;
				}
			}
        }

	}

	/// <summary>
	/// 字型改變
	/// </summary>
	public class BoolFontWeightConverter : IValueConverter
    {
        /// <summary>
        /// WaterMark values give bold and all other eDataType values give normal; a value of any
        /// other type fails the cast.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Utility.eDataType val = (Utility.eDataType)value;
            if (val == Utility.eDataType.WaterMark)
            {
                //改成粗體
                return FontWeights.Bold;
            }
            else
            {
                //改成正常
                return FontWeights.Normal; 
            }            
        }

        /// <summary>
        /// Conversion is one-way; a binding that writes back gets NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new NotSupportedException();

        }
        
	}


}
