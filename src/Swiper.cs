/*
 * Detects swipes on a UI element by adding pointer-down, pointer-up and pointer-exit entries to
 * its EventTrigger. A press records the screen position. On release both points go into the
 * element's local space through the parent canvas camera. If the distance reaches minSwipeDistance
 * and the direction is not center, the direction is passed to SwipedListeners. Leaving the element
 * cancels the pending swipe.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class Swiper : MonoBehaviour
{
    public delegate void SwipedHandler(Direction.Planar direction);
    public event SwipedHandler SwipedListeners;

    [SerializeField]
    private float minSwipeDistance;

    private EventTrigger eventTrigger;
    private Canvas parentCanvas;

    /// <summary>
    /// True from a press until its release or exit; a release without it is ignored.
    /// </summary>
    private bool dragInProgress;
    private Vector2 downPosition;

    private void Awake()
    {
        eventTrigger = GetComponent<EventTrigger>();
        AddTrigger(EventTriggerType.PointerDown, OnPointerDown);
        AddTrigger(EventTriggerType.PointerUp, OnPointerUp);
        AddTrigger(EventTriggerType.PointerExit, OnPointerExit);
        parentCanvas = GetComponentInParent<Canvas>();
    }

    private void AddTrigger(EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        var entry = new EventTrigger.Entry
        {
            eventID = type
        };

        entry.callback.AddListener(call);
        eventTrigger.triggers.Add(entry);
    }

    public void OnPointerDown(BaseEventData data)
    {
        var pointerData = (PointerEventData) data;
        downPosition = pointerData.position;
        dragInProgress = true;
    }

    public void OnPointerUp(BaseEventData data)
    {
        if (!dragInProgress)
        {
            return;
        }
        dragInProgress = false;

        var pointerDownVector = new Vector2();
        var pointerUpVector = new Vector2();
        // Both points use the same rect and camera, so the difference and minSwipeDistance are in
        // the element's local units.
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform) transform, downPosition, parentCanvas.worldCamera, out pointerDownVector);
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform) transform, ((PointerEventData) data).position, parentCanvas.worldCamera, out pointerUpVector);
        var vector = pointerUpVector - pointerDownVector;
        // Squared lengths avoid a square root; e.g. with minSwipeDistance 50 a 30 by 30 move is
        // rejected, since 1800 < 2500.
        if (vector.sqrMagnitude < minSwipeDistance * minSwipeDistance)
        {
            return;
        }
        var direction = VectorUtils.GetDirection2D(vector);
        // Only non-center results reach the cast to the planar type that listeners receive.
        if (direction == Direction.PlanarCenter.Center)
        {
            return;
        }
        if (SwipedListeners != null)
        {
            SwipedListeners((Direction.Planar) direction);
        }
    }

    public void OnPointerExit(BaseEventData data)
    {
        dragInProgress = false;
    }
}
