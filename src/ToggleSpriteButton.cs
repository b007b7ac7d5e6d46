/*
 * Switches a button between two appearance sets, each a normal sprite plus a transition sprite
 * state, according to the Toggled flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteButton : MonoBehaviour
{
    public Sprite image;
    public SpriteState spriteState;

    public Sprite toggleImage;
    public SpriteState toggleSpriteState;

    private Button button;
    private bool toggled;

    private void Awake()
    {
        button = GetComponent<Button>();
        // Applies the untoggled set at start, because toggled defaults to false.
        ToggleChanged();
    }

    private void ToggleChanged()
    {
        if (toggled)
        {
            button.image.sprite = toggleImage;
            button.spriteState = toggleSpriteState;
        }
        else
        {
            button.image.sprite = image;
            button.spriteState = spriteState;
        }
    }

    public bool Toggled
    {
        get { return toggled; }
        set
        {
            // Each assignment reapplies the sprites, even when the value is unchanged.
            toggled = value;
            ToggleChanged();
        }
    }
}
