namespace DeskUpdate.UI.ViewModels.Panels
{
    /// <summary>
    /// What a finished panel asks the main window to do next.
    /// </summary>
    public enum PanelCommand
    {
        Cancel,
        StartScan,
        ShowSelfUpdatePanel,
        StartSelfUpdate,
        ShowScanResultBasicPanel,
        ShowScanResultAdvancedPanel,
        ShowUpToDatePanel,
        StartInstallation,
        ShowRebootPanel,
        ShowInstallationResultPanel
    }
}
