/*
 * Base attribute row: SetAttribute stores the attribute and its item definition, and UpdateValue
 * is an empty hook that subclasses override to draw them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPanelAttribute : MonoBehaviour
{
    protected GameEngineItemAttribute attribute_;
    protected GameEngineItemDefinition itemDefinition_;

    public virtual void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
    {
        attribute_ = attribute;
        itemDefinition_ = itemDefinition;
    }

    public virtual void UpdateValue()
    {

    }


}
