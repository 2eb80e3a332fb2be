// Unity engine stand-in: the UnityEngine.Analytics namespace, which RaceOverDlg imports but does not call.
namespace UnityEngine.Analytics
{
    public static class Analytics { }
}
