/*
 * Renders a page for area records with a search form and a paged, multi-select table, with each
 * toolbar and row button shown only when IsAccessable allows its API path. The table fetches rows
 * through OnSearch, which sends the shared SearchModel and the paging options to the search
 * endpoint. Handlers reach the table through the captured dataTable reference to read SelectedRows
 * and to reload. The search button, every delete, and create, edit and import dialogs that close
 * with Yes all reload the table. Export sends the selected row IDs, or the current search filters
 * when no row is selected.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using wtmProject.ViewModel._Admin.WTM_AREAVMs;
using WtmBlazorUtils;
namespace wtmProject.Shared.Pages._Admin.WTM_AREA
{

    [ActionDescription("片区维护", "wtmProject.Controllers,WTM_AREA")]
    [Route("/_Admin/WTM_AREA")]
    public class Index : WtmBlazorUtils.BasePage
	{

        /// <summary>
        /// One searcher instance is kept for the page's lifetime, so values typed into the form
        /// stay between queries; it is read by every search and by export when no row is selected.
        /// </summary>
        private WTM_AREASearcher SearchModel = new WTM_AREASearcher();

        /// <summary>
        /// Built by hand rather than from markup; each frame's sequence number lets Blazor's diff
        /// match frames across renders, so the numbers are fixed literals and each helper below
        /// claims a block of four.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", SearchModel);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(3);
                form.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(5, "RowType", RowType.Inline);
                form.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    // AddSearchInput uses sequence through sequence+3, so the block at 7 takes
                    // 7–10 and the one at 12 takes 12–15, leaving the button free to start at 17.
                    AddSearchInput(row, 7, SearchModel.AreaCode, v => SearchModel.AreaCode = v, () => SearchModel.AreaCode);
                    AddSearchInput(row, 12, SearchModel.AreaName, v => SearchModel.AreaName = v, () => SearchModel.AreaName);
                    row.OpenComponent<Button>(17);
                    row.AddAttribute(18, "Color", Color.Primary);
                    row.AddAttribute(19, "Icon", "fa fa-search");
                    row.AddAttribute(20, "Text", (string)WtmBlazor.Localizer["Sys.Search"]);
                    // The button does not query directly; DoSearch asks the table to reload, and
                    // the table then calls OnSearch with its current paging.
                    row.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                    row.CloseComponent();
                }));
                form.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Table<WTM_AREA_View>>(23);
            // The table calls this on first load, on page changes and whenever QueryAsync is
            // called.
            builder.AddAttribute(24, "OnQueryAsync", new Func<QueryPageOptions, Task<QueryData<WTM_AREA_View>>>(OnSearch));
            builder.AddAttribute(25, "IsPagination", true);
            builder.AddAttribute(26, "IsStriped", false);
            builder.AddAttribute(27, "IsBordered", true);
            builder.AddAttribute(28, "ShowRefresh", false);
            builder.AddAttribute(29, "ShowToolbar", true);
            // Multiple selection is what fills SelectedRows, which batch delete and export read.
            builder.AddAttribute(30, "IsMultipleSelect", true);
            builder.AddAttribute(31, "ShowExtendButtons", true);
            // The built-in add, edit and delete buttons are turned off, so the permission-gated
            // buttons in the templates below are the only ones shown.
            builder.AddAttribute(32, "ShowDefaultButtons", false);
            builder.AddAttribute(33, "ShowExtendEditButton", false);
            builder.AddAttribute(34, "ShowExtendDeleteButton", false);
            builder.AddAttribute(35, "style", "margin-top:10px;");
            // Called with each row model as context; each column is bound to one string property
            // of that row.
            builder.AddAttribute(36, "TableColumns", (RenderFragment<WTM_AREA_View>)(context => columns =>
            {
                // The block at 37 takes 37–40 and the block at 42 takes 42–45, so the next
                // attribute can use 46.
                AddTableColumn(columns, 37, context.AreaCode, v => context.AreaCode = v, () => context.AreaCode);
                AddTableColumn(columns, 42, context.AreaName, v => context.AreaName = v, () => context.AreaName);
            }));
            builder.AddAttribute(46, "TableToolbarTemplate", (RenderFragment)(toolbar =>
            {
                // A button whose path is not accessible is left out of the render entirely.
                if (IsAccessable("/api/WTM_AREA/Add"))
                {
                    toolbar.OpenComponent<TableToolbarButton<WTM_AREA_View>>(47);
                    toolbar.AddAttribute(48, "Color", Color.Primary);
                    toolbar.AddAttribute(49, "Icon", "fa fa-fw fa-plus");
                    toolbar.AddAttribute(50, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
                    toolbar.AddAttribute(51, "OnClickCallback", new Func<IEnumerable<WTM_AREA_View>, Task>(OnCreateClick));
                    toolbar.CloseComponent();
                }
                // Gated by the same path that the single-row delete uses, because both post to the
                // batchdelete endpoint.
                if (IsAccessable("/api/WTM_AREA/BatchDelete"))
                {
                    // OnConfirm runs only after the user confirms in the popup; closing it does
                    // nothing.
                    toolbar.OpenComponent<TableToolbarPopConfirmButton<WTM_AREA_View>>(52);
                    toolbar.AddAttribute(53, "Color", Color.Primary);
                    toolbar.AddAttribute(54, "Icon", "fa fa-fw fa-trash");
                    toolbar.AddAttribute(55, "Text", (string)WtmBlazor.Localizer["Sys.BatchDelete"]);
                    toolbar.AddAttribute(56, "OnConfirm", new Func<Task>(OnBatchDeleteClick));
                    toolbar.AddAttribute(57, "Content", (string)WtmBlazor.Localizer["Sys.BatchDeleteConfirm"]);
                    toolbar.AddAttribute(58, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                    toolbar.AddAttribute(59, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.BatchDelete"]);
                    toolbar.AddAttribute(60, "ConfirmButtonColor", Color.Danger);
                    toolbar.CloseComponent();
                }
                if (IsAccessable("/api/WTM_AREA/Import"))
                {
                    toolbar.OpenComponent<TableToolbarButton<WTM_AREA_View>>(61);
                    toolbar.AddAttribute(62, "Color", Color.Primary);
                    toolbar.AddAttribute(63, "Icon", "fa fa-fw fa-upload");
                    toolbar.AddAttribute(64, "Text", (string)WtmBlazor.Localizer["Sys.Import"]);
                    toolbar.AddAttribute(65, "OnClickCallback", new Func<IEnumerable<WTM_AREA_View>, Task>(OnImportClick));
                    toolbar.CloseComponent();
                }
                if (IsAccessable("/api/WTM_AREA/ExportExcel"))
                {
                    toolbar.OpenComponent<TableToolbarButton<WTM_AREA_View>>(66);
                    toolbar.AddAttribute(67, "Color", Color.Primary);
                    toolbar.AddAttribute(68, "Icon", "fa fa-fw fa-download");
                    toolbar.AddAttribute(69, "Text", (string)WtmBlazor.Localizer["Sys.Export"]);
                    toolbar.AddAttribute(70, "OnClickCallback", new Func<IEnumerable<WTM_AREA_View>, Task>(OnExportClick));
                    toolbar.AddAttribute(71, "IsAsync", true);
                    toolbar.CloseComponent();
                }
            }));
            // Rendered once per row; each lambda captures that row's context, so every button acts
            // on its own row.
            builder.AddAttribute(72, "RowButtonTemplate", (RenderFragment<WTM_AREA_View>)(context => buttons =>
            {
                buttons.OpenElement(73, "div");
                buttons.AddAttribute(74, "style", "padding-right:10px;");
                if (IsAccessable("/api/WTM_AREA/Edit"))
                {
                    buttons.OpenComponent<TableCellButton>(75);
                    buttons.AddAttribute(76, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(77, "Color", Color.Success);
                    buttons.AddAttribute(78, "Icon", "fa fa-edit");
                    buttons.AddAttribute(79, "Text", (string)WtmBlazor.Localizer["Sys.Edit"]);
                    buttons.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditClick(context)));
                    buttons.CloseComponent();
                }
                if (IsAccessable("/api/WTM_AREA/{id}"))
                {
                    buttons.OpenComponent<TableCellButton>(81);
                    buttons.AddAttribute(82, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(83, "Color", Color.Info);
                    buttons.AddAttribute(84, "Icon", "fa fa-info");
                    buttons.AddAttribute(85, "Text", (string)WtmBlazor.Localizer["Sys.Details"]);
                    buttons.AddAttribute(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(context)));
                    buttons.CloseComponent();
                }
                if (IsAccessable("/api/WTM_AREA/BatchDelete"))
                {
                    buttons.OpenComponent<PopConfirmButton>(87);
                    buttons.AddAttribute(88, "Icon", "fa fa-trash");
                    buttons.AddAttribute(89, "Text", (string)WtmBlazor.Localizer["Sys.Delete"]);
                    buttons.AddAttribute(90, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
                    buttons.AddAttribute(91, "Color", Color.Danger);
                    buttons.AddAttribute(92, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(93, "Content", (string)WtmBlazor.Localizer["Sys.DeleteConfirm"]);
                    buttons.AddAttribute(94, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                    buttons.AddAttribute(95, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.Delete"]);
                    buttons.AddAttribute(96, "ConfirmButtonColor", Color.Danger);
                    buttons.CloseComponent();
                }
                buttons.CloseElement();
            }));
            // Stores the rendered table instance; every handler that reloads or reads SelectedRows
            // depends on this reference.
            builder.AddComponentReferenceCapture(97, value => dataTable = (Table<WTM_AREA_View>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a string input and wires Value, ValueChanged and ValueExpression by hand; the
        /// setter writes typed text back into SearchModel, and the expression tells the input and
        /// the enclosing form which property it is bound to.
        /// </summary>
        private void AddSearchInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setter, Expression<Func<string>> expression)
        {
            builder.OpenComponent<BootstrapInput<string>>(sequence);
            builder.AddAttribute(sequence + 1, "Value", value);
            builder.AddAttribute(sequence + 2, "ValueChanged", EventCallback.Factory.Create(this, setter));
            builder.AddAttribute(sequence + 3, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds a table column the same way the search input is bound: the current value, a setter
        /// for changes, and an expression that tells the column which property it displays.
        /// </summary>
        private void AddTableColumn(RenderTreeBuilder builder, int sequence, string field, Action<string> setter, Expression<Func<string>> expression)
        {
            builder.OpenComponent<TableColumn<WTM_AREA_View, string>>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "FieldChanged", EventCallback.Factory.Create(this, setter));
            builder.AddAttribute(sequence + 3, "FieldExpression", expression);
            builder.CloseComponent();
        }

		/// <summary>
		/// Adds no setup of its own; only the base initialization runs.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
		}

		/// <summary>
		/// 查询数据方法。
		/// </summary>
		/// <param name="opts">分页参数及排序参数</param>
		/// <returns>返回总条数和数据集合</returns>
        private async Task<QueryData<WTM_AREA_View>> OnSearch(QueryPageOptions opts)
        {
            // Posts the searcher and the paging and sorting options to the search endpoint and
            // returns the total count with the page of rows for the table.
            return await StartSearch<WTM_AREA_View>("/api/WTM_AREA/Search", SearchModel, opts);
        }

        private Table<WTM_AREA_View> dataTable;
        private void DoSearch()
        {
            // Triggers the table's reload, which flows back into OnSearch.
            dataTable.QueryAsync();
        }

		/// <summary>
		/// 创建按钮回调方法。
		/// </summary>
		/// <param name="items">为选中行数据</param>
		private async Task OnCreateClick(IEnumerable<WTM_AREA_View> items)
		{
			// The table is reloaded only when the dialog returns Yes; a cancelled dialog leaves
			// the current page as it is.
			var ret = await OpenDialog<Create>((string)WtmBlazor.Localizer["Sys.Create"]);
			if (ret == DialogResult.Yes)
			{
				await dataTable.QueryAsync();
			}
		}

        /// <summary>
        /// 编辑按钮回调方法。
        /// </summary>
        /// <param name="item">为选中行数据</param>

        private async Task OnEditClick(WTM_AREA_View item)
        {
			// Passes the row's ID as a string to the dialog so it opens on that record; the table
			// is reloaded only on Yes.
			var ret = await OpenDialog<Edit>((string)WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString());
			if (ret == DialogResult.Yes)
			{
				await dataTable.QueryAsync();
			}
		}

        /// <summary>
        /// 查看详细按钮回调方法。
        /// </summary>
        /// <param name="item">为选中行数据</param>

        private async Task OnDetailsClick(WTM_AREA_View item)
        {
			// Details only displays data, so the result is not checked and the table is not
			// reloaded.
			await OpenDialog<Details>((string)WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
		}
        /// <summary>
        /// 批量删除按钮回调方法。
        /// </summary>
        private async Task OnBatchDeleteClick()
        {
            // The null-conditional check with == true treats both a null and an empty selection as
            // none; in that case nothing is posted and a toast asks for at least one row.
            if (dataTable.SelectedRows?.Any() == true)
            {
                // The message lambda receives m and fills it into the localized batch-success
                // text; the table is reloaded after the post so deleted rows disappear.
                await PostsData(dataTable.SelectedRows.Select(x=>x.ID).ToList(), "/api/WTM_AREA/batchdelete", m => (string)WtmBlazor.Localizer["Sys.BatchDeleteSuccess", m]);
                await dataTable.QueryAsync();
            }
            else
            {
                await WtmBlazor.Toast.Information((string)WtmBlazor.Localizer["Sys.Info"], (string)WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
            }
        }
        /// <summary>
        /// 删除按钮回调方法。
        /// </summary>
        private async Task OnDeleteClick(WTM_AREA_View item)
        {
            // Reuses the batch endpoint with a one-element list holding the row's ID as a string,
            // then reloads the table.
            await PostsData(new List<string> { item.ID.ToString() }, "/api/WTM_AREA/batchdelete", m => "Sys.OprationSuccess");
            await dataTable.QueryAsync();
        }

        /// <summary>
        /// 导出按钮回调方法
        /// </summary>
        /// <param name="items">为选中行数据</param>
        private async Task OnExportClick(IEnumerable<WTM_AREA_View> items)
        {
            // With rows selected, only those IDs are sent to the by-ID export; otherwise the
            // export uses the current search filters from SearchModel.
            if (dataTable.SelectedRows?.Any() == true)
            {
                await Download("/api/WTM_AREA/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
            }
            else
            {
                await Download("/api/WTM_AREA/ExportExcel", SearchModel);
            }

        }

        /// <summary>
        /// 导入按钮回调方法
        /// </summary>
        /// <param name="items">为选中行数据</param>
        private async Task OnImportClick(IEnumerable<WTM_AREA_View> items)
        {
            // As with create, the table is reloaded only when the import dialog returns Yes.
            var ret = await OpenDialog<Import>((string)WtmBlazor.Localizer["Sys.Import"]);
            if (ret == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }

    }
}
