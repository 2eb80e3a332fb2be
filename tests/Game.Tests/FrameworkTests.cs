using System;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : EngineTest
{
    [Fact]
    public void TipOpensAndClosesThroughItsButtons()
    {
        LoadFirstScene();
        UIManager.Instance.ShowUI(UIType.Tip, UITip.QuitGame.ToString());
        BaseUI tip = UIManager.Instance.GetUI(UITip.QuitGame.ToString());
        Assert.True(tip.isShow && tip.gameObject.activeSelf);

        Assert.True(Commands.Click("UIManager/tipUIParent/QuitGame/NoBtn"));
        Assert.False(tip.isShow || tip.gameObject.activeSelf);
        Assert.False(Application.quitRequested);

        UIManager.Instance.ShowUI(UIType.Tip, UITip.QuitGame.ToString());
        Assert.True(Commands.Click("UIManager/tipUIParent/QuitGame/YesBtn"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ATipClosedUnderAnotherLeavesTheOtherOnTop()
    {
        LoadFirstScene();
        UIManager.Instance.ShowUI(UIType.Tip, UITip.QuitGame.ToString());
        UIManager.Instance.ShowUI(UIType.Tip, "NetworkError");
        Assert.True(Commands.Click("UIManager/tipUIParent/QuitGame/NoBtn"));
        Assert.Equal("NetworkError", UIManager.Instance.GetTopUIName());
        Assert.True(Commands.Click("UIManager/tipUIParent/NetworkError/BtnClose"));
        Assert.False(UIManager.Instance.GetUI("NetworkError").isShow);
        Assert.Equal(UIScreen.MainMenu.ToString(), UIManager.Instance.GetTopUIName());
    }

    [Fact]
    public void ButtonExAndToggleExFollowTheirControl()
    {
        var go = new GameObject("Btn");
        Button button = go.AddComponent<Button>();
        Text label = new GameObject("Label").AddComponent<Text>();
        ButtonEx buttonEx = go.AddComponent<ButtonEx>();
        buttonEx.btn = button;
        buttonEx.useStateTxt = true;
        buttonEx.stateTxts = new[] { new ButtonEx.BtnStateTxt { txt = label, normalColor = Color.white, btnPressColor = Color.red } };
        buttonEx.interactableTxts = new[] { new ButtonEx.BtnInteractableTxt { txt = label, interactableColor = Color.white, nonInteractiveColor = Color.gray } };
        var data = new PointerEventData(null);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        Assert.Equal(Color.red, label.color);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        Assert.Equal(Color.white, label.color);
        button.interactable = false;
        buttonEx.updateBtnInteractiveState();
        Assert.Equal(Color.gray, label.color);

        var tg = new GameObject("Tg");
        Toggle toggle = tg.AddComponent<Toggle>();
        GameObject on = new GameObject("On");
        Engine.BeginLoad();
        ToggleEx toggleEx = tg.AddComponent<ToggleEx>();
        toggleEx.toggle = toggle;
        toggleEx.useStateObj = true;
        toggleEx.stateObjs[0].obj = on;
        Engine.EndLoad();
        toggle.isOn = true;
        toggle.isOn = false;
        Assert.False(on.activeSelf);
        ExecuteEvents.Execute(tg, data, ExecuteEvents.pointerClickHandler);
        Assert.True(toggle.isOn && on.activeSelf);
    }

    [Fact]
    public void ProgressBarGrowsToItsValue()
    {
        Engine.BeginLoad();
        UIProgressBar bar = Prefab.Create<UIProgressBar>("Bar");
        bar.imgFill.rectTransform.sizeDelta = new Vector2(200f, 20f);
        Engine.EndLoad();
        bar.MaxValue = 100f;
        bar.Value = 25f;
        Engine.Run(1f);
        Assert.Equal(50f, bar.imgFill.rectTransform.sizeDelta.x, 3);
        Assert.Equal(25f, bar.Value);
    }

    [Fact]
    public void RewardAdButtonIsMaskedWhileNoVideoIsReady()
    {
        var go = new GameObject("RewardAdBtn");
        Button button = go.AddComponent<Button>();
        go.AddComponent<RewardAdBtn>();
        RewardAdBtnMask mask = Prefab.Create<RewardAdBtnMask>("Mask", go.transform);
        mask.transform.Find("otherMaskCtrl").gameObject.SetActive(false);
        Engine.Run(0.1f);
        Assert.True(mask.gameObject.activeSelf);
        Assert.True(mask.transform.Find("videoMask").gameObject.activeSelf);
        Assert.False(button.interactable);

        try
        {
            RiseSdk.Instance.rewardAdAvailable = true;
            RewardAdStateManager.instance.checkNetworkAndRewardAdState(true);
            Assert.False(mask.gameObject.activeSelf);
            Assert.True(button.interactable);
        }
        finally { RiseSdk.Instance.rewardAdAvailable = false; }
    }

    class Listener : MsgMediator
    {
        public int count;
        public void handleMsg(MsgType msgId, object body, Action action1, Action action2) { if (msgId == MsgType.UpdateNums) count++; }
    }

    [Fact]
    public void MessagesReachRegisteredMediatorsOnly()
    {
        Listener a = new Listener(), b = new Listener();
        MsgFacade.registorMediator(a);
        MsgFacade.registorMediator(b);
        MsgFacade.removeMediator(b);
        MsgFacade.sendMsg(MsgType.UpdateNums);
        MsgFacade.removeMediator(a);
        MsgFacade.sendMsg(MsgType.UpdateNums);
        Assert.Equal(1, a.count);
        Assert.Equal(0, b.count);
    }

    [Fact]
    public void DelayInvokeFiresAfterItsDelayInSimulatedTime()
    {
        int fired = 0;
        DelayInvoke.delayDo(() => fired++, 1f);
        Engine.Run(0.9f);
        Assert.Equal(0, fired);
        Engine.Run(0.2f);
        Assert.Equal(1, fired);
    }
}
