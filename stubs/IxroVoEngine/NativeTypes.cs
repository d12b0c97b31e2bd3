// Stand-in for the native engine's C++ types and its C++ runtime (STL, ATL, MFC, GDI+) that the
// IxroVo wrappers only point at or pass along: opaque, with no members the wrappers don't use.
#pragma warning disable 0169
internal struct NativeHandle { } internal struct InformWallRef { } internal struct NSInformViewInform { }
internal struct NativeValueFourth { } internal struct NativeValueFifth { } internal struct NativeValueSixth { }
internal struct NativeValueSeventh { } internal struct NativeValueEighth { } internal struct NativeValueNinth { }
internal struct NativeValueTenth { } internal struct PropertyManagerHandle { } internal struct OperationManagerHandle { }
internal struct NotificationManagerHandle { } internal struct ExtendedDisplayHandle { } internal struct DisplayViewManagerHandle { }
internal struct ConferenceHostHandle { } internal struct NSRectHandle { }
internal struct CObject { } internal struct CArchive { } internal struct CDumpContext { } internal struct CPlex { }
internal struct CRect { } internal struct CFileTimeSpan { } internal struct NativeCollection { }
/// <summary>
/// Each empty struct has a sizeof of 1 in C#, not the size of the native type it stands for, so
/// pointer steps over these types do not move by native sizes.
/// </summary>
internal struct _bstr_t { internal struct Data_t { } } internal struct _variant_t { } internal struct tagVARIANT { }
internal struct HKEY__ { } internal struct IUnknown { } internal struct _RTL_CRITICAL_SECTION { }
public struct CTCConfigReaderWin_Export { }
namespace ATL
{
    internal struct CComBSTR { } internal struct CComVariant { } internal struct CRegKey { } internal struct CHandle { }
    internal struct CComCriticalSection { } internal struct CAtlReleaseManagedClassFactories { }
    internal struct TypedComPtr { } internal struct TypedComPtrBase { } internal struct UnknownPtr { }
    internal struct UnknownPtrBase { } internal struct UnknownQueryPtr { }
}
namespace Gdiplus
{
    internal struct SizeF { } internal struct Size { } internal struct PointF { } internal struct Point { }
    internal struct StringFormat { } internal struct GraphicsPath { } internal struct GpPath { } internal struct GpStringFormat { }
    /// <summary>
    /// These four values match GDI+'s Status in name and order, but its later codes, from
    /// ObjectBusy on, are absent.
    /// </summary>
    internal enum Status { Ok, GenericError, InvalidParameter, OutOfMemory }
}
namespace std
{
    internal struct yl { internal struct _Node { } } internal struct fh { internal struct _Node { } }
    internal struct NodeList { internal struct iterator { } internal struct const_iterator { } }
    internal struct NodeMap { internal struct iterator { } internal struct const_iterator { } }
    internal struct NativeCopyValue { } internal struct VectorIterator { } internal struct ObjectIteratorBase { }
    internal struct NativeBuffer { } internal struct NativeCopyOnly { } internal struct VectorRef { } internal struct VectorBase { }
    internal struct NativeValueSecond { } internal struct NativeValueThird { } internal struct Allocator { }
    internal struct VectorElement { } internal struct ObjectVector { } internal struct ObjectVectorBase { } internal struct ElementIterator { }
    internal struct ElementRef { } internal struct _Container_base_aux { } internal struct _Iterator_base_aux { }
    internal struct NodeAllocatorRef { } internal struct NodeAllocatorBase { } internal struct IteratorRef { } internal struct IteratorBase { }
    internal struct ListBaseHandle { } internal struct ListBase { } internal struct ListHandle { } internal struct ContainerBase { }
    internal struct NodeValueStorage { } internal struct ExportIterator { } internal struct ExportVector { }
    internal struct ExportListHolder { } internal struct ListHolder { }
    internal struct _Nonscalar_ptr_iterator_tag { } internal struct _Scalar_ptr_iterator_tag { } internal struct _Undefined_move_tag { }
    internal struct _Range_checked_iterator_tag { } internal struct random_access_iterator_tag { } internal struct forward_iterator_tag { }
    internal struct _Unchanged_checked_iterator_base_type_tag { } internal struct _Different_checked_iterator_base_type_tag { }
}
namespace IxroVo
{
    public struct Obj { } public struct ParamDictHandle { }
    public struct PMPlayerWin_Export { } public struct PMPBCWin_Export { } public struct PMGUIBridgeWin_Export { }
    public struct PMDocumentShareWin_Export { } public struct PMOperationWin_Export { } public struct OperationManagerWin_Export { }
    public struct NotificationManagerWin_Export { } public struct PropertyManagerWin_Export { } public struct PMTaskObserverWin_Export { }
    public struct ExtendedDisplayControllerWin_Export { } public struct HelperServiceBrokerWin_Export { } public struct PMLiveDomainWin_Export { }
    public struct PMJobRunner_Export { } public struct PMJobWin_Export { } public struct PMConferenceHost_Export { }
    public struct PMDisplayViewManager_Export { } public struct NSInformWallManager_Export { } public struct NSInformWallCallback_Export { }
    public struct NSInformView_Export { } public struct CommandManagerWin_Export { } public struct DataServiceWin_Export { } public struct BelongingsManagerWin_Export { }
    internal struct PMPBCGUIDelegateWrapper { } internal struct PMJobDelegateWrapper { } internal struct PMGUIDisplayViewControllerWrapper { }
    internal struct OPExecutorManaged { } internal struct OPExecutorWrapper { } internal struct OPDefsManaged { }
    internal struct NotificationListener { } internal struct GUIEventListener { } internal struct TaskStateListener { }
    internal struct PropertyObserver { } internal struct WallWrapperHandle { } internal struct IInformWallWrapper { }
}
