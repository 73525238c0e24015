/*
 * Inline-editable setup page for state records, built on a generic form base. DefinePage finds the
 * STATE parameter type, keeps its id for filtering and saving, sets the title and starts loading
 * country choices. Grid rows are joined to their country name. Inline add and edit flag a row as
 * editing before handing it to the base edit flow, and saving validates first.
 */
using RailwayCautionAlertApp.UI.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using RailwayCautionAlertApp.Shared.DbModels;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;
using SnkNetShared.Services;

namespace RailwayCautionAlertApp.UI.Pages.Setup.LocationSetup
{
    [Route("/inlinestate")]
    public partial class StateInlinePage : SnkFormBase<InlineStateModel, InlineStateModel>
    {
        [Inject]
        private ApplicationService applicationService { get; set; }
        int paramTypeId;

        protected override SnkFormData DefinePage()
        {
            // If no STATE type is listed, a blank ParamType is used, so paramTypeId stays 0 and
            // the grid condition becomes "ParamTypeId = 0".
            ParamType paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "STATE") ?? new ParamType();
            paramTypeId = paramType.Id;
            pageTitle = paramType.Name;

            // BindControls is not awaited, so DefinePage returns before countries arrive and
            // StateHasChanged later re-renders.
            BindControls();

            return new SnkFormData
            {
                GridApi = "api/setupparam/grid",
                SaveApi = "api/setupparam/save"
            };
        }
        protected override BindDataParam PrepareGridParam()
        {
            List<JoinInfoParam> joinInfoParams = [
                new JoinInfoParam {
            // The country id is read from the CountryId key of each row's RefIdInfo JSON, and the
            // joined name is exposed as CountryName.
            TableName = "setup_param c",
            JoinCondition = "c.Id = vt.RefIdInfo ->> '$.CountryId'",
            RefInfoColumns = new Dictionary<string, string> { { "CountryName", "c.Name" } }
        },
            ];
            return new BindDataParam
            {
                Condition = "ParamTypeId = " + paramTypeId.ToString(),
                JoinInfo = joinInfoParams
            };
        }
        protected override void PrepareModelForSave()
        {
            // Stamps the STATE type so the saved row is filtered back into this grid.
            model.ParamTypeId = paramTypeId;
        }

        private async void BindControls()
        {
            // An empty country list gives the dropdown a key to bind to until the fetch completes.
            dataSourceList = new Dictionary<string, List<ValueText>>()
            {
                { "CountryId", new List<ValueText>() }
            };

            dataSourceList["CountryId"] = await applicationService.GetValueTextAsync<SetupParam>(paramTypeCode: "COUNTRY", orderBy: "Name asc");

            StateHasChanged();
        }

        private void OnInlineAddNew()
        {
            var newItem = new InlineStateModel();
            newItem.SetAdditionalData();
            newItem.AdditionalData["IsEdit"] = true;
            // The row is added to the shown list first so the grid can render it in edit mode.
            dataSource.Add(newItem);
            OnEdit(newItem);
        }

        private void OnInlineEdit(InlineStateModel item)
        {
            item.SetFromAdditionalData();
            item.AdditionalData["IsEdit"] = true;
            OnEdit(item);
        }

        private async Task OnInlineSave(InlineStateModel item)
        {
            // Invalid input submits nothing, and the row keeps its IsEdit flag.
            if (editContext.Validate())
                await HandleValidSubmit();
        }

        private async Task HandleValidSubmit()
        {
            await OnSubmitAsync();
        }
    }

}
