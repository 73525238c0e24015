/*
 * Uploads check-point data by posting the form's model to the check-point upload endpoint when the
 * form is saved. It shows the server's error text on failure, or a confirmation on success, and
 * then raises AfterSave.
 */
using RailwayCautionAlertApp.Shared.OtherModels;
using RailwayCautionAlertApp.UI.Services;
namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;

public partial class ImportCheckPoint : SnkFormBase<SpeedLimitImportModel, CheckPointImportModel>
{
    [Inject] private ApplicationService applicationService { get; set; }
    [Parameter] public EventCallback AfterSave { get; set; }

    protected override SnkFormData DefinePage() => new()
    {
    };

    protected override async Task OverrideSaveAsync()
    {
        var response = await httpService.PostAsync("api/setupparam/uploadcheckpoint", model, true);
        if (response.IsError)
        {
            notificationService.ShowError(response.ErrorMessage);
            // Returning here means AfterSave is raised only after a successful upload, never after
            // an error.
            return;
        }
        notificationService.ShowMessage("Data imported successfuly!");
        await AfterSave.InvokeAsync();
    }
}
