// Stand-in for Prism 7.2's Prism.Services.Dialogs.DialogParameters, which derives from NavigationParameters.
using Prism.Regions;

namespace Prism.Services.Dialogs
{
    /// <summary>Values handed to a dialog or navigated view, by key.</summary>
    public class DialogParameters : NavigationParameters
    {
    }
}
