/*
 * Posts the form's model to the speed-alert upload endpoint on save. An error response is shown
 * and ends the save; otherwise a confirmation is shown and AfterSave is invoked for the parent.
 */
using RailwayCautionAlertApp.Shared.OtherModels;
using RailwayCautionAlertApp.UI.Services;
namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;

public partial class ImportSpeedAlert : SnkFormBase<SpeedLimitImportModel, SpeedLimitImportModel>
{
    [Inject] private ApplicationService applicationService { get; set; }
    [Parameter] public EventCallback AfterSave { get; set; }
    protected override SnkFormData DefinePage() => new()
    {
    };

    protected override async Task OverrideSaveAsync()
    {
        var response = await httpService.PostAsync("api/setupparam/uploadspeedalert", model, true);
        if (response.IsError)
        {
            notificationService.ShowError(response.ErrorMessage);
            return;
        }
        notificationService.ShowMessage("Data imported successfuly!");
        // Runs only after the success message; if the parent supplied no callback, invoking the
        // default EventCallback does nothing.
        await AfterSave.InvokeAsync();
    }
}
