/*
 * Project edit dialog: it loads the existing project by id, then Submit sends the form to the edit
 * endpoint, and OnClose closes the dialog.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_PROJECTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_PROJECT
{
    public partial class Edit:BasePage
    {
        private ValidateForm? vform { get; set; }

        [Parameter]
        public string? id { get; set; }
        private WTM_PROJECTVM? Model = new();
        protected override async Task OnInitializedAsync()
        {
            var res = await WtmBlazor.Api.CallAPI<WTM_PROJECTVM>("/api/WTM_PROJECT/" + id);
            // Keeps the empty model when the response has no data, so the form still has something
            // to bind.
            Model = res.Data ?? Model;
            await base.OnInitializedAsync();
        }


        private async Task Submit(EditContext context)
        {
            // PUT is passed explicitly here, while the create page leaves out the method argument
            // for the add endpoint.
            await PostsForm(vform, "/api/WTM_PROJECT/edit", s => "Sys.OprationSuccess", method: HttpMethodEnum.PUT);
        }

        //关闭对话框
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
