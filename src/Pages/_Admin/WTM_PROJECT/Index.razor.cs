/*
 * Builds the project admin page in code. It has a search form bound to a WTM_PROJECTSearcher and a
 * paged, multi-select table of WTM_PROJECT_View rows. The table loads each page through OnSearch,
 * which sends the searcher's current values and the table's paging options to the search endpoint,
 * so the form and the table share SearchModel as their filter state. Toolbar and row buttons are
 * rendered only when IsAccessable allows the matching API path; each one opens a dialog, posts IDs
 * or starts a download. After a create, edit, import or delete, the page reloads the table through
 * dataTable, which is set by a reference capture during rendering.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_PROJECTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_PROJECT;

[ActionDescription("项目维护", "wtmProject.Controllers,WTM_PROJECT")]
[Route("/_Admin/WTM_PROJECT")]
public class Index : BasePage
{

    /// <summary>
    /// Filter state shared by the search inputs, OnSearch and the export-all path. The inputs write
    /// into it through ValueChanged, but the table is only queried again when the search button is
    /// pressed.
    /// </summary>
    private WTM_PROJECTSearcher? SearchModel = new();
    /// <summary>
    /// Assigned by the component reference capture at the end of BuildRenderTree, so it stays null
    /// until the table has rendered once. The handlers that dereference it run from buttons inside
    /// that table.
    /// </summary>
    private Table<WTM_PROJECT_View>? dataTable;

    /// <summary>
    /// Sequence numbers are fixed literals, one per call site, so Blazor's diff can match frames
    /// between renders. Keep them constant and unique when adding or moving attributes, or updates
    /// may be applied to the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ValidateForm>(0);
        builder.AddAttribute(1, "Model", SearchModel);
        // The form's ChildContent nests a Row that lays out the two inputs and the search button,
        // three per line.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<Row>(3);
            form.AddAttribute(4, "ItemsPerRow", ItemsPerRow.Three);
            form.AddAttribute(5, "RowType", RowType.Inline);
            form.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<BootstrapInput<string>>(7);
                // Value, ValueChanged and ValueExpression together make a hand-written two-way
                // binding. ValueExpression identifies the bound property to the form's edit
                // context.
                row.AddAttribute(8, "Value", SearchModel!.ProjectCode);
                row.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { SearchModel!.ProjectCode = v; }));
                row.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => SearchModel!.ProjectCode));
                row.CloseComponent();

                row.OpenComponent<BootstrapInput<string>>(11);
                row.AddAttribute(12, "Value", SearchModel!.ProjectName);
                row.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, v => { SearchModel!.ProjectName = v; }));
                row.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => SearchModel!.ProjectName));
                row.CloseComponent();

                row.OpenComponent<Button>(15);
                row.AddAttribute(16, "Color", Color.Primary);
                row.AddAttribute(17, "Icon", "fa fa-search");
                row.AddAttribute(18, "Text", (string)WtmBlazor.Localizer["Sys.Search"]);
                // Pressing search only asks the table to requery; SearchModel is read at that
                // moment inside OnSearch.
                row.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
                row.CloseComponent();
            }));
            form.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Table<WTM_PROJECT_View>>(20);
        // The table calls this for the first load, for paging and for every QueryAsync, passing
        // its current QueryPageOptions.
        builder.AddAttribute(21, "OnQueryAsync", new Func<QueryPageOptions, Task<QueryData<WTM_PROJECT_View>>>(OnSearch));
        builder.AddAttribute(22, "IsPagination", true);
        builder.AddAttribute(23, "IsStriped", false);
        builder.AddAttribute(24, "IsBordered", true);
        builder.AddAttribute(25, "ShowRefresh", false);
        builder.AddAttribute(26, "ShowToolbar", true);
        // Multi-select fills dataTable.SelectedRows, which batch delete and export read.
        builder.AddAttribute(27, "IsMultipleSelect", true);
        builder.AddAttribute(28, "ShowExtendButtons", true);
        // The built-in add/edit/delete buttons are turned off; the toolbar and row templates below
        // supply their own permission-checked versions.
        builder.AddAttribute(29, "ShowDefaultButtons", false);
        builder.AddAttribute(30, "ShowExtendEditButton", false);
        builder.AddAttribute(31, "ShowExtendDeleteButton", false);
        builder.AddAttribute(32, "style", "margin-top:10px;");
        // The context row is used only to build each column's FieldExpression, which tells the
        // column which property of the row to show.
        builder.AddAttribute(33, "TableColumns", (RenderFragment<WTM_PROJECT_View>)(context => columns =>
        {
            columns.OpenComponent<TableColumn<WTM_PROJECT_View, string>>(34);
            columns.AddAttribute(35, "Field", context.ProjectCode);
            columns.AddAttribute(36, "FieldChanged", EventCallback.Factory.Create<string>(this, v => { context.ProjectCode = v; }));
            columns.AddAttribute(37, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectCode));
            columns.CloseComponent();

            columns.OpenComponent<TableColumn<WTM_PROJECT_View, string>>(38);
            columns.AddAttribute(39, "Field", context.ProjectName);
            columns.AddAttribute(40, "FieldChanged", EventCallback.Factory.Create<string>(this, v => { context.ProjectName = v; }));
            columns.AddAttribute(41, "FieldExpression", (Expression<Func<string>>)(() => context.ProjectName));
            columns.CloseComponent();
        }));
        builder.AddAttribute(42, "TableToolbarTemplate", (RenderFragment)(toolbar =>
        {
            // Each toolbar button is rendered only if the user may reach its API path, so a user
            // without the right never sees the button.
            if (IsAccessable("/api/WTM_PROJECT/Add"))
            {
                toolbar.OpenComponent<TableToolbarButton<WTM_PROJECT_View>>(43);
                toolbar.AddAttribute(44, "Color", Color.Primary);
                toolbar.AddAttribute(45, "Icon", "fa fa-fw fa-plus");
                toolbar.AddAttribute(46, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
                toolbar.AddAttribute(47, "OnClickCallback", new Func<IEnumerable<WTM_PROJECT_View>, Task>(OnCreateClick));
                toolbar.CloseComponent();
            }
            if (IsAccessable("/api/WTM_PROJECT/BatchDelete"))
            {
                toolbar.OpenComponent<TableToolbarPopConfirmButton<WTM_PROJECT_View>>(48);
                toolbar.AddAttribute(49, "Color", Color.Primary);
                toolbar.AddAttribute(50, "Icon", "fa fa-fw fa-trash");
                toolbar.AddAttribute(51, "Text", (string)WtmBlazor.Localizer["Sys.BatchDelete"]);
                // OnBatchDeleteClick runs only after the user confirms in the pop-up.
                toolbar.AddAttribute(52, "OnConfirm", new Func<Task>(OnBatchDeleteClick));
                toolbar.AddAttribute(53, "Content", (string)WtmBlazor.Localizer["Sys.BatchDeleteConfirm"]);
                toolbar.AddAttribute(54, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                toolbar.AddAttribute(55, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.BatchDelete"]);
                toolbar.AddAttribute(56, "ConfirmButtonColor", Color.Danger);
                toolbar.CloseComponent();
            }
            if (IsAccessable("/api/WTM_PROJECT/Import"))
            {
                toolbar.OpenComponent<TableToolbarButton<WTM_PROJECT_View>>(57);
                toolbar.AddAttribute(58, "Color", Color.Primary);
                toolbar.AddAttribute(59, "Icon", "fa fa-fw fa-upload");
                toolbar.AddAttribute(60, "Text", (string)WtmBlazor.Localizer["Sys.Import"]);
                toolbar.AddAttribute(61, "OnClickCallback", new Func<IEnumerable<WTM_PROJECT_View>, Task>(OnImportClick));
                toolbar.CloseComponent();
            }
            if (IsAccessable("/api/WTM_PROJECT/ExportExcel"))
            {
                toolbar.OpenComponent<TableToolbarButton<WTM_PROJECT_View>>(62);
                toolbar.AddAttribute(63, "Color", Color.Primary);
                toolbar.AddAttribute(64, "Icon", "fa fa-fw fa-download");
                toolbar.AddAttribute(65, "Text", (string)WtmBlazor.Localizer["Sys.Export"]);
                toolbar.AddAttribute(66, "OnClickCallback", new Func<IEnumerable<WTM_PROJECT_View>, Task>(OnExportClick));
                // Marks the export button as async, since OnExportClick awaits a download.
                toolbar.AddAttribute(67, "IsAsync", true);
                toolbar.CloseComponent();
            }
        }));
        builder.AddAttribute(68, "RowButtonTemplate", (RenderFragment<WTM_PROJECT_View>)(context => buttons =>
        {
            // A div wraps the row's buttons so they share one padded cell.
            buttons.OpenElement(69, "div");
            buttons.AddAttribute(70, "style", "padding-right:10px;");
            if (IsAccessable("/api/WTM_PROJECT/Edit"))
            {
                buttons.OpenComponent<TableCellButton>(71);
                buttons.AddAttribute(72, "Size", Size.ExtraSmall);
                buttons.AddAttribute(73, "Color", Color.Success);
                buttons.AddAttribute(74, "Icon", "fa fa-edit");
                buttons.AddAttribute(75, "Text", (string)WtmBlazor.Localizer["Sys.Edit"]);
                buttons.AddAttribute(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditClick(context)));
                buttons.CloseComponent();
            }
            // The literal path with {id} is the permission key for viewing details.
            if (IsAccessable("/api/WTM_PROJECT/{id}"))
            {
                buttons.OpenComponent<TableCellButton>(77);
                buttons.AddAttribute(78, "Size", Size.ExtraSmall);
                buttons.AddAttribute(79, "Color", Color.Info);
                buttons.AddAttribute(80, "Icon", "fa fa-info");
                buttons.AddAttribute(81, "Text", (string)WtmBlazor.Localizer["Sys.Details"]);
                buttons.AddAttribute(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDetailsClick(context)));
                buttons.CloseComponent();
            }
            // Row delete is gated by the batch-delete right because OnDeleteClick posts to the
            // batch-delete endpoint.
            if (IsAccessable("/api/WTM_PROJECT/BatchDelete"))
            {
                buttons.OpenComponent<PopConfirmButton>(83);
                buttons.AddAttribute(84, "Icon", "fa fa-trash");
                buttons.AddAttribute(85, "Text", (string)WtmBlazor.Localizer["Sys.Delete"]);
                buttons.AddAttribute(86, "OnConfirm", new Func<Task>(() => OnDeleteClick(context)));
                buttons.AddAttribute(87, "Color", Color.Danger);
                buttons.AddAttribute(88, "Size", Size.ExtraSmall);
                buttons.AddAttribute(89, "Content", (string)WtmBlazor.Localizer["Sys.DeleteConfirm"]);
                buttons.AddAttribute(90, "CloseButtonText", (string)WtmBlazor.Localizer["Sys.Close"]);
                buttons.AddAttribute(91, "ConfirmButtonText", (string)WtmBlazor.Localizer["Sys.Delete"]);
                buttons.AddAttribute(92, "ConfirmButtonColor", Color.Danger);
                buttons.CloseComponent();
            }
            buttons.CloseElement();
        }));
        // Captures the rendered table instance into dataTable for later QueryAsync and
        // SelectedRows use.
        builder.AddComponentReferenceCapture(93, r => dataTable = (Table<WTM_PROJECT_View>)r);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    private async Task<QueryData<WTM_PROJECT_View>> OnSearch(QueryPageOptions opts)
    {
      // Passes the search path, the shared SearchModel and the table's paging options to
      // StartSearch and returns its QueryData to the table.
      return await StartSearch<WTM_PROJECT_View>("/api/WTM_PROJECT/Search", SearchModel, opts);
    }

    private void DoSearch()
    {
      // The null-conditional call does nothing if the table has not rendered yet.
      dataTable?.QueryAsync();
    }


 	
    private async Task OnCreateClick(IEnumerable<WTM_PROJECT_View> items)
    {
        // No parameters are passed. Only a Yes result reloads the table; closing the dialog any
        // other way leaves it as it was.
        var result = await OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"], null);
        if (result == DialogResult.Yes)
        {
          
          await dataTable!.QueryAsync();
          
        }
    }


    private async Task OnEditClick(WTM_PROJECT_View item)
    {
        // The expression sets the dialog's id to the row's ID as text, so the Edit dialog loads
        // that record. The table reloads only on Yes.
        var result = await OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString());
        if (result == DialogResult.Yes)
        {
          
          await dataTable!.QueryAsync();
          
        }
    }



    private async Task OnDetailsClick(WTM_PROJECT_View item)
    {
       // Details is view-only, so the table is not reloaded whatever the dialog returns.
       await OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString());
    }


    private async Task OnBatchDeleteClick()
    {
        // The ?.Any() == true test treats both a null and an empty selection as nothing selected,
        // which leads to the info toast. For example, with three rows selected their three IDs are
        // posted in one request, then the table reloads without them.
        if (dataTable!.SelectedRows?.Any() == true)
        {
          await PostsData(dataTable!.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_PROJECT/batchdelete", s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s]);
          await dataTable!.QueryAsync();
		}
        else
        {
          await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
        }

    }


    private async Task OnDeleteClick(WTM_PROJECT_View item)
    {
        // Deleting one row reuses the batch endpoint with a one-element list holding the row's ID
        // as a string.
        await PostsData(new() { item.ID.ToString() }, "/api/WTM_PROJECT/batchdelete", s => "Sys.OprationSuccess");
        await dataTable!.QueryAsync();
    }


	
	private async Task OnExportClick(IEnumerable<WTM_PROJECT_View> items)
	{

		// The selection decides the export mode. With two rows ticked, ExportExcelByIds receives
		// those two IDs as strings. With none ticked, ExportExcel receives the current
		// SearchModel, so the file follows the active filters.
		if(dataTable!.SelectedRows?.Any() == true)
		{
			await Download("/api/WTM_PROJECT/ExportExcelByIds",
						   dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
		}
		else
		{
			await Download("/api/WTM_PROJECT/ExportExcel",SearchModel!);
		}
		
	}

    private async Task OnImportClick(IEnumerable<WTM_PROJECT_View> items)
    {
        // Same flow as create: open the Import dialog with no parameters and reload the table only
        // on Yes.
        var result = await OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"], null);
        if (result == DialogResult.Yes)
        {
          
          await dataTable!.QueryAsync();
          
        }
    }

}
