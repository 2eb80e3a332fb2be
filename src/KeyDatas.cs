/// <summary>
/// 常量
/// </summary>
public static class KeyDatas
{
    public const long ONE_DAY_SECONDS = 24 * 60 * 60;
}
