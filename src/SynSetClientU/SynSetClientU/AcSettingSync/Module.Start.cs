/*
 * Runs the process: Main calls _wWinMainCRTStartup, which performs runtime initialization, creates
 * the application object and pumps messages. It gives idle time to AppOnIdle until that returns 0,
 * and exits through AppExitInstance. ProxyInitialize reads /hwnd and /config from the command
 * line, creates a frame window whose procedure is CommWndProc, starts a one-second timer and
 * starts the proxy. CommWndProc walks a message map built on first use, and CommWndOnRequest turns
 * request messages 1200 to 1225 into proxy, provider and pending-list calls. The remaining members
 * track runtime initialization state, a GC lock handle and exit lists that run in reverse order of
 * registration.
 */
#pragma warning disable 1591

namespace AcSettingSync
{

    /// <summary>The start and end of the program: the C++/CLI module, MFC's WinMain and the
    /// communication window that AutoCAD talks to.</summary>
    internal sealed unsafe partial class Module1
    {

    /// <summary>
    /// Pinned statics recording default-domain initialization progress; DefaultDomainInitialize
    /// sets all four to true.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool DefaultDomainInitializedPerProcess;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool DefaultDomainInitializedNative;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool DefaultDomainInitializedNativeFromCctor;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool DefaultDomainEntered;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int AppDomainCount;
    /// <summary>
    /// Size and bounds of the process exit list. _atexit_m passes their addresses to
    /// _atexit_helper, and _exit_callback empties the list through RunExitList.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void** __onexitbegin_m;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void** __onexitend_m;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    /// <summary>
    /// Built on first use by CommWndGetThisMessageMap and then reused.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static AFX_MSGMAP* CommWndMessageMap;

    /// <summary>
    /// Standard Win32 message ids; WM_TIMER is 0x113.
    /// </summary>
    internal const uint WM_CREATE = 1u;
    internal const uint WM_DESTROY = 2u;
    internal const uint WM_TIMER = 275u;

