// Stand-in for UnityEngine.SceneManagement: scenes are built by registered code, loaded Single or Additive, unloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>How a scene load treats the scenes already loaded.</summary>
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	/// <summary>A handle to a loaded scene.</summary>
	public struct Scene
	{
		internal SceneManager.Loaded loaded;

		public string name => loaded?.name;
		public int buildIndex => loaded?.buildIndex ?? -1;
	}

	/// <summary>Loads the scenes registered by the project's scene code; loads take effect at the start of a later frame.</summary>
	public static class SceneManager
	{
		/// <summary>One loaded scene; the root GameObjects whose home it is belong to it.</summary>
		internal sealed class Loaded
		{
			internal string name;
			internal int buildIndex;
		}

		/// <summary>A pending scene load.</summary>
		private sealed class Load : AsyncOperation
		{
			internal string name;
			internal LoadSceneMode mode;
			internal int frame;
		}

		private static readonly Dictionary<string, (int index, Action build)> registered = new Dictionary<string, (int, Action)>();
		private static readonly List<Loaded> loaded = new List<Loaded>();
		private static readonly List<Load> queue = new List<Load>();
		private static readonly Stack<Loaded> building = new Stack<Loaded>();
		private static Loaded active;

		/// <summary>The home of the DontDestroyOnLoad objects: in no scene of the list.</summary>
		internal static readonly Loaded Kept = new Loaded { name = "DontDestroyOnLoad", buildIndex = -1 };

		/// <summary>Where a new root object goes: the scene being built, else the active (last Single-loaded) scene.</summary>
		internal static Loaded Current => building.Count > 0 ? building.Peek() : active;

		/// <summary>Registers a scene: build() makes its objects when it loads; every GameObject made meanwhile belongs to it.</summary>
		public static void Register(string name, int buildIndex, Action build) => registered[name] = (buildIndex, build);

		public static int sceneCount => loaded.Count;
		public static Scene GetSceneAt(int index) => new Scene { loaded = loaded[index] };

		/// <summary>Loads at the start of the next frame.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

		/// <summary>Reaches progress 0.9 on the next frame; the scene is built on the first frame allowSceneActivation is true.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var load = new Load { name = sceneName, mode = mode, frame = Time.frame };
			queue.Add(load);
			return load;
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(loaded.Find(s => s.buildIndex == sceneBuildIndex));
		public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene.loaded);

		/// <summary>The scene leaves the list at once; its objects are destroyed at the end of the frame.</summary>
		private static AsyncOperation Unload(Loaded scene)
		{
			if (scene == null || !loaded.Remove(scene))
			{
				Debug.LogError("Scene to unload is invalid");
				return null;
			}
			Roots(scene).ForEach(Object.Destroy);
			return new AsyncOperation { isDone = true, progress = 1 };
		}

		/// <summary>The root objects of a scene, in creation order.</summary>
		internal static List<GameObject> Roots(Loaded scene) => GameObject.all.FindAll(g => g.transform.parent is null && g.home == scene && !g.asset);

		/// <summary>The loaded scenes in load order, then the DontDestroyOnLoad objects.</summary>
		internal static List<Loaded> Shown() => new List<Loaded>(loaded) { Kept };

		/// <summary>Carries out the queued loads in order; one waiting for activation holds back those after it.</summary>
		internal static void Step()
		{
			while (queue.Count > 0 && queue[0].frame < Time.frame)
			{
				Load load = queue[0];
				load.progress = 0.9f;
				if (!load.allowSceneActivation)
					return;
				queue.RemoveAt(0);
				Build(load.name, load.mode);
				load.progress = 1;
				load.isDone = true;
			}
		}

		private static void Build(string name, LoadSceneMode mode)
		{
			if (!registered.TryGetValue(name, out var scene))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				GameObject.all.FindAll(g => g.transform.parent is null && g.home != Kept && !g.asset).ForEach(Object.Kill);
				loaded.Clear();
			}
			var made = new Loaded { name = name, buildIndex = scene.index };
			loaded.Add(made);
			if (mode == LoadSceneMode.Single)
				active = made;
			building.Push(made);
			GameObject.suspended++;
			try
			{
				scene.build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				GameObject.suspended--;
				building.Pop();
			}
			Roots(made).ForEach(GameObject.Sync);
		}

		/// <summary>Forgets the loaded scenes and pending loads; the registrations stay.</summary>
		internal static void Reset()
		{
			loaded.Clear();
			queue.Clear();
			building.Clear();
			active = null;
		}
	}
}
