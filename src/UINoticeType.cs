// The game's kinds of toast notice.
public enum UINoticeType
{
    Normal,
    NetWorking
}
