using UnityEngine;
using CalviLin;
using Prime31.MessageKit;

[RequireComponent(typeof(BoxCollider2D))]
public class Floor : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Additional width
	/// </summary>
	public float additionalWidth;


	/// <summary>
	/// BoxCollider2D component
	/// </summary>
	private BoxCollider2D[] boxColl2Ds;

	#endregion


	#region Methods

	/// <summary>
	/// Every BoxCollider2D on the object is resized, not just the first one.
	/// </summary>
	private void Awake ()
	{
		//get references
		boxColl2Ds = GetComponents<BoxCollider2D>();
	}

	private void Start ()
	{
		//init
		ResizeColliders();
		//add observers
		MessageKit.addObserver
		(
			MessageType.CameraResized,
			ResizeColliders
		);
	}

	private void OnDestroy ()
	{
		//remove observers
		MessageKit.removeObserver
		(
			MessageType.CameraResized,
			ResizeColliders
		);
	}

	/// <summary>
	/// Resize the collider x size according to camera
	/// </summary>
	private void ResizeColliders ()
	{
		//set collider sizes
		for (int i = 0; i < boxColl2Ds.Length; i++)
			boxColl2Ds[i].size = boxColl2Ds[i].size.SetX (Game.Camera.Size.Width + additionalWidth);
	}

	/// <summary>
	/// Trigger enter callback
	/// </summary>
	/// <param name="collision">Collision information</param>
	private void OnTriggerEnter2D (Collider2D collision)
	{
		//make sure it is a IStandable
		IStandable standable = collision.GetComponent<IStandable>();
		// Objects without IStandable are ignored.
		if (standable == null)
			return;
		//tell the object it now stands on it
		standable.StandOn (gameObject);
	}

	/// <summary>
	/// Trigger exit callback
	/// </summary>
	/// <param name="collision">Collision information</param>
	private void OnTriggerExit2D (Collider2D collision)
	{
		//make sure it is a IStandable
		IStandable standable = collision.GetComponent<IStandable>();
		if (standable == null)
			return;
		//tell the object it stopped standing on it
		standable.StandStopped (gameObject);
	}

	#endregion
}
