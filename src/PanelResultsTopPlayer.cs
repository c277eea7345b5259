/*
 * Fills a results card for one player: team logo, name, shirt number, character preview and
 * background, plus one attribute panel per displayed attribute. Attribute panels are created from
 * a prefab under panelAttributes and rebuilt on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelResultsTopPlayer : MonoBehaviour
{
  public Text labelPlayerName;
  public Text labelPlayerNo;
  public Text labelCharacterName;
  public Image imagePreview;
  public Image imageBackground;
  public PlayerDefinition playerDefinition;
  public RectTransform panelAttributes;
  public GameEngineShopItemPanelAttribute panelAttributePrefab;
  public Sprite spriteBackgroundDefault;
  public Image imageTeamLogo;
  public RectTransform buttonNew;
  public RectTransform buttonUpgrade;
  public Button buttonPlayers;
  public Text labelTitle;

  public void SetPlayer(TeamDefinition teamDefinition, PlayerDefinition playerDefinition, CharacterDefinition characterDefinition)
  {
    // The logo comes from the player's own team definition.
    playerDefinition.teamDefinition.SetTeamLogo(this.imageTeamLogo.GetComponent<GameEngineSpriteResource>());
    this.labelPlayerName.text = playerDefinition.playerName;
    // Concatenating with an empty string turns the number into its text form.
    this.labelPlayerNo.text = string.Empty + playerDefinition.no;
    this.imagePreview.sprite = characterDefinition.itemSprite;
    // Clears the panels from any earlier call so that repeated calls do not stack attribute rows.
    GameEngineMisc.DestroyChildGameObjects(this.panelAttributes, true, true, true);
    if (characterDefinition != null)
    {
      foreach (GameEngineItemAttribute attribute in characterDefinition.attributes)
      {
        // Only attributes flagged for display get a panel; each one is set up and then asked to
        // show its current value.
        if (attribute.display)
        {
          GameEngineShopItemPanelAttribute attributePanel = Object.Instantiate<GameObject>(this.panelAttributePrefab.gameObject, this.panelAttributes.transform).GetComponent<GameEngineShopItemPanelAttribute>();
          attributePanel.SetAttribute(attribute, characterDefinition);
          attributePanel.UpdateValue();
        }
      }
    }
    // The character name label is shown only for purchasable characters.
    if (characterDefinition.itemType == GameEngineItemDefinition.ItemType.Purchasable)
    {
      this.labelCharacterName.gameObject.SetActive(true);
      this.labelCharacterName.text = characterDefinition.itemName;
    }
    else
      this.labelCharacterName.gameObject.SetActive(false);
    this.imageBackground.sprite = characterDefinition.itemSpriteBackground;
  }
}
