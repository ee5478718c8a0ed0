/*
 * Renders an admin page that filters and lists FrameworkCustom_View records, building its markup
 * in code instead of Razor markup. Typing in the form writes into SearchModel. The paged Table
 * calls OnSearch, which posts SearchModel to the search endpoint. Toolbar and per-row buttons are
 * emitted only when IsAccessable grants the matching API path. They open Create, Edit, Details or
 * Import dialogs, or post deletes, and afterwards re-query the table through dataTable. That field
 * is filled by a reference capture during rendering, so every handler that uses it depends on the
 * table having rendered first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.FrameworkCustomVMs;

namespace wtmProject.Shared.Pages._Admin.FrameworkCustom
{
    [ActionDescription("客户管理", "wtmProject.Controllers,FrameworkCustom")]
    [Route("/_Admin/FrameworkCustom")]
    public class Index : BasePage
    {
        /// <summary>
        /// Assigned by the AddComponentReferenceCapture call at the end of BuildRenderTree. It
        /// stays null until the table has rendered once, and DoSearch and all the reload and
        /// selection logic read it.
        /// </summary>
        private Table<FrameworkCustom_View> dataTable;
        /// <summary>
        /// One shared instance. The inputs write into it, OnSearch sends it as the filter on every
        /// page change, and export sends it when no rows are selected. Text typed but not yet
        /// searched therefore still affects later paging and exports.
        /// </summary>
        private FrameworkCustomSearcher SearchModel = new FrameworkCustomSearcher();

        /// <summary>
        /// The integer in each builder call is a sequence number that Blazor uses to diff render
        /// trees. Each call site needs its own fixed number, rising in source order. New calls
        /// should take unused numbers rather than renumber existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", SearchModel);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<Row>(3);
                formBuilder.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Two);
                formBuilder.AddAttribute(5, "RowType", BootstrapBlazor.Components.RowType.Inline);
                formBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    // Value, ValueChanged and ValueExpression together are what @bind-Value
                    // expands to. The expression lets the input locate the bound property of
                    // SearchModel for its label and validation.
                    rowBuilder.OpenComponent<BootstrapInput<string>>(7);
                    rowBuilder.AddAttribute(8, "Value", SearchModel.CustomCode);
                    rowBuilder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchModel.CustomCode = value));
                    rowBuilder.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.CustomCode));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<BootstrapInput<string>>(12);
                    rowBuilder.AddAttribute(13, "Value", SearchModel.CustomName);
                    rowBuilder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchModel.CustomName = value));
                    rowBuilder.AddAttribute(15, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.CustomName));
                    rowBuilder.CloseComponent();

                    // The button calls DoSearch instead of OnSearch. This routes the query through
                    // the table, which supplies the current paging options.
                    rowBuilder.OpenComponent<Button>(17);
                    rowBuilder.AddAttribute(18, "Color", Color.Primary);
                    rowBuilder.AddAttribute(19, "Icon", "fa fa-search");
                    rowBuilder.AddAttribute(20, "Text", (string)WtmBlazor.Localizer["Sys.Search"]);
                    rowBuilder.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                    rowBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Table<FrameworkCustom_View>>(23);
            // The table invokes this on its first load, on every page change and whenever
            // QueryAsync is called on dataTable.
            builder.AddAttribute(24, "OnQueryAsync", new Func<QueryPageOptions, Task<QueryData<FrameworkCustom_View>>>(OnSearch));
            builder.AddAttribute(25, "IsPagination", true);
            builder.AddAttribute(26, "IsStriped", false);
            builder.AddAttribute(27, "IsBordered", true);
            builder.AddAttribute(28, "ShowRefresh", false);
            builder.AddAttribute(29, "ShowToolbar", true);
            // Multiple selection is what populates dataTable.SelectedRows, which batch delete and
            // export read.
            builder.AddAttribute(30, "IsMultipleSelect", true);
            builder.AddAttribute(31, "ShowExtendButtons", true);
            // The built-in add/edit/delete buttons are turned off. The toolbar template and
            // RowButtonTemplate below supply permission-checked replacements.
            builder.AddAttribute(32, "ShowDefaultButtons", false);
            builder.AddAttribute(33, "ShowExtendEditButton", false);
            builder.AddAttribute(34, "ShowExtendDeleteButton", false);
            builder.AddAttribute(35, "style", "margin-top:10px;");
            // The template receives the row item as context. Field and FieldExpression point each
            // column at the item's property, and the expression also gives the column its property
            // identity.
            builder.AddAttribute(36, "TableColumns", (RenderFragment<FrameworkCustom_View>)(context => columnBuilder =>
            {
                columnBuilder.OpenComponent<TableColumn<FrameworkCustom_View, string>>(37);
                columnBuilder.AddAttribute(38, "Field", context.CustomCode);
                columnBuilder.AddAttribute(39, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.CustomCode = value));
                columnBuilder.AddAttribute(40, "FieldExpression", (Expression<Func<string>>)(() => context.CustomCode));
                columnBuilder.CloseComponent();

                columnBuilder.OpenComponent<TableColumn<FrameworkCustom_View, string>>(42);
                columnBuilder.AddAttribute(43, "Field", context.CustomName);
                columnBuilder.AddAttribute(44, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.CustomName = value));
                columnBuilder.AddAttribute(45, "FieldExpression", (Expression<Func<string>>)(() => context.CustomName));
                columnBuilder.CloseComponent();
            }));
            builder.AddAttribute(46, "TableToolbarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // Each toolbar button is rendered only if IsAccessable returns true for its API
                // path. A user without rights never sees the button at all, rather than seeing it
                // disabled.
                if (IsAccessable("/api/FrameworkCustom/Add"))
                {
                    toolbarBuilder.OpenComponent<TableToolbarButton<FrameworkCustom_View>>(47);
                    toolbarBuilder.AddAttribute(48, "Color", Color.Primary);
                    toolbarBuilder.AddAttribute(49, "Icon", "fa fa-fw fa-plus");
                    toolbarBuilder.AddAttribute(50, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
                    toolbarBuilder.AddAttribute(51, "OnClickCallback", new Func<IEnumerable<FrameworkCustom_View>, Task>(OnCreateClick));
                    toolbarBuilder.CloseComponent();
                }
                if (IsAccessable("/api/FrameworkCustom/BatchDelete"))
                {
                    // A pop-confirm button: OnConfirm runs only after the user accepts the
                    // confirmation popup, and closing the popup does nothing.
                    toolbarBuilder.OpenComponent<TableToolbarPopConfirmButton<FrameworkCustom_View>>(52);
                    toolbarBuilder.AddAttribute(53, "Color", Color.Primary);
                    toolbarBuilder.AddAttribute(54, "Icon", "fa fa-fw fa-trash");
                    toolbarBuilder.AddAttribute(55, "Text", (string)WtmBlazor.Localizer["Sys.BatchDelete"]);
                    toolbarBuilder.AddAttribute(56, "OnConfirm", new Func<Task>(OnBatchDeleteClick));
                    toolbarBuilder.AddAttribute(57, "Content", (string)WtmBlazor.Localizer["Sys.BatchDeleteConfirm"]);
                    toolbarBuilder.AddAttribute(58, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                    toolbarBuilder.AddAttribute(59, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.BatchDelete"]);
                    toolbarBuilder.AddAttribute(60, "ConfirmButtonColor", Color.Danger);
                    toolbarBuilder.CloseComponent();
                }
                if (IsAccessable("/api/FrameworkCustom/Import"))
                {
                    toolbarBuilder.OpenComponent<TableToolbarButton<FrameworkCustom_View>>(61);
                    toolbarBuilder.AddAttribute(62, "Color", Color.Primary);
                    toolbarBuilder.AddAttribute(63, "Icon", "fa fa-fw fa-upload");
                    toolbarBuilder.AddAttribute(64, "Text", (string)WtmBlazor.Localizer["Sys.Import"]);
                    toolbarBuilder.AddAttribute(65, "OnClickCallback", new Func<IEnumerable<FrameworkCustom_View>, Task>(OnImportClick));
                    toolbarBuilder.CloseComponent();
                }
                if (IsAccessable("/api/FrameworkCustom/ExportExcel"))
                {
                    toolbarBuilder.OpenComponent<TableToolbarButton<FrameworkCustom_View>>(66);
                    toolbarBuilder.AddAttribute(67, "Color", Color.Primary);
                    toolbarBuilder.AddAttribute(68, "Icon", "fa fa-fw fa-download");
                    toolbarBuilder.AddAttribute(69, "Text", (string)WtmBlazor.Localizer["Sys.Export"]);
                    toolbarBuilder.AddAttribute(70, "OnClickCallback", new Func<IEnumerable<FrameworkCustom_View>, Task>(OnExportClick));
                    toolbarBuilder.AddAttribute(71, "IsAsync", true);
                    toolbarBuilder.CloseComponent();
                }
            }));
            // Rendered once per row. Each lambda captures that row's context, so every Edit,
            // Details and Delete button acts on its own record.
            builder.AddAttribute(72, "RowButtonTemplate", (RenderFragment<FrameworkCustom_View>)(context => rowButtonBuilder =>
            {
                rowButtonBuilder.OpenElement(73, "div");
                rowButtonBuilder.AddAttribute(74, "style", "padding-right:10px;");
                if (IsAccessable("/api/FrameworkCustom/Edit"))
                {
                    rowButtonBuilder.OpenComponent<TableCellButton>(75);
                    rowButtonBuilder.AddAttribute(76, "Size", Size.ExtraSmall);
                    rowButtonBuilder.AddAttribute(77, "Color", Color.Success);
                    rowButtonBuilder.AddAttribute(78, "Icon", "fa fa-edit");
                    rowButtonBuilder.AddAttribute(79, "Text", (string)WtmBlazor.Localizer["Sys.Edit"]);
                    rowButtonBuilder.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnEditClick(context))));
                    rowButtonBuilder.CloseComponent();
                }
                // Details visibility is checked against the route-pattern path, including the
                // literal "{id}" segment.
                if (IsAccessable("/api/FrameworkCustom/{id}"))
                {
                    rowButtonBuilder.OpenComponent<TableCellButton>(81);
                    rowButtonBuilder.AddAttribute(82, "Size", Size.ExtraSmall);
                    rowButtonBuilder.AddAttribute(83, "Color", Color.Info);
                    rowButtonBuilder.AddAttribute(84, "Icon", "fa fa-info");
                    rowButtonBuilder.AddAttribute(85, "Text", (string)WtmBlazor.Localizer["Sys.Details"]);
                    rowButtonBuilder.AddAttribute(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnDetailsClick(context))));
                    rowButtonBuilder.CloseComponent();
                }
                // The single-row delete is gated by the BatchDelete permission because
                // OnDeleteClick posts to the batch delete endpoint.
                if (IsAccessable("/api/FrameworkCustom/BatchDelete"))
                {
                    rowButtonBuilder.OpenComponent<PopConfirmButton>(87);
                    rowButtonBuilder.AddAttribute(88, "Icon", "fa fa-trash");
                    rowButtonBuilder.AddAttribute(89, "Text", (string)WtmBlazor.Localizer["Sys.Delete"]);
                    rowButtonBuilder.AddAttribute(90, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
                    rowButtonBuilder.AddAttribute(91, "Color", Color.Danger);
                    rowButtonBuilder.AddAttribute(92, "Size", Size.ExtraSmall);
                    rowButtonBuilder.AddAttribute(93, "Content", (string)WtmBlazor.Localizer["Sys.DeleteConfirm"]);
                    rowButtonBuilder.AddAttribute(94, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                    rowButtonBuilder.AddAttribute(95, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.Delete"]);
                    rowButtonBuilder.AddAttribute(96, "ConfirmButtonColor", Color.Danger);
                    rowButtonBuilder.CloseComponent();
                }
                rowButtonBuilder.CloseElement();
            }));
            // Stores the rendered Table instance in dataTable so the handlers can call QueryAsync
            // and read SelectedRows.
            builder.AddComponentReferenceCapture(97, value => dataTable = (Table<FrameworkCustom_View>)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

        }

        /// <summary>
        /// StartSearch combines the current SearchModel with the table's paging options and returns
        /// one page of results for the table to display.
        /// </summary>
        private async Task<QueryData<FrameworkCustom_View>> OnSearch(QueryPageOptions opts)
        {
            return await StartSearch<FrameworkCustom_View>("/api/FrameworkCustom/Search", SearchModel, opts);
        }
        /// <summary>
        /// Asks the table to reload, which calls OnSearch again with the current SearchModel. The
        /// returned task is not awaited because the method is void.
        /// </summary>
        void DoSearch()
        {
            dataTable.QueryAsync();
        }

        /// <summary>
        /// The items argument is not used. The table is reloaded only when the dialog reports
        /// DialogResult.Yes, so a cancelled dialog leaves the list as it was.
        /// </summary>
        async Task OnCreateClick(IEnumerable<FrameworkCustom_View> items)
        {
            var r = await OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"]);
            if (r == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }

        async Task OnEditClick(FrameworkCustom_View item)
        {
            // The selector sets the Edit dialog's id parameter to the row's ID as a string. For
            // example, a row with ID 42 opens Edit with id "42".
            var r = await OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString());
            if (r == DialogResult.Yes)
            {
               await dataTable.QueryAsync();
            }
        }

        async Task OnDetailsClick(FrameworkCustom_View item)
        {
            // Details is read-only, so the dialog result is ignored and no reload follows.
            await OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
        }

        async Task OnBatchDeleteClick()
        {
            // The `?.Any() == true` test treats both a null and an empty selection as nothing
            // selected, and in that case a toast is shown instead of posting.
            if (dataTable.SelectedRows?.Any() == true)
            {
                // The success message is localized with the value that PostsData passes in as s.
                // The table is re-queried afterwards so the deleted rows disappear and the page
                // contents shift.
                await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/FrameworkCustom/batchdelete", s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s]);
                await dataTable.QueryAsync();
            }
            else await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
        }

        async Task OnDeleteClick(FrameworkCustom_View item)
        {
            // Deletes a single row by sending a one-element list to the same batch delete
            // endpoint. The success callback returns the fixed string "Sys.OprationSuccess"
            // whatever it receives.
            await PostsData(new List<string>(){item.ID.ToString()}, "/api/FrameworkCustom/batchdelete", ss => { return "Sys.OprationSuccess"; });
            await dataTable.QueryAsync();
        }

        async Task OnExportClick(IEnumerable<FrameworkCustom_View> items)
        {
            // With rows selected, only their IDs are exported. Otherwise the whole result of the
            // current SearchModel filter is exported. For example, two checked rows export two
            // records, even if the filter matches hundreds.
            if (dataTable.SelectedRows?.Any() == true)
            {
                await Download("/api/FrameworkCustom/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
            }
            else
            {
                await Download("/api/FrameworkCustom/ExportExcel", this.SearchModel);
            }
        }

        /// <summary>
        /// The import dialog handles the upload itself. This method only reloads the table when the
        /// dialog closes with Yes.
        /// </summary>
        async Task OnImportClick(IEnumerable<FrameworkCustom_View> items)
        {
            var r = await OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"]);
            if (r == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
    }
}
