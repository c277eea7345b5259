/*
 * Draws one item attribute as a labelled bar whose fill width follows the attribute's value within
 * the min and max that Items reports for that item and attribute.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPanelAttributeBar : GameEngineShopItemPanelAttribute
{
    public Text label;
    public RectTransform rectFrame;
    public RectTransform rectFill;

    public override void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
    {
        base.SetAttribute(attribute, itemDefinition);
        label.text = attribute.name.ToUpper();
    }

    void UpdateGraph(float min, float max, float v, RectTransform frame, RectTransform fill)
    {
        // The value and range, each times 100, are passed with a target running from 15% of the
        // frame width, truncated to a whole number, up to the full width. A 200-wide frame gives
        // 30 to 200.
        float width = GameEngineMath.ScaleValueWithSource(v * 100, min * 100, max * 100, (int)(((double)frame.rect.width / 100) * 15), frame.rect.width);
        fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public override void UpdateValue()
    {
        base.UpdateValue();

        if (itemDefinition_ == null || attribute_ == null)
        {
            return;
        }

        if (GameEngineSingleton<Items>.Instance != null)
        {
            float min;
            float max;
            GameEngineSingleton<Items>.Instance.GetMinMaxForItemAndAttribute(itemDefinition_, attribute_, out min, out max);
            UpdateGraph(min, max, attribute_.value, rectFrame, rectFill);
        }
    }
}
