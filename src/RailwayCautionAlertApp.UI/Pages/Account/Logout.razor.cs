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
        /// SnkLogout calls this after signing out; the user is taken to the login page.
        /// </summary>
        private void afterLogOut()
        {
            navigationManager.NavigateTo("/login");
        }
    }
}
