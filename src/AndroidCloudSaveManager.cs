/*
 * Connects Load, Save and Delete to one named Google Play Games saved game. Each call sets the
 * mode flags and opens the snapshot, and the open's callback acts on flags captured when the open
 * began. A successful open then commits dataToSave, deletes the snapshot, or reads its bytes and
 * passes them to the callback given to the base constructor. Every failure is logged as a warning
 * and dropped, with no retry and no callback.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class AndroidCloudSaveManager : PlatformCloudSaveManager
{
	private const string FILE_NAME = "calvilin_save";

	private bool saving;
	private bool deleting;
	/// <summary>
	/// This field is read when the open completes, not when Save is called, so a later Save
	/// replaces the bytes that a pending commit writes.
	/// </summary>
	private byte[] dataToSave;

	public AndroidCloudSaveManager(SaveGameLoaded saveGameLoadedAction) : base(saveGameLoadedAction)
	{
	}

	public override void Load()
	{
		saving = false;
		deleting = false;
		OpenSaveGame();
	}

	public override void Save(byte[] data)
	{
		// Save leaves deleting as it was, but the callback checks saving first, so Save wins over
		// delete.
		saving = true;
		dataToSave = data;
		OpenSaveGame();
	}

	public override void Delete()
	{
		saving = false;
		deleting = true;
		OpenSaveGame();
	}

	private void OpenSaveGame()
	{
		// Conflicts between device and cloud copies are settled by keeping the copy with the
		// longest playtime. The open acts on the flags as they are now, so a later Load or Delete
		// cannot change what a pending open does.
		bool saving = this.saving;
		bool deleting = this.deleting;
		Platform.SavedGame.OpenWithAutomaticConflictResolution(
			FILE_NAME,
			DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime,
			(status, metadata) => SaveGameOpened(status, metadata, saving, deleting));
	}

	private void SaveGameOpened(SavedGameRequestStatus status, ISavedGameMetadata metadata, bool saving, bool deleting)
	{
		if (status != SavedGameRequestStatus.Success) {
			Debug.LogWarning("Error opening cloud save: " + status);
			return;
		}

		if (saving) {
			// Builds an update with no fields set, so the commit writes the bytes and changes no
			// metadata.
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().Build();

			Platform.SavedGame.CommitUpdate(metadata, update, dataToSave, SaveGameWritten);
		} else if (deleting) {
			Platform.SavedGame.Delete(metadata);
		} else {
            Platform.SavedGame.ReadBinaryData(metadata, SaveGameDataLoaded);
		}
	}

    private void SaveGameWritten(SavedGameRequestStatus status, ISavedGameMetadata metadata)
    {
		if (status != SavedGameRequestStatus.Success) {
			Debug.LogWarning("Error saving game to cloud: " + status);
			return;
		}
    }

    private void SaveGameDataLoaded(SavedGameRequestStatus status, byte[] data)
    {
		if (status != SavedGameRequestStatus.Success) {
			Debug.LogWarning("Error reading cloud save: " + status);
			return;
		}

		// A successful read can still give null, which counts as no save, and the loaded callback
		// is not called.
		if (data == null) {
			Debug.Log("No cloud save data");
			return;
		}

		saveGameLoadedAction(data);
    }

    private PlayGamesPlatform Platform
    {
        get
        {
            // Casts the active social platform, so PlayGamesPlatform must be the active one before
            // any call here, or the cast throws.
            return (PlayGamesPlatform)Social.Active;
        }
    }
}
