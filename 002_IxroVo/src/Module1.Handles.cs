/*
 * Keeps managed objects reachable from native memory, and manages raw native vector buffers and
 * their iterators. For the objects, a GCHandle is converted to a 32-bit integer and stored in the
 * first four bytes of a native slot. Alloc methods create that handle (empty, for a given object,
 * or copying another slot's target), Set methods change its target in place, Get and Read methods
 * cast the target back, and Free methods release it and zero the slot. Raise methods find a handle
 * four bytes into a native listener, convert the native arguments to managed values and fire the
 * managed event. The vector methods treat byte offsets 12, 16 and 20 as the begin, used-end and
 * capacity-end pointers, and the iterators check their container before each access.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

    internal unsafe partial class Module1
    {
        /// <summary>
        /// Replaces the target of the executor handle in the slot at handle with the object held by
        /// source's handle. Both slots must already hold live handles, because GCHandle.FromIntPtr
        /// throws on a zero slot. The handle is not reallocated, so native code keeping the slot's
        /// integer sees the new object.
        /// </summary>
        internal static NativeValueEighth* SetExecutorTarget(NativeValueEighth* handle, NativeValueEighth* source)
        {
            IxroVo.PMOperationExecutorManaged target = GetPMOperationExecutor(source);
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        /// <summary>
        /// Turns the integer slot back into a GCHandle and casts its target. A null target comes
        /// back as null, and a target of another type makes the cast throw InvalidCastException.
        /// </summary>
        internal static IxroVo.PMOperationExecutorManaged GetExecutorTarget(NativeValueEighth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.PMOperationExecutorManaged)gcHandle.Target;
        }

        /// <summary>
        /// GCHandle.Alloc with the default handle type keeps target alive until the handle is
        /// freed. The handle's pointer is narrowed with ToInt32 and written into the slot. Every
        /// handle made here has to reach FreeOperationManagerHandle, or the handle and the object
        /// it holds are never released.
        /// </summary>
        internal static OperationManagerHandle* AllocOperationManagerHandle(OperationManagerHandle* handle, IxroVo.OperationManagerManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Copy form: allocates a second, independent handle to the same object as source's handle.
        /// The two slots then own separate handles, so freeing one leaves the other valid, and each
        /// must be freed on its own.
        /// </summary>
        internal static OperationManagerHandle* AllocOperationManagerHandle(OperationManagerHandle* handle, OperationManagerHandle* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Frees the handle and then writes zero to the slot. A later Get or Free on the same slot
        /// then fails inside GCHandle.FromIntPtr with an exception rather than reaching a released
        /// handle.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreeOperationManagerHandle(OperationManagerHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        /// <summary>
        /// Retargets the existing handle in place rather than freeing and reallocating it, so the
        /// integer stored in the slot does not change.
        /// </summary>
        [DebuggerStepThrough]
        internal static OperationManagerHandle* SetOperationManagerTarget(OperationManagerHandle* handle, IxroVo.OperationManagerManaged target)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        /// <summary>
        /// The object comes back only while the slot's handle is alive; after
        /// FreeOperationManagerHandle the zeroed slot makes FromIntPtr throw.
        /// </summary>
        internal static IxroVo.OperationManagerManaged GetOperationManager(OperationManagerHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.OperationManagerManaged)gcHandle.Target;
        }

        /// <summary>
        /// This lookup and the three after it differ only in the cast applied to the handle's
        /// target. The caller must pass a slot whose handle was given an object of that type.
        /// </summary>
        internal static IxroVo.ExecuteEventManaged GetExecuteEvent2(NativeValueFifth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.ExecuteEventManaged)gcHandle.Target;
        }

        internal static IxroVo.ReturnEventManaged GetReturnEvent2(NativeValueSixth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.ReturnEventManaged)gcHandle.Target;
        }

        internal static IxroVo.ExecRequestManaged GetExecRequest2(NativeValueSeventh* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.ExecRequestManaged)gcHandle.Target;
        }

        internal static IxroVo.PMOperationExecutorManaged GetPMOperationExecutor(NativeValueEighth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.PMOperationExecutorManaged)gcHandle.Target;
        }

        /// <summary>
        /// Converts the native event name and parameter dictionary to managed values first. It then
        /// reads the event handle from the slot four bytes into the listener and raises its
        /// ListenerEvent. If that handle's target is still null, the call on it throws
        /// NullReferenceException.
        /// </summary>
        internal static void RaiseGUIEvent(IxroVo.GUIEventListener* handle, sbyte* strEventName, IxroVo.ParamDictHandle* InData)
        {
            string eventName = IxroVo.WrapperUtil.ConvertString(strEventName);
            Dictionary<string, object> data = IxroVo.WrapperUtil.ConvertParamDict(InData);
            GetGUIEvent((NativeValueC*)((byte*)handle + 4)).raise_ListenerEvent(eventName, data);
        }

        /// <summary>
        /// Allocates a handle with no target. The slot is then valid for SetGUIEventTarget or
        /// FreeGUIEventHandle, but GetGUIEvent returns null until a target is set.
        /// </summary>
        [DebuggerStepThrough]
        internal static NativeValueC* AllocGUIEventHandle(NativeValueC* handle)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Handle for a given event object; the object stays alive until FreeGUIEventHandle
        /// releases this slot.
        /// </summary>
        internal static NativeValueC* AllocGUIEventHandle(NativeValueC* handle, IxroVo.GUIEventManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Allocates a new handle to the same event object as source, so both slots refer to one
        /// object but must be freed separately.
        /// </summary>
        internal static NativeValueC* AllocGUIEventHandle(NativeValueC* handle, NativeValueC* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Zeroing after Free means the slot cannot be freed twice without an exception from
        /// FromIntPtr.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreeGUIEventHandle(NativeValueC* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        /// <summary>
        /// Copies the target, not the handle. The handle in the slot at handle is made to point at
        /// source's object, and the two slots still own distinct handles.
        /// </summary>
        internal static NativeValueC* SetGUIEventTarget(NativeValueC* handle, NativeValueC* source)
        {
            IxroVo.GUIEventManaged target = ReadGUIEvent(source);
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        internal static IxroVo.GUIEventManaged GetGUIEvent(NativeValueC* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.GUIEventManaged)gcHandle.Target;
        }

        /// <summary>
        /// Same lookup as GetGUIEvent; SetGUIEventTarget reads its source through this one.
        /// </summary>
        internal static IxroVo.GUIEventManaged ReadGUIEvent(NativeValueC* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.GUIEventManaged)gcHandle.Target;
        }

        /// <summary>
        /// Same pattern as RaiseGUIEvent, but with a single converted parameter dictionary. The
        /// task-state handle sits four bytes into the listener.
        /// </summary>
        internal static void RaiseTaskStateChanged(IxroVo.TaskStateListener* handle, IxroVo.ParamDictHandle* p)
        {
            Dictionary<string, object> data = IxroVo.WrapperUtil.ConvertParamDict(p);
            GetTaskState((NativeValueNinth*)((byte*)handle + 4)).raise_ListenerEvent(data);
        }

        /// <summary>
        /// Empty handle; GetTaskState returns null from it until SetTaskStateTarget supplies an
        /// object.
        /// </summary>
        [DebuggerStepThrough]
        internal static NativeValueNinth* AllocTaskStateHandle(NativeValueNinth* handle)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Keeps target alive through the new handle until FreeTaskStateHandle runs on this slot.
        /// </summary>
        internal static NativeValueNinth* AllocTaskStateHandle(NativeValueNinth* handle, IxroVo.TaskStateManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Independent second handle to source's object; each of the two slots needs its own Free.
        /// </summary>
        internal static NativeValueNinth* AllocTaskStateHandle(NativeValueNinth* handle, NativeValueNinth* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Releases the handle and clears the slot, so the released handle is never reused.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreeTaskStateHandle(NativeValueNinth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        /// <summary>
        /// Moves source's object into this slot's existing handle; the slot keeps its integer
        /// value.
        /// </summary>
        internal static NativeValueNinth* SetTaskStateTarget(NativeValueNinth* handle, NativeValueNinth* source)
        {
            IxroVo.TaskStateManaged target = ReadTaskState(source);
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        internal static IxroVo.TaskStateManaged GetTaskState(NativeValueNinth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.TaskStateManaged)gcHandle.Target;
        }

        /// <summary>
        /// Read counterpart used by SetTaskStateTarget; it performs the same cast as GetTaskState.
        /// </summary>
        internal static IxroVo.TaskStateManaged ReadTaskState(NativeValueNinth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.TaskStateManaged)gcHandle.Target;
        }

        /// <summary>
        /// Converts the old and new native values to managed objects before looking up the handle,
        /// so both conversions run even if the event target is null. The handle is read from four
        /// bytes into the observer.
        /// </summary>
        internal static void RaisePropertyChanged(IxroVo.PropertyObserver* handle, IxroVo.Obj* oldValue, IxroVo.Obj* newValue)
        {
            object oldObject = IxroVo.WrapperUtil.ConvertObject(oldValue);
            object newObject = IxroVo.WrapperUtil.ConvertObject(newValue);
            GetPropertyEvent((NativeValueTenth*)((byte*)handle + 4)).raise_ListenerEvent(oldObject, newObject);
        }

        /// <summary>
        /// Empty property-event handle, ready for SetPropertyEventTarget.
        /// </summary>
        [DebuggerStepThrough]
        internal static NativeValueTenth* AllocPropertyEventHandle(NativeValueTenth* handle)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// The handle keeps the event object alive until FreePropertyEventHandle runs.
        /// </summary>
        internal static NativeValueTenth* AllocPropertyEventHandle(NativeValueTenth* handle, IxroVo.PropertyEventManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Allocates a separate handle sharing source's target; both must be freed.
        /// </summary>
        internal static NativeValueTenth* AllocPropertyEventHandle(NativeValueTenth* handle, NativeValueTenth* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Frees the handle and zeroes the slot, as the other Free methods do.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreePropertyEventHandle(NativeValueTenth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        /// <summary>
        /// Retargets in place using ReadPropertyEvent on source.
        /// </summary>
        internal static NativeValueTenth* SetPropertyEventTarget(NativeValueTenth* handle, NativeValueTenth* source)
        {
            IxroVo.PropertyEventManaged target = ReadPropertyEvent(source);
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        internal static IxroVo.PropertyEventManaged GetPropertyEvent(NativeValueTenth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.PropertyEventManaged)gcHandle.Target;
        }

        /// <summary>
        /// Stores a new handle to the property manager in the slot; it is released by
        /// FreePropertyManagerHandle.
        /// </summary>
        internal static PropertyManagerHandle* AllocPropertyManagerHandle(PropertyManagerHandle* handle, IxroVo.PropertyManagerManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Copy form: the new slot gets its own handle to source's manager object.
        /// </summary>
        internal static PropertyManagerHandle* AllocPropertyManagerHandle(PropertyManagerHandle* handle, PropertyManagerHandle* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// A freed slot reads as zero, so later lookups on it throw instead of returning a stale
        /// object.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreePropertyManagerHandle(PropertyManagerHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        /// <summary>
        /// Swaps the manager object without changing the integer in the slot.
        /// </summary>
        [DebuggerStepThrough]
        internal static PropertyManagerHandle* SetPropertyManagerTarget(PropertyManagerHandle* handle, IxroVo.PropertyManagerManaged target)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        internal static IxroVo.PropertyManagerManaged GetPropertyManager(PropertyManagerHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.PropertyManagerManaged)gcHandle.Target;
        }

        /// <summary>
        /// Read counterpart used by SetPropertyEventTarget.
        /// </summary>
        internal static IxroVo.PropertyEventManaged ReadPropertyEvent(NativeValueTenth* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.PropertyEventManaged)gcHandle.Target;
        }

        /// <summary>
        /// Looks up the wall object through the handle four bytes into the wrapper, asks it for its
        /// window handle, and returns the raw value from IntPtr.ToPointer.
        /// </summary>
        internal static void* GetWallWindowHandle2(IxroVo.IInformWallWrapper* handle)
        {
            IntPtr windowHandle = GetInformWall((InformWallRef*)((byte*)handle + 4)).GetWallWindowHandle();
            return windowHandle.ToPointer();
        }

        /// <summary>
        /// Forwards the integer layout type unchanged to LayoutDidChanged on the wall object.
        /// </summary>
        internal static void NotifyLayoutChanged(IxroVo.IInformWallWrapper* handle, int type)
        {
            GetInformWall((InformWallRef*)((byte*)handle + 4)).LayoutDidChanged(type);
        }

        /// <summary>
        /// Wraps the native callback pointer in a new NSInformWallCallbackManaged on every call and
        /// passes it to SetCallback; this method keeps no reference to the wrapper.
        /// </summary>
        internal static void SetWallCallback(IxroVo.IInformWallWrapper* handle, IxroVo.NSInformWallCallback_Export* callback)
        {
            GetInformWall((InformWallRef*)((byte*)handle + 4)).SetCallback(new IxroVo.NSInformWallCallbackManaged(callback));
        }

        /// <summary>
        /// Runs ConstructVector on the wrapper's memory, treating it as a vector base, and returns
        /// the same pointer. DisposeWallWrapper runs DestroyVector on that memory, so the two calls
        /// are paired.
        /// </summary>
        internal static IxroVo.WallWrapperHandle* ReleaseWallWrapper(IxroVo.WallWrapperHandle* handle)
        {
            ConstructVector((std.VectorBase*)handle);
            return handle;
        }

        internal static void DisposeWallWrapper(IxroVo.WallWrapperHandle* handle)
        {
            DestroyVector((std.VectorBase*)handle);
        }

        /// <summary>
        /// Empty wall handle; GetInformWall returns null until a SetInformWallTarget overload fills
        /// it.
        /// </summary>
        [DebuggerStepThrough]
        internal static InformWallRef* AllocInformWallHandle(InformWallRef* handle)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        internal static InformWallRef* AllocInformWallHandle(InformWallRef* handle, IxroVo.IInformWallManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Second, independent handle to source's wall object.
        /// </summary>
        internal static InformWallRef* AllocInformWallHandle(InformWallRef* handle, InformWallRef* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Frees the wall handle and clears the slot.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreeInformWallHandle(InformWallRef* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        /// <summary>
        /// Direct overload: stores the given wall object in the existing handle.
        /// </summary>
        [DebuggerStepThrough]
        internal static InformWallRef* SetInformWallTarget(InformWallRef* handle, IxroVo.IInformWallManaged target)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        /// <summary>
        /// Slot-to-slot overload: reads source through ReadInformWall and stores that object in
        /// this slot's handle.
        /// </summary>
        internal static InformWallRef* SetInformWallTarget(InformWallRef* handle, InformWallRef* source)
        {
            IxroVo.IInformWallManaged target = ReadInformWall(source);
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        internal static IxroVo.IInformWallManaged GetInformWall(InformWallRef* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.IInformWallManaged)gcHandle.Target;
        }

        /// <summary>
        /// The rectangle family has no empty or copy form; a handle is made only for a given object
        /// and released with FreeNSRectHandle.
        /// </summary>
        internal static NSRectHandle* AllocNSRectHandle(NSRectHandle* handle, IxroVo.NSRectManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        [DebuggerStepThrough]
        internal static void FreeNSRectHandle(NSRectHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        internal static IxroVo.NSRectManaged GetNSRect(NSRectHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.NSRectManaged)gcHandle.Target;
        }

        /// <summary>
        /// Same cast as GetNSRect.
        /// </summary>
        internal static IxroVo.NSRectManaged ReadNSRect(NSRectHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.NSRectManaged)gcHandle.Target;
        }

        /// <summary>
        /// Empty return-call handle, filled later through SetReturnCallTarget.
        /// </summary>
        [DebuggerStepThrough]
        internal static NativeHandle* AllocReturnCallHandle(NativeHandle* handle)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        internal static NativeHandle* AllocReturnCallHandle(NativeHandle* handle, IxroVo.NSIWReturnCallManaged target)
        {
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Copy form for return-call slots; both resulting handles need freeing.
        /// </summary>
        internal static NativeHandle* AllocReturnCallHandle(NativeHandle* handle, NativeHandle* source)
        {
            GCHandle sourceHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)source));
            IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(sourceHandle.Target));
            *(int*)handle = pointer.ToInt32();
            return handle;
        }

        /// <summary>
        /// Frees and zeroes, so a double free throws from FromIntPtr.
        /// </summary>
        [DebuggerStepThrough]
        internal static void FreeReturnCallHandle(NativeHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Free();
            *(int*)handle = 0;
        }

        [DebuggerStepThrough]
        internal static NativeHandle* SetReturnCallTarget(NativeHandle* handle, IxroVo.NSIWReturnCallManaged target)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        /// <summary>
        /// Reads source through ReadReturnCall, then retargets this slot's handle in place.
        /// </summary>
        internal static NativeHandle* SetReturnCallTarget(NativeHandle* handle, NativeHandle* source)
        {
            IxroVo.NSIWReturnCallManaged target = ReadReturnCall(source);
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            gcHandle.Target = target;
            return handle;
        }

        internal static IxroVo.NSIWReturnCallManaged GetReturnCall(NativeHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.NSIWReturnCallManaged)gcHandle.Target;
        }

        /// <summary>
        /// Builds an iterator at the begin pointer (offset 12), bound to this vector.
        /// SetVectorIterator checks that the pointer lies inside the vector before storing it.
        /// </summary>
        internal static std.VectorRef* AssignVectorBegin(std.VectorBase* handle, std.VectorRef* result)
        {
            SetVectorIterator(result, *(NSInformViewInform***)((byte*)handle + 12), (std._Container_base_aux*)handle);
            return result;
        }

        /// <summary>
        /// Builds the end iterator at offset 16, the first unused slot. Dereferencing it fails the
        /// bounds check in GetIteratorCurrent.
        /// </summary>
        internal static std.VectorRef* AssignVectorEnd(std.VectorBase* handle, std.VectorRef* result)
        {
            SetVectorIterator(result, *(NSInformViewInform***)((byte*)handle + 16), (std._Container_base_aux*)handle);
            return result;
        }

        /// <summary>
        /// Calls _invalid_parameter_noinfo if the iterator has no container, or if its position
        /// (stored four bytes in) is at or past the container's used-end. On success it returns the
        /// position as a pointer to the element.
        /// </summary>
        internal static NSInformViewInform** GetIteratorCurrent(std.VectorIterator* handle)
        {
            if (!HasContainer((std._Iterator_base_aux*)handle))
            {
                _invalid_parameter_noinfo();
            }
            // The comparison is unsigned 32-bit. For a vector with begin B holding three pointers,
            // used-end is B+12, so positions B, B+4 and B+8 pass and B+12 fails.
            if (*(uint*)((byte*)handle + 4) >= *(uint*)((byte*)GetContainer((std._Iterator_base_aux*)handle) + 16))
            {
                _invalid_parameter_noinfo();
            }
            return *(NSInformViewInform***)((byte*)handle + 4);
        }

        /// <summary>
        /// Applies the same two checks as GetIteratorCurrent before moving, so advancing from the
        /// end position is rejected. The step is four bytes, one element pointer: from B+8 in a
        /// three-element vector it moves to B+12, the end.
        /// </summary>
        internal static std.VectorIterator* AdvanceIterator(std.VectorIterator* handle)
        {
            if (!HasContainer((std._Iterator_base_aux*)handle))
            {
                _invalid_parameter_noinfo();
            }
            if (*(uint*)((byte*)handle + 4) >= *(uint*)((byte*)GetContainer((std._Iterator_base_aux*)handle) + 16))
            {
                _invalid_parameter_noinfo();
            }
            *(int*)((byte*)handle + 4) = *(int*)((byte*)handle + 4) + 4;
            return handle;
        }

        /// <summary>
        /// Negation of IteratorEquals, so it performs the same container checks.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IteratorNotEqual(std.VectorIterator* handle, std.VectorIterator* _Right)
        {
            return !IteratorEquals(handle, _Right);
        }

        /// <summary>
        /// Releases the list through its container-base part.
        /// </summary>
        internal static void ReleaseListBase(std.ListBase* handle)
        {
            ReleaseContainerBase((std.ContainerBase*)handle);
        }

        internal static IxroVo.IInformWallManaged ReadInformWall(InformWallRef* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.IInformWallManaged)gcHandle.Target;
        }

        internal static IxroVo.NSIWReturnCallManaged ReadReturnCall(NativeHandle* handle)
        {
            GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(int*)handle));
            return (IxroVo.NSIWReturnCallManaged)gcHandle.Target;
        }

        /// <summary>
        /// All three pointers are zeroed first, so the vector is empty if the method returns false
        /// for zero capacity or leaves through ThrowLengthError. Otherwise begin and used-end both
        /// point at the new buffer, and capacity-end is begin plus four bytes per element. Returns
        /// true only when a buffer was allocated.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool ReserveVector(std.VectorBase* handle, uint _Capacity)
        {
            *(int*)((byte*)handle + 12) = 0;
            *(int*)((byte*)handle + 16) = 0;
            *(int*)((byte*)handle + 20) = 0;
            if (_Capacity == 0u)
            {
                return false;
            }
            // VectorCapacity returns the fixed limit from MaxVectorSize, so a larger request goes
            // to ThrowLengthError. For _Capacity 5 at buffer B, offsets 12, 16 and 20 end up
            // holding B, B and B+20.
            if (VectorCapacity(handle) < _Capacity)
            {
                ThrowLengthError();
            }
            else
            {
                *(int*)((byte*)handle + 12) = (int)AllocateVectorBuffer((std.NativeCopyValue*)((byte*)handle + 8), _Capacity);
                *(int*)((byte*)handle + 16) = *(int*)((byte*)handle + 12);
                *(int*)((byte*)handle + 20) = *(int*)((byte*)handle + 12) + (int)_Capacity * 4;
            }
            return true;
        }

        /// <summary>
        /// When a buffer exists, runs DestroyVectorRange over the used elements and then frees the
        /// buffer. The count it passes is capacity-end minus begin, shifted right by two for
        /// four-byte elements: a 20-byte span gives 5. The pointers are zeroed in every case, so a
        /// second call, or a call on an empty vector, frees nothing.
        /// </summary>
        internal static void ReleaseVector(std.VectorBase* handle)
        {
            if (*(int*)((byte*)handle + 12) != 0)
            {
                NSInformViewInform** first = *(NSInformViewInform***)((byte*)handle + 12);
                NSInformViewInform** last = *(NSInformViewInform***)((byte*)handle + 16);
                DestroyVectorRange(handle, first, last);
                DeallocateVector((std.NativeCopyValue*)((byte*)handle + 8), first, (uint)(*(int*)((byte*)handle + 20) - *(int*)((byte*)handle + 12) >> 2));
            }
            *(int*)((byte*)handle + 12) = 0;
            *(int*)((byte*)handle + 16) = 0;
            *(int*)((byte*)handle + 20) = 0;
        }

        /// <summary>
        /// Allocator assignment carries no state here; both overloads return handle untouched and
        /// ignore source.
        /// </summary>
        internal static std.NativeCopyValue* AssignAllocator(std.NativeCopyValue* handle)
        {
            return handle;
        }

        internal static std.NativeCopyValue* AssignAllocator(std.NativeCopyValue* handle, std.NativeCopyValue* source)
        {
            return handle;
        }

        /// <summary>
        /// Calls _invalid_parameter_noinfo when the left iterator has no container or the two
        /// belong to different containers. It then compares the positions stored four bytes into
        /// each iterator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IteratorEquals(std.VectorIterator* handle, std.VectorIterator* _Right)
        {
            if (!HasContainer((std._Iterator_base_aux*)handle) || !SameContainer((std._Iterator_base_aux*)handle, (std._Iterator_base_aux*)_Right))
            {
                _invalid_parameter_noinfo();
            }
            return *(int*)((byte*)handle + 4) == *(int*)((byte*)_Right + 4);
        }

        /// <summary>
        /// Thin wrapper that returns the result pointer so begin and end helpers can hand it
        /// straight back.
        /// </summary>
        internal static std.VectorRef* SetVectorIterator(std.VectorRef* handle, NSInformViewInform** _Ptr, std._Container_base_aux* _Pvector)
        {
            InitIteratorAt((std.VectorIterator*)handle, _Ptr, _Pvector);
            return handle;
        }

        /// <summary>
        /// Depends only on the allocator part at offset 8, not on the current buffer.
        /// </summary>
        internal static uint VectorCapacity(std.VectorBase* handle)
        {
            return MaxVectorSize((std.NativeCopyValue*)((byte*)handle + 8));
        }

        /// <summary>
        /// Converts the pointer pair to a scalar-pointer tag. The tag selects the empty
        /// DestroyRange overload below, so no element is touched.
        /// </summary>
        internal static void DestroyVectorRange(std.VectorBase* handle, NSInformViewInform** _First, NSInformViewInform** _Last)
        {
            DestroyRange(_First, _Last, (std.NativeCopyValue*)((byte*)handle + 8), ConvertPointerIteratorTag(&_First, &_Last));
        }

        /// <summary>
        /// Frees the buffer with delete; handle and count are not used.
        /// </summary>
        internal static void DeallocateVector(std.NativeCopyValue* handle, NSInformViewInform** _Ptr, uint count)
        {
            delete((void*)_Ptr);
        }

        /// <summary>
        /// Delegates to AllocateBuffer with the element count and a null hint.
        /// </summary>
        internal static NSInformViewInform** AllocateVectorBuffer(std.NativeCopyValue* handle, uint _Count)
        {
            return AllocateBuffer(_Count, null);
        }

        /// <summary>
        /// Resets the iterator through InitIteratorForward, then requires _Pvector to be non-null
        /// and _Ptr to lie between the container's begin and used-end, both ends included. The end
        /// position is therefore accepted, so end iterators can be built. Only after the check is
        /// the iterator attached to the container and the position stored four bytes in.
        /// </summary>
        internal static std.VectorIterator* InitIteratorAt(std.VectorIterator* handle, NSInformViewInform** _Ptr, std._Container_base_aux* _Pvector)
        {
            InitIteratorForward((std.IteratorRef*)handle);
            if (_Pvector == null || *(uint*)((byte*)_Pvector + 12) > (uint)_Ptr || !((uint)_Ptr <= *(uint*)((byte*)_Pvector + 16)))
            {
                _invalid_parameter_noinfo();
            }
            AdoptContainer((std._Iterator_base_aux*)handle, _Pvector);
            *(NSInformViewInform***)((byte*)handle + 4) = _Ptr;
            return handle;
        }

        /// <summary>
        /// This layer and InitIteratorBase only forward to the next level and return their own
        /// pointer; InitIteratorAux does the reset.
        /// </summary>
        internal static std.IteratorRef* InitIteratorForward(std.IteratorRef* handle)
        {
            InitIteratorBase((std.IteratorBase*)handle);
            return handle;
        }

        internal static std.IteratorBase* InitIteratorBase(std.IteratorBase* handle)
        {
            InitIteratorAux((std._Iterator_base_aux*)handle);
            return handle;
        }

        /// <summary>
        /// Ignores the allocator and returns 1073741823. The guard would pick 1 only for a zero
        /// count, and the constant is never zero.
        /// </summary>
        internal static uint MaxVectorSize(std.NativeCopyValue* handle)
        {
            uint count = 1073741823u;
            return 0u < count ? count : 1u;
        }

        /// <summary>
        /// Constructing from another allocator copies nothing and returns handle as is.
        /// </summary>
        internal static std.Allocator* ConstructAllocator(std.Allocator* handle, std.NativeCopyValue* source)
        {
            return handle;
        }

        /// <summary>
        /// Returns a default tag; it exists only to pick the DestroyRange overload by type.
        /// </summary>
        internal static std._Scalar_ptr_iterator_tag ConvertPointerIteratorTag(NSInformViewInform*** first, NSInformViewInform*** last)
        {
            std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
            return tag;
        }

        /// <summary>
        /// Empty body: the element pointers are left as they are, and only DeallocateVector
        /// releases memory.
        /// </summary>
        internal static void DestroyRange(NSInformViewInform** _First, NSInformViewInform** _Last, std.NativeCopyValue* _Al, std._Scalar_ptr_iterator_tag tag)
        {
        }

        /// <summary>
        /// Forwards to ReleaseListHandle on the same memory.
        /// </summary>
        internal static void ReleaseListStorage(std.ListBaseHandle* handle)
        {
            ReleaseListHandle((std.ListHandle*)handle);
        }

        /// <summary>
        /// No-op allocator assignments for the element buffer; both return handle unchanged.
        /// </summary>
        internal static std.NativeCopyOnly* AssignElementAllocator(std.NativeCopyOnly* handle)
        {
            return handle;
        }

        internal static std.NativeCopyOnly* AssignElementAllocator(std.NativeCopyOnly* handle, std.NativeCopyOnly* source)
        {
            return handle;
        }

        /// <summary>
        /// Returns zero when begin (offset 12) is null. Otherwise it returns the byte span from
        /// begin to offset 20 divided by the 28-byte element size. After ReserveElementVector with
        /// 3, offset 20 is begin plus 84, so this yields 3.
        /// </summary>
        internal static uint ElementVectorSize(std.NativeBuffer* handle)
        {
            int count;
            if (*(int*)((byte*)handle + 12) == 0)
            {
                count = 0;
            }
            else
            {
                count = (*(int*)((byte*)handle + 20) - *(int*)((byte*)handle + 12)) / 28;
            }
            return (uint)count;
        }

        /// <summary>
        /// Begin iterator over 28-byte elements, with this buffer as its container.
        /// </summary>
        internal static std.ElementIterator* CopyVectorBegin(std.NativeBuffer* handle, std.ElementIterator* result)
        {
            SetIteratorPosition(result, *(std.VectorElement**)((byte*)handle + 12), (std._Container_base_aux*)handle);
            return result;
        }

        /// <summary>
        /// Both end overloads read the same offset-16 pointer and differ only in the iterator type
        /// they fill in.
        /// </summary>
        internal static std.ElementRef* CopyVectorEnd(std.NativeBuffer* handle, std.ElementRef* result)
        {
            SetIteratorPointer(result, *(std.VectorElement**)((byte*)handle + 16), (std._Container_base_aux*)handle);
            return result;
        }

        internal static std.ElementIterator* CopyVectorEnd(std.NativeBuffer* handle, std.ElementIterator* result)
        {
            SetIteratorPosition(result, *(std.VectorElement**)((byte*)handle + 16), (std._Container_base_aux*)handle);
            return result;
        }

        /// <summary>
        /// Divides the span from begin (offset 12) to offset 16 by 28. Right after
        /// ReserveElementVector both offsets hold the same pointer, so this is 0.
        /// </summary>
        internal static uint ElementVectorCapacity(std.NativeBuffer* handle)
        {
            return (uint)((*(int*)((byte*)handle + 16) - *(int*)((byte*)handle + 12)) / 28);
        }

        /// <summary>
        /// Same flow as ReserveVector, but with 28-byte elements and GetMaxSize as the limit. For
        /// _Capacity 3 at buffer B, the offsets hold B, B and B+84. Zeroing first leaves an empty
        /// buffer when the method returns false or throws through ThrowElementLengthError.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool ReserveElementVector(std.NativeBuffer* handle, uint _Capacity)
        {
            *(int*)((byte*)handle + 12) = 0;
            *(int*)((byte*)handle + 16) = 0;
            *(int*)((byte*)handle + 20) = 0;
            if (_Capacity == 0u)
            {
                return false;
            }
            if (GetMaxSize(handle) < _Capacity)
            {
                ThrowElementLengthError();
            }
            else
            {
                *(int*)((byte*)handle + 12) = (int)AllocateElements((std.NativeCopyOnly*)((byte*)handle + 8), _Capacity);
                *(int*)((byte*)handle + 16) = *(int*)((byte*)handle + 12);
                *(int*)((byte*)handle + 20) = *(int*)((byte*)handle + 12) + (int)_Capacity * 28;
            }
            return true;
        }

        /// <summary>
        /// Destroys the elements in the used range before freeing, then zeroes the pointers. The
        /// count handed to DeallocateElements is the span from offset 12 to offset 20 divided by
        /// 28.
        /// </summary>
        internal static void ReleaseElementVector(std.NativeBuffer* handle)
        {
            if (*(int*)((byte*)handle + 12) != 0)
            {
                std.VectorElement* first = *(std.VectorElement**)((byte*)handle + 12);
                std.VectorElement* last = *(std.VectorElement**)((byte*)handle + 16);
                DestroyRange(handle, first, last);
                DeallocateElements((std.NativeCopyOnly*)((byte*)handle + 8), first, (uint)((*(int*)((byte*)handle + 20) - *(int*)((byte*)handle + 12)) / 28));
            }
            *(int*)((byte*)handle + 12) = 0;
            *(int*)((byte*)handle + 16) = 0;
            *(int*)((byte*)handle + 20) = 0;
        }

        /// <summary>
        /// Fills _Count copies of _Val starting at _Ptr and returns the address just past them, 28
        /// bytes per element: inserting 2 returns _Ptr + 56. Room must already exist at _Ptr, since
        /// this method does not move offsets 16 or 20.
        /// </summary>
        internal static std.VectorElement* InsertElements(std.NativeBuffer* handle, std.VectorElement* _Ptr, uint _Count, std.VectorElement* _Val)
        {
            FillElements(_Ptr, _Count, _Val, (std.NativeCopyOnly*)((byte*)handle + 8));
            return (std.VectorElement*)((byte*)_Ptr + (int)(_Count * 28u));
        }

        /// <summary>
        /// Frees the element buffer with delete; handle and count are not used.
        /// </summary>
        internal static void DeallocateElements(std.NativeCopyOnly* handle, std.VectorElement* _Ptr, uint count)
        {
            delete((void*)_Ptr);
        }

        /// <summary>
        /// Delegates to AllocateElementBuffer with the count and a null hint.
        /// </summary>
        internal static std.VectorElement* AllocateElements(std.NativeCopyOnly* handle, uint _Count)
        {
            return AllocateElementBuffer(_Count, null);
        }
    }
#pragma warning restore 1591
