/*
 * Dialog page that imports contract records from an uploaded spreadsheet. The user can download a
 * blank template, then submit the form to the import endpoint. If the import fails, the page
 * either offers a downloadable error file or shows a toast. Submit's error handler sets
 * ErrorRowStyle and ErrorFileId, and DownloadErrorFile then uses ErrorFileId.
 */
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT
{
    [Route("/_Admin/WTM_CONTRACT/Import")]
    public partial class Import : BasePage
    {
        private ValidateForm vform { get;set; }
        private WTM_CONTRACTImportVM Model = new WTM_CONTRACTImportVM();
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);            
        }

        private string ErrorRowStyle = "display:none";
        private async Task DownloadTemplate()
        {
            await Download("/api/WTM_CONTRACT/GetExcelTemplate", new WTM_CONTRACTTemplateVM());
        }

        private async Task Submit(EditContext context)
        {
            await PostsForm(vform, "/api/WTM_CONTRACT/import",
                  succeedAlert: (s) => WtmBlazor.Localizer["Sys.ImportSuccess", s],
                errorAct:
                  (err) => {
                    // When the server returns an error file id, the hidden error row is revealed
                    // and the id is kept for DownloadErrorFile. Otherwise only the first error is
                    // toasted.
                    if(err.Form.ContainsKey("Entity.ErrorFileId") == true)
                    {
                        ErrorRowStyle = "display:visiable";
                        ErrorFileId = err.Form["Entity.ErrorFileId"];
                    }
                    else
                    {
                        WtmBlazor.Toast.Error(WtmBlazor.Localizer["Sys.Error"], err.GetFirstError());
                    }
                  }
            );
        }


        //下载错误文件
        private string ErrorFileId = null;
        private async Task DownloadErrorFile()
        {
            // ErrorFileId is set only by Submit's error handler, so it stays null until an import
            // fails with an error file.
            await Download("/api/_file/DownloadFile/" + ErrorFileId, new WTM_CONTRACTTemplateVM());
        }


        public void OnClose()
        {
            this.CloseDialog(DialogResult.Close);
        }

    }
}
