/*
 * Renders an admin page that lists billing records. It has a filter form bound to a searcher
 * object, a paged table fed by a search endpoint, and a footer with two totals. Toolbar and row
 * buttons open create, import, edit, payment-maintenance and detail dialogs, or post deletes and
 * exports. The filter controls write straight into SearchModel; the Search button asks the
 * captured table to re-query, and the table then calls OnSearch, which sends SearchModel together
 * with the table's paging and sort options. Dropdown option lists are fetched once during
 * initialization, and every dialog that returns Yes triggers a fresh query so the table shows the
 * change. Create, import, export, edit and payment-maintenance buttons need both a route check and
 * a specific role name, while delete and details need only the route check.
 */
#pragma warning disable 1591

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components.CompilerServices;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;
    using BootstrapBlazor.Components;
    using WalkingTec.Mvvm.Core.Extensions;
    using WalkingTec.Mvvm.Core;
    using WalkingTec.Mvvm.Core.Support.FileHandlers;
    using WalkingTec.Mvvm.Core.Support.Json;
    using WtmBlazorUtils;
    using wtmProject;
    using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
    using wtmProject.Shared;
    using wtmProject.Model;
    #endregion

    /// <summary>
    /// 开票清单
    /// </summary>
    [ActionDescription("开票清单", "wtmProject.Controllers,WTM_BILLING_LIST")]
    [Route("/_Admin/WTM_BILLING_LIST")]
    public class Index : BasePage
    {
        /// <summary>
        /// Holds the rendered table, set by the reference capture at the end of BuildRenderTree. It
        /// stays null until the first render completes, which is why DoSearch uses a
        /// null-conditional call while handlers reached from table buttons use the null-forgiving
        /// operator.
        /// </summary>
        private BootstrapBlazor.Components.Table<WTM_BILLING_LIST_View>? dataTable;

        #region Pages 

        /// <summary>
        /// Builds the page in two parts: a ValidateForm that wraps the filter row, then the data
        /// table with its columns, footer, toolbar and row buttons. The integer passed with each
        /// builder call is the sequence number the renderer uses to match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<BootstrapBlazor.Components.ValidateForm>(0);
            // The form model is SearchModel, so binding and validation apply to the searcher
            // object, not to a billing entity.
            __builder.AddAttribute(1, "Model", SearchModel);
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<BootstrapBlazor.Components.Row>(3);
                // Three controls per line in inline layout; the seven filters plus the Search
                // button wrap over several lines.
                __builder2.AddAttribute(4, "ItemsPerRow", global::BootstrapBlazor.Components.ItemsPerRow.Three);
                __builder2.AddAttribute(5, "RowType", global::BootstrapBlazor.Components.RowType.Inline);
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Contract filter: a clearable select over AllWTM_CONTRACTs that shows the
                    // localized "all" text while nothing is chosen; clearing it sets ContractId
                    // back to null.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<Guid?>>(7);
                    __builder3.AddAttribute(8, "Items", AllWTM_CONTRACTs);
                    __builder3.AddAttribute(9, "IsClearable", true);
                    __builder3.AddAttribute(10, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
                    __builder3.AddAttribute(11, "Value", SearchModel.ContractId);
                    // Value, ValueChanged and ValueExpression together form the two-way binding:
                    // the picked Guid is written into SearchModel.ContractId, and the expression
                    // lets the form locate that property for validation messages.
                    __builder3.AddAttribute(12, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.Guid>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.ContractId = __value, SearchModel.ContractId)));
                    __builder3.AddAttribute(13, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.ContractId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(14, "\r\n            ");
                    // Customer filter, same binding pattern, writing into SearchModel.CustomId.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<Guid?>>(15);
                    __builder3.AddAttribute(16, "Items", AllWTM_CUSTOMs);
                    __builder3.AddAttribute(17, "IsClearable", true);
                    __builder3.AddAttribute(18, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
                    __builder3.AddAttribute(19, "Value", SearchModel.CustomId);
                    __builder3.AddAttribute(20, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.Guid>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.CustomId = __value, SearchModel.CustomId)));
                    __builder3.AddAttribute(21, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.CustomId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(22, "\r\n            ");
                    // Filter over the AllFrameworkUsers list; the chosen user id is written into
                    // SearchModel.MarkManageId.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<Guid?>>(23);
                    __builder3.AddAttribute(24, "Items", AllFrameworkUsers);
                    __builder3.AddAttribute(25, "IsClearable", true);
                    __builder3.AddAttribute(26, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
                    __builder3.AddAttribute(27, "Value", SearchModel.MarkManageId);
                    __builder3.AddAttribute(28, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.Guid>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.MarkManageId = __value, SearchModel.MarkManageId)));
                    __builder3.AddAttribute(29, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.MarkManageId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(30, "\r\n        ");
                    // Project filter that allows several choices; the selection is held in the
                    // single string SearchModel.SelectedItemsID rather than a list, and unlike the
                    // Guid selects it has no clear option.
                    __builder3.OpenComponent<BootstrapBlazor.Components.MultiSelect<string>>(31);
                    __builder3.AddAttribute(32, "Items", AllWTM_PROJECTs);
                    __builder3.AddAttribute(33, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(34, "Value", SearchModel.SelectedItemsID);
                    __builder3.AddAttribute(35, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.SelectedItemsID = __value, SearchModel.SelectedItemsID)));
                    __builder3.AddAttribute(36, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.SelectedItemsID));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(37, "\r\n        ");
                    // Area filter, bound to SearchModel.AreaId.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<Guid?>>(38);
                    __builder3.AddAttribute(39, "Items", AllWTM_AREAs);
                    __builder3.AddAttribute(40, "IsClearable", true);
                    __builder3.AddAttribute(41, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
                    __builder3.AddAttribute(42, "Value", SearchModel.AreaId);
                    __builder3.AddAttribute(43, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.Guid>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.AreaId = __value, SearchModel.AreaId)));
                    __builder3.AddAttribute(44, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.AreaId));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(45, "\r\n        ");
                    // Date range picker bound to SearchModel.BillingDate, so one control supplies
                    // both the start and the end of the billing-date filter.
                    __builder3.OpenComponent<WtmBlazorUtils.WTDateRange>(46);
                    __builder3.AddAttribute(47, "Value", SearchModel.BillingDate);
                    __builder3.AddAttribute(48, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<WalkingTec.Mvvm.Core.DateRange>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<WalkingTec.Mvvm.Core.DateRange>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.BillingDate = __value, SearchModel.BillingDate))));
                    __builder3.AddAttribute(49, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<WalkingTec.Mvvm.Core.DateRange>>>(() => SearchModel.BillingDate));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(50, "\r\n        ");
                    // Status filters bind to nullable enums and, unlike the Guid selects, receive
                    // no Items list.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<ReceivedStatusEnum?>>(51);
                    __builder3.AddAttribute(52, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(53, "Value", SearchModel.ReceivedStatus);
                    __builder3.AddAttribute(54, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::wtmProject.Model.ReceivedStatusEnum>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.ReceivedStatus = __value, SearchModel.ReceivedStatus)));
                    __builder3.AddAttribute(55, "ValueExpression", (Expression<Func<ReceivedStatusEnum?>>)(() => SearchModel.ReceivedStatus));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(56, "\r\n        ");
                    __builder3.OpenComponent<BootstrapBlazor.Components.Select<CheckStatusEnum?>>(57);
                    __builder3.AddAttribute(58, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    __builder3.AddAttribute(59, "Value", SearchModel.CheckStatus);
                    __builder3.AddAttribute(60, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::wtmProject.Model.CheckStatusEnum>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchModel.CheckStatus = __value, SearchModel.CheckStatus)));
                    __builder3.AddAttribute(61, "ValueExpression", (Expression<Func<CheckStatusEnum?>>)(() => SearchModel.CheckStatus));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\r\n            ");
                    // The Search button calls DoSearch, which only asks the table to reload; the
                    // table then reads the current SearchModel through OnSearch.
                    __builder3.OpenComponent<BootstrapBlazor.Components.Button>(63);
                    __builder3.AddAttribute(64, "Color", global::BootstrapBlazor.Components.Color.Primary);
                    __builder3.AddAttribute(65, "Icon", "fa fa-search");
                    __builder3.AddAttribute(66, "Text", (string)WtmBlazor.Localizer["Sys.Search"]);
                    __builder3.AddAttribute(67, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DoSearch));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(68, "\r\n\r\n\r\n\r\n");
            // Result table of view rows: paged, bordered, with a fixed header and a footer.
            __builder.OpenComponent<BootstrapBlazor.Components.Table<WTM_BILLING_LIST_View>>(69);
            // OnQueryAsync is the table's only data source: every page change, sort, filter or
            // QueryAsync call runs OnSearch.
            __builder.AddAttribute(70, "OnQueryAsync", new System.Func<BootstrapBlazor.Components.QueryPageOptions, System.Threading.Tasks.Task<BootstrapBlazor.Components.QueryData<WTM_BILLING_LIST_View>>>(OnSearch));
            __builder.AddAttribute(71, "IsPagination", true);
            __builder.AddAttribute(72, "IsStriped", false);
            __builder.AddAttribute(73, "IsBordered", true);
            __builder.AddAttribute(74, "ShowRefresh", false);
            __builder.AddAttribute(75, "ShowColumnList", true);
            // FixedMultipleColumn keeps the selection column fixed along with the columns marked
            // Fixed during horizontal scrolling.
            __builder.AddAttribute(76, "FixedMultipleColumn", true);
            __builder.AddAttribute(77, "IsFixedHeader", true);
            // The footer must be enabled for FooterTemplate below to render.
            __builder.AddAttribute(78, "ShowFooter", true);
            __builder.AddAttribute(79, "Height", (int?)500);
            __builder.AddAttribute(80, "ShowToolbar", true);
            // Multiple selection fills dataTable.SelectedRows, which OnExportClick and
            // OnBatchDeleteClick read.
            __builder.AddAttribute(81, "IsMultipleSelect", true);
            __builder.AddAttribute(82, "ShowExtendButtons", true);
            __builder.AddAttribute(82, "ExtendButtonColumnWidth", 260);
            // The built-in add, edit and delete buttons are turned off, so every action comes from
            // the toolbar and row templates below; the extend column is 260 wide to fit up to four
            // row buttons.
            __builder.AddAttribute(83, "ShowDefaultButtons", false);
            __builder.AddAttribute(84, "ShowExtendEditButton", false);
            __builder.AddAttribute(85, "ShowExtendDeleteButton", false);
            __builder.AddAttribute(86, "style", "margin-top:10px;");
            // Each column binds one property of the row view through Field, FieldChanged and
            // FieldExpression; the expression gives the table the property it sorts and filters
            // on.
            __builder.AddAttribute(87, "TableColumns", (Microsoft.AspNetCore.Components.RenderFragment<WTM_BILLING_LIST_View>)((context) => (__builder2) => {
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, string>>(88);
                __builder2.AddAttribute(88, "Text", "客户缩线客户");
                // Fixed keeps this first column visible while the wider table scrolls sideways.
                __builder2.AddAttribute(89, "Fixed", true);
                __builder2.AddAttribute(90, "Width", (int?)300);
                __builder2.AddAttribute(91, "Sortable", true);
                __builder2.AddAttribute(92, "Filterable", true);
                __builder2.AddAttribute(93, "Field", context.CustomAllName_view);
                __builder2.AddAttribute(94, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.CustomAllName_view = __value, context.CustomAllName_view));
                __builder2.AddAttribute(95, "FieldExpression", (Expression<Func<string>>)(() => context.CustomAllName_view));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(96, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, string>>(97);
                __builder2.AddAttribute(97, "Text", "合同名称");
                __builder2.AddAttribute(98, "Width", (int?)300);
                __builder2.AddAttribute(99, "Sortable", true);
                __builder2.AddAttribute(100, "Filterable", true);
                __builder2.AddAttribute(101, "Field", context.ContractName_view);
                __builder2.AddAttribute(102, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.ContractName_view = __value, context.ContractName_view));
                __builder2.AddAttribute(103, "FieldExpression", (Expression<Func<string>>)(() => context.ContractName_view));
                // Custom cell for the contract name: the value sits in a clickable div that opens
                // the same detail dialog as the Details row button, passing the row the cell
                // belongs to.
                __builder2.AddAttribute(104, "Template", (Microsoft.AspNetCore.Components.RenderFragment<BootstrapBlazor.Components.TableColumnContext<WTM_BILLING_LIST_View, string>>)((value) => (__builder3) => {
                    __builder3.OpenElement(105, "div");
                    __builder3.AddAttribute(106, "class", "text-primary");
                    __builder3.AddAttribute(107, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnDetailsClick(value.Row)));
                    __builder3.AddContent(108, value.Value);
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(109, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, string>>(110);
                __builder2.AddAttribute(110, "Text", "开票区域");
                __builder2.AddAttribute(111, "Width", (int?)100);
                __builder2.AddAttribute(112, "Sortable", true);
                __builder2.AddAttribute(113, "Field", context.AreaName_view);
                __builder2.AddAttribute(114, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.AreaName_view = __value, context.AreaName_view));
                __builder2.AddAttribute(115, "FieldExpression", (Expression<Func<string>>)(() => context.AreaName_view));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(116, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, string>>(117);
                __builder2.AddAttribute(117, "Text", "区域项目");
                __builder2.AddAttribute(118, "Width", (int?)100);
                __builder2.AddAttribute(119, "Sortable", true);
                __builder2.AddAttribute(120, "Field", context.ProjectName_view);
                __builder2.AddAttribute(121, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.ProjectName_view = __value, context.ProjectName_view));
                __builder2.AddAttribute(122, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectName_view));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(123, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, DateTime?>>(124);
                __builder2.AddAttribute(124, "Text", "开票日期");
                // The format string drops the time part, so only the date is shown.
                __builder2.AddAttribute(125, "FormatString", "yyyy-MM-dd");
                __builder2.AddAttribute(126, "Width", (int?)100);
                __builder2.AddAttribute(127, "Sortable", true);
                __builder2.AddAttribute(128, "Filterable", true);
                __builder2.AddAttribute(129, "Field", context.BillingDate);
                __builder2.AddAttribute(130, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.BillingDate = __value, context.BillingDate));
                __builder2.AddAttribute(131, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.BillingDate));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(132, "\r\n        ");
                // The amount column has no sort or filter flags; its values are what the footer
                // totals add up.
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, decimal?>>(133);
                __builder2.AddAttribute(133, "Text", "开票金额");
                __builder2.AddAttribute(134, "Width", (int?)100);
                __builder2.AddAttribute(135, "Field", context.BillingAmount);
                __builder2.AddAttribute(136, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.BillingAmount = __value, context.BillingAmount));
                __builder2.AddAttribute(137, "FieldExpression", (Expression<Func<decimal?>>)(() => context.BillingAmount));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(138, "\r\n        ");
                // This column shows ReceivedDate, formatted as a date only.
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, DateTime?>>(139);
                __builder2.AddAttribute(139, "Text", "签约日期");
                __builder2.AddAttribute(140, "FormatString", "yyyy-MM-dd");
                __builder2.AddAttribute(141, "Width", (int?)100);
                __builder2.AddAttribute(142, "Sortable", true);
                __builder2.AddAttribute(143, "Filterable", true);
                __builder2.AddAttribute(144, "Field", context.ReceivedDate);
                __builder2.AddAttribute(145, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.ReceivedDate = __value, context.ReceivedDate));
                __builder2.AddAttribute(146, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.ReceivedDate));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(147, "\r\n        ");
                // Shown as plain text; neither sortable nor filterable.
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, string>>(148);
                __builder2.AddAttribute(148, "Text", "账期");
                __builder2.AddAttribute(149, "Width", (int?)100);
                __builder2.AddAttribute(150, "Field", context.AccountCycle);
                __builder2.AddAttribute(151, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.AccountCycle = __value, context.AccountCycle));
                __builder2.AddAttribute(152, "FieldExpression", (Expression<Func<string>>)(() => context.AccountCycle));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(153, "\r\n        ");
                // Enum-typed status columns can be sorted but not filtered.
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, ReceivedStatusEnum?>>(154);
                __builder2.AddAttribute(154, "Text", "回款状态");
                __builder2.AddAttribute(155, "Width", (int?)100);
                __builder2.AddAttribute(156, "Sortable", true);
                __builder2.AddAttribute(157, "Field", context.ReceivedStatus);
                __builder2.AddAttribute(158, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.ReceivedStatus = __value, context.ReceivedStatus));
                __builder2.AddAttribute(159, "FieldExpression", (Expression<Func<ReceivedStatusEnum?>>)(() => context.ReceivedStatus));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(160, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<WTM_BILLING_LIST_View, CheckStatusEnum?>>(161);
                __builder2.AddAttribute(161, "Text", "审核状态");
                __builder2.AddAttribute(162, "Width", (int?)100);
                __builder2.AddAttribute(163, "Sortable", true);
                __builder2.AddAttribute(164, "Field", context.CheckStatus);
                __builder2.AddAttribute(165, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => context.CheckStatus = __value, context.CheckStatus));
                __builder2.AddAttribute(166, "FieldExpression", (Expression<Func<CheckStatusEnum?>>)(() => context.CheckStatus));
                __builder2.CloseComponent();
            }
            ));
            // Footer row: one cell spanning six columns holds the two labels, and the next cell
            // holds the two totals stacked in the same order. The colspan decides which column the
            // totals sit under, so adding, removing or reordering columns or the selection column
            // shifts them.
            __builder.AddAttribute(167, "FooterTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Collections.Generic.IEnumerable<WTM_BILLING_LIST_View>>)((context) => (__builder2) => {
                __builder2.OpenElement(168, "tr");
                __builder2.AddMarkupContent(169, "<td colspan=\"6\"><div class=\"d-flex align-items-center justify-content-end\">合计：</div>\r\n                <div class=\"d-flex align-items-center justify-content-end\">不含税金额：</div></td>\r\n            ");
                __builder2.OpenElement(170, "td");
                __builder2.OpenElement(171, "div");
                // Plain total of BillingAmount over the rows the table passes to the footer.
                __builder2.AddContent(172, GetSum(context));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(173, "\r\n                ");
                __builder2.OpenElement(174, "div");
                // Total of the same rows divided by 1.06; see GetSum2 for rounding and empty
                // input.
                __builder2.AddContent(175, GetSum2(context));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Toolbar buttons. Each one needs both the route check and a role whose name equals
            // the literal; FirstOrDefault ... is not null means holding any one matching role is
            // enough. Both checks run every time the toolbar renders.
            __builder.AddAttribute(176, "TableToolbarTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                if (IsAccessable("/api/WTM_BILLING_LIST/Add"))
                {
                    if(UserInfo.Roles.FirstOrDefault(t=>t.RoleName == "超级管理员") is not null)
                    {
                        __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<WTM_BILLING_LIST_View>>(177);
                        __builder2.AddAttribute(178, "Color", global::BootstrapBlazor.Components.Color.Primary);
                        __builder2.AddAttribute(179, "Icon", "fa fa-fw fa-plus");
                        __builder2.AddAttribute(180, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
                        // The toolbar passes the selected rows to this callback; OnCreateClick
                        // opens its dialog regardless of them.
                        __builder2.AddAttribute(181, "OnClickCallback", (global::System.Func<global::System.Collections.Generic.IEnumerable<WTM_BILLING_LIST_View>, System.Threading.Tasks.Task>)(OnCreateClick));
                        __builder2.CloseComponent();
                    }
                }
                if (IsAccessable("/api/WTM_BILLING_LIST/Import"))
                {
                    if(UserInfo.Roles.FirstOrDefault(t=>t.RoleName == "超级管理员") is not null)
                    {
                        __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<WTM_BILLING_LIST_View>>(182);
                        __builder2.AddAttribute(183, "Color", global::BootstrapBlazor.Components.Color.Primary);
                        __builder2.AddAttribute(184, "Icon", "fa fa-fw fa-upload");
                        __builder2.AddAttribute(185, "Text", (string)WtmBlazor.Localizer["Sys.Import"]);
                        __builder2.AddAttribute(186, "OnClickCallback", (global::System.Func<global::System.Collections.Generic.IEnumerable<WTM_BILLING_LIST_View>, System.Threading.Tasks.Task>)(OnImportClick));
                        __builder2.CloseComponent();
                    }
                }
                if (IsAccessable("/api/WTM_BILLING_LIST/ExportExcel"))
                {
                    if(UserInfo.Roles.FirstOrDefault(t=>t.RoleName == "超级管理员") is not null)
                    {
                        __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<WTM_BILLING_LIST_View>>(187);
                        __builder2.AddAttribute(188, "Color", global::BootstrapBlazor.Components.Color.Primary);
                        __builder2.AddAttribute(189, "Icon", "fa fa-fw fa-download");
                        __builder2.AddAttribute(190, "Text", (string)WtmBlazor.Localizer["Sys.Export"]);
                        __builder2.AddAttribute(191, "OnClickCallback", (global::System.Func<global::System.Collections.Generic.IEnumerable<WTM_BILLING_LIST_View>, System.Threading.Tasks.Task>)(OnExportClick));
                        // IsAsync tells the button that the export callback is a task to await, so
                        // it can show a busy state while the download runs.
                        __builder2.AddAttribute(192, "IsAsync", true);
                        __builder2.CloseComponent();
                    }
                }
            }
            ));
            // Row buttons rendered in the extend column; context is the row the buttons act on.
            __builder.AddAttribute(193, "RowButtonTemplate", (Microsoft.AspNetCore.Components.RenderFragment<WTM_BILLING_LIST_View>)((context) => (__builder2) => {
                __builder2.OpenElement(194, "div");
                __builder2.AddAttribute(195, "style", "padding-right:10px;");
                // Edit and payment maintenance both require the Edit route plus the role, and both
                // open dialogs keyed by the row ID.
                if (IsAccessable("/api/WTM_BILLING_LIST/Edit"))
                {
                    if(UserInfo.Roles.FirstOrDefault(t=>t.RoleName == "超级管理员") is not null)
                    {
                        __builder2.OpenComponent<BootstrapBlazor.Components.TableCellButton>(196);
                        __builder2.AddAttribute(197, "Size", global::BootstrapBlazor.Components.Size.ExtraSmall);
                        __builder2.AddAttribute(198, "Color", global::BootstrapBlazor.Components.Color.Success);
                        __builder2.AddAttribute(199, "Icon", "fa fa-edit");
                        __builder2.AddAttribute(200, "Text", (string)WtmBlazor.Localizer["Sys.Edit"]);
                        __builder2.AddAttribute(201, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnEditClick(context)));
                        __builder2.CloseComponent();
                    }
                }
                if (IsAccessable("/api/WTM_BILLING_LIST/Edit"))
                {
                    if(UserInfo.Roles.FirstOrDefault(t=>t.RoleName == "超级管理员") is not null)
                    {
                        __builder2.OpenComponent<BootstrapBlazor.Components.TableCellButton>(202);
                        __builder2.AddAttribute(203, "Size", global::BootstrapBlazor.Components.Size.ExtraSmall);
                        __builder2.AddAttribute(204, "Color", global::BootstrapBlazor.Components.Color.Warning);
                        __builder2.AddAttribute(205, "Icon", "fa fa-edit");
                        __builder2.AddAttribute(206, "Text", "回款维护");
                        __builder2.AddAttribute(207, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnEditReceivedClick(context)));
                        __builder2.CloseComponent();
                    }
                }
                // Delete needs only the BatchDelete route, with no role check. The pop-up asks for
                // confirmation, and OnDeleteClick runs only after the user confirms.
                if (IsAccessable("/api/WTM_BILLING_LIST/BatchDelete"))
                {
                    __builder2.OpenComponent<BootstrapBlazor.Components.PopConfirmButton>(208);
                    __builder2.AddAttribute(209, "Icon", "fa fa-trash");
                    __builder2.AddAttribute(210, "Text", (string)WtmBlazor.Localizer["Sys.Delete"]);
                    __builder2.AddAttribute(211, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
                    __builder2.AddAttribute(212, "Color", global::BootstrapBlazor.Components.Color.Danger);
                    __builder2.AddAttribute(213, "Size", global::BootstrapBlazor.Components.Size.ExtraSmall);
                    __builder2.AddAttribute(214, "Content", (string)WtmBlazor.Localizer["Sys.DeleteConfirm"]);
                    __builder2.AddAttribute(215, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                    __builder2.AddAttribute(216, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.Delete"]);
                    __builder2.AddAttribute(217, "ConfirmButtonColor", global::BootstrapBlazor.Components.Color.Danger);
                    __builder2.CloseComponent();
                }
                // Details needs only the detail route and opens a read-only dialog for the row.
                if (IsAccessable("/api/WTM_BILLING_LIST/{id}"))
                {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableCellButton>(218);
                    __builder2.AddAttribute(219, "Size", global::BootstrapBlazor.Components.Size.ExtraSmall);
                    __builder2.AddAttribute(220, "Color", global::BootstrapBlazor.Components.Color.Info);
                    __builder2.AddAttribute(221, "Icon", "fa fa-info");
                    __builder2.AddAttribute(222, "Text", (string)WtmBlazor.Localizer["Sys.Details"]);
                    __builder2.AddAttribute(223, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnDetailsClick(context)));
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
            }
            ));
            // Stores the table instance after render so handlers can call QueryAsync and read
            // SelectedRows.
            __builder.AddComponentReferenceCapture(224, (__value) => {
                this.dataTable = (BootstrapBlazor.Components.Table<WTM_BILLING_LIST_View>)__value;
            }
            );
            __builder.CloseComponent();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Returns 0 for an empty sequence; otherwise Enumerable.Sum over decimal? skips null
        /// amounts. Rows of 100, null and 50 give 150, and an all-null set gives 0, never null.
        /// items must be non-null because Any is called on it directly.
        /// </summary>
        static decimal? GetSum(IEnumerable<WTM_BILLING_LIST_View> items)
        {
            if (!items.Any())
            {
                return 0;
            }

            return items.Sum(i => i.BillingAmount);
        }
        /// <summary>
        /// Totals BillingAmount with nulls counted as 0, divides by 1.06 and rounds to two
        /// decimals. Null or empty input returns null, so the footer cell stays blank instead of
        /// showing 0; a non-empty set whose amounts sum to 0 returns 0. Example: 106 and 53 sum to
        /// 159, and 159 / 1.06 = 150.00.
        /// </summary>
        static decimal? GetSum2(IEnumerable<WTM_BILLING_LIST_View> items)
        {
            decimal? result = null; // 初始为null，因为集合可能为空

            if (items != null && items.Any()) // 检查是否为null且不为空
            {
                decimal sum = items.Sum(i => i.BillingAmount ?? 0);
                if (sum != 0)
                {
                    // decimal.Round without a mode uses banker's rounding: a single 100 gives
                    // 94.339622... and rounds to 94.34, while an exact midpoint goes to the even
                    // digit.
                    result = decimal.Round(sum / 1.06m, 2);
                }
                else
                {
                    result = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Form instance that SyncContract refills for each row to carry the entity into PostsForm;
        /// it is not rendered on the page.
        /// </summary>
        BootstrapBlazor.Components.ValidateForm? vform { get; set; }
        /// <summary>
        /// Injected JS runtime that OnInitializedAsync uses to call the page-level setTabTitle
        /// function.
        /// </summary>
        [Inject]
        IJSRuntime? jsRuntime { get; set; }

        #endregion
        /// <summary>
        /// Option lists for the filter selects. They start empty so that the first render, which
        /// can happen while OnInitializedAsync is still awaiting, gets non-null Items.
        /// </summary>
        List<SelectedItem>? AllWTM_CONTRACTs = new List<SelectedItem>();
        List<SelectedItem>? AllWTM_CUSTOMs = new List<SelectedItem>();
        List<SelectedItem>? AllWTM_PROJECTs = new List<SelectedItem>();
        List<SelectedItem>? AllWTM_AREAs = new List<SelectedItem>();
        List<SelectedItem>? AllFrameworkUsers = new List<SelectedItem>();
        /// <summary>
        /// View model that SyncContract replaces with a new instance for each row it posts.
        /// </summary>
        WTM_BILLING_LISTVM Model = new WTM_BILLING_LISTVM();
        /// <summary>
        /// Rows that SyncContract posts one by one; it starts empty, and SyncContract returns
        /// without doing anything while it is empty.
        /// </summary>
        public List<WTM_BILLING_LIST_View> list = new List<WTM_BILLING_LIST_View>();

        /// <summary>
        /// Loads the five option lists one after another with GET calls to the billing controller,
        /// each awaited before the next, then sets the browser tab title. The localized "all" text
        /// is passed along with each items request.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AllWTM_CONTRACTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CONTRACTs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_CUSTOMs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_AREAs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_PROJECTs", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetFrameworkUsers", WalkingTec.Mvvm.Core.HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            // The JS call result is discarded, so initialization continues without waiting for the
            // tab title to change; jsRuntime is expected to be injected by now.
            _ = jsRuntime!.InvokeVoidAsync("setTabTitle", "开票信息");
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// One searcher instance is shared by the filter bindings, OnSearch and the export
        /// fallback. An export with no rows selected therefore uses whatever filters are currently
        /// set, even if Search has not been pressed since they changed.
        /// </summary>
        private WTM_BILLING_LISTSearcher SearchModel = new WTM_BILLING_LISTSearcher();
        /// <summary>
        /// Hands the table's paging and sort options, together with SearchModel, to StartSearch for
        /// the Search endpoint, and returns its QueryData to the table.
        /// </summary>
        private async Task<QueryData<WTM_BILLING_LIST_View>> OnSearch(BootstrapBlazor.Components.QueryPageOptions opts)
        {
            return await StartSearch<WTM_BILLING_LIST_View>("/api/WTM_BILLING_LIST/Search", SearchModel, opts);
        }
        /// <summary>
        /// QueryAsync is not awaited, so DoSearch returns at once; if the table has not been
        /// captured yet, nothing happens.
        /// </summary>
        private void DoSearch()
        {
            dataTable?.QueryAsync();
        }

        /// <summary>
        /// Opens the create dialog and re-queries only when the dialog reports Yes, so cancelling
        /// leaves the current page as it is.
        /// </summary>
        private async Task OnCreateClick(IEnumerable<WTM_BILLING_LIST_View> items)
        {
            var menuDialogResult = await this.OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"]);
            if (DialogResult.Yes == menuDialogResult)
            {
                await dataTable!.QueryAsync();
            }
        }

        private async Task OnEditClick(WTM_BILLING_LIST_View item)
        {
            // The lambda sets the dialog's id parameter to the row's ID as a string; the table
            // reloads only on a Yes result.
            var menuDialogResult = await this.OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString());
            if (DialogResult.Yes == menuDialogResult)
            {
                await dataTable!.QueryAsync();
            }
        }

        private async Task OnEditReceivedClick(WTM_BILLING_LIST_View item)
        {
            // Same flow as editing, but opens the EditReceived dialog under the literal title used
            // by the row button.
            var menuDialogResult = await this.OpenDialog<EditReceived>("回款维护", x => x.id == item.ID.ToString());
            if (DialogResult.Yes == menuDialogResult)
            {
                await dataTable!.QueryAsync();
            }
        }

        private async Task OnDetailsClick(WTM_BILLING_LIST_View item)
        {
            // The dialog result is discarded and the table is not reloaded, since viewing details
            // changes no data.
            _ = await this.OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
        }

        /// <summary>
        /// Posts the IDs of every selected row to the batchdelete endpoint and then reloads the
        /// table; with no rows selected it only shows an information toast asking for at least one
        /// row.
        /// </summary>
        private async Task OnBatchDeleteClick()
        {
            if (dataTable?.SelectedRows is { } && dataTable.SelectedRows.Any())
            {
                await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_BILLING_LIST/batchdelete", s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s.ToString()]);
                await dataTable!.QueryAsync();
            }
            else
            {
                await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
            }
        }

        private async Task OnDeleteClick(WTM_BILLING_LIST_View item)
        {
            // Deletes a single row by sending a one-element ID list to the same batchdelete
            // endpoint used for bulk deletes, then reloads the table.
            await PostsData(new List<string> { item.ID.ToString() }, "/api/WTM_BILLING_LIST/batchdelete", s => "Sys.OprationSuccess");
            await dataTable!.QueryAsync();
        }

        /// <summary>
        /// Selected rows take priority: with at least one row selected, only their IDs go to
        /// ExportExcelByIds; otherwise ExportExcel receives SearchModel and exports the whole
        /// filtered result. The selection is read from dataTable.SelectedRows.
        /// </summary>
        private async Task OnExportClick(IEnumerable<WTM_BILLING_LIST_View> items)
        {
            if (dataTable?.SelectedRows is { } && dataTable.SelectedRows.Any())
            {
                await Download("/api/WTM_BILLING_LIST/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
            }
            else
            {
                await Download("/api/WTM_BILLING_LIST/ExportExcel", SearchModel);
            }
        }

        /// <summary>
        /// Opens the import dialog and reloads the table when the dialog reports Yes, so imported
        /// rows appear without a manual search.
        /// </summary>
        private async Task OnImportClick(IEnumerable<WTM_BILLING_LIST_View> items)
        {
            var menuDialogResult = await this.OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"]);
            if (DialogResult.Yes == menuDialogResult)
            {
                await dataTable!.QueryAsync();
            }
        }

        /// <summary>
        /// For each row in list it builds a new view model, copies the row's fields into it, wraps
        /// it in a new ValidateForm and posts it to the add endpoint. Each post is awaited, so rows
        /// go out one at a time in list order. A single success toast follows the loop, and a null
        /// or empty list returns silently with no toast.
        /// </summary>
        private async Task SyncContract()
        {
            if (list == null || !list.Any()) return;

            foreach (var item in list)
            {
                // A fresh form and model for every row keep one row's values from carrying over
                // into the next post.
                vform = new ValidateForm();
                Model = new WTM_BILLING_LISTVM();
                // The ID is copied as well, so each add request carries the existing row's key.
                Model.Entity.ID = item.ID;
                Model.Entity.ContractId = item.ContractId;
                Model.Entity.CustomId = item.CustomId;
                Model.Entity.AreaId = item.AreaId;
                Model.Entity.ProjectId = item.ProjectId;
                Model.Entity.ContractAmount = item.ContractAmount;
                Model.Entity.ContractCycle = item.ContractCycle;
                Model.Entity.ProjectManageId = item.ProjectManageId;
                Model.Entity.MarkManageId = item.MarkManageId;
                Model.Entity.BillingCycle = item.BillingCycle;
                Model.Entity.BillingAmount = item.BillingAmount;
                Model.Entity.BillingDate = item.BillingDate;
                Model.Entity.ReceivedStatus = item.ReceivedStatus;
                Model.Entity.ReceivedDate = item.ReceivedDate;
                Model.Entity.CheckStatus = item.CheckStatus;

                // PostsForm takes the entity to send from vform.Model, so the model must be
                // attached before the call.
                vform.Model = Model;
                await PostsForm(vform, $"/api/WTM_BILLING_LIST/add");
            }
            await WtmBlazor.Toast.Success(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.OprationSuccess"]);
        }
    }
}

#pragma warning restore 1591
