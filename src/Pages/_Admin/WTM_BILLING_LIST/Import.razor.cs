/*
 * Renders a three-step import dialog for billing list records as a hand-built Blazor render tree.
 * Step one downloads an Excel template, and step two uploads a file whose id is bound to the
 * import view model. A hidden step three offers an error file for download once the server reports
 * one. Submitting the validated form posts the model to the import endpoint, and a failure either
 * reveals the error row with the returned file id or shows a toast. Close dismisses the dialog
 * with a No result.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Support.FileHandlers;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST
{
    [Route("/_Admin/WTM_BILLING_LIST/Import")]
    public class Import : BasePage
    {
        /// <summary>
        /// View model the form validates and submits; the upload component writes the uploaded
        /// file's id into its UploadFileId.
        /// </summary>
        private WTM_BILLING_LISTImportVM Model = new WTM_BILLING_LISTImportVM();
        /// <summary>
        /// Filled by the reference capture when the form renders, then handed to PostsForm in
        /// Submit, so it stays null until the first render completes.
        /// </summary>
        private ValidateForm? vform { get; set; }
        /// <summary>
        /// Inline style for the error row, read on every render; it starts hidden and only Submit's
        /// error handler changes it.
        /// </summary>
        private string ErrorRowStyle = "display:none";
        /// <summary>
        /// Set only when a failed import returns an error file id; DownloadErrorFile appends it to
        /// the download URL.
        /// </summary>
        private string? ErrorFileId;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals per source position so Blazor's diffing can
            // match frames between renders; keep them constant and increasing rather than
            // computing them.
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)Model);
            // ValidateForm calls Submit only after validation of Model passes, so an invalid form
            // never reaches the import endpoint.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(4);
                form.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenElement(7, "span");
                    row.AddAttribute(8, "style", "font-size:18px;position:relative;top:5px;");
                    row.OpenComponent<Badge>(9);
                    row.AddAttribute(10, "Color", Color.Secondary);
                    row.AddAttribute(11, "ChildContent", (RenderFragment)(badge => badge.AddContent(12, "1")));
                    row.CloseComponent();
                    row.AddContent(13, WtmBlazor.Localizer["Sys.ImportStep1"].Value);
                    row.CloseElement();
                    row.OpenComponent<Button>(15);
                    row.AddAttribute(16, "type", "button");
                    row.AddAttribute(17, "Size", Size.Small);
                    row.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadTemplate));
                    row.AddAttribute(19, "Text", WtmBlazor.Localizer["Sys.DownloadTemplate"].Value);
                    row.AddAttribute(20, "IsAsync", true);
                    row.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<Row>(22);
                form.AddAttribute(23, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(24, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenElement(25, "span");
                    row.AddAttribute(26, "style", "font-size:18px;position:relative;top:30px;");
                    row.OpenComponent<Badge>(27);
                    row.AddAttribute(28, "Color", Color.Secondary);
                    row.AddAttribute(29, "ChildContent", (RenderFragment)(badge => badge.AddContent(30, "2")));
                    row.CloseComponent();
                    row.AddContent(31, WtmBlazor.Localizer["Sys.ImportStep2"].Value);
                    row.CloseElement();
                    row.OpenComponent<WTSimpleUpload<string>>(33);
                    row.AddAttribute(34, "DisplayText", "");
                    // Value, ValueChanged and ValueExpression together form the two-way binding;
                    // the expression lets the form attach validation messages to
                    // Model.UploadFileId.
                    row.AddAttribute(35, "Value", Model.UploadFileId);
                    row.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.UploadFileId = value));
                    row.AddAttribute(37, "ValueExpression", (Expression<Func<string>>)(() => Model.UploadFileId));
                    row.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<Row>(39);
                form.AddAttribute(40, "ItemsPerRow", ItemsPerRow.One);
                // Because this reads ErrorRowStyle at render time, changing the field in Submit
                // shows the row on the next re-render.
                form.AddAttribute(41, "style", ErrorRowStyle);
                form.AddAttribute(42, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenElement(43, "span");
                    row.AddAttribute(44, "style", "font-size:18px;position:relative;top:5px;");
                    row.OpenComponent<Badge>(45);
                    row.AddAttribute(46, "Color", Color.Warning);
                    row.AddAttribute(47, "ChildContent", (RenderFragment)(badge => badge.AddContent(48, "3")));
                    row.CloseComponent();
                    row.AddContent(49, WtmBlazor.Localizer["Sys.ImportStep3"].Value);
                    row.CloseElement();
                    row.OpenComponent<Button>(51);
                    row.AddAttribute(52, "type", "button");
                    row.AddAttribute(53, "Size", Size.Small);
                    row.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadErrorFile));
                    row.AddAttribute(55, "Text", WtmBlazor.Localizer["Sys.Download"].Value);
                    row.AddAttribute(56, "IsAsync", true);
                    row.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenElement(58, "div");
                form.AddAttribute(59, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(60);
                form.AddAttribute(61, "Color", Color.Primary);
                form.AddAttribute(62, "Icon", "fa fa-save");
                form.AddAttribute(63, "Text", WtmBlazor.Localizer["Sys.Close"].Value);
                form.AddAttribute(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                form.CloseComponent();
                form.OpenComponent<Button>(66);
                form.AddAttribute(67, "Color", Color.Primary);
                // Submit type triggers form validation and then OnValidSubmit, whereas the Close
                // button above has no submit type and bypasses validation.
                form.AddAttribute(68, "ButtonType", ButtonType.Submit);
                form.AddAttribute(69, "Icon", "fa fa-save");
                form.AddAttribute(70, "Text", WtmBlazor.Localizer["Sys.Import"].Value);
                form.AddAttribute(71, "IsAsync", true);
                form.CloseComponent();
                form.CloseElement();
            }));
            // The reference capture must follow the component's attributes and precede
            // CloseComponent to attach to the ValidateForm.
            builder.AddComponentReferenceCapture(72, component => vform = (ValidateForm)component);
            builder.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        async Task DownloadTemplate()
        {
            // The empty anonymous object is the request payload, since the template needs no
            // parameters.
            await Download("/api/WTM_BILLING_LIST/GetExcelTemplate", new { });
        }

        async Task Submit(EditContext context)
        {
            // On success the localized message receives the server's result string s; the error
            // callback inspects the returned form errors.
            await PostsForm(vform, "/api/WTM_BILLING_LIST/import", (s) => WtmBlazor.Localizer["Sys.ImportSuccess", s], err =>
            {
                // The server signals row-level failures by returning an error file id under this
                // key instead of a plain error message.
                if (err.Form.ContainsKey("Entity.ErrorFileId"))
                {
                    // Replacing the string removes display:none, so the error row appears with its
                    // download button.
                    ErrorRowStyle = "display:visiable";
                    ErrorFileId = err.Form["Entity.ErrorFileId"];
                }
                else
                {
                    // Errors without an error file are shown as a toast with only the first error.
                    WtmBlazor.Toast.Error(WtmBlazor.Localizer["Sys.Error"], err.GetFirstError(), true);
                }
            } );
        }
        
        async Task DownloadErrorFile()
        {
            // Reachable only through the error row, which becomes visible only after ErrorFileId
            // is assigned.
            await Download("/api/_file/DownloadFile/" + ErrorFileId, new { });
        }

        public void OnClose()
        {
            // Returns DialogResult.No to whoever opened the dialog.
            CloseDialog(DialogResult.No);
        }
    }
}
