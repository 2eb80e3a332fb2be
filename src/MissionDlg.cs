public class MissionDlg
{
    public enum ContentType
    {
        None,
        DailyTask,
        Achieve
    }

    public static bool autoScrolling = false;
}
