/*
 * Names the two kinds of terms the user can be shown.
 */
namespace DeskUpdate.UI.ViewModels.TermsOfService
{
    public enum TermsOfServiceType
    {
        License,
        Logging
    }
}
