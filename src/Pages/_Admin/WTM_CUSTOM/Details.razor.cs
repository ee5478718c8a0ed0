/*
 * Shows one customer record and its contact persons, with the render tree built by hand in
 * BuildRenderTree. OnInitializedAsync loads two lookup lists, then fetches the record for the
 * route id and copies its person collection into the list that backs the table. The form lays out
 * nine display fields two per row, then a table of person name, phone and post with no paging or
 * toolbar, then a button that closes the hosting dialog. AddDisplay and AddTableColumn wrap each
 * field in its own region, so the sequence numbers inside them can restart at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
    /// <summary>
    /// The id segment is appended to the record API path when the page loads.
    /// </summary>
    [Microsoft.AspNetCore.Components.Route("/_Admin/WTM_CUSTOM/Details/{id}")]
    public class Details : WtmBlazorUtils.BasePage
    {
        [Microsoft.AspNetCore.Components.Parameter] public string id { get; set; }

        /// <summary>
        /// The sequence numbers 0 to 39 are literal constants at each call site, and the renderer
        /// diffs frames by them. They must stay fixed across renders and must never be computed at
        /// run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            // Everything the page shows sits inside this ValidateForm, which is bound to Model.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(3);
                form.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(5, "RowType", RowType.Normal);
                form.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    AddDisplay(row, 7, Model.Entity.CustomAllName, v => Model.Entity.CustomAllName = v, () => Model.Entity.CustomAllName);
                    AddDisplay(row, 8, Model.Entity.CustomClass, v => Model.Entity.CustomClass = v, () => Model.Entity.CustomClass);
                    // AreaId and CustomId also pass a lookup list, so Display can show the
                    // matching item text instead of the raw id value.
                    AddDisplay(row, 9, Model.Entity.AreaId, v => Model.Entity.AreaId = v, () => Model.Entity.AreaId, AllWTM_AREAs);
                    AddDisplay(row, 10, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId, AllWTM_CUSTOMs);
                    AddDisplay(row, 11, Model.Entity.EnterprisesType, v => Model.Entity.EnterprisesType = v, () => Model.Entity.EnterprisesType);
                    AddDisplay(row, 12, Model.Entity.CreditLevel, v => Model.Entity.CreditLevel = v, () => Model.Entity.CreditLevel);
                    AddDisplay(row, 13, Model.Entity.CustomCity, v => Model.Entity.CustomCity = v, () => Model.Entity.CustomCity);
                    AddDisplay(row, 14, Model.Entity.CustomType, v => Model.Entity.CustomType = v, () => Model.Entity.CustomType);
                    AddDisplay(row, 15, Model.Entity.BillingFile, v => Model.Entity.BillingFile = v, () => Model.Entity.BillingFile);
                }));
                form.CloseComponent();
                form.AddMarkupContent(16, "<br>");

                form.OpenComponent<Table<wtmProject.Model.WTM_CUSTOM_PERSON>>(17);
                form.AddAttribute(18, "IsPagination", false);
                form.AddAttribute(19, "IsStriped", true);
                form.AddAttribute(20, "IsBordered", true);
                form.AddAttribute(21, "IsMultipleSelect", false);
                form.AddAttribute(22, "ShowToolbar", false);
                form.AddAttribute(23, "ShowExtendButtons", false);
                form.AddAttribute(24, "ShowSkeleton", true);
                // Items comes from list rather than from the entity, and ItemsChanged writes any
                // new sequence back into list.
                form.AddAttribute(25, "Items", list);
                form.AddAttribute(26, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<wtmProject.Model.WTM_CUSTOM_PERSON>>(this,
                    new Action<IEnumerable<wtmProject.Model.WTM_CUSTOM_PERSON>>(v => list = v)));
                // The column fragment gets a row as context and binds each TableColumn to one
                // WTM_CUSTOM_PERSON property through its own setter and expression.
                form.AddAttribute(27, "TableColumns", (RenderFragment<wtmProject.Model.WTM_CUSTOM_PERSON>)(context => columns =>
                {
                    AddTableColumn(columns, 28, context.PersonName, v => context.PersonName = v, () => context.PersonName);
                    AddTableColumn(columns, 29, context.PersonPhone, v => context.PersonPhone = v, () => context.PersonPhone);
                    AddTableColumn(columns, 30, context.PersonPost, v => context.PersonPost = v, () => context.PersonPost);
                }));
                form.CloseComponent();
                form.AddMarkupContent(31, "<br>");

                form.OpenElement(32, "div");
                form.AddAttribute(33, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(34);
                form.AddAttribute(35, "Color", Color.Primary);
                form.AddAttribute(36, "Icon", "fa fa-save");
                form.AddAttribute(37, "Text", WtmBlazor.Localizer["Sys.Close"].Value);
                // The button text is localized from "Sys.Close", and a click only closes the
                // dialog through OnClose.
                form.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnClose)));
                form.CloseComponent();
                form.CloseElement();
            }));
            // After rendering, the form instance is stored in vform.
            builder.AddComponentReferenceCapture(39, r => vform = (ValidateForm)r);
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion(sequence) gives the nested frames their own sequence space, so the inner 0 to
        /// 5 cannot clash with the caller's 7 to 15. When lookup is null, sequence 1 is simply
        /// skipped, which is allowed because sequences only need to ascend. The ValueExpression
        /// identifies the bound property for the component.
        /// </summary>
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression, IEnumerable<SelectedItem> lookup = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Display<TValue>>(0);
            if (lookup != null)
            {
                builder.AddAttribute(1, "Lookup", lookup);
            }
            builder.AddAttribute(2, "ShowLabel", true);
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            builder.AddAttribute(5, "ValueExpression", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Works like AddDisplay, but builds a table column for the person type. The field value,
        /// the change callback and the expression all refer to the same row property.
        /// </summary>
        private void AddTableColumn<TType>(RenderTreeBuilder builder, int sequence, TType field, Action<TType> setter, Expression<Func<TType>> expression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TableColumn<wtmProject.Model.WTM_CUSTOM_PERSON, TType>>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "FieldChanged", EventCallback.Factory.Create<TType>(this, setter));
            builder.AddAttribute(3, "FieldExpression", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            // The two lookup calls are awaited one after the other before the record is fetched.
            // Both pass the localized "Sys.All" text as their final argument.
            AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
            var rv = await WtmBlazor.Api.CallAPI<wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + id);
            // If the call returns no data, the empty Model created at construction is kept. For
            // example, a response whose Data is null leaves Model as new(), and the form renders
            // without values.
            Model  = rv.Data ?? Model;
            // The table is fed from here. Until this line runs, list is null.
            list   = Model.Entity.CustomPerson;
        }

        private System.Collections.Generic.List<BootstrapBlazor.Components.SelectedItem> AllWTM_AREAs = new System.Collections.Generic.List<BootstrapBlazor.Components.SelectedItem>();
        private System.Collections.Generic.List<BootstrapBlazor.Components.SelectedItem> AllWTM_CUSTOMs = new System.Collections.Generic.List<BootstrapBlazor.Components.SelectedItem>();
        private wtmProject.ViewModel._Admin.WTM_CUSTOMVMs.WTM_CUSTOMVM Model = new();
        /// <summary>
        /// Closes the hosting dialog with DialogResult.Close and saves nothing.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(BootstrapBlazor.Components.DialogResult.Close);
        }
        private BootstrapBlazor.Components.ValidateForm vform { get; set; }
                private System.Collections.Generic.IEnumerable<wtmProject.Model.WTM_CUSTOM_PERSON> list { get; set; }
    }
}
