// The native types that Subsystem.cs uses, declared with the sizes of their 32-bit layouts.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Reserves 84 bytes with no declared fields, so managed code can hold the value or pass it by
/// address but cannot read its members; NativeCppClass marks it as a native C++ type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 84)]
[NativeCppClass]
internal struct RealtimeClient {
}
/// <summary>
/// Twelve bytes, opaque to managed code like the other structs in this file; its contents are
/// reachable only through native code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct DSStringListAccessor {
}
/// <summary>
/// Sixteen bytes, the size of a Windows GUID.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _GUID {
}
/// <summary>
/// Each of these handler structs reserves exactly four bytes; they differ only in type, which keeps
/// a value of one from being passed where another is expected.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootUpdateHandler {
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootMultiUpdateHandler {
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootMultiChangeHandler {
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootStatusHandler {
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootGenericErrorHandler {
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootChainStatusHandler {
}
/// <summary>
/// The same four-byte size as the handler structs above, here for a general object and for a
/// string.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootObject {
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcRootString {
}
/// <summary>
/// Unlike the structs above, these carry no Size, so their managed size is that of an empty struct
/// rather than any native layout.
/// </summary>
[NativeCppClass]
internal struct KARL_Value {
}
[NativeCppClass]
internal struct KARL_Time {
}
[NativeCppClass]
internal struct KARL_Date {
}
[NativeCppClass]
internal struct KARL_Int {
}
[NativeCppClass]
internal struct KARL_Price {
}
[NativeCppClass]
internal struct KARL_Enum {
}
[NativeCppClass]
internal struct KARL_charlen_t {
}
/// <summary>
/// The interface types here have no Size either, so a managed copy holds none of their native
/// contents.
/// </summary>
[NativeCppClass]
internal struct IViewsChainManager {
}
[NativeCppClass]
internal struct IViewsRealtime {
}
[NativeCppClass]
internal struct IRealtimeAggregator {
}
[NativeCppClass]
internal struct IChainElementsObserver {
}
[NativeCppClass]
internal struct IDSStringListAccessor {
}
[NativeCppClass]
internal struct _EXCEPTION_POINTERS {
}
[NativeCppClass]
internal struct _s__ThrowInfo {
}
/// <summary>
/// The implicit values are 0, 1 and 2 in declaration order, like Progress.State.
/// </summary>
internal enum __enative_startup_state {
	__uninitialized,
	__initializing,
	__initialized
}
namespace SortAndFilter {
	/// <summary>
	/// SortingElement has the same 28-byte size as the string structs below, while the vector that
	/// holds it reserves 12 bytes of its own.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	internal struct SortingElement {
	}
}
namespace std {
	/// <summary>
	/// The narrow and wide strings both reserve 28 bytes, whatever the width of their characters.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	internal struct NarrowString {
	}
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	internal struct WideString {
	}
	/// <summary>
	/// The list and set families each have three eight-byte parts, a container, its value and its
	/// storage, plus a node struct whose size varies; the map family lacks only the container part.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct ElementList {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct ElementListValue {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct ElementListStorage {
	}
	/// <summary>
	/// Twelve bytes per element list node, against 36 for a field list node, 24 for a pointer set
	/// node and 44 for a wide string set node.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	internal struct ElementListNode {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct FieldList {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct FieldListValue {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct FieldListStorage {
	}
	[StructLayout(LayoutKind.Sequential, Size = 36)]
	[NativeCppClass]
	internal struct FieldListNode {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct MapStorage {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct MapValue {
	}
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	internal struct MapNode {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct PointerSet {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct PointerSetValue {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct PointerSetStorage {
	}
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[NativeCppClass]
	internal struct PointerSetNode {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct WideStringSet {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct WideStringSetValue {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct WideStringSetStorage {
	}
	[StructLayout(LayoutKind.Sequential, Size = 44)]
	[NativeCppClass]
	internal struct WideStringSetNode {
	}
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	internal struct SortingElementVector {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct OwnedBuffer {
	}
	/// <summary>
	/// error_code and error_condition both take eight bytes, twice the four of error_category.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct error_code {
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct error_condition {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct error_category {
	}
	/// <summary>
	/// Every iterator struct in this file reserves four bytes, whether it walks a list, a set or a
	/// vector, constant or not.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct ListIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct SetIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct FieldListIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct PointerSetIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct PointerSetConstIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct WideStringSetIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct WideStringSetConstIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct SortingElementVectorIterator {
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct SortingElementVectorConstIterator {
	}
	/// <summary>
	/// Allocators, container bases and tag types carry no Size, so like the other unsized structs
	/// they only name a native type.
	/// </summary>
	[NativeCppClass]
	internal struct ElementListAllocator {
	}
	[NativeCppClass]
	internal struct WideStringAllocator {
	}
	[NativeCppClass]
	internal struct MapAllocator {
	}
	[NativeCppClass]
	internal struct PointerSetAllocator {
	}
	[NativeCppClass]
	internal struct WideStringSetAllocator {
	}
	[NativeCppClass]
	internal struct SortingElementAllocator {
	}
	[NativeCppClass]
	internal struct FieldListContainer {
	}
	[NativeCppClass]
	internal struct PointerSetContainer {
	}
	[NativeCppClass]
	internal struct WideStringSetContainer {
	}
	[NativeCppClass]
	internal struct _Container_base0 {
	}
	[NativeCppClass]
	internal struct _Scalar_ptr_iterator_tag {
	}
	[NativeCppClass]
	internal struct nothrow_t {
	}
	[NativeCppClass]
	internal struct locale {
		/// <summary>
		/// Nested inside locale, so the managed name of this type is locale.id within the std
		/// namespace.
		/// </summary>
		[NativeCppClass]
		internal struct id {
		}
	}
}
