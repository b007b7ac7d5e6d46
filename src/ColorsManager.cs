/*
 * Recolours a fixed set of shared materials to the palette of a character taken from the profile.
 * CharacterSelectedHandler applies the palette. It runs when the CharacterSelected message
 * arrives, from SetCharacterColors with the index in Settings, or from SetDefault with index 0.
 * The applied character is remembered, so the jump indicator colours follow it. Background
 * colouring is passed to the camera.
 */
using UnityEngine;
using Prime31.MessageKit;
using CalviLin;

public class ColorsManager : MonoBehaviour
{
	private const string MAIN_COLOR = "_MainColor";
	private const string STRIPES_COLOR = "_StripesColor";

	[SerializeField]
	private Material[] rockMaterials;

	[SerializeField]
    private Material lightRockMaterial;

	[SerializeField]
    private Material rockLineMaterial;

	[SerializeField]
    private Material iceMaterial;

    [SerializeField]
    private Material darkIceMaterial;

	[SerializeField]
	private Material iceSideMaterial;

	[SerializeField]
	private Material waterfallMaterial;

	/// <summary>
	/// Set on each palette change. The indicator colour getters throw if they are read before any
	/// palette has been applied.
	/// </summary>
	private PlayerCharacterInfo selectedCharacter;

	void Start()
	{
		// SetDefault reads Game.Profile, so it runs only once the Game hub exists.
		if (Game.Initialized) {
			SetDefault();
		}
		
		MessageKit<int>.addObserver(MessageType.CharacterSelected, CharacterSelectedHandler);
	}

    void OnDestroy()
    {
		// Restores character 0's palette on destroy, so the recoloured shared materials are not
		// left in another character's colours; as in Start, only while Game.Profile is there.
		if (Game.Initialized) {
			SetDefault();
		}
		
		MessageKit<int>.removeObserver(MessageType.CharacterSelected, CharacterSelectedHandler);
    }

    private void CharacterSelectedHandler(int selectedCharacterIndex)
    {
		// The index must be valid for the profile's character list. Some palette entries feed
		// several materials: iceOverlayColor sets the stripes on both ice materials.
		selectedCharacter = Game.Profile.GetCharacter(selectedCharacterIndex);

        lightRockMaterial.color = selectedCharacter.colors.lightRockColor;
        rockLineMaterial.color = selectedCharacter.colors.rockLineColor;

        // For these shaders the colours go through the named properties rather than
        // Material.color.
        iceMaterial.SetColor(MAIN_COLOR, selectedCharacter.colors.iceColor);
        iceMaterial.SetColor(STRIPES_COLOR, selectedCharacter.colors.iceOverlayColor);
		
		iceSideMaterial.color = selectedCharacter.colors.iceSideColor;
		
        darkIceMaterial.color = selectedCharacter.colors.darkIceColor;
        darkIceMaterial.SetColor(STRIPES_COLOR, selectedCharacter.colors.iceOverlayColor);

        waterfallMaterial.SetColor(MAIN_COLOR, selectedCharacter.colors.waterfallColor);
        waterfallMaterial.SetColor(STRIPES_COLOR, selectedCharacter.colors.waterfallOverlayColor);

		// Every material in rockMaterials gets the same rockColor.
		for (int i = 0; i < rockMaterials.Length; i++) {
			rockMaterials[i].color = selectedCharacter.colors.rockColor;
		}
    }

    public void SetCharacterColors()
    {
		CharacterSelectedHandler(Game.Settings.SelectedCharacter);
    }
	
	public void SetDefault()
	{
		CharacterSelectedHandler(0);
	}
    
    public Color JumpIndicatorRock
    {
        get
        {
            return selectedCharacter.colors.indicatorRockColor;
        }
    }

    public Color JumpIndicatorIce
    {
        get
        {
            return selectedCharacter.colors.indicatorIceColor;
        }
    }


    public void UpdateBackground()
    {
		// Uses the index stored in Settings, not the last applied palette, so after SetDefault the
		// two can differ.
		Game.Camera.background.SetBackgroundColor(Game.Settings.SelectedCharacter);
    }
}
