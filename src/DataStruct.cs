/// <summary>
/// 打开界面时带的通用数据
/// </summary>
public class DataStruct
{
    public int intAttr;
    public bool boolAttr;
    public System.Action successActionAttr;
}
