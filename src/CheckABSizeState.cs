// Where the size check of an asset bundle, or of a group of them, is.
public enum CheckABSizeState
{
    None,
    Checking,
    CheckSuccess,
    CheckFailed
}
