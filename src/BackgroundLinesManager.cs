/*
 * Keeps a vertical stack of randomly chosen background line prefabs along the camera's path.
 * PrepareGame and ShowLines rebuild a stack of maxNumLines pieces, each starting where the
 * previous one ends; during play FixedUpdate recycles the lowest piece once it falls a screen
 * height below the camera.
 */
using CalviLin;
using Prime31.MessageKit;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundLinesManager : MonoBehaviour {
    [SerializeField] List<GameObject> backgroundLines;

    List<BackgroundLines> currentLines;

    [SerializeField] int maxNumLines = 3;

    int previousIndex = 0;

    bool active = true;

    // ---
    // Propterties
    // ---

    public List<BackgroundLines> CurrentLines {
        get { return currentLines; }
    }

    // ---
    // Unity
    // ---

    void Awake() {
        currentLines = new List<BackgroundLines>();

        MessageKit.addObserver(MessageType.PrepareGame, OnPrepareGame);
        MessageKit<GameState>.addObserver(MessageType.GameStateChanged, OnGameStateChanged);
    }

    void OnDestroy() {
        MessageKit.removeObserver(MessageType.PrepareGame, OnPrepareGame);
        MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, OnGameStateChanged);

        currentLines.Clear();
    }

    // ---
    // Api
    // ---

    void OnPrepareGame() {
        // -1 matches no index, so the first piece of a new stack may be any prefab.
        previousIndex = -1;

        RemoveAllLines();
        AddFirstLines();
    }

    public void ShowLines() {
        OnPrepareGame();
    }

    public void HideLines() {
        RemoveAllLines();
    }

    void FixedUpdate() {
        if (!active) {
            return;
        }

        if (currentLines.Count == 0) {
            return;
        }

        // When the lowest piece ends more than one camera height below the camera, one piece is
        // added on top and the lowest destroyed, keeping the count at maxNumLines.
        if (currentLines[0].EndPosition < Game.Camera.Rigidbody2D.position.y - Game.Camera.Size.Height) {
            AddNewLines();
            RemoveLastLines();
        }
    }

    // ---
    // Lines
    // ---

    void AddFirstLines() {
        for (int i = 0; i < maxNumLines; i++) {
            AddNewLines();
        }
    }

    void AddNewLines() {
        int randomIndex = -1;
        // A single prefab is special-cased because the loop below could never pick an index
        // different from the previous one.
        if (backgroundLines.Count == 1) {
            randomIndex = 0;
        } else {
            do {
                randomIndex = UnityEngine.Random.Range(0, backgroundLines.Count);

            } while (randomIndex == previousIndex);
        }
        previousIndex = randomIndex;
        BackgroundLines lines = Instantiate(backgroundLines[randomIndex]).GetComponent<BackgroundLines>();
        // The first piece starts at y 0; later pieces start at the EndPosition of the topmost one.
        float position = currentLines.Count == 0 ? 0 : currentLines[currentLines.Count - 1].EndPosition;
        lines.transform.position = lines.transform.position.SetY(position);

        currentLines.Add(lines);
    }

    void RemoveLastLines() {
        Destroy(currentLines[0].gameObject);
        currentLines.RemoveAt(0);
    }

    void RemoveAllLines() {
        for (int i = 0; i < currentLines.Count; i++) {
            Destroy(currentLines[i].gameObject);
        }
        currentLines.Clear();
    }

    // ---
    // GameState
    // ---

    void OnGameStateChanged(GameState gameState) {
        // Recycling only runs while the game is prepared, running or killed; in other states the
        // stack stays put.
        active = gameState == GameState.Running || gameState == GameState.Prepared || gameState == GameState.Killed;
    }
}
