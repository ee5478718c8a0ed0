/*
 * Read-only project view: it fetches the project by id when initialized, replacing the empty
 * default model, and OnClose closes the dialog.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_PROJECTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_PROJECT
{
    public partial class Details : BasePage
    {
        private ValidateForm? vform { get; set; }

        [Parameter]
        public string? id { get; set; }

        private WTM_PROJECTVM? Model = new();
        protected override async Task OnInitializedAsync()
        {
            var res = await WtmBlazor.Api.CallAPI<WTM_PROJECTVM>("/api/WTM_PROJECT/" + id);
            // If the response carries no data, the freshly built model is kept, so Model stays
            // non-null here.
            Model = res.Data ?? Model;
        }
        //关闭对话框
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
