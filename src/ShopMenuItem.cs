/*
 * Displays one shop row. SetShopItem fills the label and the price button from an item, and OnBuy
 * raises BuyEvent with that item. Flower items get an " x" suffix, a "$" price and an icon placed
 * just after the label text. Other items hide the icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuItem : MonoBehaviour
{
    public delegate void BuyHandler(ShopItem shopItem);
    public event BuyHandler BuyEvent;

    [SerializeField]
    private Text amountText;
    [SerializeField]
    private RectTransform iconRectTransform;
    [SerializeField]
    private AmountRippleButton amountButton;

    private ShopItem shopItem;
    private float iconMargin = 0;

    private void Awake()
    {
        // Measures the authored gap between the label end and the icon, so labels of other widths
        // keep the same spacing; e.g. icon at 150, text at 20 with width 100 gives 30.
        iconMargin = iconRectTransform.anchoredPosition.x - amountText.preferredWidth - amountText.rectTransform.anchoredPosition.x;        
    }

    public void SetShopItem(FlowersShopItem shopItem)
    {
        this.shopItem = shopItem;
        amountText.text = shopItem.Description.ToUpper() + " x";
        // Places the icon at label start plus new width plus margin, e.g. 20 + 140 + 30 = 190.
        iconRectTransform.anchoredPosition = iconRectTransform.anchoredPosition.SetX(amountText.rectTransform.anchoredPosition.x + amountText.preferredWidth + iconMargin);
        amountButton.Amount = "$" + shopItem.Amount;
    }

    public void SetShopItem(ShopItem shopItem)
    {
        // Exact type check, so a subclass of FlowersShopItem takes the generic path.
        if (shopItem.GetType() == typeof(FlowersShopItem))
        {
            SetShopItem((FlowersShopItem) shopItem);
            return;
        }
        this.shopItem = shopItem;
        amountText.text = shopItem.Description.ToUpper();
        iconRectTransform.gameObject.SetActive(false);
        amountButton.Amount = shopItem.Amount.ToString();
    }

    public void OnBuy()
    {
        // With no subscribers the click does nothing.
        if (BuyEvent == null)
        {
            return;
        }
        BuyEvent(shopItem);
    }
}
