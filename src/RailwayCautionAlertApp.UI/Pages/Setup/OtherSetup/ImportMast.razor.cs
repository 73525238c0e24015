/*
 * Import form for masts that fills its station choices from the STATION setup parameters, sorted
 * by name. On save it posts the model to the mast upload endpoint. It reports the server's error,
 * or confirms success and raises AfterSave.
 */
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.Shared.OtherModels;
using RailwayCautionAlertApp.UI.Services;
namespace RailwayCautionAlertApp.UI.Pages.Setup.OtherSetup;

public partial class ImportMast : SnkFormBase<MastImportModel, MastImportModel>
{
    [Parameter] public EventCallback AfterSave { get; set; }

    [Inject] private ApplicationService applicationService { get; set; }

    protected override SnkFormData DefinePage()
    {
        // BindControls is async void and cannot be awaited, so the page definition may be returned
        // before the station list has loaded.
        BindControls();
        return new SnkFormData
        {
        };
    }

    protected override async Task OverrideSaveAsync()
    {
        var response = await httpService.PostAsync("api/setupparam/uploadmast", model, true);
        if (response.IsError)
        {
            notificationService.ShowError(response.ErrorMessage);
            return;
        }
        notificationService.ShowMessage("Data imported successfuly!");
        await AfterSave.InvokeAsync();
    }

    private async void BindControls()
    {
        // Both keys exist with empty lists before the station query is awaited; IconId is never
        // filled here.
        dataSourceList = new Dictionary<string, List<SnkNetBlazor.Models.ValueText>>()
        {
            {
                "IconId", new List<SnkNetBlazor.Models.ValueText>()
            },
            {
                "StationId", new List<SnkNetBlazor.Models.ValueText>()
            },
        };
        dataSourceList["StationId"] = await applicationService.GetValueTextAsync<SetupParam>("STATION","",false,"Name asc");
        // Requests a re-render so the station list assigned after the await shows up in the form.
        StateHasChanged();
    }
}
