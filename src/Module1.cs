/*
 * Holds the back end's helpers for raw native layouts and its module start and exit. Strings,
 * lists, sets and vectors are raw memory with 32-bit pointers at fixed offsets. The generic string
 * routines take a char size of 1 or 2 and the Narrow and Wide wrappers pick it, while list and set
 * nodes come from ListBuyNode and SetHeadNode. The static constructor starts the module on first
 * use; at exit RunExitList empties the per-domain and process exit lists. A GCHandle kept as a raw
 * pointer holds the lock object alive between AllocateLockHandle and FreeLockHandle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using CrtImplementationDetails;
using CyvaVio.Data.DataStreaming;

internal partial class Module1 {
internal static uint __native_dllmain_reason = uint.MaxValue;
internal static __enative_startup_state __native_startup_state;
internal static bool processInitialized;
internal static bool initializationEntered;
internal static bool nativeInitialized;
internal static int initializedDomainCount;
internal static bool nativeInitializedFromConstructor;
/// <summary>
/// The process exit list's bounds are kept encoded; RunExitList decodes them with DecodePointer
/// before use.
/// </summary>
internal static unsafe void** __onexitbegin_m;
internal static unsafe void** __onexitend_m;
/// <summary>
/// Zero means RunExitList has nothing to run or free for this list.
/// </summary>
internal static uint __exit_list_size;
/// <summary>
/// A cdecl import from RealtimeHost.dll; SetLastError keeps the native error code readable after
/// the call.
/// </summary>
[DllImport("RealtimeHost.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SendRicList", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void SendRicList(uint session, IDSStringListAccessor* pListRICs);
/// <summary>
/// Runs on first use of any Module1 member. A failing start reaches the caller wrapped in
/// TypeInitializationException, as ModuleTests.Main shows, and the finally destroys the support
/// object on both paths.
/// </summary>
static unsafe Module1() {
	LanguageSupport support;
	LanguageSupportConstruct(&support);
	try {
		LanguageSupportInitialize(&support);
	} finally {
		LanguageSupportDestruct(&support);
	}
}
/// <summary>
/// Zeroes the whole client first, so any slot not set below reads as null or 0. Offsets used here
/// and by the tests are: handler root at 32, session at 44, field list at 64 (count at 68) and
/// owner root at 80.
/// </summary>
internal static unsafe RealtimeClient* RealtimeClientConstruct(RealtimeClient* client, object owner, uint session) {
	*client = default;
	ChainStatusHandlerRootCreate((GcRootChainStatusHandler*)((nint)client + 32));
	ObjectRootSet(ObjectRootCreate((GcRootObject*)((nint)client + 80)), owner);
	FieldListConstruct((std.FieldList*)((nint)client + 64));
	*(int*)((nint)client + 44) = (int)session;
	return client;
}
/// <summary>
/// The field list's nodes are freed before its storage is destroyed, and then both GC roots are
/// released. The client must come from RealtimeClientConstruct, so that the head node and both
/// roots exist.
/// </summary>
internal static unsafe void RealtimeClientDestruct(RealtimeClient* client) {
	FieldListClear((std.FieldList*)((nint)client + 64));
	FieldListStorageDestruct((std.FieldListStorage*)((nint)client + 64));
	ObjectRootFree((GcRootObject*)((nint)client + 80));
	ChainStatusHandlerRootFree((GcRootChainStatusHandler*)((nint)client + 32));
}
// Native memory for objects whose address is kept in a 32-bit field.
internal static unsafe void* Allocate(uint size) {
	void* memory = @new(size);
	if (memory == null) {
		ThrowBadAlloc();
	}
	return memory;
}
// The buffer of a NarrowString (charSize 1) or WideString (charSize 2): inline, or on the heap
// once the capacity reaches 16 bytes.
internal static unsafe byte* StringBuffer(void* str, uint charSize) {
	// Capacity picks the buffer: a wide string switches to the pointer at offset 0 at capacity 8
	// (16 / 2) and a narrow string at 16, so capacity 7 wide or 15 narrow still reads inline.
	if (16u / charSize <= (uint)*(int*)((nint)str + 20)) {
		return (byte*)*(int*)str;
	}
	return (byte*)str;
}
internal static unsafe void StringSetSize(void* str, uint size, uint charSize) {
	*(int*)((nint)str + 16) = (int)size;
	// The terminator is charSize zero bytes. Writing bytes 0 and charSize - 1 covers both widths,
	// and writes the same byte twice for narrow strings.
	byte* terminator = StringBuffer(str, charSize) + size * charSize;
	terminator[0] = 0;
	terminator[charSize - 1u] = 0;
}
internal static unsafe void StringTidy(void* str, bool built, uint newSize, uint charSize) {
	// Only a built string can own a heap buffer; for an unbuilt one the fields are just reset.
	if (built && 16u / charSize <= (uint)*(int*)((nint)str + 20)) {
		void* heap = (void*)*(int*)str;
		if (0u < newSize) {
			// The kept chars move into the 16-byte inline area, so newSize must be at most 16 /
			// charSize - 1.
			memmove(str, heap, newSize * charSize);
		}
		delete(heap);
	}
	*(int*)((nint)str + 20) = (int)(16u / charSize - 1u);
	StringSetSize(str, newSize, charSize);
}
internal static unsafe void StringAssign(void* str, void* _Ptr, uint _Count, uint charSize) {
	// Grows only when _Count exceeds capacity. Example: an inline wide string (capacity 7) given
	// 20 chars gets a 42-byte block with room for the terminator, and its capacity becomes 20. A
	// heap string given 0 chars keeps its buffer and capacity.
	if ((uint)*(int*)((nint)str + 20) < _Count) {
		void* block = Allocate((_Count + 1u) * charSize);
		memmove(block, _Ptr, _Count * charSize);
		// The source is copied before the old buffer is freed, so a source inside this string's
		// own buffer is still readable.
		StringTidy(str, true, 0u, charSize);
		*(int*)str = (int)block;
		*(int*)((nint)str + 20) = (int)_Count;
	} else {
		// memmove copes with a source that overlaps this string's buffer.
		memmove(StringBuffer(str, charSize), _Ptr, _Count * charSize);
	}
	StringSetSize(str, _Count, charSize);
}
// The order of two strings that agree on their first min(length, count) chars.
internal static int CompareLengths(int prefixOrder, uint length, uint count) {
	if (prefixOrder != 0) {
		return prefixOrder;
	}
	// Equal prefixes put the shorter string first: 'abc' against 'abcd' gives 3 < 4, so -1.
	return length < count ? -1 : length == count ? 0 : 1;
}
internal static unsafe void NarrowStringTidy(std.NarrowString* str, bool _Built, uint _Newsize) {
	StringTidy(str, _Built, _Newsize, 1u);
}
internal static unsafe void WideStringTidy(std.WideString* str, bool _Built, uint _Newsize) {
	StringTidy(str, _Built, _Newsize, 2u);
}
internal static unsafe void NarrowStringAssign(std.NarrowString* str, sbyte* _Ptr, uint _Count) {
	StringAssign(str, _Ptr, _Count, 1u);
}
internal static unsafe void WideStringAssign(std.WideString* str, char* _Ptr, uint _Count) {
	StringAssign(str, _Ptr, _Count, 2u);
}
internal static unsafe void WideStringAssign(std.WideString* str, std.WideString* _Right, uint _Roff, uint _Count) {
	// These are the chars from _Roff to the end of _Right; the copy takes the smaller of that
	// count and _Count.
	uint available = (uint)*(int*)((nint)_Right + 16) - _Roff;
	WideStringAssign(str, (char*)StringBuffer(_Right, 2u) + _Roff, available < _Count ? available : _Count);
}
internal static unsafe int NarrowStringCompare(std.NarrowString* str, uint _Off, uint _N0, sbyte* _Ptr, uint _Count) {
	// The slice starts at _Off and is min(size - _Off, _N0) chars long. It is ordered byte by byte
	// as unsigned values, and then by length if one is a prefix of the other.
	uint available = (uint)*(int*)((nint)str + 16) - _Off;
	uint length = available < _N0 ? available : _N0;
	byte* text = StringBuffer(str, 1u) + _Off;
	uint common = length < _Count ? length : _Count;
	for (uint i = 0u; i < common; i++) {
		if (text[i] != ((byte*)_Ptr)[i]) {
			// 'marker' against 'market' stops at index 5, where 'r' < 't' gives -1.
			return text[i] < ((byte*)_Ptr)[i] ? -1 : 1;
		}
	}
	return CompareLengths(0, length, _Count);
}
internal static unsafe int WideStringCompare(std.WideString* str, uint _Off, uint _N0, char* _Ptr, uint _Count) {
	uint available = (uint)*(int*)((nint)str + 16) - _Off;
	uint length = available < _N0 ? available : _N0;
	char* text = (char*)StringBuffer(str, 2u) + _Off;
	// CompareChars orders the common prefix, and only a zero result lets the lengths decide.
	return CompareLengths(CompareChars(text, _Ptr, length < _Count ? length : _Count), length, _Count);
}
// _Buynode(next, prev) of the list-shaped containers.
internal static unsafe void* ListBuyNode(uint size, void* _Next, void* _Prev) {
	void* node = Allocate(size);
	// Both links null marks a fresh head node, which then links to itself; this is the state an
	// empty list starts in.
	if (_Next == null && _Prev == null) {
		_Next = node;
		_Prev = node;
	}
	*(int*)node = (int)_Next;
	*(int*)((nint)node + 4) = (int)_Prev;
	return node;
}
internal static unsafe std.ElementListNode* ElementListBuyNode(std.ElementListValue* value, std.ElementListNode* _Next, std.ElementListNode* _Prev) {
	return (std.ElementListNode*)ListBuyNode((uint)sizeof(std.ElementListNode), _Next, _Prev);
}
internal static unsafe std.FieldListNode* FieldListBuyNode(std.FieldListValue* value, std.FieldListNode* _Next, std.FieldListNode* _Prev) {
	return (std.FieldListNode*)ListBuyNode((uint)sizeof(std.FieldListNode), _Next, _Prev);
}
internal static unsafe std.MapNode* MapBuyNode(std.MapValue* value, std.MapNode* _Next, std.MapNode* _Prev) {
	return (std.MapNode*)ListBuyNode((uint)sizeof(std.MapNode), _Next, _Prev);
}
// A set's head node: links to itself, black, isnil.
internal static unsafe void* SetHeadNode(void* node) {
	*(int*)node = (int)node;
	*(int*)((nint)node + 4) = (int)node;
	*(int*)((nint)node + 8) = (int)node;
	*(sbyte*)((nint)node + 12) = 1;
	*(sbyte*)((nint)node + 13) = 1;
	return node;
}
internal static unsafe std.PointerSetNode* PointerSetBuyHeadNode(std.PointerSetValue* value) {
	// AllocatePointerSetNodes gives one raw node, and SetHeadNode turns it into the empty tree's
	// head.
	return (std.PointerSetNode*)SetHeadNode(AllocatePointerSetNodes(1u, null));
}
internal static unsafe std.WideStringSetNode* WideStringSetBuyHeadNode(std.WideStringSetValue* value) {
	return (std.WideStringSetNode*)SetHeadNode(AllocateWideStringSetNodes(1u, null));
}
// Frees a FieldList's nodes and their strings, leaving the head node alone.
internal static unsafe void FieldListClear(std.FieldList* list) {
	std.FieldListNode* head = (std.FieldListNode*)*(int*)list;
	// Walks forward until it is back at the head. next is read before delete frees the node that
	// holds it.
	std.FieldListNode* node = (std.FieldListNode*)*(int*)head;
	while (node != head) {
		std.FieldListNode* next = (std.FieldListNode*)*(int*)node;
		WideStringDestruct((std.WideString*)((nint)node + 8));
		delete(node);
		node = next;
	}
	*(int*)head = (int)head;
	*(int*)((nint)head + 4) = (int)head;
	*(int*)((nint)list + 4) = 0;
}
internal static unsafe std.FieldList* FieldListAssign(std.FieldList* list, std.FieldList* _Right) {
	// Assigning a list to itself would clear the source before copying it, so that case returns at
	// once.
	if (list != _Right) {
		FieldListClear(list);
		std.FieldListNode* head = (std.FieldListNode*)*(int*)list;
		std.FieldListNode* rightHead = (std.FieldListNode*)*(int*)_Right;
		for (std.FieldListNode* source = (std.FieldListNode*)*(int*)rightHead; source != rightHead; source = (std.FieldListNode*)*(int*)source) {
			std.FieldListNode* last = (std.FieldListNode*)*(int*)((nint)head + 4);
			// Each copy goes at the tail: next is the head and prev is the current last node.
			// Last's next and the head's prev are then pointed at the new node, and the count at
			// offset 4 rises.
			std.FieldListNode* node = FieldListBuyNode((std.FieldListValue*)list, head, last);
			WideStringAllocatorConstruct(null, (std.WideString*)((nint)node + 8), (std.WideString*)((nint)source + 8));
			*(int*)last = (int)node;
			*(int*)((nint)head + 4) = (int)node;
			*(int*)((nint)list + 4) += 1;
		}
	}
	return list;
}
internal static unsafe void SortingElementVectorReserve(std.SortingElementVector* vector, uint _Count) {
	SortAndFilter.SortingElement** first = (SortAndFilter.SortingElement**)*(int*)vector;
	// first, last and end sit at offsets 0, 4 and 8. Their byte differences shift right by 2
	// because each slot is a 4-byte pointer.
	uint size = (uint)((*(int*)((nint)vector + 4) - (int)first) >> 2);
	uint capacity = (uint)((*(int*)((nint)vector + 8) - (int)first) >> 2);
	if (capacity - size < _Count) {
		// Grows by half, or to exactly size + _Count when that is larger. Example: capacity 6,
		// size 6 and _Count 1 give 9, and an empty vector grows to _Count.
		uint newCapacity = capacity + capacity / 2u;
		if (newCapacity < size + _Count) {
			newCapacity = size + _Count;
		}
		SortAndFilter.SortingElement** block = (SortAndFilter.SortingElement**)Allocate(newCapacity * 4u);
		// The live elements go to the new block before the old one is freed.
		MoveSortingElements(first, (SortAndFilter.SortingElement**)((nint)first + size * 4), block, null, null, default);
		if (first != null) {
			// A vector that never had storage has a null first and nothing to free.
			delete(first);
		}
		*(int*)vector = (int)block;
		*(int*)((nint)vector + 4) = (int)block + (int)size * 4;
		*(int*)((nint)vector + 8) = (int)block + (int)newCapacity * 4;
	}
}
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool SortsBefore(SortAndFilter.SortingElement* pFirst, SortAndFilter.SortingElement* pSecond, bool ascending) {
	// The order is strict, so equal keys give false in both directions and neither sorts before
	// the other.
	int order = WideStringCompare((std.WideString*)pFirst, (std.WideString*)pSecond);
	return ascending ? order < 0 : order > 0;
}
// The module has process-wide initialisation: the process exit list that InitializeProcess() sets up.
[return: MarshalAs(UnmanagedType.U1)]
internal static bool HasProcessInitialization() {
	return true;
}
// Native initialisers: none in this build.
[return: MarshalAs(UnmanagedType.U1)]
internal static bool HasNativeInitialization() {
	return false;
}
internal static void InitializeProcess() {
	// The flag is set only after the process exit list exists, because UninitializeProcess uses it
	// to decide whether to run the exit callback.
	_initatexit_m();
	processInitialized = true;
}
internal static unsafe void InitializeModule(LanguageSupport* support) {
	// This is set before any step runs, so it stays true even if a later step throws.
	initializationEntered = true;
	if (NeedsInitialization()) {
		InitializeDefaultDomain(support);
	}
	StringRootSet((GcRootString*)support, "The C++ module failed to load during appdomain initialization.\n");
	// Started and Completed bracket the per-domain exit list set-up, so a throw inside it leaves
	// the state at Started.
	perAppDomainInitState = Progress.State.Started;
	_initatexit_app_domain();
	perAppDomainInitState = Progress.State.Completed;
	isModuleInitialized = 1;
	InitializeUninitializer(support);
}
internal static unsafe void UninitializeProcess() {
	// The native exit callback runs only if the process or native start set its flag.
	if (processInitialized || nativeInitialized) {
		NativeExitCallback(null);
	}
}
// Runs an exit list newest first, then frees it and gives back its lock reference.
internal static unsafe void RunExitList(ref void** encodedBegin, ref void** encodedEnd, ref uint size) {
	// An empty list returns at once, without freeing anything or releasing the lock.
	if (size == 0u) {
		return;
	}
	void** begin = (void**)DecodePointer(encodedBegin);
	void** end = (void**)DecodePointer(encodedEnd);
	try {
		// Pre-decrementing end visits the newest entry first and stops after begin.
		while (--end >= begin) {
			((delegate*<void>)*end)();
		}
	} finally {
		// The block goes back through Marshal.FreeHGlobal, so it must come from that heap. The
		// finally resets the fields even when a callback throws; the exception still propagates
		// and the older callbacks do not run.
		Marshal.FreeHGlobal(new IntPtr(begin));
		encodedBegin = null;
		encodedEnd = null;
		size = 0u;
		TerminateLock();
	}
}
internal static unsafe void _app_exit_callback() {
	// The per-domain list; the unload test logs it before the process list.
	RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain);
}
internal static unsafe void _exit_callback() {
	RunExitList(ref __onexitbegin_m, ref __onexitend_m, ref __exit_list_size);
}
internal static unsafe void AllocateLockHandle(object value) {
	// A normal GCHandle keeps the lock object alive, and only its raw pointer is stored.
	lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
}
internal static unsafe object GetLockObject() {
	// With no handle, or one already freed, the result is null rather than a lookup through a
	// stale pointer.
	if (lockHandle == null) {
		return null;
	}
	return GCHandle.FromIntPtr(new IntPtr(lockHandle)).Target;
}
internal static unsafe void FreeLockHandle() {
	// Once the handle is cleared, repeated calls do nothing.
	if (lockHandle != null) {
		GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
		lockHandle = null;
	}
}
}
