/*
 * Shows one PlayerDefinition as a small selectable node: SetPlayer fills the name, number,
 * preview, attribute panels and background, OnClicked forwards clicks to onPlayerNodeClicked, and
 * Deployed plays the deploy animation and sound.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerNodeSmall : MonoBehaviour 
{
	public Text labelPlayerName;
	public Text labelPlayerNo;
	public Image imagePreview;
	public Image imageBackground;
    public CanvasGroup canvasGroup;

	public PlayerDefinition playerDefinition;
	public Sprite spriteBackgroundDefault;
	public RectTransform panelAttributes;
	public GameEngineShopItemPanelAttribute panelAttributePrefab;
	public AudioClip audioClipDeploy;
	public System.Action<PlayerNodeSmall> onPlayerNodeClicked;
	public bool selected_;

    public bool selected
	{
		get
		{
			return selected_;
		}

		// Selection is shown by opacity: 1 when selected, 0.6 otherwise.
		set
		{
			if(value)
			{
				canvasGroup.alpha = 1f;
			}
			else
			{
				canvasGroup.alpha = 0.6f;
			}

			selected_ = value;
		}
	}

	public bool fadeIfNotSelected 
	{
		// False forces full opacity without touching selected_, so the next selected assignment
		// dims an unselected node again.
		set
		{
			if(value)
			{
				if(selected_)
				{
					canvasGroup.alpha = 1f;
				}
				else
				{
					canvasGroup.alpha = 0.6f;
				}
			}
			else
			{
				canvasGroup.alpha = 1f;
			}
		}
	}

	public void SetPlayer(PlayerDefinition playerDefinition_)
	{
		playerDefinition = playerDefinition_;

		labelPlayerName.text = playerDefinition.playerName;
		labelPlayerNo.text = string.Empty + playerDefinition.no;

		imagePreview.sprite = playerDefinition.characterDefinition.itemSprite;

		// Existing attribute panels are removed first, so repeated SetPlayer calls don't stack
		// them.
		GameEngineMisc.DestroyChildGameObjects(panelAttributes,true,true,true);

		CharacterDefinition charachterDefinition = playerDefinition.characterDefinition;

		if(charachterDefinition != null)
		{
			foreach(GameEngineItemAttribute attribute in charachterDefinition.attributes)
			{
				if(attribute.display)
				{
					GameEngineShopItemPanelAttribute panelAttribute = Instantiate(panelAttributePrefab.gameObject,panelAttributes.transform).GetComponent<GameEngineShopItemPanelAttribute>();
					panelAttribute.SetAttribute(attribute,charachterDefinition);
					panelAttribute.UpdateValue();
				}
			}
		}

		// Purchased characters use their own background sprite; the others use the default one.
		if(playerDefinition.IsPurchased())	
		{
			imageBackground.sprite = playerDefinition.characterDefinition.itemSpriteBackground;
		}
		else
		{
			imageBackground.sprite = spriteBackgroundDefault;
		}
	}

	public void OnClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

		// Clicks with no handler attached still play the click sound.
		if(onPlayerNodeClicked != null)
		{
			onPlayerNodeClicked(this);
		}
	}

	public void Deployed()
	{
		// Layer -1 with normalized time 0 restarts the clip from its start, even if it is already
		// playing.
		GetComponent<Animator>().Play("PlayerDeploy",-1,0f);

		GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipDeploy,true,1f);
	}
}
