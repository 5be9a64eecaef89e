/*
 * Declares the native entry points (Win32, C runtime, ATL and MFC string, file and window classes,
 * registry, and the sync and web-service managers) and builds the settings-sync app's glue on top
 * of them, reading native objects at fixed byte offsets. Three singletons carry most calls:
 * GetManagerProxy, GetController and GetProvider each allocate a native block with @new on first
 * use, construct it in place, and free the block if construction throws. Most proxy methods
 * forward to the controller, the controller forwards to its synchronizer and reports progress to a
 * window through SendMessageW or PostMessageW, and the provider wraps the sync manager and the
 * web-services UI manager. The rest runs module start-up and shutdown: Initialize counts app
 * domains, DomainUnload and Cleanup undo that count and run exit callbacks, and exit-callback
 * lists grow under a reference-counted Monitor lock with both ends stored as encoded pointers.
 */
#pragma warning disable 1591

namespace AcSettingSync
{

    /// <summary>Static methods for working with unmanaged code.</summary>
    internal sealed unsafe partial class Module1
    {

    /// <summary>
    /// Set to 1 by DomainUnload through Interlocked.Exchange, so only the first unload call that
    /// finds it 0 runs the exit callbacks; ResetUninitialized puts it back to 0.
    /// FixedAddressValueType keeps each of these statics at one address for the field's whole
    /// lifetime, so native code can hold pointers to them.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int Uninitialized;
    /// <summary>
    /// Progress marker for vtable set-up; ResetInitializedVtables returns it to NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static d.Progress.State InitializedVtables;
    /// <summary>
    /// Cleared to false by ResetIsDefaultDomain.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool IsDefaultDomain;
    /// <summary>
    /// Progress marker for native start-up; ResetInitializedNative returns it to NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static d.Progress.State InitializedNative;
    /// <summary>
    /// Gate for DomainUnload: while it is 0, an unload event does nothing, so exit callbacks and
    /// default-domain teardown do not run for a module that never finished starting.
    /// ResetInitialized clears it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int Initialized;
    /// <summary>
    /// Progress marker for per-process start-up; ResetInitializedPerProcess returns it to
    /// NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static d.Progress.State InitializedPerProcess;
    /// <summary>
    /// Progress marker for per-app-domain start-up; ResetInitializedPerAppDomain returns it to
    /// NotStarted.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static d.Progress.State InitializedPerAppDomain;
    /// <summary>
    /// Capacity, in 4-byte slots, of the app-domain exit list. _initatexit_app_domain sets it to 32
    /// along with a 128-byte block, and _atexit_helper raises it when the list fills.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Encoded pointer to the first slot of the app-domain exit list. It must pass through
    /// DecodePointer before use, as _atexit_helper does, and be re-encoded after any change.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void** __onexitbegin_app_domain;
    /// <summary>
    /// Encoded pointer one past the last used slot. It equals the begin pointer while the list is
    /// empty, which is how _initatexit_app_domain leaves it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void** __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value for the module lock object. Null means no lock exists, and GetLockHandle
    /// then returns null instead of a handle.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void* LockHandle;
    /// <summary>
    /// Count of outstanding lock references taken by AddLockReference. When ReleaseLockReference
    /// brings it to 0, the lock handle is freed.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int LockReferenceCount;

    #region Unmanaged Helpers

    /// <summary>
    /// Kernel32 DecodePointer turns a value made by EncodePointer back into the raw pointer.
    /// _atexit_helper decodes both exit-list ends before it reads or grows the list.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern void* DecodePointer(void* Ptr);

    /// <summary>
    /// C runtime export that returns the encoded form of a null pointer, so code holding encoded
    /// values can compare against null without decoding them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", CallingConvention = 
        System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_encoded_null")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern void* _encoded_null();

    // support for null pointer encoding

    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern void* EncodePointer(void* Ptr);

    /// <summary>
    /// Takes a UTF-16 module name and returns the handle of a module already loaded into the
    /// process.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__unmanaged", EntryPoint = "__unmanaged", 
        SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern HINSTANCE__* GetModuleHandleW(char* p0);

    /// <summary>
    /// ThisCall imports take the native object as their first argument. U2 marshals the returned
    /// character as one 16-bit UTF-16 code unit.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    internal static extern char StringGetAt(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0, int p1);

    /// <summary>
    /// Returns the zero-based index of the first match at or after the start index, or -1.
    /// IsPathValid and IsValidOnColon both compare against that -1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringFind(ATL.CStringT* p0, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p1, int p2);

    /// <summary>
    /// Returns the index of the last occurrence of the character, or -1 when it is absent.
    /// IsValidOnColon compares it with the first-occurrence index.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringReverseFind(ATL.CStringT* p0, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringTrimRight(ATL.CStringT* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringTrimLeft(ATL.CStringT* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringLeft(ATL.CStringT* p0, ATL.CStringT* p1, int p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringRight(ATL.CStringT* p0, ATL.CStringT* p1, int p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern std.exception* ExceptionConstruct(std.exception* p0, std.exception* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern std.exception* ExceptionConstruct(std.exception* p0, sbyte** p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ExceptionDestruct(std.exception* p0);

    /// <summary>
    /// Raises a native C++ exception from an exception object and its throw information.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __CxxDetectRethrow(void* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ThrowLengthError(sbyte* p0);

    /// <summary>
    /// Win32 GetFileAttributesW returns the attribute bits of a path, or INVALID_FILE_ATTRIBUTES
    /// when the path cannot be queried.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetFileAttributesW(char* p0);

    /// <summary>
    /// Returns a pointer to the first occurrence of p1 inside p0, or null when there is none.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* wcsstr(char* p0, char* p1);

    /// <summary>
    /// Parameters follow Win32 GetVolumeInformationW: the root path, a volume-name buffer and its
    /// size, then out pointers for serial number, maximum component length and file-system flags,
    /// and a file-system-name buffer with its size.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int GetVolumeInformationW(char* p0, char* p1, uint p2, uint* p3, uint* p4, uint* p5, char* p6, uint p7);

    /// <summary>
    /// Returns the previous error mode, so a caller can restore it once the call that needed the
    /// new mode is done.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint SetErrorMode(uint p0);

    /// <summary>
    /// Maps a local device name to its remote network name. On input p2 holds the buffer size in
    /// characters.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint WNetGetConnectionW(char* p0, char* p1, uint* p2);

    /// <summary>
    /// Nonzero when the UTF-16 unit is a decimal digit.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int iswdigit(ushort p0);

    /// <summary>
    /// Milliseconds since the system started. The value wraps to 0 after about 49.7 days, so
    /// differences should be taken in unsigned arithmetic.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetTickCount();

    /// <summary>
    /// Three-way comparison returning a negative, zero or positive value. StringNotEquals tests the
    /// result for nonzero, and StringLessCompare tests it for negative.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringCompare(ATL.CStringT /* ATL::CStringT<System::Char16,class StrTraitMFC_DLL<System::Char16,class ATL::ChTraitsCRT<System::Char16> > >*/* p0, char* p1);

    /// <summary>
    /// Changes the process-wide current directory, which affects relative paths on every thread.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SetCurrentDirectoryW(char* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void* NativeAllocate(uint p0);

    /// <summary>
    /// Expands a path against the current directory into a buffer of p1 characters. p3 receives a
    /// pointer to the file-name part.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetFullPathNameW(char* p0, uint p1, char* p2, char** p3);

    /// <summary>
    /// Appends another string object. ProviderSetUser uses this overload to add the user id after
    /// the folder prefix.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringAppend(ATL.CStringT* p0, ATL.CSimpleStringT* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringCompareNoCase(ATL.CStringT* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringConstruct(ATL.CStringT* p0, ATL.CStringT* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringAppend(ATL.CStringT* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringAppend(ATL.CStringT* p0,
                        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p1);

    /// <summary>
    /// Ends direct buffer access. A length of -1 makes the string measure itself up to the first
    /// terminator, which ProviderGetRootFolder relies on after the sync manager fills the buffer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringReleaseBuffer(ATL.CSimpleStringT* p0, int p1);

    /// <summary>
    /// U1 marshals the native one-byte bool. The proxy methods use it to turn an empty id into a
    /// null pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool StringIsEmpty(ATL.CSimpleStringT* p0);

    /// <summary>
    /// Returns the string's character pointer. RegistryWriteString and the provider getters pass it
    /// straight to native calls.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* StringGetString(ATL.CSimpleStringT* p0);

    /// <summary>
    /// Writes the current directory into a buffer of p0 characters. When the buffer is too small it
    /// returns the size needed, including the terminator.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetCurrentDirectoryW(uint p0, char* p1);

    /// <summary>
    /// Returns a pointer to the first occurrence of the character, or null.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* wcschr(char* p0, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p1);

    /// <summary>
    /// Copy-assigns one string object to another.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringAssign(ATL.CStringT* p0, ATL.CStringT* p1);

    /// <summary>
    /// Upper-cases a single UTF-16 unit using the C runtime's locale rules.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ushort towupper(ushort p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int iswalpha(ushort p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringSetAt(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0, int p1,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p2);

    /// <summary>
    /// Returns the character at a zero-based index. StringLastChar and the single-character
    /// StringNotEquals call it only after checking the length.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    internal static extern char StringCharAt(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0, int p1);

    /// <summary>
    /// Upper-cases the string in place. VolumeNormalizeCase applies it on volumes whose bit 1 at
    /// offset 36 is clear.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringMakeUpper(ATL.CStringT* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringConstruct(ATL.CStringT* p0);

    /// <summary>
    /// Sets the length to zero. SynchronizerReset and ProviderReset use it so that strings filled
    /// on demand are rebuilt on their next read.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringEmpty(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0);

    /// <summary>
    /// Length in characters, not counting the terminator. RegistryWriteString turns it into a byte
    /// count.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringGetLength(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0);

    /// <summary>
    /// Returns a writable buffer of at least the requested length. ProviderGetRootFolder asks for
    /// 260 characters and must call StringReleaseBuffer afterwards.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* StringGetBuffer(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0, int p1);

    /// <summary>
    /// Bound to the native entry named StringAssignText, separate from the object-to-object
    /// StringAssign. It assigns from a null-terminated character pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", EntryPoint = "StringAssignText", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringAssign(ATL.CStringT* p0, char* p1);

    /// <summary>
    /// Constructs a string in place from a null-terminated pointer. DataSyncErrorConstruct builds
    /// its setting id this way.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringConstruct(ATL.CStringT* p0, char* p1);

    /// <summary>
    /// Runs the string destructor without freeing the object's own storage. Callers that own a heap
    /// string follow it with delete.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringDestruct(ATL.CStringT* p0);

    /// <summary>
    /// Releases a raw element buffer. The array-free helpers call it only when the data pointer is
    /// non-null.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void FreeMemory(void* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void delete(void* p0);

    /// <summary>
    /// Native operator new taking a byte count. The singletons request 56, 28 and 72 bytes, and
    /// PathnameCopy requests 4 per string.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void* @new(uint p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcUtCacheService* GetCacheService();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcUtCacheService.ValUnion* CacheServiceGetValue(AcUtCacheService* p0, AcUtCacheService.ValUnion* p1, char* p2, char* p3, AcUtCacheService.ValUnion p4, uint p5);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool CacheServiceTryGetValue(AcUtCacheService* p0, char* p1, char* p2, AcUtCacheService.ValUnion* p3);

    /// <summary>
    /// Returns the current directory of drive p0 (0 for the default drive, 1 for A) in a buffer of
    /// p2 characters.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* _wgetdcwd(int p0, char* p1, int p2);

    /// <summary>
    /// Classifies a root path, for example as removable, fixed or remote.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetDriveTypeW(char* p0);

    /// <summary>
    /// Character count up to the terminator.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int lstrlenW(char* p0);

    /// <summary>
    /// Copies p1 into p0, including the terminator; p0 must be large enough.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* lstrcpyW(char* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringConcatenate(ATL.CSimpleStringT /* ATL::CSimpleStringT<System::Char16,0>*/* p0, char* p1, int p2, char* p3, int p4);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.CStringT* StringConstruct(ATL.CStringT* p0, ATL.IAtlStringMgr* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern ATL.IAtlStringMgr* StringGetManager(ATL.CStringT* p0);

    /// <summary>
    /// Deletes a subkey of p0. The call fails when that subkey still has subkeys of its own.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegDeleteKeyW(HKEY__* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegDeleteValueW(HKEY__* p0, char* p1);

    /// <summary>
    /// Win32 RegSetValueExW takes the key, the value name, a reserved 0, a type code, the data
    /// bytes and the byte count. It returns 0 on success, which the registry write helpers turn
    /// into 1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegSetValueExW(HKEY__* p0, char* p1, uint p2, uint p3, byte* p4, uint p5);

    /// <summary>
    /// Opens the subkey or creates it when it is absent. p7 receives the handle, and p8 says
    /// whether the key was created or opened.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegCreateKeyExW(HKEY__* p0, char* p1, uint p2, char* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

    /// <summary>
    /// Enumerates values by index. The name size is in characters and is updated on return, and an
    /// index past the last value returns ERROR_NO_MORE_ITEMS.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegEnumValueW(HKEY__* p0, uint p1, char* p2, uint* p3, uint* p4, uint* p5, byte* p6, uint* p7);

    /// <summary>
    /// Enumerates subkeys by index, with the same in/out name-size rule and end result as
    /// RegEnumValueW.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegEnumKeyExW(HKEY__* p0, uint p1, char* p2, uint* p3, uint* p4, char* p5, uint* p6, _FILETIME* p7);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern int acRegGetValue(HKEY__* p0, char* p1, uint* p2, uint* p3, void* p4, uint* p5);

    /// <summary>
    /// Opens a subkey with the access mask p3 and returns the handle through p4; the result is 0 on
    /// success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);

    /// <summary>
    /// Closes a registry handle. RegistryClose, RegKeyClose and RegKeyDestruct null their stored
    /// handle right after, so it is not closed twice.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegCloseKey(HKEY__* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringFind(ATL.CStringT /* ATL::CStringT<System::Char16,class StrTraitMFC_DLL<System::Char16,class ATL::ChTraitsCRT<System::Char16> > >*/* p0, char* p1, int p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int iswcntrl(ushort p0);

    /// <summary>
    /// Three-way comparison; the result's sign gives the order.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int lstrcmpW(char* p0, char* p1);

    /// <summary>
    /// Reports sectors per cluster, bytes per sector, free clusters and total clusters for a root
    /// path.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int GetDiskFreeSpaceW(char* p0, uint* p1, uint* p2, uint* p3, uint* p4);

    /// <summary>
    /// Reports the free bytes available to the caller, the total bytes, and the total free bytes as
    /// 64-bit values.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int GetDiskFreeSpaceExW(char* p0, _ULARGE_INTEGER* p1, _ULARGE_INTEGER* p2, _ULARGE_INTEGER* p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void QStringDestruct(QString* p0);

    /// <summary>
    /// MFC idle processing. lCount counts calls since the last message, and a nonzero result asks
    /// for more idle time.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WinAppOnIdle(CWinApp* p0, int p1);

