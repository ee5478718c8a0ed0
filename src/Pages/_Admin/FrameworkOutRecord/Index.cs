/*
 * An admin page lists out records and lets users search, create, edit, view, delete, import and
 * export them. Its search form is bound to one shared SearchModel, and the table pulls each page
 * by passing that model and the paging options to OnSearch. OnInitializedAsync first fills three
 * dropdown lists from the API. Toolbar and row buttons appear only when IsAccessable allows their
 * API path. Dialog actions reload the table only when the dialog returns Yes, delete actions
 * always reload it, and export sends either the selected row IDs or the current filter.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using wtmProject.ViewModel._Admin.FrameworkOutRecordVMs;
using wtmProject.Model;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using System.Linq.Expressions;

namespace wtmProject.Shared.Pages._Admin.FrameworkOutRecord
{
    [ActionDescription("外出登记", "wtmProject.Controllers,FrameworkOutRecord")]
    [Route("/_Admin/FrameworkOutRecord")]
    public class Index : BasePage
    {      
        /// <summary>
        /// This single instance is shared by the two-way bound search inputs, OnSearch and the
        /// filter-based export. Edits in the form therefore take effect on the next query or export
        /// without any copying step.
        /// </summary>
        private FrameworkOutRecordSearcher SearchModel = new FrameworkOutRecordSearcher();
        /// <summary>
        /// Filled by the component reference capture on the table at the end of BuildRenderTree, so
        /// it stays null until the first render. Every handler that calls QueryAsync or reads
        /// SelectedRows depends on that render having happened.
        /// </summary>
        private Table<FrameworkOutRecord_View> dataTable;
        /// <summary>
        /// These start as empty lists so the selects can render before the API replies.
        /// OnInitializedAsync then replaces them, and the re-render after initialization hands the
        /// new lists to the selects.
        /// </summary>
        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        private List<SelectedItem> AllFrameworkCustoms = new List<SelectedItem>();
        private List<SelectedItem> AllFrameworkProjects = new List<SelectedItem>();

        /// <summary>
        /// The markup is built by hand. Each sequence number is a fixed constant tied to its
        /// position in the code, which lets the renderer diff one render against the next. Gaps in
        /// the numbering do no harm, but any new attribute or component needs its own unique,
        /// unchanging number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WTSearchPanel>(0);
            // Clicking search runs DoSearch, which reloads the table from the current SearchModel.
            builder.AddAttribute(1, "OnSearch", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<ValidateForm>(3);
                panel.AddAttribute(4, "Model", SearchModel);
                panel.AddAttribute(5, "ChildContent", (RenderFragment)(form =>
                {
                    form.OpenComponent<Row>(6);
                    // With two items per row, the five filter inputs below are laid out on three
                    // rows, the last one holding a single input.
                    form.AddAttribute(7, "ItemsPerRow", ItemsPerRow.Two);
                    form.AddAttribute(8, "RowType", RowType.Inline);
                    form.AddAttribute(9, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<Select<Guid?>>(10);
                        row.AddAttribute(11, "Items", AllFrameworkUsers);
                        row.AddAttribute(12, "ShowSearch", true);
                        // This text shows while the bound value is null, that is, while no user is
                        // picked for filtering.
                        row.AddAttribute(13, "PlaceHolder", WtmBlazor.Localizer["Sys.All"].Value);
                        row.AddAttribute(14, "Value", SearchModel.UserId);
                        // Value, ValueChanged and ValueExpression together replace a @bind-Value.
                        // The callback writes the choice straight into SearchModel, and the
                        // expression tells the validating form which property this input belongs
                        // to.
                        row.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchModel.UserId = value));
                        row.AddAttribute(16, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.UserId));
                        row.CloseComponent();

                        row.OpenComponent<BootstrapInput<string>>(18);
                        row.AddAttribute(19, "Value", SearchModel.City);
                        row.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchModel.City = value));
                        row.AddAttribute(21, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.City));
                        row.CloseComponent();

                        // Unlike the three Guid selects, this one gets no Items list and no search
                        // box.
                        row.OpenComponent<Select<OutRecordTypeEnum?>>(23);
                        row.AddAttribute(24, "PlaceHolder", WtmBlazor.Localizer["Sys.All"].Value);
                        row.AddAttribute(25, "Value", SearchModel.OutRecordType);
                        row.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<OutRecordTypeEnum?>(this, value => SearchModel.OutRecordType = value));
                        row.AddAttribute(27, "ValueExpression", (Expression<Func<OutRecordTypeEnum?>>)(() => SearchModel.OutRecordType));
                        row.CloseComponent();

                        row.OpenComponent<Select<Guid?>>(29);
                        row.AddAttribute(30, "Items", AllFrameworkCustoms);
                        row.AddAttribute(31, "ShowSearch", true);
                        row.AddAttribute(32, "PlaceHolder", WtmBlazor.Localizer["Sys.All"].Value);
                        row.AddAttribute(33, "Value", SearchModel.CustomId);
                        row.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchModel.CustomId = value));
                        row.AddAttribute(35, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.CustomId));
                        row.CloseComponent();

                        row.OpenComponent<Select<Guid?>>(37);
                        row.AddAttribute(38, "Items", AllFrameworkProjects);
                        row.AddAttribute(39, "ShowSearch", true);
                        row.AddAttribute(40, "PlaceHolder", WtmBlazor.Localizer["Sys.All"].Value);
                        row.AddAttribute(41, "Value", SearchModel.ProjectId);
                        row.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchModel.ProjectId = value));
                        row.AddAttribute(43, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.ProjectId));
                        row.CloseComponent();
                    }));
                    form.CloseComponent();
                }));
                panel.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Table<FrameworkOutRecord_View>>(45);
            // The table calls this delegate for its first load, for each page change and for every
            // QueryAsync call the handlers below make.
            builder.AddAttribute(46, "OnQueryAsync", new Func<QueryPageOptions, Task<QueryData<FrameworkOutRecord_View>>>(OnSearch));
            builder.AddAttribute(47, "IsPagination", true);
            builder.AddAttribute(48, "IsStriped", true);
            builder.AddAttribute(49, "IsBordered", true);
            // The built-in refresh button is hidden. Data reloads through the search button or
            // after a create, edit, import or delete.
            builder.AddAttribute(50, "ShowRefresh", false);
            builder.AddAttribute(51, "ShowToolbar", true);
            // Multiple selection feeds dataTable.SelectedRows, which batch delete and export read.
            builder.AddAttribute(52, "IsMultipleSelect", true);
            builder.AddAttribute(53, "ShowExtendButtons", true);
            // The default add, edit and delete buttons are turned off. The toolbar and row
            // templates below supply permission-checked replacements.
            builder.AddAttribute(54, "ShowDefaultButtons", false);
            builder.AddAttribute(55, "ShowExtendEditButton", false);
            builder.AddAttribute(56, "ShowExtendDeleteButton", false);
            builder.AddAttribute(57, "style", "margin-top:10px;");
            // The table calls this once per row with that row's view object as context. Each
            // FieldExpression names the property the column shows, and FieldChanged writes only to
            // the local view object, never back to the server.
            builder.AddAttribute(58, "TableColumns", (RenderFragment<FrameworkOutRecord_View>)(context => columns =>
            {
                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, string>>(59);
                columns.AddAttribute(60, "Field", context.Name_view);
                columns.AddAttribute(61, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.Name_view = value));
                columns.AddAttribute(62, "FieldExpression", (Expression<Func<string>>)(() => context.Name_view));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, string>>(64);
                columns.AddAttribute(65, "Field", context.City);
                columns.AddAttribute(66, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.City = value));
                columns.AddAttribute(67, "FieldExpression", (Expression<Func<string>>)(() => context.City));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, DateTime?>>(69);
                // Both time columns use the same 24-hour date-time pattern, so a value shows as,
                // for example, 2000-01-31 14:05:09.
                columns.AddAttribute(70, "FormatString", "yyyy-MM-dd HH:mm:ss");
                columns.AddAttribute(71, "Field", context.OutStartTime);
                columns.AddAttribute(72, "FieldChanged", EventCallback.Factory.Create<DateTime?>(this, value => context.OutStartTime = value));
                columns.AddAttribute(73, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.OutStartTime));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, DateTime?>>(75);
                columns.AddAttribute(76, "FormatString", "yyyy-MM-dd HH:mm:ss");
                columns.AddAttribute(77, "Field", context.OutEndTime);
                columns.AddAttribute(78, "FieldChanged", EventCallback.Factory.Create<DateTime?>(this, value => context.OutEndTime = value));
                columns.AddAttribute(79, "FieldExpression", (Expression<Func<DateTime?>>)(() => context.OutEndTime));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, OutRecordTypeEnum?>>(81);
                columns.AddAttribute(82, "Field", context.OutRecordType);
                columns.AddAttribute(83, "FieldChanged", EventCallback.Factory.Create<OutRecordTypeEnum?>(this, value => context.OutRecordType = value));
                columns.AddAttribute(84, "FieldExpression", (Expression<Func<OutRecordTypeEnum?>>)(() => context.OutRecordType));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, string>>(86);
                columns.AddAttribute(87, "Field", context.CustomName_view);
                columns.AddAttribute(88, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.CustomName_view = value));
                columns.AddAttribute(89, "FieldExpression", (Expression<Func<string>>)(() => context.CustomName_view));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, string>>(91);
                columns.AddAttribute(92, "Field", context.ProjectName_view);
                columns.AddAttribute(93, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.ProjectName_view = value));
                columns.AddAttribute(94, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectName_view));
                columns.CloseComponent();

                columns.OpenComponent<TableColumn<FrameworkOutRecord_View, string>>(96);
                columns.AddAttribute(97, "Field", context.Remark);
                columns.AddAttribute(98, "FieldChanged", EventCallback.Factory.Create<string>(this, value => context.Remark = value));
                columns.AddAttribute(99, "FieldExpression", (Expression<Func<string>>)(() => context.Remark));
                columns.CloseComponent();
            }));
            builder.AddAttribute(100, "TableToolbarTemplate", (RenderFragment)(toolbar =>
            {
                // Each toolbar button is rendered only if IsAccessable returns true for its API
                // path. The check runs again on every render of the toolbar.
                if (IsAccessable("/api/_FrameworkOutRecord/Add"))
                {
                    toolbar.OpenComponent<TableToolbarButton<FrameworkOutRecord_View>>(101);
                    toolbar.AddAttribute(102, "Color", Color.Primary);
                    toolbar.AddAttribute(103, "Icon", "fa fa-fw fa-plus");
                    toolbar.AddAttribute(104, "Text", WtmBlazor.Localizer["Sys.Create"].Value);
                    toolbar.AddAttribute(105, "OnClickCallback", new Func<IEnumerable<FrameworkOutRecord_View>, Task>(OnCreateClick));
                    toolbar.CloseComponent();
                }
                if (IsAccessable("/api/_FrameworkOutRecord/BatchDelete"))
                {
                    // A pop-confirm button runs OnConfirm only after the user accepts the prompt,
                    // so a batch delete always takes two clicks.
                    toolbar.OpenComponent<TableToolbarPopConfirmButton<FrameworkOutRecord_View>>(106);
                    toolbar.AddAttribute(107, "Color", Color.Primary);
                    toolbar.AddAttribute(108, "Icon", "fa fa-fw fa-trash");
                    toolbar.AddAttribute(109, "Text", WtmBlazor.Localizer["Sys.BatchDelete"].Value);
                    toolbar.AddAttribute(110, "OnConfirm", new Func<Task>(OnBatchDeleteClick));
                    toolbar.AddAttribute(111, "Content", WtmBlazor.Localizer["Sys.BatchDeleteConfirm"].Value);
                    toolbar.AddAttribute(112, "CloseButtonText", WtmBlazor.Localizer["Sys.Close"].Value);
                    toolbar.AddAttribute(113, "ConfirmButtonText", WtmBlazor.Localizer["Sys.BatchDelete"].Value);
                    toolbar.AddAttribute(114, "ConfirmButtonColor", Color.Danger);
                    toolbar.CloseComponent();
                }
                if (IsAccessable("/api/_FrameworkOutRecord/Import"))
                {
                    toolbar.OpenComponent<TableToolbarButton<FrameworkOutRecord_View>>(115);
                    toolbar.AddAttribute(116, "Color", Color.Primary);
                    toolbar.AddAttribute(117, "Icon", "fa fa-fw fa-upload");
                    toolbar.AddAttribute(118, "Text", WtmBlazor.Localizer["Sys.Import"].Value);
                    toolbar.AddAttribute(119, "OnClickCallback", new Func<IEnumerable<FrameworkOutRecord_View>, Task>(OnImportClick));
                    toolbar.CloseComponent();
                }
                if (IsAccessable("/api/_FrameworkOutRecord/ExportExcel"))
                {
                    toolbar.OpenComponent<TableToolbarButton<FrameworkOutRecord_View>>(120);
                    toolbar.AddAttribute(121, "Color", Color.Primary);
                    toolbar.AddAttribute(122, "Icon", "fa fa-fw fa-download");
                    toolbar.AddAttribute(123, "Text", WtmBlazor.Localizer["Sys.Export"].Value);
                    toolbar.AddAttribute(124, "OnClickCallback", new Func<IEnumerable<FrameworkOutRecord_View>, Task>(OnExportClick));
                    // Marked async because the export runs a download that the button waits on.
                    toolbar.AddAttribute(125, "IsAsync", true);
                    toolbar.CloseComponent();
                }
            }));
            // Each row gets its own fragment. The lambdas capture that row's context, so every
            // button acts on the record it sits next to.
            builder.AddAttribute(126, "RowButtonTemplate", (RenderFragment<FrameworkOutRecord_View>)(context => buttons =>
            {
                buttons.OpenElement(127, "div");
                buttons.AddAttribute(128, "style", "padding-right:10px;");
                if (IsAccessable("/api/_FrameworkOutRecord/Edit"))
                {
                    buttons.OpenComponent<TableCellButton>(129);
                    buttons.AddAttribute(130, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(131, "Color", Color.Success);
                    buttons.AddAttribute(132, "Icon", "fa fa-edit");
                    buttons.AddAttribute(133, "Text", WtmBlazor.Localizer["Sys.Edit"].Value);
                    buttons.AddAttribute(134, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnEditClick(context))));
                    buttons.CloseComponent();
                }
                // The permission key here is the literal route template with {id}, not a real
                // record ID.
                if (IsAccessable("/api/_FrameworkOutRecord/{id}"))
                {
                    buttons.OpenComponent<TableCellButton>(135);
                    buttons.AddAttribute(136, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(137, "Color", Color.Info);
                    buttons.AddAttribute(138, "Icon", "fa fa-info");
                    buttons.AddAttribute(139, "Text", WtmBlazor.Localizer["Sys.Details"].Value);
                    buttons.AddAttribute(140, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnDetailsClick(context))));
                    buttons.CloseComponent();
                }
                // Single-row delete is gated by the BatchDelete permission because OnDeleteClick
                // posts to the same batchdelete endpoint.
                if (IsAccessable("/api/_FrameworkOutRecord/BatchDelete"))
                {
                    buttons.OpenComponent<PopConfirmButton>(141);
                    buttons.AddAttribute(142, "Icon", "fa fa-trash");
                    buttons.AddAttribute(143, "Text", WtmBlazor.Localizer["Sys.Delete"].Value);
                    buttons.AddAttribute(144, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
                    buttons.AddAttribute(145, "Color", Color.Danger);
                    buttons.AddAttribute(146, "Size", Size.ExtraSmall);
                    buttons.AddAttribute(147, "Content", WtmBlazor.Localizer["Sys.DeleteConfirm"].Value);
                    buttons.AddAttribute(148, "CloseButtonText", WtmBlazor.Localizer["Sys.Close"].Value);
                    buttons.AddAttribute(149, "ConfirmButtonText", WtmBlazor.Localizer["Sys.Delete"].Value);
                    buttons.AddAttribute(150, "ConfirmButtonColor", Color.Danger);
                    buttons.CloseComponent();
                }
                buttons.CloseElement();
            }));
            // Stores the rendered Table instance so the handlers can call QueryAsync and read
            // SelectedRows on it.
            builder.AddComponentReferenceCapture(151, value => dataTable = (Table<FrameworkOutRecord_View>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// The three list requests run one after another, each awaited before the next starts. The
        /// base initialization runs only after all three lists are assigned.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
            AllFrameworkCustoms = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkCustoms", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
            AllFrameworkProjects = await WtmBlazor.Api.CallItemsApi("/api/_FrameworkOutRecord/GetFrameworkProjects", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"]);
            await base.OnInitializedAsync();           
        }


        /// <summary>
        /// StartSearch sends the current SearchModel filters together with the table's paging
        /// options to the search endpoint, and returns the page of rows the table displays.
        /// </summary>
        private async Task<QueryData<FrameworkOutRecord_View>> OnSearch(QueryPageOptions opts)
        {
            return await StartSearch<FrameworkOutRecord_View>("/api/_FrameworkOutRecord/Search", SearchModel, opts);
        }

        /// <summary>
        /// Starts a table reload, which in turn calls OnSearch with the current SearchModel. The
        /// task is not awaited, so this handler returns before the data arrives.
        /// </summary>
        private void DoSearch()
        {
            dataTable.QueryAsync();
        }

        private async Task OnCreateClick(IEnumerable<FrameworkOutRecord_View> items)
        {
            // The create dialog gets no parameter setter (null). The table reloads only if the
            // dialog returns Yes, so a cancelled dialog leaves the current page as it is.
            var result = await OpenDialog<FrameworkOutRecord.Create>(WtmBlazor.Localizer["Sys.Create"], null, Size.ExtraExtraLarge);
            if (result == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }

        private async Task OnEditClick(FrameworkOutRecord_View item)
        {
            // The setter passes the row's ID as a string into the edit dialog's id parameter. The
            // table reloads only when the dialog returns Yes.
            var result = await OpenDialog<FrameworkOutRecord.Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge);
            if (result == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }

        private async Task OnDetailsClick(FrameworkOutRecord_View item)
        {
            // The dialog result is ignored and the table is not reloaded after viewing details.
            await OpenDialog<FrameworkOutRecord.Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge);
        }

        private async Task OnBatchDeleteClick()
        {
            // The null-conditional check with == true covers both a null and an empty selection.
            // In either case the user gets an info toast instead of a request.
            if (dataTable.SelectedRows?.Any() == true)
            {
                // Posts the IDs of all selected rows in one request. For example, three selected
                // rows send a three-item list, and the success message is built by passing s to
                // the BatchDeleteSuccess text. The table is then reloaded.
                await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/_FrameworkOutRecord/batchdelete", s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s]);
                await dataTable.QueryAsync();
            }
            else
            {
                await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"], true);
            }
        }

        private async Task OnDeleteClick(FrameworkOutRecord_View item)
        {
            // One row is deleted by wrapping its ID string in a one-item list and reusing the
            // batch endpoint. The table is reloaded afterwards whatever the outcome.
            await PostsData(new List<string>() { item.ID.ToString() }, "/api/_FrameworkOutRecord/batchdelete", s => "Sys.OprationSuccess");
            await dataTable.QueryAsync();
        }

        private async Task OnExportClick(IEnumerable<FrameworkOutRecord_View> items)
        {
            // With rows selected, only those IDs are exported, whatever the filters say; two
            // selected rows give a file with just those two. With nothing selected, the current
            // SearchModel is sent and the export follows the search filters.
            if (dataTable.SelectedRows?.Any() == true)
            {
                await Download("/api/_FrameworkOutRecord/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
            }
            else
            {
                await Download("/api/_FrameworkOutRecord/ExportExcel", SearchModel);
            }
        }

        private async Task OnImportClick(IEnumerable<FrameworkOutRecord_View> items)
        {
            // The import dialog opens at its default size. Rows are reloaded only if it returns
            // Yes, so the new records appear right after a finished import.
            var result = await OpenDialog<FrameworkOutRecord.Import>(WtmBlazor.Localizer["Sys.Import"]);
            if (result == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
    }
}
