/*
 * Keeps the sync controller state in raw native memory laid out by byte offsets: a started flag, a
 * syncing flag, a pending-batch start tick and interval, and two string arrays for pending and
 * registered setting ids. ControllerStart initializes the provider, hooks a four-slot observer
 * table into the web-services UI manager and creates the synchronizer once. ControllerStop unhooks
 * the observer, and ControllerDestruct stops, frees the synchronizer and detaches the controller's
 * reactor from the provider. Ids gathered by ControllerAddPendingSetting are uploaded by
 * ControllerOnIdle once the interval has elapsed, and the same idle pass reports sync-status
 * changes to the provider. The proxy and provider helpers read the controller's registered ids and
 * fan events out to the provider's reactor list.
 */
#pragma warning disable 1591

namespace AcSettingSync
{

    /// <summary>DataSyncController, DataSyncManagerProxy and AdDataSyncProvider.</summary>
    internal sealed unsafe partial class Module1
    {

    /// <summary>
    /// Pinned statics, so their addresses stay fixed for native code. The controller, proxy and
    /// provider are reached through these shared pointers. WebServicesObserver is created by the
    /// first successful ControllerStart and reused on every later start.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static DataSyncController* Controller;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static DataSyncManagerProxy* ManagerProxy;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static AdDataSyncProvider* Provider;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static AcWebServicesUIObserver* WebServicesObserver;

    /// <summary>
    /// Unmanaged UTF-16 copies of the literals, so they can be handed to native routines as
    /// wide-string pointers.
    /// </summary>
    internal static readonly char* ACAD_SYNC_PROVIDER_ID = (char*)System.Runtime.InteropServices.Marshal.StringToHGlobalUni("AutoCAD360").ToPointer();
    internal static readonly char* SettingsFolderPrefix = (char*)System.Runtime.InteropServices.Marshal.StringToHGlobalUni("AutoCAD/Settings/").ToPointer();

    /// <summary>
    /// Order matters: entry i becomes slot i of the observer's function table built in
    /// ControllerStart, so login, logout, login-canceled and user-changed land in slots 0 to 3.
    /// Holding the delegates in this static array keeps them reachable, which the native function
    /// pointers made from them require.
    /// </summary>
    internal static readonly ObserverFunction[] ObserverFunctions = { ObserverOnLogin, ObserverOnLogout, ObserverOnLoginCanceled, ObserverOnUserChanged };

    /// <summary>
    /// Lays out a controller: provider at 0, synchronizer at 8, reactor at 16, flags at 24 to 27,
    /// pending-start tick at 28, interval at 32, pending ids at 36 and registered ids at 44.
    /// </summary>
    internal static DataSyncController* ControllerConstruct(DataSyncController* controller)
    {
        *(AdDataSyncProvider**)controller = null;
        *(AcDataSynchronizer**)((byte*)controller + 8) = null;
        // The 12-byte reactor keeps its synchronizer at offset 4. ControllerStart fills it in, so
        // the reactor and the controller share one synchronizer.
        DataSyncProviderReactor* reactor = (DataSyncProviderReactor*)@new(12u);
        *(AcDataSynchronizer**)((byte*)reactor + 4) = null;
        *(DataSyncProviderReactor**)((byte*)controller + 16) = reactor;
        *(int*)((byte*)controller + 24) = 0;
        *(int*)((byte*)controller + 28) = 0;
        *(int*)((byte*)controller + 32) = 60000;
        *(AcStringArray**)((byte*)controller + 36) = AcStringArrayConstruct((AcStringArray*)@new(16u));
        *(AcStringArray**)((byte*)controller + 44) = AcStringArrayConstruct((AcStringArray*)@new(16u));
        return controller;
    }

