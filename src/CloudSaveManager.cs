/*
 * Forwards load, save and delete to a platform cloud save manager created by Initialize; until
 * Initialize runs, each call returns without doing anything.
 */
using UnityEngine;

public class CloudSaveManager : MonoBehaviour {
    PlatformCloudSaveManager platformCloudSaveManager;

    // ---
    // Api
    // ---

    public void Initialize(PlatformCloudSaveManager.SaveGameLoaded saveGameLoadedAction) {
        // Always creates the Android implementation, handing it the callback given here.
        platformCloudSaveManager = new AndroidCloudSaveManager(saveGameLoadedAction);
    }

    public void Load() {
        if (platformCloudSaveManager == null) {
            return;
        }
        platformCloudSaveManager.Load();
    }

    public void Save(byte[] data) {
        if (platformCloudSaveManager == null) {
            return;
        }
        platformCloudSaveManager.Save(data);
    }

    public void Delete() {
        if (platformCloudSaveManager == null) {
            return;
        }
        platformCloudSaveManager.Delete();
    }
}
