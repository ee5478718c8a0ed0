/*
 * Renders a two-column form for creating a contract, binds every input to the `Entity` of a
 * contract view model, and posts it to the contract add endpoint once validation passes. On
 * initialization it fills four option lists from the API, so the selects start empty and fill in
 * as each call returns. Picking a customer runs a cascade that reloads the contact-person list for
 * that customer and copies the customer's class into a read-only select. Keystrokes in the
 * contract amount and cost amount fields recompute the read-only gross profit margin text. The
 * component reference to the form is captured during rendering, and `Submit` passes it on to the
 * post.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using BootstrapBlazor.Components;
using WtmBlazorUtils;
using wtmProject.Model;
using System.ComponentModel.DataAnnotations;

using wtmProject.Shared;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;



namespace wtmProject.Shared.Pages
{
    [Route("/ContractCreate/Create")]
    public class ContractCreate : BasePage
    {
        /// <summary>
        /// View model whose `Entity` is the target of every binding in the form and the object
        /// handed to the validating form; it starts as a fresh instance, so all fields begin at
        /// their defaults.
        /// </summary>
        private wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACTVM Model = new wtmProject.ViewModel._Admin.WTM_CONTRACTVMs.WTM_CONTRACTVM();
		#region Generate by Pages/ContractCreate.razor
        /// <summary>
        /// Customer options; selecting one of these drives `OnCascadeBindSelectClick`.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        /// <summary>
        /// Contact-person options; first loaded unfiltered at start-up, then replaced with the
        /// chosen customer's people on each customer selection.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        /// <summary>
        /// User options shared by two selects, the mark manager and the project manager.
        /// </summary>
        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
#endregion

        /// <summary>
        /// Builds the form by hand with `RenderTreeBuilder`; each sequence number passed to the
        /// builder must stay constant and unique within this method, because the renderer diffs on
        /// them, so reordering or reusing numbers when editing can make inputs keep stale state.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
{
    __builder.OpenComponent<BootstrapBlazor.Components.ValidateForm>(0);
    // The form validates `Model` and calls `Submit` only through `OnValidSubmit`, so an invalid
    // form never reaches the API.
    __builder.AddAttribute(1, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
    __builder.AddAttribute(2, "OnValidSubmit", (Func<Microsoft.AspNetCore.Components.Forms.EditContext, Task>)(this.Submit));
    __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<BootstrapBlazor.Components.Row>(4);
        __builder2.AddAttribute(5, "ItemsPerRow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ItemsPerRow>(BootstrapBlazor.Components.ItemsPerRow.Two));
        __builder2.AddAttribute(6, "RowType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.RowType>(BootstrapBlazor.Components.RowType.Normal));
        __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            // Customer select with search; besides updating `CustomId` through `ValueChanged`, it
            // raises `OnSelectedItemChanged`, which starts the cascade that refreshes contacts and
            // customer class.
            __builder3.OpenComponent<Select<Guid?>>(8); __builder3.AddAttribute(9, "Items", this.AllWTM_CUSTOMs); __builder3.AddAttribute(10, "OnSelectedItemChanged", (Func<SelectedItem, Task>)this.OnCascadeBindSelectClick); __builder3.AddAttribute(11, "ShowSearch", true); __builder3.AddAttribute(12, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(13, "Value", this.Model.Entity.CustomId); __builder3.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.CustomId = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(15, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.CustomId)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(16, "\r\n        ");
            // Customer-class select is disabled and has no `Items` list of its own; its value is
            // set only by the cascade from the customer lookup.
            __builder3.OpenComponent<Select<wtmProject.Model.CustomClassEnum?>>(17); __builder3.AddAttribute(18, "IsDisabled", true); __builder3.AddAttribute(19, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(20, "Value", this.Model.Entity.CustomClass); __builder3.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<System.Nullable<wtmProject.Model.CustomClassEnum>>(this, ((__value) => {this.Model.Entity.CustomClass = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(22, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<wtmProject.Model.CustomClassEnum>>>)(() => this.Model.Entity.CustomClass)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(23, "\r\n            ");
            // Contact-person select bound to `VisitObjectId`; its list is swapped by the customer
            // cascade, but the chosen value is not cleared when that happens.
            __builder3.OpenComponent<Select<Guid?>>(24); __builder3.AddAttribute(25, "Items", this.AllWTM_CUSTOM_PERSONs); __builder3.AddAttribute(26, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(27, "Value", this.Model.Entity.VisitObjectId); __builder3.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.VisitObjectId = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(29, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.VisitObjectId)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(30, "\r\n        ");
            __builder3.OpenComponent<Select<Guid?>>(31); __builder3.AddAttribute(32, "Items", this.AllFrameworkUsers); __builder3.AddAttribute(33, "ShowSearch", true); __builder3.AddAttribute(34, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(35, "Value", this.Model.Entity.MarkManageId); __builder3.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.MarkManageId = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(37, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.MarkManageId)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(38, "\r\n            ");
            __builder3.OpenComponent<Select<Guid?>>(39); __builder3.AddAttribute(40, "Items", this.AllWTM_PROJECTs); __builder3.AddAttribute(41, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(42, "Value", this.Model.Entity.ProjectId); __builder3.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.ProjectId = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(44, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.ProjectId)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(45, "\r\n            ");
            __builder3.OpenComponent<BootstrapInput<string>>(46); __builder3.AddAttribute(47, "Value", this.Model.Entity.ContractName); __builder3.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<System.String>(this, ((__value) => {this.Model.Entity.ContractName = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(49, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.String>>)(() => this.Model.Entity.ContractName)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(50, "\r\n            ");
            __builder3.OpenComponent<BootstrapInput<string>>(51); __builder3.AddAttribute(52, "Value", this.Model.Entity.ContractCode); __builder3.AddAttribute(53, "ValueChanged", EventCallback.Factory.Create<System.String>(this, ((__value) => {this.Model.Entity.ContractCode = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(54, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.String>>)(() => this.Model.Entity.ContractCode)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(55, "\r\n            ");
            __builder3.OpenComponent<DateTimePicker<DateTime?>>(56); __builder3.AddAttribute(57, "Value", this.Model.Entity.SignDate); __builder3.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, ((__value) => {this.Model.Entity.SignDate = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(59, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.DateTime>>>)(() => this.Model.Entity.SignDate)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(60, "\r\n        ");
            // Contract amount input also hooks `oninput`, so the margin is recomputed on every
            // keystroke rather than only when the value is committed.
            __builder3.OpenComponent<BootstrapInputNumber<decimal?>>(61); __builder3.AddAttribute(62, "oninput", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ChangeEventArgs>(this,((val) =>
            {
                return OnInput(val);
            }))); __builder3.AddAttribute(63, "Value", this.Model.Entity.ContractAmount); __builder3.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Decimal>>(this, ((__value) => {this.Model.Entity.ContractAmount = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(65, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Decimal>>>)(() => this.Model.Entity.ContractAmount)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(66, "\r\n        ");
            // Cost amount input with the same per-keystroke hook, routed to `OnInput2`, which
            // treats the typed text as the cost instead of the contract amount.
            __builder3.OpenComponent<BootstrapInputNumber<decimal?>>(67); __builder3.AddAttribute(68, "oninput", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ChangeEventArgs>(this,((val) =>
            {
                return OnInput2(val);
            }))); __builder3.AddAttribute(69, "Value", this.Model.Entity.CostAmount); __builder3.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Decimal>>(this, ((__value) => {this.Model.Entity.CostAmount = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(71, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Decimal>>>)(() => this.Model.Entity.CostAmount)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(72, "\r\n            ");
            __builder3.OpenComponent<Select<wtmProject.Model.ContractCycleEnum?>>(73); __builder3.AddAttribute(74, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(75, "Value", this.Model.Entity.ContractCycle); __builder3.AddAttribute(76, "ValueChanged", EventCallback.Factory.Create<System.Nullable<wtmProject.Model.ContractCycleEnum>>(this, ((__value) => {this.Model.Entity.ContractCycle = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(77, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<wtmProject.Model.ContractCycleEnum>>>)(() => this.Model.Entity.ContractCycle)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(78, "\r\n        ");
            __builder3.OpenComponent<Select<Guid?>>(79); __builder3.AddAttribute(80, "Items", this.AllFrameworkUsers); __builder3.AddAttribute(81, "ShowSearch", true); __builder3.AddAttribute(82, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]); __builder3.AddAttribute(83, "Value", this.Model.Entity.ProjectManageId); __builder3.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, ((__value) => {this.Model.Entity.ProjectManageId = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(85, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.ProjectManageId)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(86, "\r\n            ");
            // Margin field is disabled; its text is written only by `OnInput` and `OnInput2`,
            // never by the user.
            __builder3.OpenComponent<BootstrapInput<string>>(87); __builder3.AddAttribute(88, "IsDisabled", true); __builder3.AddAttribute(89, "Value", this.Model.Entity.GrossProfitMargin); __builder3.AddAttribute(90, "ValueChanged", EventCallback.Factory.Create<System.String>(this, ((__value) => {this.Model.Entity.GrossProfitMargin = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(91, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.String>>)(() => this.Model.Entity.GrossProfitMargin)); __builder3.CloseComponent();
            __builder3.AddMarkupContent(92, "\r\n        ");
            // Upload control bound directly to the entity's file list, so uploaded file records
            // travel with the entity in the same post.
            __builder3.OpenComponent<WTUploadFile<List<wtmProject.Model.WTM_CONTRACT_FILE>>>(93); __builder3.AddAttribute(94, "Value", this.Model.Entity.Files); __builder3.AddAttribute(95, "ValueChanged", EventCallback.Factory.Create<System.Collections.Generic.List<wtmProject.Model.WTM_CONTRACT_FILE>>(this, ((__value) => {this.Model.Entity.Files = __value; return Task.CompletedTask;}))); __builder3.AddAttribute(96, "ValueExpression", (System.Linq.Expressions.Expression<Func<System.Collections.Generic.List<wtmProject.Model.WTM_CONTRACT_FILE>>>)(() => this.Model.Entity.Files)); __builder3.CloseComponent();
        }
        ));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(97, "\r\n    ");
        __builder2.OpenElement(98, "div");
        __builder2.AddAttribute(99, "class", "modal-footer table-modal-footer");
        // Submit-type button, so clicking it triggers form validation and then `OnValidSubmit`,
        // not a separate click handler.
        __builder2.OpenComponent<BootstrapBlazor.Components.Button>(100);
        __builder2.AddAttribute(101, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
        __builder2.AddAttribute(102, "ButtonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ButtonType>(BootstrapBlazor.Components.ButtonType.Submit));
        __builder2.AddAttribute(103, "Icon", "fa fa-save");
        __builder2.AddAttribute(104, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Save"]));
        __builder2.AddAttribute(105, "IsAsync", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder2.CloseComponent();
        __builder2.CloseElement();
    }
    ));
    // Stores the rendered form instance in `vform`; it is only assigned once rendering has
    // happened, which is why `Submit`, reached by a user click, can rely on it.
    __builder.AddComponentReferenceCapture(106, (__value) => {
vform = (BootstrapBlazor.Components.ValidateForm)__value;
    }
    );
    __builder.CloseComponent();
}
    /// <summary>
    /// Holds the captured form; initialized with `default!`, so it is null until the first render
    /// completes.
    /// </summary>
    private BootstrapBlazor.Components.ValidateForm vform { get; set; } = default!;

        /// <summary>
        /// Loads the four option lists one after another, each awaited before the next starts, and
        /// passes the localized "please select" text to every call; the base initialization runs
        /// only after all four complete.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Ignores the edit context and delegates to `PostsForm`, which posts the form's model to
        /// the add endpoint with POST and maps success to the localized `Sys.OprationSuccess` key.
        /// </summary>
        private async Task Submit(EditContext context)
        {
            await PostsForm(vform, "/api/WTM_CONTRACT/add", s=> "Sys.OprationSuccess", null, HttpMethodEnum.POST);
        }

        /// <summary>
        /// Closes the hosting dialog with `DialogResult.Close`.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Cascade for the customer select: the selected item's `Value` is appended to both URLs as
        /// the customer id.
        /// </summary>
        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // Reloads contact persons filtered by the chosen customer, using the visit plan
            // controller's endpoint rather than the contract one.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
    
            // Fetches the full customer record to read its class.
            var result = await WtmBlazor.Api.CallAPI<WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + item.Value);
    
            // If the lookup returns no `Data`, the class becomes null and the disabled select
            // shows its placeholder.
            Model.Entity.CustomClass = result.Data?.Entity.CustomClass;
    
            // Needed because the list and class change after the awaits inside an event callback,
            // and the re-render makes both selects show the new values.
            StateHasChanged();
    
        }

        /// <summary>
        /// Recomputes the margin while the contract amount is typed: the amount comes from the
        /// event text and the cost from the model, and the result is written as text into
        /// `GrossProfitMargin`.
        /// </summary>
        private Task OnInput(ChangeEventArgs e)
        {
            // Scales the ratio to a percentage.
            var percent = 100; 
    
            decimal? contractAmount = Model.Entity.ContractAmount;
    
            decimal? costAmount = Model.Entity.CostAmount;
    
            // Text that does not parse as a decimal, such as an empty box, counts as 0 and so
            // leads to the "0.00%" branch.
            if (decimal.TryParse(e.Value.ToString(), out var input))
    
            {
    
              contractAmount = input;
    
            }
    
            else
    
            {
    
              contractAmount = 0;
    
            };
    
            // Lifted comparisons on nullable decimals are false when either side is null, so a
            // missing cost also yields "0.00%"; requiring a positive amount avoids dividing by
            // zero.
            if (contractAmount > 0 && costAmount >= 0)
    
            {
    
              // Worked example: amount 200 and cost 150 give (200 - 150) / 200 * 100 = 25, shown
              // as "25.00%"; a cost of 300 gives "-50.00%", because a cost above the amount is not
              // rejected.
              string margin = (((contractAmount - costAmount) / contractAmount) * percent)?.ToString("f2");
    
              Model.Entity.GrossProfitMargin = $"{ margin:f2}" + "%";
    
            }
    
            else
    
            {
    
              // Fallback when no positive contract amount or no usable cost is present.
              Model.Entity.GrossProfitMargin = "0.00%";
    
            };
    
            return Task.CompletedTask;
        }

        /// <summary>
        /// Mirror of `OnInput` for the cost field: the cost comes from the event text and the
        /// contract amount from the model.
        /// </summary>
        private Task OnInput2(ChangeEventArgs e)
        {
            var percent = 100; 
    
            decimal? contractAmount = Model.Entity.ContractAmount;
    
            decimal? costAmount = Model.Entity.CostAmount;
    
            // Unparseable cost text becomes 0, so with a contract amount of 200 the margin shows
            // "100.00%".
            if (decimal.TryParse(e.Value.ToString(), out var input))
    
            {
    
              costAmount = input;
    
            }
    
            else
    
            {
    
              costAmount = 0;
    
            };
    
            // A null or non-positive contract amount in the model sends the result to the "0.00%"
            // branch regardless of the cost typed.
            if (contractAmount > 0 && costAmount >= 0)
    
            {
    
              // Same formula as in `OnInput`, e.g. amount 400 and typed cost 100 give (400 - 100)
              // / 400 * 100 = 75, shown as "75.00%".
              string margin = (((contractAmount - costAmount) / contractAmount) * percent)?.ToString("f2");
    
              Model.Entity.GrossProfitMargin = $"{ margin:f2}" + "%";
    
            }
    
            else
    
            {
    
              // Fallback text when the margin cannot be computed.
              Model.Entity.GrossProfitMargin = "0.00%";
    
            };
    
            return Task.CompletedTask;
        }
    }
}
