// Stand-in for the C and C++ runtime functions (CRT, STL, ATL, MFC, OLE, GDI+) that Module1 calls
// into: native memory, iterator and tree links, BSTR and VARIANT helpers, error raising.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using ATL;
using IxroVo;
using std;

internal unsafe partial class Module1
{
    static readonly HashSet<IntPtr> s_Heap = new HashSet<IntPtr>();
    static readonly int P = IntPtr.Size;

    // operator new: zeroed native memory, remembered so delete frees only what new gave.
    internal static void* @new(uint size)
    {
        IntPtr p = Marshal.AllocHGlobal((int)Math.Max(size, 1u));
        // Unlike the real operator new, which leaves new memory uninitialized, this stub zeroes
        // every byte, so a read before any write sees zero here.
        Zero((void*)p, Math.Max(size, 1u));
        lock (s_Heap) s_Heap.Add(p);
        return (void*)p;
    }

    internal static void* @new(uint size, void* where) => where;
    static void Zero(void* p, long n) { for (long i = 0; i < n; i++) ((byte*)p)[i] = 0; }

    internal static void delete(void* p)
    {
        if (p == null) return;
        ReleaseEngineObject(p);
        bool own;
        lock (s_Heap) own = s_Heap.Remove((IntPtr)p);
        if (own) Marshal.FreeHGlobal((IntPtr)p);
    }

    /// <summary>
    /// The CRT's default invalid-parameter handler ends the process; this stub only writes a trace
    /// message and returns, so the caller carries on.
    /// </summary>
    internal static void _invalid_parameter_noinfo() => Trace.TraceError("IxroVo: invalid parameter passed to a C runtime function");
    internal static void ThrowLengthError() => throw new ArgumentOutOfRangeException("_Capacity", "vector<T> too long");
    internal static void ThrowElementLengthError() => throw new ArgumentOutOfRangeException("_Capacity", "vector<T> too long");
    internal static void AfxThrowMemoryException() => throw new OutOfMemoryException();
    internal static void AfxThrowOleException(int hr) => throw new COMException("OLE error", hr);
    internal static void _com_issue_error(int hr) => throw new COMException("COM error", hr);
    /// <summary>
    /// The file-name argument is ignored here and goes into no exception, unlike MFC's archive
    /// exception, which records the archive name.
    /// </summary>
    internal static void AfxThrowArchiveException(int cause, int fileName) => throw new System.IO.IOException("archive exception, cause " + cause);

    // Checked iterators: the owning container sits in the first slot, the position after it.
    internal static bool bhe(_Iterator_base_aux* it) => HasContainer(it);
    internal static bool HasContainer(_Iterator_base_aux* it) => *(void**)it != null;
    internal static _Container_base_aux* bkq(_Iterator_base_aux* it) => GetContainer(it);
    internal static _Container_base_aux* GetContainer(_Iterator_base_aux* it) => *(_Container_base_aux**)it;
    internal static bool SameContainer(_Iterator_base_aux* a, _Iterator_base_aux* b) => *(void**)a == *(void**)b;
    internal static void AdoptContainer(_Iterator_base_aux* it, _Container_base_aux* c) => *(_Container_base_aux**)it = c;
    internal static void InitIteratorAux(_Iterator_base_aux* it) => *(void**)it = null;
    static void SetIter(void* it, void* pos, _Container_base_aux* c) { AdoptContainer((_Iterator_base_aux*)it, c); *(void**)((byte*)it + 4) = pos; }
    internal static void MakeIterator(ExportIterator* it, int pos, _Container_base_aux* c) => SetIter(it, (void*)(IntPtr)pos, c);
    internal static void SetIteratorPosition(ElementIterator* it, VectorElement* pos, _Container_base_aux* c) => SetIter(it, pos, c);
    internal static void SetIteratorPointer(ElementRef* it, VectorElement* pos, _Container_base_aux* c) => SetIter(it, pos, c);
    internal static void InitConstIterator(NodeList.const_iterator* it, yl._Node* node, NodeList* list) => SetIter(it, node, (_Container_base_aux*)list);
    internal static void InitIteratorFrom(ObjectIteratorBase* it, Obj* pos, _Container_base_aux* c) => SetIter(it, pos, c);
    internal static void ClearConstIterator(NodeMap.const_iterator* it) => DecrementMapConstIterator(it);
    internal static void ClearTreeConstIterator(NodeList.const_iterator* it) => DecrementListConstIterator(it);
    internal static void ReleaseContainerBase(ContainerBase* c) => *(void**)c = null;
    internal static void ReleaseListHandle(ListHandle* c) => *(void**)c = null;
    internal static void AddRefListBase(ListBase* h) { if (*(int**)h != null) Interlocked.Increment(ref **(int**)h); }
    internal static int InterlockedIncrement(int* p) => Interlocked.Increment(ref *p);

