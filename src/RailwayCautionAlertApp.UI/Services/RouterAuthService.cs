/*
 * Guards pages by redirecting to the site root when a check fails. The admin check reads a static
 * flag on ApplicationService rather than any state held by this service.
 */
using Microsoft.AspNetCore.Components;
using SnkNetBlazor.Notification;

namespace RailwayCautionAlertApp.UI.Services
{
    public class RouterAuthService
    {
        NavigationManager navigationManager;
        NotificationService notificationService;
        public RouterAuthService(NavigationManager navigationManager, NotificationService notificationService)
        {
            this.navigationManager = navigationManager;
            this.notificationService = notificationService;
        }

        public void AuthRoute_RequiredFarm(bool allowcommon = false)
        {
        }

        public void AuthRoute_IsAdminOnly()
        {
            if (!ApplicationService.IsAdmin)
            {
                // The method returns nothing, so the caller cannot tell whether a redirect
                // happened and its own code keeps running.
                navigationManager.NavigateTo("/");
                return;
            }
        }
    }
}
