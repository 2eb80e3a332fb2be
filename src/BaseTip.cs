// The game's base of tips (small modal messages): a BaseUI of the Tip type.
public class BaseTip : BaseUI
{
    public BaseTip()
    {
        uIType = UIType.Tip;
    }
}
