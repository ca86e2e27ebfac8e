namespace DeskUpdate.UI.ViewModels
{
    /// <summary>
    /// What the command line asks for at start.
    /// </summary>
    public enum StartupAction
    {
        None,
        StartScanWeb,
        ShowConfigDialog
    }
}
