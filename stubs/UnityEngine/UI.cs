// Stand-in for Unity's UI (Canvas, CanvasGroup, Text, Image, Button, CanvasScaler, ScrollRect): values kept, nothing drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>The root of a UI tree.</summary>
	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	/// <summary>Alpha applied to a whole UI subtree.</summary>
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
	}

	/// <summary>How a Text treats lines wider than its rect.</summary>
	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}
}

namespace UnityEngine.UI
{
	/// <summary>A drawable UI element with a colour.</summary>
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform
		{
			get { return (RectTransform) transform; }
		}
	}

	/// <summary>A graphic that a mask may clip.</summary>
	public abstract class MaskableGraphic : Graphic
	{
	}

	/// <summary>A label.</summary>
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public HorizontalWrapMode horizontalOverflow { get; set; }

		/// <summary>An estimate: half the font size per character of the longest line.</summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in (text ?? "").Split('\n'))
				{
					longest = Math.Max(longest, line.Length);
				}
				return longest * fontSize * 0.5f;
			}
		}
	}

	/// <summary>A picture showing a sprite.</summary>
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	/// <summary>The sprites a selectable shows in its highlighted, pressed and disabled states; none is drawn here.</summary>
	[Serializable]
	public struct SpriteState
	{
	}

	/// <summary>Base of the interactive UI elements.</summary>
	public class Selectable : UIBehaviour
	{
		private Image targetImage;

		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }

		/// <summary>The image it tints or swaps; defaults to the Image on the same object.</summary>
		public Image image
		{
			get
			{
				if (targetImage == null)
				{
					targetImage = GetComponent<Image>();
				}
				return targetImage;
			}
			set { targetImage = value; }
		}
	}

	/// <summary>A button; the host's click command invokes onClick.</summary>
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	/// <summary>Scales a canvas against a reference resolution.</summary>
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}

	/// <summary>A scrolling view (only held by the menus here).</summary>
	public class ScrollRect : UIBehaviour
	{
	}
}
