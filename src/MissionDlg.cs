using System;
using System.Collections.Generic;

/// <summary>
/// 任务界面: 每日任务与成就的列表
/// </summary>
public class MissionDlg : BasePopupUI
{
    public enum ContentType
    {
        None,
        DailyTask,
        Achieve
    }

    public static bool autoScrolling = false;

    public List<MissionItem> dailyTaskItems;
    public List<MissionItem> achieveItems;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        XGlobal.instance.checkMissionProgress();
        for (int i = 0; i < dailyTaskItems.Count; i++)
        {
            dailyTaskItems[i].updateState(i, i, ContentType.DailyTask);
        }
        for (int i = 0; i < achieveItems.Count; i++)
        {
            achieveItems[i].updateState(i, i, ContentType.Achieve);
        }
    }
}
