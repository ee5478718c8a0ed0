/*
 * Builds the contract details page's render tree by hand. A ValidateForm bound to Model holds a
 * three-per-row Row of labelled Display fields, followed by a footer with one button that runs
 * OnClose. BuildRenderTree lays out the form and footer and hands the Row its content through
 * BuildFields. BuildFields calls AddDisplay once per entity property and then adds a multi-file
 * upload bound to Model.Entity.Files. Every field reads from Model.Entity and writes back through
 * a setter lambda, so the layout shows whatever Model holds at render time, including after it is
 * replaced on load.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BootstrapBlazor.Components;
using wtmProject.Model;
using WtmBlazorUtils;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT
{
    public partial class Details
    {
        /// <summary>
        /// Sequence numbers 0-2 and 14 belong to the outer builder, and 3-13 belong to the
        /// child-content lambda. Each number must stay fixed for its source position so the diff
        /// can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)Model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(3);
                form.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Three);
                form.AddAttribute(5, "RowType", RowType.Normal);
                // Passing the method group as the Row's ChildContent rebuilds the fields each time
                // the Row renders, so they read the current Model values rather than those from
                // the first render.
                form.AddAttribute(6, "ChildContent", (RenderFragment)BuildFields);
                form.CloseComponent();
                form.OpenElement(7, "div");
                form.AddAttribute(8, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(9);
                form.AddAttribute(10, "Color", Color.Primary);
                form.AddAttribute(11, "Icon", "fa fa-save");
                form.AddAttribute(12, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                // Clicking the button only runs OnClose; nothing in this footer submits or
                // validates the form.
                form.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                form.CloseComponent();
                form.CloseElement();
            }));
            // Stores the rendered ValidateForm in vform once it exists. It sits after all
            // attributes because a component's attributes must come directly after its open frame.
            builder.AddComponentReferenceCapture(14, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field gets its own region numbered 0-21, and the upload gets 22, so AddDisplay can
        /// reuse sequence numbers 0-6 inside every region without clashes. Adding or reordering
        /// fields means keeping these region numbers increasing.
        /// </summary>
        private void BuildFields(RenderTreeBuilder builder)
        {
            AddDisplay(builder, 0, Model.Entity.Year, v => Model.Entity.Year = v, () => Model.Entity.Year);
            // Id fields pass a lookup list so Display can show the matching item's text rather
            // than the raw id; MarkManageId and ProjectManageId share AllFrameworkUsers.
            AddDisplay(builder, 1, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId, AllWTM_CUSTOMs);
            AddDisplay(builder, 2, Model.Entity.CustomClass, v => Model.Entity.CustomClass = v, () => Model.Entity.CustomClass);
            AddDisplay(builder, 3, Model.Entity.VisitObjectId, v => Model.Entity.VisitObjectId = v, () => Model.Entity.VisitObjectId, AllWTM_CUSTOM_PERSONs);
            AddDisplay(builder, 4, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId, AllFrameworkUsers);
            AddDisplay(builder, 5, Model.Entity.ProjectManageId, v => Model.Entity.ProjectManageId = v, () => Model.Entity.ProjectManageId, AllFrameworkUsers);
            AddDisplay(builder, 6, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId, AllWTM_PROJECTs);
            AddDisplay(builder, 7, Model.Entity.ContractName, v => Model.Entity.ContractName = v, () => Model.Entity.ContractName);
            AddDisplay(builder, 8, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode);
            AddDisplay(builder, 9, Model.Entity.ERPCode, v => Model.Entity.ERPCode = v, () => Model.Entity.ERPCode);
            AddDisplay(builder, 10, Model.Entity.ERPName, v => Model.Entity.ERPName = v, () => Model.Entity.ERPName);
            // SignDate is the only field that passes a format, so it alone gets FormatString and
            // shows a four-digit year, month and day.
            AddDisplay(builder, 11, Model.Entity.SignDate, v => Model.Entity.SignDate = v, () => Model.Entity.SignDate, dateFormat: "yyyy-MM-dd");
            AddDisplay(builder, 12, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount);
            AddDisplay(builder, 13, Model.Entity.ContractCycle, v => Model.Entity.ContractCycle = v, () => Model.Entity.ContractCycle);
            AddDisplay(builder, 14, Model.Entity.FirstBillingAmount, v => Model.Entity.FirstBillingAmount = v, () => Model.Entity.FirstBillingAmount);
            AddDisplay(builder, 15, Model.Entity.SecondBillingAmount, v => Model.Entity.SecondBillingAmount = v, () => Model.Entity.SecondBillingAmount);
            AddDisplay(builder, 16, Model.Entity.ThreeBillingAmount, v => Model.Entity.ThreeBillingAmount = v, () => Model.Entity.ThreeBillingAmount);
            AddDisplay(builder, 17, Model.Entity.FourthBillingAmount, v => Model.Entity.FourthBillingAmount = v, () => Model.Entity.FourthBillingAmount);
            AddDisplay(builder, 18, Model.Entity.FifthBillingAmount, v => Model.Entity.FifthBillingAmount = v, () => Model.Entity.FifthBillingAmount);
            AddDisplay(builder, 19, Model.Entity.CostAmount, v => Model.Entity.CostAmount = v, () => Model.Entity.CostAmount);
            AddDisplay(builder, 20, Model.Entity.DsfCostAmount, v => Model.Entity.DsfCostAmount = v, () => Model.Entity.DsfCostAmount);
            AddDisplay(builder, 21, Model.Entity.GrossProfitMargin, v => Model.Entity.GrossProfitMargin = v, () => Model.Entity.GrossProfitMargin);

            builder.OpenRegion(22);
            // Multiple allows selecting more than one file, and ValueChanged replaces
            // Model.Entity.Files with the whole new list.
            builder.OpenComponent<WTUploadFile<List<WTM_CONTRACT_FILE>>>(0);
            builder.AddAttribute(1, "Multiple", true);
            builder.AddAttribute(2, "ShowLabel", true);
            builder.AddAttribute(3, "Value", Model.Entity.Files);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<List<WTM_CONTRACT_FILE>>(this, (Action<List<WTM_CONTRACT_FILE>>)(v => Model.Entity.Files = v)));
            builder.AddAttribute(5, "ValueExpression", (Expression<Func<List<WTM_CONTRACT_FILE>>>)(() => Model.Entity.Files));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one labelled Display&lt;TValue&gt; inside its own region. value is the property as
        /// read when BuildFields ran, and setter with field supplies the
        /// Value/ValueChanged/ValueExpression binding trio.
        /// </summary>
        private void AddDisplay<TValue>(RenderTreeBuilder builder, int region, TValue value, Action<TValue> setter, Expression<Func<TValue>> field, List<SelectedItem> items = null, string dateFormat = null)
        {
            builder.OpenRegion(region);
            builder.OpenComponent<Display<TValue>>(0);
            // Lookup and FormatString are added only when non-null, and an empty list still counts
            // as present. The other attributes keep their fixed numbers, so skipping 1 or 2 still
            // leaves the numbers increasing.
            if (items != null)
            {
                builder.AddAttribute(1, "Lookup", items);
            }
            if (dateFormat != null)
            {
                builder.AddAttribute(2, "FormatString", dateFormat);
            }
            builder.AddAttribute(3, "ShowLabel", true);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            builder.AddAttribute(6, "ValueExpression", field);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
