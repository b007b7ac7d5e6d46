/*
 * Lets the player browse the profile's characters, buy locked ones and start a run with the chosen
 * one. Start clamps the saved selection into range and builds one hidden animation instance per
 * character. It then shows the selected instance in characterContainer. Swipes, the arrow buttons
 * and Back all check the inherited animating flag first. SelectCharacter slides the new character
 * in on otherCharacterContainer while the old one slides out. CharacterSelectedHandler then swaps
 * the two container references, so characterContainer always holds the visible character.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerSelection : CurtainMenu
{
	[SerializeField]
	private BackgroundSwitcher backgroundSwitcher;

	[SerializeField]
	private Text flowersText;

	[SerializeField]
	private Text characterNameText;

	[SerializeField]
	private Swiper swiper;

	[SerializeField]
	private GameObject previousButton;

	[SerializeField]
	private GameObject nextButton;

	[SerializeField]
	private RippleButton playButton;

	[SerializeField]
	private AmountRippleButton buyButton;

	[SerializeField]
	private RectTransform characterContainer;

	[SerializeField]
	private RectTransform otherCharacterContainer;

	[SerializeField]
	private BuyFlowersPopUp buyFlowersPopUp;

	[SerializeField]
	private float animationTime;

	[SerializeField]
	private Ease animationEase;

	[SerializeField]
	private bool alwaysShowIntro;

	[Header("Power Up Info")]
	[SerializeField]
	private GameObject powerUpsText;

	[SerializeField]
	private GameObject reviveCostsLessText;

	[SerializeField]
	private GameObject magnetIcon;

	[SerializeField]
	private GameObject powerJumpIcon;

	[SerializeField]
	private GameObject flowersForFirefliesPowerUp;

	private int selectedCharacter;

	private Vector2 currentCharacterImagePosition;

	private Vector2 nextCharacterImagePosition;

	private GameObject[] characterAnimations;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		Time.timeScale = 1f;
		// Clamping keeps a saved index valid for the current list: with 3 characters a saved 5
		// becomes 2, and a negative value becomes 0.
		selectedCharacter = Mathf.Clamp(Game.Settings.SelectedCharacter, 0, Game.Profile.Characters.Count - 1);
		UpdateUI();
		PrepareCharacterSelection();
		swiper.SwipedListeners += SwipedHandler;
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
	}

	private void OnDestroy()
	{
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
	}

	private void UpdateUI()
	{
		flowersText.text = Game.Profile.Flowers.ToString();
		// An arrow shows only where a neighbour exists, so index 0 hides Previous and the last
		// index hides Next.
		previousButton.SetActive(selectedCharacter > 0);
		nextButton.SetActive(selectedCharacter < Game.Profile.Characters.Count - 1);
		PlayerCharacterInfo character = Game.Profile.GetCharacter(selectedCharacter);
		// Only one of Play and Buy is visible, chosen by Available. The price is still written
		// when Play is the one showing.
		playButton.gameObject.SetActive(character.Available);
		buyButton.Amount = character.cost.Value.ToString();
		buyButton.Affordable = Game.Economy.IsCharacterAffordable(selectedCharacter);
		buyButton.gameObject.SetActive(!character.Available);
		// The power-ups heading appears when either the cheaper magnet or the cheaper jump
		// applies.
		powerUpsText.SetActive(character.cheaperMagnetPowerUp || character.cheaperJumpPowerUp);
		magnetIcon.SetActive(character.cheaperMagnetPowerUp);
		powerJumpIcon.SetActive(character.cheaperJumpPowerUp);
		flowersForFirefliesPowerUp.SetActive(character.flowersForFirefliesPowerUp);
		reviveCostsLessText.SetActive(character.cheaperRevivePowerUp);
	}

	private void PrepareCharacterSelection()
	{
		List<PlayerCharacterInfo> characters = Game.Profile.Characters;
		// Every character is instantiated up front and left inactive. A switch only reparents and
		// activates an existing instance, so nothing is instantiated during a swipe.
		characterAnimations = new GameObject[characters.Count];
		for (int i = 0; i < characters.Count; i++)
		{
			characterAnimations[i] = UnityEngine.Object.Instantiate(characters[i].menuAnimation);
			characterAnimations[i].GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			characterAnimations[i].SetActive(false);
		}
		PlayerCharacterInfo playerCharacterInfo = Game.Profile.Characters[selectedCharacter];
		characterNameText.text = playerCharacterInfo.name.ToUpper();
		characterAnimations[selectedCharacter].transform.SetParent(characterContainer, false);
		characterAnimations[selectedCharacter].SetActive(true);
		RectTransform rectTransform = GetComponent<RectTransform>();
		currentCharacterImagePosition = characterContainer.anchoredPosition;
		// The off-screen slot lies one panel width right of the resting position. For example, a
		// resting x of 0 and a width of 1080 give 1080.
		nextCharacterImagePosition = currentCharacterImagePosition.AddX(rectTransform.sizeDelta.x);
		backgroundSwitcher.InitBackgroundColor(selectedCharacter);
	}

	private void InputActionHandler(InputActionType actionType)
	{
		if (animating)
		{
			return;
		}
		if (actionType == InputActionType.Back)
		{
			OnMainMenu();
		}
	}

	private void SwipedHandler(Direction.Planar direction)
	{
		if (!animating)
		{
			switch (direction)
			{
			case Direction.Planar.Left:
				if (SelectNext())
				{
					Game.Audio.PlayButtonClick();
				}
				break;
			case Direction.Planar.Right:
				if (SelectPrevious())
				{
					Game.Audio.PlayButtonClick();
				}
				break;
			}
		}
	}

	private bool SelectPrevious()
	{
		if (selectedCharacter <= 0)
		{
			return false;
		}
		SelectCharacter(selectedCharacter - 1);
		return true;
	}

	private bool SelectNext()
	{
		if (selectedCharacter >= Game.Profile.Characters.Count - 1)
		{
			return false;
		}
		SelectCharacter(selectedCharacter + 1);
		return true;
	}

	private void SelectCharacter(int index)
	{
		animating = true;
		// Direction is taken from the old index, so selectedCharacter may only change afterwards.
		// With the slot at 1080, moving to a higher index starts the new character at +1080 and
		// sends the old one to -1080; a lower index reverses both signs.
		Direction.Horizontal horizontal = ((index > selectedCharacter) ? Direction.Horizontal.Left : Direction.Horizontal.Right);
		float incomingX = Mathf.Abs(nextCharacterImagePosition.x) * ((horizontal == Direction.Horizontal.Left) ? 1f : (-1f));
		float outgoingX = Mathf.Abs(nextCharacterImagePosition.x) * ((horizontal == Direction.Horizontal.Left) ? (-1f) : 1f);
		selectedCharacter = index;
		PlayerCharacterInfo playerCharacterInfo = Game.Profile.Characters[selectedCharacter];
		characterNameText.text = playerCharacterInfo.name.ToUpper();
		UpdateUI();
		backgroundSwitcher.SwitchBackgroundColor(selectedCharacter);
		// The new instance goes into the spare container and is centred there before that
		// container is moved off screen and tweened in.
		characterAnimations[selectedCharacter].transform.SetParent(otherCharacterContainer, false);
		characterAnimations[selectedCharacter].GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		characterAnimations[selectedCharacter].SetActive(true);
		otherCharacterContainer.anchoredPosition = nextCharacterImagePosition.SetX(incomingX);
		// Only the incoming tween has a completion callback. Both tweens use the same duration and
		// ease, so the swap happens as the outgoing slide ends.
		otherCharacterContainer.DOAnchorPos(currentCharacterImagePosition, animationTime).SetEase(animationEase).OnComplete(CharacterSelectedHandler);
		characterContainer.DOAnchorPos(nextCharacterImagePosition.SetX(outgoingX), animationTime).SetEase(animationEase);
		otherCharacterContainer.gameObject.SetActive(true);
	}

	private void CharacterSelectedHandler()
	{
		// Swapping the references makes the container that just arrived the resting one for the
		// next switch. The old container's children are deactivated and the container is hidden,
		// and only then is input unlocked.
		RectTransform rectTransform = characterContainer;
		characterContainer = otherCharacterContainer;
		otherCharacterContainer = rectTransform;
		for (int i = 0; i < otherCharacterContainer.childCount; i++)
		{
			otherCharacterContainer.GetChild(i).gameObject.SetActive(false);
		}
		otherCharacterContainer.gameObject.SetActive(false);
		animating = false;
	}

	public void OnPrevious()
	{
		if (!animating && SelectPrevious())
		{
			Game.Audio.PlayButtonClick();
		}
	}

	public void OnNext()
	{
		if (!animating && SelectNext())
		{
			Game.Audio.PlayButtonClick();
		}
	}

	public void OnPlay()
	{
		if (animating)
		{
			return;
		}
		Game.Audio.PlayButtonClick();
		// The choice is saved before leaving. alwaysShowIntro chooses the intro over going
		// straight to the game.
		Game.Settings.SelectedCharacter = selectedCharacter;
		if (alwaysShowIntro)
		{
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToIntro));
		}
		else
		{
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToGame));
		}
	}

	public void OnBuy()
	{
		if (animating)
		{
			return;
		}
		Game.Audio.PlayButtonClick();
		// On success the UI refresh replaces Buy with Play. On failure the flowers pop-up opens
		// with the PlayerSelection cart and a null item.
		if (Game.Economy.BuyCharacter(selectedCharacter))
		{
			Debug.Log("character bought");
			UpdateUI();
			PlayerCharacterInfo character = Game.Profile.GetCharacter(selectedCharacter);
			Game.Reporting.CharacterBought(character.cost.Value, character.name);
		}
		else
		{
			Debug.Log("not enough flowers");
			buyFlowersPopUp.Show(Cart.PlayerSelection, null);
		}
	}

	public void OnMainMenu()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToMenu));
		}
	}

	public void OnParamsManipulator()
	{
		Game.Audio.PlayButtonClick();
		Game.Settings.SelectedCharacter = selectedCharacter;
		SceneManager.LoadScene("ParamsManipulatorScene");
	}

	public void OnSellCharacter()
	{
		Game.Audio.PlayButtonClick();
		// The character at index 0 is never sold.
		if (selectedCharacter != 0)
		{
			Game.Profile.SellCharacter(selectedCharacter);
			UpdateUI();
		}
	}

	/// <summary>
	/// Makes selling available from the component's context menu in the Unity Editor.
	/// </summary>
	[ContextMenu("[Runtime] Sell Character")]
	public void SellSelectedCharacter()
	{
		OnSellCharacter();
	}
}
