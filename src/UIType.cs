// The game's UI layers that UIManager keeps a stack for.
public enum UIType
{
    None,
    Screen,
    Popup,
    Tip
}
