/*
 * Managed data types and wrappers for an information wall and its views. NSRectManaged and
 * NSInformViewInformManaged are plain mutable holders for a rectangle and a view's state.
 * IInformWallManaged forwards each call to an IInformWall implementation and passes those holders
 * along. NSInformWallCallbackManaged and NSInformViewManaged wrap native pointers and run Dealloc
 * from both Dispose and the finalizer. NSIWReturnCallManaged keeps a handler plus optional user
 * data and puts that data into the input dictionary before invoking the handler.
 */
using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// Integer rectangle given by an origin and a size. The constructor and setters store any
    /// value, including negative sizes, without checks.
    /// </summary>
    public sealed class NSRectManaged
    {
        private int m_x;
        private int m_y;
        private int m_width;
        private int m_height;
        
        public NSRectManaged(int x, int y, int width, int height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public int x
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x= value;
            }
        }

        public int y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }

        public int width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        public int height
        {
            get
            {
                return m_height;
            }
            set
            {
                m_height = value;
            }
        }
    }

    /// <summary>
    /// State of one view on the wall. A new instance has ID 0, Format 0, ViewModeChanged 0 and no
    /// Rect, and both flags are false by field default.
    /// </summary>
    public sealed class NSInformViewInformManaged : IDisposable
    {
        private NSRectManaged m_Rect;
        private uint m_ID;
        private Int32 m_Format;
        private bool m_bOccuppied;
        private bool m_bEnable;
        private Int32 m_ViewModeChanged;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NSInformViewInform wrapper for managed cpp")]
        public NSInformViewInformManaged()
        {
            m_ID = 0;
            m_Format = 0;
            // Rect stays null until someone assigns it, so code reading Rect must handle null.
            m_Rect = null;
            m_ViewModeChanged = 0;
        }

        private void Dealloc()
        {
        }

        public uint ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        public Int32 Format
        {
            get
            {
                return m_Format;
            }
            set
            {
                m_Format = value;
            }
        }

        public NSRectManaged Rect
        {
            get
            {
                return m_Rect;
            }
            set
            {
                m_Rect = value;
            }
        }

        public bool isOccuppied
        {
            get
            {
                return m_bOccuppied;
            }
            set
            {
                m_bOccuppied = value;
            }
        }

        public bool isEnable
        {
            get
            {
                return m_bEnable;
            }
            set
            {
                m_bEnable = value;
            }
        }

        public Int32 ViewModeChanged
        {
            get
            {
                return m_ViewModeChanged;
            }
            set
            {
                m_ViewModeChanged = value;
            }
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

    /// <summary>
    /// Holds a native callback pointer without freeing it. Dealloc only clears the field, so
    /// neither Dispose nor the finalizer releases native memory.
    /// </summary>
    public sealed class NSInformWallCallbackManaged : IDisposable
    {
        private unsafe NSInformWallCallback_Export* m_Callback_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NSInformWallCallback wrapper for managed cpp")]
        public unsafe NSInformWallCallbackManaged(NSInformWallCallback_Export* callback_export)
        {
            m_Callback_Export = callback_export;
        }

        ~NSInformWallCallbackManaged()
        {
            Dispose(false);
        }

        public unsafe void Dealloc()
        {
            m_Callback_Export = null;
        }

        protected void Dispose(bool disposing)
        {
            this.Dealloc();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public sealed class IInformWallManaged : IDisposable
    {
        /// <summary>
        /// Public and set only by the constructor. Every forwarding method calls through it without
        /// a null check, so a null wall makes each call throw NullReferenceException.
        /// </summary>
        public IInformWall m_InformWall;
        
        public IInformWallManaged(IInformWall informWall)
        {
            m_InformWall = informWall
;        }

        private void Dealloc()
        {
        }

        public IntPtr GetWallWindowHandle()
        {
            return m_InformWall.GetWallWindowHandle();
        }

        public void LayoutDidChanged(int type)
        {
            m_InformWall.LayoutDidChanged(type);
        }

        public void ViewAcquired(NSInformViewInformManaged viewInform)
        {
            // The view holder is a class passed by reference, so changes the wall makes to it are
            // seen by the caller.
            m_InformWall.ViewAcquired(viewInform);
        }

        public void ViewRelease(NSInformViewInformManaged viewInform)
        {
            m_InformWall.ViewRelease(viewInform);
        }

        public void ViewAppearanceChanged(NSInformViewInformManaged viewInform)
        {
            m_InformWall.ViewAppearanceChanged(viewInform);
        }

        /// <summary>
        /// Returns whatever rectangle object the wall gives back, possibly shared with the wall,
        /// with no copy made here.
        /// </summary>
        public NSRectManaged GetWallRect()
        {
            return m_InformWall.GetWallRect();
        }

        public void SetCallback(NSInformWallCallbackManaged callback)
        {
            // The wall receives the managed callback wrapper itself, not the native pointer stored
            // inside it.
            m_InformWall.SetCallback(callback);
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

    public sealed partial class NSInformViewManaged : IDisposable
    {
        private unsafe NSInformView_Export* m_InformView_Export;

        [System.ComponentModel.CategoryAttribute("IxroVo"), System.ComponentModel.DescriptionAttribute("NSInform view wrapper for managed cpp")]
        public unsafe NSInformViewManaged(NSInformView_Export* pExport)
        {
            m_InformView_Export = pExport;
        }

        ~NSInformViewManaged()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dealloc runs whether disposing is true or false, so the finalizer path does the same
        /// cleanup as an explicit Dispose.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            this.Dealloc();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public sealed class NSIWReturnCallManaged : IDisposable
    {
        protected NSIWReturnHandler OnListenerEvent;
        /// <summary>
        /// Extra value handed to handlers under the key UserData. When it is null, InData is left
        /// as the caller built it.
        /// </summary>
        protected Object m_UserData;

        public NSIWReturnCallManaged(NSIWReturnHandler _d, Object userData)
        {
            this.ListenerEvent += _d;
            m_UserData = userData;
        }

        public NSIWReturnCallManaged(NSIWReturnHandler _d)
        {
            this.ListenerEvent += _d;
            m_UserData = null;
        }


        private void Dealloc()
        {
        }

        public event NSIWReturnHandler ListenerEvent
        {
            add
            {
                this.OnListenerEvent = (NSIWReturnHandler)Delegate.Combine(this.OnListenerEvent, value);
            }
            remove
            {
                this.OnListenerEvent = (NSIWReturnHandler)Delegate.Remove(this.OnListenerEvent, value);
            }
        }

        /// <summary>
        /// A null InData throws only when user data is set and a handler is subscribed. Otherwise
        /// InData goes to the handlers unchanged.
        /// </summary>
        public void raise_ListenerEvent(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            if ((OnListenerEvent != null))
            {
                if (m_UserData != null)
                {
                    // This writes into the caller's dictionary and overwrites any existing
                    // UserData entry, so the key remains after the call returns.
                    InData["UserData"] = m_UserData;
                }
                OnListenerEvent(InData, OutData);
            }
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
