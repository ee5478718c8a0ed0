/*
 * A read-only detail view of one business record, opened at a route that carries the record id.
 * OnInitializedAsync loads four lookup lists and then the record from the API, one call after
 * another. BuildRenderTree then shows the record inside a ValidateForm: Display fields in
 * three-column rows, disabled textareas for the long text fields, and a button that closes the
 * dialog. The render tree is built by hand through helpers. Each helper takes a base sequence
 * number and adds fixed offsets to it, so callers must leave gaps between the numbers they pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
    /// <summary>
    /// The {id} route segment fills the id parameter, and OnInitializedAsync appends it to the
    /// record API path.
    /// </summary>
    [Route("/_Admin/WTM_CUSTOM/BusinessDetails/{id}")]
    public class BusinessDetails : BasePage
    {
        /// <summary>
        /// Set by the component reference capture in BuildRenderTree after the form is rendered.
        /// </summary>
        private ValidateForm vform {get; set;}
        [Parameter]
        public string id{get;set;}

        /// <summary>
        /// Starts as a fresh instance so the form has a model to render before the awaited calls in
        /// OnInitializedAsync finish.
        /// </summary>
        private WTM_BUSINESSVM Model = new();

        /// <summary>
        /// The lookup lists start empty rather than null, so on the first render the Display fields
        /// still receive a non-null Lookup.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers inside the form fragment keep rising. The first row uses 3 to 6,
            // the break uses 10, the next row uses 11 to 14, and so on up to the footer at 70 to
            // 76.
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                AddRow(form, 3, ItemsPerRow.Three, row =>
                {
                    // Within a row, each AddDisplay takes up its base to base+6. Bases of 10, 20
                    // and 30 therefore never overlap; for example, 10 uses 10 to 16 and the next
                    // field starts at 20.
                    AddDisplay(row, 10, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId, AllWTM_CUSTOMs);
                    AddDisplay(row, 20, Model.Entity.VisitObjectId, v => Model.Entity.VisitObjectId = v, () => Model.Entity.VisitObjectId, AllWTM_CUSTOM_PERSONs);
                    AddDisplay(row, 30, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId, AllWTM_PROJECTs);
                    AddDisplay(row, 40, Model.Entity.BusinessStatus, v => Model.Entity.BusinessStatus = v, () => Model.Entity.BusinessStatus);
                    AddDisplay(row, 50, Model.Entity.BusinessName, v => Model.Entity.BusinessName = v, () => Model.Entity.BusinessName);
                });
                form.AddMarkupContent(10, "<br>");
                AddRow(form, 11, ItemsPerRow.One, row =>
                    AddTextarea(row, 0, Model.Entity.Requirement, v => Model.Entity.Requirement = v, () => Model.Entity.Requirement));
                form.AddMarkupContent(20, "<br>");
                AddRow(form, 21, ItemsPerRow.One, row =>
                    AddTextarea(row, 0, Model.Entity.Proposal, v => Model.Entity.Proposal = v, () => Model.Entity.Proposal));
                form.AddMarkupContent(30, "<br>");
                AddRow(form, 31, ItemsPerRow.One, row =>
                    AddTextarea(row, 0, Model.Entity.BusinessProject, v => Model.Entity.BusinessProject = v, () => Model.Entity.BusinessProject));
                form.AddMarkupContent(40, "<br>");
                AddRow(form, 41, ItemsPerRow.One, row =>
                    AddTextarea(row, 0, Model.Entity.Follow, v => Model.Entity.Follow = v, () => Model.Entity.Follow));
                form.AddMarkupContent(50, "<br>");
                AddRow(form, 51, ItemsPerRow.One, row =>
                    AddTextarea(row, 0, Model.Entity.Negotiation, v => Model.Entity.Negotiation = v, () => Model.Entity.Negotiation));
                form.AddMarkupContent(60, "<br>");
                AddRow(form, 61, ItemsPerRow.Three, row =>
                {
                    AddDisplay(row, 10, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId, AllFrameworkUsers);
                    // The date fields pass no lookup and a "yyyy-MM-dd" format, so AddDisplay adds
                    // only the FormatString attribute.
                    AddDisplay(row, 20, Model.Entity.CreateTime, v => Model.Entity.CreateTime = v, () => Model.Entity.CreateTime, null, "yyyy-MM-dd");
                    AddDisplay(row, 30, Model.Entity.UpdateTime, v => Model.Entity.UpdateTime = v, () => Model.Entity.UpdateTime, null, "yyyy-MM-dd");
                });
                form.OpenElement(70, "div");
                form.AddAttribute(71, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(72);
                form.AddAttribute(73, "Color", Color.Primary);
                form.AddAttribute(74, "Icon", "fa fa-save");
                form.AddAttribute(75, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                // The button's callback is bound to this component and runs OnClose.
                form.AddAttribute(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                form.CloseComponent();
                form.CloseElement();
            }));
            // The reference capture comes after the ChildContent attribute, as Blazor requires for
            // a component frame.
            builder.AddComponentReferenceCapture(3, r => vform = (ValidateForm)r);
            builder.CloseComponent();
        }

        /// <summary>
        /// Takes up sequence to sequence+3. The Row component renders the content fragment, so
        /// numbers inside the fragment start their own scope and can begin again at 0 or 10.
        /// </summary>
        private static void AddRow(RenderTreeBuilder builder, int sequence, ItemsPerRow itemsPerRow, RenderFragment content)
        {
            builder.OpenComponent<Row>(sequence);
            builder.AddAttribute(sequence + 1, "ItemsPerRow", itemsPerRow);
            builder.AddAttribute(sequence + 2, "RowType", RowType.Normal);
            builder.AddAttribute(sequence + 3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Optional attributes that are skipped still keep their offsets reserved. Value always
        /// uses sequence+4, whether or not Lookup and FormatString are present.
        /// </summary>
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression, List<SelectedItem> lookup = null, string formatString = null)
        {
            builder.OpenComponent<Display<TValue>>(sequence);
            if (lookup != null)
            {
                builder.AddAttribute(sequence + 1, "Lookup", lookup);
            }
            if (formatString != null)
            {
                builder.AddAttribute(sequence + 2, "FormatString", formatString);
            }
            builder.AddAttribute(sequence + 3, "ShowLabel", (bool?)true);
            // Value, ValueChanged and ValueExpression together make up the binding set that the
            // component expects; the expression names the model member being shown.
            builder.AddAttribute(sequence + 4, "Value", value);
            builder.AddAttribute(sequence + 5, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
            builder.AddAttribute(sequence + 6, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a disabled four-row textarea, so the long text can be read but not edited. It
        /// takes up sequence to sequence+5.
        /// </summary>
        private void AddTextarea(RenderTreeBuilder builder, int sequence, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenComponent<Textarea>(sequence);
            builder.AddAttribute(sequence + 1, "IsDisabled", true);
            builder.AddAttribute(sequence + 2, "rows", "4");
            builder.AddAttribute(sequence + 3, "Value", value);
            builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
            builder.AddAttribute(sequence + 5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The first three lookups pass the localized "Sys.All" text as the last argument; the
            // user lookup passes null and comes from the WTM_VISIT_PLAN endpoint.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOMs",HttpMethodEnum.GET,null,null,null,WtmBlazor.Localizer["Sys.All"]);
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOM_PERSONs",HttpMethodEnum.GET,null,null,null,WtmBlazor.Localizer["Sys.All"]);
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_PROJECTs",HttpMethodEnum.GET,null,null,null,WtmBlazor.Localizer["Sys.All"]);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsersTemp",HttpMethodEnum.GET,null,null,null,null);
            // The record is fetched last, after all four lookups have been awaited, by appending
            // the route id to the path.
            var data_Model = await WtmBlazor.Api.CallAPI<WTM_BUSINESSVM>("/api/WTM_BUSINESS/"+ id,null,null);
            // If the call returns no Data, the empty model stays in place and the form shows blank
            // fields instead of failing.
            Model = data_Model.Data ?? Model;
        }

        public void OnClose()
        {
            // Closes the hosting dialog with DialogResult.Close. Nothing is saved, because every
            // field on this page is display-only.
            CloseDialog(DialogResult.Close);
        }
    }
}