    /// <summary>
    /// A static delegate, so the function pointer given to FrameWndCreate stays valid while the
    /// window lives.
    /// </summary>
    internal static readonly WNDPROC CommWndProcedure = CommWndProc;

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int PeekMessageW(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int GetMessageW(tagMSG* p0, HWND__* p1, uint p2, uint p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int DispatchMessageW(tagMSG* p0);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int DefWindowProcW(HWND__* p0, uint p1, uint p2, int p3);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern uint SetTimer(HWND__* p0, uint p1, uint p2, void* p3);

    /// <summary>
    /// ThisCall: the first argument is the frame-window object.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int FrameWndCreate(CFrameWnd* p0, char* p1, System.IntPtr p2);

    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern CWnd* WndFromHandle(HWND__* p0);

    [System.STAThread()]
    internal static int Main()
    {
        // The process exit code is the startup routine's result, cast to int.
        return (int)_wWinMainCRTStartup();
    }

    /// <summary>This method initializes the C runtime startup code
    /// for the CLR target.</summary>
    [System.STAThread()]
    internal static uint _wWinMainCRTStartup()
    {
        d.LanguageSupport support;
        // Language support is initialized and torn down before the application object exists.
        LanguageSupportConstruct(&support);
        try
        {
            Initialize(&support);
        }
        finally
        {
            LanguageSupportDestruct(&support);
        }
        CAcSettingSyncApp* app = (CAcSettingSyncApp*)@new(176u);
        WinAppConstruct((CWinApp*)app, null);
        try
        {
            // If InitInstance fails, the message loop never starts and ExitInstance's result
            // becomes the exit code.
            if (AppInitInstance(app) == 0)
            {
                return (uint)AppExitInstance(app);
            }
            tagMSG message;
            bool idle = true;
            int idleCount = 0;
            while (true)
            {
                // PeekMessageW with no removal flag only tests for waiting input. While the queue
                // is empty, AppOnIdle runs with counts 0, 1, 2 ... until it returns 0, after which
                // the loop blocks in GetMessageW.
                while (idle && PeekMessageW(&message, null, 0u, 0u, 0u) == 0)
                {
                    if (AppOnIdle(app, idleCount++) == 0)
                    {
                        idle = false;
                    }
                }
                // GetMessageW returns 0 for WM_QUIT and -1 on error; both end the loop through
                // AppExitInstance.
                if (GetMessageW(&message, null, 0u, 0u) <= 0)
                {
                    return (uint)AppExitInstance(app);
                }
                DispatchMessageW(&message);
                // Any dispatched message re-enables idle processing and restarts the count at 0.
                idle = true;
                idleCount = 0;
            }
        }
        finally
        {
            // The application object is destroyed and freed whichever way the loop ends.
            WinAppDestruct((CWinApp*)app);
            delete((void*)app);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyInitialize(DataSyncManagerProxy* proxy, char* pszCommandLine)
    {
        ATL.CStringT commandLine;
        ATL.CStringT configFilePath;
        StringConstruct(&commandLine);
        StringConstruct(&configFilePath);
        try
        {
            StringAssign(&commandLine, pszCommandLine);
            char* context = null;
            // Tokens are split in place on spaces and tabs inside commandLine's buffer.
            char* separators = stackalloc char[] { ' ', '\t', '\0' };
            fixed (char* hwndOption = "/hwnd", configOption = "/config")
            {
                // option holds the previous token, so each value is taken from the token after its
                // switch. For /hwnd 1234 /config a.xml, 1234 becomes the target handle at proxy
                // offset 4, and a.xml is expanded to a full path against the current directory.
                // Matching is case-sensitive, and every token, values included, becomes the next
                // option.
                char* option = null;
                for (char* token = wcstok_s(StringGetBuffer((ATL.CSimpleStringT*)&commandLine, 0), separators, &context); token != null; token = wcstok_s(null, separators, &context))
                {
                    if (option != null && lstrcmpW(option, hwndOption) == 0)
                    {
                        *(HWND__**)((byte*)proxy + 4) = (HWND__*)_wtol(token);
                    }
                    else if (option != null && lstrcmpW(option, configOption) == 0)
                    {
                        GetFullPathNameW(token, 4096u, StringGetBuffer((ATL.CSimpleStringT*)&configFilePath, 4096), null);
                        StringReleaseBuffer((ATL.CSimpleStringT*)&configFilePath, -1);
                    }
                    option = token;
                }
            }
            // The window object is stored at proxy offset 12 before Create, so it stays there even
            // when Create fails.
            CDataSyncCommWnd* window = (CDataSyncCommWnd*)@new(8u);
            FrameWndConstruct((CFrameWnd*)window);
            *(CDataSyncCommWnd**)((byte*)proxy + 12) = window;
            fixed (char* className = "CDataSyncCommWnd")
            {
                // FrameWndCreate receives the class name and a native pointer to CommWndProc.
                if (FrameWndCreate((CFrameWnd*)window, className, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(CommWndProcedure)) == 0)
                {
                    return false;
                }
            }
            // Timer id 1 fires every 1000 ms on the handle read from the window object's first
            // field; WM_TIMER reaches CommWndOnTimer through the message map.
            SetTimer(*(HWND__**)window, 1u, 1000u, null);
            ProxyStart(proxy);
            // Without /config, the result is true once the proxy is started; with it, the result
            // is that of ControllerLoadConfiguration.
            if (!StringIsEmpty((ATL.CSimpleStringT*)&configFilePath))
            {
                return ControllerLoadConfiguration(GetController(), &configFilePath);
            }
            return true;
        }
        finally
        {
            StringDestruct(&configFilePath);
            StringDestruct(&commandLine);
        }
    }

    /// <summary>The message map of CDataSyncCommWnd: entries of { first message, last message,
    /// signature, handler }, 24 bytes each, ending with a null handler.</summary>
    internal static AFX_MSGMAP* CommWndGetThisMessageMap()
    {
        // Built once: five 24-byte entries in 120 bytes, the last with a null handler as
        // terminator. The signature number 0 to 3 tells CommWndProc how to call each handler.
        if (CommWndMessageMap == null)
        {
            byte* entries = (byte*)@new(120u);
            AddMessageMapEntry(entries, WM_CREATE, WM_CREATE, 0, (delegate*<CDataSyncCommWnd*, tagCREATESTRUCTW*, int>)(&CommWndOnCreate));
            AddMessageMapEntry(entries + 24, WM_DESTROY, WM_DESTROY, 1, (delegate*<CDataSyncCommWnd*, void>)(&CommWndOnDestroy));
            AddMessageMapEntry(entries + 48, WM_TIMER, WM_TIMER, 2, (delegate*<CWnd*, uint, void>)(&CommWndOnTimer));
            // One entry covers the whole range 1200 to 1225, so all 26 request messages go to
            // CommWndOnRequest.
            AddMessageMapEntry(entries + 72, 1200u, 1225u, 3, (delegate*<CDataSyncCommWnd*, uint, uint, int, int>)(&CommWndOnRequest));
            AddMessageMapEntry(entries + 96, 0u, 0u, 0, null);
            // The map's first field is null, and its second, at offset 8, points at the entries,
            // which is where CommWndProc reads them.
            AFX_MSGMAP* map = (AFX_MSGMAP*)@new(16u);
            *(void**)map = null;
            *(byte**)((byte*)map + 8) = entries;
            CommWndMessageMap = map;
        }
        return CommWndMessageMap;
    }

    /// <summary>
    /// Fills bytes 0 to 11 and the handler at byte 16; bytes 12 to 15 are not written.
    /// </summary>
    internal static void AddMessageMapEntry(byte* entry, uint nMessage, uint nLastMessage, int nSig, void* pfn)
    {
        *(uint*)entry = nMessage;
        *(uint*)(entry + 4) = nLastMessage;
        *(int*)(entry + 8) = nSig;
        *(void**)(entry + 16) = pfn;
    }

    /// <summary>AfxWndProc: routes a message through the window's message map.</summary>
    internal static int CommWndProc(HWND__* hWnd, uint message, uint wParam, int lParam)
    {
        CDataSyncCommWnd* window = (CDataSyncCommWnd*)WndFromHandle(hWnd);
        // Entries are scanned until the null handler, and the first entry whose inclusive range
        // contains the message wins. Message 1205 skips the create, destroy and timer entries and
        // matches 1200 to 1225 with signature 3.
        byte* entry = *(byte**)((byte*)CommWndGetMessageMap(window) + 8);
        for (; *(void**)(entry + 16) != null; entry += 24)
        {
            if (message < *(uint*)entry || message > *(uint*)(entry + 4))
            {
                continue;
            }
            void* pfn = *(void**)(entry + 16);
            // Signature 0 returns the create handler's value, with lParam as a CREATESTRUCT
            // pointer. Signatures 1 and 2 return 0. Any other signature is called with all four
            // message arguments, and its result is returned.
            switch (*(int*)(entry + 8))
            {
                case 0:
                    return ((delegate*<CDataSyncCommWnd*, tagCREATESTRUCTW*, int>)pfn)(window, (tagCREATESTRUCTW*)lParam);
                case 1:
                    ((delegate*<CDataSyncCommWnd*, void>)pfn)(window);
                    return 0;
                case 2:
                    ((delegate*<CWnd*, uint, void>)pfn)((CWnd*)window, wParam);
                    return 0;
                default:
                    return ((delegate*<CDataSyncCommWnd*, uint, uint, int, int>)pfn)(window, message, wParam, lParam);
            }
        }
        // Messages with no entry go to DefWindowProcW.
        return DefWindowProcW(hWnd, message, wParam, lParam);
    }

    /// <summary>AutoCAD's requests: lParam is a setting id as a CString handle unless said.</summary>
    internal static int CommWndOnRequest(CDataSyncCommWnd* window, uint message, uint wParam, int lParam)
    {
        DataSyncManagerProxy* proxy = GetManagerProxy();
        // The address of lParam is used as a CString, so lParam's value must be a CString's
        // character pointer, as ProxySendStringArray sends it.
        ATL.CStringT* sSettingId = (ATL.CStringT*)(&lParam);
        bool result;
        switch (message)
        {
            case 1200u: result = ProxyUploadSetting(proxy, sSettingId); break;
            case 1201u: result = ProxyDownloadSetting(proxy, sSettingId); break;
            case 1202u: result = ProxySyncAll(proxy); break;
            case 1203u: result = ProxyResetSetting(proxy, sSettingId); break;
            case 1204u: result = ProxyRemoveSetting(proxy, sSettingId); break;
            case 1205u: result = ProxyCancel(proxy); break;
            case 1206u: result = ProxyShutdown(proxy); break;
            case 1207u: result = ProxyHasConfiguration(proxy); break;
            case 1208u:
                int nModifier;
                // 1208 returns the modifier itself, or -1 when it is unavailable, instead of 1 or
                // 0.
                return ProxyGetModifier(proxy, sSettingId, &nModifier) ? nModifier : -1;
            // For 1209, lParam is the interval value, not a string.
            case 1209u: result = ProxySetInterval(proxy, lParam); break;
            case 1210u: result = ProxyIsSettingPending(proxy, sSettingId); break;
            case 1211u: result = ProxyRegisterId(proxy, sSettingId); break;
            case 1212u: result = ProxyUnregisterId(proxy, sSettingId); break;
            case 1213u: result = ProxyIsSettingSynced(proxy, sSettingId); break;
            case 1214u: result = ProxyStart(proxy); break;
            case 1215u: result = ProxyStop(proxy); break;
            case 1216u: result = ProxyRestart(proxy); break;
            case 1217u: result = ProxyIsInitialized(proxy); break;
            case 1218u: result = ProxyIsLoggedIn(proxy); break;
            case 1219u: result = ProxyIsSyncing(proxy); break;
            case 1220u: result = ProxyIsOnline(proxy); break;
            // Login and logout get the target window handle taken from /hwnd.
            case 1221u: result = ProviderLogin(ControllerGetProvider(GetController()), *(HWND__**)((byte*)proxy + 4)); break;
            case 1222u: result = ProviderLogout(ControllerGetProvider(GetController()), *(HWND__**)((byte*)proxy + 4)); break;
            case 1223u: result = ProxySetUser(proxy, sSettingId); break;
            case 1224u:
                AddPendingSetting(StringGetString((ATL.CSimpleStringT*)sSettingId));
                result = true;
                break;
            // The default arm handles 1225, the only message the map routes here without a case
            // above.
            default:
                RemovePendingSetting(StringGetString((ATL.CSimpleStringT*)sSettingId));
                result = true;
                break;
        }
        // Every other request answers 1 for true and 0 for false.
        return result ? 1 : 0;
    }

    [System.Security.SecurityCritical]
    internal static void _Initialize(d.LanguageSupport* support)
    {
        // Each phase is marked Started before it runs and Completed after.
        InitializedVtables = d.Progress.State.Started;
        InitializedVtables = d.Progress.State.Completed;
        IsDefaultDomain = System.AppDomain.CurrentDomain.IsDefaultAppDomain();
        // Native and per-process initialization run only when NeedsNativeInitialization says so;
        // per-app-domain initialization always runs.
        if (NeedsNativeInitialization())
        {
            InitializedNative = d.Progress.State.Started;
            InitializedPerProcess = d.Progress.State.Started;
            InitializeDefaultAppDomain(support);
            InitializedNative = d.Progress.State.Completed;
            InitializedPerProcess = d.Progress.State.Completed;
        }
        InitializedPerAppDomain = d.Progress.State.Started;
        _initatexit_app_domain();
        InitializedPerAppDomain = d.Progress.State.Completed;
        Initialized = 1;
        // The uninitializer is registered only after Initialized is set.
        InitializeUninitializer(support);
    }

    [System.Security.SecurityCritical]
    internal static void DefaultDomainInitialize()
    {
        // The exit list is set up and the exit handler registered before the state and flags mark
        // the default domain as initialized.
        _initatexit_m();
        RegisterExitHandler();
        __native_startup_state = __enative_startup_state.__initialized;
        DefaultDomainInitializedNativeFromCctor = true;
        DefaultDomainInitializedNative = true;
        DefaultDomainInitializedPerProcess = true;
        DefaultDomainEntered = true;
    }

    [System.Security.SecurityCritical]
    internal static void DefaultDomainUninitialize()
    {
        UninitializeDefaultDomain(null);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DefaultDomainHasPerProcess()
    {
        // Both report true unconditionally.
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DefaultDomainHasNative()
    {
        return true;
    }

    [System.Security.SecurityCritical]
    internal static void AllocateLockHandle(object value)
    {
        // A normal GCHandle keeps value alive; its IntPtr form is stored as a raw pointer until
        // FreeLockHandle.
        LockHandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(value)).ToPointer();
    }

    [System.Security.SecuritySafeCritical]
    internal static object GetLockObject()
    {
        // Returns null when no handle has been allocated or it was already freed.
        if (LockHandle == null)
        {
            return null;
        }
        return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(LockHandle)).Target;
    }

    [System.Security.SecurityCritical]
    internal static void FreeLockHandle()
    {
        if (LockHandle != null)
        {
            System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(LockHandle)).Free();
            // Cleared after Free, so a second call does nothing.
            LockHandle = null;
        }
    }

    [System.Security.SecurityCritical]
    internal static int _atexit_m(delegate*<void> func)
    {
        // The statics are pinned so _atexit_helper can update the list size and bounds through
        // their addresses.
        fixed (uint* size = &__exit_list_size)
        fixed (void*** end = &__onexitend_m)
        fixed (void*** begin = &__onexitbegin_m)
        {
            return _atexit_helper(func, size, end, begin);
        }
    }

    /// <summary>Runs an exit list, last registered first, frees it and releases the lock.</summary>
    [System.Security.SecurityCritical]
    internal static void RunExitList(void*** __ponexitbegin_e, void*** __ponexitend_e)
    {
        void** begin = (void**)DecodePointer(*__ponexitbegin_e);
        void** end = (void**)DecodePointer(*__ponexitend_e);
        // An unset list, with either bound null after decoding, is left alone, and the lock is not
        // released.
        if (begin == null || end == null)
        {
            return;
        }
        // Runs from the last slot down to begin, so functions registered as A, B, C run as C, B,
        // A. Each slot is cleared before its call, so the function cannot be run again from the
        // same list.
        while (--end >= begin)
        {
            delegate*<void> func = (delegate*<void>)*end;
            *end = null;
            if (func != null)
            {
                func();
            }
        }
        // The buffer is then freed and both bounds are set to the encoded null, so a second run
        // returns at the null check. Finally the lock is released.
        System.Runtime.InteropServices.Marshal.FreeHGlobal(new System.IntPtr((void*)begin));
        *__ponexitbegin_e = (void**)_encoded_null();
        *__ponexitend_e = *__ponexitbegin_e;
        UninitializeLock();
    }

    [System.Security.SecurityCritical]
    internal static void _exit_callback()
    {
        fixed (void*** begin = &__onexitbegin_m)
        fixed (void*** end = &__onexitend_m)
        {
            // Runs the process-wide list that _atexit_m fills.
            RunExitList(begin, end);
        }
    }

    [System.Security.SecurityCritical]
    internal static void _app_exit_callback()
    {
        fixed (void*** begin = &__onexitbegin_app_domain)
        fixed (void*** end = &__onexitend_app_domain)
        {
            // Runs the per-app-domain list.
            RunExitList(begin, end);
        }
    }

    /// <summary>
    /// Deletes whichever of the proxy and provider exist and nulls each pointer, so a repeated call
    /// does nothing.
    /// </summary>
    internal static void ReleaseProxyAndProvider()
    {
        if (ManagerProxy != null)
        {
            delete((void*)ManagerProxy);
            ManagerProxy = null;
        }
        if (Provider != null)
        {
            delete((void*)Provider);
            Provider = null;
        }
    }

    }
}

#pragma warning restore 1591
