/*
 * Renders a dialog page for importing visit plans in three numbered steps: download a template,
 * upload a filled-in file, and download an error file, a step shown only after a failed import
 * that returns one. BuildRenderTree lays the steps out inside a ValidateForm, and a valid submit
 * runs Submit, which posts the captured form to the import endpoint through the inherited
 * PostsForm. Model holds the uploaded file id written by the upload control. Submit's error
 * handler sets ErrorFileId and ErrorRowStyle, which the third row and DownloadErrorFile then read.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BootstrapBlazor.Components;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;
using WtmBlazorUtils;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;
using WalkingTec.Mvvm.Core;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    [Route("/_Admin/WTM_VISIT_PLAN/Import")]
    public class Import : BasePage
    {
        /// <summary>
        /// Backs the form: the upload control writes the uploaded file's id into
        /// Model.UploadFileId, and ValidateForm validates this object before Submit runs.
        /// </summary>
        private WTM_VISIT_PLANImportVM Model = new WTM_VISIT_PLANImportVM();
        /// <summary>
        /// Inline style for the third row. It starts hidden and is replaced only in Submit's error
        /// handler when the server reports an error file.
        /// </summary>
        private string ErrorRowStyle = "display:none";
        /// <summary>
        /// Id of the server-side error file. It stays null until a failed import supplies one, and
        /// DownloadErrorFile appends it to the download path.
        /// </summary>
        private string ErrorFileId;

        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree, so it is set only after
        /// the form has been rendered. Submit passes it to PostsForm.
        /// </summary>
        private ValidateForm vform { get; set; }

        /// <summary>
        /// The integer in each builder call is a sequence number that Blazor's diffing uses to
        /// match output between renders, so every call site keeps its own fixed number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)Model);
            // Runs only after ValidateForm has validated Model without errors.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<Row>(4);
                formBuilder.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
                formBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenElement(7, "span");
                    rowBuilder.AddAttribute(8, "style", "font-size:18px;position:relative;top:5px;");
                    rowBuilder.OpenComponent<Badge>(9);
                    rowBuilder.AddAttribute(10, "Color", Color.Info);
                    rowBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(badgeBuilder => badgeBuilder.AddContent(12, "1")));
                    rowBuilder.CloseComponent();
                    rowBuilder.AddContent(13, (string)WtmBlazor.Localizer["Sys.ImportStep1"]);
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(14, "\r\n            ");
                    rowBuilder.OpenComponent<Button>(15);
                    rowBuilder.AddAttribute(16, "type", "button");
                    rowBuilder.AddAttribute(17, "Size", Size.Small);
                    rowBuilder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadTemplate));
                    rowBuilder.AddAttribute(19, "Text", (string)WtmBlazor.Localizer["Sys.DownloadTemplate"]);
                    // IsAsync lets the button show a busy state while the awaited DownloadTemplate
                    // call is running.
                    rowBuilder.AddAttribute(20, "IsAsync", true);
                    rowBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(21, "\r\n        ");
                formBuilder.OpenComponent<Row>(22);
                formBuilder.AddAttribute(23, "ItemsPerRow", ItemsPerRow.Two);
                formBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenElement(25, "span");
                    rowBuilder.AddAttribute(26, "style", "font-size:18px;position:relative;top:30px;");
                    rowBuilder.OpenComponent<Badge>(27);
                    rowBuilder.AddAttribute(28, "Color", Color.Info);
                    rowBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(badgeBuilder => badgeBuilder.AddContent(30, "2")));
                    rowBuilder.CloseComponent();
                    rowBuilder.AddContent(31, (string)WtmBlazor.Localizer["Sys.ImportStep2"]);
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(32, "\r\n            ");
                    rowBuilder.OpenComponent<WTSimpleUpload<string>>(33);
                    rowBuilder.AddAttribute(34, "DisplayText", "");
                    rowBuilder.AddAttribute(35, "Value", Model.UploadFileId);
                    // ValueChanged stores the new file id on Model. ValueExpression tells the
                    // surrounding EditContext which field the control edits, so validation for
                    // UploadFileId attaches to this control.
                    rowBuilder.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.UploadFileId = value));
                    rowBuilder.AddAttribute(37, "ValueExpression", (Expression<Func<string>>)(() => Model.UploadFileId));
                    rowBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(38, "\r\n        ");
                formBuilder.OpenComponent<Row>(39);
                formBuilder.AddAttribute(40, "ItemsPerRow", ItemsPerRow.One);
                // Read on every render, so the row stays hidden while ErrorRowStyle is
                // "display:none". It changes only after Submit's error handler replaces that
                // value.
                formBuilder.AddAttribute(41, "style", ErrorRowStyle);
                formBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenElement(43, "span");
                    rowBuilder.AddAttribute(44, "style", "font-size:18px;position:relative;top:5px;");
                    rowBuilder.OpenComponent<Badge>(45);
                    // The Danger color sets this step apart from the two Info-colored steps above
                    // it.
                    rowBuilder.AddAttribute(46, "Color", Color.Danger);
                    rowBuilder.AddAttribute(47, "ChildContent", (RenderFragment)(badgeBuilder => badgeBuilder.AddContent(48, "3")));
                    rowBuilder.CloseComponent();
                    rowBuilder.AddContent(49, (string)WtmBlazor.Localizer["Sys.ImportStep3"]);
                    rowBuilder.CloseElement();
                    rowBuilder.AddMarkupContent(50, "\r\n            ");
                    rowBuilder.OpenComponent<Button>(51);
                    rowBuilder.AddAttribute(52, "type", "button");
                    rowBuilder.AddAttribute(53, "Size", Size.Small);
                    rowBuilder.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadErrorFile));
                    rowBuilder.AddAttribute(55, "Text", (string)WtmBlazor.Localizer["Sys.Download"]);
                    rowBuilder.AddAttribute(56, "IsAsync", true);
                    rowBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(57, "\r\n        ");
                formBuilder.OpenElement(58, "div");
                formBuilder.AddAttribute(59, "class", "modal-footer table-modal-footer");
                formBuilder.OpenComponent<Button>(60);
                formBuilder.AddAttribute(61, "Color", Color.Primary);
                formBuilder.AddAttribute(62, "Icon", "fa fa-save");
                formBuilder.AddAttribute(63, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                // Closes the hosting dialog through OnClose without posting anything.
                formBuilder.AddAttribute(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(65, "\r\n            ");
                formBuilder.OpenComponent<Button>(66);
                formBuilder.AddAttribute(67, "Color", Color.Primary);
                // This submit button is what starts ValidateForm's validation, and after it Submit
                // runs through OnValidSubmit.
                formBuilder.AddAttribute(68, "ButtonType", ButtonType.Submit);
                formBuilder.AddAttribute(69, "Icon", "fa fa-save");
                formBuilder.AddAttribute(70, "Text", (string)WtmBlazor.Localizer["Sys.Import"]);
                formBuilder.AddAttribute(71, "IsAsync", true);
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            // Captures the rendered ValidateForm into vform. Blazor requires a reference capture
            // to come after the component's attributes.
            builder.AddComponentReferenceCapture(72, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

		private async Task DownloadTemplate()
		{
			// Asks the template endpoint for the file with no parameters, using BasePage's
			// Download helper.
			await Download("/api/WTM_VISIT_PLAN/GetExcelTemplate", new { });
		}


		/// <summary>
		/// Posts the validated form to the import endpoint. The first callback builds the success
		/// message, and the second decides how failures are shown.
		/// </summary>
		private  async Task Submit(EditContext context)
		{
			// The success text is the localized ImportSuccess string with the server's result s
			// inserted.
			await PostsForm(vform, "/api/WTM_VISIT_PLAN/import", s => 
                WtmBlazor.Localizer["Sys.ImportSuccess", s], err => { 
                // An Entity.ErrorFileId entry in the form errors means the server produced a file
                // listing the bad rows. The handler keeps its id and reveals the third step
                // instead of showing a toast.
                if (err.Form.ContainsKey("Entity.ErrorFileId"))
                {
                    ErrorRowStyle = "display:visiable";
                    ErrorFileId = err.Form["Entity.ErrorFileId"];
                }
                else
                {
                    // Any other failure shows only the first error in a toast, and the error row
                    // stays hidden.
                    WtmBlazor.Toast.Error(WtmBlazor.Localizer["Sys.Error"], err.GetFirstError());
                }
            });
		}

		private async Task DownloadErrorFile()
		{
			// Builds the path from ErrorFileId. If no error file has been reported, the id is null
			// and the path ends at "DownloadFile/".
			await Download("/api/_file/DownloadFile/" + ErrorFileId, new { });
		}

		public void OnClose()
		{
			// Closes the dialog through BasePage, whether or not an import has run.
			CloseDialog();
		}
   }
}
