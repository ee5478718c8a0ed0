/*
 * Routed Blazor page that edits the received-payment side of one billing-list record fetched by id
 * from the WTM_BILLING_LIST API. OnInitializedAsync loads several option lists one after another,
 * then loads the record into Model. It also copies the linked contract's code onto the entity so
 * the read-only code box has something to show. BuildRenderTree binds a ValidateForm to Model in a
 * two-column layout: customer and contract selects, read-only billing details, and editable
 * received status, received date, check status and received files. The form's reference is
 * captured into vform, and Submit hands that form to PostsForm, which sends it to the edit
 * endpoint with PUT.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST
{
    /// <summary>
    /// The {id} route segment is bound to the public id parameter below, so every URL matching this
    /// template supplies the key used to load the record.
    /// </summary>
    [Route("/_Admin/WTM_BILLING_LIST/EditReceived/{id}")]
    public class EditReceived : BasePage
    {
        /// <summary>
        /// Initialised eagerly because Blazor renders once as soon as OnInitializedAsync reaches
        /// its first await, before any data has arrived; that first render binds to this empty view
        /// model. If the record call returns no data, this same empty instance stays in place.
        /// </summary>
        private WTM_BILLING_LISTVM Model = new();

        /// <summary>
        /// Assigned by the component reference capture at the end of BuildRenderTree and read only
        /// by Submit, which can fire only from the rendered form, so the reference exists by then.
        /// </summary>
        private ValidateForm vform { get; set; }

        /// <summary>
        /// Describes the page as a render tree. Every Open/AddAttribute call carries a fixed
        /// integer, 0 through 79 in increasing order, which Blazor's diffing uses to match frames
        /// between renders. These numbers must stay unique and unchanged for a given position, or
        /// inputs may be recreated and lose their state.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Root ValidateForm; its model is the whole view model, so validation covers the
            // Entity fields bound by the inputs below.
            __builder.OpenComponent<BootstrapBlazor.Components.ValidateForm>(0);
            __builder.AddAttribute(1, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)this.Model));
            // OnValidSubmit calls Submit only after the form's validation passes. An invalid form
            // never reaches the API call.
            __builder.AddAttribute(2, "OnValidSubmit", (object)new System.Func<Microsoft.AspNetCore.Components.Forms.EditContext, System.Threading.Tasks.Task>(Submit));
            // Form body: the field grid followed by the footer holding the save button.
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // Row lays out its children two per row with normal row styling, giving five rows
                // for the nine fields below.
                __builder2.OpenComponent<BootstrapBlazor.Components.Row>(4);
                __builder2.AddAttribute(5, "ItemsPerRow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ItemsPerRow>(BootstrapBlazor.Components.ItemsPerRow.Two));
                __builder2.AddAttribute(6, "RowType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.RowType>(BootstrapBlazor.Components.RowType.Normal));
                __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // Customer picker over AllWTM_CUSTOMs. Until OnInitializedAsync fills that
                    // list it is the initial empty list, so the first render shows no options.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<System.Nullable<System.Guid>>>(8);
                    __builder3.AddAttribute(9, "Items", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<BootstrapBlazor.Components.SelectedItem>>(AllWTM_CUSTOMs));
                    // Options are shown in a popover rather than inline.
                    __builder3.AddAttribute(10, "IsPopover", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder3.AddAttribute(11, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    // Value, ValueChanged and ValueExpression together form a two-way binding.
                    // Value pushes the current CustomId in, ValueChanged writes the user's choice
                    // back to the entity, and ValueExpression tells the form which field this is
                    // so its validation message attaches here.
                    __builder3.AddAttribute(12, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Guid>>(this.Model.Entity.CustomId));
                    __builder3.AddAttribute(13, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Guid>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Guid>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<System.Guid>>((object)this, __value => this.Model.Entity.CustomId = __value, this.Model.Entity.CustomId))));
                    __builder3.AddAttribute(14, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<System.Guid>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.CustomId)));
                    __builder3.CloseComponent();
                    // Literal whitespace between components, kept so the markup spacing matches
                    // the layout.
                    __builder3.AddMarkupContent(15, "\r\n        ");
                    // Contract picker over AllWTM_CONTRACTs, two-way bound to ContractId with the
                    // same three-part binding as the customer picker.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<System.Nullable<System.Guid>>>(16);
                    __builder3.AddAttribute(17, "Items", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<BootstrapBlazor.Components.SelectedItem>>(AllWTM_CONTRACTs));
                    __builder3.AddAttribute(18, "IsPopover", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder3.AddAttribute(19, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(20, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Guid>>(this.Model.Entity.ContractId));
                    __builder3.AddAttribute(21, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Guid>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Guid>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<System.Guid>>((object)this, __value => this.Model.Entity.ContractId = __value, this.Model.Entity.ContractId))));
                    __builder3.AddAttribute(22, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<System.Guid>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<System.Guid>>>)(() => this.Model.Entity.ContractId)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(23, "\r\n        ");
                    // Disabled text box for ContractCode. The user cannot type here, so its value
                    // comes only from the copy made in OnInitializedAsync. Choosing another
                    // contract above does not refresh it; it keeps showing the code loaded with
                    // the record.
                    __builder3.OpenComponent<BootstrapBlazor.Components.BootstrapInput<string>>(24);
                    __builder3.AddAttribute(25, "IsDisabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder3.AddAttribute(26, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Model.Entity.ContractCode));
                    __builder3.AddAttribute(27, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.Model.Entity.ContractCode = __value, this.Model.Entity.ContractCode))));
                    __builder3.AddAttribute(28, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>((System.Linq.Expressions.Expression<System.Func<string>>)(() => this.Model.Entity.ContractCode)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(29, "\r\n      \r\n        ");
                    // Billing cycle is shown but disabled. Its binding still writes back through
                    // ValueChanged, but the disabled control gives the user no way to change it.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<wtmProject.Model.BillingCycleEnum?>>(30);
                    __builder3.AddAttribute(31, "IsDisabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder3.AddAttribute(32, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(33, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<wtmProject.Model.BillingCycleEnum>>(this.Model.Entity.BillingCycle));
                    __builder3.AddAttribute(34, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<wtmProject.Model.BillingCycleEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<wtmProject.Model.BillingCycleEnum>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<wtmProject.Model.BillingCycleEnum>>((object)this, __value => this.Model.Entity.BillingCycle = __value, this.Model.Entity.BillingCycle))));
                    __builder3.AddAttribute(35, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<wtmProject.Model.BillingCycleEnum>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<wtmProject.Model.BillingCycleEnum>>>)(() => this.Model.Entity.BillingCycle)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(36, "\r\n        ");
                    // Disabled numeric box showing the billed amount as a nullable decimal; a null
                    // amount shows as empty.
                    __builder3.OpenComponent<BootstrapBlazor.Components.BootstrapInputNumber<System.Nullable<decimal>>>(37);
                    __builder3.AddAttribute(38, "IsDisabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder3.AddAttribute(39, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<decimal>>(this.Model.Entity.BillingAmount));
                    __builder3.AddAttribute(40, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<decimal>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<decimal>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<decimal>>((object)this, __value => this.Model.Entity.BillingAmount = __value, this.Model.Entity.BillingAmount))));
                    __builder3.AddAttribute(41, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<decimal>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<decimal>>>)(() => this.Model.Entity.BillingAmount)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\r\n        ");
                    // Disabled date picker for the billing date. This date, the amount and the
                    // cycle are display-only on this page.
                    __builder3.OpenComponent<BootstrapBlazor.Components.DateTimePicker<System.Nullable<System.DateTime>>>(43);
                    __builder3.AddAttribute(44, "IsDisabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder3.AddAttribute(45, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(this.Model.Entity.BillingDate));
                    __builder3.AddAttribute(46, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<System.DateTime>>((object)this, __value => this.Model.Entity.BillingDate = __value, this.Model.Entity.BillingDate))));
                    __builder3.AddAttribute(47, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTime>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTime>>>)(() => this.Model.Entity.BillingDate)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(48, "\r\n          ");
                    // First editable status field: received status, nullable so an unset record
                    // shows the localized placeholder instead of a default enum member.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<wtmProject.Model.ReceivedStatusEnum?>>(49);
                    __builder3.AddAttribute(50, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(51, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<wtmProject.Model.ReceivedStatusEnum>>(this.Model.Entity.ReceivedStatus));
                    __builder3.AddAttribute(52, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<wtmProject.Model.ReceivedStatusEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<wtmProject.Model.ReceivedStatusEnum>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<wtmProject.Model.ReceivedStatusEnum>>((object)this, __value => this.Model.Entity.ReceivedStatus = __value, this.Model.Entity.ReceivedStatus))));
                    __builder3.AddAttribute(53, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<wtmProject.Model.ReceivedStatusEnum>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<wtmProject.Model.ReceivedStatusEnum>>>)(() => this.Model.Entity.ReceivedStatus)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(54, "\r\n            ");
                    // Editable received date, two-way bound to ReceivedDate; clearing it stores
                    // null, since the bound type is a nullable DateTime.
                    __builder3.OpenComponent<BootstrapBlazor.Components.DateTimePicker<System.Nullable<System.DateTime>>>(55);
                    __builder3.AddAttribute(56, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(this.Model.Entity.ReceivedDate));
                    __builder3.AddAttribute(57, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<System.DateTime>>((object)this, __value => this.Model.Entity.ReceivedDate = __value, this.Model.Entity.ReceivedDate))));
                    __builder3.AddAttribute(58, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTime>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTime>>>)(() => this.Model.Entity.ReceivedDate)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(59, "\r\n            ");
                    // Editable check status, nullable like the received status, so it can remain
                    // unset.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<wtmProject.Model.CheckStatusEnum?>>(60);
                    __builder3.AddAttribute(61, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(62, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<wtmProject.Model.CheckStatusEnum>>(this.Model.Entity.CheckStatus));
                    __builder3.AddAttribute(63, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<wtmProject.Model.CheckStatusEnum>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<wtmProject.Model.CheckStatusEnum>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<wtmProject.Model.CheckStatusEnum>>((object)this, __value => this.Model.Entity.CheckStatus = __value, this.Model.Entity.CheckStatus))));
                    __builder3.AddAttribute(64, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<wtmProject.Model.CheckStatusEnum>>>>((System.Linq.Expressions.Expression<System.Func<System.Nullable<wtmProject.Model.CheckStatusEnum>>>)(() => this.Model.Entity.CheckStatus)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(65, "\r\n        ");
                    // Upload control bound to the entity's ReceivedFiles list. When the control
                    // reports a changed list, ValueChanged replaces the property with that new
                    // list rather than editing the old one.
                    __builder3.OpenComponent<BootstrapBlazor.Components.WTUploadFile<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>>(66);
                    __builder3.AddAttribute(67, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>(this.Model.Entity.ReceivedFiles));
                    __builder3.AddAttribute(68, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>((object)this, __value => this.Model.Entity.ReceivedFiles = __value, this.Model.Entity.ReceivedFiles))));
                    __builder3.AddAttribute(69, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>>>((System.Linq.Expressions.Expression<System.Func<System.Collections.Generic.List<wtmProject.Model.WTM_BILLING_LIST_RECEIVED_FILE>>>)(() => this.Model.Entity.ReceivedFiles)));
                    __builder3.CloseComponent();
                }
                ));
                // Closes the Row. The footer below sits outside the two-column grid, so it spans
                // the full form width.
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(70, "\r\n    ");
                // Footer container styled with the modal footer classes, placed inside the form so
                // its submit button belongs to this form.
                __builder2.OpenElement(71, "div");
                __builder2.AddAttribute(72, "class", "modal-footer table-modal-footer");
                // Save button. Because ButtonType is Submit, clicking it submits the enclosing
                // ValidateForm, which validates and then calls Submit via OnValidSubmit. The
                // button has no click handler of its own.
                __builder2.OpenComponent<BootstrapBlazor.Components.Button>(73);
                __builder2.AddAttribute(74, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
                __builder2.AddAttribute(75, "ButtonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ButtonType>(BootstrapBlazor.Components.ButtonType.Submit));
                __builder2.AddAttribute(76, "Icon", "fa fa-save");
                // Button label comes from the localizer key Sys.Save, so it follows the current UI
                // culture.
                __builder2.AddAttribute(77, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Save"]));
                __builder2.AddAttribute(78, "IsAsync", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            // Stores the rendered ValidateForm instance in vform. Submit depends on this, because
            // PostsForm is given the form object, not just the model.
            __builder.AddComponentReferenceCapture(79, (__value) => {
                this.vform = (BootstrapBlazor.Components.ValidateForm)__value;
            }
            );
            __builder.CloseComponent();
        }

        /// <summary>
        /// Record key from the route. It is appended unchanged to the load URL, so "42" requests
        /// /api/WTM_BILLING_LIST/42.
        /// </summary>
        [Parameter]
        public string id { get ; set; }

        /// <summary>
        /// Runs once when the page is created. Each await yields, letting Blazor re-render with
        /// whatever has loaded so far, so the selects fill in before the record itself appears.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            //首先读取下拉框内容
            AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CONTRACTs", HttpMethodEnum.GET, default, default, default, WtmBlazor.Localizer["Sys.PleaseSelect"]);
                // Calls are made in sequence, not in parallel, so the page waits for each list in
                // turn. The localized "please select" text is passed along with each request.
                AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOMs", HttpMethodEnum.GET, default, default, default, WtmBlazor.Localizer["Sys.PleaseSelect"]);
                // Fetched like the other lists and kept in its own property; no input in this
                // page's render tree reads it.
                AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, default, default, default, WtmBlazor.Localizer["Sys.PleaseSelect"]);
                AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_PROJECTs", HttpMethodEnum.GET, default, default, default, WtmBlazor.Localizer["Sys.PleaseSelect"]);
                AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetFrameworkUsers", HttpMethodEnum.GET, default, default, default, WtmBlazor.Localizer["Sys.PleaseSelect"]);


            // Loads the full view model for the record, typed as WTM_BILLING_LISTVM so the
            // response maps straight onto Model.
            var res = await WtmBlazor.Api.CallAPI<WTM_BILLING_LISTVM>("/api/WTM_BILLING_LIST/" + id);
            // When the response carries no Data, the empty instance created at field
            // initialisation is kept, so the form still renders, only with blank fields.
            Model = res.Data ?? Model;

            // Copies the code from the loaded Contract navigation property onto the entity for the
            // disabled text box. If no contract is attached, the null-conditional leaves
            // ContractCode null instead of throwing.
            Model.Entity.ContractCode = Model.Entity.Contract?.ContractCode;
            // Base initialisation runs only after the record is loaded, so anything it does sees
            // the populated Model.
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Handler for a valid submit; the EditContext argument is not read, because everything
        /// needed is in vform.
        /// </summary>
        private async Task Submit(EditContext context)
        {

            // Sends the captured form to the edit endpoint with PUT. The lambda ignores its
            // argument and always returns the localization key Sys.OprationSuccess, spelled
            // exactly as the key is stored, so the success text never depends on the response.
            await PostsForm(vform, "/api/WTM_BILLING_LIST/edit", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.PUT);
        }

        /// <summary>
        /// Public so a host can call it; it passes DialogResult.Close to CloseDialog and does not
        /// save anything.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }

        #region List<SeletedItem>
        // All WTM_CONTRACT
        private List<SelectedItem> AllWTM_CONTRACTs { get; set; } = new List<SelectedItem>();
        // All WTM_CUSTOM
        private List<SelectedItem> AllWTM_CUSTOMs { get; set; } = new List<SelectedItem>();
        // All WTM_CUSTOM_PERSON
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs { get; set; } = new List<SelectedItem>();
        // All WTM_PROJECT
        private List<SelectedItem> AllWTM_PROJECTs { get; set; } = new List<SelectedItem>();
        // All FrameworkUser
        private List<SelectedItem> AllFrameworkUsers { get; set; } = new List<SelectedItem>();
        #endregion
    }
}
