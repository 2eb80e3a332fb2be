using UnityEngine;

/// <summary>
/// 关卡列表: 当前章节的比赛, 选中已解锁的比赛后开赛
/// </summary>
public class UISelectMatchDlg : BaseUI
{
    public Transform listRoot;

    public override void show(System.Action showCompleteEvent, System.Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        //所有章节已得的星数决定比赛是否解锁
        int stars = 0;
        XGameConfigs.MatchLevel[] levels = XGameConfigs.instance.matchLevels;
        for (int i = 0; i < levels.Length; i++)
        {
            for (int j = 0; j < levels[i].matches.Length; j++)
            {
                stars += LocalDB.getSubLevelStar(i, j);
            }
        }
        XGameConfigs.Match[] matches = levels[XGlobal.curBigLv].matches;
        for (int i = listRoot.childCount; i < matches.Length; i++)
        {
            UIMatchListItem item = ((GameObject)Instantiate(XGamePrefabs.instance.uiMatchListItem, listRoot)).GetComponent<UIMatchListItem>();
            item.name = "Match" + i;
            item.toggle.onValueChanged.AddListener(isOn => { if (isOn) onSelect(item); });
        }
        for (int i = 0; i < listRoot.childCount; i++)
        {
            UIMatchListItem item = listRoot.GetChild(i).GetComponent<UIMatchListItem>();
            item.gameObject.SetActive(i < matches.Length);
            if (i < matches.Length)
            {
                item.index = i;
                item.updateUnlockedState(stars >= matches[i].unlockStarNum, matches[i].unlockStarNum);
                item.matchType.text = I2.Loc.LocalizationManager.GetTranslation(XGlobal.instance.GetMatchLanguageTerm(matches[i].type).ToString());
                item.fieldName.text = I2.Loc.LocalizationManager.GetTranslation(XGlobal.getSceneNameKey(matches[i]));
            }
        }
    }

    void onSelect(UIMatchListItem item)
    {
        if (!item.unlockedState)
        {
            AudioPlayer.Instance.playSound(XGlobal.GameSound.TapDenied.ToString());
            return;
        }
        XGlobal.curSubLv = item.index;
        XGlobal.eventRacing = false;
        XGlobal.gameType = XGlobal.GameType.Normal;
        MsgFacade.sendMsg(MsgType.RaceNow);
    }
}
