/*
 * Wraps a playback controller's borrowed data service and remembers which native listener belongs
 * to each ticket it hands out. RegisterDataReceiver builds a listener around the DataHandler,
 * registers it, and stores the ticket and listener under a lock. UnregisterDataReceiver removes
 * that entry, unregisters the ticket and frees the listener. Dispose unregisters every ticket
 * still stored before dropping the export.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// The data service of a playback controller: data sent to a ticket reaches the handler
    /// registered for it. The export belongs to the controller.
    /// </summary>
    public sealed class DataServiceManaged : IDisposable
    {
        private unsafe DataServiceWin_Export* m_pDataService_Export;
        /// <summary>
        /// Ticket to listener pointer; UnregisterDataReceiver ignores any ticket that is not in
        /// here.
        /// </summary>
        private readonly Dictionary<uint, IntPtr> m_Receivers = new Dictionary<uint, IntPtr>();

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("DataService wrapper for managed cpp")]
        public unsafe DataServiceManaged(DataServiceWin_Export* pExport)
        {
            m_pDataService_Export = pExport;
        }

        /// <summary>
        /// Returns the ticket that data for this receiver is sent to, or 0 when none was given.
        /// </summary>
        public unsafe uint RegisterDataReceiver(uint ExchangeType, DataHandler Handler)
        {
            NotificationListener* listener = Module1.CreateNotificationListener_Export();
            Module1.CreateNotificationHandle((NativeValueFourth*)((byte*)listener + 4), new NotificationManaged(new NotificationHandler(Handler)));
            uint ticket = Module1.DataService_RegisterReceiver(m_pDataService_Export, ExchangeType, listener);
            // Ticket 0 means the engine refused the receiver, so the listener is freed at once and
            // never stored.
            if (ticket == 0)
            {
                ReleaseListener(listener);
                return 0;
            }
            lock (m_Receivers)
            {
                // The indexer overwrites the stored pointer when a ticket that is already present
                // comes back.
                m_Receivers[ticket] = (IntPtr)listener;
            }
            return ticket;
        }

        public unsafe void UnregisterDataReceiver(uint Ticket)
        {
            IntPtr listener;
            lock (m_Receivers)
            {
                if (!m_Receivers.TryGetValue(Ticket, out listener))
                {
                    return;
                }
                // The entry is removed under the lock, so two calls with one ticket cannot both
                // reach the native release; the native calls run outside the lock.
                m_Receivers.Remove(Ticket);
            }
            Module1.DataService_UnregisterReceiver(m_pDataService_Export, Ticket);
            // The engine is told to drop the ticket before the listener it points to is freed.
            ReleaseListener((NotificationListener*)listener);
        }

        private static unsafe void ReleaseListener(NotificationListener* listener)
        {
            Module1.FreeNotificationHandle((NativeValueFourth*)((byte*)listener + 4));
            Module1.delete(listener);
        }

        private unsafe void Dealloc()
        {
            // Iterates over a copy of the keys, because UnregisterDataReceiver removes entries
            // from m_Receivers.
            foreach (uint ticket in new List<uint>(m_Receivers.Keys))
            {
                UnregisterDataReceiver(ticket);
            }
            m_pDataService_Export = null;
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
