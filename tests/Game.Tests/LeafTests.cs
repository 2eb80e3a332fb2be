using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LeafTests : EngineTest
{
    [Fact]
    public void TipHelperNamesTheLockAtMostOnceInTwoSeconds()
    {
        var notices = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Notice")) notices.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            TipHelper tip = new GameObject("Lock").AddComponent<TipHelper>();
            tip.lockType = LockType.LevelLock;
            tip.value = 7;
            tip.OnPointerClick(new PointerEventData(null));
            tip.OnPointerClick(new PointerEventData(null));
            Engine.Run(2.1f);
            tip.lockType = LockType.BattlepassLock;
            tip.OnPointerClick(new PointerEventData(null));
        }
        finally { Application.logMessageReceived -= log; }
        Assert.Equal(new[] { "Notice Normal: Reach level 7 to unlock", "Notice Normal: Unlock with the Battle Pass" }, notices);
    }

    [Fact]
    public void FadeImageFadesInThenStops()
    {
        var go = new GameObject("Fade");
        Image image = go.AddComponent<Image>();
        image.color = new Color(1f, 1f, 1f, 0f);
        UIFadeImage fade = go.AddComponent<UIFadeImage>();
        Engine.Run(0.1f);
        Assert.InRange(image.color.a, 0.01f, 0.99f);
        Engine.Run(3f);
        Assert.Equal(1f, image.color.a);
        Assert.False(fade.enabled);
    }

    [Fact]
    public void RankChangeItemMovesToItsNewPlaceThenHides()
    {
        RankChangeAnimationItem item = new GameObject("Rank").AddComponent<RankChangeAnimationItem>();
        LayoutElement layout = new GameObject("Row").AddComponent<LayoutElement>();
        item.gameObject.SetActive(false);
        item.showAnimation(0f, -120f, layout, 80f);
        Assert.True(item.gameObject.activeSelf);
        Engine.Run(0.4f);
        Assert.InRange(item.transform.position.y, -119f, -1f);
        Engine.Run(0.5f);
        Assert.Equal(-120f, item.transform.position.y, 3);
        Assert.Equal(80f, layout.preferredHeight, 3);
        Assert.Equal(Vector3.one, item.transform.localScale);
        Assert.False(item.gameObject.activeSelf);
    }

    [Fact]
    public void CameraPathCallsBackWhenItEnds()
    {
        var go = new GameObject("StartCameraPath", typeof(CameraPath), typeof(CameraPathAnimator));
        go.GetComponent<CameraPath>().eventList.Add(new CameraPathEvent { percent = 1f, methodName = "cameraPathComplete" });
        go.GetComponent<CameraPathAnimator>().animationTime = 2f;
        CameraPathEventCallBack callBack = go.AddComponent<CameraPathEventCallBack>();
        Transform car = new GameObject("Car").transform;
        int done = 0;
        callBack.startShowCameraPath(car, () => done++);
        Assert.Same(car, go.transform.parent);
        Engine.Run(1f);
        Assert.Equal(0, done);
        Engine.Run(1.1f);
        Assert.Equal(1, done);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void BundleGroupWithNothingToLoadIsDoneAtOnce()
    {
        var group = new AssetBundleGroup();
        group.LoadAB(new List<string>(), "none", true, 15);
        bool? failed = null;
        AssetBundleTool.Instance.StartCoroutine(group.CheckGroupDownloadProgress(f => failed = f));
        Engine.Run(0.2f);
        Assert.False(failed);
    }

    class Cell : ScrollCellCallBack
    {
        public int index = -1;
        public override void ScrollCellIndex(int idx) { index = idx; }
    }

    [Fact]
    public void LoopListShowsTheCellsInViewAndScrollsToTheEnd()
    {
        GameObject cellPrefab = Resources.Load<GameObject>("LoopListCell");
        cellPrefab.AddComponent<Cell>();
        cellPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 30f);
        LoopVerticalScrollRect list = Prefab.Create<LoopVerticalScrollRect>("List");
        list.prefabSource.prefabName = "LoopListCell";
        list.totalCount = 20;
        list.RefillCells();
        Engine.Step();
        int[] shown = list.content.GetComponentsInChildren<Cell>().Select(c => c.index).ToArray();
        Assert.Equal(0, shown[0]);
        Assert.InRange(shown.Length, 4, 6);

        list.SetVerticalNormalizedPosition(1f);
        Engine.Step();
        shown = list.content.GetComponentsInChildren<Cell>().Select(c => c.index).ToArray();
        Assert.Equal(19, shown.Max());
        Assert.DoesNotContain(0, shown);
    }
}
