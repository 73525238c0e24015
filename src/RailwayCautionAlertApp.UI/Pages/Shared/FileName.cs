/*
 * Declares an empty internal class with no members or behavior.
 */
namespace RailwayCautionAlertApp.UI.Pages.Shared
{
    class FileName
    {
    }
}
