/*
 * Shows the end-of-round results whenever the game state becomes Ended, and deactivates itself for
 * any other state. On that change it submits the score, reports the round, resets the doubling
 * flag and starts a coroutine. The coroutine reveals height, stars, score and flowers in turn,
 * then decides whether to offer the rewarded-ad doubling button. Restart and main-menu set the
 * animating flag and pass their action to the ad service, running it directly when CanShowAd
 * returns false. Observers added in Start are removed in OnDestroy.
 */
using System.Collections;
using DG.Tweening;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class EndGameMenu : Menu
{
    [SerializeField]
    private Text heightText;
    [SerializeField]
    private Text starsText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private GameObject newBestHeight;
    [SerializeField]
    private GameObject newBestStars;
    [SerializeField]
    private GameObject newBestScore;
    [SerializeField]
    private Text flowersText;
    [SerializeField]
    private GameObject flowersIcon;
    [SerializeField]
    private ToggleImageButton soundButton;

    [SerializeField]
    [Header("Double Flowers")]
    private RippleButton doubleFlowersButton;
    [SerializeField]
    private Text doubleFlowersText;

    /// <summary>
    /// Result of the latest SubmitScore call, read by the doubling UI and the reward callback.
    /// </summary>
    private ProfileManager.RoundReport roundReport;
    /// <summary>
    /// Set once the rewarded ad pays out, which hides the button and shows the doubled text until
    /// the next Ended state resets it.
    /// </summary>
    private bool flowersDoubled = false;

    private void Start()
    {
        // Applies the current state at once, because the subscription below only sees later
        // changes; any state other than Ended deactivates the object here.
        GameStateChangedHandler(Game.State);
        MessageKit<GameState>.addObserver(MessageType.GameStateChanged, GameStateChangedHandler);
        MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
    }

    private void PrepareDoubleFlowersUI()
    {
        // Hidden at round start; UpdateDoubleFlowersUI sets visibility only after the score reveal
        // ends.
        doubleFlowersButton.gameObject.SetActive(false);
        doubleFlowersText.gameObject.SetActive(false);
    }

    private void UpdateDoubleFlowersUI()
    {
        // The button needs a flower count above zero, a ready rewarded ad and no prior doubling,
        // so a round with 0 flowers keeps it hidden even with an ad ready.
        doubleFlowersButton.gameObject.SetActive(roundReport.flowers > 0 && Game.Ads.IsRewardedAdReady() && !flowersDoubled);
        doubleFlowersText.gameObject.SetActive(flowersDoubled);
    }

    private void OnDestroy()
    {
        MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, GameStateChangedHandler);
        MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
    }

    private void InputActionHandler(InputActionType actionType)
    {
        if (animating)
        {
            return;
        }
        // The observer stays registered while the object is inactive, so this check stops Back
        // from acting outside the Ended state.
        if (Game.State != GameState.Ended)
        {
            return;
        }
        switch (actionType)
        {
            case InputActionType.Back:
                OnMainMenu();
                break;
        }
    }

    public void OnRestart()
    {
        if (animating)
        {
            return;
        }
        Game.Audio.PlayButtonClick();
        // Set before the ad check so further clicks, Back or Cancel are ignored;
        // GameStateChangedHandler clears it when results are shown again.
        animating = true;
        // CanShowAd is given the restart as a callback; when it returns false the restart runs
        // directly below.
        var showAd = Game.Ads.CanShowAd(() => Game.Controller.RestartGame());
        if (!showAd)
        {
            Game.Controller.RestartGame();
        }
    }

    public void OnMainMenu()
    {
        if (animating)
        {
            return;
        }
        Game.Audio.PlayButtonClick();
        animating = true;
        var showAd = Game.Ads.CanShowAd(() => Game.Navigation.ExitGameToMenu());
        if (!showAd)
        {
            Game.Navigation.ExitGameToMenu();
        }
    }

    public void OnToggleSound()
    {
        Game.Settings.ToggleSound();
        soundButton.On = Game.Settings.SoundEnabled;
        Game.Audio.PlayButtonClick();
    }

    public void OnDoubleFlowers()
    {
        // Both callbacks end in UpdateDoubleFlowersUI, so the button is recomputed from ad
        // readiness and flowersDoubled.
        Game.Ads.ShowRewardedAd(() =>
        {
            // Grants base plus bonus flowers again, e.g. 12 and 3 add 15.
            Game.Profile.AddFlowers(roundReport.flowers + roundReport.additionalFlowers);
            flowersDoubled = true;
            UpdateDoubleFlowersUI();
            Game.Reporting.GameRewardDoubled(roundReport);
        }, UpdateDoubleFlowersUI);
    }

    private void LateUpdate()
    {
        // Cancel is polled as well as the Back input action. If both fire, the animating check in
        // OnMainMenu turns the second call into a no-op.
        if (Input.GetButtonUp("Cancel"))
        {
            OnMainMenu();
        }
    }

    private void GameStateChangedHandler(GameState gameState)
    {
        var visible = gameState == GameState.Ended;
        gameObject.SetActive(visible);
        if (visible)
        {
            flowersDoubled = false;
            // Runs each time an Ended state arrives; the returned report drives the displays,
            // reporting and achievements.
            roundReport = Game.Profile.SubmitScore();
            Game.Reporting.GameEnded(roundReport);
            Game.Achievements.GameEndedHandler(roundReport);
            PrepareDoubleFlowersUI();
            StartCoroutine(ShowScore(roundReport));
            // Clears the flag set by Restart or Main Menu so the new results screen accepts input.
            animating = false;
        }
    }

    private IEnumerator ShowScore(ProfileManager.RoundReport roundReport)
    {
        heightText.gameObject.SetActive(false);
        newBestHeight.SetActive(false);
        starsText.gameObject.SetActive(false);
        newBestStars.SetActive(false);
        scoreText.gameObject.SetActive(false);
        newBestScore.SetActive(false);
        // Shows base flowers plus any bonus, e.g. 12 and 3 give "12+3", while 12 and 0 give "12".
        string flowersString = string.Empty + roundReport.flowers;
        if (roundReport.additionalFlowers > 0)
        {
            flowersString += "+" + roundReport.additionalFlowers;
        }
        flowersText.text = flowersString;
        // Alpha 0 keeps the flowers line invisible until its fade near the end of the sequence.
        flowersText.color = flowersText.color.SetA(0);

        // Each stat waits 0.3 s and fades in over 0.2 s, and its new-best marker appears 0.1 s
        // later. The waits total 1.9 s of scaled time before the doubling UI is evaluated.
        float fadeInDuration = 0.2f;
        yield return new WaitForSeconds(0.3f);
        heightText.text = roundReport.height.ToString();
        heightText.color = heightText.color.SetA(0);
        heightText.gameObject.SetActive(true);
        heightText.DOFade(1, fadeInDuration);
        yield return new WaitForSeconds(0.1f);
        newBestHeight.SetActive(roundReport.isBestHeight);
        yield return new WaitForSeconds(0.3f);
        starsText.text = roundReport.stars.ToString();
        starsText.color = starsText.color.SetA(0);
        starsText.gameObject.SetActive(true);
        starsText.DOFade(1, fadeInDuration);
        yield return new WaitForSeconds(0.1f);
        newBestStars.SetActive(roundReport.isBestStars);
        yield return new WaitForSeconds(0.3f);
        scoreText.text = roundReport.score.ToString();
        scoreText.color = scoreText.color.SetA(0);
        scoreText.gameObject.SetActive(true);
        scoreText.DOFade(1, fadeInDuration);
        yield return new WaitForSeconds(0.1f);
        newBestScore.SetActive(roundReport.isBestScore);
        yield return new WaitForSeconds(0.3f);
        flowersText.DOFade(1, fadeInDuration);
        yield return new WaitForSeconds(0.4f);
        UpdateDoubleFlowersUI();
    }
}
