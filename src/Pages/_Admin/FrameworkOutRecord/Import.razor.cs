/*
 * Lets a user download an Excel template, post the filled file to the import endpoint and, when
 * the server returns an error file id, reveal a row for downloading that file. Submit stores the
 * id and shows the row, and DownloadErrorFile reads that id. OnClose ends the dialog with a Yes
 * result.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using WalkingTec.Mvvm.Core.Extensions;
using WalkingTec.Mvvm.Core.Support.FileHandlers;
using System.Net.Http;
using System.Net.Http.Headers;
using wtmProject.ViewModel._Admin.FrameworkOutRecordVMs;

namespace wtmProject.Shared.Pages._Admin.FrameworkOutRecord
{
    [Route("/_Admin/FrameworkOutRecord/Import")]
    public partial class Import : BasePage
    {
        private FrameworkOutRecordImportVM Model = new FrameworkOutRecordImportVM();
        /// <summary>
        /// Inline style that keeps the error-file row hidden until an import failure returns an
        /// error file id.
        /// </summary>
        private string ErrorRowStyle = "display:none";
        private string ErrorFileId;
        private ValidateForm vform { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

        }
        private async Task DownloadTemplate()
        {
            await Download("/api/_FrameworkOutRecord/GetExcelTemplate", new { });
        }

        private async Task Submit(EditContext context)
        {
            await PostsForm(vform, "/api/_FrameworkOutRecord/import", (s) => WtmBlazor.Localizer["Sys.ImportSuccess", s],
            (err) =>
            {
                // Only a failure carrying Entity.ErrorFileId shows the error row; any other
                // failure becomes a toast with its first error.
                if (err.Form.ContainsKey("Entity.ErrorFileId"))
                {
                    ErrorRowStyle = "display:visiable";
                    ErrorFileId = err.Form["Entity.ErrorFileId"];
                }
                else
                {
                    WtmBlazor.Toast.Error(WtmBlazor.Localizer["Sys.Error"], err.GetFirstError());
                }
            });
        }

        private async Task DownloadErrorFile()
        {
            // ErrorFileId stays null until Submit stores one, which happens only after such a
            // failure.
            await Download("/api/_file/DownloadFile/" + ErrorFileId, new { });
        }

        public void OnClose()
        {
            CloseDialog(DialogResult.Yes);
        }

    }
}
