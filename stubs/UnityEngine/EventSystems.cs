// Stand-in for UnityEngine.EventSystems (UIBehaviour, EventTrigger, pointer event data) and RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the UI components.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	/// <summary>Data passed to an event trigger's callbacks.</summary>
	public class BaseEventData
	{
	}

	/// <summary>A pointer event; position is in screen pixels.</summary>
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
	}

	/// <summary>The pointer events an EventTrigger entry can answer.</summary>
	public enum EventTriggerType
	{
		PointerExit,
		PointerDown,
		PointerUp
	}

	/// <summary>Holds entries that call their callback when their pointer event happens on this object.</summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();
	}
}

namespace UnityEngine
{
	/// <summary>Conversions between screen points and rect transforms.</summary>
	public static class RectTransformUtility
	{
		/// <summary>
		/// The screen point relative to the rect's world position, divided by its lossy scale. Canvases are taken
		/// as screen overlays (world units are pixels), so the camera is not needed.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 origin = rect.position;
			Vector3 scale = rect.lossyScale;
			localPoint = new Vector2((screenPoint.x - origin.x) / scale.x, (screenPoint.y - origin.y) / scale.y);
			return true;
		}
	}
}
