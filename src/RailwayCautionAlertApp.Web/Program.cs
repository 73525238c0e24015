/*
 * Starts the WebAssembly client: mounts App and HeadOutlet, gives HttpClient the host's base
 * address so relative api/... URLs reach the serving site, and registers SnkNetBlazor and app
 * services.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using RailwayCautionAlertApp.UI.Services;
using RailwayCautionAlertApp.Web;
using SnkNetBlazor.Services;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddSnkNetBlazor();
builder.Services.ConfigAppServices();

await builder.Build().RunAsync();
