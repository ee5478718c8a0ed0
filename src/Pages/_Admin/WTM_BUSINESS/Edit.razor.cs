/*
 * Blazor page that edits one business record and builds its form in code instead of markup. On
 * load it fetches the customer, project and user option lists, then the record for the route id,
 * and replaces the model with it. Rendering nests the form, a two-per-row layout and the bound
 * fields, and every field goes through one helper that wires up two-way binding. Choosing a
 * customer fetches that customer's contacts and area. A valid submit sends the whole form back
 * with PUT, and five status checks report which editing stage is open.
 */
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_BUSINESS;

[Route("/_Admin/WTM_BUSINESS/Edit/{id}")]
public class Edit : BasePage
{
    /// <summary>
    /// Starts as a new view model so the page can render before the load finishes; it is kept if
    /// the load returns no data.
    /// </summary>
    private WTM_BUSINESSVM Model = new WTM_BUSINESSVM();

    /// <summary>
    /// Option lists stay empty, and the selects show no choices, until OnInitializedAsync assigns
    /// them.
    /// </summary>
    List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
    /// <summary>
    /// Filled only by the customer-change handler, with the customer id as the query value.
    /// </summary>
    List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
    List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
    List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

    /// <summary>
    /// Captured from the rendered ValidateForm and passed to PostsForm on submit; it is null before
    /// the first render.
    /// </summary>
    private ValidateForm vform { get; set; }

