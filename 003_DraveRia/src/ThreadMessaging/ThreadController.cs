using System.Timers;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    /// <summary>
    /// 쓰레드 타입에 따라서 할 작업을 정의
    /// </summary>
    public enum ThreadType
	{
        CALL_HISTORY_THREAD, // 주소록 서버로 부터 REQUEST_USER_INFO를 송신하기전 SLEEP를 일정시간동안 수행. 그 후, 송신.
        UPDATE_USER_INFO_THREAD, // 이부분은 서버에 리퀘스트를 날리기전 SLEEP 호출후 메시지를 보내느부분 삭제. 
        USER_MANAGER_THREAD, // 아직까진 특별한 기능은 없음. 

        DOWNLOAD_CONTROL_DATA_THREAD, // MakeItStree 이벤트에서 쓰임 : 일주일마다 컨트롤데이터를 다운로드 받음

        FETCH_FILE_LIST_THREAD,
        FETCH_ATTENDED_USER_LIST_THREAD,

        REMOTE_TOOL_REQ_HELP_USER_URL_SEND_THREAD, // 원격지원 관련 : Remote Thread1# - 원격지원코드 발신자 관련
        REMOTE_TOOL_WAITTING_CODE_RECV_THREAD, // 원격지원 관련 : Remote Thread2# - 원격지원코드 수신자 관련
        REMOTE_TOOL_CHECK_CODE_RECV_THREAD, // 원격지원 관련 : Remote Thread3# - Local Only Mode에서 원격지원시 받는측의 화면공유 화면을 띄울지 여부를 체크하기 위한 쓰레드(지금은 무시해도 괜찮음)
	}

    public partial class ThreadController :ThreadManager
    {    
        /// <summary>
        /// Only Interval is read by the create methods below.
        /// </summary>
        Messages.MSG_SetTimer msgTimer;

        public ThreadController()
        {
            msgTimer = new Messages.MSG_SetTimer();
            msgTimer.Enable = true;
            // 1 * 1000 ms gives a one-second tick for every thread.
            msgTimer.Interval = 1 * 1000;
        }

        /// <summary>
        /// Creates nine threads without starting them; call StartAllThreads afterwards. Calling
        /// this twice adds nine more with the same names.
        /// </summary>
        public void CreateThreads()
        {
            CreateCallHistoryThread();
            CreateUpdateUserInfoThread();
            CreateUserManagerThread();
            CreateDownloadControlDataThread();
            CreateFetchFileListThread();
            CreateAttendedUserListThread();

            CreateRemoteThread1();
            CreateRemoteThread2();
            CreateRemoteThread3();
        }
        
        #region Create Threads
        private void CreateCallHistoryThread()
        {
            // The thread name is the enum name, e.g. "CALL_HISTORY_THREAD". With a null handler,
            // messages are taken without any work.
            IThread thread = CreateThread(ThreadType.CALL_HISTORY_THREAD.ToString(), null);           
            // The timer starts here, before StartThread, and ForwardTick runs every second on a
            // pool thread, separate from the thread's loop.
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateUpdateUserInfoThread()
        {
            IThread thread = CreateThread(ThreadType.UPDATE_USER_INFO_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateUserManagerThread()
        {
            IThread thread = CreateThread(ThreadType.USER_MANAGER_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateDownloadControlDataThread()
        {
            IThread thread = CreateThread(ThreadType.DOWNLOAD_CONTROL_DATA_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateFetchFileListThread()
        {
            IThread thread = CreateThread(ThreadType.FETCH_FILE_LIST_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateAttendedUserListThread()
        {
            IThread thread = CreateThread(ThreadType.FETCH_ATTENDED_USER_LIST_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateRemoteThread1()
        {
            IThread thread = CreateThread(ThreadType.REMOTE_TOOL_REQ_HELP_USER_URL_SEND_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateRemoteThread2()
        {
            IThread thread = CreateThread(ThreadType.REMOTE_TOOL_WAITTING_CODE_RECV_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
        }
        private void CreateRemoteThread3()
        {
            IThread thread = CreateThread(ThreadType.REMOTE_TOOL_CHECK_CODE_RECV_THREAD.ToString(), null);            
            thread.SetTimer(true, msgTimer.Interval, ForwardTick);
            
        }
        #endregion
    }
}
