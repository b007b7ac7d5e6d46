/*
 * Base for per-platform cloud saves: subclasses implement Load, Save and Delete and pass loaded
 * bytes to the callback stored here.
 */
using UnityEngine;

public abstract class PlatformCloudSaveManager
{
	public delegate byte[] ResolveSaveGameConflicts(byte[][] datas);
	public delegate void SaveGameLoaded(byte[] data);

	protected SaveGameLoaded saveGameLoadedAction;

	public abstract void Load();
	public abstract void Save(byte[] data);
	public abstract void Delete();

	public PlatformCloudSaveManager(SaveGameLoaded saveGameLoadedAction)
	{
		this.saveGameLoadedAction = saveGameLoadedAction;
	}
}
