/*
 * Shows contract import records in a paged, searchable admin table and offers sync, create, edit,
 * details, delete, import and export actions on them. The three search inputs write into one
 * shared SearchModel. Pressing search, or finishing an action that changes data, calls
 * dataTable.QueryAsync; the table then calls OnSearch, which posts SearchModel and the paging
 * options to the Search endpoint. Each toolbar and row button is rendered only when IsAccessable
 * allows its API path. Dialog actions reload only on DialogResult.Yes, deletes always reload, and
 * sync reloads only when its call returns data.
 */
#pragma warning disable 1591

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT_IMPORT_TEMP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using BootstrapBlazor.Components;
    using WalkingTec.Mvvm.Core;
    using wtmProject;

    /// <summary>
    /// The ActionDescription pairs the page's display name with the controller key string given
    /// here, and the Route attribute makes the page reachable at /_Admin/WTM_CONTRACT_IMPORT_TEMP.
    /// </summary>
    [ActionDescription("合同导入", "wtmProject.Controllers,WTM_CONTRACT_IMPORT_TEMP")]
    [Route("/_Admin/WTM_CONTRACT_IMPORT_TEMP")]
    public class Index : WtmBlazorUtils.BasePage
    {
        /// <summary>
        /// Renders two top-level components in order: the search panel, then the data table. The
        /// integer passed with each frame is its sequence number, which Blazor uses to match frames
        /// between renders, so every number must stay unique and unchanged.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The panel's search button goes to DoSearch, which only asks the table to re-query;
            // the filter values are already in SearchModel through the input bindings below.
            __builder.OpenComponent<WtmBlazorUtils.WTSearchPanel>(0);
            __builder.AddAttribute(1, "OnSearch", (Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DoSearch)));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<BootstrapBlazor.Components.ValidateForm>(3);
                // The form's Model is SearchModel itself, so validation runs against the same
                // object that OnSearch and the filtered Excel export send to the server.
                __builder2.AddAttribute(4, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.SearchModel));
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<BootstrapBlazor.Components.Row>(6);
                    // Two inputs per row in inline layout; with three filters, the third input
                    // wraps onto a second row.
                    __builder3.AddAttribute(7, "ItemsPerRow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.ItemsPerRow>(BootstrapBlazor.Components.ItemsPerRow.Two));
                    __builder3.AddAttribute(8, "RowType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.RowType>(BootstrapBlazor.Components.RowType.Inline));
                    __builder3.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Two-way binding: Value shows SearchModel.ContractName, ValueChanged
                        // writes each edit back into it, and ValueExpression tells the form which
                        // field to validate. Typing alone never queries; the search button or
                        // another action has to call QueryAsync.
                        __builder4.OpenComponent<BootstrapBlazor.Components.BootstrapInput<System.String>>(10); __builder4.AddAttribute(11, "Value", this.SearchModel.ContractName); __builder4.AddAttribute(12, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.SearchModel.ContractName = __value, this.SearchModel.ContractName))); __builder4.AddAttribute(13, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => SearchModel.ContractName)); __builder4.CloseComponent();
                        __builder4.AddMarkupContent(14, "\r\n            ");
                        // Same binding pattern for Year, which is a string here, so whatever text
                        // is typed is sent unchanged as the filter.
                        __builder4.OpenComponent<BootstrapBlazor.Components.BootstrapInput<System.String>>(15); __builder4.AddAttribute(16, "Value", this.SearchModel.Year); __builder4.AddAttribute(17, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.SearchModel.Year = __value, this.SearchModel.Year))); __builder4.AddAttribute(18, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => SearchModel.Year)); __builder4.CloseComponent();
                        __builder4.AddMarkupContent(19, "\r\n            ");
                        // Same pattern for CustomName. These three are the only filters on the
                        // page, although the table shows seven columns.
                        __builder4.OpenComponent<BootstrapBlazor.Components.BootstrapInput<System.String>>(20); __builder4.AddAttribute(21, "Value", this.SearchModel.CustomName); __builder4.AddAttribute(22, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this.SearchModel.CustomName = __value, this.SearchModel.CustomName))); __builder4.AddAttribute(23, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => SearchModel.CustomName)); __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // Whitespace between the search panel and the table; it changes spacing only.
            __builder.AddMarkupContent(24, "\r\n\r\n\r\n\r\n");
            // The table of View rows; OnQueryAsync is OnSearch, so every page change and every
            // QueryAsync call fetches its rows from the server.
            __builder.OpenComponent<BootstrapBlazor.Components.Table<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>(25);
            __builder.AddAttribute(26, "OnQueryAsync", (System.Func<BootstrapBlazor.Components.QueryPageOptions, System.Threading.Tasks.Task<BootstrapBlazor.Components.QueryData<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>>)(this.OnSearch));
            __builder.AddAttribute(27, "IsPagination", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddAttribute(28, "IsStriped", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddAttribute(29, "IsBordered", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // The built-in refresh button is hidden, so the data reloads only through search or
            // through the handlers below.
            __builder.AddAttribute(30, "ShowRefresh", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder.AddAttribute(31, "ShowToolbar", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // Multiple selection lets the user tick rows; OnBatchDeleteClick and OnExportClick
            // both read SelectedRows to decide what they act on.
            __builder.AddAttribute(32, "IsMultipleSelect", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddAttribute(33, "ShowExtendButtons", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            // The table's own add, edit and delete buttons are switched off, so the only actions
            // are the ones in the two templates below, and each of them runs through this page's
            // handlers.
            __builder.AddAttribute(34, "ShowDefaultButtons", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder.AddAttribute(35, "ShowExtendEditButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder.AddAttribute(36, "ShowExtendDeleteButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder.AddAttribute(37, "style", "margin-top:10px;");
            // Defines the seven display columns for each row. Each FieldChanged callback casts the
            // row to the model type WTM_CONTRACT_IMPORT_TEMP before writing the value back, so the
            // View must stay convertible to that model or these callbacks throw.
            __builder.AddAttribute(38, "TableColumns", (Microsoft.AspNetCore.Components.RenderFragment<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>)((context) => (__builder2) => {
                // ContractName column: Field and FieldExpression read from the View row, while the
                // change callback writes through the model cast.
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(39); __builder2.AddAttribute(40, "Field", context.ContractName); __builder2.AddAttribute(41, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).ContractName = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).ContractName)); __builder2.AddAttribute(42, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.ContractName)); __builder2.CloseComponent();
                __builder2.AddMarkupContent(43, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(44); __builder2.AddAttribute(45, "Field", context.Year); __builder2.AddAttribute(46, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).Year = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).Year)); __builder2.AddAttribute(47, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.Year)); __builder2.CloseComponent();
                __builder2.AddMarkupContent(48, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(49); __builder2.AddAttribute(50, "Field", context.CustomName); __builder2.AddAttribute(51, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).CustomName = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).CustomName)); __builder2.AddAttribute(52, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.CustomName)); __builder2.CloseComponent();
                __builder2.AddMarkupContent(53, "\r\n        ");
                // ProjectType, CustomType, ProjectManage and MarkManage appear as columns but have
                // no matching search input.
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(54); __builder2.AddAttribute(55, "Field", context.ProjectType); __builder2.AddAttribute(56, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).ProjectType = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).ProjectType)); __builder2.AddAttribute(57, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.ProjectType)); __builder2.CloseComponent();
                __builder2.AddMarkupContent(58, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(59); __builder2.AddAttribute(60, "Field", context.CustomType); __builder2.AddAttribute(61, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).CustomType = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).CustomType)); __builder2.AddAttribute(62, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.CustomType)); __builder2.CloseComponent();
                __builder2.AddMarkupContent(63, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(64); __builder2.AddAttribute(65, "Field", context.ProjectManage); __builder2.AddAttribute(66, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).ProjectManage = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).ProjectManage)); __builder2.AddAttribute(67, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.ProjectManage)); __builder2.CloseComponent();
                __builder2.AddMarkupContent(68, "\r\n        ");
                __builder2.OpenComponent<BootstrapBlazor.Components.TableColumn<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View, System.String>>(69); __builder2.AddAttribute(70, "Field", context.MarkManage); __builder2.AddAttribute(71, "FieldChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).MarkManage = __value, ((wtmProject.Model.WTM_CONTRACT_IMPORT_TEMP)context).MarkManage)); __builder2.AddAttribute(72, "FieldExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => context.MarkManage)); __builder2.CloseComponent();
            }
            ));
            // Each toolbar button checks IsAccessable against one API path at render time; a user
            // without that permission never sees the button.
            __builder.AddAttribute(73, "TableToolbarTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The sync button is gated on the Add path, not on the SyncContract endpoint it
                // calls, so every user allowed to add records sees it.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/Add")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>(74);
                    __builder2.AddAttribute(75, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
                    __builder2.AddAttribute(76, "Icon", "fa fa-fw fa-plus");
                    __builder2.AddAttribute(77, "Text", "同步");
                    __builder2.AddAttribute(78, "OnClickCallback", (System.Func<System.Collections.Generic.IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>, System.Threading.Tasks.Task>)(this.OnSyncClick));
                    __builder2.CloseComponent();
                }
                // Create uses the same Add check as sync, so the two buttons always appear or
                // vanish together.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/Add")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>(79);
                    __builder2.AddAttribute(80, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
                    __builder2.AddAttribute(81, "Icon", "fa fa-fw fa-plus");
                    __builder2.AddAttribute(82, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Create"]));
                    __builder2.AddAttribute(83, "OnClickCallback", (System.Func<System.Collections.Generic.IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>, System.Threading.Tasks.Task>)(this.OnCreateClick));
                    __builder2.CloseComponent();
                }
                // A pop-confirm button: OnBatchDeleteClick runs only after the user accepts the
                // localized confirmation, and the confirm button is coloured Danger.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/BatchDelete")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarPopConfirmButton<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>(84);
                    __builder2.AddAttribute(85, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
                    __builder2.AddAttribute(86, "Icon", "fa fa-fw fa-trash");
                    __builder2.AddAttribute(87, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.BatchDelete"]));
                    __builder2.AddAttribute(88, "OnConfirm", (System.Func<System.Threading.Tasks.Task>)(this.OnBatchDeleteClick));
                    __builder2.AddAttribute(89, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.BatchDeleteConfirm"]));
                    __builder2.AddAttribute(90, "CloseButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Close"]));
                    __builder2.AddAttribute(91, "ConfirmButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.BatchDelete"]));
                    __builder2.AddAttribute(92, "ConfirmButtonColor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Danger));
                    __builder2.CloseComponent();
                }
                // Import is gated on its own path and opens the Import dialog through
                // OnImportClick.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/Import")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>(93);
                    __builder2.AddAttribute(94, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
                    __builder2.AddAttribute(95, "Icon", "fa fa-fw fa-upload");
                    __builder2.AddAttribute(96, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Import"]));
                    __builder2.AddAttribute(97, "OnClickCallback", (System.Func<System.Collections.Generic.IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>, System.Threading.Tasks.Task>)(this.OnImportClick));
                    __builder2.CloseComponent();
                }
                // IsAsync keeps the export button busy until OnExportClick's download task
                // finishes, which blocks repeat clicks in the meantime.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/ExportExcel")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableToolbarButton<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>>(98);
                    __builder2.AddAttribute(99, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Primary));
                    __builder2.AddAttribute(100, "Icon", "fa fa-fw fa-download");
                    __builder2.AddAttribute(101, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Export"]));
                    __builder2.AddAttribute(102, "OnClickCallback", (System.Func<System.Collections.Generic.IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>, System.Threading.Tasks.Task>)(this.OnExportClick));
                    __builder2.AddAttribute(103, "IsAsync", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                    __builder2.CloseComponent();
                }
            }
            ));
            // Row buttons are rendered per row inside a padded div. Each lambda captures that
            // row's context, so the handler receives the exact row that was clicked.
            __builder.AddAttribute(104, "RowButtonTemplate", (Microsoft.AspNetCore.Components.RenderFragment<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>)((context) => (__builder2) => {
                __builder2.OpenElement(105, "div");
                __builder2.AddAttribute(106, "style", "padding-right:10px;");
                // Edit is shown only to users with the Edit path and opens the Edit dialog for
                // this row.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/Edit")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableCellButton>(107);
                    __builder2.AddAttribute(108, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Size>(BootstrapBlazor.Components.Size.ExtraSmall));
                    __builder2.AddAttribute(109, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Success));
                    __builder2.AddAttribute(110, "Icon", "fa fa-edit");
                    __builder2.AddAttribute(111, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Edit"]));
                    __builder2.AddAttribute(112, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnEditClick(context))));
                    __builder2.CloseComponent();
                }
                // Details is checked against the literal path template containing {id}, not a
                // concrete id.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/{id}")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.TableCellButton>(113);
                    __builder2.AddAttribute(114, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Size>(BootstrapBlazor.Components.Size.ExtraSmall));
                    __builder2.AddAttribute(115, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Info));
                    __builder2.AddAttribute(116, "Icon", "fa fa-info");
                    __builder2.AddAttribute(117, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Details"]));
                    __builder2.AddAttribute(118, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnDetailsClick(context))));
                    __builder2.CloseComponent();
                }
                // The single-row delete checks the BatchDelete permission because OnDeleteClick
                // posts to the batch delete endpoint.
                if (this.IsAccessable("/api/WTM_CONTRACT_IMPORT_TEMP/BatchDelete")) {
                    __builder2.OpenComponent<BootstrapBlazor.Components.PopConfirmButton>(119);
                    __builder2.AddAttribute(120, "Icon", "fa fa-trash");
                    __builder2.AddAttribute(121, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Delete"]));
                    // OnDeleteClick runs only after the row's confirmation popup is accepted.
                    __builder2.AddAttribute(122, "OnConfirm", (System.Func<System.Threading.Tasks.Task>)(() => OnDeleteClick(context)));
                    __builder2.AddAttribute(123, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Danger));
                    __builder2.AddAttribute(124, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Size>(BootstrapBlazor.Components.Size.ExtraSmall));
                    __builder2.AddAttribute(125, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.DeleteConfirm"]));
                    __builder2.AddAttribute(126, "CloseButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Close"]));
                    __builder2.AddAttribute(127, "ConfirmButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WtmBlazor.Localizer["Sys.Delete"]));
                    __builder2.AddAttribute(128, "ConfirmButtonColor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BootstrapBlazor.Components.Color>(BootstrapBlazor.Components.Color.Danger));
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
            }
            ));
            // Reference capture stores the rendered Table instance in dataTable. Every handler on
            // the page calls through dataTable, so they rely on at least one render having
            // happened.
            __builder.AddComponentReferenceCapture(129, __value => this.dataTable = (BootstrapBlazor.Components.Table<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>)__value);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Only defers to the base page; the table loads its first page by itself through
        /// OnQueryAsync.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Called by the table for each load. StartSearch receives the Search endpoint, the current
        /// SearchModel and the table's paging options, and returns the page of rows together with
        /// what the table needs for paging.
        /// </summary>
        private async Task<QueryData<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>> OnSearch(QueryPageOptions opts)
        {
            var data = await this.StartSearch<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>("/api/WTM_CONTRACT_IMPORT_TEMP/Search", this.SearchModel, opts);
            return data;
        }
        /// <summary>
        /// One searcher instance serves the page's whole lifetime and the input bindings change it
        /// in place. The no-selection export reads it too, so exporting uses whatever is in the
        /// filter boxes, even if search was never pressed after typing.
        /// </summary>
        private wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMPSearcher SearchModel = new wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMPSearcher();

        /// <summary>
        /// Starts a table reload; the table calls OnSearch, which picks up the current SearchModel
        /// values.
        /// </summary>
        private void DoSearch()
        {
            dataTable.QueryAsync();
        }


        public Index() : base()
        {
        }
        /// <summary>
        /// Set by the reference capture during render and used by every handler to reload, or to
        /// read SelectedRows.
        /// </summary>
        BootstrapBlazor.Components.Table<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View> dataTable;
        /// <summary>
        /// Ignores the selected items and calls SyncContract on the WTM_CONTRACT controller, a
        /// different controller from the other actions, with the response typed as a View row.
        /// </summary>
        private async Task OnSyncClick(IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View> items)
        {
            var rv = await WtmBlazor.Api.CallAPI<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View>("/api/WTM_CONTRACT/SyncContract");
            // A null Data counts as failure: an error toast with fixed text is shown and the
            // method returns without reloading, so the table keeps its previous rows.
            if (rv.Data == null)
            {
                await WtmBlazor.Toast.Error(WtmBlazor.Localizer["Sys.Error"], "同步失败");
                return;
            }
            // On success a localized toast is shown first, then the table reloads so that rows
            // added by the sync become visible.
            await WtmBlazor.Toast.Success(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.OprationSuccess"]);
            await dataTable.QueryAsync();
        }
        /// <summary>
        /// Opens the Create dialog with no parameters; the table reloads only when the dialog
        /// closes with Yes, so a cancelled dialog leaves the current page untouched.
        /// </summary>
        private async Task OnCreateClick(IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View> items)
        {
            var rv = await this.OpenDialog<Create>(WtmBlazor.Localizer["Sys.Create"], null, Size.ExtraExtraLarge);
            if(rv == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
        /// <summary>
        /// The expression hands the row's ID, as a string, to the dialog's id member, so the Edit
        /// dialog loads that record; a Yes result reloads the table to show the changes.
        /// </summary>
        private async Task OnEditClick(wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View item)
        {
            var rv = await this.OpenDialog<Edit>(WtmBlazor.Localizer["Sys.Edit"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge);
            if(rv == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }
        /// <summary>
        /// Opens Details for the row's ID in the same way as Edit. The result is not checked and
        /// nothing reloads, because viewing changes no data.
        /// </summary>
        private async Task OnDetailsClick(wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View item)
        {
            var rv = await this.OpenDialog<Details>(WtmBlazor.Localizer["Sys.Details"], x => x.id == item.ID.ToString(), Size.ExtraExtraLarge);
        }
        /// <summary>
        /// Deletes every ticked row after the pop-confirm.
        /// </summary>
        private async Task OnBatchDeleteClick()
        {
            // The null-safe check sends both a null and an empty SelectedRows to the info toast,
            // so the endpoint is never called with an empty list.
            if (this.dataTable.SelectedRows?.Any() ?? false)
            {
                // Posts the list of selected IDs; the success message is the localized
                // BatchDeleteSuccess text, formatted with the value PostsData passes in.
                var status = await PostsData(dataTable.SelectedRows.Select(x => x.ID).ToList(), "/api/WTM_CONTRACT_IMPORT_TEMP/batchdelete", (s) => WtmBlazor.Localizer["Sys.BatchDeleteSuccess", s]);
                // Reloads after the post whatever its outcome, which removes deleted rows and
                // refreshes the selection.
                await dataTable.QueryAsync();
            }
            else
            {
                await WtmBlazor.Toast.Information(WtmBlazor.Localizer["Sys.Info"], WtmBlazor.Localizer["Sys.SelectOneRowMin"]);
            }
        }
        /// <summary>
        /// Deletes one row by reusing the batch delete endpoint with a single-element list: a row
        /// with ID X is posted as the list [X.ToString()].
        /// </summary>
        private async Task OnDeleteClick(wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View item)
        {
            var status = await PostsData(new List<String>() { item.ID.ToString() }, "/api/WTM_CONTRACT_IMPORT_TEMP/batchdelete", (s) => "Sys.OprationSuccess");
            // Reloads after the post whatever its outcome, as batch delete does.
            await dataTable.QueryAsync();
        }
        
        /// <summary>
        /// Exports Excel. What gets exported depends on the current selection, not on the items
        /// argument.
        /// </summary>
        private async Task OnExportClick(IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View> items)
        {
            // With at least one ticked row, only those rows are exported; with none, every record
            // matching the filters is. For example, two ticked rows send their two ID strings to
            // ExportExcelByIds, while no ticks send SearchModel to ExportExcel.
            if (this.dataTable.SelectedRows?.Any() ?? false)
            {
                await Download("/api/WTM_CONTRACT_IMPORT_TEMP/ExportExcelByIds", dataTable.SelectedRows.Select(x => x.ID.ToString()).ToList());
            }
            else
            {
                await Download("/api/WTM_CONTRACT_IMPORT_TEMP/ExportExcel", this.SearchModel);
            }
        }

        /// <summary>
        /// Opens the Import dialog with no parameters and reloads the table only when it closes
        /// with Yes, so the imported rows then show up.
        /// </summary>
        private async Task OnImportClick(IEnumerable<wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs.WTM_CONTRACT_IMPORT_TEMP_View> items)
        {
            var rv = await this.OpenDialog<Import>(WtmBlazor.Localizer["Sys.Import"], null, Size.ExtraExtraLarge);
            if(rv == DialogResult.Yes)
            {
                await dataTable.QueryAsync();
            }
        }

    }
}
#pragma warning restore 1591
