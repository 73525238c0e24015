/*
 * Defines an attribute with no members; only its presence carries meaning.
 */
namespace RailwayCautionAlertApp.UI.Services;

public class PageAttribute : Attribute
{
}
