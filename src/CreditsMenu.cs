/*
 * Runs the credits screen. On start it opens the curtain, sets normal time speed and sound, and
 * subscribes to input actions. Back and the options button close the curtain and then go to the
 * options screen. Two other buttons open external web pages after a short delay.
 */
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class CreditsMenu : CurtainMenu
{
    [SerializeField]
    private ScrollRect scroller;

    protected override void Start()
    {
        base.Start();
        UpdateUI();
        // Forces normal time speed, so scaled-time waits and tweens on this screen run at full
        // rate whatever value timeScale had on entry.
        Time.timeScale = 1f;
        Game.Audio.SetNormalSound();
        MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
    }

    private void OnDestroy()
    {
        // Pairs with the addObserver in Start, so the message bus keeps no handler for a destroyed
        // menu.
        MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
    }

    private void UpdateUI()
    {
    }

    private void InputActionHandler(InputActionType actionType)
    {
        // Input is ignored while a curtain transition runs, so repeated Back presses cannot start
        // a second transition.
        if (animating)
        {
            return;
        }
        switch (actionType)
        {
            case InputActionType.Back:
                OnOptions();
                break;
        }
    }

    private void NavigateToFacebook()
    {
        Application.OpenURL("https://www.facebook.com/CyleVel");
    }

    private void NavigateToTwitter()
    {
        Application.OpenURL("https://twitter.com/CyleVel");
    }

    public void OnOptions()
    {
        if (animating)
        {
            return;
        }
        Game.Audio.PlayButtonClick();
        StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToOptions));
    }

    public void OnFacebook()
    {
        if (animating)
        {
            return;
        }
        Game.Audio.PlayButtonClick();
        // The page opens 0.35 seconds after the click sound is started.
        InvokeDelayed(0.35f, NavigateToFacebook, true);
    }

    public void OnTwitter()
    {
        if (animating)
        {
            return;
        }
        Game.Audio.PlayButtonClick();
        InvokeDelayed(0.35f, NavigateToTwitter, true);
    }
}
