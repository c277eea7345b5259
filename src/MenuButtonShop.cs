/*
 * Shop button that shows an availability badge and sliding text on each update when something can
 * be bought with cash currency. Its click opens the shop on the character pack category.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonShop : MenuButton
{
    public Text labelScrollText;
    public RectTransform imageAvailable;

    public override void OnUpdate()
    {
        // The sliding text is set before base.OnUpdate runs and only for logged-in players, while
        // the badge below depends on purchasability alone.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency())
        {
            slidingTextOnline = "NEW STUFF AVAILABLE";
        }
        base.OnUpdate();

        if (GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency())
        {
            imageAvailable.gameObject.SetActive(true);
        }
        else
        {
            imageAvailable.gameObject.SetActive(false);
        }
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击主界面按钮--MenuButtonShop");
        base.OnClicked();
        // menuToOpen must be a MenuShop here, since it is cast to one to show the character pack
        // category.
        if (menuToOpen != null)
        {
            ((MenuShop)menuToOpen).ShowCategoryFor("CharacterPack");
        }
    }
}