    // Tree nodes: left, parent and right links, then the colour and head-node flags.
    internal static yl._Node** GetLeftLink(yl._Node* n) => (yl._Node**)n;
    internal static yl._Node** GetParentLink(yl._Node* n) => (yl._Node**)((byte*)n + P);
    internal static yl._Node** GetRightLink(yl._Node* n) => (yl._Node**)((byte*)n + 2 * P);
    internal static sbyte* GetNodeColor(yl._Node* n) => (sbyte*)((byte*)n + 3 * P);
    internal static yl._Node** GetRootSlot(NodeList* h) => (yl._Node**)((byte*)*(void**)((byte*)h + 4) + P);
    internal static yl._Node* GetMinNode(yl._Node* n) { while (*GetNodeColor(*GetLeftLink(n)) == 0) n = *GetLeftLink(n); return n; }
    internal static fh._Node** bja(fh._Node* n) => (fh._Node**)n;
    internal static fh._Node** bjb(fh._Node* n) => (fh._Node**)((byte*)n + P);
    internal static fh._Node** bjc(fh._Node* n) => (fh._Node**)((byte*)n + 2 * P);
    internal static sbyte* biz(fh._Node* n) => (sbyte*)((byte*)n + 3 * P + 1);
    internal static fh._Node* bjh(fh._Node* n) { while (*biz(*bjc(n)) == 0) n = *bjc(n); return n; }
    internal static yl._Node* cdk(uint count, yl._Node* hint) => (yl._Node*)@new(count * 72u);
    internal static void byr(NodeValueStorage* v) => crw((Obj*)v);

