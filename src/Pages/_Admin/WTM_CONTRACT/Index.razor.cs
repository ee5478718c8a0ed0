/*
 * Renders the contract list page: a search form bound to a WTM_CONTRACTSearcher, a paged table of
 * WTM_CONTRACT_View rows with a two-line amount footer, and toolbar and per-row buttons. On
 * initialization the four dropdown lists are loaded from the API. The table then calls OnSearch,
 * which sends the current SearchModel with the table's paging options to the search endpoint. The
 * create, edit and import handlers reload the table only when their dialog returns Yes, while
 * delete reloads after posting. Every handler that reloads the table or reads selections goes
 * through dataTable, which the reference capture sets when the table renders. SyncContract posts
 * each entry of the public list to the add endpoint, one at a time.
 */
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT
{
	/// <summary>
	/// 合同管理首页
	/// </summary>
	[ActionDescription("合同管理", "wtmProject.Controllers,WTM_CONTRACT")]
	[Route("/_Admin/WTM_CONTRACT")]
	public class Index : BasePage
	{
		#region Fields
		/// <summary>
		/// 合同列表组件
		/// </summary>
		private Table<WTM_CONTRACT_View> dataTable;
		/// <summary>
		/// 搜索模型
		/// </summary>
		private WTM_CONTRACTSearcher SearchModel = new WTM_CONTRACTSearcher();
		/// <summary>
		/// 客户列表
		/// </summary>
		private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
		/// <summary>
		/// 区域负责人列表
		/// </summary>
		private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
		/// <summary>
		/// 项目列表
		/// </summary>
		private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();
		/// <summary>
		/// 工作区域列表
		/// </summary>
		private List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();

		/// <summary>
		/// 表单组件
		/// </summary>
		private ValidateForm vform { get; set; }
		/// <summary>
		/// 子明细合计
		/// </summary>
		private static decimal? GetSum(IEnumerable<WTM_CONTRACT_View> items)
		{
			// Null or empty input yields 0, so the footer's first line shows 0 rather than staying
			// blank when there are no rows.
			if (items != null && items.Any())
			{
				// A row with no ContractAmount counts as 0; for example, amounts 100, null and 50
				// give 150. The total covers only the rows the table footer passes in.
				return items.Sum(i => i.ContractAmount.HasValue ? i.ContractAmount : 0);
			}
			return 0;
		}

		/// <summary>
		/// 子明细合计
		/// </summary>
		/// <param name="items"></param>
		private static decimal? GetSum2(IEnumerable<WTM_CONTRACT_View> items)
		{
			// Starts as null and stays null when items is null or empty, so unlike GetSum the
			// second footer line renders blank when there are no rows.
			decimal? number = null;
			if (items != null && items.Any())
			{
				// Missing amounts count as decimal.Zero, giving a non-nullable total so the
				// division below works on a plain decimal.
				var Result = items.Sum(i => i.ContractAmount.HasValue ? i.ContractAmount.Value : decimal.Zero);
				// A zero total skips the division and reports 0 directly.
				if (Result != 0)
				{
					// Divides the total by 1.06 and rounds to two places using decimal.Round's
					// default midpoint-to-even rule. For example, a total of 100 gives 94.3396...,
					// which becomes 94.34, and 1060 gives 1000. Negative totals are divided the
					// same way.
					number = decimal.Round(Result / 1.06m, 2);
				}
				else
				{
					number = 0;
				}
			}
			return number;
		}

		#endregion Methods

		#region Private Methods

		/// <summary>
		/// Injected by the framework before initialization; used only for the tab-title call in
		/// OnInitializedAsync.
		/// </summary>
		[Inject]
		private IJSRuntime jsRuntime { get; set; }
		#endregion

		/// <summary>
		/// 页面布局
		/// </summary>
		/// <param name="builder"></param>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The search form's Model is SearchModel, so each input below writes straight into the
			// searcher as the user edits it, and any query reads whatever values are there at that
			// moment. The integer arguments are render sequence numbers that Blazor's diff uses to
			// match elements between renders, so each must stay fixed for its position in the
			// code.
			builder.OpenComponent<ValidateForm>(0);
			builder.AddAttribute(1, "Model", SearchModel);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(formBuilder =>
			{
				formBuilder.OpenComponent<Row>(3);
				// Lays the filter inputs out two per row, inline.
				formBuilder.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
				formBuilder.AddAttribute(5, "RowType", RowType.Inline);
				formBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
				{
					// Customer filter. Value, ValueChanged and ValueExpression together form the
					// two-way binding: the value shown, the setter run on change, and the
					// expression that identifies the bound field to the form.
					rowBuilder.OpenComponent<Select<Guid?>>(7);
					rowBuilder.AddAttribute(8, "Items", AllWTM_CUSTOMs);
					rowBuilder.AddAttribute(9, "ShowSearch", true);
					rowBuilder.AddAttribute(10, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
					rowBuilder.AddAttribute(11, "Value", SearchModel.CustomId);
					rowBuilder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, v => SearchModel.CustomId = v));
					rowBuilder.AddAttribute(13, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.CustomId));
					rowBuilder.CloseComponent();

					// Filter on MarkManageId, with choices from AllFrameworkUsers.
					rowBuilder.OpenComponent<Select<Guid?>>(14);
					rowBuilder.AddAttribute(15, "Items", AllFrameworkUsers);
					rowBuilder.AddAttribute(16, "ShowSearch", true);
					rowBuilder.AddAttribute(17, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
					rowBuilder.AddAttribute(18, "Value", SearchModel.MarkManageId);
					rowBuilder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, v => SearchModel.MarkManageId = v));
					rowBuilder.AddAttribute(20, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.MarkManageId));
					rowBuilder.CloseComponent();

					// Free-text filter on ContractName.
					rowBuilder.OpenComponent<BootstrapInput<string>>(21);
					rowBuilder.AddAttribute(22, "Value", SearchModel.ContractName);
					rowBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, v => SearchModel.ContractName = v));
					rowBuilder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.ContractName));
					rowBuilder.CloseComponent();

					// Sign-date range filter; each change replaces SearchModel.SignDate with the
					// whole DateRange value.
					rowBuilder.OpenComponent<WTDateRange>(25);
					rowBuilder.AddAttribute(26, "Value", SearchModel.SignDate);
					rowBuilder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<DateRange>(this, v => SearchModel.SignDate = v));
					rowBuilder.AddAttribute(28, "ValueExpression", (Expression<Func<DateRange>>)(() => SearchModel.SignDate));
					rowBuilder.CloseComponent();

					// Project filter. This multi-select has a string value type, so the chosen
					// project items are held together in the single SelectedItemsID string.
					rowBuilder.OpenComponent<MultiSelect<string>>(29);
					rowBuilder.AddAttribute(30, "Items", AllWTM_PROJECTs);
					rowBuilder.AddAttribute(31, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
					rowBuilder.AddAttribute(32, "Value", SearchModel.SelectedItemsID);
					rowBuilder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, v => SearchModel.SelectedItemsID = v));
					rowBuilder.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.SelectedItemsID));
					rowBuilder.CloseComponent();

					// Area filter with choices from AllWTM_AREAs, bound to SearchModel.AreaId.
					rowBuilder.OpenComponent<Select<Guid?>>(35);
					rowBuilder.AddAttribute(36, "Items", AllWTM_AREAs);
					rowBuilder.AddAttribute(37, "ShowSearch", true);
					rowBuilder.AddAttribute(38, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
					rowBuilder.AddAttribute(39, "Value", SearchModel.AreaId);
					rowBuilder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, v => SearchModel.AreaId = v));
					rowBuilder.AddAttribute(41, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.AreaId));
					rowBuilder.CloseComponent();

					// The search button does not submit the form; its click runs DoSearch, which
					// asks the table to query again with the current SearchModel.
					rowBuilder.OpenComponent<Button>(42);
					rowBuilder.AddAttribute(43, "Color", Color.Primary);
					rowBuilder.AddAttribute(44, "Icon", "fa fa-search");
					rowBuilder.AddAttribute(45, "Text", (string)WtmBlazor.Localizer["Sys.Search"]);
					rowBuilder.AddAttribute(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(DoSearch)));
					rowBuilder.CloseComponent();
				}));
				formBuilder.CloseComponent();
			}));
			builder.CloseComponent();

			// Rows come only from OnQueryAsync, which the table calls with its paging, sorting and
			// filter options whenever it needs data.
			builder.OpenComponent<Table<WTM_CONTRACT_View>>(47);
			builder.AddAttribute(48, "OnQueryAsync", new Func<QueryPageOptions, Task<QueryData<WTM_CONTRACT_View>>>(OnSearch));
			builder.AddAttribute(49, "IsPagination", true);
			builder.AddAttribute(50, "IsStriped", false);
			builder.AddAttribute(51, "IsBordered", true);
			builder.AddAttribute(52, "ShowRefresh", false);
			builder.AddAttribute(53, "FixedMultipleColumn", true);
			builder.AddAttribute(54, "IsFixedHeader", true);
			builder.AddAttribute(55, "ShowFooter", true);
			builder.AddAttribute(56, "Height", (int?)500);
			builder.AddAttribute(57, "ShowColumnList", true);
			builder.AddAttribute(58, "ShowToolbar", true);
			// Multiple selection adds the row checkboxes whose SelectedRows drive batch delete and
			// export by IDs.
			builder.AddAttribute(59, "IsMultipleSelect", true);
			builder.AddAttribute(60, "ShowExtendButtons", true);
			builder.AddAttribute(60, "ExtendButtonColumnWidth", 180);
			// The table's built-in add, edit and delete buttons are hidden; the toolbar and row
			// templates below supply the buttons instead, each under its own access checks.
			builder.AddAttribute(61, "ShowDefaultButtons", false);
			builder.AddAttribute(62, "ShowExtendEditButton", false);
			builder.AddAttribute(63, "ShowExtendDeleteButton", false);
			builder.AddAttribute(64, "style", "margin-top:10px;");
			// Column definitions built against a context row. The Field, FieldChanged and
			// FieldExpression triple tells the table which property each column shows, sorts and
			// filters on.
			builder.AddAttribute(65, "TableColumns", (RenderFragment<WTM_CONTRACT_View>)(context => columnBuilder =>
			{
				// Year column. This column and the customer name column are fixed in place when
				// the table scrolls sideways.
				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(66);
				columnBuilder.AddAttribute(67, "Width", (int?)100);
				columnBuilder.AddAttribute(68, "Sortable", true);
				columnBuilder.AddAttribute(69, "Filterable", true);
				columnBuilder.AddAttribute(70, "Fixed", true);
				columnBuilder.AddAttribute(71, "Field", context.Year);
				columnBuilder.AddAttribute(72, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.Year = v));
				columnBuilder.AddAttribute(73, "FieldExpression", (Expression<Func<string>>)(() => context.Year));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(74);
				columnBuilder.AddAttribute(75, "Width", (int?)300);
				columnBuilder.AddAttribute(76, "Sortable", true);
				columnBuilder.AddAttribute(77, "Filterable", true);
				columnBuilder.AddAttribute(78, "Fixed", true);
				columnBuilder.AddAttribute(79, "Field", context.CustomAllName_view);
				columnBuilder.AddAttribute(80, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.CustomAllName_view = v));
				columnBuilder.AddAttribute(81, "FieldExpression", (Expression<Func<string>>)(() => context.CustomAllName_view));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(82);
				columnBuilder.AddAttribute(83, "Width", (int?)100);
				columnBuilder.AddAttribute(84, "Sortable", true);
				columnBuilder.AddAttribute(85, "Field", context.AreaName_view);
				columnBuilder.AddAttribute(86, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.AreaName_view = v));
				columnBuilder.AddAttribute(87, "FieldExpression", (Expression<Func<string>>)(() => context.AreaName_view));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(88);
				columnBuilder.AddAttribute(89, "Width", (int?)100);
				columnBuilder.AddAttribute(90, "Sortable", true);
				columnBuilder.AddAttribute(91, "Field", context.ProjectName_view);
				columnBuilder.AddAttribute(92, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.ProjectName_view = v));
				columnBuilder.AddAttribute(93, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectName_view));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(94);
				columnBuilder.AddAttribute(95, "Width", (int?)300);
				columnBuilder.AddAttribute(96, "Sortable", true);
				columnBuilder.AddAttribute(97, "Filterable", true);
				columnBuilder.AddAttribute(98, "Field", context.ContractName);
				columnBuilder.AddAttribute(99, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.ContractName = v));
				columnBuilder.AddAttribute(100, "FieldExpression", (Expression<Func<string>>)(() => context.ContractName));
				// Replaces the plain contract name text with a clickable div that opens the
				// details dialog for that row, the same dialog the row's Details button opens.
				// This click path has no IsAccessable check of its own.
				columnBuilder.AddAttribute(101, "Template", (RenderFragment<TableColumnContext<WTM_CONTRACT_View, string>>)(value => cellBuilder =>
				{
					cellBuilder.OpenElement(102, "div");
					cellBuilder.AddAttribute(103, "class", "text-primary");
					cellBuilder.AddAttribute(104, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(value.Row)));
					cellBuilder.AddContent(105, value.Value);
					cellBuilder.CloseElement();
				}));
				columnBuilder.CloseComponent();

				// Sign date is shown as yyyy-MM-dd.
				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, DateTime?>>(106);
				columnBuilder.AddAttribute(107, "Width", (int?)150);
				columnBuilder.AddAttribute(108, "FormatString", "yyyy-MM-dd");
				columnBuilder.AddAttribute(109, "Sortable", true);
				columnBuilder.AddAttribute(110, "Filterable", true);
				columnBuilder.AddAttribute(111, "Field", context.SignDate);
				columnBuilder.AddAttribute(112, "FieldChanged", EventCallback.Factory.Create<DateTime?>(this, v => context.SignDate = v));
				columnBuilder.AddAttribute(113, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.SignDate));
				columnBuilder.CloseComponent();

				// ContractAmount is the value that both footer totals are computed from.
				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, decimal?>>(114);
				columnBuilder.AddAttribute(115, "Width", (int?)100);
				columnBuilder.AddAttribute(116, "Field", context.ContractAmount);
				columnBuilder.AddAttribute(117, "FieldChanged", EventCallback.Factory.Create<decimal?>(this, v => context.ContractAmount = v));
				columnBuilder.AddAttribute(118, "FieldExpression", (Expression<Func<decimal?>>)(() => context.ContractAmount));
				columnBuilder.CloseComponent();

				// Refund amount and refund count are string-typed in the view, so they display as
				// given and take part in no footer total.
				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(119);
				columnBuilder.AddAttribute(120, "Width", (int?)100);
				columnBuilder.AddAttribute(121, "Field", context.RefundAmount);
				columnBuilder.AddAttribute(122, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.RefundAmount = v));
				columnBuilder.AddAttribute(123, "FieldExpression", (Expression<Func<string>>)(() => context.RefundAmount));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(124);
				columnBuilder.AddAttribute(125, "Width", (int?)100);
				columnBuilder.AddAttribute(126, "Field", context.RefundCount);
				columnBuilder.AddAttribute(127, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.RefundCount = v));
				columnBuilder.AddAttribute(128, "FieldExpression", (Expression<Func<string>>)(() => context.RefundCount));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(129);
				columnBuilder.AddAttribute(130, "Width", (int?)200);
				columnBuilder.AddAttribute(131, "Sortable", true);
				columnBuilder.AddAttribute(132, "Field", context.Name_view2);
				columnBuilder.AddAttribute(133, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.Name_view2 = v));
				columnBuilder.AddAttribute(134, "FieldExpression", (Expression<Func<string>>)(() => context.Name_view2));
				columnBuilder.CloseComponent();

				columnBuilder.OpenComponent<TableColumn<WTM_CONTRACT_View, string>>(135);
				columnBuilder.AddAttribute(136, "Width", (int?)250);
				columnBuilder.AddAttribute(137, "Sortable", true);
				columnBuilder.AddAttribute(138, "Field", context.Name_view);
				columnBuilder.AddAttribute(139, "FieldChanged", EventCallback.Factory.Create<string>(this, v => context.Name_view = v));
				columnBuilder.AddAttribute(140, "FieldExpression", (Expression<Func<string>>)(() => context.Name_view));
				columnBuilder.CloseComponent();
			}));
			// Footer row: one cell spanning seven columns holds the two labels. The next cell
			// holds two stacked values in the same order, the plain total from GetSum and the
			// divided total from GetSum2, both computed from the rows the table passes as context.
			builder.AddAttribute(141, "FooterTemplate", (RenderFragment<IEnumerable<WTM_CONTRACT_View>>)(context => footerBuilder =>
			{
				footerBuilder.OpenElement(142, "tr");
				footerBuilder.AddMarkupContent(143, "<td colspan=\"7\"><div class=\"d-flex align-items-center justify-content-end\">合计：</div><div class=\"d-flex align-items-center justify-content-end\">不含税金额：</div></td>");
				footerBuilder.OpenElement(144, "td");
				footerBuilder.OpenElement(145, "div");
				footerBuilder.AddContent(146, GetSum(context));
				footerBuilder.CloseElement();
				footerBuilder.OpenElement(147, "div");
				footerBuilder.AddContent(148, GetSum2(context));
				footerBuilder.CloseElement();
				footerBuilder.CloseElement();
				footerBuilder.CloseElement();
			}));
			// Each toolbar button needs both access to its API path and a role whose RoleName
			// equals the fixed literal checked here. If either check fails, that button is not
			// rendered at all.
			builder.AddAttribute(149, "TableToolbarTemplate", (RenderFragment)(toolbarBuilder =>
			{
				if (IsAccessable("/api/WTM_CONTRACT/Add"))
				{
					if (UserInfo.Roles.FirstOrDefault(t => t.RoleName == "超级管理员") != null)
					{
						toolbarBuilder.OpenComponent<TableToolbarButton<WTM_CONTRACT_View>>(150);
						toolbarBuilder.AddAttribute(151, "Color", Color.Primary);
						toolbarBuilder.AddAttribute(152, "Icon", "fa fa-fw fa-plus");
						toolbarBuilder.AddAttribute(153, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
						toolbarBuilder.AddAttribute(154, "OnClickCallback", new Func<IEnumerable<WTM_CONTRACT_View>, Task>(OnCreateClick));
						toolbarBuilder.CloseComponent();
					}
				}
				if (IsAccessable("/api/WTM_CONTRACT/Import"))
				{
					if (UserInfo.Roles.FirstOrDefault(t => t.RoleName == "超级管理员") != null)
					{
						toolbarBuilder.OpenComponent<TableToolbarButton<WTM_CONTRACT_View>>(155);
						toolbarBuilder.AddAttribute(156, "Color", Color.Primary);
						toolbarBuilder.AddAttribute(157, "Icon", "fa fa-fw fa-upload");
						toolbarBuilder.AddAttribute(158, "Text", (string)WtmBlazor.Localizer["Sys.Import"]);
						toolbarBuilder.AddAttribute(159, "OnClickCallback", new Func<IEnumerable<WTM_CONTRACT_View>, Task>(OnImportClick));
						toolbarBuilder.CloseComponent();
					}
				}
				if (IsAccessable("/api/WTM_CONTRACT/ExportExcel"))
				{
					if (UserInfo.Roles.FirstOrDefault(t => t.RoleName == "超级管理员") != null)
					{
						// IsAsync is set only on this toolbar button, whose callback awaits a file
						// download.
						toolbarBuilder.OpenComponent<TableToolbarButton<WTM_CONTRACT_View>>(160);
						toolbarBuilder.AddAttribute(161, "Color", Color.Primary);
						toolbarBuilder.AddAttribute(162, "Icon", "fa fa-fw fa-download");
						toolbarBuilder.AddAttribute(163, "Text", (string)WtmBlazor.Localizer["Sys.Export"]);
						toolbarBuilder.AddAttribute(164, "OnClickCallback", new Func<IEnumerable<WTM_CONTRACT_View>, Task>(OnExportClick));
						toolbarBuilder.AddAttribute(165, "IsAsync", true);
						toolbarBuilder.CloseComponent();
					}
				}
			}));
			// Per-row buttons: Edit and Delete need both path access and the role check, while
			// Details needs only access to its path.
			builder.AddAttribute(166, "RowButtonTemplate", (RenderFragment<WTM_CONTRACT_View>)(context => buttonBuilder =>
			{
				buttonBuilder.OpenElement(167, "div");
				buttonBuilder.AddAttribute(168, "style", "padding-right:10px;");
				if (IsAccessable("/api/WTM_CONTRACT/Edit"))
				{
					if (UserInfo.Roles.FirstOrDefault(t => t.RoleName == "超级管理员") != null)
					{
						buttonBuilder.OpenComponent<TableCellButton>(169);
						buttonBuilder.AddAttribute(170, "Size", Size.ExtraSmall);
						buttonBuilder.AddAttribute(171, "Color", Color.Success);
						buttonBuilder.AddAttribute(172, "Icon", "fa fa-edit");
						buttonBuilder.AddAttribute(173, "Text", (string)WtmBlazor.Localizer["Sys.Edit"]);
						buttonBuilder.AddAttribute(174, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditClick(context)));
						buttonBuilder.CloseComponent();
					}
				}
				if (IsAccessable("/api/WTM_CONTRACT/{id}"))
				{
					buttonBuilder.OpenComponent<TableCellButton>(175);
					buttonBuilder.AddAttribute(176, "Size", Size.ExtraSmall);
					buttonBuilder.AddAttribute(177, "Color", Color.Info);
					buttonBuilder.AddAttribute(178, "Icon", "fa fa-info");
					buttonBuilder.AddAttribute(179, "Text", (string)WtmBlazor.Localizer["Sys.Details"]);
					buttonBuilder.AddAttribute(180, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(context)));
					buttonBuilder.CloseComponent();
				}
				if (IsAccessable("/api/WTM_CONTRACT/BatchDelete"))
				{
					if (UserInfo.Roles.FirstOrDefault(t => t.RoleName == "超级管理员") != null)
					{
						// Delete asks for confirmation first; OnDeleteClick runs only when the
						// user confirms.
						buttonBuilder.OpenComponent<PopConfirmButton>(181);
						buttonBuilder.AddAttribute(182, "Icon", "fa fa-trash");
						buttonBuilder.AddAttribute(183, "Text", (string)WtmBlazor.Localizer["Sys.Delete"]);
						buttonBuilder.AddAttribute(184, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
						buttonBuilder.AddAttribute(185, "Color", Color.Danger);
						buttonBuilder.AddAttribute(186, "Size", Size.ExtraSmall);
						buttonBuilder.AddAttribute(187, "Content", (string)WtmBlazor.Localizer["Sys.DeleteConfirm"]);
						buttonBuilder.AddAttribute(188, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
						buttonBuilder.AddAttribute(189, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.Delete"]);
						buttonBuilder.AddAttribute(190, "ConfirmButtonColor", Color.Danger);
						buttonBuilder.CloseComponent();
					}
				}
				buttonBuilder.CloseElement();
			}));
			// Stores the rendered Table instance in dataTable. DoSearch and the click handlers
			// call QueryAsync and read SelectedRows through it, so they depend on the table having
			// rendered once.
			builder.AddComponentReferenceCapture(191, value => dataTable = (Table<WTM_CONTRACT_View>)value);
			builder.CloseComponent();
		}

		/// <summary>
		/// OnInitializedAsync 方法
		/// </summary>
		/// <returns></returns>
		protected override async Task OnInitializedAsync()
		{
			// The four lookups are awaited one after another. The page renders while they are
			// pending, so each dropdown stays empty until its list is replaced.
			AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
			// Projects and areas are loaded from the billing-list endpoints, not from the contract
			// endpoints.
			AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
			AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BILLING_LIST/GetWTM_AREAs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
			AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);

			// The JS call's task is discarded, so initialization does not wait for it, and a
			// failure there does not stop the base call.
			_ = jsRuntime.InvokeVoidAsync("setTabTitle", "合同信息");
			await base.OnInitializedAsync();
		}

		/// <summary>
		/// 查询方法
		/// </summary>
		/// <param name="opts"></param>
		/// <returns></returns>
		private async Task<QueryData<WTM_CONTRACT_View>> OnSearch(QueryPageOptions opts)
		{
			// Sends the current SearchModel with the table's paging options to the search
			// endpoint. The filters applied are whatever the form holds at query time, whether or
			// not Search was clicked.
			return await StartSearch<WTM_CONTRACT_View>("/api/WTM_CONTRACT/Search", SearchModel, opts);
		}

		/// <summary>
		/// 点击查询按钮方法
		/// </summary>
		private void DoSearch()
		{
			// Re-runs the table's query, which leads back to OnSearch with the current
			// SearchModel.
			dataTable.QueryAsync(null);
		}

		/// <summary>
		/// 点击新建按钮方法
		/// </summary>
		/// <param name="items"></param>
		private async Task OnCreateClick(IEnumerable<WTM_CONTRACT_View> items)
		{
			// The create dialog gets no parameters. The list reloads only when the dialog closes
			// with Yes, so a cancelled dialog leaves the page as it was.
			var result = await OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"], null);
			if (result == DialogResult.Yes)
			{
				await dataTable.QueryAsync(null);
			}
		}

		/// <summary>
		/// 点击编辑按钮方法
		/// </summary>
		/// <param name="item"></param>
		private async Task OnEditClick(WTM_CONTRACT_View item)
		{
			// The expression passes the row's ID, as a string, to the dialog's id member.
			var result = await OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString());
			if (result == DialogResult.Yes)
			{
				await dataTable.QueryAsync(null);
			}
		}

		/// <summary>
		/// 点击详细按钮方法
		/// </summary>
		/// <param name="item"></param>
		private async Task OnDetailsClick(WTM_CONTRACT_View item)
		{
			// The dialog result is ignored and nothing reloads afterwards.
			await OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
		}

		/// <summary>
		/// 点击批量删除按钮方法
		/// </summary>
		private async Task OnBatchDeleteClick()
		{
			// The null-conditional with == true treats a missing SelectedRows the same as an empty
			// one, so both fall through to the toast below.
			if (dataTable.SelectedRows?.Any() == true)
			{
				// All selected IDs go in one post to batchdelete, with the success message built
				// from the localizer using s as its argument. The table then reloads so deleted
				// rows disappear.
				await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_CONTRACT/batchdelete",
					s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s]);
				await dataTable.QueryAsync(null);
			}
			else
			{
				// With no rows selected, nothing is posted and the user gets an information toast
				// instead.
				await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
			}
		}

		/// <summary>
		/// 点击删除按钮方法
		/// </summary>
		/// <param name="item"></param>
		private async Task OnDeleteClick(WTM_CONTRACT_View item)
		{
			// A single row reuses the batchdelete endpoint by wrapping its ID string in a
			// one-element list.
			await PostsData(new List<string> { item.ID.ToString() }, "/api/WTM_CONTRACT/batchdelete",
				s => "Sys.OprationSuccess");
			// Reloads once the post call has returned.
			await dataTable.QueryAsync(null);
		}

		/// <summary>
		/// 点击导出按钮方法
		/// </summary>
		/// <param name="items"></param>
		private async Task OnExportClick(IEnumerable<WTM_CONTRACT_View> items)
		{
			// Selected rows take priority: if any are selected, only their IDs are exported;
			// otherwise the export request carries SearchModel with its current filter values.
			if (dataTable.SelectedRows?.Any() == true)
			{
				await Download("/api/WTM_CONTRACT/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
			}
			else
			{
				await Download("/api/WTM_CONTRACT/ExportExcel", SearchModel);
			}
		}

		/// <summary>
		/// 点击导入按钮方法
		/// </summary>
		/// <param name="items"></param>
		private async Task OnImportClick(IEnumerable<WTM_CONTRACT_View> items)
		{
			// The import dialog gets no parameters; a Yes result reloads the table so the imported
			// rows appear.
			var result = await OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"], null);
			if (result == DialogResult.Yes)
			{
				
				await dataTable.QueryAsync(null);
			}
		}

        /// <summary>
        /// View model used by SyncContract; each loop pass replaces it with a fresh instance.
        /// </summary>
        private WTM_CONTRACTVM Model = new WTM_CONTRACTVM();
		private async Task SyncContract()
        {
              
				// An empty list ends the method without posting anything and without a toast.
				if (list != null && list.Any())
                {
                    foreach (var item in list)
                    {
						// A new ValidateForm and a new WTM_CONTRACTVM for each entry keep one
						// contract's fields from carrying over into the next post.
						vform = new ValidateForm();
						Model = new WTM_CONTRACTVM();
						// Copies fifteen fields from the view row into the entity, ID included.
						// Columns such as RefundAmount, RefundCount and the _view names are not
						// copied.
						Model.Entity.ID = item.ID;
						Model.Entity.ContractCode = item.ContractCode;
                        Model.Entity.ContractName = item.ContractName;
                        Model.Entity.ERPCode = item.ERPCode;
						Model.Entity.ERPName = item.ERPName;
						Model.Entity.Year = item.Year;
						Model.Entity.CustomId = item.CustomId;
						Model.Entity.CustomClass = item.CustomClass;
						Model.Entity.AreaId = item.AreaId;
						Model.Entity.MarkManageId = item.MarkManageId;
						Model.Entity.ProjectManageId = item.ProjectManageId;
						Model.Entity.ProjectId = item.ProjectId;
						Model.Entity.SignDate = item.SignDate;
						Model.Entity.ContractAmount = item.ContractAmount;
						Model.Entity.ContractCycle = item.ContractCycle;

						// PostsForm takes the form, so the view model is attached as its Model
						// before each post. Each post is awaited before the next entry starts.
						vform.Model = Model;
						await PostsForm(vform, "/api/WTM_CONTRACT/add");
					}
					// One success toast after the loop has finished, not one per entry.
					await WtmBlazor.Toast.Success(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.OprationSuccess"]);


				}
			
		}
		/// <summary>
		/// Source entries for SyncContract. The list starts empty, so SyncContract sends nothing
		/// until entries are added to it.
		/// </summary>
		public List<WTM_CONTRACT_View> list = new List<WTM_CONTRACT_View>();
	}
}
