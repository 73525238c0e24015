/*
 * Runs a farm registration form in steps tracked by sectionCode: "R" for details, "O" for OTP
 * entry and "S" for success. The overridden save sends an OTP to the entered phone number and
 * moves to the OTP step. Verifying that OTP then posts the prepared model to the farm registration
 * endpoint. State options load at page setup, and city options reload when a state is chosen.
 */
using Microsoft.AspNetCore.Components;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using SnkNetBlazor.Form;
using SnkNetBlazor.Models;
using SnkNetShared.Models;

namespace RailwayCautionAlertApp.UI.Pages.Account
{
    public partial class RegisterFarm : SnkFormBase<ViewItemParam, FarmModel>
    {
        [Inject]
        private ApplicationService applicationService { get; set; } = null!;

        private int paramTypeId = 0;
        /// <summary>
        /// Set to "O" once the OTP is sent, back to "R" by ClickOtpBack, and to "S" after
        /// registration succeeds.
        /// </summary>
        private string sectionCode = "R";
        /// <summary>
        /// Set from the send-OTP result, with a null result giving 0.
        /// </summary>
        private int otpId = 0;
        private string otpValue = "";

        protected override SnkFormData DefinePage()
        {
            // Falls back to an empty ParamType when no "FARM" entry exists, so paramTypeId keeps
            // that object's default Id.
            var paramType = StaticValueService.ParamTypeList.Find(x => x.Code == "FARM") ?? new ParamType();
            paramTypeId = paramType.Id;
            pageTitle = paramType.Name;

            // BindControls is async void, so DefinePage returns before the states arrive and
            // BindControls redraws when they do.
            BindControls();
            
            return new SnkFormData
            {
                SaveApi = "api/itemparam/save",
            };
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            if (firstRender)
            {
                // Called only on the first render, so later renders keep what the user has
                // entered.
                OnAddNew();
            }
        }

        protected override async Task OverrideSaveAsync()
        {
            var opt = await httpService.PostAsync<string>($"api/account/generateandsendotp/{model.PhoneNo}");
            if (opt.IsError)
            {
                notificationService.ShowError(opt.ErrorMessage);
                StateHasChanged();
                return;
            }

            notificationService.ShowMessage("SMS is sent to your mobile!");
            sectionCode = "O";
            // A null result becomes "0", but a non-numeric result makes int.Parse throw.
            otpId = int.Parse(opt.Result ?? "0");
            StateHasChanged();
        }

        protected override void PrepareModelForSave()
        {
            model.ParamTypeId = paramTypeId;
            // The CountryId option list stays empty, so the country is always set here.
            model.CountryId = 1;
        }

        private async void BindControls()
        {
            dataSourceList = new Dictionary<string, List<ValueText>>
            {
                { "CountryId", new List<ValueText>() },
                { "StateId", new List<ValueText>() },
                { "CityId", new List<ValueText>() }
            };

            await Task.WhenAll
            (
                getValueTextAsync(StaticValueService.GetParamTypeId("STATE"), "true")
                .ContinueWith(res => dataSourceList["StateId"] = res.Result)
            );

            StateHasChanged();
        }

        private async Task OnStateChangeAsync()
        {
            if (model.StateId is not null && model.StateId > 0)
            {
                // Filters cities on the StateId held in each entry's RefIdInfo JSON; with no state
                // chosen, the city list is left unchanged.
                dataSourceList["CityId"] = await getValueTextAsync(StaticValueService.GetParamTypeId("CITY"), $"RefIdInfo ->> '$.StateId' = {model.StateId}");
            }
            StateHasChanged();
        }

        private async Task<List<ValueText>> getValueTextAsync(int paramtypeid, string condition)
        {
            // The filter is built as one condition string, and PageSize 10000 asks for all matches
            // in a single page.
            var d = await httpService.PostAsync<List<SetupParam>>("api/setupparam/openlist", new BindDataParam
            {
                Condition = $"ParamTypeId = {paramtypeid} and {condition} and IsActive = 1",
                PageSize = 10000,
                PageNumber = 1,
                Order = $"Name asc"
            }, false);

            // A missing response or result gives an empty list.
            return d?.Result?.Select(x => new ValueText { Value = x.Id, Text = x.Name, Data = x })?.ToList() ?? new List<ValueText>();
        }

        private void ClickOtpBack()
        {
            sectionCode = "R";
        }

        private async void ClickVerifyOtp()
        {
            var opt = await httpService.PostAsync<string>($"api/account/verifyotp/{model.PhoneNo}/{otpValue}");
            if (opt.IsError)
            {
                notificationService.ShowError(opt.ErrorMessage);
                StateHasChanged();
                return;
            }

            var otpId = int.Parse(opt.Result ?? "0");

            // A zero or negative id, including a null result parsed as 0, stops before
            // registration.
            if (otpId <= 0)
            {
                notificationService.ShowError("Invalid Otp!");
                return;
            }

            // Registration is posted only after the OTP check passes.
            var saveModel = PrepareForSave();
            var res = await httpService.PostAsync<ItemParam>($"api/itemparam/registerfarm", saveModel);

            if (res.IsError)
            {
                notificationService.ShowError(res.ErrorMessage);
                StateHasChanged();
                return;
            }

            sectionCode = "S";
            StateHasChanged();
        }
    }
}
