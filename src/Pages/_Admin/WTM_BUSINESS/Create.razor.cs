/*
 * Renders a create form for a business record that is bound to a WTM_BUSINESSVM, loads option
 * lists for its selects, fills the area id when a customer is picked, and posts the form when it
 * is valid. BuildRenderTree builds the form through three helpers. Each helper opens one component
 * with a value, a change callback and a value expression, so every edit writes straight into
 * Model.Entity. OnInitializedAsync loads the customer, project and user lists. Picking a customer
 * runs OnCascadeBindSelectClick, and Submit posts through the form instance captured into vform.
 */
namespace wtmProject.Shared.Pages._Admin.WTM_BUSINESS
{
    using BootstrapBlazor.Components;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.JSInterop;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Threading.Tasks;
    using WalkingTec.Mvvm.Core;
    using WtmBlazorUtils;
    using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
    using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;
    using wtmProject.Model;

    [Route("/_Admin/WTM_BUSINESS/Create")]
    public class Create : BasePage
    {
        /// <summary>
        /// Serves as the form's Model for validation and as the object whose Entity properties
        /// every input, select and picker writes into through its setter lambda.
        /// </summary>
        private WTM_BUSINESSVM Model = new WTM_BUSINESSVM();
        private ValidateForm vform { get; set; }
        /// <summary>
        /// These lists start empty rather than null, so the selects bound to them still get an
        /// Items value until the API results replace them.
        /// </summary>
        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)this.Model);
            // ValidateForm calls Submit only after the model passes validation, so Submit itself
            // does no checks.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<Row>(4);
                formBuilder.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
                formBuilder.AddAttribute(6, "RowType", RowType.Normal);
                formBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    // Each field gets a block of ten sequence numbers, and the helpers use at most
                    // sequence+7. For example, the customer select at 30 takes 30 through 37,
                    // which stays clear of the user select at 40. New fields must keep this
                    // spacing.
                    AddInput(rowBuilder, 10, this.Model.Entity.Year, v => this.Model.Entity.Year = v, () => this.Model.Entity.Year);
                    AddInput(rowBuilder, 20, this.Model.Entity.Month, v => this.Model.Entity.Month = v, () => this.Model.Entity.Month);
                    // This is the only select with a change handler: choosing a customer triggers
                    // the contact and area lookup.
                    AddSelect(rowBuilder, 30, AllWTM_CUSTOMs, OnCascadeBindSelectClick, true, this.Model.Entity.CustomId, v => this.Model.Entity.CustomId = v, () => this.Model.Entity.CustomId);
                    AddSelect(rowBuilder, 40, AllFrameworkUsers, null, true, this.Model.Entity.MarkManageId, v => this.Model.Entity.MarkManageId = v, () => this.Model.Entity.MarkManageId);
                    AddSelect(rowBuilder, 50, AllWTM_PROJECTs, null, false, this.Model.Entity.ProjectId, v => this.Model.Entity.ProjectId = v, () => this.Model.Entity.ProjectId);
                    AddInput(rowBuilder, 60, this.Model.Entity.BusinessName, v => this.Model.Entity.BusinessName = v, () => this.Model.Entity.BusinessName);
                    // Passing null items leaves the Items attribute unset on this select.
                    AddSelect(rowBuilder, 70, null, null, false, this.Model.Entity.BusinessSource, v => this.Model.Entity.BusinessSource = v, () => this.Model.Entity.BusinessSource);
                    AddSelect(rowBuilder, 80, null, null, false, this.Model.Entity.BusinessStatus, v => this.Model.Entity.BusinessStatus = v, () => this.Model.Entity.BusinessStatus);
                    AddInput(rowBuilder, 90, this.Model.Entity.ProjectTarget, v => this.Model.Entity.ProjectTarget = v, () => this.Model.Entity.ProjectTarget);
                    AddInput(rowBuilder, 100, this.Model.Entity.DealRate, v => this.Model.Entity.DealRate = v, () => this.Model.Entity.DealRate);
                    AddMonthPicker(rowBuilder, 110, this.Model.Entity.PreSignDate, v => this.Model.Entity.PreSignDate = v, () => this.Model.Entity.PreSignDate);
                    AddMonthPicker(rowBuilder, 120, this.Model.Entity.ActSignDate, v => this.Model.Entity.ActSignDate = v, () => this.Model.Entity.ActSignDate);
                    AddInput(rowBuilder, 130, this.Model.Entity.DealMoney, v => this.Model.Entity.DealMoney = v, () => this.Model.Entity.DealMoney);

                    // The textarea is written inline because it needs rows and placeholder
                    // attributes that no helper sets. Its numbers 140 to 145 follow the last
                    // helper block, which starts at 130.
                    rowBuilder.OpenComponent<Textarea>(140);
                    rowBuilder.AddAttribute(141, "rows", "6");
                    rowBuilder.AddAttribute(142, "placeholder", "请输入 ...");
                    rowBuilder.AddAttribute(143, "Value", this.Model.Entity.ProcessStr);
                    rowBuilder.AddAttribute(144, "ValueChanged", EventCallback.Factory.Create<string>(this, v => this.Model.Entity.ProcessStr = v));
                    rowBuilder.AddAttribute(145, "ValueExpression", (Expression<Func<string>>)(() => this.Model.Entity.ProcessStr));
                    rowBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenElement(8, "div");
                formBuilder.AddAttribute(9, "class", "modal-footer table-modal-footer");
                // Being a submit button, it starts form validation, which leads to OnValidSubmit
                // and Submit.
                formBuilder.OpenComponent<Button>(10);
                formBuilder.AddAttribute(11, "Color", Color.Primary);
                formBuilder.AddAttribute(12, "ButtonType", ButtonType.Submit);
                formBuilder.AddAttribute(13, "Icon", "fa fa-save");
                formBuilder.AddAttribute(14, "Text", (string)WtmBlazor.Localizer["Sys.Save"]);
                formBuilder.AddAttribute(15, "IsAsync", true);
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            // Stores the rendered ValidateForm in vform. It comes after all AddAttribute calls
            // because attributes of a component frame must be added before its reference capture.
            builder.AddComponentReferenceCapture(16, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses the numbers sequence through sequence+3 for the component and its three attributes.
        /// </summary>
        private void AddInput<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
        {
            builder.OpenComponent<BootstrapInput<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "Value", value);
            builder.AddAttribute(sequence + 2, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            builder.AddAttribute(sequence + 3, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// An optional attribute that is skipped still keeps its fixed offset, so each attribute
        /// has the same sequence number on every render whichever options are set. The block spans
        /// sequence through sequence+7.
        /// </summary>
        private void AddSelect<TValue>(RenderTreeBuilder builder, int sequence, List<SelectedItem> items, Func<SelectedItem, Task> onSelectedItemChanged, bool showSearch, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
        {
            builder.OpenComponent<Select<TValue>>(sequence);
            if (items != null)
            {
                builder.AddAttribute(sequence + 1, "Items", items);
            }
            if (onSelectedItemChanged != null)
            {
                builder.AddAttribute(sequence + 2, "OnSelectedItemChanged", onSelectedItemChanged);
            }
            if (showSearch)
            {
                builder.AddAttribute(sequence + 3, "ShowSearch", true);
            }
            builder.AddAttribute(sequence + 4, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
            builder.AddAttribute(sequence + 5, "Value", value);
            builder.AddAttribute(sequence + 6, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            builder.AddAttribute(sequence + 7, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows and edits the date as year and month only, while the bound value stays a nullable
        /// DateTime.
        /// </summary>
        private void AddMonthPicker(RenderTreeBuilder builder, int sequence, DateTime? value, Action<DateTime?> setter, Expression<Func<DateTime?>> expression)
        {
            builder.OpenComponent<DateTimePicker<DateTime?>>(sequence);
            builder.AddAttribute(sequence + 1, "Format", "yyyy-MM");
            builder.AddAttribute(sequence + 2, "Value", value);
            builder.AddAttribute(sequence + 3, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setter));
            builder.AddAttribute(sequence + 4, "ValueExpression", expression);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Unlike the user list call below, the customer and project calls pass the localized
            // placeholder text as an extra argument.
            this.AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
            this.AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
            this.AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers");
            await base.OnInitializedAsync();
        }

        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // item.Value is the selected customer's key, and both lookups use it as the CustomId
            // query parameter.
            this.AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value);
            var CustomArea = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>("/api/WTM_VISIT_PLAN/GetCustomArea?CustomId=" + item.Value);
            // The null-conditional means AreaId is set to null when the area lookup returns no
            // Data.
            this.Model.Entity.AreaId = CustomArea.Data?.AreaId;
            // This handler runs from a select event and changes model state, so it asks for a
            // re-render to show the new values.
            this.StateHasChanged();
        }

        private async Task Submit(EditContext context)
        {
            // Posts through the captured form to the add endpoint with POST. On success it shows
            // the message keyed Sys.OprationSuccess.
            await this.PostsForm(vform, "/api/WTM_BUSINESS/add", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.POST);
        }

        public void OnClose()
        {
            // Closes the hosting dialog with a Close result.
            this.CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Returns false (enabled) when the status is 新立项 or not yet chosen, and true for any other
        /// status. For example, a new form with no status gives false here and true from
        /// IsDisabled2 to IsDisabled5.
        /// </summary>
        public bool IsDisabled1()
        {
            bool isdisable = true;
            if (this.Model.Entity.BusinessStatus == BusinessStatusEnum.新立项 || this.Model.Entity.BusinessStatus == null)
            {
                isdisable = false;
            }
            return isdisable;
        }

        /// <summary>
        /// Returns false only when the status is exactly 预签单. A null status gives true.
        /// </summary>
        public bool IsDisabled2()
        {
            bool isdisable = true;
            if (this.Model.Entity.BusinessStatus == BusinessStatusEnum.预签单)
            {
                isdisable = false;
            }
            return isdisable;
        }

        /// <summary>
        /// Returns false only when the status is 已签约, and true for every other value, including
        /// null.
        /// </summary>
        public bool IsDisabled3()
        {
            bool isdisable = true;
            if (this.Model.Entity.BusinessStatus == BusinessStatusEnum.已签约)
            {
                isdisable = false;
            }
            return isdisable;
        }

        /// <summary>
        /// Returns false only for 丢标. Choosing this status makes IsDisabled1 return true at the
        /// same time.
        /// </summary>
        public bool IsDisabled4()
        {
            bool isdisable = true;
            if (this.Model.Entity.BusinessStatus == BusinessStatusEnum.丢标)
            {
                isdisable = false;
            }
            return isdisable;
        }

        /// <summary>
        /// Returns false only for 暂缓. Among the five checks, only IsDisabled1 also treats a null
        /// status as enabled.
        /// </summary>
        public bool IsDisabled5()
        {
            bool isdisable = true;
            if (this.Model.Entity.BusinessStatus == BusinessStatusEnum.暂缓)
            {
                isdisable = false;
            }
            return isdisable;
        }

    }
}
