/*
 * Fetches the split-billing rows for the route id from the API once on initialization and shows
 * them in a paginated, multi-select BootstrapBlazor table whose add, edit and delete buttons are
 * turned off. BuildRenderTree opens the table and gives it a column template that calls AddColumn
 * once for each view property, binding every column through a value, a setter and an expression on
 * the same row. The rows live in BilingListInfos, which the fetch fills and the table's
 * ItemsChanged callback can replace.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WtmBlazorUtils;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using System.Text.Json;
using wtmProject.ViewModel;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
    [Route("/_Admin/WTM_CUSTOM/BilingList/{id}")]
    public class BilingList : BasePage
    {
        /// <summary>
        /// 分帐信息
        /// </summary>
        IEnumerable<WTM_BILLING_LIST_View> BilingListInfos { get; set; }

        /// <summary>
        /// Declared but never assigned or read in this class.
        /// </summary>
        ValidateForm vform { get; set; }

        /// <summary>
        /// Bound from the {id} route segment and sent to the API as the name query value.
        /// </summary>
        [Parameter]
        public string id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Table<WTM_BILLING_LIST_View>>(0);
            builder.AddAttribute(1, "IsPagination", true);
            builder.AddAttribute(2, "IsStriped", false);
            builder.AddAttribute(3, "IsBordered", true);
            builder.AddAttribute(4, "ShowRefresh", false);
            builder.AddAttribute(5, "ShowToolbar", true);
            builder.AddAttribute(6, "IsMultipleSelect", true);
            builder.AddAttribute(7, "ShowExtendButtons", false);
            builder.AddAttribute(8, "ShowDefaultButtons", false);
            builder.AddAttribute(9, "ShowExtendEditButton", false);
            builder.AddAttribute(10, "ShowExtendDeleteButton", false);
            builder.AddAttribute(11, "style", "margin-top:10px;");
            // Stays null until the fetch in OnInitializedAsync has run with a non-empty id.
            builder.AddAttribute(12, "Items", BilingListInfos);
            // Two-way binding: if the table replaces its item list, this stores the new list back
            // in the page.
            builder.AddAttribute(13, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_BILLING_LIST_View>>(this, value => BilingListInfos = value));
            // The columns builder here belongs to this fragment, not to the page's builder, so the
            // column sequence numbers only need to be unique inside the fragment.
            builder.AddAttribute(14, "TableColumns", (RenderFragment<WTM_BILLING_LIST_View>)(context => columns =>
            {
                // Base sequences step by 10 because AddColumn uses base+1 to base+4; for example,
                // the column at 20 uses 21–24 and stays clear of the one at 30.
                AddColumn(columns, 20, context.ContractName_view, value => context.ContractName_view = value, () => context.ContractName_view);
                AddColumn(columns, 30, context.CustomAllName_view, value => context.CustomAllName_view = value, () => context.CustomAllName_view);
                AddColumn(columns, 40, context.ContractAmount, value => context.ContractAmount = value, () => context.ContractAmount);
                // Date columns pass a yyyy-MM-dd format string; the other columns pass none, so
                // their FormatString attribute is left out.
                AddColumn(columns, 50, context.BillingDate, value => context.BillingDate = value, () => context.BillingDate, "yyyy-MM-dd");
                AddColumn(columns, 60, context.BillingAmount, value => context.BillingAmount = value, () => context.BillingAmount);
                AddColumn(columns, 70, context.ReceivedDate, value => context.ReceivedDate = value, () => context.ReceivedDate, "yyyy-MM-dd");
                AddColumn(columns, 80, context.AccountCycle, value => context.AccountCycle = value, () => context.AccountCycle);
                AddColumn(columns, 90, context.CheckStatus, value => context.CheckStatus = value, () => context.CheckStatus);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The expression gives TableColumn the bound property for labels and validation, while the
        /// setter pushes edits from the column back into the row.
        /// </summary>
        private void AddColumn<TType>(RenderTreeBuilder builder, int sequence, TType value, Action<TType> setter, Expression<Func<TType>> expression, string format = null)
        {
            builder.OpenComponent<TableColumn<WTM_BILLING_LIST_View, TType>>(sequence);
            if (format != null)
            {
                builder.AddAttribute(sequence + 1, "FormatString", format);
            }
            builder.AddAttribute(sequence + 2, "Field", value);
            builder.AddAttribute(sequence + 3, "FieldChanged", EventCallback.Factory.Create<TType>(this, setter));
            builder.AddAttribute(sequence + 4, "FieldExpression", expression);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            if (!String.IsNullOrEmpty(id))
            {
                //获取分帐信息
                var Datas = await WtmBlazor.Api.CallAPI<List<WTM_BILLING_LIST_View>>("/api/WTM_BILLING_LIST/GetBilingList?name=" + Uri.EscapeDataString(id));
                // Only .Data is read from the API result; the rest of the response is not used.
                BilingListInfos = Datas.Data;
            }
            await base.OnInitializedAsync();
        }
	}
}
