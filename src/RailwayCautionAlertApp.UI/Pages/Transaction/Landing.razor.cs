/*
 * Transaction page at /transaction and /transaction/{id}, built on SnkFormBase. DefinePage
 * resolves the LOGVERIFICATION param type and names the grid and save APIs, and PrepareGridParam
 * filters the grid by that type plus the current tab's status. The Pending and Approved tabs swap
 * the status clause and rebind. After each bind, a route id opens that transaction in the edit
 * modal, fetching it by Id when it is not in the loaded rows. A row's e-mail action asks the
 * server to resend.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SnkNetBlazor.Grid;
using SnkNetBlazor.Form;
using SnkNetShared.Enumerators;
using SnkNetShared.Models;
using RailwayCautionAlertApp.UI.Pages.Shared;
using RailwayCautionAlertApp.Shared.DbModels;
using RailwayCautionAlertApp.UI.Services;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using SnkNetBlazor.Modal;
using SnkNetShared.Services;

namespace RailwayCautionAlertApp.UI.Pages.Transaction
{
    [Route("/transaction")]
    [Route("/transaction/{id:int}")]
    public partial class Landing:SnkFormBase<ViewTransactionParam,TransactionInputModel>
    {
        /// <summary>
        /// Set in DefinePage. It is 0 when LOGVERIFICATION is missing from
        /// StaticValueService.ParamTypeList, because the fallback is a new ParamType.
        /// </summary>
        private int paramTypeId;
        private int paramId;

        #region sample Properties
        /// <summary>
        /// Route value from /transaction/{id}. It is 0 on the plain route and is reset to 0 once
        /// the edit has opened.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [Inject]
        
        private ApplicationService applicationService { get; set; }

        /// <summary>
        /// SQL fragment appended straight after the type clause, which is why it begins with " and
        /// ". For example, type 7 on the Pending tab gives "ParamTypeId = 7 and StatusId = 0 ".
        /// </summary>
        private string tabcondition = " and StatusId = 0 ";
        /// <summary>
        /// "P" for Pending or "A" for Approved, changed together with tabcondition.
        /// </summary>
        private string tabcode = "P";
        private List<JoinInfoParam> joininfo = new();

        #endregion
        protected override SnkFormData DefinePage()
        {
            var ptype = StaticValueService.ParamTypeList.Find(x => x.Code == "LOGVERIFICATION") ?? new ParamType();
            paramTypeId = ptype.Id;
            pageTitle = "Transaction";
            return new SnkFormData()
            {
                GridApi = "api/transactionparam/grid",SaveApi= "api/transactionparam/save"
            };
        }

        protected override SnkNetShared.Models.BindDataParam PrepareGridParam()
        {
            return new SnkNetShared.Models.BindDataParam()
            {
                Condition = "ParamTypeId = " + paramTypeId.ToString() + tabcondition ,
                Order = "Id desc"
                , JoinInfo = joininfo
            };
        }

        private void ClickOnPending() {
            tabcode = "P";
            tabcondition= " and StatusId = 0 ";
            // The rows are emptied before rebinding with the new status clause, so rows from the
            // other tab are not left showing.
            dataSource = new();
            BindGridAsync();
        }

        private void ClickOnApproved()
        {   

            tabcode = "A";
            tabcondition = " and StatusId = 1 ";
            dataSource = new();
            BindGridAsync();
        }


        protected override async Task AfterBindGridAsync()
        {
            if(id > 0) {
                // dataSource holds only what the last bind loaded, so a transaction on another
                // page or in the other tab is not found here.
                ViewTransactionParam? item = (ViewTransactionParam)dataSource.Find(x => x.Id == id);
                if (item == null)
                {
                    // Falls back to a one-row query such as "Id = 42" that ignores the tab status,
                    // so an approved transaction still opens from the Pending tab. joininfo is the
                    // same join list the grid uses, and SetAdditionalData fills AdditionalData
                    // before the first row is taken.
                    var checkResult = await httpService.PostAsync<List<ViewTransactionParam>>("api/transactionparam/list", new BindDataParam()
                    {
                        Condition = "Id = " + id.ToString(),
                        PageNumber = 1,
                        PageSize = 1,
                        JoinInfo = joininfo
                    }, true);
                    checkResult.Result?.SetAdditionalData();
                    item = checkResult.Result?.FirstOrDefault();
                }

                // If the Id matches nothing, no modal opens.
                if (item != null)
                {
                    OnEdit(item);
                    modalDialogService.Show(inputModal);
                }
            }

        }

        protected override void AfterEdit()
        {
            base.AfterEdit();
            // Clearing id stops AfterBindGridAsync from reopening the modal on later binds, such
            // as the one after a save.
            id = 0;
        }

        protected override void PrepareModelForSave()
        {
            model.ParamTypeId = paramTypeId;
            model.ParamId = paramId;
        }

        private void AfterSubmit() {
            BindGridAsync();
            modalDialogService.Hide(inputModal);
        }

        /// <summary>
        /// The row's Id is posted as the body. An IsError answer shows the server's message; any
        /// other answer shows a confirmation that the resend is queued.
        /// </summary>
        private async void OnEmail(ViewTransactionParam item) {
            var res = await httpService.PostAsync("api/transactionparam/updateresendemail", item.Id, true);
            if (res.IsError)
            {
                notificationService.ShowError(res.ErrorMessage);
            }
            else {
                notificationService.ShowMessage("Email status has been updated.The resend process is underway, and the email will be sent shortly.");

            }
        }

    }


    
}
