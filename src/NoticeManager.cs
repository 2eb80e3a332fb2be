// The game's toast notices: a notice is written to the log (nothing is drawn).
using UnityEngine;

public static class NoticeManager
{
    public static void SetNotice(UINoticeType type, string notice = null)
    {
        Debug.Log("Notice " + type + ": " + notice);
    }
}
