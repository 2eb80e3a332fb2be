/// <summary>
/// 改装商店: 它的界面脚本不在这里, 只有库存界面交给它的数据
/// </summary>
public class ModShopDlg
{
    /// <summary>
    /// 进入改装商店时选中的改装件
    /// </summary>
    public class EnterModShopData
    {
        public LocalDB.UpStateCar upState;
        public int saveKey;
    }
}
