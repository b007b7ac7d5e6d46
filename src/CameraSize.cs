using UnityEngine;
using Prime31.MessageKit;

/// <summary>
/// Represents camera size
/// </summary>
public class CameraSize : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Camera component
	/// </summary>
	private Camera cam;
	/// <summary>
	/// Width of the camera
	/// </summary>
	private float width;

	#endregion


	#region Properties

	/// <summary>
	/// Gets or set width of the camera
	/// </summary>
	/// <value>New width</value>
	public float Width
	{
		// Height is always derived from width and the aspect ratio.
		get
		{
			return width;
		}
		set
		{
			// An unchanged width posts nothing, so listeners are not resized again.
			if (width == value)
				return;
			width = value;
			Height = width / cam.aspect;
			// Orthographic size is half the view height, e.g. width 9 at aspect 0.5625 gives
			// height 16 and size 8.
			cam.orthographicSize = Height * 0.5f;
			// Posted after Height is set, so listeners see the new width and height.
			MessageKit.post (MessageType.CameraResized);
		}
	}

	/// <summary>
	/// Gets or sets height of the camera
	/// </summary>
	/// <value>New height</value>
	public float Height { get; private set; }

	#endregion


	#region Methods

	private void Awake ()
	{
		//get references
		cam = GetComponent<Camera>();
	}

	#endregion
}
