/*
 * Sets a button's normal sprite and its transition sprite set from the entry at an integer state
 * index in a serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StateSpriteButton : MonoBehaviour
{
    [Serializable]
    public class ButtonImages
    {
        public Sprite normalSprite;
        public SpriteState spriteState;
    }

    public List<ButtonImages> stateImages;
    private Button button;
    /// <summary>
    /// Defaults to 0, so Awake shows the first entry; the list must be non-empty by then.
    /// </summary>
    private int stateId;

    private void Awake()
    {
        button = GetComponent<Button>();
        StateChanged();
    }

    private void StateChanged()
    {
        button.image.sprite = stateImages[stateId].normalSprite;
        button.spriteState = stateImages[stateId].spriteState;
    }

    public int StateId
    {
        get { return stateId; }
        set
        {
            // Out-of-range values are clamped, e.g. with three entries 7 becomes 2 and -1 becomes
            // 0.
            stateId = Mathf.Clamp(value, 0, stateImages.Count - 1);
            StateChanged();
        }
    }
}
