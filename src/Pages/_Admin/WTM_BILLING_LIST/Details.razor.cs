/*
 * Shows one billing record read-only in a dialog, routed by record id. OnInitializedAsync first
 * loads five option lists from the billing API, then fetches the record and replaces Model with
 * it. BuildRenderTree reads Model and those lists: each field goes through AddDisplay or
 * AddUploadFile into a two-column Row inside a ValidateForm, with a close button below. The
 * helpers take a base sequence number and use that number plus the next five, so callers space
 * their calls six or seven apart.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST
{

    //WTM_BILLING_LIST 的详细页面
    [Route("/_Admin/WTM_BILLING_LIST/Details/{id}")]
    public class Details : BasePage
    {
        //最终设置完成后提交给页面显示的数据
        private WTM_BILLING_LISTVM Model = new WTM_BILLING_LISTVM();

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree once the form has rendered; it stays
        /// null before that.
        /// </summary>
        private ValidateForm vform { get; set; }

        /// <summary>
        /// Bound from the {id} route segment and inserted unchanged into the record URL in
        /// OnInitializedAsync.
        /// </summary>
        [Parameter]
        public string id { get; set; }

        //页面布局：只读显示各字段及附件，底部为关闭按钮
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Model is read when the tree is built, so the fields show the record after
            // OnInitializedAsync replaces Model and the page re-renders.
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                // Holds all field components; ItemsPerRow.Two lays them out two to a row.
                form.OpenComponent<Row>(3);
                form.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(5, "RowType", RowType.Normal);
                form.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    // Lookup fields pass the matching option list as the Lookup parameter. The
                    // list is filled during initialization, so an earlier render gets the empty
                    // default list.
                    AddDisplay(row, 7, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId, "Lookup", AllWTM_CUSTOMs);
                    AddDisplay(row, 14, Model.Entity.ContractId, v => Model.Entity.ContractId = v, () => Model.Entity.ContractId, "Lookup", AllWTM_CONTRACTs);
                    AddDisplay(row, 21, Model.Entity.VisitObjectId, v => Model.Entity.VisitObjectId = v, () => Model.Entity.VisitObjectId, "Lookup", AllWTM_CUSTOM_PERSONs);
                    // Fields with no extra parameter skip sequence+1, so they use seven numbers
                    // fewer and the next call starts only six higher, e.g. 28 covers 28 to 33 and
                    // 34 follows.
                    AddDisplay(row, 28, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount);
                    AddDisplay(row, 34, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode);
                    AddDisplay(row, 40, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId, "Lookup", AllWTM_PROJECTs);
                    AddDisplay(row, 47, Model.Entity.ContractCycle, v => Model.Entity.ContractCycle = v, () => Model.Entity.ContractCycle);
                    AddDisplay(row, 53, Model.Entity.ProjectManageId, v => Model.Entity.ProjectManageId = v, () => Model.Entity.ProjectManageId, "Lookup", AllFrameworkUsers);
                    AddDisplay(row, 60, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId, "Lookup", AllFrameworkUsers);
                    AddDisplay(row, 67, Model.Entity.BillingCycle, v => Model.Entity.BillingCycle = v, () => Model.Entity.BillingCycle);
                    AddDisplay(row, 73, Model.Entity.BillingAmount, v => Model.Entity.BillingAmount = v, () => Model.Entity.BillingAmount);
                    // Dates pass a FormatString parameter instead of a lookup list, so only the
                    // day part is shown.
                    AddDisplay(row, 79, Model.Entity.BillingDate, v => Model.Entity.BillingDate = v, () => Model.Entity.BillingDate, "FormatString", "yyyy-MM-dd");
                    AddDisplay(row, 86, Model.Entity.ReceivedStatus, v => Model.Entity.ReceivedStatus = v, () => Model.Entity.ReceivedStatus);
                    AddDisplay(row, 92, Model.Entity.ReceivedDate, v => Model.Entity.ReceivedDate = v, () => Model.Entity.ReceivedDate, "FormatString", "yyyy-MM-dd");
                    AddDisplay(row, 99, Model.Entity.CheckStatus, v => Model.Entity.CheckStatus = v, () => Model.Entity.CheckStatus);
                    // Attachments use the upload component rather than Display so the files are
                    // listed; the helper disables it.
                    AddUploadFile(row, 105, Model.Entity.BillingFiles, v => Model.Entity.BillingFiles = v, () => Model.Entity.BillingFiles);
                    AddUploadFile(row, 112, Model.Entity.ReceivedFiles, v => Model.Entity.ReceivedFiles = v, () => Model.Entity.ReceivedFiles);
                }));
                form.CloseComponent();
                // The footer sits inside the form's child content after the Row. It starts at 119
                // because the last attachment call uses 112 to 117.
                form.OpenElement(119, "div");
                form.AddAttribute(120, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(121);
                form.AddAttribute(122, "Color", Color.Primary);
                form.AddAttribute(123, "Icon", "fa fa-save");
                // The button text comes from the localizer key Sys.Close rather than a fixed
                // string.
                form.AddAttribute(124, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                form.AddAttribute(125, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                form.CloseComponent();
                form.CloseElement();
            }));
            // Attached to the ValidateForm opened at sequence 0, so it must come before that
            // component is closed.
            builder.AddComponentReferenceCapture(126, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        //只读字段的显示
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, string extraName = null, object extraValue = null)
        {
            // Offsets 1 to 5 follow the base number, so a call at 7 uses 7 through 12. Each call
            // passes fixed numbers, which keeps sequence numbers the same between renders.
            builder.OpenComponent<Display<TValue>>(sequence);
            if (extraName != null)
            {
                // The attribute name is given by the caller, e.g. "Lookup" with a list or
                // "FormatString" with a pattern. When no name is given, no attribute is added.
                builder.AddAttribute(sequence + 1, extraName, extraValue);
            }
            builder.AddAttribute(sequence + 2, "ShowLabel", (bool?)true);
            // Value, ValueChanged and ValueExpression are passed together, the usual Blazor
            // binding set. ValueExpression names the bound property for the enclosing form.
            builder.AddAttribute(sequence + 3, "Value", value);
            builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(sequence + 5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        //只读附件的显示
        private void AddUploadFile<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            // Uses the same six-number layout as AddDisplay but never adds an extra attribute, so
            // offset 1 always holds ShowLabel.
            builder.OpenComponent<WTUploadFile<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "ShowLabel", true);
            // Disabled so that files can be viewed but not changed.
            builder.AddAttribute(sequence + 2, "IsDisabled", true);
            builder.AddAttribute(sequence + 3, "Value", value);
            builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(sequence + 5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }


        //页面初始化执行的方法
        protected override async Task OnInitializedAsync()
        {
            //这些是合同列表下拉所需的初始化数据
            AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CONTRACTs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, $"{WtmBlazor.Localizer["Sys.All"]}", null);

            //这些是客户信息列表下拉所需的初始化数据
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOMs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, $"{WtmBlazor.Localizer["Sys.All"]}", null);

            //这些是客户列表中的选项所需的初始化数据
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOM_PERSONs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, $"{WtmBlazor.Localizer["Sys.All"]}", null);

            //这些是项目信息列表下拉所需的初始化数据
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_PROJECTs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, $"{WtmBlazor.Localizer["Sys.All"]}", null);

            //这些是用户信息列表下拉所需的初始化数据
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetFrameworkUsers", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, $"{WtmBlazor.Localizer["Sys.All"]}", null);


            // Runs only after all five option loads, because each call is awaited in turn. Until
            // it finishes, the page renders the default empty Model.
            var rv = await WtmBlazor.Api.CallAPI<WTM_BILLING_LISTVM>($"/api/WTM_BILLING_LIST/{id}");

            // When the response has no Data, the empty Model stays in place instead of becoming
            // null.
            Model = rv.Data ?? Model;
            // ContractCode is taken from the related Contract. If Contract is null, ContractCode
            // is set to null.
            this.Model.Entity.ContractCode = Model.Entity.Contract?.ContractCode;
        }

        #region 全选框选项声明。

        //合同列表下拉的初始化
        private List<BootstrapBlazor.Components.SelectedItem> AllWTM_CONTRACTs { get; set; } = new List<BootstrapBlazor.Components.SelectedItem>();

        //客户信息列表下拉的初始化
        private List<BootstrapBlazor.Components.SelectedItem> AllWTM_CUSTOMs { get; set; } = new List<BootstrapBlazor.Components.SelectedItem>();

        //客户列表的初始化
        private List<BootstrapBlazor.Components.SelectedItem> AllWTM_CUSTOM_PERSONs { get; set; } = new List<BootstrapBlazor.Components.SelectedItem>();

        //项目信息列表下拉的初始化
        private List<BootstrapBlazor.Components.SelectedItem> AllWTM_PROJECTs { get; set; } = new List<BootstrapBlazor.Components.SelectedItem>();

        //项目负责人列表、出账负责人列表下拉的初始化
        private List<BootstrapBlazor.Components.SelectedItem> AllFrameworkUsers { get; set; } = new List<BootstrapBlazor.Components.SelectedItem>();

        #endregion



        //关闭对话框
        public void OnClose()
        {
            // The Close button's OnClick leads here, and the dialog is closed through CloseDialog.
            CloseDialog();
        }
    }
}
