/*
 * Dialog for creating a project: Submit passes the validate form to PostsForm with the add
 * endpoint, and OnClose closes the dialog.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_PROJECTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_PROJECT
{
    public partial class Create:BasePage
    {
        private ValidateForm? vform { get; set; }

        private WTM_PROJECTVM Model = new WTM_PROJECTVM();
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        private async Task Submit(EditContext context)
        {
         // The lambda ignores its argument, so the same message key is given whatever the
         // response.
         await PostsForm(vform, "/api/WTM_PROJECT/add", s => "Sys.OprationSuccess");
        }

        //关闭对话框
        public void OnClose()
        {
          CloseDialog(DialogResult.Close);
        }
    }
}