    /// <summary>
    /// MFC base ExitInstance. AppExitInstance returns its value.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WinAppExitInstance(CWinApp* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void CoUninitialize();

    /// <summary>
    /// Returns the process command line, which AppInitInstance hands to the manager proxy.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* GetCommandLineW();

    /// <summary>
    /// CoInitialize with a null reserved argument enters a single-threaded apartment on the calling
    /// thread. AppInitInstance pairs it with CoUninitialize in AppExitInstance.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int CoInitialize(void* p0);

    /// <summary>
    /// MFC base InitInstance. AppInitInstance calls it first and ignores its result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WinAppInitInstance(CWinApp* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void WinAppDestruct(CWinApp* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CWinApp* WinAppConstruct(CWinApp* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ThrowOutOfRange(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SplitString(ATL.CStringT* p0, ATL.CStringT* p1, int p2, CStringArray* p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringArrayDestruct(CStringArray* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CStringArray* StringArrayConstruct(CStringArray* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int DeleteFileW(char* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StdioFileDestruct(CStdioFile* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StdioFileWriteString(CStdioFile* p0, char* p1);

    /// <summary>
    /// Opens a text file with MFC open flags. It returns nonzero on success and fills the exception
    /// object on failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StdioFileOpen(CStdioFile* p0, char* p1, uint p2, CFileException* p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StdioFileClose(CStdioFile* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CStdioFile* StdioFileConstruct(CStdioFile* p0);

    /// <summary>
    /// Nonzero when the path exists. SynchronizerHasConfiguration uses it to check for the
    /// configuration file.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int PathFileExistsW(char* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint acudGetSpecialFolder(AcUdSpecialFolder.Folders p0, char* p1, uint p2);

    /// <summary>
    /// Appends p1 to the path in p0, inserting one backslash between them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int PathAppendW(char* p0, char* p1);

    /// <summary>
    /// Assigns one AcString to another. AcStringCopyElements uses it element by element, so every
    /// destination must already be constructed.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcString* AcStringAssign(AcString* p0, AcString* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcString* AcStringConstruct(AcString* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void AcHeapFree(void* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void* AcHeapAlloc(uint p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcString* AcStringConstruct(AcString* p0, AcString* p1);

    /// <summary>
    /// Less-than ordering between AcStrings. AcStringLessCompare uses it for the sorted AcString
    /// set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool AcStringLess(AcString* p0, AcString* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern char* DataSyncSourceGetId(AcDataSyncSource* p0);

    /// <summary>
    /// Loads a module, or adds a reference to it, and returns its handle, or null on failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern HINSTANCE__* LoadLibraryW(char* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern long SourceImpGetTimestamp(AcDataSyncSourceImp* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SettingImpLoad(AcDataSyncSettingImp* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int ParseInteger(ATL.CStringT* p0);

