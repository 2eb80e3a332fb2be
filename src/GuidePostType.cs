/// <summary>
/// 路边引导牌 (Item.guidePostType, 随 MsgType.ShowGuidePost/HideGuidePost 发出)
/// </summary>
public enum GuidePostType
{
    Drift,
    Nitro
}
