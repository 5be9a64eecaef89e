/*
 * Keeps setting files in step between a user settings folder and the provider's local storage
 * folder, following an XML configuration. A synchronizer block holds these at fixed offsets: a
 * helper object pointer at 4, four string handles at 12 through 24, a log file at 28, a cancel
 * flag byte at 36 and the loaded configuration at 40. SynchronizerLoadConfiguration fills the
 * folders, opens the log and builds the item and source lists. Upload, download, sync-all, remove
 * and modifier checks all walk those lists. Each transfer raises a byte at offset 24 of the
 * controller while it runs, clears the cancel flag afterwards, and asks the provider to sync when
 * files changed.
 */
#pragma warning disable 1591

namespace AcSettingSync
{

    /// <summary>AcDataSynchronizer, the configuration (AcDataSyncSetting) and DataSyncLog.</summary>
    internal sealed unsafe partial class Module1
    {

    /// <summary>
    /// A pinned one-element array holding -1. LogWriteEvent compares the log's handle against it to
    /// detect a log that is not open. The GCHandle is not kept anywhere, so the array stays pinned
    /// and the pointer stays valid.
    /// </summary>
    internal static readonly int* hFileNull = (int*)System.Runtime.InteropServices.GCHandle.Alloc(new int[] { -1 }, System.Runtime.InteropServices.GCHandleType.Pinned).AddrOfPinnedObject().ToPointer();

    /// <summary>
    /// Creates a folder together with any missing parents. CopyNewerFile ignores the result, so an
    /// existing folder or a failure only shows up later as a failed copy.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("unmangled_dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int SHCreateDirectoryExW(HWND__* p0, char* p1, _SECURITY_ATTRIBUTES* p2);

    /// <summary>
    /// Builds a synchronizer in memory the caller supplies. It allocates a 24-byte helper whose
    /// field at 16 points back at the log embedded at offset 28, so the helper and the synchronizer
    /// share one log. It then constructs the strings and the log, clears the cancel flag, and
    /// leaves the configuration null until LoadConfiguration succeeds.
    /// </summary>
    internal static AcDataSynchronizer* SynchronizerConstruct(AcDataSynchronizer* synchronizer)
    {
        AcDataSettingSynchronizer* settingSynchronizer = (AcDataSettingSynchronizer*)@new(24u);
        *(DataSyncLog**)((byte*)settingSynchronizer + 16) = (DataSyncLog*)((byte*)synchronizer + 28);
        *(AcDataSettingSynchronizer**)((byte*)synchronizer + 4) = settingSynchronizer;
        // Four 4-byte string handles: storage folder at 12, user settings folder at 16,
        // configuration path at 20, and a fourth at 24 that only construction and destruction
        // touch here.
        for (int offset = 12; offset <= 24; offset += 4)
        {
            StringConstruct((ATL.CStringT*)((byte*)synchronizer + offset));
        }
        LogConstruct((DataSyncLog*)((byte*)synchronizer + 28));
        *((byte*)synchronizer + 36) = 0;
        *(AcDataSyncSetting**)((byte*)synchronizer + 40) = null;
        return synchronizer;
    }

    /// <summary>
    /// SynchronizerReset receives the whole synchronizer before the log, strings and helper are
    /// destroyed, so all of them are still live while it runs. The helper allocated in
    /// SynchronizerConstruct is freed last.
    /// </summary>
    internal static void SynchronizerDestruct(AcDataSynchronizer* synchronizer)
    {
        SynchronizerReset(synchronizer);
        LogDestruct((DataSyncLog*)((byte*)synchronizer + 28));
        for (int offset = 12; offset <= 24; offset += 4)
        {
            StringDestruct((ATL.CStringT*)((byte*)synchronizer + offset));
        }
        delete(*(void**)((byte*)synchronizer + 4));
    }

