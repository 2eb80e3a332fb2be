// What a group of asset bundles needs: a first download, an update of an older version on disk, or nothing.
public enum AbGroupWillDownState
{
    willdownload,
    willupdate,
    newest
}
