// The game's base of popup dialogs: a BaseUI of the Popup type.
public class BasePopupUI : BaseUI
{
    public BasePopupUI()
    {
        uIType = UIType.Popup;
    }
}
