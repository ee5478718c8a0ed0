/*
 * Renders a billing-record creation form as a Blazor page whose render tree is built in code
 * rather than markup. A ValidateForm bound to a billing view model wraps a two-column row of
 * selects and inputs and a save button. On initialization the page loads five option lists from
 * the API. Choosing a contract fetches that contract and copies its customer, contact, project,
 * managers, amount, cycle and code into the entity, which fills the read-only fields. A valid
 * submit posts the form through the captured ValidateForm reference to the add endpoint.
 */
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using WtmBlazorUtils;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;

namespace wtmProject.Shared.Pages
{
    [Route("/BillingCreate/Create")]
    public class BillingCreate : BasePage
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the form has rendered; Submit
        /// passes it to PostsForm, so it is only usable after the first render.
        /// </summary>
        private ValidateForm vform { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            // ValidateForm calls this only after the model passes validation, so Submit never runs
            // with an invalid entity.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildFormContent);
            // Stores the rendered ValidateForm instance in vform; without it Submit would have no
            // form to post.
            builder.AddComponentReferenceCapture(4, component => vform = (ValidateForm)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Puts the field row first and the footer holding the submit button after it, both inside
        /// the form's ChildContent so the button's submit type triggers the form's validation.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Row>(0);
            builder.AddAttribute(1, "ItemsPerRow", ItemsPerRow.Two);
            builder.AddAttribute(2, "RowType", RowType.Normal);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildRowContent);
            builder.CloseComponent();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "modal-footer table-modal-footer");
            builder.OpenComponent<Button>(6);
            builder.AddAttribute(7, "Color", Color.Primary);
            builder.AddAttribute(8, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(9, "Icon", "fa fa-save");
            builder.AddAttribute(10, "Text", (string)WtmBlazor.Localizer["Sys.Save"]);
            builder.AddAttribute(11, "IsAsync", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildRowContent(RenderTreeBuilder builder)
        {
            // The contract select is the only searchable field and the only one with a change
            // handler; picking a contract drives OnCascadeBindSelectClick, which fills the
            // disabled fields below.
            AddSelect(builder, 0, Model.Entity.ContractId, v => Model.Entity.ContractId = v, () => Model.Entity.ContractId,
                items: AllWTM_CONTRACTs, showSearch: true, onSelectedItemChanged: OnCascadeBindSelectClick);
            // Disabled because its value comes from the chosen contract, not from the user.
            AddSelect(builder, 1, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId,
                items: AllWTM_CUSTOMs, isDisabled: true);
            AddSelect(builder, 2, Model.Entity.VisitObjectId, v => Model.Entity.VisitObjectId = v, () => Model.Entity.VisitObjectId,
                items: AllWTM_CUSTOM_PERSONs, isDisabled: true);
            AddEditor<BootstrapInputNumber<decimal?>, decimal?>(builder, 3, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount,
                isDisabled: true);
            AddEditor<BootstrapInput<string>, string>(builder, 4, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode,
                isDisabled: true);
            AddSelect(builder, 5, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId,
                items: AllWTM_PROJECTs, isDisabled: true);
            // No Items list is passed from this page for this select.
            AddSelect(builder, 6, Model.Entity.ContractCycle, v => Model.Entity.ContractCycle = v, () => Model.Entity.ContractCycle,
                isDisabled: true);
            AddSelect(builder, 7, Model.Entity.ProjectManageId, v => Model.Entity.ProjectManageId = v, () => Model.Entity.ProjectManageId,
                items: AllFrameworkUsers, isDisabled: true);
            AddSelect(builder, 8, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId,
                items: AllFrameworkUsers, isDisabled: true);
            // The billing fields from here on are the only editable inputs besides the contract.
            AddSelect(builder, 9, Model.Entity.BillingCycle, v => Model.Entity.BillingCycle = v, () => Model.Entity.BillingCycle);
            AddEditor<BootstrapInputNumber<decimal?>, decimal?>(builder, 10, Model.Entity.BillingAmount, v => Model.Entity.BillingAmount = v, () => Model.Entity.BillingAmount);
            AddEditor<DateTimePicker<DateTime?>, DateTime?>(builder, 11, Model.Entity.BillingDate, v => Model.Entity.BillingDate = v, () => Model.Entity.BillingDate);
            AddEditor<WTUploadFile<List<WTM_BILLING_LIST_BILLING_FILE>>, List<WTM_BILLING_LIST_BILLING_FILE>>(builder, 12, Model.Entity.BillingFiles, v => Model.Entity.BillingFiles = v, () => Model.Entity.BillingFiles);
        }

        /// <summary>
        /// Adds optional attributes only when requested, each under its own fixed sequence number
        /// so Blazor's diff matches the same attribute across renders even when some are skipped;
        /// the binding takes sequences 6 to 8.
        /// </summary>
        private void AddSelect<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression,
            List<SelectedItem>? items = null, bool isDisabled = false, bool showSearch = false, Func<SelectedItem, Task>? onSelectedItemChanged = null)
        {
            builder.OpenComponent<Select<TValue>>(sequence);
            if (items != null)
            {
                builder.AddAttribute(1, "Items", items);
            }
            if (onSelectedItemChanged != null)
            {
                builder.AddAttribute(2, "OnSelectedItemChanged", onSelectedItemChanged);
            }
            if (showSearch)
            {
                builder.AddAttribute(3, "ShowSearch", true);
            }
            if (isDisabled)
            {
                builder.AddAttribute(4, "IsDisabled", true);
            }
            builder.AddAttribute(5, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AddBinding(builder, 6, value, setValue, valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic over the editor component so one helper covers numeric, text, date and file
        /// inputs; the IComponent constraint is what OpenComponent&lt;T&gt; requires. The binding
        /// takes sequences 2 to 4.
        /// </summary>
        private void AddEditor<TComponent, TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression,
            bool isDisabled = false) where TComponent : IComponent
        {
            builder.OpenComponent<TComponent>(sequence);
            if (isDisabled)
            {
                builder.AddAttribute(1, "IsDisabled", true);
            }
            AddBinding(builder, 2, value, setValue, valueExpression);
            builder.CloseComponent();
        }

        private void AddBinding<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.AddAttribute(sequence, "Value", value);
            builder.AddAttribute(sequence + 1, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(sequence + 2, "ValueExpression", valueExpression);
        }

        /// <summary>
        /// The five lists are fetched one after another; until each call returns, the bound select
        /// shows the empty list it was initialized with.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Using Api class
            AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CONTRACTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // Using Api class
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // Using Api class
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // Using Api class
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            // Using Api class
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            await base.OnInitializedAsync();
        }

        private async Task Submit(EditContext context)
        {
            // "Sys.OprationSuccess" is the localizer key returned for the success message whatever
            // the response is; the entity is sent with POST.
            await PostsForm(vform, "/api/WTM_BILLING_LIST/add", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.POST);
        }

        /// <summary>
        /// Closes the hosting dialog with a Close result; nothing in this page calls it.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Appends the selected item's value to the contract URL, so a contract whose Value is "42"
        /// is read from /api/WTM_CONTRACT/42.
        /// </summary>
        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // Using Api class
            WalkingTec.Mvvm.Core.ApiResult<wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACTVM> result = await WtmBlazor.Api.CallAPI<wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACTVM>("/api/WTM_CONTRACT/" + item.Value);
            // A failed call or empty result leaves every copied field as it was, so the form keeps
            // the previous contract's values.
            if (result?.Data == null)
            {
                return;
            }
            Model.Entity.CustomId = result.Data.Entity.CustomId;
            Model.Entity.VisitObjectId = result.Data.Entity.VisitObjectId;
            // AreaId has no editor on this form but is still copied, so it is posted with the
            // entity.
            Model.Entity.AreaId = result.Data.Entity.AreaId;
            Model.Entity.ContractAmount = result.Data.Entity.ContractAmount;
            Model.Entity.ProjectId = result.Data.Entity.ProjectId;
            Model.Entity.ContractCycle = result.Data.Entity.ContractCycle;
            Model.Entity.ProjectManageId = result.Data.Entity.ProjectManageId;
            Model.Entity.MarkManageId = result.Data.Entity.MarkManageId;
            Model.Entity.ContractCode = result.Data.Entity.ContractCode;
            // OnSelectedItemChanged is a plain Func rather than an EventCallback, so the page is
            // not re-rendered automatically; without this call the disabled fields would keep
            // showing old values.
            StateHasChanged();
        }

        /// <summary>
        /// Holds the entity that every editor binds to and that PostsForm submits.
        /// </summary>
        private WTM_BILLING_LISTVM Model = new();

        /// <summary>
        /// Starts empty so the contract select can render before OnInitializedAsync has loaded the
        /// options.
        /// </summary>
        private List<SelectedItem> AllWTM_CONTRACTs = new();

        private List<SelectedItem> AllWTM_CUSTOMs = new();

        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new();

        private List<SelectedItem> AllWTM_PROJECTs = new();

        private List<SelectedItem> AllFrameworkUsers = new();

    }
}