    internal static void ControllerDestruct(DataSyncController* controller)
    {
        // Stopping first unhooks the observer before the synchronizer and reactor are freed.
        ControllerStop(controller);
        AcDataSynchronizer* synchronizer = ControllerGetSynchronizer(controller);
        if (synchronizer != null)
        {
            SynchronizerDestruct(synchronizer);
            delete((void*)synchronizer);
        }
        DataSyncProviderReactor* reactor = *(DataSyncProviderReactor**)((byte*)controller + 16);
        AdDataSyncProvider* provider = *(AdDataSyncProvider**)controller;
        if (provider != null)
        {
            // Walks the provider's reactor pointers backwards, so removing an entry does not shift
            // an unvisited one into the current index; every copy of this controller's reactor is
            // removed.
            ReactorArray* reactors = (ReactorArray*)((byte*)provider + 48);
            for (int index = *(int*)((byte*)reactors + 8) - 1; index >= 0; index--)
            {
                if (*(*(DataSyncProviderReactor***)reactors + index) == reactor)
                {
                    ReactorArrayRemoveAt(reactors, index);
                }
            }
        }
        // The reactor is freed only after the detach loop, so a provider stored at offset 0 no
        // longer lists it.
        delete((void*)reactor);
        // Each array's elements are destroyed, and both the element buffer and the array object
        // itself are freed; the controller's own memory is left to the caller.
        AcStringArrayDestruct(*(AcStringArray**)((byte*)controller + 36));
        AcStringArrayDestruct(*(AcStringArray**)((byte*)controller + 44));
    }