    /// <summary>
    /// Uploads only when the provider syncs the storage folder and is not at quota. A quota read
    /// that fails, or one showing used below quota, lets the upload go ahead. Example: quota 100
    /// and used 100 skips the transfer and returns false, but the controller is still notified.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerUpload(AcDataSynchronizer* synchronizer, char* pszSettingId)
    {
        DataSyncController* controller = GetController();
        AdDataSyncProvider* provider = ControllerGetProvider(controller);
        char* storageFolder = StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 12));
        long quota;
        long used;
        bool result = false;
        if (ProviderIsFolderSynced(provider, storageFolder) && !(ProviderGetQuota(provider, &quota, &used) && used >= quota))
        {
            // Counts the files the transfer changed; only a positive count triggers an immediate
            // provider sync.
            int nModifier = 0;
            *((byte*)controller + 24) = 1;
            // The controller byte at 24 is raised only around the transfer. The cancel flag is
            // cleared after it, so a cancel requested during this run does not carry into the next
            // one.
            result = SynchronizerTransfer(*(AcDataSettingSynchronizer**)((byte*)synchronizer + 4), AcDataSync.TransferType.Upload, SynchronizerGetSetting(synchronizer), storageFolder, StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 16)), pszSettingId, false, &nModifier);
            *((byte*)controller + 24) = 0;
            *((byte*)synchronizer + 36) = 0;
            if (nModifier > 0)
            {
                ProviderSyncNow(provider);
            }
        }
        // The upload notification is sent whether or not the transfer ran, with false as its
        // argument in every case.
        ControllerNotifyUpload(controller, false);
        return result;
    }

    /// <summary>
    /// Asks the provider to sync first so the storage folder is current, then copies from it into
    /// the user settings folder. Unlike upload, it makes no folder-synced or quota check, never
    /// re-syncs afterwards, and ends with a refresh notification.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerDownload(AcDataSynchronizer* synchronizer, char* pszSettingId)
    {
        DataSyncController* controller = GetController();
        ProviderSyncNow(ControllerGetProvider(controller));
        int nModifier = 0;
        *((byte*)controller + 24) = 1;
        bool result = SynchronizerTransfer(*(AcDataSettingSynchronizer**)((byte*)synchronizer + 4), AcDataSync.TransferType.Download, SynchronizerGetSetting(synchronizer), StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 12)), StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 16)), pszSettingId, false, &nModifier);
        *((byte*)controller + 24) = 0;
        *((byte*)synchronizer + 36) = 0;
        ControllerNotifyRefresh(controller);
        return result;
    }

    /// <summary>Sync all: the selected items are downloaded, then uploaded.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerSyncAll(AcDataSynchronizer* synchronizer)
    {
        DataSyncController* controller = GetController();
        AdDataSyncProvider* provider = ControllerGetProvider(controller);
        AcDataSettingSynchronizer* settingSynchronizer = *(AcDataSettingSynchronizer**)((byte*)synchronizer + 4);
        char* storageFolder = StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 12));
        char* userSettingsFolder = StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 16));
        int nDownloaded = 0;
        int nUploaded = 0;
        // Order is sync, download, refresh the controller so it sees the downloaded files, then
        // upload. A null id together with true covers every selected item.
        ProviderSyncNow(provider);
        *((byte*)controller + 24) = 1;
        bool result = SynchronizerTransfer(settingSynchronizer, AcDataSync.TransferType.Download, SynchronizerGetSetting(synchronizer), storageFolder, userSettingsFolder, null, true, &nDownloaded);
        ControllerNotifyRefresh(controller);
        // Short-circuit: when the download returns false, the upload is skipped and nUploaded
        // stays 0, so no second provider sync happens.
        result = result && SynchronizerTransfer(settingSynchronizer, AcDataSync.TransferType.Upload, SynchronizerGetSetting(synchronizer), storageFolder, userSettingsFolder, null, true, &nUploaded);
        *((byte*)controller + 24) = 0;
        *((byte*)synchronizer + 36) = 0;
        if (nUploaded > 0)
        {
            ProviderSyncNow(provider);
        }
        ControllerNotifySync(controller, false);
        return result;
    }

    /// <summary>
    /// Sets the cancel flag before resetting, so a transfer loop reading this flag stops before its
    /// next source.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerShutdown(AcDataSynchronizer* synchronizer)
    {
        *((byte*)synchronizer + 36) = 1;
        return SynchronizerReset(synchronizer);
    }

    /// <summary>
    /// Deletes the stored copies, then uploads the user's files again. The upload is skipped when
    /// removal finds no configuration, no storage folder or no matching item. Removal reports
    /// whether an item matched, not whether any file was deleted.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerResetSetting(AcDataSynchronizer* synchronizer, char* pszSettingId)
    {
        return SynchronizerRemoveSetting(synchronizer, pszSettingId) && SynchronizerUpload(synchronizer, pszSettingId);
    }

    /// <summary>Deletes the setting's files (all settings' with no id) from the local storage
    /// folder; false when no such setting is configured.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerRemoveSetting(AcDataSynchronizer* synchronizer, char* pszSettingId)
    {
        AcDataSyncSetting* setting = SynchronizerGetSetting(synchronizer);
        char* storageFolder = StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 12));
        // The storage folder string is filled only on a login and emptied on any other provider
        // event, so this returns false while signed out.
        if (setting == null || *storageFolder == '\0')
        {
            return false;
        }
        bool found = false;
        int nRemoved = 0;
        ATL.CStringT path;
        StringConstruct(&path);
        try
        {
            ItemSettingArray* items = SettingGetItems(setting);
            for (int index = 0; index < ItemSettingArrayCount(items); index++)
            {
                AcDataSyncItemSetting* item = *ItemSettingArrayElementAt(items, index);
                // A null id matches every item. Unlike transfers, disabled and unselected items
                // are removed too.
                if (pszSettingId != null && lstrcmpW(pszSettingId, ItemSettingGetId(item)) != 0)
                {
                    continue;
                }
                found = true;
                SourceArray* sources = ItemSettingGetSources(item);
                for (int sourceIndex = 0; sourceIndex < SourceArrayCount(sources); sourceIndex++)
                {
                    SourceGetFullPath(storageFolder, *SourceArrayElementAt(sources, sourceIndex), &path);
                    // Files that are missing or cannot be deleted are not counted. A setting whose
                    // stored files are all absent still returns true but triggers no provider
                    // sync.
                    if (DeleteFileW(StringGetString((ATL.CSimpleStringT*)&path)) != 0)
                    {
                        nRemoved++;
                    }
                }
            }
        }
        finally
        {
            // Frees the path buffer even when an array call throws.
            StringDestruct(&path);
        }
        if (nRemoved > 0)
        {
            ProviderSyncNow(ControllerGetProvider(GetController()));
        }
        return found;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerCancel(AcDataSynchronizer* synchronizer)
    {
        if (!ControllerIsSyncing(GetController()))
        {
            return false;
        }
        *((byte*)synchronizer + 36) = 1;
        return true;
    }

    /// <summary>The modifier: how many of the setting's files differ from the stored copy;
    /// false when no such setting is configured.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerGetModifier(AcDataSynchronizer* synchronizer, char* pszSettingId, int* nModifier)
    {
        AcDataSyncSetting* setting = SynchronizerGetSetting(synchronizer);
        char* storageFolder = StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 12));
        char* userSettingsFolder = StringGetString((ATL.CSimpleStringT*)((byte*)synchronizer + 16));
        if (setting == null || *storageFolder == '\0')
        {
            return false;
        }
        bool found = false;
        ATL.CStringT userPath;
        ATL.CStringT storedPath;
        StringConstruct(&userPath);
        StringConstruct(&storedPath);
        try
        {
            ItemSettingArray* items = SettingGetItems(setting);
            for (int index = 0; index < ItemSettingArrayCount(items); index++)
            {
                AcDataSyncItemSetting* item = *ItemSettingArrayElementAt(items, index);
                // Each matching item adds to *nModifier, which is never reset here, so callers
                // must start it at zero.
                if (lstrcmpW(pszSettingId, ItemSettingGetId(item)) != 0)
                {
                    continue;
                }
                found = true;
                SourceArray* sources = ItemSettingGetSources(item);
                for (int sourceIndex = 0; sourceIndex < SourceArrayCount(sources); sourceIndex++)
                {
                    AcDataSyncSource* source = *SourceArrayElementAt(sources, sourceIndex);
                    SourceGetFullPath(userSettingsFolder, source, &userPath);
                    SourceGetFullPath(storageFolder, source, &storedPath);
                    CFileStatus userStatus;
                    CFileStatus storedStatus;
                    FileStatusConstruct(&userStatus);
                    FileStatusConstruct(&storedStatus);
                    bool userExists = FileGetStatus(StringGetString((ATL.CSimpleStringT*)&userPath), &userStatus);
                    bool storedExists = FileGetStatus(StringGetString((ATL.CSimpleStringT*)&storedPath), &storedStatus);
                    // A source counts as modified when it exists on only one side, or when the
                    // 8-byte fields at offsets 8 or 24 of the two status records differ. Offset 8
                    // is the same field CopyNewerFile orders by.
                    if (userExists != storedExists || *(long*)((byte*)&userStatus + 8) != *(long*)((byte*)&storedStatus + 8) || *(long*)((byte*)&userStatus + 24) != *(long*)((byte*)&storedStatus + 24))
                    {
                        (*nModifier)++;
                    }
                }
            }
        }
        finally
        {
            StringDestruct(&storedPath);
            StringDestruct(&userPath);
        }
        return found;
    }

    /// <summary>Loads the configuration file: the user settings folder is its folder, the local
    /// storage folder the provider's (once signed in), and the log is kept beside it.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerLoadConfiguration(AcDataSynchronizer* synchronizer, ATL.CStringT* sConfigFilePath)
    {
        // Reset runs before any field is overwritten, so a reload starts from the same state a
        // first load does.
        SynchronizerReset(synchronizer);
        StringAssign((ATL.CStringT*)((byte*)synchronizer + 20), sConfigFilePath);
        ATL.CStringT* userSettingsFolder = (ATL.CStringT*)((byte*)synchronizer + 16);
        // The configuration path is copied and its file name stripped in place. GetBuffer(0) gives
        // writable access, PathRemoveFileSpecW cuts at the last separator, and ReleaseBuffer(-1)
        // recomputes the length from the terminator. Example: folder\sync.xml becomes folder.
        StringAssign(userSettingsFolder, sConfigFilePath);
        PathRemoveFileSpecW(StringGetBuffer((ATL.CSimpleStringT*)userSettingsFolder, 0));
        StringReleaseBuffer((ATL.CSimpleStringT*)userSettingsFolder, -1);
        AdDataSyncProvider* provider = ControllerGetProvider(GetController());
        // When not logged in, the storage folder is left untouched here; OnProviderEvent sets it
        // once a LoggedIn event arrives.
        if (ProviderIsLoggedIn(provider))
        {
            StringAssign((ATL.CStringT*)((byte*)synchronizer + 12), ProviderGetLocalFolder(provider));
        }
        ATL.CStringT logPath;
        StringConstruct(&logPath);
        try
        {
            fixed (char* logName = "AcSettingSync.log")
            {
                // The buffer is the folder length plus 18: the 17-character log name plus one
                // separator that PathAppendW inserts.
                char* buffer = StringGetBuffer((ATL.CSimpleStringT*)&logPath, StringGetLength((ATL.CSimpleStringT*)userSettingsFolder) + 18);
                lstrcpyW(buffer, StringGetString((ATL.CSimpleStringT*)userSettingsFolder));
                PathAppendW(buffer, logName);
                StringReleaseBuffer((ATL.CSimpleStringT*)&logPath, -1);
            }
            // When the open fails, LogWriteEvent later skips writing, because it checks the handle
            // at offset 4 against hFileNull.
            LogOpen((DataSyncLog*)((byte*)synchronizer + 28), StringGetString((ATL.CSimpleStringT*)&logPath));
        }
        finally
        {
            StringDestruct(&logPath);
        }
        // The configuration is a 16-byte block that begins with its item array. On a parse failure
        // it is destroyed and freed, and offset 40 is assigned only on success.
        AcDataSyncSetting* setting = SettingConstruct((AcDataSyncSetting*)@new(16u));
        if (!SettingLoad(setting, StringGetString((ATL.CSimpleStringT*)sConfigFilePath)))
        {
            SettingDestruct(setting);
            delete((void*)setting);
            return false;
        }
        *(AcDataSyncSetting**)((byte*)synchronizer + 40) = setting;
        return true;
    }

    /// <summary>
    /// Null until a configuration has loaded. RemoveSetting, GetModifier and TransferItems treat
    /// null as nothing to do and return false.
    /// </summary>
    internal static AcDataSyncSetting* SynchronizerGetSetting(AcDataSynchronizer* synchronizer)
    {
        return *(AcDataSyncSetting**)((byte*)synchronizer + 40);
    }

    /// <summary>
    /// Any event other than LoggedIn clears the storage folder. That makes RemoveSetting,
    /// GetModifier and TransferItems return false until the next login.
    /// </summary>
    internal static void SynchronizerOnProviderEvent(AcDataSynchronizer* synchronizer, AcDataSyncProviderReactor.SyncProviderEvent syncEvent)
    {
        if (syncEvent == AcDataSyncProviderReactor.SyncProviderEvent.LoggedIn)
        {
            StringAssign((ATL.CStringT*)((byte*)synchronizer + 12), ProviderGetLocalFolder(ControllerGetProvider(GetController())));
        }
        else
        {
            StringEmpty((ATL.CSimpleStringT*)((byte*)synchronizer + 12));
        }
    }

    /// <summary>The transfer: for each enabled item (only the one named, when an id is given;
    /// only the selected ones, when asked), each source's file is copied from the user settings
    /// folder to the local storage folder (upload) or back (download) when it is newer.</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SynchronizerTransferItems(AcDataSettingSynchronizer* synchronizer, AcDataSync.TransferType transferType, AcDataSyncSetting* pConfiguration, char* pszLocalStorageFolder, char* pszUserSettingsFolder, char* pszSettingId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSelectedCateogryOnly, int* nModifier)
    {
        // All four preconditions must hold: a configuration, a non-empty storage folder, a
        // non-empty user settings folder and the helper's CanStart. Otherwise it returns false
        // before any file is touched.
        if (pConfiguration == null || *pszLocalStorageFolder == '\0' || *pszUserSettingsFolder == '\0' || !SynchronizerCanStart(synchronizer))
        {
            return false;
        }
        // Upload copies from the user folder into storage and any other type copies the reverse
        // way. The same relative source path is resolved under each folder.
        char* fromFolder = transferType == AcDataSync.TransferType.Upload ? pszUserSettingsFolder : pszLocalStorageFolder;
        char* toFolder = transferType == AcDataSync.TransferType.Upload ? pszLocalStorageFolder : pszUserSettingsFolder;
        bool result = true;
        ATL.CStringT fromPath;
        ATL.CStringT toPath;
        StringConstruct(&fromPath);
        StringConstruct(&toPath);
        try
        {
            ItemSettingArray* items = SettingGetItems(pConfiguration);
            for (int index = 0; index < ItemSettingArrayCount(items); index++)
            {
                AcDataSyncItemSetting* item = *ItemSettingArrayElementAt(items, index);
                // An item is skipped when it is disabled, when an id is given and differs, or when
                // only selected items are wanted and it is unselected. Example: SyncAll passes a
                // null id and true, so every enabled, selected item is copied.
                if (!ItemSettingIsEnabled(item) || (pszSettingId != null && lstrcmpW(pszSettingId, ItemSettingGetId(item)) != 0) || (bSelectedCateogryOnly && !ItemSettingIsSelected(item)))
                {
                    continue;
                }
                SourceArray* sources = ItemSettingGetSources(item);
                for (int sourceIndex = 0; sourceIndex < SourceArrayCount(sources); sourceIndex++)
                {
                    // Checked before every source: the helper's CanContinue, and the cancel flag
                    // at 36 of the controller's synchronizer. Stopping returns false at once,
                    // keeping the files already copied and their count in *nModifier.
                    if (!SynchronizerCanContinue(synchronizer) || *((byte*)ControllerGetSynchronizer(GetController()) + 36) != 0)
                    {
                        return false;
                    }
                    AcDataSyncSource* source = *SourceArrayElementAt(sources, sourceIndex);
                    SourceGetFullPath(fromFolder, source, &fromPath);
                    SourceGetFullPath(toFolder, source, &toPath);
                    // A failed copy marks the result false, but the loop continues. Only actual
                    // copies (1) add to the modifier, so files skipped as current count for
                    // nothing.
                    int copied = CopyNewerFile(&fromPath, &toPath);
                    if (copied < 0)
                    {
                        result = false;
                    }
                    *nModifier += copied > 0 ? 1 : 0;
                }
            }
        }
        finally
        {
            StringDestruct(&toPath);
            StringDestruct(&fromPath);
        }
        return result;
    }

    /// <summary>
    /// Joins the folder and the source's relative path into sPath. The buffer reserves both lengths
    /// plus one for the separator PathAppendW may add. Example: folder S and path a\b.ini give
    /// S\a\b.ini.
    /// </summary>
    internal static void SourceGetFullPath(char* pszFolder, AcDataSyncSource* source, ATL.CStringT* sPath)
    {
        char* relativePath = DataSyncSourceGetPath(source);
        char* buffer = StringGetBuffer((ATL.CSimpleStringT*)sPath, lstrlenW(pszFolder) + lstrlenW(relativePath) + 1);
        lstrcpyW(buffer, pszFolder);
        PathAppendW(buffer, relativePath);
        StringReleaseBuffer((ATL.CSimpleStringT*)sPath, -1);
    }

    /// <summary>Copies the file when the target is missing or older: 1 copied, 0 not, -1 failed.</summary>
    internal static int CopyNewerFile(ATL.CStringT* sFromPath, ATL.CStringT* sToPath)
    {
        CFileStatus fromStatus;
        CFileStatus toStatus;
        FileStatusConstruct(&fromStatus);
        FileStatusConstruct(&toStatus);
        // A missing source file means there is nothing to copy; this returns 0, not a failure.
        if (!FileGetStatus(StringGetString((ATL.CSimpleStringT*)sFromPath), &fromStatus))
        {
            return 0;
        }
        // The target is kept when it exists and its field at 8 is not lower. Equal values also
        // skip, so an unchanged pair is never recopied. Example: source 100 and target 100 returns
        // 0; target 90 copies.
        if (FileGetStatus(StringGetString((ATL.CSimpleStringT*)sToPath), &toStatus) && *(long*)((byte*)&toStatus + 8) >= *(long*)((byte*)&fromStatus + 8))
        {
            return 0;
        }
        ATL.CStringT folder;
        StringConstruct(&folder);
        try
        {
            // The target's parent folders are created first, since CopyFileW does not create
            // missing folders.
            StringAssign(&folder, sToPath);
            PathRemoveFileSpecW(StringGetBuffer((ATL.CSimpleStringT*)&folder, 0));
            StringReleaseBuffer((ATL.CSimpleStringT*)&folder, -1);
            SHCreateDirectoryExW(null, StringGetString((ATL.CSimpleStringT*)&folder), null);
        }
        finally
        {
            StringDestruct(&folder);
        }
        // A last argument of 0 lets CopyFileW overwrite an existing, older target.
        return CopyFileW(StringGetString((ATL.CSimpleStringT*)sFromPath), StringGetString((ATL.CSimpleStringT*)sToPath), 0) != 0 ? 1 : -1;
    }

    /// <summary>
    /// Writes one line: local time, the event's enum name and a newline, as in "yyyy-MM-dd HH:mm:ss
    /// SyncStarted". Nothing is written while the handle at offset 4 still equals hFileNull.
    /// </summary>
    internal static void LogWriteEvent(DataSyncLog* log, DataSyncLog.EventType eventType, int nValue)
    {
        if (*(int*)((byte*)log + 4) == *hFileNull)
        {
            return;
        }
        fixed (char* line = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + eventType + "\n")
        {
            StdioFileWriteString((CStdioFile*)log, line);
        }
    }

    /// <summary>
    /// Produces an empty array: a null data pointer and zeroed count and capacity at 8 and 12,
    /// which is the layout ItemSettingArrayInsertAt reads.
    /// </summary>
    internal static AcDataSyncSetting* SettingConstruct(AcDataSyncSetting* setting)
    {
        *(void**)setting = null;
        *(long*)((byte*)setting + 8) = 0L;
        return setting;
    }

    /// <summary>
    /// Frees each source's two strings and its block, each item's source array, Id string and
    /// block, and then the item array. The configuration block itself is freed by the caller, as
    /// LoadConfiguration does on failure.
    /// </summary>
    internal static void SettingDestruct(AcDataSyncSetting* setting)
    {
        ItemSettingArray* items = SettingGetItems(setting);
        for (int index = 0; index < ItemSettingArrayCount(items); index++)
        {
            AcDataSyncItemSetting* item = *ItemSettingArrayElementAt(items, index);
            SourceArray* sources = ItemSettingGetSources(item);
            for (int sourceIndex = 0; sourceIndex < SourceArrayCount(sources); sourceIndex++)
            {
                AcDataSyncSource* source = *SourceArrayElementAt(sources, sourceIndex);
                StringDestruct((ATL.CStringT*)source);
                StringDestruct((ATL.CStringT*)((byte*)source + 4));
                delete((void*)source);
            }
            ItemSettingArrayFree((ItemSettingArray*)sources);
            StringDestruct((ATL.CStringT*)item);
            delete((void*)item);
        }
        ItemSettingArrayFree(items);
    }

    /// <summary>Reads the configuration file: DataSyncSetting/Item (Id, Enabled, Selected)/Source
    /// (Id, Path relative to the user settings folder).</summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SettingLoad(AcDataSyncSetting* setting, char* pszFilePath)
    {
        // Any load or parse error returns false before anything is added. After that, every
        // matching element becomes an item. A missing attribute reads as an empty string, and
        // Enabled or Selected is true only for the exact text "1".
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        try
        {
            document.Load(new string(pszFilePath));
        }
        catch (System.Exception)
        {
            return false;
        }
        foreach (System.Xml.XmlElement itemElement in document.SelectNodes("/DataSyncSetting/Item"))
        {
            // Item layout: Id string at 0, enabled byte at 4, selected byte at 5, and a source
            // array at 8 with its data pointer there, its count at 16 and its capacity at 20.
            AcDataSyncItemSetting* item = (AcDataSyncItemSetting*)@new(24u);
            StringConstruct((ATL.CStringT*)item);
            AssignAttribute((ATL.CStringT*)item, itemElement, "Id");
            *((byte*)item + 4) = (byte)(itemElement.GetAttribute("Enabled") == "1" ? 1 : 0);
            *((byte*)item + 5) = (byte)(itemElement.GetAttribute("Selected") == "1" ? 1 : 0);
            *(void**)((byte*)item + 8) = null;
            *(long*)((byte*)item + 16) = 0L;
            foreach (System.Xml.XmlElement sourceElement in itemElement.SelectNodes("Source"))
            {
                // Source layout: Id string at 0 and relative path string at 4.
                AcDataSyncSource* source = (AcDataSyncSource*)@new(8u);
                StringConstruct((ATL.CStringT*)source);
                StringConstruct((ATL.CStringT*)((byte*)source + 4));
                AssignAttribute((ATL.CStringT*)source, sourceElement, "Id");
                AssignAttribute((ATL.CStringT*)((byte*)source + 4), sourceElement, "Path");
                ItemSettingArray* sources = (ItemSettingArray*)ItemSettingGetSources(item);
                // Inserting at the current count appends, so sources keep document order.
                ItemSettingArrayInsertAt(sources, ItemSettingArrayCount(sources), (AcDataSyncItemSetting**)&source);
            }
            ItemSettingArrayAdd(SettingGetItems(setting), &item);
        }
        return true;
    }

    /// <summary>
    /// The pinned pointer is valid only inside the fixed block, so StringAssign has to take its
    /// characters there.
    /// </summary>
    internal static void AssignAttribute(ATL.CStringT* text, System.Xml.XmlElement element, string name)
    {
        fixed (char* value = element.GetAttribute(name))
        {
            StringAssign(text, value);
        }
    }

    /// <summary>
    /// The item array is at offset 0 of the configuration, so the cast is the whole lookup.
    /// </summary>
    internal static ItemSettingArray* SettingGetItems(AcDataSyncSetting* setting)
    {
        return (ItemSettingArray*)setting;
    }

    internal static char* ItemSettingGetId(AcDataSyncItemSetting* item)
    {
        return StringGetString((ATL.CSimpleStringT*)item);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ItemSettingIsEnabled(AcDataSyncItemSetting* item)
    {
        return *((byte*)item + 4) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ItemSettingIsSelected(AcDataSyncItemSetting* item)
    {
        return *((byte*)item + 5) != 0;
    }

    internal static SourceArray* ItemSettingGetSources(AcDataSyncItemSetting* item)
    {
        return (SourceArray*)((byte*)item + 8);
    }

    internal static char* DataSyncSourceGetPath(AcDataSyncSource* source)
    {
        return StringGetString((ATL.CSimpleStringT*)((byte*)source + 4));
    }

    internal static DataSyncLog* LogConstruct(DataSyncLog* log)
    {
        StdioFileConstruct((CStdioFile*)log);
        return log;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool LogOpen(DataSyncLog* log, char* pszFilePath)
    {
        return StdioFileOpen((CStdioFile*)log, pszFilePath, 28673u, null) != 0;
    }

    /// <summary>
    /// Always reports true, whatever the close did.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool LogClose(DataSyncLog* log)
    {
        StdioFileClose((CStdioFile*)log);
        return true;
    }

    internal static void LogDestruct(DataSyncLog* log)
    {
        StdioFileDestruct((CStdioFile*)log);
    }

    /// <summary>Inserts into an AcArray of pointers, growing it by its capacity.</summary>
    internal static void ItemSettingArrayInsertAt(ItemSettingArray* array, int index, AcDataSyncItemSetting** value)
    {
        // Array layout: data pointer at 0, count at 8, capacity at 12. A full array doubles its
        // capacity, or goes from 0 to 4, copies the pointers and releases the old block. Elements
        // from index upward then shift right by one. Example: count 4, capacity 4, insert at 1
        // gives capacity 8, and slots 1 to 3 move to 2 to 4.
        AcDataSyncItemSetting* element = *value;
        int count = *(int*)((byte*)array + 8);
        int capacity = *(int*)((byte*)array + 12);
        AcDataSyncItemSetting** data = *(AcDataSyncItemSetting***)array;
        if (count == capacity)
        {
            capacity = capacity == 0 ? 4 : capacity * 2;
            AcDataSyncItemSetting** grown = (AcDataSyncItemSetting**)AcHeapAlloc((uint)(capacity * 8));
            for (int copy = 0; copy < count; copy++)
            {
                grown[copy] = data[copy];
            }
            AcHeapRelease(data);
            data = grown;
            *(AcDataSyncItemSetting***)array = data;
            *(int*)((byte*)array + 12) = capacity;
        }
        for (int move = count; move > index; move--)
        {
            data[move] = data[move - 1];
        }
        data[index] = element;
        *(int*)((byte*)array + 8) = count + 1;
    }

    /// <summary>Inserts into an AcArray of AcStrings, growing it by its capacity.</summary>
    internal static void AcStringArrayInsertAt(AcStringArray* array, int index, AcString* value)
    {
        // Same growth rule, but every slot of the new block is constructed and the count live
        // strings are copied in. Every slot of the old capacity is destroyed before release.
        // Shifting assigns each string into the slot above, working down from count.
        int count = *(int*)((byte*)array + 8);
        int capacity = *(int*)((byte*)array + 12);
        AcString* data = *(AcString**)array;
        if (count == capacity)
        {
            int grownCapacity = capacity == 0 ? 4 : capacity * 2;
            AcString* grown = (AcString*)AcHeapAlloc((uint)(grownCapacity * 8));
            for (int element = 0; element < grownCapacity; element++)
            {
                AcStringConstruct(grown + element);
            }
            AcStringCopyElements(grown, data, count);
            for (int element = 0; element < capacity; element++)
            {
                AcStringDestruct(data + element);
            }
            AcHeapRelease(data);
            data = grown;
            *(AcString**)array = data;
            *(int*)((byte*)array + 12) = grownCapacity;
        }
        for (int move = count; move > index; move--)
        {
            AcStringAssign(data + move, data + move - 1);
        }
        AcStringAssign(data + index, value);
        *(int*)((byte*)array + 8) = count + 1;
    }

    /// <summary>
    /// Erases every node reachable from the root, then frees the block held at offset 4.
    /// </summary>
    internal static void StringSetTidy(std.cu* set)
    {
        StringSetErase(set, *StringSetRoot(set));
        delete(*(void**)((byte*)set + 4));
    }

    internal static void AcStringSetTidy(std.cy* set)
    {
        AcStringSetErase(set, *AcStringSetRoot(set));
        delete(*(void**)((byte*)set + 4));
    }

    /// <summary>
    /// Iterator bases start with a null node pointer; the Initialize variants below reset them to
    /// the same state.
    /// </summary>
    internal static void StringSetIteratorBaseConstruct(std.cw* iterator)
    {
        *(void**)iterator = null;
    }

    internal static void AcStringSetIteratorBaseConstruct(std.dj* iterator)
    {
        *(void**)iterator = null;
    }

    internal static void StringSetIteratorBaseInitialize(std.cw* iterator)
    {
        *(void**)iterator = null;
    }

    internal static void AcStringSetIteratorBaseInitialize(std.dj* iterator)
    {
        *(void**)iterator = null;
    }

    }
}

#pragma warning restore 1591
