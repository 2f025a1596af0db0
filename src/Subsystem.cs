/*
 * Serves as module-level support for a mixed managed and native component. It declares
 * platform-invoke entry points into the Windows kernel, the Visual C++ runtime, Views.dll and
 * KARL.dll. It reads and writes native strings, lists, trees and vectors by fixed byte offsets. It
 * pins managed delegates, objects and strings in GCHandle roots so native structures can refer to
 * them. It tracks module load and unload: it counts initialized application domains, runs exit
 * callbacks and keeps encoded exit-callback lists. Those lists are guarded by a reference-counted
 * monitor lock that InitializeLock and TerminateLock create and release.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using CrtImplementationDetails;
using CyvaVio.Data.DataStreaming;

internal partial class Module1 {
    /// <summary>
    /// Set to 1 by DomainUnload through Interlocked.Exchange, so the unload work runs at most once
    /// until ResetUninitialized clears it.
    /// </summary>
    [FixedAddressValueType]
internal static int isUninitialized;
/// <summary>
/// Progress state for native initialization; within this class it is only ever reset to
/// Uninitialized.
/// </summary>
[FixedAddressValueType]
internal static Progress.State nativeInitState;
[FixedAddressValueType]
internal static bool appDomainFlag;
[FixedAddressValueType]
internal static Progress.State processInitState;
/// <summary>
/// DomainUnload does nothing while this is zero; ResetModuleInitialized puts it back to zero.
/// </summary>
[FixedAddressValueType]
internal static int isModuleInitialized;
[FixedAddressValueType]
internal static Progress.State vtableInitState;
[FixedAddressValueType]
internal static Progress.State perAppDomainInitState;
/// <summary>
/// Capacity, counted in 4-byte entries, of the per-domain exit list. _initatexit_app_domain starts
/// it at 32 to match its 128-byte buffer.
/// </summary>
[FixedAddressValueType]
internal static uint __exit_list_size_app_domain;
/// <summary>
/// Start of the per-domain exit list, stored in EncodePointer form; it must go through
/// DecodePointer before it is dereferenced.
/// </summary>
[FixedAddressValueType]
internal static unsafe void** __onexitbegin_app_domain;
/// <summary>
/// One past the last registered entry of the per-domain exit list, also stored encoded; it equals
/// the start while the list is empty.
/// </summary>
[FixedAddressValueType]
internal static unsafe void** __onexitend_app_domain;
/// <summary>
/// Raw GCHandle value of the monitor object used by the lock helpers; null means no lock exists,
/// which makes HasLock, TryEnterLock and TryExitLock report false.
/// </summary>
[FixedAddressValueType]
internal static unsafe void* lockHandle;
/// <summary>
/// Number of outstanding InitializeLock references; RemoveLockReference frees the lock handle when
/// this falls to zero.
/// </summary>
[FixedAddressValueType]
internal static int lockRefCount;
/// <summary>
/// Reverses EncodePointer for the same process; _atexit_helper decodes the stored list bounds with
/// it before touching the list.
/// </summary>
[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = false)]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SuppressUnmanagedCodeSecurity]
[SecurityCritical]
public static extern unsafe void* DecodePointer([In] void* Ptr);
/// <summary>
/// Encodes a pointer for storage; the encoded value cannot be dereferenced until DecodePointer
/// turns it back.
/// </summary>
[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = false)]
[SuppressUnmanagedCodeSecurity]
[SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
public static extern unsafe void* EncodePointer([In] void* Ptr);
/// <summary>
/// Thiscall entry point that runs construction for a locale id object in place at p0.
/// </summary>
[DllImport("MSVCP100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "LocaleIdConstruct", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe std.locale.id* LocaleIdConstruct(std.locale.id* p0, uint p1);
[DllImport("MSVCP100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowBadAlloc", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern void ThrowBadAlloc();
[DllImport("MSVCP100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowLengthError", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ThrowLengthError(sbyte* p0);
/// <summary>
/// Returns the chain manager interface pointer exported by Views.dll.
/// </summary>
[DllImport("Views.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Get_ViewsChainManager", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe IViewsChainManager* Get_ViewsChainManager();
/// <summary>
/// Returns a realtime interface pointer from Views.dll for the integer argument.
/// </summary>
[DllImport("Views.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Get_ViewsRealtime", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe IViewsRealtime* Get_ViewsRealtime(int p0);
[DllImport("MSVCP100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ThrowOutOfRange", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe void ThrowOutOfRange(sbyte* p0);
/// <summary>
/// Returns a narrow character pointer with the text for a status code; GetErrorText below does the
/// same for error codes.
/// </summary>
[DllImport("Views.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetStatusText", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe sbyte* GetStatusText(int p0);
[DllImport("Views.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetErrorText", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe sbyte* GetErrorText(int p0);
/// <summary>
/// Allocates p0 bytes of native memory. The node allocators treat a null return as failure, and
/// memory from here is released through delete.
/// </summary>
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "new", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* @new(uint p0);
/// <summary>
/// The __Cxx entry points below belong to the runtime's C++ exception machinery: registering,
/// filtering and rethrow detection of native exception objects.
/// </summary>
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern int __CxxQueryExceptionSize();
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe int __CxxDetectRethrow(void* p0);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeNative", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FreeNative(void* p0);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "delete", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void delete(void* p0);
/// <summary>
/// Copies p2 bytes even when source and destination overlap, which MoveSortingElements relies on
/// when shifting elements within one buffer.
/// </summary>
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memmove", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);
/// <summary>
/// Thiscall on a container base; SortingElementVectorTidy calls it before releasing the vector's
/// buffer.
/// </summary>
[DllImport("MSVCP100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "OrphanAll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe void OrphanAll(std._Container_base0* p0);
/// <summary>
/// No-throw allocation overload taking a nothrow tag.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* @new(uint p0, std.nothrow_t* p1);
/// <summary>
/// The KARL Time, Date, Int and Price accessors below are thiscall methods on the given native
/// object. The IsBlank variants return a one-byte bool telling whether the value is empty.
/// </summary>
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "TimeGetHours", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe int TimeGetHours(KARL_Time* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "TimeGetMinutes", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int TimeGetMinutes(KARL_Time* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "TimeGetSeconds", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int TimeGetSeconds(KARL_Time* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "TimeIsBlank", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool TimeIsBlank(KARL_Time* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DateGetYear", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe int DateGetYear(KARL_Date* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DateGetMonth", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe int DateGetMonth(KARL_Date* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DateGetDay", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int DateGetDay(KARL_Date* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DateIsBlank", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool DateIsBlank(KARL_Date* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IntGetValue", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe long IntGetValue(KARL_Int* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IntIsBlank", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool IntIsBlank(KARL_Int* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "PriceGetValue", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe double PriceGetValue(KARL_Price* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "PriceIsBlank", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool PriceIsBlank(KARL_Price* p0);
/// <summary>
/// The ValueTo conversions write a typed copy of a KARL_Value into the second argument. Each
/// returns a one-byte bool for whether the conversion succeeded.
/// </summary>
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToEnum", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToEnum(KARL_Value* p0, KARL_Enum* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToText", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToText(KARL_Value* p0, KARL_charlen_t* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToTime", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToTime(KARL_Value* p0, KARL_Time* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToDate", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToDate(KARL_Value* p0, KARL_Date* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToInt", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToInt(KARL_Value* p0, KARL_Int* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToPrice", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToPrice(KARL_Value* p0, KARL_Price* p1);
/// <summary>
/// Runs destruction of a KARL_Value in place; it pairs with ValueConstruct below.
/// </summary>
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ValueDestruct", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern unsafe void ValueDestruct(KARL_Value* p0);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ValueAssign", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe KARL_Value* ValueAssign(KARL_Value* p0, KARL_Value* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueSetText", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ValueSetText(KARL_Value* p0, sbyte* p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ValueToChars", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ValueToChars(KARL_Value* p0, sbyte** p1);
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ValueClear", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ValueClear(KARL_Value* p0);
/// <summary>
/// Constructs a KARL_Value in place at p0 and returns that same pointer.
/// </summary>
[DllImport("KARL.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ValueConstruct", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe KARL_Value* ValueConstruct(KARL_Value* p0);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* _getFiberPtrId();
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _amsg_exit(int p0);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void __security_init_cookie();
/// <summary>
/// Blocks the calling thread for p0 milliseconds.
/// </summary>
[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern void Sleep(uint p0);
/// <summary>
/// Runs the runtime's exit processing without ending the process; NativeExitCallback calls it only
/// when native startup came from the module constructor.
/// </summary>
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _cexit();
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "terminate", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true, PreserveSig = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern void terminate();
/// <summary>
/// Placement-delete counterpart with an empty body, so the memory handed to it stays allocated for
/// its owner. The construct failure paths call it when an in-place construction throws.
/// </summary>
internal static unsafe void delete(void* memory, void* place) {
    }
    /// <summary>
    /// Layout rule for error conditions: the int value is at offset 0 and the category pointer at
    /// offset 4. Both must match for equality; for example value 5 in category A never equals value
    /// 5 in category B.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool ErrorConditionEquals(std.error_condition* condition, std.error_condition* _Right) {
    return *(int*)((nint)condition + 4) == *(int*)((nint)_Right + 4) && *(int*)condition == *(int*)_Right;
}
/// <summary>
/// Fills result with the given value and the category pointer in the layout ErrorConditionEquals
/// reads, then returns result.
/// </summary>
internal static unsafe std.error_condition* DefaultErrorCondition(std.error_category* category, std.error_condition* result, int _Errval) {
    *(int*)result = _Errval;
	*(int*)((nint)result + 4) = (int)category;
	return result;
}
/// <summary>
/// True only when the code's category pointer at offset 4 is this category and the code's value at
/// offset 0 equals _Errval.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool ErrorCategoryEquivalent(std.error_category* category, std.error_code* _Code, int _Errval) {
    return (nint)category == *(int*)((nint)_Code + 4) && *(int*)_Code == _Errval;
}
/// <summary>
/// Marshals s to an unmanaged UTF-16 copy, measures it up to the first NUL, assigns that many
/// characters into os, then frees the copy. For example, "abc" assigns length 3, and "a\0b" assigns
/// length 1 because counting stops at the embedded NUL.
/// </summary>
internal static unsafe void StringToStlWString(string s, std.WideString* os) {
    char* text, end;
	uint length;
	// The unmanaged copy is released right after WideStringAssign returns, so the assignment must
	// not keep pointing into it.
	IntPtr buffer = Marshal.StringToHGlobalUni(s);
	text = (char*)buffer.ToPointer();
	// The empty case is split off because the do-while steps past the first character before
	// testing it, and would read beyond the terminator of an empty string.
	if (*text == '\0') {
		length = 0u;
	} else {
		end = text;
		do {
			end++;
		} while (*end != '\0');
		length = (uint)(end - text);
	}
	WideStringAssign(os, text, length);
	Marshal.FreeHGlobal(new IntPtr(text));
}
/// <summary>
/// Constructs a narrow string in place. It zeroes the length word at offset 16 and the capacity
/// word at offset 20, lets NarrowStringTidy set up the empty inline state, then measures _Ptr to
/// its terminator and assigns it.
/// </summary>
internal static unsafe std.NarrowString* NarrowStringConstruct(std.NarrowString* str, sbyte* _Ptr) {
    *(int*)((nint)str + 16) = 0;
	*(int*)((nint)str + 20) = 0;
	NarrowStringTidy(str, false, 0u);
	uint length;
	// Empty input takes length 0 directly; the do-while below would otherwise skip the terminator
	// of an empty string.
	if (*_Ptr == 0) {
		length = 0u;
	} else {
		sbyte* end = _Ptr;
		do {
			end++;
		} while (*end != 0);
		length = (uint)(end - _Ptr);
	}
	NarrowStringAssign(str, _Ptr, length);
	return str;
}
/// <summary>
/// Tidy with true releases any heap buffer the string owns; WideStringDestruct does the same for
/// wide strings.
/// </summary>
internal static unsafe void NarrowStringDestruct(std.NarrowString* str) {
    NarrowStringTidy(str, true, 0u);
}
internal static unsafe void WideStringDestruct(std.WideString* str) {
    WideStringTidy(str, true, 0u);
}
/// <summary>
/// Builds an empty list in place: the head pointer is at offset 0 and the size at offset 4. A
/// sentinel head node from ElementListBuyNode with null links replaces the zeroed head.
/// </summary>
internal static unsafe std.ElementList* ElementListConstruct(std.ElementList* list) {
    *(int*)list = 0;
	*(int*)((nint)list + 4) = 0;
	*(int*)list = (int)ElementListBuyNode((std.ElementListValue*)list, null, null);
	return list;
}
/// <summary>
/// Same construction as ElementListConstruct for field lists, using FieldListBuyNode for the
/// sentinel.
/// </summary>
internal static unsafe std.FieldList* FieldListConstruct(std.FieldList* list) {
    *(int*)list = 0;
	*(int*)((nint)list + 4) = 0;
	*(int*)list = (int)FieldListBuyNode((std.FieldListValue*)list, null, null);
	return list;
}
/// <summary>
/// Frees only the node pointer stored at offset 0; the other storage destructors in this class
/// follow the same rule.
/// </summary>
internal static unsafe void ElementListStorageDestruct(std.ElementListStorage* storage) {
    delete((void*)*(int*)storage);
}
internal static unsafe void FieldListStorageDestruct(std.FieldListStorage* storage) {
    delete((void*)*(int*)storage);
}
/// <summary>
/// Same sentinel construction as ElementListConstruct; the allocator argument is not read.
/// </summary>
internal static unsafe std.ElementListValue* ElementListValueConstruct(std.ElementListValue* value, std.ElementListAllocator* allocator) {
    *(int*)value = 0;
	*(int*)((nint)value + 4) = 0;
	*(int*)value = (int)ElementListBuyNode(value, null, null);
	return value;
}
internal static unsafe void ElementListFreeNode(std.ElementListValue* value, std.ElementListNode* _Pnode) {
    delete((void*)_Pnode);
}
/// <summary>
/// Copy-constructs source into the memory at _Ptr, taking the whole string (offset 0, count
/// uint.MaxValue). A null _Ptr constructs nothing but still counts as success. If WideStringTidy or
/// WideStringAssign throws, constructed stays false and the finally block runs the placement
/// delete.
/// </summary>
internal static unsafe void WideStringAllocatorConstruct(std.WideStringAllocator* allocator, std.WideString* _Ptr, std.WideString* source) {
    bool constructed = false;
	try {
		if (_Ptr != null) {
			*(int*)((nint)_Ptr + 16) = 0;
			*(int*)((nint)_Ptr + 20) = 0;
			WideStringTidy(_Ptr, false, 0u);
			WideStringAssign(_Ptr, source, 0u, uint.MaxValue);
		}
		constructed = true;
	} finally {
		if (!constructed) {
			delete((void*)_Ptr, (void*)_Ptr);
		}
	}
}
/// <summary>
/// A list is empty when its element count at offset 8 is zero.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool IsListEmpty(DSStringListAccessor* list) {
    return *(int*)((nint)list + 8) == 0;
}
/// <summary>
/// Compares _Count UTF-16 code units in order and returns -1 or 1 at the first difference by
/// numeric code unit, or 0 when all are equal. For example, "abd" against "abc" with count 3
/// returns 1 at the third unit, and count 0 always returns 0.
/// </summary>
internal static unsafe int CompareChars(char* _First1, char* _First2, uint _Count) {
    uint remaining = _Count;
	while (0u < remaining) {
		if (*_First1 != *_First2) {
			return *_First1 < *_First2 ? -1 : 1;
		}
		_First1++;
		_First2++;
		remaining--;
	}
	return 0;
}
/// <summary>
/// The client keeps one interface pointer at offset 8. The aggregator and chain-observer getters
/// and setters below all use that same slot, so setting one replaces the other.
/// </summary>
internal static unsafe IRealtimeAggregator* GetRealtimeAggregator(RealtimeClient* client) {
    return (IRealtimeAggregator*)*(int*)((nint)client + 8);
}
internal static unsafe void SetRealtimeAggregator(RealtimeClient* client, IRealtimeAggregator* pIRA) {
    *(int*)((nint)client + 8) = (int)pIRA;
}
internal static unsafe IChainElementsObserver* GetChainElementsObserver(RealtimeClient* client) {
    return (IChainElementsObserver*)*(int*)((nint)client + 8);
}
internal static unsafe void SetChainElementsObserver(RealtimeClient* client, IChainElementsObserver* pCEO) {
    *(int*)((nint)client + 8) = (int)pCEO;
}
/// <summary>
/// The session handle sits at offset 44 of the client; with no session (zero) the list is dropped
/// without a call to SendRicList.
/// </summary>
internal static unsafe void ForwardRicList(RealtimeClient* client, IDSStringListAccessor* pListRICs) {
    uint session = (uint)*(int*)((nint)client + 44);
	if (session != 0u) {
		SendRicList(session, pListRICs);
	}
}
/// <summary>
/// The handler root is at offset 32 and the sender object root at offset 80 of the client. The
/// event is raised only when a handler is set, and nStatus is cast straight to ChainStatus.
/// </summary>
internal static unsafe void RaiseChainStatus(RealtimeClient* client, [MarshalAs(UnmanagedType.U1)] bool bIsChain, int nPos, int nStatus) {
    if (ChainStatusHandlerRootGet((GcRootChainStatusHandler*)((nint)client + 32)) != null) {
		ChainStatusHandlerRootTarget((GcRootChainStatusHandler*)((nint)client + 32)).Invoke(ObjectRootGet((GcRootObject*)((nint)client + 80)), new ChainStatusEventArgs(bIsChain, nPos, (ChainStatus)nStatus));
	}
}
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool HasSession(RealtimeClient* client) {
    return *(int*)((nint)client + 44) != 0;
}
/// <summary>
/// Stores the per-identifier field list at offset 64, the first repeating index at offset 72 and
/// the number of repeating elements at offset 76.
/// </summary>
internal static unsafe void SetFieldsPerRic(RealtimeClient* client, std.FieldList* listFieldsPerRic, int nBeginRepetitionIndex, int nRepetitionElements) {
    FieldListAssign((std.FieldList*)((nint)client + 64), listFieldsPerRic);
	*(int*)((nint)client + 72) = nBeginRepetitionIndex;
	*(int*)((nint)client + 76) = nRepetitionElements;
}
/// <summary>
/// The ascending and descending comparers both go through SortsBefore and differ only in its third
/// argument.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool SortAscending(SortAndFilter.SortingElement* pFirst, SortAndFilter.SortingElement* pSecond) {
    return SortsBefore(pFirst, pSecond, true);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool SortDescending(SortAndFilter.SortingElement* pFirst, SortAndFilter.SortingElement* pSecond) {
    return SortsBefore(pFirst, pSecond, false);
}
/// <summary>
/// Narrow strings use inline storage: a capacity (offset 20) of 16 or more means offset 0 holds a
/// heap pointer; otherwise the characters sit inline from offset 0. For example, capacity 15
/// compares the inline bytes, capacity 31 follows the pointer. The length comes from offset 16.
/// </summary>
internal static unsafe int NarrowStringCompare(std.NarrowString* str, std.NarrowString* _Right) {
    sbyte* text;
	uint length = (uint)*(int*)((nint)_Right + 16);
	if (16u <= (uint)*(int*)((nint)_Right + 20)) {
		text = (sbyte*)*(int*)_Right;
	} else {
		text = (sbyte*)_Right;
	}
	return NarrowStringCompare(str, 0u, (uint)*(int*)((nint)str + 16), text, length);
}
/// <summary>
/// Wide counterpart of NarrowStringConstruct, measuring _Ptr in UTF-16 units before assigning.
/// </summary>
internal static unsafe std.WideString* WideStringConstruct(std.WideString* str, char* _Ptr) {
    *(int*)((nint)str + 16) = 0;
	*(int*)((nint)str + 20) = 0;
	WideStringTidy(str, false, 0u);
	uint length;
	if (*_Ptr == '\0') {
		length = 0u;
	} else {
		char* end = _Ptr;
		do {
			end++;
		} while (*end != '\0');
		length = (uint)(end - _Ptr);
	}
	WideStringAssign(str, _Ptr, length);
	return str;
}
/// <summary>
/// The identity check keeps a string from being assigned from itself.
/// </summary>
internal static unsafe std.WideString* WideStringAssign(std.WideString* str, std.WideString* _Right) {
    if (str != _Right) {
		WideStringAssign(str, _Right, 0u, uint.MaxValue);
	}
	return str;
}
/// <summary>
/// For wide strings the inline threshold is a capacity of 8 characters (the same 16 bytes), so
/// capacity 7 reads inline and 8 or more follows the pointer at offset 0.
/// </summary>
internal static unsafe int WideStringCompare(std.WideString* str, std.WideString* _Right) {
    char* text;
	uint length = (uint)*(int*)((nint)_Right + 16);
	if (8u <= (uint)*(int*)((nint)_Right + 20)) {
		text = (char*)*(int*)_Right;
	} else {
		text = (char*)_Right;
	}
	return WideStringCompare(str, 0u, (uint)*(int*)((nint)str + 16), text, length);
}
/// <summary>
/// Compares against a NUL-terminated wide C string, with the same empty-string shortcut used by the
/// constructors.
/// </summary>
internal static unsafe int WideStringCompare(std.WideString* str, char* _Ptr) {
    uint length;
	if (*_Ptr == '\0') {
		length = 0u;
	} else {
		char* end = _Ptr;
		do {
			end++;
		} while (*end != '\0');
		length = (uint)(end - _Ptr);
	}
	return WideStringCompare(str, 0u, (uint)*(int*)((nint)str + 16), _Ptr, length);
}
/// <summary>
/// Destruction is just a tidy, so a destroyed vector ends with all three pointers zeroed.
/// </summary>
internal static unsafe void SortingElementVectorDestruct(std.SortingElementVector* vector) {
    SortingElementVectorTidy(vector);
}
/// <summary>
/// A begin iterator is the first-element pointer at offset 0.
/// </summary>
internal static unsafe std.SortingElementVectorIterator* SortingElementVectorBegin(std.SortingElementVector* vector, std.SortingElementVectorIterator* result) {
    *(int*)result = *(int*)vector;
	return result;
}
/// <summary>
/// The vector holds 4-byte element slots: first at offset 0, last at offset 4, end of storage at
/// offset 8. When _Val points into the vector's own buffer, its index is saved before
/// SortingElementVectorReserve may move the buffer, and the source is rebuilt from that index
/// afterwards. For example, _Val at first+8 gives index 2.
/// </summary>
internal static unsafe void SortingElementVectorPushBack(std.SortingElementVector* vector, SortAndFilter.SortingElement** _Val) {
    uint last = (uint)*(int*)((nint)vector + 4);
	if ((nuint)_Val < last && (uint)*(int*)vector <= (nuint)_Val) {
		nint index = (nint)_Val - *(int*)vector >> 2;
		// last equal to end of storage means every slot is used, so one more must be reserved
		// before writing at last.
		if ((int)last == *(int*)((nint)vector + 8)) {
			SortingElementVectorReserve(vector, 1u);
		}
		SortAndFilter.SortingElement** source = (SortAndFilter.SortingElement**)(index * 4 + *(int*)vector);
		SortAndFilter.SortingElement** target = (SortAndFilter.SortingElement**)*(int*)((nint)vector + 4);
		// If copying into the new slot throws, constructed stays false and the finally block
		// releases the slot through the placement delete.
		bool constructed = false;
		try {
			if (target != null) {
				*(int*)target = *(int*)source;
			}
			constructed = true;
		} finally {
			if (!constructed) {
				delete((void*)target, (void*)target);
			}
		}
		*(int*)((nint)vector + 4) += 4;
	} else {
		// A value from outside the buffer cannot move during the reserve, so it is copied directly
		// into the slot at last.
		if ((int)last == *(int*)((nint)vector + 8)) {
			SortingElementVectorReserve(vector, 1u);
		}
		SortAndFilter.SortingElement** target = (SortAndFilter.SortingElement**)*(int*)((nint)vector + 4);
		if (target != null) {
			*(int*)target = *(int*)_Val;
		}
		*(int*)((nint)vector + 4) += 4;
	}
}
/// <summary>
/// Both head iterators below copy the tree's head-node pointer from offset 0 of the set.
/// </summary>
internal static unsafe std.PointerSetIterator* PointerSetHeadIterator(std.PointerSet* set, std.PointerSetIterator* result) {
    *(int*)result = *(int*)set;
	return result;
}
internal static unsafe std.WideStringSetIterator* WideStringSetHeadIterator(std.WideStringSet* set, std.WideStringSetIterator* result) {
    *(int*)result = *(int*)set;
	return result;
}
/// <summary>
/// A root holds a GCHandle value at offset 0 so a native structure can reference a managed
/// delegate. Create allocates a handle with no target, Set replaces the target, Get and Target read
/// it, and Free releases the handle and zeroes the slot. Create must come first and Free last.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootUpdateHandler* UpdateHandlerRootCreate(GcRootUpdateHandler* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void UpdateHandlerRootFree(GcRootUpdateHandler* root) {
    // Zeroing the slot after Free leaves no released handle value behind in the native structure.
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe GcRootUpdateHandler* UpdateHandlerRootSet(GcRootUpdateHandler* root, UpdateEventHandler t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
/// <summary>
/// Get and Target return the same handle target; the target is null until Set runs.
/// </summary>
[SecuritySafeCritical]
internal static unsafe UpdateEventHandler UpdateHandlerRootGet(GcRootUpdateHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (UpdateEventHandler)handle.Target;
}
[SecuritySafeCritical]
internal static unsafe UpdateEventHandler UpdateHandlerRootTarget(GcRootUpdateHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (UpdateEventHandler)handle.Target;
}
/// <summary>
/// Same GCHandle root scheme as the update-handler root, holding a MultiUpdateEventHandler.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootMultiUpdateHandler* MultiUpdateHandlerRootCreate(GcRootMultiUpdateHandler* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void MultiUpdateHandlerRootFree(GcRootMultiUpdateHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe GcRootMultiUpdateHandler* MultiUpdateHandlerRootSet(GcRootMultiUpdateHandler* root, MultiUpdateEventHandler t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe MultiUpdateEventHandler MultiUpdateHandlerRootGet(GcRootMultiUpdateHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (MultiUpdateEventHandler)handle.Target;
}
[SecuritySafeCritical]
internal static unsafe MultiUpdateEventHandler MultiUpdateHandlerRootTarget(GcRootMultiUpdateHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (MultiUpdateEventHandler)handle.Target;
}
/// <summary>
/// Same GCHandle root scheme, holding a MultiChangeEventHandler.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootMultiChangeHandler* MultiChangeHandlerRootCreate(GcRootMultiChangeHandler* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void MultiChangeHandlerRootFree(GcRootMultiChangeHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe GcRootMultiChangeHandler* MultiChangeHandlerRootSet(GcRootMultiChangeHandler* root, MultiChangeEventHandler t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe MultiChangeEventHandler MultiChangeHandlerRootGet(GcRootMultiChangeHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (MultiChangeEventHandler)handle.Target;
}
[SecuritySafeCritical]
internal static unsafe MultiChangeEventHandler MultiChangeHandlerRootTarget(GcRootMultiChangeHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (MultiChangeEventHandler)handle.Target;
}
/// <summary>
/// Same GCHandle root scheme, holding a StatusEventHandler.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootStatusHandler* StatusHandlerRootCreate(GcRootStatusHandler* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void StatusHandlerRootFree(GcRootStatusHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe GcRootStatusHandler* StatusHandlerRootSet(GcRootStatusHandler* root, StatusEventHandler t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe StatusEventHandler StatusHandlerRootGet(GcRootStatusHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (StatusEventHandler)handle.Target;
}
[SecuritySafeCritical]
internal static unsafe StatusEventHandler StatusHandlerRootTarget(GcRootStatusHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (StatusEventHandler)handle.Target;
}
/// <summary>
/// Same GCHandle root scheme, holding a GenericMessageErrorEventHandler.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootGenericErrorHandler* GenericErrorHandlerRootCreate(GcRootGenericErrorHandler* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void GenericErrorHandlerRootFree(GcRootGenericErrorHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe GcRootGenericErrorHandler* GenericErrorHandlerRootSet(GcRootGenericErrorHandler* root, GenericMessageErrorEventHandler t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe GenericMessageErrorEventHandler GenericErrorHandlerRootGet(GcRootGenericErrorHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (GenericMessageErrorEventHandler)handle.Target;
}
[SecuritySafeCritical]
internal static unsafe GenericMessageErrorEventHandler GenericErrorHandlerRootTarget(GcRootGenericErrorHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (GenericMessageErrorEventHandler)handle.Target;
}
/// <summary>
/// Same GCHandle root scheme, holding the ChainStatusEventHandler that RaiseChainStatus reads at
/// client offset 32.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootChainStatusHandler* ChainStatusHandlerRootCreate(GcRootChainStatusHandler* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void ChainStatusHandlerRootFree(GcRootChainStatusHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe GcRootChainStatusHandler* ChainStatusHandlerRootSet(GcRootChainStatusHandler* root, ChainStatusEventHandler t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe ChainStatusEventHandler ChainStatusHandlerRootGet(GcRootChainStatusHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (ChainStatusEventHandler)handle.Target;
}
[SecuritySafeCritical]
internal static unsafe ChainStatusEventHandler ChainStatusHandlerRootTarget(GcRootChainStatusHandler* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (ChainStatusEventHandler)handle.Target;
}
/// <summary>
/// Same GCHandle root scheme for any object; RaiseChainStatus reads the root at client offset 80 as
/// the event sender.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootObject* ObjectRootCreate(GcRootObject* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void ObjectRootFree(GcRootObject* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe GcRootObject* ObjectRootSet(GcRootObject* root, object t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe object ObjectRootGet(GcRootObject* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return handle.Target;
}
/// <summary>
/// Iterators are equal when they hold the same node pointer at offset 0; the set iterator
/// comparison below follows the same rule.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool ListIteratorEquals(std.ListIterator* iterator, std.ListIterator* _Right) {
    return *(int*)iterator == *(int*)_Right;
}
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool SetIteratorEquals(std.SetIterator* iterator, std.SetIterator* _Right) {
    return *(int*)iterator == *(int*)_Right;
}
internal static unsafe void PointerSetStorageDestruct(std.PointerSetStorage* storage) {
    delete((void*)*(int*)storage);
}
internal static unsafe void WideStringSetStorageDestruct(std.WideStringSetStorage* storage) {
    delete((void*)*(int*)storage);
}
internal static unsafe void MapStorageDestruct(std.MapStorage* storage) {
    delete((void*)*(int*)storage);
}
/// <summary>
/// When the vector has a buffer it orphans iterators, frees the buffer and zeroes first, last and
/// end of storage. An empty vector is left as is, and a second call finds the zeroed pointer and
/// does nothing.
/// </summary>
internal static unsafe void SortingElementVectorTidy(std.SortingElementVector* vector) {
    if (*(int*)vector != 0) {
		OrphanAll((std._Container_base0*)vector);
		delete((void*)*(int*)vector);
		*(int*)vector = 0;
		*(int*)((nint)vector + 4) = 0;
		*(int*)((nint)vector + 8) = 0;
	}
}
/// <summary>
/// Map storage gets the same sentinel construction as the lists, using MapBuyNode with null links.
/// </summary>
internal static unsafe std.MapStorage* MapStorageConstruct(std.MapStorage* storage, std.MapAllocator* _Al) {
    *(int*)storage = 0;
	*(int*)((nint)storage + 4) = 0;
	*(int*)storage = (int)MapBuyNode((std.MapValue*)storage, null, null);
	return storage;
}
internal static unsafe void PointerSetFreeNode(std.PointerSetValue* value, std.PointerSetNode* _Pnode) {
    delete((void*)_Pnode);
}
internal static unsafe void WideStringSetFreeNode(std.WideStringSetValue* value, std.WideStringSetNode* _Pnode) {
    delete((void*)_Pnode);
}
/// <summary>
/// The iterator stores only the element pointer; the container argument is not recorded.
/// </summary>
internal static unsafe std.SortingElementVectorConstIterator* SortingElementConstIteratorConstruct(std.SortingElementVectorConstIterator* iterator, SortAndFilter.SortingElement** _Parg, std._Container_base0* _Pvector) {
    *(int*)iterator = (int)_Parg;
	return iterator;
}
/// <summary>
/// Tree nodes are read as: link at offset 0, link at offset 8, and a byte at offset 13 that is
/// nonzero on the sentinel. Each pass recurses into the offset-8 subtree, steps to the offset-0
/// child and frees the node it left, so recursion depth follows the offset-8 links only. The
/// sentinel is never freed.
/// </summary>
internal static unsafe void PointerSetEraseSubtree(std.PointerSet* set, std.PointerSetNode* _Rootnode) {
    std.PointerSetNode* node = _Rootnode;
	while (*(sbyte*)((nint)node + 13) == 0) {
		PointerSetEraseSubtree(set, (std.PointerSetNode*)*(int*)((nint)node + 8));
		node = (std.PointerSetNode*)*(int*)node;
		delete((void*)_Rootnode);
		_Rootnode = node;
	}
}
internal static unsafe std.WideStringSetConstIterator* WideStringSetIteratorConstruct(std.WideStringSetConstIterator* iterator, std.WideStringSetNode* _Pnode, std.WideStringSetContainer* _Plist) {
    *(int*)iterator = (int)_Pnode;
	return iterator;
}
internal static unsafe std.PointerSetConstIterator* PointerSetIteratorConstruct(std.PointerSetConstIterator* iterator, std.PointerSetNode* _Pnode, std.PointerSetContainer* _Plist) {
    *(int*)iterator = (int)_Pnode;
	return iterator;
}
internal static unsafe std.FieldListIterator* FieldListIteratorConstruct(std.FieldListIterator* iterator, std.FieldListNode* _Pnode, std.FieldListContainer* _Plist) {
    *(int*)iterator = (int)_Pnode;
	return iterator;
}
internal static unsafe std.PointerSetValue* PointerSetValueConstruct(std.PointerSetValue* value, std.PointerSetAllocator* allocator) {
    *(int*)value = 0;
	*(int*)((nint)value + 4) = 0;
	*(int*)value = (int)PointerSetBuyHeadNode(value);
	return value;
}
/// <summary>
/// Same walk as PointerSetEraseSubtree, but each node's wide string at offset 16 is tidied first so
/// its heap buffer is released along with the node.
/// </summary>
internal static unsafe void WideStringSetEraseSubtree(std.WideStringSet* set, std.WideStringSetNode* _Rootnode) {
    std.WideStringSetNode* node = _Rootnode;
	while (*(sbyte*)((nint)node + 13) == 0) {
		WideStringSetEraseSubtree(set, (std.WideStringSetNode*)*(int*)((nint)node + 8));
		node = (std.WideStringSetNode*)*(int*)node;
		WideStringTidy((std.WideString*)((nint)_Rootnode + 16), true, 0u);
		delete((void*)_Rootnode);
		_Rootnode = node;
	}
}
/// <summary>
/// Builds the set's sentinel through WideStringSetBuyHeadNode, and zeroes the word at offset 4 (its
/// count).
/// </summary>
internal static unsafe std.WideStringSetValue* WideStringSetValueConstruct(std.WideStringSetValue* value, std.WideStringSetAllocator* allocator) {
    *(int*)value = 0;
	*(int*)((nint)value + 4) = 0;
	*(int*)value = (int)WideStringSetBuyHeadNode(value);
	return value;
}
/// <summary>
/// Strict ordering for wide strings: it returns true only when the comparison result is negative,
/// so equal strings give false both ways.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool WideStringLess(std.WideString* _Left, std.WideString* _Right) {
    char* text;
	uint length = (uint)*(int*)((nint)_Right + 16);
	if (8u <= (uint)*(int*)((nint)_Right + 20)) {
		text = (char*)*(int*)_Right;
	} else {
		text = (char*)_Right;
	}
	return WideStringCompare(_Left, 0u, (uint)*(int*)((nint)_Left + 16), text, length) < 0;
}
/// <summary>
/// Allocates _Count 24-byte nodes. 178956970 × 24 = 4294967280 still fits in a uint, while one more
/// node would overflow the byte count, so larger counts raise ThrowBadAlloc. A count of 0 returns
/// null without allocating.
/// </summary>
internal static unsafe std.PointerSetNode* AllocatePointerSetNodes(uint _Count, std.PointerSetNode* unused) {
    void* memory = null;
	if (_Count != 0u) {
		if (178956970u < _Count) {
			ThrowBadAlloc();
			return null;
		}
		memory = @new(_Count * 24u);
		if (memory == null) {
			ThrowBadAlloc();
			return null;
		}
	}
	return (std.PointerSetNode*)memory;
}
/// <summary>
/// Allocates 44-byte nodes with the matching bound: 97612893 × 44 = 4294967292 fits in a uint and
/// 97612894 × 44 does not. A count of 0 also returns null here.
/// </summary>
internal static unsafe std.WideStringSetNode* AllocateWideStringSetNodes(uint _Count, std.WideStringSetNode* unused) {
    void* memory = null;
	if (_Count != 0u) {
		if (97612893u < _Count) {
			ThrowBadAlloc();
			return null;
		}
		memory = @new(_Count * 44u);
		if (memory == null) {
			ThrowBadAlloc();
			return null;
		}
	}
	return (std.WideStringSetNode*)memory;
}
internal static unsafe void PointerSetDestroyNode(std.PointerSet* set, std.PointerSetNode* _Newnode) {
    delete((void*)_Newnode);
}
/// <summary>
/// The node's wide string at offset 16 is tidied before the node memory is freed, the same order
/// used by WideStringSetEraseSubtree.
/// </summary>
internal static unsafe void WideStringSetDestroyNode(std.WideStringSet* set, std.WideStringSetNode* _Newnode) {
    WideStringTidy((std.WideString*)((nint)_Newnode + 16), true, 0u);
	delete((void*)_Newnode);
}
/// <summary>
/// Frees the pointer at offset 0 only when it is non-zero; an empty buffer needs no release.
/// </summary>
internal static unsafe void OwnedBufferDestruct(std.OwnedBuffer* buffer) {
    uint pointer = (uint)*(int*)buffer;
	if (pointer != 0u) {
		delete((void*)pointer);
	}
}
/// <summary>
/// Converts the pointer distance to a byte count (element count × 4) and moves it with memmove, so
/// overlapping ranges are handled. It returns the slot after the last one written; for example,
/// three elements move 12 bytes and return _Dest + 12.
/// </summary>
internal static unsafe SortAndFilter.SortingElement** MoveSortingElements(SortAndFilter.SortingElement** _First, SortAndFilter.SortingElement** _Last, SortAndFilter.SortingElement** _Dest, std.SortingElementAllocator* allocator, SortAndFilter.SortingElement** unused, std._Scalar_ptr_iterator_tag tag) {
    uint byteCount = (uint)(((nint)_Last - (nint)_First >> 2) * 4);
	return (SortAndFilter.SortingElement**)((nint)memmove((void*)_Dest, (void*)_First, byteCount) + (int)byteCount);
}
/// <summary>
/// Returns where the old first element lands: _First plus the length of [_Mid, _Last). For five
/// elements with _Mid at index 2 that is _First + 3. When either part is empty nothing moves, and
/// the result is _Last or _First accordingly.
/// </summary>
internal static unsafe SortAndFilter.SortingElement** RotateSortingElements(SortAndFilter.SortingElement** _First, SortAndFilter.SortingElement** _Mid, SortAndFilter.SortingElement** _Last) {
    if (_First != _Mid && _Mid != _Last) {
		RotateSortingElementsCore(_First, _Mid, _Last, null, null);
	}
	return (SortAndFilter.SortingElement**)(((nint)_Last - (nint)_Mid >> 2) * 4 + (nint)_First);
}
/// <summary>
/// Rotates by swapping along cycles. Euclid's loop leaves cycles equal to the gcd of the element
/// count and the shift, and that many cycles are walked from start indices gcd down to 1. For 6
/// elements and shift 2 the gcd is 2, giving cycles 2→4→0 and 1→3→5.
/// </summary>
internal static unsafe void RotateSortingElementsCore(SortAndFilter.SortingElement** _First, SortAndFilter.SortingElement** _Mid, SortAndFilter.SortingElement** _Last, int* distanceTag, SortAndFilter.SortingElement** valueTag) {
    int shift = (int)((nint)_Mid - (nint)_First >> 2);
	int count = (int)((nint)_Last - (nint)_First >> 2);
	int cycles = count;
	int divisor = shift;
	if (shift != 0) {
		int rest;
		do {
			rest = cycles % divisor;
			cycles = divisor;
			divisor = rest;
		} while (rest != 0);
	}
	// A shift of 0 leaves cycles equal to count, so the walk is skipped and nothing moves.
	if (cycles < count && 0 < cycles) {
		SortAndFilter.SortingElement** start = (SortAndFilter.SortingElement**)(cycles * 4 + (nint)_First);
		do {
			SortAndFilter.SortingElement** hole = start;
			SortAndFilter.SortingElement** candidate = (SortAndFilter.SortingElement**)(shift * 4 + (nint)start);
			SortAndFilter.SortingElement** next;
			if (candidate != _Last) {
				next = candidate;
			} else {
				next = _First;
			}
			SortAndFilter.SortingElement** following;
			do {
				int saved = *(int*)hole;
				*(int*)hole = *(int*)next;
				*(int*)next = saved;
				hole = next;
				// Steps shift slots forward and wraps past _Last back to the front; with 6
				// elements and shift 2, slot 4 has 2 slots left, so it wraps to slot 0.
				int remaining = (int)((nint)_Last - (nint)next >> 2);
				if (shift < remaining) {
					following = (SortAndFilter.SortingElement**)((nint)next + shift * 4);
				} else {
					following = (SortAndFilter.SortingElement**)((shift - remaining) * 4 + (nint)_First);
				}
				next = following;
			} while (following != start);
			cycles--;
			start = (SortAndFilter.SortingElement**)((nint)start - 4);
		} while (cycles > 0);
	}
}
/// <summary>
/// A reason of uint.MaxValue means no DllMain reason was recorded, so the caller is outside the
/// loader lock. Reasons 1 and 0 are process attach and detach, which run under it.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool IsOutsideLoaderLock() {
	if (__native_dllmain_reason == uint.MaxValue) {
		return true;
	}
	return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
}
/// <summary>
/// Wraps the first load failure and a later failure from Cleanup into one exception, so both are
/// reported.
/// </summary>
internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException) {
    throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
}
internal static void ThrowModuleLoadException(string errorMessage) {
    throw new ModuleLoadException(errorMessage);
}
internal static void ThrowModuleLoadException(string errorMessage, Exception innerException) {
    throw new ModuleLoadException(errorMessage, innerException);
}
/// <summary>
/// Adds the handler to the module uninitializer; InitializeUninitializer uses it to register
/// DomainUnload.
/// </summary>
internal static void RegisterModuleUninitializer(EventHandler handler) {
    ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
}
/// <summary>
/// Rebuilds a System.Guid from the native layout: a 32-bit value, two 16-bit values, then eight
/// single bytes at offsets 8 through 15.
/// </summary>
[SecuritySafeCritical]
internal static unsafe Guid ToGuid(_GUID* guid) {
    return new Guid((uint)*(int*)guid, *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
}
/// <summary>
/// Returns 0 for any cookie.
/// </summary>
[SecuritySafeCritical]
internal static unsafe int DoNothing(void* cookie) {
    GC.KeepAlive(int.MaxValue);
	return 0;
}
/// <summary>
/// Initialization is needed when process initialization exists and has not run, or when native
/// initialization exists, has not run and native startup is still uninitialized.
/// </summary>
[SecuritySafeCritical]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool NeedsInitialization() {
	return HasProcessInitialization() && !processInitialized || HasNativeInitialization() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized;
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool GetInitializationFlag() {
    return initializationEntered;
}
/// <summary>
/// Each Reset helper below returns one module-state field to its starting value and touches nothing
/// else.
/// </summary>
internal static void ResetModuleInitialized() {
    isModuleInitialized = 0;
}
internal static void ResetUninitialized() {
    isUninitialized = 0;
}
internal static void ResetAppDomainFlag() {
    appDomainFlag = false;
}
internal static void ResetVtableInitState() {
    vtableInitState = Progress.State.Uninitialized;
}
internal static void ResetProcessInitState() {
    processInitState = Progress.State.Uninitialized;
}
internal static void ResetPerAppDomainInitState() {
    perAppDomainInitState = Progress.State.Uninitialized;
}
internal static void ResetNativeInitState() {
    nativeInitState = Progress.State.Uninitialized;
}
/// <summary>
/// Sets the failure text before InitializeProcess runs, so a failure there is reported with this
/// message by LanguageSupportInitialize's handlers, which read the same string root.
/// </summary>
[SecurityCritical]
internal static unsafe void InitializeDefaultDomain(LanguageSupport* support) {
    StringRootSet((GcRootString*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
	InitializeProcess();
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void InitializeUninitializer(LanguageSupport* support) {
    StringRootSet((GcRootString*)support, "The C++ module failed to load during registration for the unload events.\n");
	RegisterModuleUninitializer(new EventHandler(DomainUnload));
}
[SecurityCritical]
internal static void RunAppExitCallbacks() {
    _app_exit_callback();
}
/// <summary>
/// Runs the native exit callbacks and clears processInitialized. _cexit runs, and native startup
/// returns to uninitialized, only when native setup came from the module constructor.
/// </summary>
[SecurityCritical]
internal static unsafe int NativeExitCallback(void* cookie) {
    _exit_callback();
	processInitialized = false;
	if (nativeInitializedFromConstructor) {
		_cexit();
		__native_startup_state = __enative_startup_state.__uninitialized;
		nativeInitializedFromConstructor = false;
	}
	nativeInitialized = false;
	return 0;
}
/// <summary>
/// Runs once per domain: it acts only when the module is initialized, and only on the call whose
/// Exchange finds 0. The domain count is decremented before the app exit callbacks run, so the
/// last-domain decision is fixed first; only the last domain uninitializes the process.
/// </summary>
[SecurityCritical]
[PrePrepareMethod]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
internal static void DomainUnload(object source, EventArgs arguments) {
    if (isModuleInitialized != 0 && Interlocked.Exchange(ref isUninitialized, 1) == 0) {
		bool lastDomain = Interlocked.Decrement(ref initializedDomainCount) == 0;
		RunAppExitCallbacks();
		if (lastDomain) {
			UninitializeProcess();
		}
	}
}
/// <summary>
/// Undoes a counted load attempt with the same steps as DomainUnload. Any exception raised
/// meanwhile is thrown as a nested load exception carrying both the original and the new failure.
/// </summary>
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void Cleanup(LanguageSupport* support, Exception innerException) {
    try {
		bool lastDomain = Interlocked.Decrement(ref initializedDomainCount) == 0;
		RunAppExitCallbacks();
		if (lastDomain) {
			UninitializeProcess();
		}
	} catch (Exception nestedException) {
		ThrowNestedModuleLoadException(innerException, nestedException);
	} catch {
		ThrowNestedModuleLoadException(innerException, null);
	}
}
/// <summary>
/// The LanguageSupport object keeps its failure-message root at offset 0; construction creates it
/// and destruction frees it.
/// </summary>
[SecurityCritical]
internal static unsafe LanguageSupport* LanguageSupportConstruct(LanguageSupport* support) {
    StringRootCreate((GcRootString*)support);
	return support;
}
[SecurityCritical]
internal static unsafe void LanguageSupportDestruct(LanguageSupport* support) {
    StringRootFree((GcRootString*)support);
}
/// <summary>
/// Starts a domain load with a generic failure message. The increment and its flag sit in a finally
/// block inside a constrained region, so they happen together. Only when the flag is set does a
/// failure call Cleanup to undo the count; then the current message, possibly replaced by later
/// steps, becomes a ModuleLoadException.
/// </summary>
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void LanguageSupportInitialize(LanguageSupport* support) {
    bool countIncremented = false;
	RuntimeHelpers.PrepareConstrainedRegions();
	try {
		StringRootSet((GcRootString*)support, "The C++ module failed to load.\n");
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
		} finally {
			Interlocked.Increment(ref initializedDomainCount);
			countIncremented = true;
		}
		InitializeModule(support);
	} catch (Exception exception) {
		if (countIncremented) {
			Cleanup(support, exception);
		}
		ThrowModuleLoadException(StringRootGet((GcRootString*)support), exception);
	} catch {
		if (countIncremented) {
			Cleanup(support, null);
		}
		ThrowModuleLoadException(StringRootGet((GcRootString*)support), null);
	}
}
/// <summary>
/// Same GCHandle root scheme, holding the failure message string.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe GcRootString* StringRootCreate(GcRootString* root) {
    IntPtr handle = (IntPtr)GCHandle.Alloc(null);
	*(int*)root = (int)handle.ToPointer();
	return root;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void StringRootFree(GcRootString* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Free();
	*(int*)root = 0;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe GcRootString* StringRootSet(GcRootString* root, string t) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	handle.Target = t;
	return root;
}
[SecuritySafeCritical]
internal static unsafe string StringRootGet(GcRootString* root) {
    GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
	return (string)handle.Target;
}
/// <summary>
/// Returns the lock's GCHandle boxed as a value type, or null while no lock exists.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe ValueType GetLockHandle() {
    if (lockHandle != null) {
		return GCHandle.FromIntPtr(new IntPtr(lockHandle));
	}
	return null;
}
/// <summary>
/// Clears the stored handle, then lets AllocateLockHandle record a handle for the new lock object.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void SetLockObject(object value) {
    lockHandle = null;
	AllocateLockHandle(value);
}
[SecuritySafeCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool HasLock() {
	return GetLockObject() != null;
}
/// <summary>
/// The first reference creates the lock object and restarts the count at 0, so after the increment
/// the first caller holds count 1.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void AddLockReference() {
    if (!HasLock()) {
		SetLockObject(new object());
		lockRefCount = 0;
	}
	lockRefCount++;
}
/// <summary>
/// Each call removes one reference; when the count reaches exactly 0 the lock handle is released.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void RemoveLockReference() {
    lockRefCount--;
	if (lockRefCount == 0) {
		FreeLockHandle();
	}
}
/// <summary>
/// Enter and exit go through Monitor on the lock object, so they need an existing lock and must be
/// paired on the same thread.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void EnterLock() {
    Monitor.Enter(GetLockObject());
}
[SecurityCritical]
[DebuggerStepThrough]
internal static void ExitLock() {
    Monitor.Exit(GetLockObject());
}
/// <summary>
/// Enters only when a lock exists and reports whether it did. _atexit_helper calls TryExitLock only
/// after this returns true.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool TryEnterLock() {
    bool entered = false;
	if (HasLock()) {
		EnterLock();
		entered = true;
	}
	return entered;
}
[SecurityCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool TryExitLock() {
    bool exited = false;
	if (HasLock()) {
		ExitLock();
		exited = true;
	}
	return exited;
}
/// <summary>
/// Adds a reference and reports whether the lock now exists; both exit-list setup routines depend
/// on that result.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool InitializeLock() {
    AddLockReference();
	return HasLock();
}
[SecurityCritical]
[DebuggerStepThrough]
internal static void TerminateLock() {
    RemoveLockReference();
}
/// <summary>
/// Appends func to an exit list whose bounds are stored encoded. A null func, a missing lock or an
/// OutOfMemoryException returns -1; success returns 0. Growth: with capacity 32 and 32 used
/// entries, 128 bytes become 256 and capacity 64; with capacity 600, 2400 bytes grow by 2048 to
/// 4448 and capacity becomes 1112.
/// </summary>
[SecurityCritical]
internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void*** __ponexitend_e, void*** __ponexitbegin_e) {
	delegate*<void> registered = null;
	if (func == null) {
		return -1;
	}
	if (TryEnterLock()) {
		try {
			try {
				void** begin = (void**)DecodePointer((void*)*__ponexitbegin_e);
				void** end = (void**)DecodePointer((void*)*__ponexitend_e);
				int usedBytes = (int)((nint)end - (nint)begin);
				// Growth happens once the used entries (bytes / 4) reach the capacity; with
				// capacity 32, 31 used entries still fit and 32 trigger a reallocation.
				if (*__pexit_list_size - 1u < (uint)usedBytes >> 2) {
					try {
						uint currentBytes = *__pexit_list_size * 4u;
						uint growth;
						if (currentBytes < 2048u) {
							growth = currentBytes;
						} else {
							growth = 2048u;
						}
						IntPtr reallocated = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(currentBytes + growth)));
						end = (void**)((nint)reallocated.ToPointer() + usedBytes);
						begin = (void**)reallocated.ToPointer();
						uint size = *__pexit_list_size;
						uint increase;
						if (512u < size) {
							increase = 512u;
						} else {
							increase = size;
						}
						*__pexit_list_size = size + increase;
					} catch (OutOfMemoryException) {
						// If the larger reallocation fails, a smaller one is attempted, and end is
						// rebuilt from its distance to the old begin.
						IntPtr reallocated = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 8u)));
						end = (void**)((nint)reallocated.ToPointer() - (nint)begin + (nint)end);
						begin = (void**)reallocated.ToPointer();
						*__pexit_list_size += 4u;
					}
				}
				*end = func;
				end++;
				registered = func;
				*__ponexitbegin_e = (void**)EncodePointer((void*)begin);
				*__ponexitend_e = (void**)EncodePointer((void*)end);
			} catch (OutOfMemoryException) {
			}
		} finally {
			TryExitLock();
		}
		if (registered != null) {
			return 0;
		}
	}
	return -1;
}
/// <summary>
/// Sets up the module exit list with 128 bytes, enough for 32 four-byte entries, begin equal to end
/// (empty) and both encoded. It returns 1 only when the lock could be set up, and 0 otherwise.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe int _initatexit_m() {
	int result = 0;
	if (InitializeLock()) {
		IntPtr buffer = Marshal.AllocHGlobal(128);
		__onexitbegin_m = (void**)EncodePointer(buffer.ToPointer());
		__onexitend_m = __onexitbegin_m;
		__exit_list_size = 32u;
		result = 1;
	}
	return result;
}
/// <summary>
/// Per-domain counterpart of _initatexit_m; it returns 1 even when the lock could not be set up, in
/// which case the list stays unallocated.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe int _initatexit_app_domain() {
	if (InitializeLock()) {
		IntPtr buffer = Marshal.AllocHGlobal(128);
		__onexitbegin_app_domain = (void**)EncodePointer(buffer.ToPointer());
		__onexitend_app_domain = __onexitbegin_app_domain;
		__exit_list_size_app_domain = 32u;
	}
	return 1;
}
/// <summary>
/// Module handle of the module that contains ThisModule, used to resolve method tokens.
/// </summary>
[DebuggerStepThrough]
internal static ModuleHandle GetThisModuleHandle() {
    return typeof(ThisModule).Module.ModuleHandle;
}
/// <summary>
/// Treats the pointer value as a metadata method token of this module, resolves it to a method
/// handle and returns that method's native entry point.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken) {
    ModuleHandle module = GetThisModuleHandle();
	RuntimeMethodHandle method = module.ResolveMethodHandle((int)(void*)methodToken);
	IntPtr functionPointer = method.GetFunctionPointer();
	return (delegate*<void*>)functionPointer.ToPointer();
}
}