    // Engine values (Obj, 24 bytes) hold a handle to the value they carry.
    internal static void ceh(Obj* p, Obj* val) { *(IntPtr*)p = IntPtr.Zero; CombineObjects(p, val); }
    internal static void CombineObjects(Obj* dst, Obj* src)
    {
        if (dst == src) return;
        crw(dst);
        IntPtr h = *(IntPtr*)src;
        *(IntPtr*)dst = h == IntPtr.Zero ? h : GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(h).Target));
    }
    internal static void crw(Obj* p)
    {
        IntPtr h = *(IntPtr*)p;
        if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free();
        *(IntPtr*)p = IntPtr.Zero;
    }
    internal static Obj* cdv(Obj* first, Obj* last, Obj* dest, NativeValueThird* al)
    {
        for (; first != last; first = (Obj*)((byte*)first + 24), dest = (Obj*)((byte*)dest + 24)) ceh(dest, first);
        return dest;
    }
    internal static Obj* cdp(ObjectIteratorBase first, ObjectIteratorBase last, Obj* dest, NativeValueThird* al)
        => cdv(GetIteratorPointer(&first), GetIteratorPointer(&last), dest, al);
    internal static Obj* cel(Obj* first, Obj* last, Obj* dest, NativeValueThird* al)
    {
        for (; first != last; first = (Obj*)((byte*)first + 24), dest = (Obj*)((byte*)dest + 24))
        { *(IntPtr*)dest = *(IntPtr*)first; *(IntPtr*)first = IntPtr.Zero; }
        return dest;
    }

    // Vectors: first, last and end of storage at offsets 12, 16 and 20.
    internal static NSInformViewInform** AllocateBuffer(uint count, NSInformViewInform** hint) => (NSInformViewInform**)@new(count * (uint)P);
    internal static VectorElement* AllocateElementBuffer(uint count, VectorElement* hint) => (VectorElement*)@new(count * 28u);
    internal static void FillElements(VectorElement* p, uint count, VectorElement* val, NativeCopyOnly* al)
    {
        for (uint i = 0; i < count; i++) Buffer.MemoryCopy(val, (byte*)p + i * 28, 28, 28);
    }
    internal static uint GetMaxSize(NativeBuffer* h) => uint.MaxValue / 28u;
    /// <summary>
    /// A real vector runs each element's destructor over the range; this stub only zeroes the bytes
    /// from first up to last.
    /// </summary>
    internal static void DestroyRange(NativeBuffer* h, VectorElement* first, VectorElement* last)
        => Zero(first, (byte*)last - (byte*)first);
    internal static void ConstructVector(VectorBase* h) { *(int*)((byte*)h + 12) = 0; *(int*)((byte*)h + 16) = 0; *(int*)((byte*)h + 20) = 0; }
    internal static void DestroyVector(VectorBase* h) => ReleaseVector(h);
    internal static void InitializeExportVector(ExportVector* h) => Zero(h, 24);
    internal static void DestroyExportVector(ExportVector* h) { delete((void*)(IntPtr)(*(int*)((byte*)h + 12))); InitializeExportVector(h); }
    internal static void CopyNativeCopyable(NativeCopyable* target, NativeCopyable* source) => *(byte*)target = *(byte*)source;

    // Handles kept in a four-byte native slot, as the other handle helpers do.
    internal static NativeValueA* CopyNativeValueA(NativeValueA* h, NativeValueA* r)
    {
        *(void**)h = ((IntPtr)GCHandle.Alloc(((GCHandle)new IntPtr(*(void**)r)).Target)).ToPointer();
        return h;
    }
    internal static void ReleaseNativeValueA(NativeValueA* h) { ((GCHandle)new IntPtr(*(void**)h)).Free(); *(void**)h = null; }

    // ATL, OLE and MFC.
    internal static void InitializeUnknownPtrBase(UnknownPtrBase* h, IUnknown* lp) { *(IUnknown**)h = lp; if (lp != null) Marshal.AddRef((IntPtr)lp); }
    internal static void InitializeTypedComPtrBase(TypedComPtrBase* h, IUnknown* lp) => InitializeUnknownPtrBase((UnknownPtrBase*)h, lp);
    internal static void ReleaseUnknownPtrBase(UnknownPtrBase* h) { IUnknown* p = *(IUnknown**)h; *(IUnknown**)h = null; if (p != null) Marshal.Release((IntPtr)p); }
    /// <summary>
    /// The Windows call releases what the critical section holds; this stub only zeroes 24 bytes of
    /// it.
    /// </summary>
    internal static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* cs) => Zero(cs, 24);
    internal static uint SysStringByteLen(int bstr) => bstr == 0 ? 0u : *(uint*)((IntPtr)bstr - 4);
    internal static char* SysAllocStringByteLen(int psz, uint len)
    {
        byte* p = (byte*)@new(len + 6);
        *(uint*)p = len;
        if (psz != 0) Buffer.MemoryCopy((void*)(IntPtr)psz, p + 4, len, len);
        return (char*)(p + 4);
    }
    /// <summary>
    /// The OLE VariantCopy clears the destination first and copies a string or interface it holds;
    /// this stub copies 16 raw bytes and always reports success.
    /// </summary>
    internal static int VariantCopy(tagVARIANT* dst, tagVARIANT* src) { Buffer.MemoryCopy(src, dst, 16, 16); return 0; }
    internal static void VariantInit(tagVARIANT* v) => *(short*)v = 0;
    internal static Gdiplus.Status GdipCloneStringFormat(int format, Gdiplus.GpStringFormat** clone)
    {
        if (format == 0 || clone == null) return Gdiplus.Status.InvalidParameter;
        *clone = (Gdiplus.GpStringFormat*)@new(32);
        Buffer.MemoryCopy((void*)(IntPtr)format, *clone, 32, 32);
        return Gdiplus.Status.Ok;
    }
    internal static void CreateCollection(NativeCollection* c) => Zero(c, 4);
    // The archive reads from its buffer: current position at offset 32, end after it.
    internal static uint ReadArchive(CArchive* ar, void* buf, uint count)
    {
        byte** cur = (byte**)((byte*)ar + 32), end = (byte**)((byte*)ar + 32 + P);
        // MFC's CArchive::Read refills its buffer from the file when the buffer runs out; this
        // stub reads only what the buffer still holds, so n can be below count, for example 3 when
        // 10 are asked and 3 remain.
        uint n = (uint)Math.Min(count, (long)(*end - *cur));
        Buffer.MemoryCopy(*cur, buf, count, n);
        *cur += n;
        return n;
    }
}
