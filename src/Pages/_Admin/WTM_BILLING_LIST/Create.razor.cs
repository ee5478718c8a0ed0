/*
 * Renders a Blazor page for creating one billing-list record. On first load it fetches five option
 * lists from the API. BuildRenderTree then builds a validated form whose inputs all read and write
 * Model.Entity through AddBind. Picking a customer reloads the contract options for that customer.
 * Picking a contract fetches that contract and copies its fields into the entity, which is how the
 * disabled fields get their values. A valid submit posts the form through PostsForm, using the
 * form reference captured while rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST;

/// <summary>
/// 新建页面
/// </summary>
[Route("/_Admin/WTM_BILLING_LIST/Create")]
public class Create : BasePage
{
    /// <summary>
    /// Assigned by the reference capture at the end of BuildRenderTree, so it is null until the
    /// first render; Submit can only run after that render, which is why handing it to PostsForm
    /// works.
    /// </summary>
    private ValidateForm vform { get; set; }

    /// <summary>
    /// Shared state of the page: every bound input and both cascade handlers read or overwrite
    /// properties of Model.Entity.
    /// </summary>
    private WTM_BILLING_LISTVM Model = new WTM_BILLING_LISTVM();

    #region 级联属性定义

    /// <summary>
    /// Starts as the unfiltered contract list and is replaced by the customer-filtered list each
    /// time the customer select changes.
    /// </summary>
    private List<SelectedItem> AllWTM_CONTRACTs = new List<SelectedItem>();
    private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
    private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
    private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
    /// <summary>
    /// Feeds both the project-manager and the mark-manager selects, which are disabled and only
    /// show values copied from a contract.
    /// </summary>
    private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

    /// <summary>
    /// The five loads run one after another, each awaited before the next starts; the localized
    /// "Sys.PleaseSelect" text is passed as the last argument of each call, and the base
    /// initializer runs only after all lists are assigned.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        //初始化获取级联选项

        AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetWTM_CONTRACTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

        AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

        AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

        AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

        AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

        await base.OnInitializedAsync();
    }
    #endregion

    #region 界面方法
    /// <summary>
    /// Wired as OnValidSubmit, so it runs only once validation has passed; the success message key
    /// is fixed and ignores the response passed to the lambda.
    /// </summary>
    private async Task Submit(EditContext context)
    {
        await PostsForm(vform, $"/api/WTM_BILLING_LIST/add", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.POST);
    }

    /// <summary>
    /// Ends the hosting dialog with the Close result.
    /// </summary>
    public void OnClose()
    {
        CloseDialog(DialogResult.Close);
    }
    #endregion

    #region 级联选项加载

    /// <summary>
    /// 所属客户
    /// 变化时，触发的方法
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private async Task OnCascadeBindSelectClick2(SelectedItem item)
    {
        //获取选项
        AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_BILLING_LIST/GetContractList?CustomId={item.Value}", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

        // Needed so the contract select re-renders with the newly filtered Items; the selected
        // customer's value is placed directly into the CustomId query string.
        StateHasChanged();
    }

    /// <summary>
    /// 合同编号
    /// 变化时，触发的方法
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private async Task OnCascadeBindSelectClick(SelectedItem item)
    {
        // 根据id，获取合同数据
        var result = await WtmBlazor.Api.CallAPI<WTM_CONTRACTVM>($"/api/WTM_CONTRACT/{item.Value}");

        // The null-conditional chain covers a null result, missing Data or a missing Entity alike.
        if (result?.Data?.Entity == null)
        {
            // On any such miss the model is left exactly as it was, with no fields cleared.
            return;
        }

        // 填充其他字段
        Model.Entity.CustomId = result.Data.Entity.CustomId;
        // These copies overwrite whatever the user chose; CustomId is overwritten too, so the
        // customer select follows the chosen contract.
        Model.Entity.VisitObjectId = result.Data.Entity.VisitObjectId;
        Model.Entity.AreaId = result.Data.Entity.AreaId;
        Model.Entity.ContractAmount = result.Data.Entity.ContractAmount;
        Model.Entity.ProjectId = result.Data.Entity.ProjectId;
        Model.Entity.ContractCycle = result.Data.Entity.ContractCycle;
        Model.Entity.ProjectManageId = result.Data.Entity.ProjectManageId;
        Model.Entity.MarkManageId = result.Data.Entity.MarkManageId;

        // ContractCode has no input of its own that the user can edit, so this copy is the only
        // place it is set on this page.
        Model.Entity.ContractCode = result.Data.Entity.ContractCode;

        // Pushes the copied values into the bound components, including the disabled ones.
        StateHasChanged();
    }

    #endregion

    #region 界面布局

    /// <summary>
    /// Sequence numbers are hard-coded and must stay unique and unchanged between renders; each
    /// AddBind call uses three in a row, for example 13, 14 and 15, leaving 16 unused before 17.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ValidateForm>(0);
        builder.AddAttribute(1, "Model", Model);
        // Submit runs only after the ValidateForm validates Model successfully.
        builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<Row>(4);
            form.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
            form.AddAttribute(6, "RowType", RowType.Normal);
            form.AddAttribute(7, "ChildContent", (RenderFragment)(row =>
            {
                // Read once per render of the row and reused as the placeholder of every select
                // below.
                string pleaseSelect = WtmBlazor.Localizer["Sys.PleaseSelect"];

                // 所属客户
                row.OpenComponent<Select<Guid?>>(8);
                row.AddAttribute(9, "Items", AllWTM_CUSTOMs);
                // Changing the customer triggers the reload of the contract list.
                row.AddAttribute(10, "OnSelectedItemChanged", new Func<SelectedItem, Task>(OnCascadeBindSelectClick2));
                row.AddAttribute(11, "ShowSearch", true);
                row.AddAttribute(12, "PlaceHolder", pleaseSelect);
                AddBind(row, 13, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId);
                row.CloseComponent();

                // 合同编号
                row.OpenComponent<Select<Guid?>>(17);
                row.AddAttribute(18, "Items", AllWTM_CONTRACTs);
                // Changing the contract triggers the copy of contract fields into the entity.
                row.AddAttribute(19, "OnSelectedItemChanged", new Func<SelectedItem, Task>(OnCascadeBindSelectClick));
                row.AddAttribute(20, "ShowSearch", true);
                row.AddAttribute(21, "PlaceHolder", pleaseSelect);
                AddBind(row, 22, Model.Entity.ContractId, v => Model.Entity.ContractId = v, () => Model.Entity.ContractId);
                row.CloseComponent();

                // The visit-object select stays editable but is overwritten whenever a contract is
                // chosen.
                row.OpenComponent<Select<Guid?>>(26);
                row.AddAttribute(27, "Items", AllWTM_CUSTOM_PERSONs);
                row.AddAttribute(28, "ShowSearch", true);
                row.AddAttribute(29, "PlaceHolder", pleaseSelect);
                AddBind(row, 30, Model.Entity.VisitObjectId, v => Model.Entity.VisitObjectId = v, () => Model.Entity.VisitObjectId);
                row.CloseComponent();

                // Disabled, so the amount comes only from the selected contract.
                row.OpenComponent<BootstrapInputNumber<decimal?>>(34);
                row.AddAttribute(35, "IsDisabled", true);
                AddBind(row, 36, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount);
                row.CloseComponent();

                row.OpenComponent<BootstrapInput<string>>(40);
                row.AddAttribute(41, "IsDisabled", true);
                AddBind(row, 42, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode);
                row.CloseComponent();

                row.OpenComponent<Select<Guid?>>(46);
                row.AddAttribute(47, "Items", AllWTM_PROJECTs);
                row.AddAttribute(48, "ShowSearch", true);
                row.AddAttribute(49, "PlaceHolder", pleaseSelect);
                AddBind(row, 50, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId);
                row.CloseComponent();

                // No Items list is passed here; the select is disabled and its value comes only
                // from the contract.
                row.OpenComponent<Select<ContractCycleEnum?>>(54);
                row.AddAttribute(55, "IsDisabled", true);
                row.AddAttribute(56, "PlaceHolder", pleaseSelect);
                AddBind(row, 57, Model.Entity.ContractCycle, v => Model.Entity.ContractCycle = v, () => Model.Entity.ContractCycle);
                row.CloseComponent();

                row.OpenComponent<Select<Guid?>>(61);
                row.AddAttribute(62, "IsDisabled", true);
                row.AddAttribute(63, "Items", AllFrameworkUsers);
                row.AddAttribute(64, "PlaceHolder", pleaseSelect);
                AddBind(row, 65, Model.Entity.ProjectManageId, v => Model.Entity.ProjectManageId = v, () => Model.Entity.ProjectManageId);
                row.CloseComponent();

                row.OpenComponent<Select<Guid?>>(69);
                row.AddAttribute(70, "IsDisabled", true);
                row.AddAttribute(71, "Items", AllFrameworkUsers);
                row.AddAttribute(72, "PlaceHolder", pleaseSelect);
                AddBind(row, 73, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId);
                row.CloseComponent();

                // The remaining fields, from billing cycle through files, are the ones the user
                // fills in directly.
                row.OpenComponent<Select<BillingCycleEnum?>>(77);
                row.AddAttribute(78, "PlaceHolder", pleaseSelect);
                AddBind(row, 79, Model.Entity.BillingCycle, v => Model.Entity.BillingCycle = v, () => Model.Entity.BillingCycle);
                row.CloseComponent();

                row.OpenComponent<BootstrapInputNumber<decimal?>>(83);
                AddBind(row, 84, Model.Entity.BillingAmount, v => Model.Entity.BillingAmount = v, () => Model.Entity.BillingAmount);
                row.CloseComponent();

                row.OpenComponent<DateTimePicker<DateTime?>>(88);
                AddBind(row, 89, Model.Entity.BillingDate, v => Model.Entity.BillingDate = v, () => Model.Entity.BillingDate);
                row.CloseComponent();

                row.OpenComponent<WTUploadFile<List<WTM_BILLING_LIST_BILLING_FILE>>>(93);
                AddBind(row, 94, Model.Entity.BillingFiles, v => Model.Entity.BillingFiles = v, () => Model.Entity.BillingFiles);
                row.CloseComponent();
            }));
            form.CloseComponent();

            // The Submit-type button inside the form triggers validation and then OnValidSubmit;
            // it has no click handler of its own.
            form.OpenElement(98, "div");
            form.AddAttribute(99, "class", "modal-footer table-modal-footer");
            form.OpenComponent<Button>(100);
            form.AddAttribute(101, "Color", Color.Primary);
            form.AddAttribute(102, "ButtonType", ButtonType.Submit);
            form.AddAttribute(103, "Icon", "fa fa-save");
            form.AddAttribute(104, "Text", (string)WtmBlazor.Localizer["Sys.Save"]);
            form.AddAttribute(105, "IsAsync", true);
            form.CloseComponent();
            form.CloseElement();
        }));
        // Placed after the form's attributes and before CloseComponent, so the captured reference
        // is the ValidateForm itself.
        builder.AddComponentReferenceCapture(106, value => vform = (ValidateForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// 双向绑定字段
    /// </summary>
    private void AddBind<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
    {
        // Together these three attributes reproduce what @bind-Value generates: the current value,
        // a change callback and an expression naming the field.
        builder.AddAttribute(sequence, "Value", value);
        // Creating the callback with this as receiver makes the page re-render after the setter
        // writes the new value.
        builder.AddAttribute(sequence + 1, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
        // The expression lets validation link messages to the bound Model.Entity property.
        builder.AddAttribute(sequence + 2, "ValueExpression", expression);
    }

    #endregion
}
