/*
 * Intro screen that starts the intro animation two seconds after opening, then goes to the game
 * when it is skipped or ends.
 */
using CalviLin;
using UnityEngine;

public class IntroMenu : CurtainMenu
{
	[SerializeField]
	protected Intro intro;
	
	protected override void Start()
	{
		base.Start();
		
		// Passing false leaves animating unset, so Skip works during the wait.
		InvokeDelayed(2, intro.StartAnimation, false);
	}

	public void OnSkip()
	{
		if (animating)
			return;
		
		Game.Audio.PlayButtonClick();
		
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToGame));
	}

	public void IntroEndedHandler()
	{
		StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToGame));
	}
}
