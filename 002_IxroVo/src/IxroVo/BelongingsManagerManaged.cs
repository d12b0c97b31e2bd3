/*
 * Wraps a native belongings manager pointer and forwards scanning, domain probing and
 * single-address probing to Module1 calls. The pointer is borrowed from the player, so disposing
 * only clears it. ProbeBelonging round-trips one record: ToDictionary builds a native parameter
 * dictionary, the engine fills it, the found fields are copied back into the same object, and the
 * dictionary is released.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    /// <summary>
    /// The player's discovery of receivers; the export belongs to the player and is never freed here.
    /// </summary>
    public sealed class BelongingsManagerManaged : IDisposable
    {
        /// <summary>
        /// The borrowed manager that every method passes first to Module1; the constructor sets it
        /// and Dealloc clears it.
        /// </summary>
        private unsafe BelongingsManagerWin_Export* m_pBelongingsManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("BelongingsManager wrapper for managed cpp")]
        public unsafe BelongingsManagerManaged(BelongingsManagerWin_Export* pExport)
        {
            m_pBelongingsManager_Export = pExport;
        }

        /// <summary>
        /// Scan reports arrive as "PM_Notification_Belongings_Scan_Status" notifications.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartScanBelongings()
        {
            return Module1.BelongingsManager_StartScan(m_pBelongingsManager_Export);
        }

        public unsafe void StopScanBelongings()
        {
            Module1.BelongingsManager_StopScan(m_pBelongingsManager_Export);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartProbeDomain(IntPtr DomainHandle)
        {
            // ToPointer only reinterprets the handle, so the engine receives the same value the
            // caller holds.
            return Module1.BelongingsManager_StartProbe(m_pBelongingsManager_Export, DomainHandle.ToPointer());
        }

        public unsafe void StopProbeDomain(IntPtr DomainHandle)
        {
            Module1.BelongingsManager_StopProbe(m_pBelongingsManager_Export, DomainHandle.ToPointer());
        }

        /// <summary>
        /// Probes the one address of Record and fills Record with what the receiver there reports;
        /// false when no receiver answers there.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ProbeBelonging(BelongingsRecordManaged Record)
        {
            // The whole record is sent, so the engine sees m_Address and m_Port as well as the
            // other fields.
            ParamDictHandle* record = WrapperUtil.CreateParamDict(Record.ToDictionary());
            bool result = Module1.BelongingsManager_Probe(m_pBelongingsManager_Export, record);
            // When no receiver answers, Record is left exactly as the caller passed it.
            if (result)
            {
                // These casts are unboxing, so each value must come back with exactly the boxed
                // type named (UInt32 for m_Version, int for m_Port), and each of the seven keys
                // must be present.
                Dictionary<string, object> found = WrapperUtil.ConvertParamDict(record);
                Record.m_Name = (string)found["m_Name"];
                Record.m_DisplayVersionNumber = (string)found["m_DisplayVersionNumber"];
                Record.m_Version = (UInt32)found["m_Version"];
                Record.m_SupportedFeatures = (UInt32)found["m_SupportedFeatures"];
                Record.m_Attr = (int)found["m_Attr"];
                Record.m_DeviceType = (int)found["m_DeviceType"];
                Record.m_Port = (int)found["m_Port"];
            }
            // Runs on both paths because CreateParamDict leaves the caller owning the dictionary.
            WrapperUtil.ReleaseParamDict(record);
            return result;
        }

        private unsafe void Dealloc()
        {
            // Only drops the pointer; the native manager itself is not freed.
            m_pBelongingsManager_Export = null;
        }

        /// <summary>
        /// With disposing false nothing runs; there is no finalizer, so this is reached only
        /// through Dispose().
        /// </summary>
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
