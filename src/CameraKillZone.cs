using CalviLin;
using Prime31.MessageKit;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class CameraKillZone : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Offset from the bottom
	/// </summary>
	public float yOffset;
	/// <summary>
	/// Additional width
	/// </summary>
	public float additionalWidth;

	/// <summary>
	/// BoxCollider2D component
	/// </summary>
	private BoxCollider2D coll2D;

	#endregion


	#region Methods

	private void Awake ()
	{
		//get references
		coll2D = GetComponent <BoxCollider2D>();
	}

	/// <summary>
	/// Applies the current camera size and state once before listening for changes.
	/// </summary>
	private void Start ()
	{
		//init
		OnCameraResized ();
		OnGameStateChanged (Game.State);
		//add observers
		MessageKit.addObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
		MessageKit<GameState>.addObserver
		(
			MessageType.GameStateChanged,
			OnGameStateChanged
		);
	}

	private void OnDestroy ()
	{
		//remove observers
		MessageKit.removeObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
		MessageKit<GameState>.removeObserver
		(
			MessageType.GameStateChanged,
			OnGameStateChanged
		);
	}

	/// <summary>
	/// Trigger enter point
	/// </summary>
	private void OnTriggerEnter2D (Collider2D collision)
	{
		//get killable and kill it
		IKillable killable = collision.GetComponent<IKillable>();
		// Any collider with an IKillable component is killed, not only the player.
		if (killable != null)
			killable.Kill (this);
	}

	/// <summary>
	/// Handler for CameraResized message
	/// </summary>
	private void OnCameraResized ()
	{
		//set transform y position
		transform.localPosition = transform.localPosition.SetY (-Game.Camera.Size.Height * 0.5f + yOffset);
		//set collider x size
		coll2D.size = coll2D.size.SetX (Game.Camera.Size.Width + additionalWidth);
	}

	/// <summary>
	/// Handler for game state change message
	/// </summary>
	/// <param name="gameState">New game state</param>
	private void OnGameStateChanged (GameState gameState)
	{
		//set collider
		// The zone only kills while the game is Prepared or Running.
		coll2D.enabled = gameState == GameState.Running || gameState == GameState.Prepared;
	}

	#endregion
}
