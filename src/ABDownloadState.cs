// Where one asset bundle (or the main manifest bundle) is: not asked for yet, being downloaded or loaded, or done.
public enum ABDownloadState
{
    None,
    Downloading,
    Downloaded
}
