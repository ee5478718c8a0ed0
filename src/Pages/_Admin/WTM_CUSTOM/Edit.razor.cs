/*
 * A Blazor page edits one WTM_CUSTOM record, chosen by the id in the route. On init it loads two
 * option lists and the record from the API, then keeps the record's CustomPerson rows in a
 * separate list field. Submit copies that list back into the entity before sending the form as a
 * PUT. OnInput looks up a name for the typed text and stores it in CustomName.
 */
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using wtmProject.Model;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WalkingTec.Mvvm.Core;

namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
    [Route("/_Admin/WTM_CUSTOM/Edit/{id}")]
	public partial class Edit
    {
        #region Service            
        [Inject] private MessageService MessageService { get; set; }
        #endregion

		#region Parameters

		#endregion

		#region Properties

		List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();
		List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        private ValidateForm? vform { get; set; }


        #endregion

        #region UI
        private WTM_CUSTOMVM? Model = new();
        [Parameter] public string id { get; set; }
        private IEnumerable<WTM_CUSTOM_PERSON>? list { get; set; }
        protected override async Task OnInitializedAsync()
        {
			AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", HttpMethodEnum.GET, null, null, null,WtmBlazor.Localizer["Sys.PleaseSelect"],null);
			AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null,WtmBlazor.Localizer["Sys.PleaseSelect"],null);
			var data = await WtmBlazor.Api.CallAPI<WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + id);
            // If the API returns no data, the default empty model is kept.
            Model = data.Data ?? Model;
            list = Model.Entity.CustomPerson;
            await base.OnInitializedAsync();
        }       

        private async Task Submit(EditContext context)
        {
            // Writes the edited rows back into the entity so the PUT body carries them.
            Model.Entity.CustomPerson = list.ToList();
            await this.PostsForm(vform, "/api/WTM_CUSTOM/edit", s => "Sys.OprationSuccess", null, HttpMethodEnum.PUT);
        }


        private async Task OnInput(ChangeEventArgs e)
        {
            // Empty input leaves CustomName as it was; only non-empty text triggers a lookup.
            if (!string.IsNullOrEmpty(e.Value.ToString()))
            {
                // Escaping keeps spaces or "&" in the typed text from breaking the query string.
                var data = await WtmBlazor.Api.CallAPI<string>("/api/WTM_CUSTOM/GetNameList?name=" + Uri.EscapeDataString(e.Value.ToString()));
                if (data != null && !string.IsNullOrEmpty(data.Data))
                {
                    Model.Entity.CustomName = data.Data;
                }
                else
                {
                    // A missing or empty result clears CustomName rather than keeping an earlier
                    // match.
                    Model.Entity.CustomName = null;
                }
            }
        }


        

        public void OnClose()
        {
            CloseDialog();
        }
		#endregion
	}
}