    /// <summary>
    /// Bound from the route segment and inserted directly into the record's GET URL.
    /// </summary>
    [Parameter]
    public string id { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants so the renderer can match elements between renders;
        // they must not be computed.
        builder.OpenComponent<ValidateForm>(0);
        builder.AddAttribute(1, "Model", Model);
        // Runs only after the form's validation passes, so Submit never sees an invalid model.
        builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
        // Child content is a delegate, so the fields are rebuilt from the current Model on each
        // render, including after the model is replaced.
        builder.AddAttribute(3, "ChildContent", new RenderFragment(BuildFormContent));
        builder.AddComponentReferenceCapture(4, form => vform = (ValidateForm)form);
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Row>(0);
        // Fourteen fields at two per row give seven rows.
        builder.AddAttribute(1, "ItemsPerRow", ItemsPerRow.Two);
        builder.AddAttribute(2, "RowType", RowType.Normal);
        builder.AddAttribute(3, "ChildContent", new RenderFragment(BuildFields));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "modal-footer table-modal-footer");
        builder.OpenComponent<Button>(6);
        builder.AddAttribute(7, "Color", Color.Primary);
        // A submit-type button triggers the form's validation and, if it passes, OnValidSubmit.
        builder.AddAttribute(8, "ButtonType", ButtonType.Submit);
        builder.AddAttribute(9, "Icon", "fa fa-save");
        builder.AddAttribute(10, "Text", WtmBlazor.Localizer["Sys.Edit"].Value);
        builder.AddAttribute(11, "IsAsync", true);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildFields(RenderTreeBuilder builder)
    {
        // Each call passes the current value, a setter that writes it back into the entity, and an
        // expression that names the field for validation.
        AddBoundComponent<BootstrapInput<string>, string>(builder, 0, Model.Entity.Year, v => Model.Entity.Year = v, () => Model.Entity.Year);
        AddBoundComponent<BootstrapInput<string>, string>(builder, 1, Model.Entity.Month, v => Model.Entity.Month = v, () => Model.Entity.Month);
        AddBoundComponent<Select<Guid?>, Guid?>(builder, 2, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId, b =>
        {
            b.AddAttribute(1, "Items", AllWTM_CUSTOMs);
            // Customer changes run the cascade handler, which also sets the entity's area.
            b.AddAttribute(2, "OnSelectedItemChanged", new Func<SelectedItem, Task>(OnCascadeBindSelectClick));
            b.AddAttribute(3, "ShowSearch", true);
            b.AddAttribute(4, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
        });
        AddBoundComponent<Select<Guid?>, Guid?>(builder, 3, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId, b =>
        {
            // This list is fetched without the localized argument the other two lists receive.
            b.AddAttribute(1, "Items", AllFrameworkUsers);
        });
        AddBoundComponent<Select<Guid?>, Guid?>(builder, 4, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId, b =>
        {
            b.AddAttribute(1, "Items", AllWTM_PROJECTs);
            b.AddAttribute(2, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
        });
        AddBoundComponent<BootstrapInput<string>, string>(builder, 5, Model.Entity.BusinessName, v => Model.Entity.BusinessName = v, () => Model.Entity.BusinessName);
        AddBoundComponent<Select<BusinessSourceEnum?>, BusinessSourceEnum?>(builder, 6, Model.Entity.BusinessSource, v => Model.Entity.BusinessSource = v, () => Model.Entity.BusinessSource, b =>
        {
            b.AddAttribute(1, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
        });
        AddBoundComponent<Select<BusinessStatusEnum?>, BusinessStatusEnum?>(builder, 7, Model.Entity.BusinessStatus, v => Model.Entity.BusinessStatus = v, () => Model.Entity.BusinessStatus, b =>
        {
            b.AddAttribute(1, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
        });
        AddBoundComponent<BootstrapInput<string>, string>(builder, 8, Model.Entity.ProjectTarget, v => Model.Entity.ProjectTarget = v, () => Model.Entity.ProjectTarget);
        AddBoundComponent<BootstrapInput<string>, string>(builder, 9, Model.Entity.DealRate, v => Model.Entity.DealRate = v, () => Model.Entity.DealRate);
        AddBoundComponent<DateTimePicker<DateTime?>, DateTime?>(builder, 10, Model.Entity.PreSignDate, v => Model.Entity.PreSignDate = v, () => Model.Entity.PreSignDate, b =>
        {
            // The month-only view with a yyyy-MM format means users pick only a year and month.
            b.AddAttribute(1, "Format", "yyyy-MM");
            b.AddAttribute(2, "ViewMode", DatePickerViewMode.Month);
        });
        AddBoundComponent<DateTimePicker<DateTime?>, DateTime?>(builder, 11, Model.Entity.ActSignDate, v => Model.Entity.ActSignDate = v, () => Model.Entity.ActSignDate, b =>
        {
            b.AddAttribute(1, "Format", "yyyy-MM");
            b.AddAttribute(2, "ViewMode", DatePickerViewMode.Month);
        });
        AddBoundComponent<BootstrapInput<string>, string>(builder, 12, Model.Entity.DealMoney, v => Model.Entity.DealMoney = v, () => Model.Entity.DealMoney);
        AddBoundComponent<Textarea, string>(builder, 13, Model.Entity.ProcessStr, v => Model.Entity.ProcessStr = v, () => Model.Entity.ProcessStr, b =>
        {
            b.AddAttribute(1, "rows", "6");
            b.AddAttribute(2, "placeholder", "请输入 ...");
        });
    }

    /// <summary>
    /// Each field gets its own region, so the inner sequence numbers restart per field and cannot
    /// clash with other fields. Extra parameters from addParameters use 1 to 4, which keeps them
    /// below the fixed 10 to 12 used here, so sequence numbers stay ascending.
    /// </summary>
    private void AddBoundComponent<TComponent, TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, Action<RenderTreeBuilder> addParameters = null) where TComponent : IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TComponent>(0);
        addParameters?.Invoke(builder);
        builder.AddAttribute(10, "Value", value);
        // Creating the callback with this page as receiver makes Blazor re-render the page after
        // each edit.
        builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        // ValueExpression lets the edit context identify the field, so validation messages attach
        // to the right input.
        builder.AddAttribute(12, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // The four requests run one after another, so the record is fetched only after all three
        // lists have arrived.
        AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
        AllWTM_PROJECTs= await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
        AllFrameworkUsers= await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers", HttpMethodEnum.GET);
        var result = await this.WtmBlazor.Api.CallAPI<WTM_BUSINESSVM>($"/api/WTM_BUSINESS/{this.id}");
        // A null payload leaves the existing empty model in place instead of binding the form to
        // null.
        this.Model = result.Data ?? Model;
        await base.OnInitializedAsync();
    }
    
    /// <summary>
    /// The handler is passed as a plain Func rather than an EventCallback targeting this page, so
    /// StateHasChanged is called at the end to show the new contact list and area.
    /// </summary>
    private async Task OnCascadeBindSelectClick(SelectedItem item)
    {
        //jq绑定多选下拉接口用法示例,参数传一级下拉框的值item.Value
        AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi($"/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId={item.Value}", HttpMethodEnum.GET);

        //获取客户拜访自定义根据客户带出区域接口
        var result = await this.WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>($"/api/WTM_VISIT_PLAN/GetCustomArea?CustomId={item.Value}");

        //赋值，只适用于单选，多选根据项目需求自行赋值
        Model.Entity.AreaId = result.Data?.AreaId;

        StateHasChanged();
    }


    private async Task Submit(EditContext context)
    {
        // The message key is the same whatever the response content is; the EditContext argument
        // is not used.
        await this.PostsForm(vform, "/api/WTM_BUSINESS/edit", x => "Sys.OprationSuccess", method: HttpMethodEnum.PUT);
    }

    //关闭弹窗
    public void OnClose()
    {
        this.CloseDialog(DialogResult.Close);

    }

    //编辑商务条件变更
    public bool IsDisabled1()
    {
        // Returns false when BusinessStatus is 谈判 or unset; for example, a null status returns
        // false and 匹配合同 returns true.
        bool ok = true;
        if (Model.Entity.BusinessStatus == BusinessStatusEnum.谈判 || Model.Entity.BusinessStatus is null)
        {
            ok = false;
        }
        return ok;
    }

    //合同签署+回款规则  变更
    public bool IsDisabled2()
    {
        // Returns false only for 匹配合同. Across the five checks the enabling statuses are all
        // different, so for any one status at most one check returns false.
        bool ok = true;
        if (Model.Entity.BusinessStatus == BusinessStatusEnum.匹配合同)
        {
            ok = false;
        }
        return ok;
    }

    //验收环节  变更
    public bool IsDisabled3()
    {
        bool ok = true;
        // Returns false only for 签署合同; every other status, including null, returns true.
        if (Model.Entity.BusinessStatus == BusinessStatusEnum.签署合同)
        {
            ok = false;
        }
        return ok;
    }

    //售后  变更
    public bool IsDisabled4()
    {
        bool ok = true;
        // Returns false only for 验收环节; every other status, including null, returns true.
        if (Model.Entity.BusinessStatus == BusinessStatusEnum.验收环节)
        {
            ok = false;
        }
        return ok;
    }

    //完成  变更
    public bool IsDisabled5()
    {
        bool ok = true;
        // Returns false only for 售后; every other status, including null, returns true.
        if (Model.Entity.BusinessStatus == BusinessStatusEnum.售后)
        {
            ok = false;
        }
        return ok;
    }
}
