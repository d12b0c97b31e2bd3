/*
 * Reads properties by name from the native property manager, with one lazily created shared
 * instance. GetProperty lets the native call fill a stack buffer and converts it to a managed
 * object only on success. It then calls Module1.crw on the buffer whether or not the read
 * succeeded.
 */
using System;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public  sealed class PropertyManagerManaged : IDisposable
    {
        private unsafe PropertyManagerWin_Export* m_pPropertyManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NotificationManager wrapper for managed cpp")]
        public unsafe PropertyManagerManaged()
        {
            m_pPropertyManager_Export = Module1.GetPropertyManagerWin_Export();
        }

        private static PropertyManagerManaged g_DefaultManager;

        public static PropertyManagerManaged defaultPropertyManager()
        {
            if (g_DefaultManager == null)
            {
                g_DefaultManager = new PropertyManagerManaged();
            }
            return g_DefaultManager;
        }

        /// <summary>
        /// Value is left as given when the engine has no such property.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetProperty(string PropertyName, ref object Value)
        {
            // The 24-byte buffer lives on the stack for this call only. Zeroing its first
            // pointer-sized field gives the native side a known starting value.
            byte* value = stackalloc byte[24];
            *(IntPtr*)value = IntPtr.Zero;
            bool result;
            fixed (byte* name = WrapperUtil.ToNative(PropertyName))
            {
                result = Module1.PropertyManager_Get(m_pPropertyManager_Export, (sbyte*)name, (Obj*)value);
            }
            if (result)
            {
                // Conversion happens before crw runs on the buffer, so ConvertObject reads the
                // native contents while they are still intact.
                Value = WrapperUtil.ConvertObject((Obj*)value);
            }
            Module1.crw((Obj*)value);
            return result;
        }

        private unsafe void Dealloc()
        {
            m_pPropertyManager_Export = null;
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
