// The game's base of tips (small modal messages).
public class BaseTip : BaseUI
{
}
