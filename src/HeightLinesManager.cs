/*
 * Marks the profile's best and last heights with two line objects in the world. On each
 * PrepareGame message it creates the lines if they are missing and shows each one only when it
 * passes the thresholds. MoveLines shifts the lines with the world. HideLines destroys them, so
 * the next prepare makes new ones.
 */
using UnityEngine;
using Prime31.MessageKit;

public class HeightLinesManager : MonoBehaviour
{
    [SerializeField]
    private GameObject bestHeightPrefab;

    [SerializeField]
    private GameObject lastHeightPrefab;

	[SerializeField]
	private float minHeight;

	[SerializeField]
	private float minDistance;

    private GameObject bestHeightLine;

	private GameObject lastHeightLine;

	void Awake()
	{
		MessageKit.addObserver(MessageType.PrepareGame, PrepareGameHandler);
	}

	void OnDestroy()
	{
		MessageKit.removeObserver(MessageType.PrepareGame, PrepareGameHandler);
	}

	private void PrepareGameHandler()
	{
		if (bestHeightLine == null) {
			bestHeightLine = Instantiate(bestHeightPrefab);
		}

		if (lastHeightLine == null) {
			lastHeightLine = Instantiate(lastHeightPrefab);
		}

		int bestHeight = CalviLin.Game.Profile.BestHeight;
		int lastHeight = CalviLin.Game.Profile.LastHeight;

		// The best line shows only above minHeight.
		if (bestHeight > minHeight) {
			bestHeightLine.gameObject.SetActive(true);
			bestHeightLine.transform.position = VectorUtils.SetY(bestHeightLine.transform.position, bestHeight);
		} else {
			bestHeightLine.gameObject.SetActive(false);
		}

		// The last line must be above minHeight and more than minDistance from the best. Example:
		// with minDistance 20, best 500 and last 490 hides the last line.
		if (lastHeight > minHeight && Mathf.Abs(bestHeight - lastHeight) > minDistance) {
			lastHeightLine.gameObject.SetActive(true);
			lastHeightLine.transform.position = VectorUtils.SetY(lastHeightLine.transform.position, lastHeight);
		} else {
			lastHeightLine.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shifts the lines down with the world, so they stay at their heights.
	/// </summary>
	public void MoveLines(float amount)
	{
		// Both references are null after HideLines, so calling this before the next PrepareGame
		// throws.
		bestHeightLine.transform.position = bestHeightLine.transform.position.AddY(-amount);
		lastHeightLine.transform.position = lastHeightLine.transform.position.AddY(-amount);
	}

    public void HideLines()
    {
		if (bestHeightLine != null) {
			DestroyImmediate(bestHeightLine);
			
			// The field is cleared so the next PrepareGame instantiates a new line.
			bestHeightLine = null;
		}

		if (lastHeightLine != null) {
			DestroyImmediate(lastHeightLine);
			
			lastHeightLine = null;
		}
    }
}
