using CalviLin;
using UnityEngine;

/// <summary>
/// Entry point to the camera's parts: it registers as Game.Camera and sets the view to startWidth
/// in Awake, before anything reads the size, and initializes the backgrounds under it.
/// </summary>
[RequireComponent(typeof(Camera), typeof(CameraSize), typeof(Rigidbody2D))]
public class GameCamera : MonoBehaviour
{
	/// <summary>
	/// View width in world units; the main menu scales it with the canvas width.
	/// </summary>
	public float startWidth = 9;
	public Background background;

	private Camera cam;

	public CameraSize Size { get; private set; }

	public Rigidbody2D Rigidbody2D { get; private set; }

	private void Awake()
	{
		Game.Camera = this;

		cam = GetComponent<Camera>();
		Size = GetComponent<CameraSize>();
		Rigidbody2D = GetComponent<Rigidbody2D>();

		// CameraSize, a required component, was awake first and has its Camera.
		Size.Width = startWidth;
	}

	/// <summary>
	/// In Start, so the backgrounds' own Awake has run; inactive ones are included.
	/// </summary>
	private void Start()
	{
		foreach (Initializable initializable in GetComponentsInChildren<Initializable>(true))
		{
			initializable.Initialize();
		}
	}

	public Vector3 ScreenToViewportPoint(Vector3 position)
	{
		return cam.ScreenToViewportPoint(position);
	}
}
