/*
 * Streams levels as additively loaded scenes stacked upward, one load at a time. Each LoadLevel
 * records the chosen LevelInfo in the history. When the scene's Level calls RegisterLevel, it is
 * placed at the previous level's end and given the latest history entry, and until the target
 * count is reached the next load is chained. During startup (starting) loads are synchronous and
 * aim for startLevels. Afterwards FixedUpdate acts whenever the bottom level leaves the camera
 * view: it loads asynchronously, trims old levels to maxLevels, or lets the positioner shift the
 * world down. Async scenes activate only once CanActivateLevel is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Responsible for checking every possible level creation, control the level's history, creation, reposition and removal 
/// </summary>
[RequireComponent(typeof(LevelsProvider))]
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Scenes below this index are not levels; level scenes are taken to follow in load order,
    /// oldest first.
    /// </summary>
    private const int ADDITIONAL_SCENES = 1;

    /// <summary>
    /// Levels kept during play; startLevels is the count filled during startup.
    /// </summary>
    [SerializeField]
    private int maxLevels = 2;
    [SerializeField]
    private int startLevels;
    public string lastLevelLoaded = string.Empty;
    public float loadLevelStartTime;
    /// <summary>
    /// Milliseconds from the last LoadLevel call to its registration, including any wait for
    /// CanActivateLevel.
    /// </summary>
    public float loadLevelDuration;

    private LevelsProvider provider;
    private LevelPositioner positioner;
    private List<Level> levels;

    private bool active;
    private List<LevelInfo> levelsHistory;

    private Level currentLevel;

    private bool firstLevelRemoved;
	
    #region Debug
    /// <summary>
    /// Used to launch the game from the level editor directly in Unity
    /// </summary>
    private bool isRunningFromLevelScene;
    /// <summary>
    /// Read by LevelPositioner, which never repositions while this is true.
    /// </summary>
    public List<LevelInfo> History
    {
        get
        {
            return levelsHistory;
        }
    }
    #endregion

    private bool starting;

    private AsyncOperation loadOperation;
    private bool loading;

    #region Properties
    public Level CurrentLevel
    {
        get
        {
            return currentLevel;
        }
        set
        {
            if (currentLevel == value)
            {
                return;
            }

            currentLevel = value;
            MessageKit.post(MessageType.LevelChanged);
        }
    }

    public LevelPositioner Positioner
    {
        get
        {
            return positioner;
        }
    }

    public LevelsProvider Provider
    {
        get
        {
            return provider;
        }
    }

    public List<Level> Levels
    {
        get
        {
            return levels;
        }
    }

    public bool IsRunningFromLevelScene
    {
        get
        {
            return isRunningFromLevelScene;
        }
    }
    #endregion

    private void Awake()
    {
        levels = new List<Level>();
        provider = GetComponent<LevelsProvider>();
        positioner = GetComponent<LevelPositioner>();
        levelsHistory = new List<LevelInfo>();

        MessageKit.addObserver(MessageType.PrepareGame, OnPrepareGame);
        MessageKit<GameState>.addObserver(MessageType.GameStateChanged, OnGameStateChanged);
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        MessageKit.removeObserver(MessageType.PrepareGame, OnPrepareGame);
        MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, OnGameStateChanged);
    }

    private void FixedUpdate()
    {
        if (!active)
        {
            return;
        }

        if (starting)
        {
            return;
        }


        // Set the current level, once the level above is loaded
        if (levels.Count > 1 && levels[0].end.position.y < Game.Player.Rigidbody2D.position.y)
        {
            CurrentLevel = levels[1];
        }

        if (!loading)
        {
            // Work starts only when the bottom level's end is below the camera's lower edge.
            // Example with maxLevels 2: with two levels present the next one loads, and its
            // registration brings three and trims back to two. Holding more than maxLevels, as
            // after a larger startLevels, removes the extras here instead.
            if (levels[0].end.position.y < Game.Camera.Rigidbody2D.position.y - Game.Camera.Size.Height)
            {
                if (positioner.ShouldReposition())
                {
                    // Repositioning takes the whole step; any load or removal waits for a later
                    // FixedUpdate.
                    positioner.Reposition();
                }
                else
                {
                    if (levels.Count <= maxLevels)
                    {
                        LoadNextLevel();
                    }
                    else
                    {
                        RemovePreviousLevels();
                    }
                }
            }
        }
    }

    public void CanActivateLevel()
    {
        if (loadOperation == null)
        {
            return;
        }

        // With allowSceneActivation false, Unity halts async progress at 0.9, so this is the ready
        // point. Calls before then do nothing and must be repeated, and nulling the operation
        // makes later calls no-ops.
        if (loadOperation.progress >= .89999f)
        {
            loadOperation.allowSceneActivation = true;
            loadOperation = null;
        }
    }

    #region Initialization
    private void OnPrepareGame()
    {
        StartCoroutine(PrepareGame());
    }

    private IEnumerator PrepareGame()
    {
        yield return StartCoroutine(ClearGame());
        // Set after clearing, so the first and the following startup loads run synchronously with
        // startLevels as the target.
        starting = true;

        LoadLevel(provider.GetFirstLevel());

        Game.Controller.GamePrepared();
    }
    #endregion


    #region Clear
    public IEnumerator ClearGame()
    {
        positioner.Reset();

        levelsHistory.Clear();

        yield return StartCoroutine(RemoveAllLevels());
    }
    #endregion

    #region State Change

    private void OnGameStateChanged(GameState gameState)
    {
        active = (gameState == GameState.Running || gameState == GameState.Prepared);
    }

    #endregion

    private void LoadLevel(LevelInfo levelInfo)
    {
        loadLevelStartTime = Time.time;
        loading = true;

        levelsHistory.Add(levelInfo);
        // Only one load is in flight, because the next one is requested from RegisterLevel or from
        // FixedUpdate once loading is cleared, so the last history entry matches the level that
        // registers next.
        if (starting)
        {
            SceneManager.LoadScene(levelInfo.name, LoadSceneMode.Additive);
        }
        else
        {
            loadOperation = SceneManager.LoadSceneAsync(levelInfo.name, LoadSceneMode.Additive);
            loadOperation.allowSceneActivation = false;
        }
    }

    public void RegisterLevel(Level level)
    {
        Vector3 newLevelPosition = Vector3.zero;
        if (levels.Count > 0)
        {
            newLevelPosition = levels[levels.Count - 1].end.position;
        }

        levels.Add(level);
        level.transform.position = newLevelPosition;

        level.OnLevelRegistered(levelsHistory[levelsHistory.Count - 1]);

        // Example with startLevels 3: registrations one and two chain another load, and the third
        // clears loading and starting, so later loads are async.
        if ((!starting && levels.Count < maxLevels) || (starting && levels.Count < startLevels))
        {
            LoadNextLevel();
            RemovePreviousLevels();
        }
        else
        {
            RemovePreviousLevels();
            loading = false;
            if (starting)
            {
                starting = false;
            }
        }

        // The first registered level becomes current; later ones become current through
        // FixedUpdate as the player passes each end.
        if (levels.Count == 1)
        {
            CurrentLevel = level;
        }

        lastLevelLoaded = levelsHistory[levelsHistory.Count - 1].name;
        loadLevelDuration = (Time.time - loadLevelStartTime) * 1000f;
    }

    private void LoadNextLevel()
    {
        LoadLevel(provider.GetNextLevel(levelsHistory));
    }

    #region Removal
    private void RemovePreviousLevels()
    {
        // Trims the oldest levels from the bottom of the list, unloading the scene just after the
        // base scene each time.
        int maxLevelsLocal = starting ? startLevels : maxLevels;
        int levelsToRemove = levels.Count - maxLevelsLocal;
        if (levelsToRemove <= 0)
        {
            return;
        }

        for (int i = 0; i < levelsToRemove; i++)
        {
            levels[0].OnLevelRemoved();
            levels.RemoveAt(0);

            SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(ADDITIONAL_SCENES).buildIndex);
        }
    }

    private IEnumerator RemoveAllLevels()
    {
        // Levels release their pooled items before unloading. Scenes are unloaded newest first,
        // each awaited, so the lower scene indices stay valid.
        foreach (var lvl in levels)
        {
            lvl.OnLevelRemoved();
        }
        for (int i = levels.Count - 1; i >= 0; i--)
        {
            yield return SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(ADDITIONAL_SCENES + i));
        }

        levels.Clear();
    }
    #endregion

    public Level GetLevel(float y)
    {
        // Levels are ordered bottom to top, so the first whose end lies above y contains it; null
        // when y is above every end.
        for (int i = 0; i < levels.Count; i++)
        {
            if (y < levels[i].end.position.y)
            {
                return levels[i];
            }
        }

        return null;
    }

    public int GetLevelIndex(float y)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (y < levels[i].end.position.y)
            {
                return i;
            }
        }

        // -1 plays the role of GetLevel's null.
        return -1;
    }
}
