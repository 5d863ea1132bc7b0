/*
 * String keys for presentation bundle flags: clear the stack, close the current view and show, or
 * go back to a view.
 */
namespace LorraVik.Core.ViewModels
{
    public static class PresentationBundleFlagKeys
    {
	    public const string ClearStack = "CLEAR_STACK";
	    public const string CloseCurrentAndShow = "CLOSE_CURRENT_AND_SHOW";
	    public const string BackToView = "BACK_TO_VIEW";
    }
}
