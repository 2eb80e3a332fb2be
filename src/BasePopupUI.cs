// The game's base of popup dialogs.
public class BasePopupUI : BaseUI
{
}
