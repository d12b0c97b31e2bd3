/*
 * Wraps the player's borrowed command manager and turns managed CommandHandler delegates into
 * native listeners. AddCommandHandler allocates a listener, stores the delegate in it, registers
 * it under a name and returns the listener pointer boxed as an IntPtr token. RemoveCommandHandler
 * needs that same name and token, and it frees the listener only when the engine confirms the
 * removal.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// The player's command manager; the export belongs to the player and is never freed here.
    /// </summary>
    public sealed class CommandManagerManaged : IDisposable
    {
        private unsafe CommandManagerWin_Export* m_pCommandManager_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("CommandManager wrapper for managed cpp")]
        public unsafe CommandManagerManaged(CommandManagerWin_Export* pExport)
        {
            m_pCommandManager_Export = pExport;
        }

        /// <summary>
        /// An incoming command named Name reaches Handler, which fills OutData with the reply.
        /// Returns the token that RemoveCommandHandler takes.
        /// </summary>
        public unsafe object AddCommandHandler(string Name, CommandHandler Handler)
        {
            // Each call makes a new listener, so adding the same Handler twice gives two
            // registrations and two tokens.
            void* listener = Module1.CreateCommandListener_Export();
            // The lambda drops the first argument and passes only the in and out data to Handler.
            Module1.CreateExecuteEventHandle((NativeValueFifth*)((byte*)listener + 4), new ExecuteEventManaged((n, i, o) => Handler(i, o)));
            fixed (byte* name = WrapperUtil.ToNative(Name))
            {
                Module1.CommandManager_AddHandler(m_pCommandManager_Export, (sbyte*)name, listener);
            }
            return (IntPtr)listener;
        }

        public unsafe void RemoveCommandHandler(string Name, object Token)
        {
            // A null token, or one of any other type, is ignored.
            if (!(Token is IntPtr))
            {
                return;
            }
            void* listener = ((IntPtr)Token).ToPointer();
            bool removed;
            fixed (byte* name = WrapperUtil.ToNative(Name))
            {
                removed = Module1.CommandManager_RemoveHandler(m_pCommandManager_Export, (sbyte*)name, listener);
            }
            // When the engine reports nothing removed, for example because Name differs from the
            // one used when adding, the listener is neither freed nor unregistered.
            if (removed)
            {
                // Uses the same offset as AddCommandHandler, so the delegate slot is released
                // before the listener memory is deleted.
                Module1.FreeExecuteEventHandle((NativeValueFifth*)((byte*)listener + 4));
                Module1.delete(listener);
            }
        }

        private unsafe void Dealloc()
        {
            m_pCommandManager_Export = null;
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
