/*
 * Main-menu button for the online battle mode. On start it hides its own title and its battle-mode
 * artwork. When clicked, it either selects the online game mode or shows a one-button dialog to a
 * player below the configured rank. Clicks do nothing at all while MyAdvertisementManager.isMyGame
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonOnline : MenuButton
{
    [SerializeField]
    public Text labelHeader;
    public Dialog prefabDialog;

    public override void Start()
    {
        Debug.Log("隐藏在线战斗模式");
        // Scaling to zero makes the title invisible while its GameObject stays active.
        this.transform.Find("LabelNodeTitle").localScale = Vector3.zero;
        OnShowImage(this.transform);
        base.Start();
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击按钮--MenuButtonOnline");
        if (MyAdvertisementManager.isMyGame)
        {
            return;
        }
        // A player whose rank is below BattleLockRank gets the dialog instead: with a lock rank of
        // 10, a player at rank 7 sees it and a player at rank 10 goes on.
        if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank < GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.BattleLockRank)
        {
            Dialog dialog = Object.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
            dialog.labelHeader.text = "在线战斗模式";
            dialog.labelButtonLeft.text = "确定";
            dialog.labelTitle.text = "你至少需要排名 " + GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.BattleLockRank + "\n可以玩在线战斗模式";
            // Only the left confirm button remains, and closing the dialog counts as pressing it.
            dialog.panelButtonRight.gameObject.SetActive(false);
            dialog.onRightButton = null;
            dialog.initialSelectedGameObject = dialog.panelButtonLeft;
            dialog.onCloseIsLeft = true;

            GameEngineMenuManager.menuManager.PushMenu(dialog);
        }
        else
        {
            // The mode is stored before base.OnClicked so it is already selected when the base
            // click handling runs.
            GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(GameMode.Online);
            base.OnClicked();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    //遍历隐藏内容（在线战斗模式图片）
    private void OnShowImage(Transform parent)
    {
        Image[] imageComps = parent.transform.GetComponentsInChildren<Image>();
        for (int i = 0; i < imageComps.Length; i++)
        {
            // Images without a sprite are skipped; any image at any depth under the button whose
            // sprite has this name is scaled to zero.
            if (imageComps[i].sprite != null && imageComps[i].sprite.name.Equals("Node_Inlay_BattleMode"))
            {
                imageComps[i].transform.localScale = Vector3.zero;
            }
        }
    }
}
