namespace RailwayCautionAlertApp.UI.Pages.Account
{
    using Microsoft.AspNetCore.Components;
    using SnkNetBlazor.Components;

    public partial class Logout : ComponentBase
    {
        [Inject] private NavigationManager navigationManager { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// SnkLogout calls this after signing out. The body is empty, so nothing more happens here.
        /// </summary>
        private void afterLogOut()
        {
        }
    }
}
