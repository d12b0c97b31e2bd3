/*
 * Bridges managed code to the native notification manager. PostNotification converts a dictionary
 * to a native parameter dictionary, posts it by name and releases it. AddNotification builds a
 * native listener holding a NotificationManaged around the handler, registers it by name, records
 * the name and pointer, and returns the pointer as a token. RemoveNotification acts only on a
 * recorded pair: it unregisters the listener, frees its handle and deletes it. One shared instance
 * is created lazily.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    public  sealed class NotificationManagerManaged : IDisposable
    {
        private unsafe NotificationManagerWin_Export* m_pNotificationManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NotificationManager wrapper for managed cpp")]
        public unsafe NotificationManagerManaged()
        {
            m_pNotificationManager_Export = Module1.GetNotificationManagerWin_Export();
        }

        private static NotificationManagerManaged g_DefaultManager;
        /// <summary>
        /// Name and listener pairs that were added and not yet removed, guarded by locking the
        /// list. Because removal must find a recorded pair, a token is freed at most once and only
        /// under the name it was added with.
        /// </summary>
        private readonly List<KeyValuePair<string, IntPtr>> m_Listeners = new List<KeyValuePair<string, IntPtr>>();

        public static NotificationManagerManaged defaultNotificationManager()
        {
            if (g_DefaultManager == null)
            {
                g_DefaultManager = new NotificationManagerManaged();
            }
            return g_DefaultManager;
        }

        /// <summary>
        /// Every handler added under Name receives a copy of Data.
        /// </summary>
        public unsafe void PostNotification(string Name, Dictionary<string, object> Data)
        {
            ParamDictHandle* dict = WrapperUtil.CreateParamDict(Data);
            fixed (byte* name = WrapperUtil.ToNative(Name))
            {
                Module1.NotificationManager_Post(m_pNotificationManager_Export, (sbyte*)name, dict);
            }
            // The native dictionary is released right after the post returns, whether or not any
            // listener exists for Name.
            WrapperUtil.ReleaseParamDict(dict);
        }

        /// <summary>
        /// Returns the token that RemoveNotification takes.
        /// </summary>
        public unsafe object AddNotification(string Name, NotificationHandler Handler)
        {
            NotificationListener* listener = Module1.CreateNotificationListener_Export();
            // The handle to the managed wrapper is written at byte offset 4 inside the native
            // listener. RemoveNotification uses the same offset to free it.
            Module1.CreateNotificationHandle((NativeValueFourth*)((byte*)listener + 4), new NotificationManaged(Handler));
            fixed (byte* name = WrapperUtil.ToNative(Name))
            {
                Module1.NotificationManager_AddListener(m_pNotificationManager_Export, (sbyte*)name, listener);
            }
            lock (m_Listeners)
            {
                // Recorded only after native registration, so a token becomes removable only once
                // the listener is live.
                m_Listeners.Add(new KeyValuePair<string, IntPtr>(Name, (IntPtr)listener));
            }
            return (IntPtr)listener;
        }

        public unsafe void RemoveNotification(string Name, object Token)
        {
            lock (m_Listeners)
            {
                // Returns without freeing anything when the token is not an IntPtr, was already
                // removed, or pairs with another name. For example, adding under "A" and removing
                // with "B" leaves the listener registered.
                if (!(Token is IntPtr) || !m_Listeners.Remove(new KeyValuePair<string, IntPtr>(Name, (IntPtr)Token)))
                {
                    return;
                }
            }
            // The listener is unregistered first, then its handle is freed and it is deleted, so
            // the native manager stops referring to it before its memory goes.
            NotificationListener* listener = (NotificationListener*)(IntPtr)Token;
            fixed (byte* name = WrapperUtil.ToNative(Name))
            {
                Module1.NotificationManager_RemoveListener(m_pNotificationManager_Export, (sbyte*)name, listener);
            }
            Module1.FreeNotificationHandle((NativeValueFourth*)((byte*)listener + 4));
            Module1.delete(listener);
        }

        private unsafe void Dealloc()
        {
            m_pNotificationManager_Export = null;
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Dealloc();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
