/*
 * Grants a batch of rewards up front, then reveals them one at a time. show stores the pack,
 * resets the cursor and runs PreHandGood, which credits every good, opens each chest into its
 * actual reward and saves battle pass claims. Only then does HandleGood draw the first entry, on
 * the plain panel or the chest animation panel. Each handler advances curHandleIdx after drawing,
 * the Next buttons call HandleGood again, and Ok and Preview leave through onBack, with Preview
 * first broadcasting the good on screen.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static XGameConfigs;
using GoodType = XGlobal.GoodType;

public class GetGoodTip: BaseTip
{
    /// <summary>
    /// Pack handed to show; PreHandGood rewrites its goods list in place, so from then on the list
    /// holds opened chest rewards.
    /// </summary>
    private GetGoodTipDataPack goodDataPack;
    /// <summary>
    /// Index of the next entry to draw; each handler increments it after drawing, so while item k
    /// is on screen it equals k+1.
    /// </summary>
    private int curHandleIdx;
    /// <summary>
    /// Good on screen, sent with ApplyGood when a Preview button is pressed.
    /// </summary>
    private XGlobal.GoodData curGood;

    [SerializeField]
    private Transform normalPanel;
    [SerializeField]
    private Image goodIcon;
    [SerializeField]
    private Text goodName;
    [SerializeField]
    private Text goodNum;
    [SerializeField]
    private Transform nextBtn_nor;
    [SerializeField]
    private Transform okBtn_nor;
    [SerializeField]
    private Transform previewBtn_nor;
    [Space(30)]
    [SerializeField]
    private Transform chestPanel;
    [SerializeField]
    private Transform okBtn_chest;
    [SerializeField]
    private Transform previewBtn_chest;
    [SerializeField]
    private Transform nextBtn_chest;
    [SerializeField]
    private Transform accPanel;
    [SerializeField]
    private Transform boxAnimaContent;
    private Animator curChestAnimator;
    /// <summary>
    /// Worked out in HandleChest and read later by the delayed timer and the Acc click, so they
    /// must be fields.
    /// </summary>
    private bool showPreviewBtn;
    private bool showNextBtn;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        goodDataPack = (GetGoodTipDataPack)data;
        curHandleIdx = 0;
        // Goods must be granted and chests opened before display, because the chest view reads the
        // opened contents from the same list. goods needs at least one entry, since HandleGood
        // reads index 0.
        PreHandGood();
        HandleGood();
    }

    /// <summary>
    /// Back requests are refused; the buttons handled in OnClick call onBack instead.
    /// </summary>
    public override bool CanBack()
    {
        return false;
    }

    private void PreHandGood()
    {
        for (int i = 0; i < goodDataPack.goods.Count; i++)
        {
            if (goodDataPack.goods[i].chestType == ChestType.None)
            {
                XGlobal.getGood(goodDataPack.goods[i], goodDataPack.goodSource);
            }
            else
            {
                // The chest is opened here, and its reward is credited with the pack's source in
                // place of the chest.
                XGlobal.GoodData chestGood = XGlobal.instance.openChest(goodDataPack.goods[i].chestType);
                XGlobal.getGood(chestGood, goodDataPack.goodSource);
                // The entry becomes a copy of the reward that keeps the original chestType, so
                // HandleGood still routes it to the chest panel and SaveChestData_BattlePass still
                // counts it.
                goodDataPack.goods[i] = new XGlobal.GoodData(chestGood)
                {
                    chestType = goodDataPack.goods[i].chestType
                };
            }
        }
        // Runs after the loop so each saved claim carries the opened reward rather than the bare
        // chest.
        SaveChestData_BattlePass();
    }

    private void HandleGood()
    {
        // Entries without a chest type use the plain panel; the other panel is hidden so only one
        // shows.
        if (goodDataPack.goods[curHandleIdx].chestType == ChestType.None)
        {
            normalPanel.gameObject.SetActive(true);
            chestPanel.gameObject.SetActive(false);
            HandleNorGood();
        }
        else
        {
            chestPanel.gameObject.SetActive(true);
            normalPanel.gameObject.SetActive(false);
            HandleChest();
        }
    }

    private void HandleNorGood()
    {
        curGood = goodDataPack.goods[curHandleIdx];
        // False only for the last entry: with three goods, items 0 and 1 get Next, and item 2 gets
        // Ok and maybe Preview.
        bool haveNextGood = curHandleIdx < goodDataPack.goods.Count - 1;
        goodIcon.sprite = XGlobal.instance.getGoodSprite(curGood);
        // Whole mods show the description after the title, separated by a space.
        if(curGood.goodType == GoodType.WholeMod)
        {
            goodName.text = XGlobal.instance.getGoodTitle(curGood) + " " + XGlobal.instance.getGoodDescription(curGood);
        }
        else
        {
            goodName.text = XGlobal.instance.getGoodTitle(curGood);
        }
        bool showPreviewBtn = false;
        // Avatars and brands can always be previewed. The customization types in the next branch
        // qualify only while LocalDB.modGuideState is false, and then only if the good names no
        // car or the named car is unlocked.
        if(curGood.goodType == GoodType.Avatar || curGood.goodType == GoodType.Brand)
        {
            showPreviewBtn = true;
        }
        else if(curGood.goodType == GoodType.Color || curGood.goodType == GoodType.Decal || curGood.goodType == GoodType.License
            || curGood.goodType == GoodType.ModBumpersF || curGood.goodType == GoodType.ModBumpersR || curGood.goodType == GoodType.ModExhaust
            || curGood.goodType == GoodType.ModHood || curGood.goodType == GoodType.ModSideSkirts || curGood.goodType == GoodType.ModTail
            || curGood.goodType == GoodType.NitroFx || curGood.goodType == GoodType.Wheel)
        {
            if(!LocalDB.modGuideState)
            {
                string carName = curGood.good_Value_Str;
                if (string.IsNullOrEmpty(carName))
                {
                    showPreviewBtn = true;
                }
                else
                {
                    showPreviewBtn = LocalDB.isCarUnlocked(-1, carName);
                }
            }
        }

        // Currencies and keys show their amount from good_Value_Int; other types hide the count.
        if(curGood.goodType == GoodType.Diamond || curGood.goodType == GoodType.Gold || curGood.goodType == GoodType.DKey
            || curGood.goodType == GoodType.CKey || curGood.goodType == GoodType.BKey || curGood.goodType == GoodType.AKey || curGood.goodType == GoodType.SKey)
        {
            goodNum.gameObject.SetActive(true);
            goodNum.text = curGood.good_Value_Int.ToString();
        }
        else
        {
            goodNum.gameObject.SetActive(false);
        }
        

        // Preview and Ok appear only on the last entry, Next on every earlier one.
        previewBtn_nor.gameObject.SetActive(!haveNextGood&& showPreviewBtn);
        okBtn_nor.gameObject.SetActive(!haveNextGood);
        nextBtn_nor.gameObject.SetActive(haveNextGood);

        curHandleIdx++;
    }

    private void HandleChest()
    {
        ChestType curChestType = goodDataPack.goods[curHandleIdx].chestType;
        //几个按钮先统一隐藏
        okBtn_chest.gameObject.SetActive(false);
        previewBtn_chest.gameObject.SetActive(false);
        accPanel.gameObject.SetActive(false);
        nextBtn_chest.gameObject.SetActive(false);
        showPreviewBtn = false;
        showNextBtn = curHandleIdx < goodDataPack.goods.Count - 1;
        //播放音效
        AudioPlayer.Instance.playSound(XGlobal.GameSound.Openbox.ToString());


        Transform chestAnimator = null;
        // Each child of boxAnimaContent is matched against the chest type by name; the match is
        // shown and its openbox state restarted at time 0, and all others are hidden.
        for (int i = 0; i < boxAnimaContent.childCount; i++)
        {
            if(boxAnimaContent.GetChild(i).gameObject.name.Equals(curChestType.ToString()))
            {
                chestAnimator = boxAnimaContent.GetChild(i);
                chestAnimator.gameObject.SetActive(true);
                curChestAnimator = chestAnimator.GetComponent<Animator>();
                curChestAnimator.Play("openbox", 0, 0);
            }
            else
            {
                boxAnimaContent.GetChild(i).gameObject.SetActive(false);
            }
        }
        if(chestAnimator == null)
        {
            return;
        }
        //这里将具体的Good的属性设置到动画的箱子中
        XGlobal.GoodData curGood = goodDataPack.goods[curHandleIdx];
        if(curGood == null)
        {
            Debug.LogError("chest good is null" + curChestType + "!!!!!!");
            return;
        }
        this.curGood = curGood;
        if(curGood.goodType == GoodType.Avatar || curGood.goodType == GoodType.Brand)
        {
            showPreviewBtn = true;
        }
        else if(curGood.goodType == GoodType.Color || curGood.goodType == GoodType.Decal || curGood.goodType == GoodType.License
            || curGood.goodType == GoodType.ModBumpersF || curGood.goodType == GoodType.ModBumpersR || curGood.goodType == GoodType.ModExhaust
            || curGood.goodType == GoodType.ModHood || curGood.goodType == GoodType.ModSideSkirts || curGood.goodType == GoodType.ModTail
            || curGood.goodType == GoodType.NitroFx || curGood.goodType == GoodType.Wheel)
        {
            if(!LocalDB.modGuideState)
            {
                string carName = curGood.good_Value_Str;
                if (string.IsNullOrEmpty(carName))
                {
                    showPreviewBtn = true;
                }
                else
                {
                    showPreviewBtn = LocalDB.isCarUnlocked(XGlobal.instance.getCarIdxByName(carName), carName);
                }
            }
        }

        // The reward's icon, icon size, title and description go into the chest object so they
        // appear as it opens.
        chestAnimator.Find("RewardIcon/Mask/IconImage").GetComponent<Image>().sprite = XGlobal.instance.getGoodSprite(curGood);
        chestAnimator.Find("RewardIcon/Mask/IconImage").GetComponent<RectTransform>().sizeDelta = XGlobal.instance.getGoodIconSize_getChest(curGood.goodType);
        chestAnimator.Find("RewardName").GetComponent<Text>().text = XGlobal.instance.getGoodTitle(curGood);
        chestAnimator.Find("RewardName/Num").GetComponent<Text>().text = XGlobal.instance.getGoodDescription(curGood);

        // An empty tween on this object serves as a timer: after 2.833 seconds the buttons appear,
        // with the same last-entry rules as the plain panel.
        Go.to(this, 2.833f, new GoTweenConfig()).setOnCompleteHandler((c)=>
        {
            nextBtn_chest.gameObject.SetActive(showNextBtn);
            okBtn_chest.gameObject.SetActive(!showNextBtn);
            previewBtn_chest.gameObject.SetActive(showPreviewBtn && !showNextBtn);
        });
        // The Acc panel, which lets the player skip ahead, appears 0.1 seconds in.
        Go.to(this, 0.1f, new GoTweenConfig()).setOnCompleteHandler(c=> 
        {
            accPanel.gameObject.SetActive(true);
        });

        curHandleIdx++;
    }

    //属于battlepass的奖励领取，需要保存此battlepass的领取标记
    private void SaveChestData_BattlePass()
    {
        object sourceBody = goodDataPack.body;
        if(sourceBody == null)
        {
            return;
        }
        // Only an exact BattlePassItemData body counts; the GetType comparison also skips
        // subclasses.
        if(sourceBody.GetType() != typeof(BattlePassItem.BattlePassItemData))
        {
            return;
        }
        for (int i = 0; i < goodDataPack.goods.Count; i++)
        {
            if(goodDataPack.goods[i].chestType != ChestType.None)
            {
                var data = (BattlePassItem.BattlePassItemData)sourceBody;
                // One claim is saved per chest entry, each with the same level, score and VIP flag
                // from the body.
                XGlobal.instance.saveBattlePassRewardAchieve(data.level, data.score, data.isVip, goodDataPack.goods[i]);
            }
        }
    }

    /// <summary>
    /// Buttons are told apart by GameObject name, so renaming one in the scene stops its case from
    /// matching.
    /// </summary>
    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "PreviewNor":
                MsgFacade.sendMsg(MsgType.ApplyGood, curGood);
                onBack();
                break;
            case "OkNor":
                onBack();
                break;
            case "NextNor":
                HandleGood();
                break;
            case "PreviewChest":
                MsgFacade.sendMsg(MsgType.ApplyGood, curGood);
                onBack();
                break;
            case "OkChest":
                onBack();
                break;
            case "NextChest":
                HandleGood();
                break;
            case "Acc":
                // Skipping works only in the first 80 percent of the openbox state; the jump lands
                // at 90 percent and the buttons show at once.
                if(curChestAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.8f)
                {
                    curChestAnimator.Play("openbox", 0, 0.9f);
                    okBtn_chest.gameObject.SetActive(!showNextBtn);
                    previewBtn_chest.gameObject.SetActive(showPreviewBtn && !showNextBtn);
                    nextBtn_chest.gameObject.SetActive(showNextBtn);
                    accPanel.gameObject.SetActive(false);
                    // Cancels the pending timers on this object so the 2.833-second callback does
                    // not run afterwards.
                    Go.killAllTweensWithTarget(this);
                }
                break;
        }
    }

    /// <summary>
    /// goodSource is passed to each grant, goods is the list to grant and reveal, and body is an
    /// optional context read only for battle pass claims.
    /// </summary>
    public class GetGoodTipDataPack
    {
        public XGlobal.GoodSource goodSource;
        public List<XGlobal.GoodData> goods;
        public object body;
    }
}
