namespace RailwayCautionAlertApp.UI.Pages.Account
{
    using Microsoft.AspNetCore.Components;

    public partial class PageNotFound : ComponentBase
    {
    }
}