    /// <summary>
    /// Removes the last path component in place.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int PathRemoveFileSpecW(char* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileSettingImpCollectFiles(AcDataSyncFileSettingImp* p0, std.ct* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileSettingImpTransfer(AcDataSyncFileSettingImp* p0, AcDataSync.TransferType p1, std.ct* p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileGetStatus(char* p0, CFileStatus* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void SourceImpGetFullPath(AcDataSyncSourceImp* p0, char* p1, ATL.CStringT* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SourceImpCopyTo(AcDataSyncSourceImp* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SourceImpCopyFrom(AcDataSyncSourceImp* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SourceImpRemove(AcDataSyncSourceImp* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcString* AcStringConstruct(AcString* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SourceImpSetTimestamp(AcDataSyncSourceImp* p0, long p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileSettingImpSyncItem(AcDataSyncFileSettingImp* p0, AcDataSyncItemSetting* p1,
        AcDataSyncSource* p2, IAcDataSyncItemSource* p3, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p4);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void SourceImpGetFolder(AcDataSyncSourceImp* p0, ATL.CStringT* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SourceImpIsModified(AcDataSyncSourceImp* p0, char* p1, bool* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void SourceImpSetPath(AcDataSyncSourceImp* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern char* SourceImpGetPath(AcDataSyncSourceImp* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncSourceImp* GetSourceImp(AcDataSyncSource* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void AcStringDestruct(AcString* p0);

    /// <summary>
    /// Bound to AcStringAssignText. It assigns from a null-terminated pointer, as AcStringConstruct
    /// does after clearing its target.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", EntryPoint = "AcStringAssignText", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern AcString* AcStringAssign(AcString* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncItemSettingImp* GetItemSettingImp(AcDataSyncItemSetting* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern ItemSettingArray* SettingImpGetItems(AcDataSyncSettingImp* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncSettingImp* SettingImpConstruct(AcDataSyncSettingImp* p0, AcDataSyncSetting* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SettingImpCopyFrom(AcDataSyncSettingImp* p0, AcDataSyncSettingImp* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SettingImpSave(AcDataSyncSettingImp* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncFileSettingImp* GetFileSettingImp(AcDataSyncFileSetting* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncSettingImp* GetSettingImp(AcDataSyncSetting* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void FrameWndOnDestroy(CFrameWnd* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int FrameWndOnCreate(CFrameWnd* p0, tagCREATESTRUCTW* p1);

    /// <summary>
    /// Queues a message and returns at once. ProxyPostUpdate and ProxyPostLoginChanged use it, so
    /// they never wait for the window.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int PostMessageW(HWND__* p0, uint p1, uint p2, int p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WndSendMessage(CWnd* p0, uint p1, uint p2, int p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void PostQuitMessage(int p0);

    /// <summary>
    /// Passes the current message to the window's default handling. CommWndOnTimer uses it for
    /// every timer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WndDefault(CWnd* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void FrameWndDestruct(CFrameWnd* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CFrameWnd* FrameWndConstruct(CFrameWnd* p0);

    /// <summary>
    /// Returns the MFC runtime-class record of the frame window. CommWndGetBaseClass returns it as
    /// the base class.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CRuntimeClass* FrameWndGetThisClass();

    /// <summary>
    /// Stores the string at the index, growing the array when the index is past its end.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringArraySetAtGrow(CStringArray* p0, int p1,
                    ATL.CStringT /* ATL::CStringT<System::Char16,class StrTraitMFC_DLL<System::Char16,class ATL::ChTraitsCRT<System::Char16> > >*/* p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void FileClose(CFile* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ArchiveClose(CArchive* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ArchiveWriteString(CArchive* p0, char* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern uint FileSourceGetCount(AcDataSyncFileSource* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncFileInfo* FileSourceGetFileInfo(AcDataSyncFileSource* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern char* FileInfoGetName(AcDataSyncFileInfo* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern FileSourceArray* FileSettingGetSources(AcDataSyncFileSetting* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncFileSetting* SettingGetFileSetting(AcDataSyncSetting* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ArchiveDestruct(CArchive* p0);

    /// <summary>
    /// Builds a CArchive over a file: p2 is the mode, p3 the buffer size and p4 an optional buffer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CArchive* ArchiveConstruct(CArchive* p0, CFile* p1, uint p2, int p3, void* p4);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void FileDestruct(CFile* p0);

    /// <summary>
    /// Builds a CFile that opens the path with the given flags.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CFile* FileConstruct(CFile* p0, char* p1, uint p2);

    /// <summary>
    /// Makes a temporary file name from a directory, a prefix and a number. A number of 0 lets the
    /// system choose one and also creates the file.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetTempFileNameW(char* p0, char* p1, uint p2, char* p3);

    /// <summary>
    /// Writes the temporary-files directory into a buffer of p0 characters.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetTempPathW(uint p0, char* p1);

    /// <summary>
    /// Returns the character pointer held by an AcString. AddPendingSetting passes it to the
    /// controller for each element.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* AcStringGetPointer(AcString* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void StringArraySetAtGrow(CStringArray* p0, int p1, char* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool GetTempFilePath(ATL.CStringT* p0, ATL.CStringT* p1);

    /// <summary>
    /// Throws the MFC invalid-argument exception. StringArrayGetAt calls it for an out-of-range
    /// index.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void AfxThrowInvalidArgException();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* _wgetenv(char* p0);

    /// <summary>
    /// Reads a value's type and data. On input p5 is the buffer size in bytes and on output the
    /// bytes written; ERROR_MORE_DATA means the buffer was too small.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern ATL.CStringT* GetUserDataFolder(ATL.CStringT* p0);

    /// <summary>
    /// Writes the full path of a module. A null handle means the process executable.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetModuleFileNameW(HINSTANCE__* p0, char* p1, uint p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint GetProductSpecificFilePath(char* p0, char* p1, uint p2);

    /// <summary>
    /// Copies a file; a nonzero p2 makes the copy fail when the target already exists.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int CopyFileW(char* p0, char* p1, int p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void _com_issue_error(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void _com_issue_errorex(int p0, IUnknown* p1, _GUID* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SettingImpLoad(AcDataSyncSettingImp* p0, IUnknown* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileInfoImpEquals(AcDataSyncFileInfoImp* p0, AcDataSyncFileInfoImp* p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileInfoImpSetTimestamp(AcDataSyncFileInfoImp* p0, long p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool FileInfoImpSetName(AcDataSyncFileInfoImp* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int ParseIntegerAt(ATL.CStringT* p0, int p1, int* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void FileInfoImpDestruct(AcDataSyncFileInfoImp* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AcDataSyncFileInfoImp* FileInfoImpConstruct(AcDataSyncFileInfoImp* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint acudGetUserProductRegistryRootKey(char* p0, uint p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WebServicesGetUserId(Autodesk.WebServices.WebServicesManager* p0, char* p1, int p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WebServicesGetUserName(Autodesk.WebServices.WebServicesManager* p0, char* p1, int p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool WebServicesIsLoggedIn(Autodesk.WebServices.WebServicesManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Autodesk.WebServices.WebServicesManager* GetWebServicesManager();

    /// <summary>
    /// Waits on p0 handles with a wait-all flag and a timeout in milliseconds. It returns the
    /// signalled index offset from WAIT_OBJECT_0, or a timeout or failure code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint WaitForMultipleObjects(uint p0, void** p1, int p2, uint p3);

    /// <summary>
    /// Delivers a message and waits until the target window procedure returns. The proxy
    /// notifications call it only after IsWindow confirms the window.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);

    /// <summary>
    /// Sets an event to the signalled state.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SetEvent(void* p0);

    /// <summary>
    /// Installs a DACL into a security descriptor. A present flag with a null ACL grants everyone
    /// access.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SetSecurityDescriptorDacl(void* p0, int p1, _ACL* p2, int p3);

    /// <summary>
    /// Initializes an empty security descriptor at the given revision.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int InitializeSecurityDescriptor(void* p0, uint p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void* OpenProcess(uint p0, int p1, uint p2);

    /// <summary>
    /// Creates or opens an event: manual-reset flag, initial state and optional name.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

    /// <summary>
    /// Nonzero when the handle names an existing window. It is checked before each SendMessageW, so
    /// a destroyed notification window is skipped.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int IsWindow(HWND__* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint acudInitProductParams(char* p0, char* p1);

    /// <summary>
    /// Parses a number in base p2 and stores the position after the digits through p1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int wcstol(char* p0, char** p1, int p2);

    /// <summary>
    /// Parses a decimal number, returning 0 when there are no digits.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int _wtol(char* p0);

    /// <summary>
    /// Splits a string in place at any of the delimiter characters, keeping its position between
    /// calls in the context pointer p2.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern char* wcstok_s(char* p0, char* p1, char** p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringReplace(ATL.CStringT* p0,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p1,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int StringReplace(ATL.CStringT* p0, char* p1, char* p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool WebServicesUILogout(Autodesk.WebServicesUI.WebServicesUIManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool WebServicesUILogin(Autodesk.WebServicesUI.WebServicesUIManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void WebServicesUISetParent(Autodesk.WebServicesUI.WebServicesUIManager* p0, HWND__* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern HWND__* WebServicesUIGetParent(Autodesk.WebServicesUI.WebServicesUIManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerGetStatus(Autodesk.SyncServices.SyncManager* p0, char* p1, Autodesk.SyncServices.Global.SynchronizationStatus* p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int ParseValue(ATL.CStringT* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern char* AdStringGetPointer(AdString* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerSyncNow(Autodesk.SyncServices.SyncManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SplitString(ATL.CStringT* p0, CStringArray* p1, int p2, CStringArray* p3, int p4);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerGetQuota(Autodesk.SyncServices.SyncManager* p0, long* p1, long* p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerGetFolderSize(Autodesk.SyncServices.SyncManager* p0, char* p1,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2, long* p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerIsConnected(Autodesk.SyncServices.SyncManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerAddFolder(Autodesk.SyncServices.SyncManager* p0, char* p1, char* p2, char* p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerIsFolderSynced(Autodesk.SyncServices.SyncManager* p0, char* p1, bool* p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncManagerIsFolderShared(Autodesk.SyncServices.SyncManager* p0, char* p1, bool* p2);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern ATL.CStringT* GetDataSyncFolder(ATL.CStringT* p0, AcVarLib.DataSyncFolderType p1);

    /// <summary>
    /// Writes the sync root folder into a buffer of p2 characters; ProviderGetRootFolder passes
    /// 260.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SyncManagerGetRootFolder(Autodesk.SyncServices.SyncManager* p0, char* p1, int p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void WebServicesUIAddObserver(Autodesk.WebServicesUI.WebServicesUIManager* p0, Autodesk.WebServicesUI.IWebServicesUIObserver* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void WebServicesUIRemoveObserver(Autodesk.WebServicesUI.WebServicesUIManager* p0, Autodesk.WebServicesUI.IWebServicesUIObserver* p1);

    /// <summary>
    /// Returns the web-services UI manager. ProviderLogin and ProviderLogout use it while
    /// temporarily swapping its parent window.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Autodesk.WebServicesUI.WebServicesUIManager* GetWebServicesUIManager();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void SyncEventHandlerDestruct(SyncEventHandler* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern SyncEventHandler* SyncEventHandlerConstruct(SyncEventHandler* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncServiceStart(Autodesk.SyncServices.SyncService* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool SyncServiceIsRunning(Autodesk.SyncServices.SyncService* p0);

    /// <summary>
    /// Returns the sync service behind the manager. ProviderStartService and ObserverOnLogin start
    /// it only when it is not already running.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Autodesk.SyncServices.SyncService* SyncManagerGetService(Autodesk.SyncServices.SyncManager* p0);

    /// <summary>
    /// Returns the sync manager, which the provider methods test for null before use.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Autodesk.SyncServices.SyncManager* GetSyncManager();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ShutdownSyncServices();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool WebServicesInitialize(Autodesk.WebServices.WebServicesManager* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool InitializeWebServices();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool InitializeSyncServices();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern bool WebServicesConfigure(Autodesk.WebServices.WebServicesManager* p0, Autodesk.WebServices.WebServicesConfiguration* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ConfigSetProductId(Autodesk.WebServices.WebServicesConfiguration* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ConfigSetProductVersion(Autodesk.WebServices.WebServicesConfiguration* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ConfigSetLanguage(Autodesk.WebServices.WebServicesConfiguration* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ConfigSetApplicationId(Autodesk.WebServices.WebServicesConfiguration* p0, char* p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ConfigSetServer(Autodesk.WebServices.WebServicesConfiguration* p0, Autodesk.WebServices.Server p1);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void ConfigDestruct(Autodesk.WebServices.WebServicesConfiguration* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern Autodesk.WebServices.WebServicesConfiguration* ConfigConstruct(Autodesk.WebServices.WebServicesConfiguration* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void AdStringDestruct(AdString* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern AdString* AdStringConstruct(AdString* p0, int p1);

    /// <summary>
    /// Releases a local-heap block and returns null on success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void* LocalFree(void* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    #endregion // Unmanaged Helpers


    #region VC Runtime

    // Fiber support functions.

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void* _getFiberPtrId();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void _amsg_exit(int p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged 
            | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// Suspends the calling thread for the given number of milliseconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Runs registered exit handlers and flushes streams without ending the process.
    /// UninitializeDefaultDomain calls it only when native start-up ran from the module
    /// constructor.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void terminate();

        #endregion // VC Runtime

    /// <summary>
    /// Returns true only for strings of three or more characters that start with two backslashes. A
    /// backslash pair followed by srv has length 5 and gives true; a lone backslash pair has length
    /// 2 and gives false; an empty string gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsUNCPath(char* sPath)
    {
        char* end = sPath;
        char first = *sPath;
        // An empty string skips the scan, so end stays at sPath and the length is 0.
        if (first != '\0')
        {
            // A do-while fits here because the first character is already known to be nonzero; the
            // loop stops with end on the terminator.
            do
            {
                end++;
            } while (*end != '\0');
        }
        // end - sPath is the character count. The length test runs first, so sPath[1] is read only
        // when at least three characters exist.
        return (end - sPath) > 2 && first == '\\' && sPath[1] == '\\';
    }

    /// <summary>
    /// Returns a pathname to its empty state: zeroes the ints at offsets 4 and 8 and deletes the
    /// two heap strings it owns at offsets 12 and 16. PathnameIsQualified reads offset 4, so a
    /// cleared pathname is never qualified.
    /// </summary>
    internal static void PathnameClear(CAdUiPathname* pathname)
    {
        *(int*)((byte*)pathname + 4) = 0;
        *(int*)((byte*)pathname + 8) = 0;
        // Each owned string is destroyed, then freed, then its slot set to null, so a second call
        // finds nothing to free.
        ATL.CStringT* first = *(ATL.CStringT**)((byte*)pathname + 12);
        if (first != null)
        {
            StringDestruct(first);
            delete((void*)first);
            *(ATL.CStringT**)((byte*)pathname + 12) = null;
        }
        // The second owned string gets the same destroy, free and null sequence.
        ATL.CStringT* second = *(ATL.CStringT**)((byte*)pathname + 16);
        if (second != null)
        {
            StringDestruct(second);
            delete((void*)second);
            *(ATL.CStringT**)((byte*)pathname + 16) = null;
        }
    }

    /// <summary>
    /// Deep copy. The target is cleared first, so its old strings are freed before the source's
    /// strings are duplicated. Plain fields are copied by value, and each non-null source string
    /// gets its own heap copy, so the two pathnames never share a string.
    /// </summary>
    internal static void PathnameCopy(CAdUiPathname* target, CAdUiPathname* source)
    {
        // Clearing also leaves offsets 12 and 16 null, which is what the target keeps when the
        // matching source slot is null.
        PathnameClear(target);
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        if (*(ATL.CStringT**)((byte*)source + 12) != null)
        {
            // 4 bytes is the size of the native string object stored in these slots.
            ATL.CStringT* buffer = (ATL.CStringT*)@new(4u);
            bool constructed = false;
            ATL.CStringT* copy;
            try
            {
                // A null block from @new gives a null copy instead of constructing into it.
                copy = buffer != null ? StringConstruct(buffer, *(ATL.CStringT**)((byte*)source + 12)) : null;
                constructed = true;
            }
            finally
            {
                // constructed is still false only if StringConstruct threw. The block is then
                // freed and the exception propagates, so no half-built string is stored.
                if (!constructed)
                {
                    delete((void*)buffer);
                }
            }
            *(ATL.CStringT**)((byte*)target + 12) = copy;
        }
        if (*(ATL.CStringT**)((byte*)source + 16) != null)
        {
            // The second string uses the same allocation and guarded construction.
            ATL.CStringT* buffer = (ATL.CStringT*)@new(4u);
            bool constructed = false;
            ATL.CStringT* copy;
            try
            {
                copy = buffer != null ? StringConstruct(buffer, *(ATL.CStringT**)((byte*)source + 16)) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)buffer);
                }
            }
            *(ATL.CStringT**)((byte*)target + 16) = copy;
        }
        *(ushort*)((byte*)target + 24) = *(ushort*)((byte*)source + 24);
        *(int*)((byte*)target + 20) = *(int*)((byte*)source + 20);
        *(int*)((byte*)target + 28) = *(int*)((byte*)source + 28);
    }

    /// <summary>
    /// Returns the final character, or '\0' for an empty string. For abc the length is 3 and index
    /// 2 gives c.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    internal static char StringLastChar(ATL.CStringT* text)
    {
        int length = StringGetLength((ATL.CSimpleStringT*)text);
        // Guards the index: with length 0, length - 1 would be -1.
        if (length < 1)
        {
            return '\0';
        }
        return StringCharAt((ATL.CSimpleStringT*)text, length - 1);
    }

    /// <summary>
    /// True when the string differs from the text; any nonzero result of the three-way compare
    /// counts as different.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool StringNotEquals(ATL.CStringT* str1, char* psz2)
    {
        return StringCompare(str1, psz2) != 0;
    }

    /// <summary>
    /// Destroys and frees the string whose pointer sits in the first field of holder, and skips a
    /// null pointer.
    /// </summary>
    internal static void DeleteOwnedString(std.bb* holder)
    {
        ATL.CStringT* text = *(ATL.CStringT**)holder;
        if (text != null)
        {
            StringDestruct(text);
            delete((void*)text);
        }
    }

    /// <summary>
    /// Returns a list node's block to the native heap with delete.
    /// </summary>
    internal static void DeallocateListNode(std.bg* allocator, std.bf._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Copies the volume pointer from _Src into the slot _Pdest and leaves a null destination
    /// untouched. The failure branch calls the two-pointer delete, whose body is empty.
    /// </summary>
    internal static void ConstructVolumePointer(std.bc* _Alval, CAdUiVolumeDescriptor** _Pdest, CAdUiVolumeDescriptor** _Src)
    {
        bool constructed = false;
        try
        {
            if (_Pdest != null)
            {
                *_Pdest = *_Src;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)_Pdest, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Empty body: calling it releases nothing.
    /// </summary>
    internal static void delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Returns 1 when the kind at offset 4 is 1, 2, 3 or 4. Any other value, including the 0 that
    /// PathnameClear writes, gives 0.
    /// </summary>
    internal static int PathnameIsQualified(CAdUiPathname* pathname)
    {
        switch (*(int*)((byte*)pathname + 4))
        {
            case 1:
            case 2:
            case 3:
            case 4:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Checks a parsed path against its kind at offset 20 and the working text. Kind 1 with work
    /// C:x fails on the colon; kind 0 skips the colon test and passes; kind 3 with a non-null
    /// rel_path passes only when rel_path is qualified.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsPathValid(CAdUiPathname* pPathName, CAdUiPathname* rel_path, ATL.CStringT* work)
    {
        // Without a relative base, kinds 2 and 3 are rejected outright.
        if (rel_path == null)
        {
            int kind = *(int*)((byte*)pPathName + 20);
            if (kind == 2 || kind == 3)
            {
                return false;
            }
        }
        // A nonzero kind may not contain a colon anywhere; StringFind returns -1 when there is
        // none.
        if (*(int*)((byte*)pPathName + 20) != 0 && StringFind(work, ':', 0) != -1)
        {
            return false;
        }
        // Kind 3 also needs the relative base to be qualified according to PathnameIsQualified.
        if (*(int*)((byte*)pPathName + 20) == 3)
        {
            if (rel_path == null)
            {
                return true;
            }
            if (PathnameIsQualified(rel_path) == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the first and last colon sit at the same index, that is, no colon (both -1) or
    /// exactly one. For a:b:c the indexes are 1 and 3, so the result is false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsValidOnColon(ATL.CStringT* work)
    {
        return StringFind(work, ':', 0) == StringReverseFind(work, ':');
    }

    /// <summary>
    /// Empty body; the pathname and the string are left unchanged.
    /// </summary>
    internal static void SetupVolForRoottypePath(CAdUiPathname* pPathName, char* pPathStr)
    {
    }

    /// <summary>
    /// False only when the string is exactly one character equal to ch2. a against a gives false;
    /// an empty string or ab against a gives true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool StringNotEquals(ATL.CStringT* str1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char ch2)
    {
        // The length test runs first, so StringCharAt is never asked for index 0 of an empty
        // string.
        return !(StringGetLength((ATL.CSimpleStringT*)str1) == 1 && StringCharAt((ATL.CSimpleStringT*)str1, 0) == ch2);
    }

    /// <summary>
    /// Returns 1 when a key handle is stored at offset 4, the slot RegistryClose and the write
    /// helpers use.
    /// </summary>
    internal static int RegistryIsOpen(CAdUiRegistryAccess* registry)
    {
        return *(int*)((byte*)registry + 4) == 0 ? 0 : 1;
    }

    /// <summary>
    /// Closes the stored key and nulls the slot, so RegistryIsOpen then returns 0 and a second call
    /// does nothing. The close result is ignored.
    /// </summary>
    internal static void RegistryClose(CAdUiRegistryAccess* registry)
    {
        HKEY__* key = *(HKEY__**)((byte*)registry + 4);
        if (key != null)
        {
            RegCloseKey(key);
            *(HKEY__**)((byte*)registry + 4) = null;
        }
    }

    /// <summary>
    /// Writes sValue as REG_SZ (type 1). The byte count includes the UTF-16 terminator: for abc it
    /// is 3 * 2 + 2 = 8. Returns 1 when RegSetValueExW reports 0, and 0 for any error code.
    /// </summary>
    internal static int RegistryWriteString(CAdUiRegistryWriteAccess* registry, ATL.CStringT* sValueName, ATL.CStringT* sValue)
    {
        return RegSetValueExW(*(HKEY__**)((byte*)registry + 4), StringGetString((ATL.CSimpleStringT*)sValueName), 0u, 1u, (byte*)StringGetString((ATL.CSimpleStringT*)sValue), (uint)(StringGetLength((ATL.CSimpleStringT*)sValue) * 2 + 2)) == 0 ? 1 : 0;
    }

    /// <summary>
    /// Writes dwLen raw bytes from pbData as REG_BINARY (type 3). Returns 1 on success and 0 on
    /// failure.
    /// </summary>
    internal static int RegistryWriteBinary(CAdUiRegistryWriteAccess* registry, ATL.CStringT* sValueName, byte* pbData, uint dwLen)
    {
        return RegSetValueExW(*(HKEY__**)((byte*)registry + 4), StringGetString((ATL.CSimpleStringT*)sValueName), 0u, 3u, pbData, dwLen) == 0 ? 1 : 0;
    }

    /// <summary>
    /// Removes one named value from the open key. Returns 1 on success and 0 on any error,
    /// including a value that does not exist.
    /// </summary>
    internal static int RegistryDeleteValue(CAdUiRegistryDeleteAccess* registry, ATL.CStringT* sValueName)
    {
        return RegDeleteValueW(*(HKEY__**)((byte*)registry + 4), StringGetString((ATL.CSimpleStringT*)sValueName)) == 0 ? 1 : 0;
    }

    /// <summary>
    /// Bit 1 of the flags int at offset 36, returned as 0 or 1: flags 3 gives 1 and flags 1 gives
    /// 0.
    /// </summary>
    internal static int VolumeIsCasePreserving(CAdUiVolumeDescriptor* volume)
    {
        return (*(int*)((byte*)volume + 36) >> 1) & 1;
    }

    /// <summary>
    /// Bit 6 of the int at offset 8, returned as 0 or 1, so a value of 64 gives 1.
    /// </summary>
    internal static int VolumeHasSparseSupport(CAdUiVolumeDescriptor* volume)
    {
        return (*(int*)((byte*)volume + 8) >> 6) & 1;
    }

    /// <summary>
    /// Bit 0 of the int at offset 36: flags 3 gives 1 and flags 2 gives 0.
    /// </summary>
    internal static int VolumeIsCaseSensitive(CAdUiVolumeDescriptor* volume)
    {
        return *(int*)((byte*)volume + 36) & 1;
    }

    /// <summary>
    /// Upper-cases path in place when bit 1 at offset 36 is clear, the same bit
    /// VolumeIsCasePreserving reports. With that bit set, the path keeps its case.
    /// </summary>
    internal static void VolumeNormalizeCase(CAdUiVolumeDescriptor* volume, ATL.CStringT* path)
    {
        if ((*(int*)((byte*)volume + 36) & 2) == 0)
        {
            StringMakeUpper(path);
        }
    }

    /// <summary>
    /// Tests bit 5 (value 32) of the int at offset 8 and returns exactly 1 or 0.
    /// </summary>
    internal static int VolumeHasQuotaSupport(CAdUiVolumeDescriptor* volume)
    {
        return (*(int*)((byte*)volume + 8) & 32) == 32 ? 1 : 0;
    }

    /// <summary>
    /// Returns the string pointer stored at offset 12, so the caller gets the volume's own string
    /// object.
    /// </summary>
    internal static ATL.CStringT* VolumeGetName(CAdUiVolumeDescriptor* volume)
    {
        return *(ATL.CStringT**)((byte*)volume + 12);
    }

    /// <summary>
    /// Start-up order: MFC base initialization, then COM on this thread, then the manager proxy
    /// receives the process command line; GetManagerProxy creates the proxy here if needed. Returns
    /// 1 whatever those calls report.
    /// </summary>
    internal static int AppInitInstance(CAcSettingSyncApp* app)
    {
        WinAppInitInstance((CWinApp*)app);
        CoInitialize(null);
        ProxyInitialize(GetManagerProxy(), GetCommandLineW());
        return 1;
    }

    /// <summary>
    /// Releases the controller before CoUninitialize, so controller teardown still runs with COM
    /// initialized, then returns the MFC base exit code.
    /// </summary>
    internal static int AppExitInstance(CAcSettingSyncApp* app)
    {
        ReleaseController();
        CoUninitialize();
        return WinAppExitInstance((CWinApp*)app);
    }

    /// <summary>
    /// Lets the controller do its idle work first (GetController creates it on demand), then the
    /// MFC base, whose return value decides whether the framework keeps calling OnIdle.
    /// </summary>
    internal static int AppOnIdle(CAcSettingSyncApp* app, int lCount)
    {
        ControllerOnIdle(GetController());
        return WinAppOnIdle((CWinApp*)app, lCount);
    }

    /// <summary>
    /// Fixed interval of 5000 for every app.
    /// </summary>
    internal static uint GetRecoveryPingInterval(CWinApp* app)
    {
        return 5000u;
    }

    /// <summary>
    /// No recovery parameter is supplied.
    /// </summary>
    internal static void* GetRecoveryParameter(CWinApp* app)
    {
        return null;
    }

    /// <summary>
    /// Restart flags are 0 for every app.
    /// </summary>
    internal static uint GetRestartFlags(CWinApp* app)
    {
        return 0u;
    }

    /// <summary>
    /// Each Supports method masks one bit of the int at offset 172 and returns the masked value,
    /// not 0 or 1. This one returns 32 when its bit is set, so callers must test for nonzero.
    /// </summary>
    internal static int SupportsRestoreAutosavedFiles(CWinApp* app)
    {
        return *(int*)((byte*)app + 172) & 32;
    }

    /// <summary>
    /// Bit value 16 of the same flags, returned as 16 or 0.
    /// </summary>
    internal static int SupportsReopenPreviousFiles(CWinApp* app)
    {
        return *(int*)((byte*)app + 172) & 16;
    }

    /// <summary>
    /// Bit value 8, returned as 8 or 0.
    /// </summary>
    internal static int SupportsAutosaveAtInterval(CWinApp* app)
    {
        return *(int*)((byte*)app + 172) & 8;
    }

    /// <summary>
    /// Bit value 4, returned as 4 or 0.
    /// </summary>
    internal static int SupportsAutosaveAtRestart(CWinApp* app)
    {
        return *(int*)((byte*)app + 172) & 4;
    }

    /// <summary>
    /// Bit value 2, returned as 2 or 0.
    /// </summary>
    internal static int SupportsRecovery(CWinApp* app)
    {
        return *(int*)((byte*)app + 172) & 2;
    }

    /// <summary>
    /// Bit value 1; this is the only Supports method whose result is 0 or 1.
    /// </summary>
    internal static int SupportsRestart(CWinApp* app)
    {
        return *(int*)((byte*)app + 172) & 1;
    }

    /// <summary>
    /// The custom provider keeps its id, name and local folder as string objects at offsets 4, 8
    /// and 16. These getters return their character pointers.
    /// </summary>
    internal static char* CustomProviderGetId(CustomDataSyncProvider* provider)
    {
        return StringGetString((ATL.CSimpleStringT*)((byte*)provider + 4));
    }

    /// <summary>
    /// Name string at offset 8.
    /// </summary>
    internal static char* CustomProviderGetName(CustomDataSyncProvider* provider)
    {
        return StringGetString((ATL.CSimpleStringT*)((byte*)provider + 8));
    }

    /// <summary>
    /// Local folder string at offset 16.
    /// </summary>
    internal static char* CustomProviderGetLocalFolder(CustomDataSyncProvider* provider)
    {
        return StringGetString((ATL.CSimpleStringT*)((byte*)provider + 16));
    }

    /// <summary>
    /// Returns null, so callers must handle a missing root folder path.
    /// </summary>
    internal static char* CustomProviderGetRootFolderPath(CustomDataSyncProvider* provider)
    {
        return null;
    }

    /// <summary>
    /// The custom provider never reports a login.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderIsLoggedIn(CustomDataSyncProvider* provider)
    {
        return false;
    }

    /// <summary>
    /// Returns true for any path.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderIsFolderSynced(CustomDataSyncProvider* provider, char* pszLocalPath)
    {
        return true;
    }

    /// <summary>
    /// Reports itself as available.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderIsAvailable(CustomDataSyncProvider* provider)
    {
        return true;
    }

    /// <summary>
    /// Initialize, StartService, Uninitialize and Reset on the custom provider all report success
    /// without changing any state.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderInitialize(CustomDataSyncProvider* provider)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderStartService(CustomDataSyncProvider* provider)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderUninitialize(CustomDataSyncProvider* provider)
    {
        return true;
    }

    /// <summary>
    /// Never reports a sync in progress.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderIsSyncing(CustomDataSyncProvider* provider)
    {
        return false;
    }

    /// <summary>
    /// Reports success with a size of 0, so callers see an empty folder rather than an error.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderGetFolderSize(CustomDataSyncProvider* provider, long* folderSize)
    {
        *folderSize = 0L;
        return true;
    }

    /// <summary>
    /// Reports success with both quota and usage set to 0.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderGetQuota(CustomDataSyncProvider* provider, long* quota, long* used)
    {
        *quota = 0L;
        *used = 0L;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderReset(CustomDataSyncProvider* provider)
    {
        return true;
    }

    /// <summary>
    /// No effect for the custom provider.
    /// </summary>
    internal static void CustomProviderSyncNow(CustomDataSyncProvider* provider)
    {
    }

    /// <summary>
    /// Events are ignored.
    /// </summary>
    internal static void CustomProviderOnEvent(CustomDataSyncProvider* provider, AcDataSync.DataSyncEvent nEvent)
    {
    }

    /// <summary>
    /// Login returns false without showing anything.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderLogin(CustomDataSyncProvider* provider, HWND__* hWnd)
    {
        return false;
    }

    /// <summary>
    /// Logout returns false as well.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CustomProviderLogout(CustomDataSyncProvider* provider, HWND__* hWnd)
    {
        return false;
    }

    /// <summary>
    /// Frees the element buffer at offset 0 when there is one. The reactors the slots point to are
    /// not released, and the count at offset 8 is left as it is.
    /// </summary>
    internal static void ReactorArrayFree(ReactorArray* array)
    {
        void* data = *(void**)array;
        if (data != null)
        {
            FreeMemory(data);
        }
    }

    /// <summary>
    /// Removes slot index by shifting every later slot down one place and reducing the count at
    /// offset 8. With count 4 and index 1, slots 1 and 2 take the values of 2 and 3 and the count
    /// becomes 3; the old last slot keeps its stale value.
    /// </summary>
    internal static ReactorArray* ReactorArrayRemoveAt(ReactorArray* array, int index)
    {
        int count = *(int*)((byte*)array + 8);
        // Removing the last slot needs no move, so the loop runs only when at least one later slot
        // exists.
        if (index < count - 1)
        {
            AcDataSyncProviderReactor** data = *(AcDataSyncProviderReactor***)array;
            AcDataSyncProviderReactor** current = data + index;
            AcDataSyncProviderReactor** last = data + count - 1;
            do
            {
                *current = *(current + 1);
                current++;
            } while (current != last);
        }
        int size = *(int*)((byte*)array + 8);
        // A count of 0 stays at 0 rather than going negative.
        if (size != 0)
        {
            *(int*)((byte*)array + 8) = size - 1;
        }
        return array;
    }

    /// <summary>
    /// Starting is allowed while the controller's byte at offset 26 is 0. ControllerShutdown sets
    /// it to 1 and ControllerSetShuttingDown writes it directly; GetController may create the
    /// controller on this call.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerCanStart(AcDataSettingSynchronizer* synchronizer)
    {
        return *((byte*)GetController() + 26) == 0;
    }

    /// <summary>
    /// Same byte test as SynchronizerCanStart; after a shutdown request both return false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerCanContinue(AcDataSettingSynchronizer* synchronizer)
    {
        return *((byte*)GetController() + 26) == 0;
    }

    /// <summary>
    /// Destroys the string set by tidying its tree through StringSetTidy.
    /// </summary>
    internal static void StringSetDestruct(std.cs* set)
    {
        StringSetTidy((std.cu*)set);
    }

    /// <summary>
    /// Wraps SynchronizerTransferItems between SyncStarted and SyncFinished log events, both
    /// written to the log pointer at offset 16, and returns the transfer result unchanged. An
    /// exception from the transfer propagates before SyncFinished is written.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerTransfer(AcDataSettingSynchronizer* synchronizer, AcDataSync.TransferType transferType, AcDataSyncSetting* pConfiguration, char* pszLocalStorageFolder, char* pszUserSettingsFolder, char* pszSettingId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSelectedCateogryOnly, int* nModifier)
    {
        LogWriteEvent(*(DataSyncLog**)((byte*)synchronizer + 16), DataSyncLog.EventType.SyncStarted, 0);
        bool result = SynchronizerTransferItems(synchronizer, transferType, pConfiguration, pszLocalStorageFolder, pszUserSettingsFolder, pszSettingId, bSelectedCateogryOnly, nModifier);
        LogWriteEvent(*(DataSyncLog**)((byte*)synchronizer + 16), DataSyncLog.EventType.SyncFinished, 0);
        return result;
    }

    /// <summary>
    /// Reports success without doing anything; SynchronizerReset returns this result.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerCleanup(AcDataSettingSynchronizer* synchronizer)
    {
        return true;
    }

    /// <summary>
    /// Destroys the file list by tidying its AcString tree.
    /// </summary>
    internal static void FileListDestruct(std.ct* list)
    {
        AcStringSetTidy((std.cy*)list);
    }

    /// <summary>
    /// Zero-fills the first 24 bytes of the status as three 64-bit values and returns the same
    /// pointer.
    /// </summary>
    internal static CFileStatus* FileStatusConstruct(CFileStatus* status)
    {
        *(long*)status = 0L;
        *(long*)((byte*)status + 8) = 0L;
        *(long*)((byte*)status + 16) = 0L;
        return status;
    }

    /// <summary>
    /// Provider events are ignored at this level.
    /// </summary>
    internal static void SynchronizerOnProviderEvent(AcDataSettingSynchronizer* synchronizer, AcDataSyncProviderReactor.SyncProviderEvent syncEvent)
    {
    }

    /// <summary>
    /// A set's end position is its head node, held at offset 4. The result iterator's node pointer
    /// is set to that head and the result pointer is returned.
    /// </summary>
    internal static std.cv* StringSetEnd(std.cu* set, std.cv* result)
    {
        *(void**)result = *(void**)((byte*)set + 4);
        return result;
    }

    /// <summary>
    /// Two iterators are equal when they point at the same node.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool StringSetIteratorEquals(std.co* iterator, std.co* _Right)
    {
        return *(void**)iterator == *(void**)_Right;
    }

    /// <summary>
    /// Node values start at offset 12, after the left, parent and right links.
    /// </summary>
    internal static std.cx* StringSetIteratorValue(std.cv* iterator)
    {
        return (std.cx*)(*(byte**)iterator + 12);
    }

    /// <summary>
    /// End iterator for the AcString set, taken from the head pointer at offset 4.
    /// </summary>
    internal static std.cz* AcStringSetEnd(std.cy* set, std.cz* result)
    {
        *(void**)result = *(void**)((byte*)set + 4);
        return result;
    }

    /// <summary>
    /// Node-identity comparison, as for the string set.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AcStringSetIteratorEquals(std.cp* iterator, std.cp* _Right)
    {
        return *(void**)iterator == *(void**)_Right;
    }

    /// <summary>
    /// Runs the string destructor on a stored value; the node holding it is freed separately.
    /// </summary>
    internal static void StringValueDestruct(std.db* value)
    {
        StringDestruct((ATL.CStringT*)value);
    }

    /// <summary>
    /// AcString counterpart of StringValueDestruct.
    /// </summary>
    internal static void AcStringValueDestruct(std.dc* value)
    {
        AcStringDestruct((AcString*)value);
    }

    /// <summary>
    /// Destroys a subtree: right children are handled by recursion and left children by the loop.
    /// It stops on a node whose nil byte at offset 21 is set, so the head node is never freed here.
    /// </summary>
    internal static void StringSetErase(std.cu* set, std.de._Node* _Rootnode)
    {
        std.de._Node* node = _Rootnode;
        // An empty subtree starts on a nil node and is left untouched.
        if (*((sbyte*)_Rootnode + 21) == 0)
        {
            do
            {
                // The whole right subtree is erased before the current node goes.
                StringSetErase(set, *(std.de._Node**)((byte*)node + 8));
                // The left child is read now, while _Rootnode is still valid, so the walk never
                // reads a freed node.
                node = *(std.de._Node**)node;
                // The value is destroyed in place at offset 12, then the node block itself is
                // freed.
                StringDestruct((ATL.CStringT*)((byte*)_Rootnode + 12));
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*((sbyte*)node + 21) == 0);
        }
    }

    /// <summary>
    /// The root sits in the head node's parent slot, offset 4 inside the head that the set holds at
    /// offset 4. This returns the address of that slot.
    /// </summary>
    internal static std.de._Node** StringSetRoot(std.cu* set)
    {
        return (std.de._Node**)(*(byte**)((byte*)set + 4) + 4);
    }

    /// <summary>
    /// Frees the node pointer kept at offset 4 of the holder.
    /// </summary>
    internal static void StringSetNodeHolderFree(std.df* holder)
    {
        delete(*(void**)((byte*)holder + 4));
    }

    /// <summary>
    /// Key address of a string-set node: offset 12, the same place as its value.
    /// </summary>
    internal static ATL.CStringT* StringSetNodeKey(std.de._Node* _Pnode)
    {
        return (ATL.CStringT*)((byte*)_Pnode + 12);
    }

    /// <summary>
    /// Constructs the iterator through its base constructor and returns it.
    /// </summary>
    internal static std.co* StringSetIteratorConstruct(std.co* iterator)
    {
        StringSetIteratorBaseConstruct((std.cw*)iterator);
        return iterator;
    }

    /// <summary>
    /// The iterator's first field is its node pointer.
    /// </summary>
    internal static std.de._Node* StringSetIteratorNode(std.cw* iterator)
    {
        return *(std.de._Node**)iterator;
    }

    /// <summary>
    /// Frees the AcString-set node held at offset 4 of the holder.
    /// </summary>
    internal static void AcStringSetNodeHolderFree(std.dh* holder)
    {
        delete(*(void**)((byte*)holder + 4));
    }

    /// <summary>
    /// AcString key at offset 12 of the node.
    /// </summary>
    internal static AcString* AcStringSetNodeKey(std.di._Node* _Pnode)
    {
        return (AcString*)((byte*)_Pnode + 12);
    }

    /// <summary>
    /// Delegates the ordering of the AcString set to AcStringLess.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AcStringLessCompare(std.cr* comparer, AcString* _Left, AcString* _Right)
    {
        return AcStringLess(_Left, _Right);
    }

    /// <summary>
    /// Node pointer from the first field of an AcString-set iterator.
    /// </summary>
    internal static std.di._Node* AcStringSetIteratorNode(std.dj* iterator)
    {
        return *(std.di._Node**)iterator;
    }

    /// <summary>
    /// String-set node layout: left link at 0, parent at 4, right at 8, value at 12, color byte at
    /// 20 and nil byte at 21. These accessors return addresses inside the node, so callers can read
    /// or write the fields.
    /// </summary>
    internal static sbyte* StringSetNodeIsNil(std.de._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 21);
    }

    /// <summary>
    /// The left link is the node's first field.
    /// </summary>
    internal static std.de._Node** StringSetNodeLeft(std.de._Node* _Pnode)
    {
        return (std.de._Node**)_Pnode;
    }

    /// <summary>
    /// Parent link at offset 4.
    /// </summary>
    internal static std.de._Node** StringSetNodeParent(std.de._Node* _Pnode)
    {
        return (std.de._Node**)((byte*)_Pnode + 4);
    }

    /// <summary>
    /// Right link at offset 8.
    /// </summary>
    internal static std.de._Node** StringSetNodeRight(std.de._Node* _Pnode)
    {
        return (std.de._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// Value at offset 12.
    /// </summary>
    internal static std.cx* StringSetNodeValue(std.de._Node* _Pnode)
    {
        return (std.cx*)((byte*)_Pnode + 12);
    }

    /// <summary>
    /// Frees a node block; its value must be destroyed first.
    /// </summary>
    internal static void StringSetDeallocateNode(std.dk* allocator, std.de._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// AcString value at offset 12.
    /// </summary>
    internal static std.da* AcStringSetNodeValue(std.di._Node* _Pnode)
    {
        return (std.da*)((byte*)_Pnode + 12);
    }

    /// <summary>
    /// Frees an AcString-set node block; destroy its value first.
    /// </summary>
    internal static void AcStringSetDeallocateNode(std.dl* allocator, std.di._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Color byte at offset 20.
    /// </summary>
    internal static sbyte* StringSetNodeColor(std.de._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 20);
    }

    /// <summary>
    /// Root of the AcString set, stored in the head node's parent slot.
    /// </summary>
    internal static std.di._Node** AcStringSetRoot(std.cy* set)
    {
        return (std.di._Node**)(*(byte**)((byte*)set + 4) + 4);
    }

    /// <summary>
    /// AcString-set nodes keep the color byte at offset 24 and the nil byte at 25, four bytes later
    /// than string-set nodes, because an AcString takes 8 bytes against the string's 4.
    /// </summary>
    internal static sbyte* AcStringSetNodeColor(std.di._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 24);
    }

    /// <summary>
    /// Nil byte at offset 25.
    /// </summary>
    internal static sbyte* AcStringSetNodeIsNil(std.di._Node* _Pnode)
    {
        return (sbyte*)((byte*)_Pnode + 25);
    }

    /// <summary>
    /// Left link at offset 0.
    /// </summary>
    internal static std.di._Node** AcStringSetNodeLeft(std.di._Node* _Pnode)
    {
        return (std.di._Node**)_Pnode;
    }

    /// <summary>
    /// Parent link at offset 4.
    /// </summary>
    internal static std.di._Node** AcStringSetNodeParent(std.di._Node* _Pnode)
    {
        return (std.di._Node**)((byte*)_Pnode + 4);
    }

    /// <summary>
    /// Right link at offset 8.
    /// </summary>
    internal static std.di._Node** AcStringSetNodeRight(std.di._Node* _Pnode)
    {
        return (std.di._Node**)((byte*)_Pnode + 8);
    }

    /// <summary>
    /// Same teardown as StringSetErase (recursion on the right, loop on the left) for AcString
    /// nodes. The nil byte is at offset 25, and each value is destroyed with AcStringDestruct
    /// before its node is freed.
    /// </summary>
    internal static void AcStringSetErase(std.cy* set, std.di._Node* _Rootnode)
    {
        std.di._Node* node = _Rootnode;
        if (*((sbyte*)_Rootnode + 25) == 0)
        {
            do
            {
                AcStringSetErase(set, *(std.di._Node**)((byte*)node + 8));
                // The left child is saved before this node is freed.
                node = *(std.di._Node**)node;
                AcStringDestruct((AcString*)((byte*)_Rootnode + 12));
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*((sbyte*)node + 25) == 0);
        }
    }

    /// <summary>
    /// The rightmost node is kept in the head's right slot, offset 8 inside the head.
    /// </summary>
    internal static std.di._Node** AcStringSetRightmost(std.cy* set)
    {
        return (std.di._Node**)(*(byte**)((byte*)set + 4) + 8);
    }

    /// <summary>
    /// Builds an AcString-set iterator through its base constructor.
    /// </summary>
    internal static std.cp* AcStringSetIteratorConstruct(std.cp* iterator)
    {
        AcStringSetIteratorBaseConstruct((std.dj*)iterator);
        return iterator;
    }

    /// <summary>
    /// Frees the item-setting element buffer when present; the settings the slots point to stay
    /// allocated.
    /// </summary>
    internal static void ItemSettingArrayFree(ItemSettingArray* array)
    {
        void* data = *(void**)array;
        if (data != null)
        {
            FreeMemory(data);
        }
    }

    /// <summary>
    /// Address of slot index in the data block at offset 0; index must lie between 0 and
    /// ItemSettingArrayCount - 1.
    /// </summary>
    internal static AcDataSyncItemSetting** ItemSettingArrayElementAt(ItemSettingArray* array, int index)
    {
        return *(AcDataSyncItemSetting***)array + index;
    }

    /// <summary>
    /// Appends by inserting at position count and returns the new element's index, which is count -
    /// 1 after the insert. With 2 elements, the value goes to index 2 and 2 is returned.
    /// </summary>
    internal static int ItemSettingArrayAdd(ItemSettingArray* array, AcDataSyncItemSetting** value)
    {
        ItemSettingArrayInsertAt(array, *(int*)((byte*)array + 8), value);
        return *(int*)((byte*)array + 8) - 1;
    }

    /// <summary>
    /// Element count at offset 8.
    /// </summary>
    internal static int ItemSettingArrayCount(ItemSettingArray* array)
    {
        return *(int*)((byte*)array + 8);
    }

    /// <summary>
    /// Same append-at-end pattern for AcString arrays; the returned index is the new last position.
    /// </summary>
    internal static int AcStringArrayAdd(AcStringArray* array, AcString* value)
    {
        AcStringArrayInsertAt(array, *(int*)((byte*)array + 8), value);
        return *(int*)((byte*)array + 8) - 1;
    }

    /// <summary>
    /// Address of slot index; index must be below SourceArrayCount.
    /// </summary>
    internal static AcDataSyncSource** SourceArrayElementAt(SourceArray* array, int index)
    {
        return *(AcDataSyncSource***)array + index;
    }

    /// <summary>
    /// Source count at offset 8.
    /// </summary>
    internal static int SourceArrayCount(SourceArray* array)
    {
        return *(int*)((byte*)array + 8);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static std.cx* StringSetForward(std.cx* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Destroys the string value in place without freeing its storage.
    /// </summary>
    internal static void StringSetDestroyValue(std.dd* _Alval, std.cx* _Pdest)
    {
        StringDestruct((ATL.CStringT*)_Pdest);
    }

    /// <summary>
    /// Views a set value as the string it holds; no conversion takes place.
    /// </summary>
    internal static ATL.CStringT* StringSetValueAsString(std.cx* _Val)
    {
        return (ATL.CStringT*)_Val;
    }

    /// <summary>
    /// Views an AcString-set value as its AcString.
    /// </summary>
    internal static AcString* AcStringSetValueAsString(std.da* _Val)
    {
        return (AcString*)_Val;
    }

    /// <summary>
    /// Exchanges two node color bytes through a temporary.
    /// </summary>
    internal static void SwapColor(sbyte* _Left, sbyte* _Right)
    {
        sbyte saved = *_Left;
        *_Left = *_Right;
        *_Right = saved;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static std.da* AcStringSetForward(std.da* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Destroys the AcString value in place without freeing the node.
    /// </summary>
    internal static void AcStringSetDestroyValue(std.dg* _Alval, std.da* _Pdest)
    {
        AcStringDestruct((AcString*)_Pdest);
    }

    /// <summary>
    /// Initializes the iterator through its base initializer and returns it.
    /// </summary>
    internal static std.co* StringSetIteratorInitialize(std.co* iterator)
    {
        StringSetIteratorBaseInitialize((std.cw*)iterator);
        return iterator;
    }

    /// <summary>
    /// AcString-set counterpart of StringSetIteratorInitialize.
    /// </summary>
    internal static std.cp* AcStringSetIteratorInitialize(std.cp* iterator)
    {
        AcStringSetIteratorBaseInitialize((std.dj*)iterator);
        return iterator;
    }

    /// <summary>
    /// Assigns nCount AcStrings from pSource to pCopy in ascending order, 8 bytes per element. The
    /// distance between the arrays is computed once and added to each source address, so only
    /// pSource moves. With nCount 2, element 0 is assigned, then element 1.
    /// </summary>
    internal static void AcStringCopyElements(AcString* pCopy, AcString* pSource, int nCount)
    {
        // A count of 0 copies nothing; without this check the do-while would run once.
        if (nCount != 0)
        {
            long offset = (byte*)pCopy - (byte*)pSource;
            do
            {
                nCount--;
                AcStringAssign((AcString*)((byte*)pSource + offset), pSource);
                pSource = (AcString*)((byte*)pSource + 8);
            } while (nCount != 0);
        }
    }

    /// <summary>
    /// Frees p with AcHeapFree unless it is null.
    /// </summary>
    internal static void AcHeapRelease(void* p)
    {
        if (p != null)
        {
            AcHeapFree(p);
        }
    }

    /// <summary>
    /// Strict less-than for the string set: true only when the comparison is negative, so equal
    /// strings are not less than each other.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool StringLessCompare(std.cq* comparer, ATL.CStringT* _Left, ATL.CStringT* _Right)
    {
        return StringCompare(_Left, StringGetString((ATL.CSimpleStringT*)_Right)) < 0;
    }

    /// <summary>
    /// Builds an AcString from an ATL string: the target's 8 bytes are zeroed into an empty state,
    /// then the text is assigned through AcStringAssign.
    /// </summary>
    internal static AcString* AcStringConstruct(AcString* target, ATL.CStringT* csw)
    {
        // The text pointer is taken before the target is touched.
        char* text = StringGetString((ATL.CSimpleStringT*)csw);
        *(sbyte*)target = 0;
        *((sbyte*)target + 1) = 0;
        *(short*)((byte*)target + 2) = 0;
        *(int*)((byte*)target + 4) = 0;
        AcStringAssign(target, text);
        return target;
    }

    /// <summary>
    /// Assigns the user-settings path to the string at offset 48 of the file-setting
    /// implementation, which is reached through the file setting held at offset 24.
    /// </summary>
    internal static void SettingImpSetUserSettingsPath(AcDataSyncSettingImp* setting, char* pszUserSettings)
    {
        StringAssign((ATL.CStringT*)((byte*)GetFileSettingImp(*(AcDataSyncFileSetting**)((byte*)setting + 24)) + 48), pszUserSettings);
    }

    /// <summary>
    /// Implementation object of the file setting held at offset 24.
    /// </summary>
    internal static AcDataSyncFileSettingImp* SettingImpGetFileSettingImp(AcDataSyncSettingImp* setting)
    {
        return GetFileSettingImp(*(AcDataSyncFileSetting**)((byte*)setting + 24));
    }

    /// <summary>
    /// Stores the logger at offset 28, then copies it to offset 76 of the file-setting
    /// implementation when one exists, so both objects write to the same log.
    /// </summary>
    internal static void SettingImpSetLogger(AcDataSyncSettingImp* setting, DataSyncLog* pLogger)
    {
        *(DataSyncLog**)((byte*)setting + 28) = pLogger;
        if (GetFileSettingImp(*(AcDataSyncFileSetting**)((byte*)setting + 24)) != null)
        {
            *(DataSyncLog**)((byte*)GetFileSettingImp(*(AcDataSyncFileSetting**)((byte*)setting + 24)) + 76) = *(DataSyncLog**)((byte*)setting + 28);
        }
    }

    /// <summary>
    /// The communication window's base class is the MFC frame window.
    /// </summary>
    internal static CRuntimeClass* CommWndGetBaseClass()
    {
        return FrameWndGetThisClass();
    }

    /// <summary>
    /// Returns the class's static message map, whatever the window instance.
    /// </summary>
    internal static AFX_MSGMAP* CommWndGetMessageMap(CDataSyncCommWnd* window)
    {
        return CommWndGetThisMessageMap();
    }

    /// <summary>
    /// Passes creation to the frame window. A -1 from the base is passed on, and any other result
    /// becomes 0.
    /// </summary>
    internal static int CommWndOnCreate(CDataSyncCommWnd* window, tagCREATESTRUCTW* lpCreateStruct)
    {
        int result = -1;
        if (FrameWndOnCreate((CFrameWnd*)window, lpCreateStruct) != -1)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Destruction is handled entirely by the frame window.
    /// </summary>
    internal static void CommWndOnDestroy(CDataSyncCommWnd* window)
    {
        FrameWndOnDestroy((CFrameWnd*)window);
    }

    /// <summary>
    /// No dialog data exchange takes place.
    /// </summary>
    internal static void CommWndDoDataExchange(CWnd* window, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Timer messages go to default handling.
    /// </summary>
    internal static void CommWndOnTimer(CWnd* window, uint nIDEvent)
    {
        WndDefault(window);
    }

    /// <summary>
    /// Fills the provider slot at offset 0 on first use from the GetProvider singleton and calls
    /// ControllerAddProviderReactor at that moment only, so repeated calls do not register again. A
    /// null from GetProvider leaves the slot empty, and the next call tries again.
    /// </summary>
    internal static AdDataSyncProvider* ControllerGetProvider(DataSyncController* controller)
    {
        if (*(AdDataSyncProvider**)controller == null)
        {
            AdDataSyncProvider* provider = GetProvider();
            *(AdDataSyncProvider**)controller = provider;
            ControllerAddProviderReactor(controller, (IAcDataSyncProvider*)provider);
        }
        return *(AdDataSyncProvider**)controller;
    }

    /// <summary>
    /// Destroys and frees the controller singleton, then clears it so the next GetController builds
    /// a fresh one. Does nothing when none exists.
    /// </summary>
    internal static void ReleaseController()
    {
        if (Controller != null)
        {
            // The pointer is saved so the same block can be freed after the destructor runs.
            DataSyncController* controller = Controller;
            ControllerDestruct(Controller);
            delete((void*)controller);
            Controller = null;
        }
    }

    internal static DataSyncController* GetController()
    {
        if (Controller == null)
        {
            DataSyncController* buffer = (DataSyncController*)@new(56u);
            bool constructed = false;
            DataSyncController* controller;
            try
            {
                controller = buffer != null ? ControllerConstruct(buffer) : null;
                constructed = true;
            }
            finally
            {
                // Only a throw from ControllerConstruct leaves constructed false.
                if (!constructed)
                {
                    delete((void*)buffer);
                }
            }
            Controller = controller;
        }
        return Controller;
    }

    /// <summary>
    /// Gets a setting's modifier from the synchronizer. The byte at offset 27 must be nonzero, or
    /// false is returned and nModifier is left as it was; past that check nModifier is zeroed
    /// first, so it reads 0 when no synchronizer exists.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerGetModifier(DataSyncController* controller, char* pszSettingId, int* nModifier)
    {
        if (*((byte*)controller + 27) == 0)
        {
            return false;
        }
        *nModifier = 0;
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerGetModifier(synchronizer, pszSettingId, nModifier);
        }
        return false;
    }

    /// <summary>
    /// Uploads through the synchronizer after the same offset-27 check. The start notification goes
    /// out only when bSendNotification is set and a synchronizer exists, and the int at offset 28
    /// is reset to 0 after the upload whatever its result.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerUploadSettings(DataSyncController* controller, char* pszSettingId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSendNotification)
    {
        if (*((byte*)controller + 27) == 0)
        {
            return false;
        }
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            if (bSendNotification)
            {
                DataSyncManagerProxy* proxy = GetManagerProxy();
                if (proxy != null)
                {
                    ProxyNotifyUpload(proxy, true);
                }
            }
            bool result = SynchronizerUpload(synchronizer, pszSettingId);
            *(int*)((byte*)controller + 28) = 0;
            return result;
        }
        return false;
    }

    /// <summary>
    /// Downloads after the offset-27 check. The download notification is sent before the
    /// synchronizer lookup, so the window hears of it even when no synchronizer exists and false is
    /// returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerDownloadSettings(DataSyncController* controller, char* pszSettingId)
    {
        if (*((byte*)controller + 27) == 0)
        {
            return false;
        }
        DataSyncManagerProxy* proxy = GetManagerProxy();
        if (proxy != null)
        {
            ProxyNotifyDownload(proxy);
        }
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            bool result = SynchronizerDownload(synchronizer, pszSettingId);
            *(int*)((byte*)controller + 28) = 0;
            return result;
        }
        return false;
    }

    /// <summary>
    /// Sends a sync-start notification, then syncs all settings; unlike upload and download, no
    /// offset-27 check is made.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerSyncAll(DataSyncController* controller)
    {
        DataSyncManagerProxy* proxy = GetManagerProxy();
        if (proxy != null)
        {
            ProxyNotifySync(proxy, true);
        }
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerSyncAll(synchronizer);
        }
        return false;
    }

    /// <summary>
    /// Sets the shutdown byte at offset 26 before anything else. SynchronizerCanStart and
    /// SynchronizerCanContinue then return false, even when no synchronizer exists and false is
    /// returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerShutdown(DataSyncController* controller)
    {
        *((sbyte*)controller + 26) = 1;
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerShutdown(synchronizer);
        }
        return false;
    }

    /// <summary>
    /// Forwards to the synchronizer and returns false when none exists; the next three methods use
    /// the same pattern.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerResetSetting(DataSyncController* controller, char* pszSettingId)
    {
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerResetSetting(synchronizer, pszSettingId);
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerRemoveSetting(DataSyncController* controller, char* pszSettingId)
    {
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerRemoveSetting(synchronizer, pszSettingId);
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerCancel(DataSyncController* controller)
    {
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerCancel(synchronizer);
        }
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerHasConfiguration(DataSyncController* controller)
    {
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            return SynchronizerHasConfiguration(synchronizer);
        }
        return false;
    }

    /// <summary>
    /// Stores the interval at offset 32 without any range check and reports success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerSetInterval(DataSyncController* controller, int nTime)
    {
        *(int*)((byte*)controller + 32) = nTime;
        return true;
    }

    /// <summary>
    /// Writes the shutdown byte at offset 26 directly; passing false lets SynchronizerCanStart
    /// return true again.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerSetShuttingDown(DataSyncController* controller, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bShuttingDown)
    {
        *(bool*)((byte*)controller + 26) = bShuttingDown;
        return true;
    }

    /// <summary>
    /// Marks one setting as pending on the controller singleton, creating it if needed.
    /// </summary>
    internal static void AddPendingSetting(char* pszSettingId)
    {
        ControllerAddPendingSetting(GetController(), pszSettingId);
    }

    /// <summary>
    /// Marks every id of an AcString array as pending. Elements lie 8 bytes apart in the block at
    /// offset 0 and the count is at offset 8; a count of 0 or less adds nothing and does not create
    /// the controller.
    /// </summary>
    internal static void AddPendingSetting(AcStringArray* sIds)
    {
        int count = *(int*)((byte*)sIds + 8);
        if (count > 0)
        {
            DataSyncController* controller = GetController();
            int index = 0;
            do
            {
                // Element index starts at byte index * 8, so index 2 is at byte 16.
                AcString* id = (AcString*)(*(byte**)sIds + index * 8);
                ControllerAddPendingSetting(controller, AcStringGetPointer(id));
                index++;
            } while (index < count);
        }
    }

    /// <summary>
    /// Clears a setting's pending mark through the controller singleton.
    /// </summary>
    internal static void RemovePendingSetting(char* pszSettingId)
    {
        ControllerRemovePendingSetting(GetController(), pszSettingId);
    }

    /// <summary>
    /// Loads the configuration file into the synchronizer; returns false when no synchronizer
    /// exists.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerLoadConfiguration(DataSyncController* controller, ATL.CStringT* sConfigFilePath)
    {
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer == null)
        {
            return false;
        }
        return SynchronizerLoadConfiguration(synchronizer, sConfigFilePath);
    }

    /// <summary>
    /// Forwards to the manager proxy, which messages its window only if the window still exists.
    /// </summary>
    internal static void ControllerNotifyUpload(DataSyncController* controller, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStart)
    {
        DataSyncManagerProxy* proxy = GetManagerProxy();
        if (proxy != null)
        {
            ProxyNotifyUpload(proxy, bStart);
        }
    }

    /// <summary>
    /// Same forwarding for the sync notification.
    /// </summary>
    internal static void ControllerNotifySync(DataSyncController* controller, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStart)
    {
        DataSyncManagerProxy* proxy = GetManagerProxy();
        if (proxy != null)
        {
            ProxyNotifySync(proxy, bStart);
        }
    }

    /// <summary>
    /// Same forwarding for the refresh notification.
    /// </summary>
    internal static void ControllerNotifyRefresh(DataSyncController* controller)
    {
        DataSyncManagerProxy* proxy = GetManagerProxy();
        if (proxy != null)
        {
            ProxyNotifyRefresh(proxy);
        }
    }

    /// <summary>
    /// Frees the synchronizer pointer buffer; the synchronizers themselves are not freed here.
    /// </summary>
    internal static void SynchronizerArrayFree(SynchronizerArray* array)
    {
        void* data = *(void**)array;
        if (data != null)
        {
            FreeMemory(data);
        }
    }

    /// <summary>
    /// Same shift-down removal as ReactorArrayRemoveAt, for synchronizer pointers. With count 3 and
    /// index 0, slots 0 and 1 receive the old 1 and 2 and the count becomes 2.
    /// </summary>
    internal static SynchronizerArray* SynchronizerArrayRemoveAt(SynchronizerArray* array, int index)
    {
        int count = *(int*)((byte*)array + 8);
        if (index < count - 1)
        {
            AcDataSynchronizer** data = *(AcDataSynchronizer***)array;
            AcDataSynchronizer** current = data + index;
            AcDataSynchronizer** last = data + count - 1;
            do
            {
                *current = *(current + 1);
                current++;
            } while (current != last);
        }
        int size = *(int*)((byte*)array + 8);
        // The count stays 0 for an empty array.
        if (size != 0)
        {
            *(int*)((byte*)array + 8) = size - 1;
        }
        return array;
    }

    /// <summary>
    /// Frees the pointer buffer when present.
    /// </summary>
    internal static void PointerArrayFree(PointerArray* array)
    {
        void* data = *(void**)array;
        if (data != null)
        {
            FreeMemory(data);
        }
    }

    /// <summary>
    /// Closes the key handle held in the first field and clears it, returning the RegCloseKey
    /// result, or 0 when no key was open. The int at offset 4 is zeroed in both cases.
    /// </summary>
    internal static int RegKeyClose(ATL.CRegKey* key)
    {
        int result = 0;
        HKEY__* handle = *(HKEY__**)key;
        if (handle != null)
        {
            result = RegCloseKey(handle);
            *(HKEY__**)key = null;
        }
        *(int*)((byte*)key + 4) = 0;
        return result;
    }

    /// <summary>
    /// Destructor form of RegKeyClose: the same clearing, with the close result ignored.
    /// </summary>
    internal static void RegKeyDestruct(ATL.CRegKey* key)
    {
        HKEY__* handle = *(HKEY__**)key;
        if (handle != null)
        {
            RegCloseKey(handle);
            *(HKEY__**)key = null;
        }
        *(int*)((byte*)key + 4) = 0;
    }

    /// <summary>
    /// The error object begins with a string holding the setting id; this constructs that string in
    /// place.
    /// </summary>
    internal static DataSyncError* DataSyncErrorConstruct(DataSyncError* error, char* pszSettingId)
    {
        StringConstruct((ATL.CStringT*)error, pszSettingId);
        return error;
    }

    /// <summary>
    /// Reads the setting id back from that leading string.
    /// </summary>
    internal static char* DataSyncErrorGetSettingId(DataSyncError* error)
    {
        return StringGetString((ATL.CSimpleStringT*)error);
    }

    /// <summary>
    /// True only when the synchronizer has a setting and the file named by the string at offset 20
    /// exists on disk.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerHasConfiguration(AcDataSynchronizer* synchronizer)
    {
        if (SynchronizerGetSetting(synchronizer) == null)
        {
            return false;
        }
        return PathFileExistsW(StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 20))) != 0;
    }

    /// <summary>
    /// Returns the synchronizer to an empty state. It deletes the setting at offset 40, empties the
    /// strings at 12 and 16, closes the log at offset 28 when the int at 32 differs from the first
    /// int of hFileNull, and returns the cleanup result for the object at offset 4.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerReset(AcDataSynchronizer* synchronizer)
    {
        AcDataSyncSetting* setting = *(AcDataSyncSetting**)((byte*)synchronizer + 40);
        if (setting != null)
        {
            // Destroyed, freed and nulled, so a second reset does not free the setting again.
            SettingDestruct(setting);
            delete((void*)setting);
            *(AcDataSyncSetting**)((byte*)synchronizer + 40) = null;
        }
        StringEmpty((ATL.CSimpleStringT*)((byte*)synchronizer + 12));
        StringEmpty((ATL.CSimpleStringT*)((byte*)synchronizer + 16));
        if (*(int*)((byte*)synchronizer + 32) != *(int*)hFileNull)
        {
            LogClose((DataSyncLog*)((byte*)synchronizer + 28));
        }
        return SynchronizerCleanup(*(AcDataSettingSynchronizer**)((byte*)synchronizer + 4));
    }

    /// <summary>
    /// Passes a provider event to the synchronizer stored at offset 4 of the reactor.
    /// </summary>
    internal static void ReactorOnProviderEvent(DataSyncProviderReactor* reactor, AcDataSyncProviderReactor.SyncProviderEvent syncEvent)
    {
        SynchronizerOnProviderEvent(*(AcDataSynchronizer**)((byte*)reactor + 4), syncEvent);
    }

    /// <summary>
    /// The base reactor ignores events.
    /// </summary>
    internal static void ReactorOnEvent(AcDataSyncProviderReactor* reactor, AcDataSyncProviderReactor.SyncProviderEvent syncEvent)
    {
    }

    /// <summary>
    /// Creates the manager proxy singleton on first use in a 28-byte native block. Like
    /// GetController, it frees the block if construction throws and retries on a later call after a
    /// null allocation.
    /// </summary>
    internal static DataSyncManagerProxy* GetManagerProxy()
    {
        if (ManagerProxy == null)
        {
            DataSyncManagerProxy* buffer = (DataSyncManagerProxy*)@new(28u);
            bool constructed = false;
            DataSyncManagerProxy* proxy;
            try
            {
                proxy = buffer != null ? ProxyConstruct(buffer) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)buffer);
                }
            }
            ManagerProxy = proxy;
        }
        return ManagerProxy;
    }

    /// <summary>
    /// Updates the provider's login state and, on a real login, sends the registered ids, downloads
    /// everything and refreshes, in that order. changed stays true when there is no provider, so a
    /// login then still runs those steps; a repeated login finds the state unchanged and does
    /// nothing else. Returns true in every case.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxySetLogin(DataSyncManagerProxy* proxy, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bLogin)
    {
        bool changed = true;
        AdDataSyncProvider* provider = ControllerGetProvider(GetController());
        if (provider != null)
        {
            changed = ProviderSetLoggedIn(provider, bLogin);
        }
        if (bLogin && changed)
        {
            ProxySendRegisteredIds(proxy);
            ProxyDownloadAll(proxy);
            ProxyRefresh(proxy);
        }
        return true;
    }

    /// <summary>
    /// Passes the user id to the provider if there is one, and returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxySetUser(DataSyncManagerProxy* proxy, ATL.CStringT* sUpi)
    {
        AdDataSyncProvider* provider = ControllerGetProvider(GetController());
        if (provider != null)
        {
            ProviderSetUser(provider, sUpi);
        }
        return true;
    }

    /// <summary>
    /// This state query and the ones that follow forward to the controller singleton, creating it
    /// if needed.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyIsInitialized(DataSyncManagerProxy* proxy)
    {
        return ControllerIsStarted(GetController());
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyIsLoggedIn(DataSyncManagerProxy* proxy)
    {
        return ControllerIsLoggedIn(GetController());
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyIsSyncing(DataSyncManagerProxy* proxy)
    {
        return ControllerIsSyncing(GetController());
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyIsOnline(DataSyncManagerProxy* proxy)
    {
        return ControllerIsOnline(GetController());
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyStart(DataSyncManagerProxy* proxy)
    {
        return ControllerStart(GetController());
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyStop(DataSyncManagerProxy* proxy)
    {
        return ControllerStop(GetController());
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyRestart(DataSyncManagerProxy* proxy)
    {
        return ControllerRestart(GetController());
    }

    /// <summary>
    /// Sends the ids to the window as message 1172 through ProxySendStringArray; a nonzero result
    /// means success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxySendSettingIds(DataSyncManagerProxy* proxy, CStringArray* settingIds)
    {
        return ProxySendStringArray(proxy, 1172u, settingIds) != 0;
    }

    /// <summary>
    /// Asks the controller whether one setting is synced.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyIsSettingSynced(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId)
    {
        return ControllerIsSynced(GetController(), StringGetString((ATL.CSimpleStringT*)sSettingId));
    }

    /// <summary>
    /// An empty id is passed as null rather than as an empty string. Uploads started here always
    /// request the start notification.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyUploadSetting(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId)
    {
        char* settingId = null;
        if (!StringIsEmpty((ATL.CSimpleStringT*)sSettingId))
        {
            settingId = StringGetString((ATL.CSimpleStringT*)sSettingId);
        }
        return ControllerUploadSettings(GetController(), settingId, true);
    }

    /// <summary>
    /// Downloads apply the same empty-to-null rule.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyDownloadSetting(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId)
    {
        char* settingId = null;
        if (!StringIsEmpty((ATL.CSimpleStringT*)sSettingId))
        {
            settingId = StringGetString((ATL.CSimpleStringT*)sSettingId);
        }
        return ControllerDownloadSettings(GetController(), settingId);
    }

    /// <summary>
    /// Syncs all settings through the controller.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxySyncAll(DataSyncManagerProxy* proxy)
    {
        return ControllerSyncAll(GetController());
    }

    /// <summary>
    /// Starts controller shutdown.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyShutdown(DataSyncManagerProxy* proxy)
    {
        return ControllerShutdown(GetController());
    }

    /// <summary>
    /// An empty id becomes null before the reset.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyResetSetting(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId)
    {
        char* settingId = null;
        if (!StringIsEmpty((ATL.CSimpleStringT*)sSettingId))
        {
            settingId = StringGetString((ATL.CSimpleStringT*)sSettingId);
        }
        return ControllerResetSetting(GetController(), settingId);
    }

    /// <summary>
    /// An empty id becomes null before the removal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyRemoveSetting(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId)
    {
        char* settingId = null;
        if (!StringIsEmpty((ATL.CSimpleStringT*)sSettingId))
        {
            settingId = StringGetString((ATL.CSimpleStringT*)sSettingId);
        }
        return ControllerRemoveSetting(GetController(), settingId);
    }

    /// <summary>
    /// Cancels through the controller.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyCancel(DataSyncManagerProxy* proxy)
    {
        return ControllerCancel(GetController());
    }

    /// <summary>
    /// Asks the controller whether a configuration file exists.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyHasConfiguration(DataSyncManagerProxy* proxy)
    {
        return ControllerHasConfiguration(GetController());
    }

    /// <summary>
    /// The id's pointer is passed even when the id is empty, unlike the upload, download, reset,
    /// remove and pending calls.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyGetModifier(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId, int* nModifier)
    {
        return ControllerGetModifier(GetController(), StringGetString((ATL.CSimpleStringT*)sSettingId), nModifier);
    }

    /// <summary>
    /// The interval is forwarded unchecked.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxySetInterval(DataSyncManagerProxy* proxy, int nTime)
    {
        return ControllerSetInterval(GetController(), nTime);
    }

    /// <summary>
    /// An empty id becomes null for the pending query.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyIsSettingPending(DataSyncManagerProxy* proxy, ATL.CStringT* sSettingId)
    {
        char* settingId = null;
        if (!StringIsEmpty((ATL.CSimpleStringT*)sSettingId))
        {
            settingId = StringGetString((ATL.CSimpleStringT*)sSettingId);
        }
        return ControllerIsPending(GetController(), settingId);
    }

    /// <summary>
    /// An empty id is refused with false before the controller is touched.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyRegisterId(DataSyncManagerProxy* proxy, ATL.CStringT* sId)
    {
        if (StringIsEmpty((ATL.CSimpleStringT*)sId))
        {
            return false;
        }
        return ControllerRegisterId(GetController(), sId);
    }

    /// <summary>
    /// Same empty-id refusal for unregistering.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyUnregisterId(DataSyncManagerProxy* proxy, ATL.CStringT* sId)
    {
        if (StringIsEmpty((ATL.CSimpleStringT*)sId))
        {
            return false;
        }
        return ControllerUnregisterId(GetController(), sId);
    }

    /// <summary>
    /// Synchronous notification: message 1174, with lParam 1 for start and 0 for end, goes to the
    /// window at offset 4 only if the handle is non-null and IsWindow confirms it exists.
    /// </summary>
    internal static void ProxyNotifyUpload(DataSyncManagerProxy* proxy, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStart)
    {
        HWND__* window = *(HWND__**)((byte*)proxy + 4);
        if (window != null && IsWindow(window) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)proxy + 4), 1174u, 0u, bStart ? 1 : 0);
        }
    }

    /// <summary>
    /// Message 1175 with the same window check; lParam is 1 for start and 0 for end.
    /// </summary>
    internal static void ProxyNotifySync(DataSyncManagerProxy* proxy, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStart)
    {
        HWND__* window = *(HWND__**)((byte*)proxy + 4);
        if (window != null && IsWindow(window) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)proxy + 4), 1175u, 0u, bStart ? 1 : 0);
        }
    }

    /// <summary>
    /// Message 1176 with both parameters 0.
    /// </summary>
    internal static void ProxyNotifyRefresh(DataSyncManagerProxy* proxy)
    {
        HWND__* window = *(HWND__**)((byte*)proxy + 4);
        if (window != null && IsWindow(window) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)proxy + 4), 1176u, 0u, 0);
        }
    }

    /// <summary>
    /// Message 1178 with both parameters 0.
    /// </summary>
    internal static void ProxyNotifyDownload(DataSyncManagerProxy* proxy)
    {
        HWND__* window = *(HWND__**)((byte*)proxy + 4);
        if (window != null && IsWindow(window) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)proxy + 4), 1178u, 0u, 0);
        }
    }

    /// <summary>
    /// Posts message 1177 without the IsWindow check and without waiting for it to be handled.
    /// </summary>
    internal static void ProxyPostUpdate(DataSyncManagerProxy* proxy)
    {
        PostMessageW(*(HWND__**)((byte*)proxy + 4), 1177u, 0u, 0);
    }

    /// <summary>
    /// Message 1179 carrying the status value as lParam.
    /// </summary>
    internal static void ProxyNotifyStatus(DataSyncManagerProxy* proxy, AcDataSync.SyncStatus syncStatus)
    {
        HWND__* window = *(HWND__**)((byte*)proxy + 4);
        if (window != null && IsWindow(window) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)proxy + 4), 1179u, 0u, (int)syncStatus);
        }
    }

    /// <summary>
    /// Posts message 1181 and reports success whatever PostMessageW returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyPostLoginChanged(DataSyncManagerProxy* proxy)
    {
        PostMessageW(*(HWND__**)((byte*)proxy + 4), 1181u, 0u, 0);
        return true;
    }

    /// <summary>
    /// Bounds-checked element address. The index must be at least 0 and below the count at offset
    /// 8, and elements lie 4 bytes apart in the block at offset 16, so index 2 gives data + 8. An
    /// out-of-range index goes to AfxThrowInvalidArgException.
    /// </summary>
    internal static ATL.CStringT* StringArrayGetAt(CStringArray* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)array + 8))
        {
            return (ATL.CStringT*)(*(byte**)((byte*)array + 16) + nIndex * 4);
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Frees through native delete.
    /// </summary>
    internal static void OperatorDelete(void* p)
    {
        delete(p);
    }

    /// <summary>
    /// Returns the shared id constant for every provider.
    /// </summary>
    internal static char* ProviderGetId(AdDataSyncProvider* provider)
    {
        return ACAD_SYNC_PROVIDER_ID;
    }

    /// <summary>
    /// Creates the provider singleton on first use in a 72-byte native block, freeing the block if
    /// ProviderConstruct throws.
    /// </summary>
    internal static AdDataSyncProvider* GetProvider()
    {
        if (Provider == null)
        {
            AdDataSyncProvider* buffer = (AdDataSyncProvider*)@new(72u);
            bool constructed = false;
            AdDataSyncProvider* provider;
            try
            {
                provider = buffer != null ? ProviderConstruct(buffer) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)buffer);
                }
            }
            Provider = provider;
        }
        return Provider;
    }

    /// <summary>
    /// Returns the root-folder string at offset 8, filling it from the sync manager on first use.
    /// The string gets a 260-character buffer and is then released with -1, so its length comes
    /// from the terminator. Without a sync manager it stays empty, and the next call tries again.
    /// </summary>
    internal static ATL.CStringT* ProviderGetRootFolder(AdDataSyncProvider* provider)
    {
        ATL.CStringT* folder = (ATL.CStringT*)((byte*)provider + 8);
        if (StringIsEmpty((ATL.CSimpleStringT*)folder))
        {
            Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
            if (manager != null)
            {
                SyncManagerGetRootFolder(manager, StringGetBuffer((ATL.CSimpleStringT*)folder, 260), 260);
                StringReleaseBuffer((ATL.CSimpleStringT*)folder, -1);
            }
        }
        return folder;
    }

    /// <summary>
    /// Returns the local folder at offset 16, building it with ProviderMakeLocalFolder when it is
    /// empty. If the build leaves it empty, an empty string is returned.
    /// </summary>
    internal static char* ProviderGetLocalFolder(AdDataSyncProvider* provider)
    {
        ATL.CStringT* folder = (ATL.CStringT*)((byte*)provider + 16);
        if (StringIsEmpty((ATL.CSimpleStringT*)folder))
        {
            ProviderMakeLocalFolder(provider, folder);
        }
        return StringGetString((ATL.CSimpleStringT*)folder);
    }

    /// <summary>
    /// Reports the provider as available.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderIsAvailable(AdDataSyncProvider* provider)
    {
        return true;
    }

    /// <summary>
    /// False for a null path or a missing sync manager; otherwise the sync manager's answer, with
    /// null passed for its out flag.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderIsFolderSynced(AdDataSyncProvider* provider, char* pszLocalPath)
    {
        if (pszLocalPath == null)
        {
            return false;
        }
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        if (manager == null)
        {
            return false;
        }
        return SyncManagerIsFolderSynced(manager, pszLocalPath, null);
    }

    /// <summary>
    /// Initialization has nothing to do and reports success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderInitialize(AdDataSyncProvider* provider)
    {
        return true;
    }

    /// <summary>
    /// Starts the sync service unless it is already running. Returns false only when the manager or
    /// the service is missing; the start call's result does not affect the true return.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderStartService(AdDataSyncProvider* provider)
    {
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        if (manager == null)
        {
            return false;
        }
        Autodesk.SyncServices.SyncService* service = SyncManagerGetService(manager);
        if (service == null)
        {
            return false;
        }
        if (!SyncServiceIsRunning(service))
        {
            SyncServiceStart(service);
        }
        return true;
    }

    /// <summary>
    /// Login flag byte at offset 4, written by ProviderSetLoggedIn.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderIsLoggedIn(AdDataSyncProvider* provider)
    {
        return *((byte*)provider + 4) != 0;
    }

    /// <summary>
    /// Same fill-on-first-use as ProviderGetRootFolder, but returns the character pointer instead
    /// of the string object.
    /// </summary>
    internal static char* ProviderGetRootFolderPath(AdDataSyncProvider* provider)
    {
        ATL.CStringT* folder = (ATL.CStringT*)((byte*)provider + 8);
        if (StringIsEmpty((ATL.CSimpleStringT*)folder))
        {
            Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
            if (manager != null)
            {
                SyncManagerGetRootFolder(manager, StringGetBuffer((ATL.CSimpleStringT*)folder, 260), 260);
                StringReleaseBuffer((ATL.CSimpleStringT*)folder, -1);
            }
        }
        return StringGetString((ATL.CSimpleStringT*)folder);
    }

    /// <summary>
    /// Needs a connected sync manager. The size queried is that of the folder string at offset 32,
    /// which ProviderSetUser builds from the prefix and user id, with true as the third argument.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderGetFolderSize(AdDataSyncProvider* provider, long* folderSize)
    {
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        if (manager == null)
        {
            return false;
        }
        if (!SyncManagerIsConnected(manager))
        {
            return false;
        }
        return SyncManagerGetFolderSize(manager, StringGetString((ATL.CSimpleStringT*)((byte*)provider + 32)), true, folderSize);
    }

    /// <summary>
    /// Needs a connected sync manager, then returns its quota and usage.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderGetQuota(AdDataSyncProvider* provider, long* quota, long* used)
    {
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        if (manager == null)
        {
            return false;
        }
        if (!SyncManagerIsConnected(manager))
        {
            return false;
        }
        return SyncManagerGetQuota(manager, quota, used);
    }

    /// <summary>
    /// Events are ignored.
    /// </summary>
    internal static void ProviderOnEvent(AdDataSyncProvider* provider, AcDataSync.DataSyncEvent nEvent)
    {
    }

    /// <summary>
    /// Requests an immediate sync when a sync manager exists.
    /// </summary>
    internal static void ProviderSyncNow(AdDataSyncProvider* provider)
    {
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        if (manager != null)
        {
            SyncManagerSyncNow(manager);
        }
    }

    /// <summary>
    /// Empties the cached strings at offsets 8 (root folder), 16 (local folder) and 20, 24, 28, 36
    /// and 40, and clears the bytes at 44 and 45. The login flag at 4, the user id at 12 and the
    /// user folder at 32 are kept; the root and local folders are rebuilt by their getters on the
    /// next read.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderReset(AdDataSyncProvider* provider)
    {
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 8));
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 40));
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 16));
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 20));
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 24));
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 28));
        StringEmpty((ATL.CSimpleStringT*)((byte*)provider + 36));
        *((sbyte*)provider + 44) = 0;
        *((sbyte*)provider + 45) = 0;
        return true;
    }

    /// <summary>
    /// Changes the login state and notifies reactors. The flag is written before the login work, so
    /// when ProviderMakeLocalFolder fails, the flag stays true, false is returned and no reactor is
    /// told. When logged out, a successful login sets the flag to 1, sends LoggedIn and returns
    /// true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderSetLoggedIn(AdDataSyncProvider* provider, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bLogin)
    {
        // Comparing the stored byte with 1 or 0 is what turns a repeated call into a no-op that
        // returns false.
        if (*((byte*)provider + 4) == (bLogin ? 1 : 0))
        {
            return false;
        }
        *(bool*)((byte*)provider + 4) = bLogin;
        AcDataSyncProviderReactor.SyncProviderEvent providerEvent;
        if (bLogin)
        {
            // The reset comes first, so the signed-in user and the local folder are taken fresh.
            ProviderReset(provider);
            ProviderTakeSignedInUser(provider);
            if (!ProviderMakeLocalFolder(provider, (ATL.CStringT*)((byte*)provider + 16)))
            {
                return false;
            }
            providerEvent = AcDataSyncProviderReactor.SyncProviderEvent.LoggedIn;
        }
        else
        {
            providerEvent = AcDataSyncProviderReactor.SyncProviderEvent.LoggedOut;
        }
        ProviderNotifyReactors(provider, providerEvent);
        return true;
    }

    /// <summary>
    /// Stores the user id at offset 12 and builds the user folder at 32 as SettingsFolderPrefix
    /// followed by the id; an id of U1 gives the prefix text with U1 appended. Returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderSetUser(AdDataSyncProvider* provider, ATL.CStringT* sUpi)
    {
        StringAssign((ATL.CStringT*)((byte*)provider + 12), sUpi);
        ATL.CStringT* userFolder = (ATL.CStringT*)((byte*)provider + 32);
        StringAssign(userFolder, SettingsFolderPrefix);
        StringAppend(userFolder, (ATL.CSimpleStringT*)sUpi);
        return true;
    }

    /// <summary>
    /// Status changes go to the manager proxy's window as message 1179.
    /// </summary>
    internal static void ProviderOnStatusChanged(AdDataSyncProvider* provider, AcDataSync.SyncStatus syncStatus)
    {
        ProxyNotifyStatus(GetManagerProxy(), syncStatus);
    }

    /// <summary>
    /// Runs the web-services login with hWnd as the temporary parent, then restores the previous
    /// parent. The login-changed message is posted whether or not login succeeded, and the login
    /// result is returned.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderLogin(AdDataSyncProvider* provider, HWND__* hWnd)
    {
        Autodesk.WebServicesUI.WebServicesUIManager* manager = GetWebServicesUIManager();
        if (manager == null)
        {
            return false;
        }
        HWND__* previousParent = WebServicesUIGetParent(manager);
        WebServicesUISetParent(manager, hWnd);
        bool result = WebServicesUILogin(manager);
        WebServicesUISetParent(manager, previousParent);
        ProxyPostLoginChanged(GetManagerProxy());
        return result;
    }

    /// <summary>
    /// Logout uses the same parent swap. It returns true whenever the UI manager exists, whatever
    /// the logout result.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderLogout(AdDataSyncProvider* provider, HWND__* hWnd)
    {
        Autodesk.WebServicesUI.WebServicesUIManager* manager = GetWebServicesUIManager();
        if (manager == null)
        {
            return false;
        }
        HWND__* previousParent = WebServicesUIGetParent(manager);
        WebServicesUISetParent(manager, hWnd);
        WebServicesUILogout(manager);
        WebServicesUISetParent(manager, previousParent);
        ProxyPostLoginChanged(GetManagerProxy());
        return true;
    }

    /// <summary>
    /// After sign-in, the proxy's login state is updated first, which may download and refresh, and
    /// then the sync service is started if it is not running.
    /// </summary>
    internal static void ObserverOnLogin(AcWebServicesUIObserver* observer)
    {
        ProxySetLogin(GetManagerProxy(), true);
        Autodesk.SyncServices.SyncService* service = SyncManagerGetService(GetSyncManager());
        if (!SyncServiceIsRunning(service))
        {
            SyncServiceStart(service);
        }
    }

    /// <summary>
    /// Sign-out only updates the login state.
    /// </summary>
    internal static void ObserverOnLogout(AcWebServicesUIObserver* observer)
    {
        ProxySetLogin(GetManagerProxy(), false);
    }

    /// <summary>
    /// A cancelled login is ignored.
    /// </summary>
    internal static void ObserverOnLoginCanceled(AcWebServicesUIObserver* observer)
    {
    }

    /// <summary>
    /// A user change is ignored.
    /// </summary>
    internal static void ObserverOnUserChanged(AcWebServicesUIObserver* observer)
    {
    }

    /// <summary>
    /// Registers ReleaseProxyAndProvider with _atexit_m, so it runs when the module exit list is
    /// processed.
    /// </summary>
    internal static void RegisterExitHandler()
    {
        _atexit_m((delegate*<void>)(&ReleaseProxyAndProvider));
    }

    /// <summary>
    /// Returns false only when the dllmain reason is 0 or 1 and the vcclrit reason is
    /// uint.MaxValue. A dllmain reason of uint.MaxValue, or any vcclrit reason other than
    /// uint.MaxValue, gives true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSafeToInitialize()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Throws one exception carrying both the exception that failed the load and the one raised
    /// while cleaning up.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new d.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Throws a module-load exception with the message alone.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new d.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Throws a module-load exception with the message and the causing exception.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new d.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the module uninitializer's list.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        d.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Rebuilds a System.Guid from the native layout: a 32-bit field at 0, 16-bit fields at 4 and
    /// 6, then single bytes at offsets 8 to 15, all read in host byte order.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static System.Guid ToManagedGuid(_GUID* guid)
    {
        byte* bytes = (byte*)guid;
        return new System.Guid(*(uint*)guid, *(ushort*)(bytes + 4), *(ushort*)(bytes + 6), bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15]);
    }

    /// <summary>
    /// Keeps a value alive for the GC and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static int KeepModuleAlive(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when per-process start-up exists but has not run, or when native start-up exists, has
    /// not run, and the native startup state is still uninitialized.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsNativeInitialization()
    {
        return (DefaultDomainHasPerProcess() && !DefaultDomainInitializedPerProcess) || (DefaultDomainHasNative() && !DefaultDomainInitializedNative && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    /// <summary>
    /// Reports whether the default domain has been entered.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsModuleInitialized()
    {
        return DefaultDomainEntered;
    }

    /// <summary>
    /// Each Reset method returns one flag or progress state to its starting value.
    /// </summary>
    internal static void ResetInitialized()
    {
        Initialized = 0;
    }

    internal static void ResetUninitialized()
    {
        Uninitialized = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        IsDefaultDomain = false;
    }

    internal static void ResetInitializedPerProcess()
    {
        InitializedPerProcess = d.Progress.State.NotStarted;
    }

    internal static void ResetInitializedNative()
    {
        InitializedNative = d.Progress.State.NotStarted;
    }

    internal static void ResetInitializedPerAppDomain()
    {
        InitializedPerAppDomain = d.Progress.State.NotStarted;
    }

    internal static void ResetInitializedVtables()
    {
        InitializedVtables = d.Progress.State.NotStarted;
    }

    /// <summary>
    /// The failure message is set first, so an exception from DefaultDomainInitialize is reported
    /// by Initialize with this text.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void InitializeDefaultAppDomain(d.LanguageSupport* support)
    {
        GCHandleSetTarget((fq*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        DefaultDomainInitialize();
    }

    /// <summary>
    /// Same order: set the message, then register DomainUnload for unload events.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void InitializeUninitializer(d.LanguageSupport* support)
    {
        GCHandleSetTarget((fq*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }

    /// <summary>
    /// Runs the app-domain exit callbacks.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs exit callbacks and clears per-process state. If native start-up ran from the module
    /// constructor, it also runs _cexit and resets the native startup state. The native flag is
    /// cleared in every case, and 0 is returned.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static int UninitializeDefaultDomain(void* cookie)
    {
        _exit_callback();
        DefaultDomainInitializedPerProcess = false;
        if (DefaultDomainInitializedNativeFromCctor)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            DefaultDomainInitializedNativeFromCctor = false;
        }
        DefaultDomainInitializedNative = false;
        return 0;
    }

    /// <summary>
    /// Unload handler. It acts only after initialization and only on the first call, because
    /// Interlocked.Exchange returns 0 to that caller alone. The acting call decrements
    /// AppDomainCount and runs the callbacks, and tears down the default domain when the count
    /// reaches 0; with a count of 2, one unload leaves 1 and skips teardown.
    /// </summary>
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void DomainUnload(object source, System.EventArgs arguments)
    {
        if (Initialized != 0 && System.Threading.Interlocked.Exchange(ref Uninitialized, 1) == 0)
        {
            bool lastDomain = System.Threading.Interlocked.Decrement(ref AppDomainCount) == 0;
            RunAppExitCallbacks();
            if (lastDomain)
            {
                DefaultDomainUninitialize();
            }
        }
    }

    /// <summary>
    /// Undoes the count taken by Initialize after a failed load: decrements AppDomainCount, runs
    /// the callbacks, and tears down the default domain if this was the last domain. Any exception
    /// here, whether caught by the typed or the untyped catch, is rethrown as a nested module-load
    /// exception together with innerException.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void Cleanup(d.LanguageSupport* support, System.Exception innerException)
    {
        try
        {
            bool lastDomain = System.Threading.Interlocked.Decrement(ref AppDomainCount) == 0;
            RunAppExitCallbacks();
            if (lastDomain)
            {
                DefaultDomainUninitialize();
            }
        }
        catch (System.Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the GC handle that holds the current failure message.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static d.LanguageSupport* LanguageSupportConstruct(d.LanguageSupport* support)
    {
        GCHandleConstruct((fq*)support);
        return support;
    }

    /// <summary>
    /// Frees that handle.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void LanguageSupportDestruct(d.LanguageSupport* support)
    {
        GCHandleFree((fq*)support);
    }

    /// <summary>
    /// Module start: sets the generic failure message, counts this domain, then runs _Initialize.
    /// On failure, the count is undone through Cleanup only if it was taken, and a module-load
    /// exception is thrown with the latest message, which later stages overwrite with their own
    /// text.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static void Initialize(d.LanguageSupport* support)
    {
        bool countIncremented = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            GCHandleSetTarget((fq*)support, "The C++ module failed to load.\n");
            // The increment sits in the finally of an empty try inside a constrained region, so a
            // thread abort cannot land between the increment and setting countIncremented.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref AppDomainCount);
                countIncremented = true;
            }
            _Initialize(support);
        }
        catch (System.Exception exception)
        {
            if (countIncremented)
            {
                Cleanup(support, exception);
            }
            ThrowModuleLoadException(GCHandleGetTarget((fq*)support), exception);
        }
        catch
        {
            if (countIncremented)
            {
                Cleanup(support, null);
            }
            ThrowModuleLoadException(GCHandleGetTarget((fq*)support), null);
        }
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its raw value in the first pointer
    /// field of the holder.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static fq* GCHandleConstruct(fq* holder)
    {
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(void**)holder = handle.ToPointer();
        return holder;
    }

    /// <summary>
    /// Frees the handle stored in the holder and nulls the field.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void GCHandleFree(fq* holder)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(void**)holder);
        handle.Free();
        *(void**)holder = null;
    }

    /// <summary>
    /// Replaces the handle's target with the message and returns the holder.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static fq* GCHandleSetTarget(fq* holder, string message)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(void**)holder);
        handle.Target = message;
        return holder;
    }

    /// <summary>
    /// The target is cast to string, so only a string or null may be stored in the handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static string GCHandleGetTarget(fq* holder)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(void**)holder);
        return (string)handle.Target;
    }

    /// <summary>
    /// Returns the lock handle boxed as a GCHandle, or null when LockHandle is not set.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static System.ValueType GetLockHandle()
    {
        if (LockHandle != null)
        {
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(LockHandle));
        }
        return null;
    }

    /// <summary>
    /// Clears the stored handle, then allocates a new one for value through AllocateLockHandle.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void SetLockObject(object value)
    {
        LockHandle = null;
        AllocateLockHandle(value);
    }

    /// <summary>
    /// True when a lock object exists.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return GetLockObject() != null;
    }

    /// <summary>
    /// The first reference creates the lock object and starts the count at 0; each call then adds
    /// one. The first call leaves 1, the next 2.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void AddLockReference()
    {
        if (!IsLockInitialized())
        {
            SetLockObject(new object());
            LockReferenceCount = 0;
        }
        LockReferenceCount = LockReferenceCount + 1;
    }

    /// <summary>
    /// Drops a reference. At 0 the handle is freed, so the next AddLockReference builds a new lock.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLockReference()
    {
        LockReferenceCount = LockReferenceCount - 1;
        if (LockReferenceCount == 0)
        {
            FreeLockHandle();
        }
    }

    /// <summary>
    /// Monitor.Enter on the lock object; blocks until the lock is free.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EnterLock()
    {
        System.Threading.Monitor.Enter(GetLockObject());
    }

    /// <summary>
    /// Monitor.Exit; the calling thread must hold the lock.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLock()
    {
        System.Threading.Monitor.Exit(GetLockObject());
    }

    /// <summary>
    /// Enters the lock only if it exists and returns whether it did, so callers can skip work when
    /// no lock was set up.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool entered = false;
        if (IsLockInitialized())
        {
            EnterLock();
            entered = true;
        }
        return entered;
    }

    /// <summary>
    /// Exits the lock only if it exists.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool exited = false;
        if (IsLockInitialized())
        {
            ExitLock();
            exited = true;
        }
        return exited;
    }

    /// <summary>
    /// Adds a reference and reports whether a lock now exists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        AddLockReference();
        return IsLockInitialized();
    }

    /// <summary>
    /// Removes one reference.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void UninitializeLock()
    {
        ReleaseLockReference();
    }

    /// <summary>
    /// Appends func to an exit list whose begin and end are stored encoded and whose capacity in
    /// 4-byte slots is *__pexit_list_size. Returns 0 once func is stored, and -1 for a null func, a
    /// missing lock or an allocation failure. All list work happens while holding the module lock.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void*** __ponexitend_e, void*** __ponexitbegin_e)
    {
        delegate*<void> registered = null;
        if (func == null)
        {
            return -1;
        }
        if (TryEnterLock())
        {
            try
            {
                try
                {
                    // Both ends are decoded before use and re-encoded after the append.
                    void** begin = (void**)DecodePointer(*__ponexitbegin_e);
                    void** end = (void**)DecodePointer(*__ponexitend_e);
                    int usedBytes = (int)((byte*)end - (byte*)begin);
                    // The list counts as full when the used slot count exceeds size - 1, which for
                    // a positive size means used equals size. With size 32 and 128 bytes used
                    // there are 32 slots in use, so the list grows.
                    if (*__pexit_list_size - 1u < (uint)usedBytes >> 2)
                    {
                        try
                        {
                            // Grows by the current byte size, capped at 2048 bytes. Size 32 goes
                            // from 128 to 256 bytes and becomes 64; size 1024 goes from 4096 to
                            // 6144 bytes and becomes 1536.
                            uint currentBytes = *__pexit_list_size * 4;
                            uint increment = currentBytes < 2048u ? currentBytes : 2048u;
                            System.IntPtr reallocated = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)begin), new System.IntPtr((int)(currentBytes + increment)));
                            // end is rebuilt from the old byte offset because the block may have
                            // moved.
                            end = (void**)((byte*)reallocated.ToPointer() + usedBytes);
                            begin = (void**)reallocated.ToPointer();
                            uint size = *__pexit_list_size;
                            *__pexit_list_size = size + (512u < size ? 512u : size);
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // If the large growth runs out of memory, a minimal growth of 16 bytes
                            // (four more slots) is tried instead; a second failure reaches the
                            // outer catch and func is not registered.
                            System.IntPtr reallocated = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)begin), new System.IntPtr((int)(*__pexit_list_size * 4 + 16)));
                            end = (void**)((byte*)reallocated.ToPointer() + ((byte*)end - (byte*)begin));
                            begin = (void**)reallocated.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4;
                        }
                    }
                    *end = (void*)func;
                    end++;
                    // registered records success for the check made after the lock is released.
                    registered = func;
                    *__ponexitbegin_e = (void**)EncodePointer((void*)begin);
                    *__ponexitend_e = (void**)EncodePointer((void*)end);
                }
                catch (System.OutOfMemoryException)
                {
                }
            }
            finally
            {
                // The lock is released on every path, including a swallowed out-of-memory.
                TryExitLock();
            }
            if (registered != null)
            {
                return 0;
            }
        }
        return -1;
    }

    /// <summary>
    /// Sets up the module exit list: a 128-byte block of 32 slots, with begin and end both encoded
    /// to the block start. Returns 1 only when the lock could be initialized; otherwise it returns
    /// 0 and no list is made.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static int _initatexit_m()
    {
        int result = 0;
        if (InitializeLock())
        {
            System.IntPtr list = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_m = (void**)EncodePointer(list.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same set-up for the app-domain list, but it returns 1 even when no lock was initialized and
    /// no list was allocated.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static int _initatexit_app_domain()
    {
        if (InitializeLock())
        {
            System.IntPtr list = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (void**)EncodePointer(list.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Handle of the module that defines d.ThisModule; ResolveMethod uses it to look up tokens.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(d.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the function pointer's value as a method token of this module, resolves it to a
    /// runtime method handle, and returns that method's function pointer.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        System.ModuleHandle module = GetThisModuleHandle();
        System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)methodToken);
        System.IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }

    }
}

#pragma warning restore 1591
