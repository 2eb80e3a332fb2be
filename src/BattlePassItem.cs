/// <summary>
/// 战令的一级奖励 (这里只有奖励的来源数据)
/// </summary>
public class BattlePassItem : UnityEngine.MonoBehaviour
{
    public class BattlePassItemData
    {
        public int level;
        public int score;
        public bool isVip;
    }
}
