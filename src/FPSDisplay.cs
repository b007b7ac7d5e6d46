using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug frame-rate text, refreshed every interval from the frames counted in unscaled time.
/// </summary>
[RequireComponent(typeof(Text))]
public class FPSDisplay : MonoBehaviour
{
	[SerializeField]
	private float interval = 0.5f;

	private Text text;
	private int frames;
	private float elapsed;

	private void Awake()
	{
		text = GetComponent<Text>();
	}

	private void Update()
	{
		frames++;
		elapsed += Time.unscaledDeltaTime;

		if (elapsed < interval)
		{
			return;
		}

		text.text = Mathf.FloorToInt(frames / elapsed + 0.5f) + " FPS";
		frames = 0;
		elapsed = 0;
	}

	/// <summary>
	/// Starts the count again and clears the text until the next refresh.
	/// </summary>
	public void Restart()
	{
		frames = 0;
		elapsed = 0;
		text.text = string.Empty;
	}
}
