/*
 * Admin page for listing, filtering and maintaining business lead records, with its markup built
 * by hand in BuildRenderTree. On initialization it loads four lookup lists from the API and a
 * fixed stage list, then renders a search panel bound to SearchModel above a paged BootstrapBlazor
 * table. Search inputs write straight into SearchModel. The search button calls DoSearch, which
 * makes the table call OnSearch with its paging options, and OnSearch posts SearchModel together
 * with those options to the search API. Create, edit, import and delete go through dialogs or API
 * posts, then re-query the table through the dataTable reference captured at render time.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using System.IO;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;


namespace wtmProject.Shared.Pages._Admin.WTM_BUSINESS
{
    [ActionDescription("商机线索维护", "wtmProject.Controllers,WTM_BUSINESS"), Route("/_Admin/WTM_BUSINESS")]
    public class Index : BasePage
    {
        /// <summary>
        /// Shared filter state: every search field writes into this object, and both OnSearch and
        /// the export path with no selection send it to the server, so the filters on screen also
        /// decide what gets exported.
        /// </summary>
        WTM_BUSINESSSearcher SearchModel = new WTM_BUSINESSSearcher();

        /// <summary>
        /// This list and the three below back the customer, user, area and project selects. They
        /// start empty so that a render during OnInitializedAsync's awaits shows empty dropdowns
        /// instead of hitting null.
        /// </summary>
        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();

        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();

        List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();

        /// <summary>
        /// Set by the component reference capture in BuildRenderTree, so it stays null until the
        /// table has rendered once; every handler that re-queries or reads SelectedRows depends on
        /// it.
        /// </summary>
        private Table<WTM_BUSINESS_View> dataTable;


        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The four lists are fetched one after another, each awaited, and Blazor may render
            // between them, which is why the fields have empty defaults; each call is a GET that
            // also hands the localized Sys.All text to CallItemsApi.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_AREAs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_BUSINESS/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
            // Stage options are built in code rather than fetched, so the stage filter needs no
            // server call.
            StageItems = GenerateItems();
            // Invokes the browser-side setTabTitle function with this page's title text.
            jsRuntime.InvokeVoidAsync("setTabTitle", "商机线索");


			await base.OnInitializedAsync();
        }


				/// <summary>
				/// Options for the stage filter; empty until OnInitializedAsync replaces it with
				/// the list from GenerateItems.
				/// </summary>
				List<SelectedItem> StageItems = new List<SelectedItem>();
			/// <summary>
			/// Builds the six stage options keyed "0" through "5". The MultiSelect writes these
			/// keys, not the labels, into SearchModel.SelectedItemsID, so the search request
			/// carries stages as these numeric codes.
			/// </summary>
			private List<SelectedItem> GenerateItems()
			{
				return new List<SelectedItem>
				{
new SelectedItem("0", "线索获取"),
new SelectedItem("1", "内部立项"),
new SelectedItem("2", "商务跟进"),
new SelectedItem("3", "项目成交"),
new SelectedItem("4", "暂时搁置"),
new SelectedItem("5", "项目关闭"),
				};
			}


        /// <summary>
        /// The table calls this whenever it needs rows: on first load, on a page or sort change,
        /// and on QueryAsync. opts carries the paging and sort state, and StartSearch combines it
        /// with the current SearchModel into the request to the search API.
        /// </summary>
        private async Task<QueryData<WTM_BUSINESS_View>> OnSearch(QueryPageOptions opts)
        {
            return await StartSearch<WTM_BUSINESS_View>("/api/WTM_BUSINESS/Search", SearchModel, opts);
        }


        
        /// <summary>
        /// Handler for the search panel's button: the table re-queries through OnSearch, so
        /// whatever SearchModel holds at that moment is used.
        /// </summary>
        private void DoSearch()
        {
            dataTable.QueryAsync();
        }



        /// <summary>
        /// Opens the create dialog with no record key. The table reloads only when the dialog
        /// closes with DialogResult.Yes, so a cancelled dialog leaves the current page untouched.
        /// </summary>
        private async Task OnCreateClick(IEnumerable<WTM_BUSINESS_View> items)
        {
            if(await this.OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"], null, Size.ExtraExtraLarge) == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
        
        /// <summary>
        /// Same flow as create, but the expression gives the Edit dialog the row's ID, as a string,
        /// in its id so the dialog can load that record.
        /// </summary>
        private async Task OnEditClick(WTM_BUSINESS_View item)
        {
            if(await this.OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge) == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
        /// <summary>
        /// The dialog result is ignored and nothing reloads. This is also reached by clicking a
        /// customer name cell.
        /// </summary>
        private async Task OnDetailsClick(WTM_BUSINESS_View item)
        {
            await this.OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge);
        }
        private async Task OnBatchDeleteClick()
        {

            // SelectedRows may be null or empty; in either case a toast asks for at least one row
            // and no request is sent.
            if (dataTable.SelectedRows?.Any() == true)
            {
                // All selected IDs go in one POST to the batch delete endpoint, and the success
                // text is the localized Sys.BatchDeleteSuccess with s as its argument. The reload
                // afterwards removes the deleted rows from view.
                await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_BUSINESS/batchdelete", (s) => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s], null, HttpMethodEnum.POST);
                await dataTable.QueryAsync();
            }
            else
            {
                await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
            }
        }

        /// <summary>
        /// Single-row delete reuses the batch endpoint with a one-item list. It runs only after the
        /// user confirms the PopConfirmButton built in BuildRowButtons.
        /// </summary>
        private async Task OnDeleteClick(WTM_BUSINESS_View item)
        {
            await PostsData(new List<string>() { item.ID.ToString() }, "/api/WTM_BUSINESS/batchdelete", (s) => "Sys.OprationSuccess", null, HttpMethodEnum.POST);
            await dataTable.QueryAsync();
        }


        private async Task OnExportClick(IEnumerable<WTM_BUSINESS_View> items)
        {
            // Export follows the selection. With three rows ticked, a list of three ID strings
            // goes to ExportExcelByIds. With none ticked, the current SearchModel goes to
            // ExportExcel, so the file holds every record matching the filters, not just the
            // visible page.
            if(dataTable.SelectedRows?.Any() == true)
            {
                await Download("/api/WTM_BUSINESS/ExportExcelByIds", dataTable.SelectedRows.Select(x=>x.ID.ToString()).ToList(), HttpMethodEnum.POST);
            }
            else
            {
                await Download("/api/WTM_BUSINESS/ExportExcel", SearchModel, HttpMethodEnum.POST);
            }
        }

        private async Task OnImportClick(IEnumerable<WTM_BUSINESS_View> items)
        {
            // A Yes result reloads the table so that imported rows show up.
            if (await this.OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"], null, Size.ExtraExtraLarge) == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames across renders;
        /// they must not be computed from counters or conditions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Search panel: its OnSearch event is wired to DoSearch and its body is the search
            // form.
            builder.OpenComponent<WTSearchPanel>(0);
            builder.AddAttribute(1, "OnSearch", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(DoSearch)));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildSearchForm);
            builder.CloseComponent();

            builder.OpenComponent<Table<WTM_BUSINESS_View>>(3);
            // The table gets its rows only through OnSearch.
            builder.AddAttribute(4, "OnQueryAsync", new Func<QueryPageOptions, Task<QueryData<WTM_BUSINESS_View>>>(OnSearch));
            builder.AddAttribute(5, "IsPagination", true);
            builder.AddAttribute(6, "IsStriped", false);
            builder.AddAttribute(7, "IsBordered", true);
            builder.AddAttribute(8, "ShowRefresh", false);
            builder.AddAttribute(9, "FixedMultipleColumn", true);
            builder.AddAttribute(10, "IsFixedHeader", true);
            // With IsFixedHeader, this height bounds the scroll area so the header stays visible
            // while the rows scroll.
            builder.AddAttribute(11, "Height", (int?)500);
            builder.AddAttribute(12, "ShowColumnList", true);
            builder.AddAttribute(13, "ShowToolbar", true);
            builder.AddAttribute(14, "IsMultipleSelect", true);
            builder.AddAttribute(15, "ShowExtendButtons", true);
            builder.AddAttribute(15, "ExtendButtonColumnWidth", 180);
            // The built-in buttons are off. The toolbar and row templates below replace them so
            // that each action can be gated by IsAccessable.
            builder.AddAttribute(16, "ShowDefaultButtons", false);
            builder.AddAttribute(17, "ShowExtendEditButton", false);
            builder.AddAttribute(18, "ShowExtendDeleteButton", false);
            builder.AddAttribute(19, "style", "margin-top:10px;");
            // The table supplies a row model as context, and BuildColumns uses it only to bind
            // each column's field and expression.
            builder.AddAttribute(20, "TableColumns", (RenderFragment<WTM_BUSINESS_View>)(context => columns => BuildColumns(columns, context)));
            builder.AddAttribute(21, "TableToolbarTemplate", (RenderFragment)BuildToolbar);
            builder.AddAttribute(22, "RowButtonTemplate", (RenderFragment<WTM_BUSINESS_View>)(context => buttons => BuildRowButtons(buttons, context)));
            // Captures the rendered table instance into dataTable; a handler that runs before this
            // would find it null.
            builder.AddComponentReferenceCapture(23, reference => dataTable = (Table<WTM_BUSINESS_View>)reference);
            builder.CloseComponent();
        }

        private void BuildSearchForm(RenderTreeBuilder builder)
        {
            // The search fields sit inside a ValidateForm on SearchModel, laid out as an inline
            // row with two fields per row.
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", SearchModel);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                rowBuilder.OpenComponent<Row>(0);
                rowBuilder.AddAttribute(1, "ItemsPerRow", ItemsPerRow.Two);
                rowBuilder.AddAttribute(2, "RowType", RowType.Inline);
                rowBuilder.AddAttribute(3, "ChildContent", (RenderFragment)BuildSearchFields);
                rowBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field writes back through a ValueChanged callback, so SearchModel holds what is on
        /// screen when DoSearch runs.
        /// </summary>
        private void BuildSearchFields(RenderTreeBuilder builder)
        {
            // Multi-select over the fixed stage keys; the chosen keys are stored together as one
            // string in SelectedItemsID.
            builder.OpenComponent<MultiSelect<string>>(0);
            builder.AddAttribute(1, "Items", StageItems);
            builder.AddAttribute(2, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
            builder.AddAttribute(3, "Value", SearchModel.SelectedItemsID);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, v => SearchModel.SelectedItemsID = v));
            builder.AddAttribute(5, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.SelectedItemsID));
            builder.CloseComponent();

            // Year is free text, passed to the server as typed.
            builder.OpenComponent<BootstrapInput<string>>(6);
            builder.AddAttribute(7, "Value", SearchModel.Year);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, v => SearchModel.Year = v));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => SearchModel.Year));
            builder.CloseComponent();

            // Sequences 10 to 14 each open their own region in AddSelect, so the inner numbering
            // that restarts at 0 in every call does not clash. The customer, project and user
            // selects enable search, area passes null to keep the component default, and the
            // source select gets no item list.
            AddSelect(builder, 10, AllWTM_CUSTOMs, true, WtmBlazor.Localizer["Sys.All"], SearchModel.CustomId, v => SearchModel.CustomId = v, () => SearchModel.CustomId);
            AddSelect(builder, 11, AllWTM_AREAs, null, WtmBlazor.Localizer["Sys.All"], SearchModel.AreaId, v => SearchModel.AreaId = v, () => SearchModel.AreaId);
            AddSelect(builder, 12, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"], SearchModel.BusinessSource, v => SearchModel.BusinessSource = v, () => SearchModel.BusinessSource);
            AddSelect(builder, 13, AllWTM_PROJECTs, true, WtmBlazor.Localizer["Sys.All"], SearchModel.ProjectId, v => SearchModel.ProjectId = v, () => SearchModel.ProjectId);
            AddSelect(builder, 14, AllFrameworkUsers, true, WtmBlazor.Localizer["Sys.All"], SearchModel.MarkManageId, v => SearchModel.MarkManageId = v, () => SearchModel.MarkManageId);
        }

        /// <summary>
        /// Emits one Select&lt;TValue&gt; bound through value, setter and expression. OpenRegion
        /// gives each call its own sequence space, which is what lets every call reuse the numbers
        /// 0 to 6. A null items or showSearch leaves that attribute out entirely, so the
        /// component's own default applies.
        /// </summary>
        private void AddSelect<TValue>(RenderTreeBuilder builder, int sequence, List<SelectedItem> items, bool? showSearch, string placeHolder, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Select<TValue>>(0);
            if (items != null)
            {
                builder.AddAttribute(1, "Items", items);
            }
            if (showSearch.HasValue)
            {
                builder.AddAttribute(2, "ShowSearch", showSearch.Value);
            }
            builder.AddAttribute(3, "PlaceHolder", placeHolder);
            // Cast to object so the general attribute overload is used for any TValue.
            builder.AddAttribute(4, "Value", (object)value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create(this, setter));
            builder.AddAttribute(6, "ValueExpression", expression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildColumns(RenderTreeBuilder builder, WTM_BUSINESS_View context)
        {
            // The first three columns are fixed, so they stay in place while the rest scroll
            // horizontally. Only the customer name and business name columns are sortable.
            AddColumn(builder, 0, 50, context.Year, v => context.Year = v, () => context.Year, isFixed: true);
            AddColumn(builder, 1, 50, context.Month, v => context.Month = v, () => context.Month, isFixed: true);
            // The customer name column uses a template that shows the name in the primary color
            // and opens the details dialog on click. value.Row is the row being rendered, not the
            // column's context model.
            AddColumn<string>(builder, 2, 300, context.CustomAllName_view, v => context.CustomAllName_view = v, () => context.CustomAllName_view, isFixed: true, sortable: true,
                template: value => content =>
                {
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "class", "text-primary");
                    content.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(value.Row)));
                    content.AddContent(3, value.Value);
                    content.CloseElement();
                });
            AddColumn(builder, 3, 100, context.AreaName_view, v => context.AreaName_view = v, () => context.AreaName_view);
            AddColumn(builder, 4, 100, context.Name_view, v => context.Name_view = v, () => context.Name_view);
            AddColumn(builder, 5, 100, context.ProjectName_view, v => context.ProjectName_view = v, () => context.ProjectName_view);
            AddColumn(builder, 6, 150, context.BusinessName, v => context.BusinessName = v, () => context.BusinessName, sortable: true);
            AddColumn(builder, 7, 100, context.BusinessSource, v => context.BusinessSource = v, () => context.BusinessSource);
            AddColumn(builder, 8, 100, context.BusinessStatus, v => context.BusinessStatus = v, () => context.BusinessStatus);
            AddColumn(builder, 9, 100, context.ProjectTarget, v => context.ProjectTarget = v, () => context.ProjectTarget);
            AddColumn(builder, 10, 100, context.DealRate, v => context.DealRate = v, () => context.DealRate);
            // Both signing date columns show only year and month.
            AddColumn(builder, 11, 100, context.PreSignDate, v => context.PreSignDate = v, () => context.PreSignDate, formatString: "yyyy-MM");
            AddColumn(builder, 12, 100, context.ActSignDate, v => context.ActSignDate = v, () => context.ActSignDate, formatString: "yyyy-MM");
            AddColumn(builder, 13, 100, context.DealCycle, v => context.DealCycle = v, () => context.DealCycle);
            AddColumn(builder, 14, 100, context.DealMoney, v => context.DealMoney = v, () => context.DealMoney);
        }

        /// <summary>
        /// Does for columns what AddSelect does for selects: one region per column, with optional
        /// attributes added only when requested. Fixed inner sequence numbers keep the diff stable
        /// whether or not an optional attribute is present.
        /// </summary>
        private void AddColumn<TType>(RenderTreeBuilder builder, int sequence, int width, TType field, Action<TType> setter, Expression<Func<TType>> expression, bool isFixed = false, bool sortable = false, string formatString = null, RenderFragment<TableColumnContext<WTM_BUSINESS_View, TType>> template = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TableColumn<WTM_BUSINESS_View, TType>>(0);
            builder.AddAttribute(1, "Width", (int?)width);
            if (isFixed)
            {
                builder.AddAttribute(2, "Fixed", true);
            }
            if (sortable)
            {
                builder.AddAttribute(3, "Sortable", true);
            }
            if (formatString != null)
            {
                builder.AddAttribute(4, "FormatString", formatString);
            }
            // Field, FieldChanged and FieldExpression together tell the column which property of
            // the row it shows; the table resolves the property from the expression.
            builder.AddAttribute(5, "Field", (object)field);
            builder.AddAttribute(6, "FieldChanged", EventCallback.Factory.Create(this, setter));
            builder.AddAttribute(7, "FieldExpression", expression);
            if (template != null)
            {
                builder.AddAttribute(8, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildToolbar(RenderTreeBuilder builder)
        {
            // Each toolbar button appears only when the user can reach its API path. Distinct
            // region sequences keep the buttons apart even when earlier ones are hidden.
            if (IsAccessable("/api/WTM_BUSINESS/Add"))
            {
                AddToolbarButton(builder, 0, "fa fa-fw fa-plus", WtmBlazor.Localizer["Sys.Create"], OnCreateClick, false);
            }
            if (IsAccessable("/api/WTM_BUSINESS/Import"))
            {
                AddToolbarButton(builder, 1, "fa fa-fw fa-upload", WtmBlazor.Localizer["Sys.Import"], OnImportClick, false);
            }
            if (IsAccessable("/api/WTM_BUSINESS/ExportExcel"))
            {
                // Export is the only button marked async, so the table shows it busy while the
                // download runs.
                AddToolbarButton(builder, 2, "fa fa-fw fa-download", WtmBlazor.Localizer["Sys.Export"], OnExportClick, true);
            }
        }

        /// <summary>
        /// onClick receives the table's selected rows when invoked, though OnExportClick reads
        /// dataTable.SelectedRows directly.
        /// </summary>
        private void AddToolbarButton(RenderTreeBuilder builder, int sequence, string icon, string text, Func<IEnumerable<WTM_BUSINESS_View>, Task> onClick, bool isAsync)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TableToolbarButton<WTM_BUSINESS_View>>(0);
            builder.AddAttribute(1, "Color", Color.Primary);
            builder.AddAttribute(2, "Icon", icon);
            builder.AddAttribute(3, "Text", text);
            builder.AddAttribute(4, "OnClickCallback", onClick);
            if (isAsync)
            {
                builder.AddAttribute(5, "IsAsync", true);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildRowButtons(RenderTreeBuilder builder, WTM_BUSINESS_View context)
        {
            // The right padding keeps the row buttons off the cell edge.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "padding-right:10px;");
            if (IsAccessable("/api/WTM_BUSINESS/Edit"))
            {
                AddCellButton(builder, 2, Color.Success, "fa fa-edit", WtmBlazor.Localizer["Sys.Edit"], () => OnEditClick(context));
            }
            // The details permission is checked against the route pattern with {id}, not a
            // concrete ID.
            if (IsAccessable("/api/WTM_BUSINESS/{id}"))
            {
                AddCellButton(builder, 3, Color.Info, "fa fa-info", WtmBlazor.Localizer["Sys.Details"], () => OnDetailsClick(context));
            }
            if (IsAccessable("/api/WTM_BUSINESS/BatchDelete"))
            {
                // Deletion goes through a confirm popup sized and colored to match the other row
                // buttons; OnDeleteClick is attached to OnConfirm, not to a plain click.
                builder.OpenComponent<PopConfirmButton>(4);
                builder.AddAttribute(5, "Icon", "fa fa-trash");
                builder.AddAttribute(6, "Text", (string)WtmBlazor.Localizer["Sys.Delete"]);
                builder.AddAttribute(7, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
                builder.AddAttribute(8, "Color", Color.Danger);
                builder.AddAttribute(9, "Size", Size.ExtraSmall);
                builder.AddAttribute(10, "Content", (string)WtmBlazor.Localizer["Sys.DeleteConfirm"]);
                builder.AddAttribute(11, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                builder.AddAttribute(12, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.Delete"]);
                builder.AddAttribute(13, "ConfirmButtonColor", Color.Danger);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Extra-small row-cell button. onClick is wrapped in an EventCallback on this page, so the
        /// page re-renders after the handler completes.
        /// </summary>
        private void AddCellButton(RenderTreeBuilder builder, int sequence, Color color, string icon, string text, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TableCellButton>(0);
            builder.AddAttribute(1, "Size", Size.ExtraSmall);
            builder.AddAttribute(2, "Color", color);
            builder.AddAttribute(3, "Icon", icon);
            builder.AddAttribute(4, "Text", text);
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
            builder.CloseRegion();
        }

    }
}
