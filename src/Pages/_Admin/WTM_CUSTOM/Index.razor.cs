/*
 * Shows customer records in a table and routes each toolbar or row action to a dialog or to the
 * WTM_CUSTOM API. Searches send SearchModel with the table's paging options to the search
 * endpoint. Create, edit and import reload the table only when their dialog returns Yes, while
 * deletes reload after posting IDs. Export sends the selected IDs when rows are selected and the
 * current filters otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;

#pragma warning disable 1591
namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
	[ActionDescription("客户维护", "wtmProject.Controllers,WTM_CUSTOM")]
	[Route("/_Admin/WTM_CUSTOM")]
	public partial class Index:BasePage
	{
		[Inject] 
		private IJSRuntime jsRuntime { get; set; }


		protected override async Task OnInitializedAsync()
		{
			// Loads the area options into AllWTM_AREAs, passing the localized Sys.All text.
			AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.All"], null);
			// The tab-title call is discarded rather than awaited, so initialization does not wait
			// for it.
			_ = jsRuntime.InvokeVoidAsync("setTabTitle", new object[] { "客户档案" });
			await base.OnInitializedAsync();
		}

		private async Task<QueryData<WTM_CUSTOM_View>> OnSearch(QueryPageOptions opts)
		{
			return await StartSearch<WTM_CUSTOM_View>("/api/WTM_CUSTOM/Search", SearchModel, opts);
		}

		private void DoSearch()
		{
			dataTable.QueryAsync();
		}

		private async Task OnCreateClick(IEnumerable<WTM_CUSTOM_View> items)
		{
			if(await OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"], null, Size.ExtraExtraLarge, null) == DialogResult.Yes)
				await dataTable.QueryAsync();
		}

		private async Task OnEditClick(WTM_CUSTOM_View item)
		{
			// The Edit dialog receives the row's ID as a string through its id parameter.
			if(await OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x=>x.id == item.ID.ToString(), Size.ExtraExtraLarge, null) == DialogResult.Yes)
				await dataTable.QueryAsync();
		}

		private async Task OnDetailsClick(WTM_CUSTOM_View item)
		{
			// The result is discarded and the table is not reloaded after viewing details.
			var dialogresult = await OpenDialog<Report>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge, null);
		}

		private async Task OnBatchDeleteClick()
		{
			// The ?. together with == true treats a null selection like an empty one, so the toast
			// is shown instead.
			if(dataTable.SelectedRows?.Any() == true)
			{
				await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_CUSTOM/batchdelete",
					s => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s] );
				await dataTable.QueryAsync();
			}
			else
			{
				await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"],WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
			}
		}

		private async Task OnDeleteClick(WTM_CUSTOM_View item)
		{
			// A single delete reuses the batch endpoint with a one-element ID list.
			await PostsData(new List<string>{item.ID.ToString()}, "/api/WTM_CUSTOM/batchdelete", s=>"Sys.OprationSuccess");
			await dataTable.QueryAsync();
		}

		private async Task OnExportClick(IEnumerable<WTM_CUSTOM_View> items)
		{
			if(dataTable.SelectedRows?.Any() == true)
			{
				await Download("/api/WTM_CUSTOM/ExportExcelByIds", dataTable.SelectedRows.Select(x=>x.ID.ToString()).ToList());
			}
			else
			{
				await Download("/api/WTM_CUSTOM/ExportExcel", SearchModel);
			}
		}

		private async Task OnImportClick(IEnumerable<WTM_CUSTOM_View> items)
		{
			if(await OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"], null, Size.ExtraExtraLarge, null) == DialogResult.Yes)
				await dataTable.QueryAsync();
		}

		/// <summary>
		/// Holds the filters used by both OnSearch and the export path taken when no rows are
		/// selected, so both use the same criteria.
		/// </summary>
		private WTM_CUSTOMSearcher SearchModel  = new WTM_CUSTOMSearcher ();

		private List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();

		private Table<WTM_CUSTOM_View> dataTable;
	}
}
#pragma warning restore 1591
