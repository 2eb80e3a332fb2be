/// <summary>
/// 对象池管理: 切换场景前清空 (UILoading.CoLoadLevel)
/// </summary>
public class ObjectManager
{
    private static ObjectManager instance;

    public static ObjectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ObjectManager();
            }
            return instance;
        }
    }

    public void clearAll()
    {
        //还没有往池里放对象的代码 (比赛部分), 没有要清的
    }
}
