/*
 * Provides an admin page for listing, searching and maintaining visit plan records through HTTP
 * API calls. On initialization it loads three option lists from the API, and the table's search
 * callback sends the shared SearchModel with the paging options to the search endpoint. The
 * create, edit and import dialogs reload the table only when they return Yes, while the deletes
 * reload it after every post. Export sends either the selected row IDs or the current search
 * filter.
 */
using BootstrapBlazor.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using WtmBlazorUtils;
using WalkingTec.Mvvm.Core.Extensions;
using WalkingTec.Mvvm.Core;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{       
    [ActionDescription("拜访计划维护", "wtmProject.Controllers,WTM_VISIT_PLAN")]
    [Route("/_Admin/WTM_VISIT_PLAN")]
    public partial class Index :  BasePage
    {
        /// <summary>
        /// Every handler below calls this field, so it must be assigned before any of them runs.
        /// </summary>
        Table<WTM_VISIT_PLAN_View> dataTable = null;

        /// <summary>
        /// The same instance feeds both the table search and filter-based export, so an export
        /// without a selection uses whatever filters are currently set.
        /// </summary>
        WTM_VISIT_PLANSearcher SearchModel = new WTM_VISIT_PLANSearcher();
        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();
        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        protected override async Task OnInitializedAsync()
        {
            // The three lists are fetched one after another, each awaited before the next, and
            // each call passes the localized Sys.All text as its placeholder.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs",HttpMethodEnum.GET,placeholder: WtmBlazor.Localizer["Sys.All"]);
            
            AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_AREAs",HttpMethodEnum.GET,placeholder: WtmBlazor.Localizer["Sys.All"]);
            
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetFrameworkUsers",HttpMethodEnum.GET,placeholder: WtmBlazor.Localizer["Sys.All"]);
            
            await base.OnInitializedAsync();
        }
                
        private async Task<QueryData<WTM_VISIT_PLAN_View>> OnSearch(QueryPageOptions opts)
        {
            return await StartSearch<WTM_VISIT_PLAN_View>("/api/WTM_VISIT_PLAN/Search", SearchModel, opts);
        }

        private void DoSearch()
        {
            // The query is not awaited, so DoSearch returns before the table has finished
            // reloading.
            dataTable.QueryAsync();
        }
        private async Task OnCreateClick(IEnumerable<WTM_VISIT_PLAN_View> items)
        {
            var result = await OpenDialog<CreateOld>(WtmBlazor.Localizer["Sys.Create"], size: Size.ExtraExtraLarge);
            if (result == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
        private async Task OnEditClick(WTM_VISIT_PLAN_View item)
        {
            // The dialog receives the row's ID converted to a string through its id parameter.
            var result = await OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString()
, size: Size.ExtraExtraLarge);
            if (result == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
        private async Task OnDetailsClick(WTM_VISIT_PLAN_View item)
        {
            var result = await OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString()
, size: Size.ExtraExtraLarge);
        }
        private async Task OnBatchDeleteClick()
        {
            // A null selection is treated like an empty one, so both lead to the information toast
            // instead of a post.
            if (dataTable.SelectedRows?.Any() == true)
            {
                await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_VISIT_PLAN/batchdelete",s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s]);
                await dataTable.QueryAsync();
            }
            else
            {
                await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"], autoHide: true);
            }
        }
        private async Task OnDeleteClick(WTM_VISIT_PLAN_View item)
        {           
            // A single delete reuses the batch endpoint with a one-element list of the row's ID.
            await PostsData(new List<string>(){item.ID.ToString()}, "/api/WTM_VISIT_PLAN/batchdelete",s => "Sys.OprationSuccess");
            await dataTable.QueryAsync();
        }
        private async Task OnExportClick(IEnumerable<WTM_VISIT_PLAN_View> items)
        {
            // If 3 rows are selected, only those 3 IDs are exported. With none selected, the
            // current SearchModel is sent instead.
            if (dataTable.SelectedRows?.Any() == true)
            {
                await Download("/api/WTM_VISIT_PLAN/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
            }
            else
            {
                await Download("/api/WTM_VISIT_PLAN/ExportExcel", SearchModel);
            }
        }
        private async Task OnImportClick(IEnumerable<WTM_VISIT_PLAN_View> items)
        {
            var result = await OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"], size: Size.ExtraExtraLarge);
            if (result == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
    }
}