    internal static AcDataSynchronizer* ControllerGetSynchronizer(DataSyncController* controller)
    {
        return *(AcDataSynchronizer**)((byte*)controller + 8);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerStart(DataSyncController* controller)
    {
        // Byte 27 is the started flag. A second start is a no-op that reports success without
        // adding the observer again.
        if (*((byte*)controller + 27) != 0)
        {
            return true;
        }
        AdDataSyncProvider* provider = ControllerGetProvider(controller);
        // Failure here leaves the started flag clear, so a later start retries provider
        // initialization.
        if (!ProviderInitialize(provider) || !ProviderStartService(provider))
        {
            return false;
        }
        if (WebServicesObserver == null)
        {
            // Builds the observer once: a 32-byte table whose first four slots hold native entry
            // points for ObserverFunctions, and an 8-byte object whose first word points at that
            // table, as a C++ vtable pointer would.
            void** functions = (void**)@new(32u);
            for (int index = 0; index < 4; index++)
            {
                functions[index] = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(ObserverFunctions[index]).ToPointer();
            }
            WebServicesObserver = (AcWebServicesUIObserver*)@new(8u);
            *(void***)WebServicesObserver = functions;
        }
        // Registered on every successful start, matched by the removal in ControllerStop.
        WebServicesUIAddObserver(GetWebServicesUIManager(), (Autodesk.WebServicesUI.IWebServicesUIObserver*)WebServicesObserver);
        // The synchronizer survives stop and restart. It is created only on the first start and
        // stored both in the controller and at offset 4 of its reactor.
        if (ControllerGetSynchronizer(controller) == null)
        {
            AcDataSynchronizer* synchronizer = SynchronizerConstruct((AcDataSynchronizer*)@new(48u));
            *(AcDataSynchronizer**)((byte*)controller + 8) = synchronizer;
            *(AcDataSynchronizer**)(*(byte**)((byte*)controller + 16) + 4) = synchronizer;
        }
        *((byte*)controller + 27) = 1;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerStop(DataSyncController* controller)
    {
        // Returns false when the controller is not started; ControllerRestart ignores this result.
        if (*((byte*)controller + 27) == 0)
        {
            return false;
        }
        WebServicesUIRemoveObserver(GetWebServicesUIManager(), (Autodesk.WebServicesUI.IWebServicesUIObserver*)WebServicesObserver);
        *((byte*)controller + 27) = 0;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerRestart(DataSyncController* controller)
    {
        // Only the start's result is reported, so restarting a stopped controller behaves like
        // ControllerStart.
        ControllerStop(controller);
        return ControllerStart(controller);
    }

    /// <summary>Gives the provider the controller's reactor (the reactors are an AcArray of
    /// pointers, as the items are).</summary>
    internal static void ControllerAddProviderReactor(DataSyncController* controller, IAcDataSyncProvider* provider)
    {
        // The reactor pointer is copied to a local so its address can serve as the one-element
        // source. It is inserted at the current count, which appends it to the provider's list at
        // offset 48, the same list ControllerDestruct scans.
        DataSyncProviderReactor* reactor = *(DataSyncProviderReactor**)((byte*)controller + 16);
        ItemSettingArray* reactors = (ItemSettingArray*)((byte*)provider + 48);
        ItemSettingArrayInsertAt(reactors, ItemSettingArrayCount(reactors), (AcDataSyncItemSetting**)&reactor);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerIsStarted(DataSyncController* controller)
    {
        return *((byte*)controller + 27) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerIsLoggedIn(DataSyncController* controller)
    {
        return ProviderIsLoggedIn(ControllerGetProvider(controller));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerIsOnline(DataSyncController* controller)
    {
        // With no sync manager the controller counts as offline.
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        return manager != null && SyncManagerIsConnected(manager);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerIsSyncing(DataSyncController* controller)
    {
        // Byte 24 is the syncing flag, cleared by ControllerConstruct.
        return *((byte*)controller + 24) != 0;
    }

    internal static void ControllerAddPendingSetting(DataSyncController* controller, char* pszSettingId)
    {
        AcStringArray* pending = *(AcStringArray**)((byte*)controller + 36);
        // Null, empty and already-pending ids are ignored, so each id appears once and the start
        // tick below is left alone.
        if (pszSettingId == null || *pszSettingId == '\0' || AcStringArrayFind(pending, pszSettingId) >= 0)
        {
            return;
        }
        AcString id;
        // The temporary AcString is destroyed in the finally block even if the add throws.
        AcStringConstruct(&id);
        try
        {
            AcStringAssign(&id, pszSettingId);
            AcStringArrayAdd(pending, &id);
        }
        finally
        {
            AcStringDestruct(&id);
        }
        // The tick is recorded only when no batch is open, so the interval counts from the first
        // pending id, not the latest. Adding more ids does not postpone the upload.
        if (*(int*)((byte*)controller + 28) == 0)
        {
            *(int*)((byte*)controller + 28) = (int)GetTickCount();
        }
    }

    internal static void ControllerRemovePendingSetting(DataSyncController* controller, char* pszSettingId)
    {
        AcStringArray* pending = *(AcStringArray**)((byte*)controller + 36);
        // A null id gives -1, so nothing is removed.
        int index = pszSettingId == null ? -1 : AcStringArrayFind(pending, pszSettingId);
        if (index >= 0)
        {
            AcStringArrayRemoveAt(pending, index);
            // When the last pending id goes, the start tick is cleared so ControllerOnIdle stops
            // waiting on an empty batch.
            if (*(int*)((byte*)pending + 8) == 0)
            {
                *(int*)((byte*)controller + 28) = 0;
            }
        }
    }

    /// <summary>Whether the setting is pending; with no id, whether any is.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerIsPending(DataSyncController* controller, char* pszSettingId)
    {
        AcStringArray* pending = *(AcStringArray**)((byte*)controller + 36);
        if (pszSettingId == null)
        {
            // Offset 8 of the array is its element count.
            return *(int*)((byte*)pending + 8) > 0;
        }
        return AcStringArrayFind(pending, pszSettingId) >= 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerRegisterId(DataSyncController* controller, ATL.CStringT* sId)
    {
        AcStringArray* registered = *(AcStringArray**)((byte*)controller + 44);
        // Duplicates are not added, and the call reports true either way.
        if (AcStringArrayFind(registered, StringGetString((ATL.CSimpleStringT*)sId)) < 0)
        {
            AcString id;
            AcStringConstruct(&id, sId);
            try
            {
                AcStringArrayAdd(registered, &id);
            }
            finally
            {
                AcStringDestruct(&id);
            }
        }
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerUnregisterId(DataSyncController* controller, ATL.CStringT* sId)
    {
        AcStringArray* registered = *(AcStringArray**)((byte*)controller + 44);
        int index = AcStringArrayFind(registered, StringGetString((ATL.CSimpleStringT*)sId));
        // Returns false only when the id was not registered.
        if (index < 0)
        {
            return false;
        }
        AcStringArrayRemoveAt(registered, index);
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ControllerIsSynced(DataSyncController* controller, char* pszSettingId)
    {
        // An id counts as synced when it is registered and not currently waiting in the pending
        // list.
        return AcStringArrayFind(*(AcStringArray**)((byte*)controller + 44), pszSettingId) >= 0 && !ControllerIsPending(controller, pszSettingId);
    }

    /// <summary>Idle processing: uploads the pending settings once the interval has passed,
    /// and passes on a change of the sync status.</summary>
    internal static void ControllerOnIdle(DataSyncController* controller)
    {
        int since = *(int*)((byte*)controller + 28);
        // The elapsed time is computed in unsigned arithmetic, so it stays correct when the 32-bit
        // tick count wraps. With the batch started at 0xFFFFFF00 and now at 0x00000100, the
        // difference is 0x200, or 512 ms. That value is compared against the interval at offset
        // 32, which is 60000 by default.
        if (since != 0 && (uint)((int)GetTickCount() - since) >= (uint)*(int*)((byte*)controller + 32))
        {
            AcStringArray* pending = *(AcStringArray**)((byte*)controller + 36);
            // Elements are read with an 8-byte stride from the array's data pointer, and each
            // pending id is uploaded with true as the third argument. The count and start tick are
            // then zeroed directly, dropping the ids without AcStringArrayRemoveAt.
            for (int index = 0; index < *(int*)((byte*)pending + 8); index++)
            {
                ControllerUploadSettings(controller, AcStringGetPointer((AcString*)(*(byte**)pending + index * 8)), true);
            }
            *(int*)((byte*)pending + 8) = 0;
            *(int*)((byte*)controller + 28) = 0;
        }
        AdDataSyncProvider* provider = *(AdDataSyncProvider**)controller;
        Autodesk.SyncServices.SyncManager* manager = GetSyncManager();
        Autodesk.SyncServices.Global.SynchronizationStatus status;
        // Byte 44 of the provider holds the last reported status. The manager is asked for the
        // status of the id string at provider offset 16, and only a change is passed to
        // ProviderOnStatusChanged.
        if (provider != null && manager != null && SyncManagerGetStatus(manager, StringGetString((ATL.CSimpleStringT*)((byte*)provider + 16)), &status) && *((byte*)provider + 44) != (byte)status)
        {
            *((byte*)provider + 44) = (byte)status;
            ProviderOnStatusChanged(provider, (AcDataSync.SyncStatus)status);
        }
    }

    /// <summary>
    /// An empty array: null data pointer, with both ints at offsets 8 and 12 set to zero.
    /// </summary>
    internal static AcStringArray* AcStringArrayConstruct(AcStringArray* array)
    {
        *(void**)array = null;
        *(long*)((byte*)array + 8) = 0L;
        return array;
    }

    internal static void AcStringArrayDestruct(AcStringArray* array)
    {
        // Destroys each element up to the value stored at offset 12, then frees the element buffer
        // with AcHeapRelease and deletes the array object itself, so the pointer must not be used
        // afterwards.
        AcString* data = *(AcString**)array;
        for (int index = 0; index < *(int*)((byte*)array + 12); index++)
        {
            AcStringDestruct(data + index);
        }
        AcHeapRelease(data);
        delete((void*)array);
    }

    internal static int AcStringArrayFind(AcStringArray* array, char* pszText)
    {
        // A linear search using lstrcmpW, an exact comparison; it returns the first matching index
        // or -1.
        for (int index = 0; index < *(int*)((byte*)array + 8); index++)
        {
            if (lstrcmpW(AcStringGetPointer(*(AcString**)array + index), pszText) == 0)
            {
                return index;
            }
        }
        return -1;
    }

    internal static void AcStringArrayRemoveAt(AcStringArray* array, int index)
    {
        AcString* data = *(AcString**)array;
        // Shifts later elements down by assignment and shrinks the count. Removing index 0 from
        // [a, b, c] assigns b to slot 0 and c to slot 1, leaving count 2. Removing the last
        // element copies nothing.
        int count = *(int*)((byte*)array + 8) - 1;
        for (; index < count; index++)
        {
            AcStringAssign(data + index, data + index + 1);
        }
        *(int*)((byte*)array + 8) = count;
    }

    /// <summary>
    /// Zeroes the first 28 bytes, clearing among others the target window handle at offset 4 and
    /// the communication window at offset 12.
    /// </summary>
    internal static DataSyncManagerProxy* ProxyConstruct(DataSyncManagerProxy* proxy)
    {
        *(long*)proxy = 0L;
        *(long*)((byte*)proxy + 8) = 0L;
        *(long*)((byte*)proxy + 16) = 0L;
        *(int*)((byte*)proxy + 24) = 0;
        return proxy;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxySendRegisteredIds(DataSyncManagerProxy* proxy)
    {
        // Copies the controller's registered ids into a temporary CStringArray, growing it slot by
        // slot. The array is destroyed and deleted in the finally block after ProxySendSettingIds
        // returns.
        AcStringArray* registered = *(AcStringArray**)((byte*)GetController() + 44);
        CStringArray* settingIds = StringArrayConstruct((CStringArray*)@new(24u));
        try
        {
            for (int index = 0; index < *(int*)((byte*)registered + 8); index++)
            {
                StringArraySetAtGrow(settingIds, index, AcStringGetPointer(*(AcString**)registered + index));
            }
            return ProxySendSettingIds(proxy, settingIds);
        }
        finally
        {
            StringArrayDestruct(settingIds);
            delete((void*)settingIds);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyDownloadAll(DataSyncManagerProxy* proxy)
    {
        // Passes no setting id to ControllerDownloadSettings.
        return ControllerDownloadSettings(GetController(), null);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProxyRefresh(DataSyncManagerProxy* proxy)
    {
        // Always reports success, whatever the notification does.
        ProxyNotifyRefresh(proxy);
        return true;
    }

    internal static int ProxySendStringArray(DataSyncManagerProxy* proxy, uint message, CStringArray* settingIds)
    {
        HWND__* window = *(HWND__**)((byte*)proxy + 4);
        // Returns 0 without sending when the handle from /hwnd is unset or no longer names a
        // window.
        if (window == null || IsWindow(window) == 0)
        {
            return 0;
        }
        int count = *(int*)((byte*)settingIds + 8);
        for (int index = 0; index < count; index++)
        {
            // SendMessageW waits for each reply. lParam carries the first 4 bytes of the CString,
            // its character pointer, which CommWndOnRequest turns back into a CString by taking
            // the address of lParam. The return value is the number of ids sent.
            SendMessageW(window, message, 0u, *(int*)StringArrayGetAt(settingIds, index));
        }
        return count;
    }

    /// <summary>
    /// Lays out a provider: reactor list data pointer at 48 with its count at 56, and last sync
    /// status at 44.
    /// </summary>
    internal static AdDataSyncProvider* ProviderConstruct(AdDataSyncProvider* provider)
    {
        *(void**)provider = null;
        *(int*)((byte*)provider + 4) = 0;
        // Constructs nine CString fields at offsets 8, 12, ... 40, including the id at 16 used by
        // ControllerOnIdle and the user folder at 32.
        for (int offset = 8; offset <= 40; offset += 4)
        {
            StringConstruct((ATL.CStringT*)((byte*)provider + offset));
        }
        *(int*)((byte*)provider + 44) = 0;
        *(void**)((byte*)provider + 48) = null;
        *(long*)((byte*)provider + 56) = 0L;
        return provider;
    }

    /// <summary>The local folder: the root folder of the sync service and the user's folder.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProviderMakeLocalFolder(AdDataSyncProvider* provider, ATL.CStringT* sFolder)
    {
        ATL.CStringT* root = ProviderGetRootFolder(provider);
        ATL.CStringT* userFolder = (ATL.CStringT*)((byte*)provider + 32);
        // Both parts must be non-empty; otherwise sFolder is left untouched and false is returned.
        if (StringIsEmpty((ATL.CSimpleStringT*)root) || StringIsEmpty((ATL.CSimpleStringT*)userFolder))
        {
            return false;
        }
        char* buffer = StringGetBuffer((ATL.CSimpleStringT*)sFolder, StringGetLength((ATL.CSimpleStringT*)root) + StringGetLength((ATL.CSimpleStringT*)userFolder) + 1);
        lstrcpyW(buffer, StringGetString((ATL.CSimpleStringT*)root));
        PathAppendW(buffer, StringGetString((ATL.CSimpleStringT*)userFolder));
        StringReleaseBuffer((ATL.CSimpleStringT*)sFolder, -1);
        return true;
    }

    internal static void ProviderTakeSignedInUser(AdDataSyncProvider* provider)
    {
        Autodesk.WebServices.WebServicesManager* manager = GetWebServicesManager();
        // Without a web-services manager, the provider's user is left unchanged.
        if (manager == null)
        {
            return;
        }
        ATL.CStringT upi;
        StringConstruct(&upi);
        try
        {
            // The user id is written into a 260-character buffer, and the string length is
            // recomputed before it is passed to ProviderSetUser.
            WebServicesGetUserId(manager, StringGetBuffer((ATL.CSimpleStringT*)&upi, 260), 260);
            StringReleaseBuffer((ATL.CSimpleStringT*)&upi, -1);
            ProviderSetUser(provider, &upi);
        }
        finally
        {
            StringDestruct(&upi);
        }
    }

    internal static void ProviderNotifyReactors(AdDataSyncProvider* provider, AcDataSyncProviderReactor.SyncProviderEvent providerEvent)
    {
        ReactorArray* reactors = (ReactorArray*)((byte*)provider + 48);
        // Reactors are notified in list order, and the count at offset 8 is reread on each pass.
        for (int index = 0; index < *(int*)((byte*)reactors + 8); index++)
        {
            ReactorOnProviderEvent(*(*(DataSyncProviderReactor***)reactors + index), providerEvent);
        }
    }

    }
}

#pragma warning restore 1591
