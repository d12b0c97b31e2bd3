/*
 * These helpers back native tree and array containers and connect native wrapper objects to
 * managed objects through GCHandle slots. Tree iterators step backward by following node links and
 * checking a per-node flag, where a nonzero flag marks a node the walk must not stop on. Object
 * ranges are handled as packed 24-byte elements, copied, filled or torn down by stepping raw
 * pointers. Each wrapper slot stores one GCHandle as a raw pointer in its first word. Create
 * allocates that handle, Copy makes a second handle to the same target, Set and Assign retarget
 * it, Get reads it, and Free releases it and nulls the slot, so a slot must be created before any
 * other call and left alone after Free.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class Module1
{
  /// <summary>
  /// Fills the iterator at h from the node and list through InitConstIterator and returns h, so the
  /// call can be chained.
  /// </summary>
  internal static unsafe std.NodeList.iterator* InsertListNode(std.NodeList.iterator* h, std.yl._Node* _Pnode, std.NodeList* _Plist)
  {
    Module1.InitConstIterator((std.NodeList.const_iterator*) h, _Pnode, _Plist);
    return h;
  }

  /// <summary>
  /// Sets up the iterator at h from the element pointer and owning container, then returns h for
  /// chaining.
  /// </summary>
  internal static unsafe std.ObjectVector* InsertObjectAt(std.ObjectVector* h, IxroVo.Obj* _Ptr, std._Container_base_aux* _Pvector)
  {
    Module1.InitIteratorFrom((std.ObjectIteratorBase*) h, _Ptr, _Pvector);
    return h;
  }

  /// <summary>
  /// The size limit comes from the helper sub-object that starts 20 bytes into the map.
  /// </summary>
  internal static unsafe uint GetMaxSize(std.NodeMap* h)
  {
    uint num = Module1.GetNodeSizeLimit((std.NativeCopyable*) ((nint) h + 20));
    return num;
  }

  /// <summary>
  /// A node's value begins 64 bytes past the node's start, so callers get a byte pointer to that
  /// spot and not to the node header.
  /// </summary>
  internal static unsafe sbyte* GetNodeValueAddress(std.yl._Node* _Pnode) => (sbyte*) ((nint) _Pnode + 64 /*0x40*/);

  internal static unsafe uint GetMaxElementCount(std.NodeList* h)
  {
    uint num = Module1.GetElementSizeLimit((std.NativeValueSecond*) ((nint) h + 20));
    return num;
  }

  /// <summary>
  /// In this code the right link is the upward pointer: the root test and the child comparisons
  /// both read it as the parent. The node under the parent link (pnode) takes _Wherenode's place.
  /// pnode's left subtree moves into _Wherenode's parent-link slot. _Wherenode then becomes pnode's
  /// left child, and pnode becomes _Wherenode's parent.
  /// </summary>
  internal static unsafe void RotateLeft(std.NodeList* h, std.yl._Node* _Wherenode)
  {
    std.yl._Node* pnode = *Module1.GetParentLink(_Wherenode);
    *Module1.GetParentLink(_Wherenode) = *Module1.GetLeftLink(pnode);
    // The child's upward pointer is updated only when its flag is zero; a flagged node is shared
    // and is never repointed.
    if (*Module1.GetNodeColor(*Module1.GetLeftLink(pnode)) == 0)
      *Module1.GetRightLink(*Module1.GetLeftLink(pnode)) = _Wherenode;
    *Module1.GetRightLink(pnode) = *Module1.GetRightLink(_Wherenode);
    // Whatever slot held _Wherenode must now point at pnode: the list's root slot, or the matching
    // child link of the old parent.
    if (_Wherenode == *Module1.GetRootSlot(h))
      *Module1.GetRootSlot(h) = pnode;
    else if (_Wherenode == *Module1.GetLeftLink(*Module1.GetRightLink(_Wherenode)))
      *Module1.GetLeftLink(*Module1.GetRightLink(_Wherenode)) = pnode;
    else
      *Module1.GetParentLink(*Module1.GetRightLink(_Wherenode)) = pnode;
    *Module1.GetLeftLink(pnode) = _Wherenode;
    *Module1.GetRightLink(_Wherenode) = pnode;
  }

  /// <summary>
  /// This mirrors RotateRight's sibling, with the left and parent links swapped. The node under the
  /// left link is lifted, its parent-link subtree moves across to _Wherenode, and _Wherenode ends
  /// up beneath it with the right link again used as the upward pointer.
  /// </summary>
  internal static unsafe void RotateRight(std.NodeList* h, std.yl._Node* _Wherenode)
  {
    std.yl._Node* pnode = *Module1.GetLeftLink(_Wherenode);
    *Module1.GetLeftLink(_Wherenode) = *Module1.GetParentLink(pnode);
    // Only a child whose flag is zero gets its upward link repointed at _Wherenode.
    if (*Module1.GetNodeColor(*Module1.GetParentLink(pnode)) == 0)
      *Module1.GetRightLink(*Module1.GetParentLink(pnode)) = _Wherenode;
    *Module1.GetRightLink(pnode) = *Module1.GetRightLink(_Wherenode);
    // The slot that referred to _Wherenode is redirected to pnode, whether that slot is the root
    // or a child link in the former parent.
    if (_Wherenode == *Module1.GetRootSlot(h))
      *Module1.GetRootSlot(h) = pnode;
    else if (_Wherenode == *Module1.GetParentLink(*Module1.GetRightLink(_Wherenode)))
      *Module1.GetParentLink(*Module1.GetRightLink(_Wherenode)) = pnode;
    else
      *Module1.GetLeftLink(*Module1.GetRightLink(_Wherenode)) = pnode;
    *Module1.GetParentLink(pnode) = _Wherenode;
    *Module1.GetRightLink(_Wherenode) = pnode;
  }

  /// <summary>
  /// The allocator at h is not read; only _Count is passed on to cdk, with a typed null that picks
  /// the node type.
  /// </summary>
  internal static unsafe std.yl._Node* AllocateNodes(std.NodeAllocatorBase* h, uint _Count)
  {
    std.yl._Node* x4 = Module1.cdk(_Count, (std.yl._Node*) null);
    return x4;
  }

  /// <summary>
  /// The allocator reference is ignored, and both pointers go straight to AllocateNodePointerCopy.
  /// </summary>
  internal static unsafe void CopyNodePointer(std.NodeAllocatorRef* h, std.yl._Node** _Ptr, std.yl._Node** _Val)
  {
    Module1.AllocateNodePointerCopy(_Ptr, _Val);
  }

  /// <summary>
  /// The guard keeps the result at least 1 even if the constant were zero; since the constant is
  /// nonzero, it is returned unchanged.
  /// </summary>
  internal static unsafe uint GetMaxAllocationCount(std.NativeValueThird* h)
  {
    uint count = 178956970U;
    uint num = 0U < count ? count : 1U;
    return num;
  }

  /// <summary>
  /// Steps a map iterator back one node. The current node pointer lives 4 bytes into the iterator,
  /// and the iterator is first checked with bhe. Three cases follow, chosen by the flag that biz
  /// reads.
  /// </summary>
  internal static unsafe void DecrementMapConstIterator(std.NodeMap.const_iterator* h)
  {
    if (!Module1.bhe((std._Iterator_base_aux*) h))
      _invalid_parameter_noinfo();
    // The current node is flagged, so the step goes through bjc. If that lands on another flagged
    // node there is nothing before it, and an invalid parameter is reported.
    if (*Module1.biz(*(std.fh._Node**) ((nint) h + 4)) != 0)
    {
      *(std.fh._Node**) ((nint) h + 4) = *Module1.bjc(*(std.fh._Node**) ((nint) h + 4));
      if (*Module1.biz(*(std.fh._Node**) ((nint) h + 4)) != 0)
        _invalid_parameter_noinfo();
    }
    else if (*Module1.biz(*Module1.bja(*(std.fh._Node**) ((nint) h + 4))) == 0)
    {
      *(std.fh._Node**) ((nint) h + 4) = Module1.bjh(*Module1.bja(*(std.fh._Node**) ((nint) h + 4)));
    }
    else
    {
      // Otherwise the walk climbs through bjb for as long as the current node is the bja child of
      // the node above it. The first ancestor reached from the other side is the result.
      std.fh._Node* fhNodePtr;
      while (true)
      {
        fhNodePtr = *Module1.bjb(*(std.fh._Node**) ((nint) h + 4));
        if (*Module1.biz(fhNodePtr) != 0 || *(std.fh._Node**) ((nint) h + 4) != *Module1.bja(fhNodePtr))
          break;
        *(std.fh._Node**) ((nint) h + 4) = fhNodePtr;
      }
      // If the climb stopped on a flagged node, there is no earlier element, so an invalid
      // parameter is reported instead of moving.
      if (*Module1.biz(*(std.fh._Node**) ((nint) h + 4)) != 0)
        _invalid_parameter_noinfo();
      else
        *(std.fh._Node**) ((nint) h + 4) = fhNodePtr;
    }
  }

  /// <summary>
  /// Works the same way as the map decrement, using the named link accessors. The node pointer sits
  /// at offset 4, and GetNodeColor supplies the flag that picks the case.
  /// </summary>
  internal static unsafe void DecrementListConstIterator(std.NodeList.const_iterator* h)
  {
    if (!Module1.bhe((std._Iterator_base_aux*) h))
      _invalid_parameter_noinfo();
    // Starting from a flagged node, the step follows the parent link. Landing on a second flagged
    // node means the sequence is empty at that point.
    if (*Module1.GetNodeColor(*(std.yl._Node**) ((nint) h + 4)) != 0)
    {
      *(std.yl._Node**) ((nint) h + 4) = *Module1.GetParentLink(*(std.yl._Node**) ((nint) h + 4));
      if (*Module1.GetNodeColor(*(std.yl._Node**) ((nint) h + 4)) != 0)
        _invalid_parameter_noinfo();
    }
    else if (*Module1.GetNodeColor(*Module1.GetLeftLink(*(std.yl._Node**) ((nint) h + 4))) == 0)
    {
      *(std.yl._Node**) ((nint) h + 4) = Module1.GetMinNode(*Module1.GetLeftLink(*(std.yl._Node**) ((nint) h + 4)));
    }
    else
    {
      // Climbs through the right (upward) link while the current node is its parent's left child.
      // The loop stops at the first parent reached from a non-left side, or at a flagged node.
      std.yl._Node* ylNodePtr;
      while (true)
      {
        ylNodePtr = *Module1.GetRightLink(*(std.yl._Node**) ((nint) h + 4));
        if (*Module1.GetNodeColor(ylNodePtr) != 0 || *(std.yl._Node**) ((nint) h + 4) != *Module1.GetLeftLink(ylNodePtr))
          break;
        *(std.yl._Node**) ((nint) h + 4) = ylNodePtr;
      }
      // Moves only when the climb ended on an unflagged node; otherwise it reports an invalid
      // parameter.
      if (*Module1.GetNodeColor(*(std.yl._Node**) ((nint) h + 4)) != 0)
        _invalid_parameter_noinfo();
      else
        *(std.yl._Node**) ((nint) h + 4) = ylNodePtr;
    }
  }

  /// <summary>
  /// Calls ClearConstIterator on the same memory, viewed as a const_iterator, and returns the
  /// iterator so the call can be chained.
  /// </summary>
  internal static unsafe std.NodeMap.iterator* DecrementMapIterator(std.NodeMap.iterator* h)
  {
    Module1.ClearConstIterator((std.NodeMap.const_iterator*) h);
    std.NodeMap.iterator* iteratorPtr = h;
    return iteratorPtr;
  }

  /// <summary>
  /// Runs ClearTreeConstIterator on h through the const_iterator view and returns h.
  /// </summary>
  internal static unsafe std.NodeList.iterator* DecrementListIterator(std.NodeList.iterator* h)
  {
    Module1.ClearTreeConstIterator((std.NodeList.const_iterator*) h);
    std.NodeList.iterator* iteratorPtr = h;
    return iteratorPtr;
  }

  /// <summary>
  /// Moves the iterator by _Off elements through AdvanceObjectIterator and returns h itself.
  /// </summary>
  internal static unsafe std.ObjectVector* OffsetObjectIterator(std.ObjectVector* h, int _Off)
  {
    Module1.AdvanceObjectIterator((std.ObjectIteratorBase*) h, _Off);
    std.ObjectVector* yoPtr = h;
    return yoPtr;
  }

  /// <summary>
  /// The ternary holds the result at 1 or more; with this nonzero constant it returns the constant
  /// itself.
  /// </summary>
  internal static unsafe uint GetNodeSizeLimit(std.NativeCopyable* h)
  {
    uint count = 76695844U;
    uint num = 0U < count ? count : 1U;
    return num;
  }

  /// <summary>
  /// Same floor-of-one guard as the other limit helpers, applied to this constant.
  /// </summary>
  internal static unsafe uint GetElementSizeLimit(std.NativeValueSecond* h)
  {
    uint count = 89478485U;
    uint num = 0U < count ? count : 1U;
    return num;
  }

  /// <summary>
  /// Moves the element pointer stored at offset 4 by _Off whole 24-byte elements. First it
  /// validates the iterator with bhe.
  /// </summary>
  internal static unsafe std.ObjectIteratorBase* AdvanceObjectIterator(std.ObjectIteratorBase* h, int _Off)
  {
    if (!Module1.bhe((std._Iterator_base_aux*) h))
      _invalid_parameter_noinfo();
    // The new address is checked as an unsigned value against the bounds held 12 and 16 bytes into
    // the container returned by bkq. Example: pointer 1000 and _Off 2 give 1048, which passes when
    // the lower bound is 1048 or less and the upper bound is 1048 or more, so one past the end is
    // allowed.
    if ((uint) (*(int*) ((nint) h + 4) + _Off * 24) > *(uint*) ((nint) Module1.bkq((std._Iterator_base_aux*) h) + 16) || (uint) (*(int*) ((nint) h + 4) + _Off * 24) < *(uint*) ((nint) Module1.bkq((std._Iterator_base_aux*) h) + 12))
      _invalid_parameter_noinfo();
    *(int*) ((nint) h + 4) += _Off * 24;
    std.ObjectIteratorBase* xtPtr = h;
    return xtPtr;
  }

  /// <summary>
  /// Copies the iterator range into raw storage at _Ptr through cdp, using the allocator that sits
  /// 8 bytes into the vector.
  /// </summary>
  internal static unsafe IxroVo.Obj* UninitCopyRangeToNode(std.ObjectVectorBase* h, std.ObjectIteratorBase _First, std.ObjectIteratorBase _Last, IxroVo.Obj* _Ptr)
  {
    return Module1.cdp(_First, _Last, _Ptr, (std.NativeValueThird*) ((nint) h + 8));
  }

  /// <summary>
  /// Rebinding needs no work: the same allocator reference is returned, and m only selects the
  /// overload.
  /// </summary>
  internal static unsafe std.NodeAllocatorRef* BindAllocatorRef(std.NodeAllocatorRef* h, std.NativeValueSecond* m) => h;

  /// <summary>
  /// Passes flag 0, so the node's value is destroyed but the node memory is not released.
  /// </summary>
  internal static unsafe void DestroyNode(std.yl._Node* _Ptr) => Module1.DeallocateNode(_Ptr, 0U);

  internal static unsafe void ReleaseNodePointer(std.yl._Node** _Ptr)
  {
  }

  /// <summary>
  /// Copies the pointer range into uninitialized storage at _Ptr through cdv, with the allocator at
  /// offset 8 of h.
  /// </summary>
  internal static unsafe IxroVo.Obj* UninitCopyRangeToObjects(std.ObjectVectorBase* h, IxroVo.Obj* _First, IxroVo.Obj* _Last, IxroVo.Obj* _Ptr)
  {
    return Module1.cdv(_First, _Last, _Ptr, (std.NativeValueThird*) ((nint) h + 8));
  }

  /// <summary>
  /// Returns the allocator unchanged; m is only an overload selector.
  /// </summary>
  internal static unsafe std.Allocator* BindAllocator(std.Allocator* h, std.NativeValueThird* m) => h;

  /// <summary>
  /// Returns the node allocator unchanged, without reading m.
  /// </summary>
  internal static unsafe std.NodeAllocatorBase* BindNodeAllocator(std.NodeAllocatorBase* h, std.NativeValueSecond* m) => h;

  internal static unsafe void AllocateNodePointerCopy(std.yl._Node** _Ptr, std.yl._Node** _Val)
  {
    std.yl._Node** voidPtr = (std.yl._Node**) Module1.@new(4U, (void*) _Ptr);
    if (voidPtr == null)
      return;
    *voidPtr = *_Val;
  }

  /// <summary>
  /// Identity rebind: h comes back untouched.
  /// </summary>
  internal static unsafe std.Allocator* RebindAllocator(std.Allocator* h, std.NativeValueSecond* m) => h;

  /// <summary>
  /// Bit 0 of m decides whether the node memory is also deleted after its value is torn down. For
  /// example, m = 1 destroys and deletes, while m = 0 (used by DestroyNode) only destroys. h is
  /// returned either way.
  /// </summary>
  internal static unsafe void* DeallocateNode(std.yl._Node* h, uint m)
  {
    Module1.DestroyNodeValue(h);
    if (((int) m & 1) != 0)
      Module1.delete((void*) h);
    void* voidPtr = (void*) h;
    return voidPtr;
  }

  /// <summary>
  /// The storage passed to byr starts 16 bytes into the node.
  /// </summary>
  internal static unsafe void DestroyNodeValue(std.yl._Node* h) => Module1.byr((std.NodeValueStorage*) ((nint) h + 16));

  /// <summary>
  /// The unchecked overload simply dereferences the iterator; the tag only selects that overload.
  /// </summary>
  internal static unsafe IxroVo.Obj* UnwrapUncheckedIterator(IxroVo.Obj** _It)
  {
    IxroVo.Obj* objPtr = Module1.UnwrapUncheckedIteratorTagged(_It, new std._Unchanged_checked_iterator_base_type_tag());
    return objPtr;
  }

  /// <summary>
  /// The iterator arguments are ignored; h is returned so the random-access path is chosen.
  /// </summary>
  internal static unsafe std.random_access_iterator_tag* SelectRandomAccessTag(
    std.random_access_iterator_tag* h,
    IxroVo.Obj** m,
    IxroVo.Obj** n)
  {
    std.random_access_iterator_tag* accessIteratorTagPtr = h;
    return accessIteratorTagPtr;
  }

  /// <summary>
  /// The returned empty tag routes calls to the _Nonscalar_ptr_iterator_tag overloads, such as
  /// DestroyRange.
  /// </summary>
  internal static unsafe std._Nonscalar_ptr_iterator_tag SelectNonscalarTag(
    IxroVo.Obj** h,
    IxroVo.Obj** m)
  {
    std._Nonscalar_ptr_iterator_tag ptrIteratorTag = new std._Nonscalar_ptr_iterator_tag();
    return ptrIteratorTag;
  }

  /// <summary>
  /// Destroys each element from _First up to _Last, stepping 24 bytes at a time. An empty range
  /// does nothing, and _Last must sit a whole number of elements after _First, or the loop never
  /// meets it.
  /// </summary>
  internal static unsafe void DestroyRange(
    IxroVo.Obj* _First,
    IxroVo.Obj* _Last,
    std.NativeValueThird* _Al,
    std._Nonscalar_ptr_iterator_tag __unnamed003)
  {
    while (_First != _Last)
    {
      Module1.DestroyObjectAt(_Al, _First);
      _First = (IxroVo.Obj*) ((nint) _First + 24);
    }
  }

  /// <summary>
  /// Calls CombineObjects(element, _Val) on each 24-byte slot in [_First, _Last). _Val is always
  /// the second argument.
  /// </summary>
  internal static unsafe void FillRange(IxroVo.Obj* _First, IxroVo.Obj* _Last, IxroVo.Obj* _Val)
  {
    while (_First != _Last)
    {
      Module1.CombineObjects(_First, _Val);
      _First = (IxroVo.Obj*) ((nint) _First + 24);
    }
  }

  /// <summary>
  /// Returns an empty tag that selects the _Undefined_move_tag path in MoveObjectRange.
  /// </summary>
  internal static unsafe std._Undefined_move_tag SelectUndefinedMoveTag(IxroVo.Obj** h)
  {
    std._Undefined_move_tag undefinedMoveTag = new std._Undefined_move_tag();
    return undefinedMoveTag;
  }

  /// <summary>
  /// The allocator h is not used; construction is done by ceh with destination first.
  /// </summary>
  internal static unsafe void ConstructObjectAt(std.NativeValueThird* h, IxroVo.Obj* _Ptr, IxroVo.Obj* _Val)
  {
    Module1.ceh(_Ptr, _Val);
  }

  /// <summary>
  /// Destroys the object through DestroyObject; the allocator argument is ignored.
  /// </summary>
  internal static unsafe void DestroyObjectAt(std.NativeValueThird* h, IxroVo.Obj* _Ptr) => Module1.DestroyObject(_Ptr);

  /// <summary>
  /// Reads the raw element pointer out of a checked iterator through GetIteratorPointer.
  /// </summary>
  internal static unsafe IxroVo.Obj* UnwrapCheckedIterator(std.ObjectIteratorBase* _It)
  {
    IxroVo.Obj* objPtr = Module1.UnwrapDifferentIterator(_It, new std._Different_checked_iterator_base_type_tag());
    return objPtr;
  }

  /// <summary>
  /// Returns an empty tag; both arguments only select this overload.
  /// </summary>
  internal static unsafe std._Nonscalar_ptr_iterator_tag SelectNonscalarTagForIterator(std.ObjectIteratorBase* h, IxroVo.Obj** m)
  {
    std._Nonscalar_ptr_iterator_tag ptrIteratorTag = new std._Nonscalar_ptr_iterator_tag();
    return ptrIteratorTag;
  }

  /// <summary>
  /// Returns the pointer that _It holds, without any checks.
  /// </summary>
  internal static unsafe IxroVo.Obj* UnwrapUncheckedIteratorTagged(
    IxroVo.Obj** _It,
    std._Unchanged_checked_iterator_base_type_tag __unnamed001)
  {
    IxroVo.Obj* objPtr = *_It;
    return objPtr;
  }

  /// <summary>
  /// Copies front to back, calling CombineObjects(dest, source) for each element. It returns the
  /// slot just past the last write; for example, three elements copied to D return D + 72.
  /// </summary>
  internal static unsafe IxroVo.Obj* CopyObjectRange(
    IxroVo.Obj* _First,
    IxroVo.Obj* _Last,
    IxroVo.Obj* _Dest,
    std.forward_iterator_tag __unnamed003,
    std._Nonscalar_ptr_iterator_tag __unnamed004,
    std._Range_checked_iterator_tag __unnamed005)
  {
    while (_First != _Last)
    {
      Module1.CombineObjects(_Dest, _First);
      _Dest = (IxroVo.Obj*) ((nint) _Dest + 24);
      _First = (IxroVo.Obj*) ((nint) _First + 24);
    }
    IxroVo.Obj* objPtr = _Dest;
    return objPtr;
  }

  /// <summary>
  /// Delegates to cel, passing the allocator on; both tags only pick this overload.
  /// </summary>
  internal static unsafe IxroVo.Obj* MoveObjectRange(
    IxroVo.Obj* _First,
    IxroVo.Obj* _Last,
    IxroVo.Obj* _Dest,
    std.NativeValueThird* _Al,
    std._Undefined_move_tag __unnamed004,
    std._Range_checked_iterator_tag __unnamed005)
  {
    return Module1.cel(_First, _Last, _Dest, _Al);
  }

  /// <summary>
  /// Flag 0 runs crw on the object without freeing its memory.
  /// </summary>
  internal static unsafe void DestroyObject(IxroVo.Obj* _Ptr) => Module1.DeallocateObject(_Ptr, 0U);

  /// <summary>
  /// crw always runs first. Bit 0 of m then decides whether the memory is also deleted, and h is
  /// returned either way.
  /// </summary>
  internal static unsafe void* DeallocateObject(IxroVo.Obj* h, uint m)
  {
    Module1.crw(h);
    if (((int) m & 1) != 0)
      Module1.delete((void*) h);
    void* voidPtr = (void*) h;
    return voidPtr;
  }

  /// <summary>
  /// The different-type tag routes to GetIteratorPointer, which reads the stored element pointer.
  /// </summary>
  internal static unsafe IxroVo.Obj* UnwrapDifferentIterator(
    std.ObjectIteratorBase* _It,
    std._Different_checked_iterator_base_type_tag __unnamed001)
  {
    IxroVo.Obj* objPtr = Module1.GetIteratorPointer(_It);
    return objPtr;
  }

  /// <summary>
  /// _Dest is one past the end of the destination block. Both pointers step back 24 bytes before
  /// each copy, so the last element is written first, which lets the destination overlap the tail
  /// of the source. Example: two elements with _Dest = E are written at E - 24 and then E - 48, and
  /// E - 48 is returned.
  /// </summary>
  internal static unsafe IxroVo.Obj* CopyObjectRangeBackward(
    IxroVo.Obj* _First,
    IxroVo.Obj* _Last,
    IxroVo.Obj* _Dest,
    std.forward_iterator_tag __unnamed003,
    std._Nonscalar_ptr_iterator_tag __unnamed004,
    std._Range_checked_iterator_tag __unnamed005)
  {
    while (_First != _Last)
    {
      _Last = (IxroVo.Obj*) ((nint) _Last - 24);
      _Dest = (IxroVo.Obj*) ((nint) _Dest - 24);
      Module1.CombineObjects(_Dest, _Last);
    }
    IxroVo.Obj* objPtr = _Dest;
    return objPtr;
  }

  /// <summary>
  /// The element pointer is stored 4 bytes into the iterator.
  /// </summary>
  internal static unsafe IxroVo.Obj* GetIteratorPointer(std.ObjectIteratorBase* h)
  {
    IxroVo.Obj* objPtr = *(IxroVo.Obj**) ((nint) h + 4);
    return objPtr;
  }

  /// <summary>
  /// GCHandle.Alloc creates a normal handle, which keeps t reachable until
  /// FreeExtendedDisplayHandle runs. The handle's raw value is kept in the slot's first word.
  /// </summary>
  internal static unsafe ExtendedDisplayHandle* CreateExtendedDisplayHandle(ExtendedDisplayHandle* h, IxroVo.ExtendedDisplayControllerManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Allocates a separate handle to the same target, so each slot can free its own handle without
  /// affecting the other.
  /// </summary>
  internal static unsafe ExtendedDisplayHandle* CopyExtendedDisplayHandle(ExtendedDisplayHandle* h, ExtendedDisplayHandle* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Frees the handle, then nulls the slot so the stale value cannot be turned back into a
  /// GCHandle.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeExtendedDisplayHandle(ExtendedDisplayHandle* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }

  /// <summary>
  /// Retargets the existing handle in place, so no new handle is allocated and no free is needed.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe ExtendedDisplayHandle* SetExtendedDisplayTarget(ExtendedDisplayHandle* h, IxroVo.ExtendedDisplayControllerManaged t)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Target = (object) t;
    return h;
  }

  /// <summary>
  /// Casts the handle's target. A null target gives null, and a target of another type throws
  /// InvalidCastException.
  /// </summary>
  internal static unsafe IxroVo.ExtendedDisplayControllerManaged GetExtendedDisplayTarget(ExtendedDisplayHandle* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.ExtendedDisplayControllerManaged displayControllerManaged = (IxroVo.ExtendedDisplayControllerManaged) handle.Target;
    return displayControllerManaged;
  }

  /// <summary>
  /// Converts the native parameter dictionary to a managed one. It then raises ListenerEvent on the
  /// notification object whose handle sits 4 bytes into the listener.
  /// </summary>
  internal static unsafe void ForwardListenerEvent(IxroVo.NotificationListener* h, IxroVo.ParamDictHandle* p)
  {
    Dictionary<string, object> dictionary = IxroVo.WrapperUtil.ConvertParamDict(p);
    Module1.GetNotification((NativeValueFourth*) ((nint) h + 4)).raise_ListenerEvent(dictionary);
  }

  /// <summary>
  /// Allocates a handle with a null target, so the slot is valid before any target is assigned.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe NativeValueFourth* CreateNotificationHandle(NativeValueFourth* h)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Pins a reference to t in a new normal handle and stores it in the slot.
  /// </summary>
  internal static unsafe NativeValueFourth* CreateNotificationHandle(NativeValueFourth* h, IxroVo.NotificationManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Gives the destination its own new handle to the same target as r, rather than sharing r's
  /// handle.
  /// </summary>
  internal static unsafe NativeValueFourth* CopyNotificationHandle(NativeValueFourth* h, NativeValueFourth* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Frees the slot's handle and clears it, so the slot must not be read again until it is
  /// recreated.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeNotificationHandle(NativeValueFourth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }

  /// <summary>
  /// Copies r's target into h's existing handle. h must already hold a handle, for example from
  /// CreateNotificationHandle.
  /// </summary>
  internal static unsafe NativeValueFourth* AssignNotificationTarget(NativeValueFourth* h, NativeValueFourth* r)
  {
    IxroVo.NotificationManaged source = Module1.ReadNotificationTarget(r);
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Target = (object) source;
    return h;
  }

  /// <summary>
  /// Turns the stored pointer back into a GCHandle and casts its target to NotificationManaged.
  /// </summary>
  internal static unsafe IxroVo.NotificationManaged GetNotification(NativeValueFourth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.NotificationManaged notificationManaged = (IxroVo.NotificationManaged) handle.Target;
    return notificationManaged;
  }

  /// <summary>
  /// Allocates a normal handle that keeps the manager alive and stores it in the slot.
  /// </summary>
  internal static unsafe NotificationManagerHandle* CreateNotificationManagerHandle(NotificationManagerHandle* h, IxroVo.NotificationManagerManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Copying allocates a fresh handle to r's target, so freeing either slot leaves the other valid.
  /// </summary>
  internal static unsafe NotificationManagerHandle* CopyNotificationManagerHandle(NotificationManagerHandle* h, NotificationManagerHandle* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Releases the manager handle and nulls the slot.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeNotificationManagerHandle(NotificationManagerHandle* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }

  /// <summary>
  /// Changes the target of the slot's existing handle; the handle itself stays the same.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe NotificationManagerHandle* SetNotificationManagerTarget(NotificationManagerHandle* h, IxroVo.NotificationManagerManaged t)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Target = (object) t;
    return h;
  }

  /// <summary>
  /// Reads back the manager through the slot's handle.
  /// </summary>
  internal static unsafe IxroVo.NotificationManagerManaged GetNotificationManager(NotificationManagerHandle* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.NotificationManagerManaged managerManaged = (IxroVo.NotificationManagerManaged) handle.Target;
    return managerManaged;
  }

  /// <summary>
  /// Reads the notification target the same way as GetNotification, and is used as the source in
  /// AssignNotificationTarget.
  /// </summary>
  internal static unsafe IxroVo.NotificationManaged ReadNotificationTarget(NativeValueFourth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.NotificationManaged notificationManaged = (IxroVo.NotificationManaged) handle.Target;
    return notificationManaged;
  }

  /// <summary>
  /// Converts the native operation name and input dictionary. It then raises ListenerEvent on the
  /// return-event object whose handle is 8 bytes into h.
  /// </summary>
  internal static unsafe void ForwardOpDefEvent(
    IxroVo.OPDefsManaged* h,
    sbyte* OperationName,
    IxroVo.ParamDictHandle* InData)
  {
    string source = IxroVo.WrapperUtil.ConvertString(OperationName);
    Dictionary<string, object> dictionary = IxroVo.WrapperUtil.ConvertParamDict(InData);
    Module1.GetReturnEvent((NativeValueSixth*) ((nint) h + 8)).raise_ListenerEvent(source, dictionary);
  }

  /// <summary>
  /// Wraps the native export in a new OperationManaged and raises it, with bWait, through the
  /// exec-request handle at offset 4.
  /// </summary>
  internal static unsafe void ForwardOperationExecEvent(
    IxroVo.OPExecutorManaged* h,
    IxroVo.PMOperationWin_Export* pOperationExport,
    [MarshalAs(UnmanagedType.U1)] bool bWait)
  {
    Module1.GetExecRequest((NativeValueSeventh*) ((nint) h + 4)).raise_ListenerEvent(new IxroVo.OperationManaged(pOperationExport), bWait);
  }

  /// <summary>
  /// Returns false regardless of its arguments.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TryExecuteOperation(
    IxroVo.OPExecutorManaged* h,
    IxroVo.PMOperationWin_Export* pOperationExport,
    [MarshalAs(UnmanagedType.U1)] bool bWait)
  {
    return false;
  }

  /// <summary>
  /// Returns false without reading the name or either dictionary.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TryExecuteNamedOperation(
    IxroVo.OPExecutorManaged* h,
    sbyte* OperationName,
    IxroVo.ParamDictHandle* InData,
    IxroVo.ParamDictHandle* OutData)
  {
    return false;
  }

  /// <summary>
  /// Returns false whatever binding is requested.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TrySetOperationBinding(
    IxroVo.OPExecutorManaged* h,
    IxroVo.PMOperationWin_Export* pOperationExport,
    uint BindingID)
  {
    return false;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TryRemoveOperationBinding(IxroVo.OPExecutorManaged* h, uint BindingID) => false;

  /// <summary>
  /// Wraps the export and calls ExecOperation on the executor whose handle is 4 bytes into the
  /// wrapper; the call's result is discarded.
  /// </summary>
  internal static unsafe void ExecuteOperation(
    IxroVo.OPExecutorWrapper* h,
    IxroVo.PMOperationWin_Export* pOperationExport,
    [MarshalAs(UnmanagedType.U1)] bool bWait)
  {
    IxroVo.OperationManaged operationManaged = new IxroVo.OperationManaged(pOperationExport);
    Module1.GetExecutorTarget((NativeValueEighth*) ((nint) h + 4)).ExecOperation(operationManaged, bWait);
  }

  /// <summary>
  /// Same path as ExecuteOperation, but ExecOperation's result is returned.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TryExecuteOperationWait(
    IxroVo.OPExecutorWrapper* h,
    IxroVo.PMOperationWin_Export* pOperationExport,
    [MarshalAs(UnmanagedType.U1)] bool bWait)
  {
    IxroVo.OperationManaged operation = new IxroVo.OperationManaged(pOperationExport);
    return Module1.GetExecutorTarget((NativeValueEighth*) ((nint) h + 4)).ExecOperation(operation, bWait);
  }

  /// <summary>
  /// Wraps the export and returns what SetOperation reports for BindingID.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool SetOperationBinding(
    IxroVo.OPExecutorWrapper* h,
    IxroVo.PMOperationWin_Export* pOperationExport,
    uint BindingID)
  {
    IxroVo.OperationManaged operation = new IxroVo.OperationManaged(pOperationExport);
    return Module1.GetExecutorTarget((NativeValueEighth*) ((nint) h + 4)).SetOperation(operation, BindingID);
  }

  /// <summary>
  /// Returns the result of RemoveOperation for BindingID on the executor at offset 4.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool RemoveOperationBinding(IxroVo.OPExecutorWrapper* h, uint BindingID)
  {
    return Module1.GetExecutorTarget((NativeValueEighth*) ((nint) h + 4)).RemoveOperation(BindingID);
  }

  /// <summary>
  /// Creates the slot with a null target, to be filled later by AssignExecuteEventTarget.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe NativeValueFifth* CreateExecuteEventHandle(NativeValueFifth* h)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Stores a new normal handle to t in the slot.
  /// </summary>
  internal static unsafe NativeValueFifth* CreateExecuteEventHandle(NativeValueFifth* h, IxroVo.ExecuteEventManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Makes an independent handle to r's target for h.
  /// </summary>
  internal static unsafe NativeValueFifth* CopyExecuteEventHandle(NativeValueFifth* h, NativeValueFifth* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Frees and nulls the execute-event slot.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeExecuteEventHandle(NativeValueFifth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }

  /// <summary>
  /// Reads r's target through GetExecuteEvent2 and puts it into h's existing handle.
  /// </summary>
  internal static unsafe NativeValueFifth* AssignExecuteEventTarget(NativeValueFifth* h, NativeValueFifth* r)
  {
    IxroVo.ExecuteEventManaged source = Module1.GetExecuteEvent2(r);
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Target = (object) source;
    return h;
  }

  /// <summary>
  /// Casts the slot's handle target to ExecuteEventManaged.
  /// </summary>
  internal static unsafe IxroVo.ExecuteEventManaged GetExecuteEvent(NativeValueFifth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.ExecuteEventManaged executeEventManaged = (IxroVo.ExecuteEventManaged) handle.Target;
    return executeEventManaged;
  }

  /// <summary>
  /// Creates the slot with a null target.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe NativeValueSixth* CreateReturnEventHandle(NativeValueSixth* h)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Allocates a handle for t and records it in the slot.
  /// </summary>
  internal static unsafe NativeValueSixth* CreateReturnEventHandle(NativeValueSixth* h, IxroVo.ReturnEventManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// A separate handle to the same target keeps the two slots' lifetimes independent.
  /// </summary>
  internal static unsafe NativeValueSixth* CopyReturnEventHandle(NativeValueSixth* h, NativeValueSixth* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Frees the return-event handle and clears the slot.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeReturnEventHandle(NativeValueSixth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }

  /// <summary>
  /// Takes r's target through GetReturnEvent2 and retargets h's existing handle to it.
  /// </summary>
  internal static unsafe NativeValueSixth* AssignReturnEventTarget(NativeValueSixth* h, NativeValueSixth* r)
  {
    IxroVo.ReturnEventManaged source = Module1.GetReturnEvent2(r);
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Target = (object) source;
    return h;
  }

  /// <summary>
  /// Gives back the ReturnEventManaged held by the slot's handle.
  /// </summary>
  internal static unsafe IxroVo.ReturnEventManaged GetReturnEvent(NativeValueSixth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.ReturnEventManaged returnEventManaged = (IxroVo.ReturnEventManaged) handle.Target;
    return returnEventManaged;
  }

  /// <summary>
  /// Creates the slot with a null target.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe NativeValueSeventh* CreateExecRequestHandle(NativeValueSeventh* h)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Stores a new handle to t.
  /// </summary>
  internal static unsafe NativeValueSeventh* CreateExecRequestHandle(NativeValueSeventh* h, IxroVo.ExecRequestManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Copies by allocating a fresh handle to r's target.
  /// </summary>
  internal static unsafe NativeValueSeventh* CopyExecRequestHandle(NativeValueSeventh* h, NativeValueSeventh* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Frees and nulls the exec-request slot.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeExecRequestHandle(NativeValueSeventh* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }

  /// <summary>
  /// Reads r's target through GetExecRequest2 and assigns it to h's handle.
  /// </summary>
  internal static unsafe NativeValueSeventh* AssignExecRequestTarget(NativeValueSeventh* h, NativeValueSeventh* r)
  {
    IxroVo.ExecRequestManaged source = Module1.GetExecRequest2(r);
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Target = (object) source;
    return h;
  }

  /// <summary>
  /// Returns the handle's target cast to ExecRequestManaged.
  /// </summary>
  internal static unsafe IxroVo.ExecRequestManaged GetExecRequest(NativeValueSeventh* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    IxroVo.ExecRequestManaged execRequestManaged = (IxroVo.ExecRequestManaged) handle.Target;
    return execRequestManaged;
  }

  /// <summary>
  /// Creates the slot with a null target.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe NativeValueEighth* CreateOperationExecutorHandle(NativeValueEighth* h)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Allocates a normal handle to the executor t.
  /// </summary>
  internal static unsafe NativeValueEighth* CreateOperationExecutorHandle(NativeValueEighth* h, IxroVo.PMOperationExecutorManaged t)
  {
    IntPtr handle = (IntPtr) GCHandle.Alloc((object) t);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Gives h its own handle to r's executor.
  /// </summary>
  internal static unsafe NativeValueEighth* CopyOperationExecutorHandle(NativeValueEighth* h, NativeValueEighth* r)
  {
    GCHandle source = (GCHandle) new IntPtr(*(void**) r);
    IntPtr handle = (IntPtr) GCHandle.Alloc(source.Target);
    *(void**) h = handle.ToPointer();
    return h;
  }

  /// <summary>
  /// Releases the executor handle and nulls the slot, so GetExecutorTarget must not use this slot
  /// afterwards.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeOperationExecutorHandle(NativeValueEighth* h)
  {
    GCHandle handle = (GCHandle) new IntPtr(*(void**) h);
    handle.Free();
    *(void**) h = null;
  }
}
