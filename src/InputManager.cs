/*
 * Turns player input into MessageKit messages: touches, the left mouse button and the
 * JumpLeft/JumpRight buttons become jump-start and jump-end player actions, and Cancel becomes a
 * Back input action. A two-state machine gates gameplay input. It switches to ActiveState while
 * the game state is Running or Prepared and to BlockedState otherwise, while Cancel is polled
 * every frame regardless. Touch and click positions go through a swappable handler that splits a
 * configured viewport area into left and right halves and can ignore excluded sub-areas. The
 * ExcludeLeftArea and ExcludeRightArea setters choose which handler is used.
 */
using System;
using CalviLin;
using Prime31.MessageKit;
using Prime31.StateKit;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Contemplates all the possible inputs and posts the respective message
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Returns true when the position produced a jump, which makes the active state stop processing
    /// any further input that frame.
    /// </summary>
    private delegate bool HandleTouch(Vector2 viewportTouchPosition);

    /// <summary>
    /// Rectangle in viewport space (0 to 1 on each axis) stored as insets from each edge rather
    /// than as corners; right and top are measured from the far edges.
    /// </summary>
    [Serializable]
    public struct ViewportArea
    {
        public float left, right, top, bottom;

        public ViewportArea(float left, float right, float top, float bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public bool Contains(Vector2 point)
        {
            return Contains(point.x, point.y);
        }

        public bool Contains(float x, float y)
        {
            // Bounds are strict, so points exactly on an edge are outside. Example: left 0.1 and
            // right 0.2 accept x only in the open range 0.1 to 0.8.
            return x > left && x < 1f - right && y > bottom && y < 1f - top;
        }
    }

    /// <summary>
    /// All three are insets over the whole viewport; the excluded areas are tested in full-screen
    /// coordinates, not relative to the two halves.
    /// </summary>
    [SerializeField]
    private ViewportArea viewportArea, leftExcludedArea, rightExcludedArea;
    /// <summary>
    /// Derived in Start from viewportArea and not serialized.
    /// </summary>
    private ViewportArea leftArea, rightArea;

    private SKStateMachine<InputManager> gameInputState;

    /// <summary>
    /// Either HandleTouchNormal or HandleTouchWithExcludedAreas, swapped by the exclusion setters.
    /// </summary>
    private HandleTouch handleTouch;
    private bool excludeRightArea;
    private bool excludeLeftArea;

    private void Start()
    {
        // Keeps a handler already chosen by an exclusion setter that ran before Start.
        if (handleTouch == null)
        {
            handleTouch = HandleTouchNormal;
        }

        // The only difference of the left and right area is the horizontal area bounds
        float centerX = (1 + viewportArea.left - viewportArea.right) * .5f;
        // As the right inset, 1 - centerX leaves the left area spanning left .. centerX.
        leftArea = new ViewportArea(viewportArea.left, 1 - centerX, viewportArea.top, viewportArea.bottom);
        // centerX is the midpoint of the usable width: left 0.1 and right 0.2 give (1 + 0.1 - 0.2)
        // * 0.5 = 0.45, halfway between 0.1 and 0.8, so the halves cover 0.1 to 0.45 and 0.45 to
        // 0.8; a touch exactly at 0.45 lies in neither because Contains is strict.
        rightArea = new ViewportArea(centerX, viewportArea.right, viewportArea.top, viewportArea.bottom);

        // Starts in ActiveState; the immediate OnGameStateChanged call then switches to the state
        // matching the current game state, since the observer only hears later changes.
        gameInputState = new SKStateMachine<InputManager>(this, new ActiveState());
        gameInputState.addState(new BlockedState());
        OnGameStateChanged(Game.State);

        MessageKit<GameState>.addObserver(MessageType.GameStateChanged, OnGameStateChanged);
    }

    private void OnDestroy()
    {
        MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, OnGameStateChanged);
    }

    private void OnGameStateChanged(GameState gameState)
    {
        GameInputActive = (gameState == GameState.Running || gameState == GameState.Prepared);
    }

    private void Update()
    {
        // Gameplay input is read only through the state machine, while Cancel is polled outside
        // it, so Back is still posted while input is blocked.
        gameInputState.update(Time.deltaTime);
        if (Input.GetButtonUp("Cancel"))
        {
            MessageKit<InputActionType>.post(MessageType.InputAction, InputActionType.Back);
        }
    }

    private bool HandleTouchNormal(Vector2 viewportTouchPosition)
    {
        // The left half is tested first; false means neither half was hit and the caller keeps
        // scanning.
        if (leftArea.Contains(viewportTouchPosition))
        {
            PostLeftJump();
            return true;
        }
        else if (rightArea.Contains(viewportTouchPosition))
        {
            PostRightJump();
            return true;
        }

        return false;
    }

    private bool HandleTouchWithExcludedAreas(Vector2 viewportTouchPosition)
    {
        // A touch in an enabled excluded zone returns false without trying the other half, because
        // the halves are in an else-if chain.
        if (leftArea.Contains(viewportTouchPosition))
        {
            if (excludeLeftArea && leftExcludedArea.Contains(viewportTouchPosition))
            {
                return false;
            }

            PostLeftJump();
            return true;
        }
        else if (rightArea.Contains(viewportTouchPosition))
        {
            if (excludeRightArea && rightExcludedArea.Contains(viewportTouchPosition))
            {
                return false;
            }

            PostRightJump();
            return true;
        }

        return false;
    }

    private void PostLeftJump()
    {
        MessageKit<PlayerActionType>.post(MessageType.PlayerAction, PlayerActionType.JumpLeftStart);
    }

    private void PostRightJump()
    {
        MessageKit<PlayerActionType>.post(MessageType.PlayerAction, PlayerActionType.JumpRightStart);
    }

    private void PostJumpEnded()
    {
        MessageKit<PlayerActionType>.post(MessageType.PlayerAction, PlayerActionType.JumpEnd);
    }

    /*************************************************************/
    /* STATES                                                    */
    /*************************************************************/
    private class ActiveState : SKState<InputManager>
    {
        public override void update(float deltaTime)
        {
            // At most one action is posted per frame: the first began touch that hits a half, or
            // the first ended or canceled touch, returns at once. Moved and stationary touches are
            // ignored, and an ending touch posts JumpEnd even if it began outside both halves.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    if (_context.handleTouch(Game.Camera.ScreenToViewportPoint(touch.position)))
                    {
                        return;
                    }
                }
                else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    _context.PostJumpEnded();
                    return;
                }
            }

            // Mouse and then keyboard are checked only when no touch produced an action; a click
            // outside both halves falls through to them.
            if (Input.GetMouseButtonDown(0) && _context.handleTouch(Game.Camera.ScreenToViewportPoint(Input.mousePosition)))
            {
                return;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _context.PostJumpEnded();
                return;
            }

            // JumpLeft wins if both buttons go down in the same frame.
            if (Input.GetButtonDown("JumpLeft"))
            {
                _context.PostLeftJump();
                return;
            }
            else if (Input.GetButtonDown("JumpRight"))
            {
                _context.PostRightJump();
                return;
            }

            if (Input.GetButtonUp("JumpLeft") || Input.GetButtonUp("JumpRight"))
            {
                _context.PostJumpEnded();
            }
        }
    }

    /// <summary>
    /// Ignores all gameplay input; only the Cancel check in Update still runs.
    /// </summary>
    private class BlockedState : SKState<InputManager>
    {
        public override void update(float deltaTime)
        {
        }
    }

    /*************************************************************/
    /* PROPERTIES                                                */
    /*************************************************************/
    public bool GameInputActive
    {
        get
        {
            // Reads true only while ActiveState is the machine's current state.
            return gameInputState.currentState is ActiveState;
        }
        set
        {
            if (value)
            {
                gameInputState.changeState<ActiveState>();
            }
            else
            {
                gameInputState.changeState<BlockedState>();
            }
        }
    }

    public bool ExcludeRightArea
    {
        get
        {
            return excludeRightArea;
        }
        set
        {
            // Repeating the current value leaves the handler untouched.
            if (excludeRightArea == value)
            {
                return;
            }

            excludeRightArea = value;

            // The excluded-areas handler stays in use while either flag is set; ExcludeLeftArea
            // applies the same rule.
            if (excludeRightArea || excludeLeftArea)
            {
                handleTouch = HandleTouchWithExcludedAreas;
            }
            else
            {
                handleTouch = HandleTouchNormal;
            }
        }
    }

    public bool ExcludeLeftArea
    {
        get
        {
            return excludeLeftArea;
        }
        set
        {
            if (excludeLeftArea == value)
            {
                return;
            }

            excludeLeftArea = value;

            if (excludeRightArea || excludeLeftArea)
            {
                handleTouch = HandleTouchWithExcludedAreas;
            }
            else
            {
                handleTouch = HandleTouchNormal;
            }
        }
    }

    /// <summary>
    /// Editor gizmos showing the two excluded areas as half-transparent cubes, left green and right
    /// blue, placed relative to the game camera.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        GameCamera gameCamera = FindObjectOfType<GameCamera>();
        Camera cam = gameCamera.GetComponent<Camera>();

        var height = cam.orthographicSize * 2;
        var width = height * cam.aspect;

        // The viewport centre is the left inset plus half the width between insets, converted to
        // world units relative to the camera centre using the orthographic view size
        // (orthographicSize * 2 tall, times aspect wide). Example: left 0 and right 0.5 with a
        // 10-unit-wide view give viewport x 0.25, an offset of (0.25 - 0.5) * 10 = -2.5 and a cube
        // 5 units wide.
        Vector2 leftViewportCenter = new Vector2((1f - leftExcludedArea.right - leftExcludedArea.left) * .5f + leftExcludedArea.left, (1f - leftExcludedArea.top - leftExcludedArea.bottom) * .5f + leftExcludedArea.bottom);
        Vector3 leftCenter = new Vector3((leftViewportCenter.x - .5f) * width, (leftViewportCenter.y - .5f) * height, 5);
        Vector3 leftSize = new Vector3((1f - leftExcludedArea.right - leftExcludedArea.left) * width, (1f - leftExcludedArea.top - leftExcludedArea.bottom) * height, 1);
        Gizmos.color = Color.green.SetA(.5f);
        Gizmos.DrawCube(leftCenter + cam.transform.position, leftSize);

        Vector2 rightViewportCenter = new Vector2((1f - rightExcludedArea.right - rightExcludedArea.left) * .5f + rightExcludedArea.left, (1f - rightExcludedArea.top - rightExcludedArea.bottom) * .5f + rightExcludedArea.bottom);
        Vector3 rightCenter = new Vector3((rightViewportCenter.x - .5f) * width, (rightViewportCenter.y - .5f) * height, 5);
        Vector3 rightSize = new Vector3((1f - rightExcludedArea.right - rightExcludedArea.left) * width, (1f - rightExcludedArea.top - rightExcludedArea.bottom) * height, 1);
        Gizmos.color = Color.blue.SetA(.5f);
        Gizmos.DrawCube(rightCenter + cam.transform.position, rightSize);
    }
}
