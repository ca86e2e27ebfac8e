namespace DeskUpdate.UI.ViewModels
{
    /// <summary>
    /// Where the scan looks for updates; Internet is the default when no local source is there.
    /// </summary>
    public enum RepositorySource
    {
        Internet,
        Local
    }
}
