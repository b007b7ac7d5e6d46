/*
 * Shows one of two sprites on a button. The sprite present at Awake counts as on and offSprite as
 * off, and On switches between them.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ToggleImageButton : MonoBehaviour
{
    [SerializeField]
    private Sprite offSprite;
    private Sprite onSprite;

    private Button button;
    private bool on = true;

    private void Awake()
    {
        button = GetComponent<Button>();
        onSprite = button.image.sprite;
    }

    public bool Toggle()
    {
        On = !On;
        return On;
    }

    public bool On
    {
        get { return on; }
        set
        {
            // Sets to the same value are ignored; since on starts true, setting false is the first
            // change that touches the image.
            if (on == value)
            {
                return;
            }
            on = value;
            button.image.sprite = on ? onSprite : offSprite;
        }
    }
}
