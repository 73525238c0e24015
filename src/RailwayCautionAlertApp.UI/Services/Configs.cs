/*
 * Registers the UI services as scoped and sets a process-wide grid option. ApplicationService is
 * registered twice, once for IApplicationService and once as itself, which gives two separate
 * instances per scope.
 */
using Microsoft.Extensions.DependencyInjection;
using SnkNetBlazor.Services;
using SnkNetBlazor.StaticValueServices;

namespace RailwayCautionAlertApp.UI.Services
{
    public static class Configs
    {
        public static void ConfigAppServices(this IServiceCollection Services)
        {
            Services.AddScoped<IApplicationService, ApplicationService>();
            Services.AddScoped<ApplicationService>();
            Services.AddScoped<AuthService>();
            Services.AddScoped<RouterAuthService>();
            SnkGridConfig.HasEditColumn = true;
        }
    }
}
