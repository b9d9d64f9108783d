/*
 * FsCountToShow holds DefaultFsCountToShow from Init until Unity Remote Settings update. It then
 * reads the key FsCountToShow and falls back to the default when the key is absent.
 */
using UnityEngine;

public class RemoteManager: Singleton<RemoteManager>  {

    private const string FS_COUNT_TO_SHOW = "FsCountToShow";

    public int FsCountToShow { get; private set; } 
    public int DefaultFsCountToShow;

    public void Init() {
        FsCountToShow = DefaultFsCountToShow;
        RemoteSettings.Updated += HandleRemoteUpdate;
    }

    private void HandleRemoteUpdate() {
        FsCountToShow = RemoteSettings.GetInt(FS_COUNT_TO_SHOW, DefaultFsCountToShow);
    }
}
