/*
 * Starts loading the main menu scene asynchronously and pulses the loading text's alpha between
 * minAlpha and fully opaque until that scene replaces this one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingMenu : MonoBehaviour
{
	// References.
	[SerializeField]
	private Text loadingIndicator;
	
	// Settings.
	[SerializeField]
	private float animationTime;
	[SerializeField]
	private float minAlpha;
	
	// Animation.
	private float animationSpeed;
	private bool fadeOut = true;

	private void Start()
	{
		// Alpha change per second; for example, animationTime 0.5 gives 2, so a swing from 1 down
		// to 0 takes half a second.
		animationSpeed = 1f / animationTime;
		// The fade steps use Time.deltaTime, which is zero at timeScale 0, so timeScale is set to
		// 1 here.
		Time.timeScale = 1;
		SceneManager.LoadSceneAsync(NavigationManager.MAIN_MENU_SCENE);
	}
	
	private void Update()
	{
		if (fadeOut)
		{
			float alpha = Mathf.Max(loadingIndicator.color.a - animationSpeed * Time.deltaTime, minAlpha);
			loadingIndicator.color = loadingIndicator.color.SetA(alpha);
			if (alpha <= minAlpha + 0.001f)
			{
				fadeOut = false;
			}
		}
		else
		{
			float alpha = Mathf.Min(loadingIndicator.color.a + animationSpeed * Time.deltaTime, 1f);
			loadingIndicator.color = loadingIndicator.color.SetA(alpha);
			if (alpha > 0.999f)
			{
				fadeOut = true;
			}
		}
	}
}
