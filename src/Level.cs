/*
 * Holds one level scene's content. On Start it hides its pre-placed stars and registers with
 * Game.Level, and registration calls back OnLevelRegistered with the level's info. After two short
 * delays, with an optional random mirror in between, it picks stars at random from marker
 * positions and pre-placed stars. It then places a height-dependent number of flowers at random
 * markers. Spawned stars and flowers come from the factory pools and go back to them in
 * OnLevelRemoved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalviLin;
using UnityEngine;

/// <summary>
/// Each instance represents a level in game, containing its platforms, obstacles and rewards (stars and flowers);
/// </summary>
public class Level : MonoBehaviour
{
    /// <summary>
    /// Seconds waited before mirroring and again before placing stars and flowers.
    /// </summary>
    private const float INIT_DELAY = .1f;

    public Transform end;
    public bool reflectable;

    public List<Star> potentialStars;
    public Transform starPositions;
    public Transform flowerPositions;
    /// <summary>
    /// Upper bound on stars; fewer appear when markers and pre-placed stars run out.
    /// </summary>
    public int numStars = 1;

    private List<Transform> potentialStarsPositions;
    /// <summary>
    /// Only pooled stars are tracked here; pre-placed stars activated in place are not returned to
    /// a pool.
    /// </summary>
    private List<Star> createdStars;
    private List<Flower> createdFlowers;

    #region Level Info
    public LevelInfo Info { get; private set; }
    #endregion

    private bool runFromLevelEditor;

    private void Start()
    {
        // Ensures that no other stars will be active
        for (int i = 0; i < potentialStars.Count; i++)
        {
            potentialStars[i].gameObject.SetActive(false);
        }

        Game.Level.RegisterLevel(this);
    }

    public void OnLevelRegistered(LevelInfo info)
    {
        Info = info;
        StartCoroutine(InitDelayed(INIT_DELAY));
    }

    IEnumerator InitDelayed(float delay)
    {
        // WaitForSeconds counts scaled time, so this setup stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(delay);

        // Reflectable levels are mirrored with even odds before anything is placed, so stars and
        // flowers land on the already mirrored marker positions.
        if (reflectable && UnityEngine.Random.Range(0f, 1f) < .5f)
        {
            Reflect();
        }

        yield return new WaitForSeconds(delay);

        InitStars();
        InitFlowers(runFromLevelEditor);
    }

    private void InitStars()
    {
        potentialStarsPositions = new List<Transform>();
        if (starPositions != null)
        {
            for (int i = 0; i < starPositions.childCount; i++)
            {
                potentialStarsPositions.Add(starPositions.GetChild(i));
            }
        }

        // Markers and pre-placed stars form one candidate pool. Example: 3 markers, 2 pre-placed
        // stars and numStars 2 create 2 stars; a draw of 4 from 0 to 4 picks pre-placed star 4 - 3
        // = 1.
        int numStarsToCreate = Mathf.Min(numStars, potentialStarsPositions.Count + potentialStars.Count);
        if (numStarsToCreate > 0)
        {
            createdStars = new List<Star>();
            for (int i = 0; i < numStarsToCreate; i++)
            {
                // The integer Range excludes its upper bound; each chosen candidate is removed
                // afterward so none is picked twice.
                int index = UnityEngine.Random.Range(0, potentialStarsPositions.Count + potentialStars.Count);
                if (index < potentialStarsPositions.Count)
                {
                    CreateStar(potentialStarsPositions[index]);
                    potentialStarsPositions.RemoveAt(index);
                }
                else
                {
                    index -= potentialStarsPositions.Count;
                    ActivateStar(potentialStars[index]);
                    potentialStars.RemoveAt(index);
                }
            }
        }
    }

    private void InitFlowers(bool createAll = false)
    {
        if (flowerPositions == null || flowerPositions.childCount == 0)
        {
            return;
        }

        // Depends on the true height, the world shifts included, so this must run after
        // RegisterLevel has set the position.
        int numFlowersToCreate = Game.Economy.CalculateFlowersToShow(transform.position.y + Game.Level.Positioner.MovedAmount);
        // createAll ignores the economy count and fills every marker.
        if (createAll)
        {
            numFlowersToCreate = flowerPositions.childCount;
        }

        // With nothing to place, createdFlowers is left as it was; OnLevelRemoved checks it for
        // null.
        if (numFlowersToCreate <= 0)
        {
            return;
        }

        createdFlowers = new List<Flower>();

        List<Transform> potentialFlowersPositions = new List<Transform>();
        for (int i = 0; i < flowerPositions.childCount; i++)
        {
            potentialFlowersPositions.Add(flowerPositions.GetChild(i));
        }

        // Positions shrink as flowers are placed, so the bound is taken once, before the first
        // removal.
        numFlowersToCreate = Mathf.Min(numFlowersToCreate, potentialFlowersPositions.Count);
        for (int i = 0; i < numFlowersToCreate; i++)
        {
            int index = UnityEngine.Random.Range(0, potentialFlowersPositions.Count);
            CreateFlower(potentialFlowersPositions[index]);

            potentialFlowersPositions.RemoveAt(index);

            // Reported once per placed flower.
            Game.Round.ShowFlower();
        }
    }

    private void ActivateStar(Star star)
    {
        star.gameObject.SetActive(true);
        star.Reset();
    }

    private void CreateStar(Transform marker)
    {
        Star star = Game.Factory.StarPool.Obtain();
        PositionAndActivate(star.gameObject, marker);

        star.Reset();
        createdStars.Add(star);
    }

    private void CreateFlower(Transform marker)
    {
        Flower flower = Game.Factory.FlowerPool.Obtain();
        PositionAndActivate(flower.gameObject, marker);

        flower.Reset();
        createdFlowers.Add(flower);
    }

    /// <summary>
    /// Assigning parent keeps the world position, so the object stays on the marker and becomes its
    /// sibling.
    /// </summary>
    private void PositionAndActivate(GameObject go, Transform marker)
    {
        go.transform.position = marker.position;
        go.transform.parent = marker.parent;

        go.SetActive(true);
    }

    public void OnLevelRemoved()
    {
        // Clearing after release keeps a second call from releasing the same objects again.
        if (createdStars != null)
        {
            foreach (var star in createdStars)
            {
                Game.Factory.StarPool.Release(star);
            }
            createdStars.Clear();
        }

        if (createdFlowers != null)
        {
            foreach (var flower in createdFlowers)
            {
                Game.Factory.FlowerPool.Release(flower);
            }
            createdFlowers.Clear();
        }
    }

    #region EDITOR

    #region Reflection

    [ContextMenu("Reflect")]
    private void Reflect()
    {
        // Mirrors horizontally by negating the x scale; active Wind components under the level are
        // reflected too.
        transform.localScale = transform.localScale.SetX(-transform.localScale.x);

        Wind[] winds = GetComponentsInChildren<Wind>();
        foreach (var wind in winds)
        {
            wind.Reflect();
        }
    }
    #endregion

    #region  Sorting
    [ContextMenu("Set Rocks Sorting Layer")]
    private void SetRocksSortingLayer()
    {
        // Editor helper that assigns the Rocks and Ices sorting layers to the MeshRenderer of
        // every active Rock and Ice below the level, logging each result.
        Rock[] rocks = GetComponentsInChildren<Rock>();
        foreach (var rock in rocks)
        {
            rock.GetComponent<MeshRenderer>().sortingLayerName = "Rocks";
            Debug.Log("Rock's sorting layer: " + rock.GetComponent<MeshRenderer>().sortingLayerName);
        }

        Ice[] ices = GetComponentsInChildren<Ice>();
        foreach (var ice in ices)
        {
            ice.GetComponent<MeshRenderer>().sortingLayerName = "Ices";
            Debug.Log("Ice's sorting layer: " + ice.GetComponent<MeshRenderer>().sortingLayerName);
        }
    }
    #endregion
    #endregion
}
