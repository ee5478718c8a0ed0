/*
 * Renders a validated entry form for a new WTM_CONTRACT_IMPORT_TEMPVM entity and posts it to the
 * add API. BuildRenderTree builds the form by hand, using AddField to bind 33 inputs two-way to
 * properties of Model.Entity, so each edit goes through a setter straight into the shared Model.
 * When the form passes validation, ValidateForm calls Submit, which hands the captured form
 * reference to PostsForm with a POST to "/api/WTM_CONTRACT_IMPORT_TEMP/add". The footer's close
 * button closes the dialog through OnClose. The vform reference is only set after the first
 * render, so Submit depends on the form having rendered.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Routing;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT_IMPORT_TEMP
{
    [Microsoft.AspNetCore.Components.Route("/_Admin/WTM_CONTRACT_IMPORT_TEMP/Create")]
    public class Create : BasePage
    {
        /// <summary>
        /// Single instance shared by the render tree and the submit path; every input reads from
        /// and writes into Model.Entity, so the posted form carries whatever the user last typed.
        /// </summary>
        WTM_CONTRACT_IMPORT_TEMPVM Model = new WTM_CONTRACT_IMPORT_TEMPVM();

        /// <summary>
        /// Filled in by the component reference capture in BuildRenderTree and stays null until the
        /// first render completes; Submit passes it to PostsForm.
        /// </summary>
        private ValidateForm vform { get; set; }

        /// <summary>
        /// Sequence numbers here are hand-assigned literals that must stay stable between renders
        /// so Blazor's diff can match old and new frames; adding a field means choosing an unused
        /// block of numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", (object)Model);
            // Called only when the form's validation succeeds, so invalid input never reaches
            // Submit.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<Row>(4);
                formBuilder.AddAttribute(5, "ItemsPerRow", ItemsPerRow.One);
                formBuilder.AddAttribute(6, "RowType", RowType.Normal);
                formBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    // Each field call takes a block of four sequence numbers (base to base+3) and
                    // the next call starts five higher, leaving one unused; e.g. base 8 uses 8–11
                    // and the next field starts at 13.
                    AddField<BootstrapInput<string>, string>(rowBuilder, 8, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 13, Model.Entity.ContractName, v => Model.Entity.ContractName = v, () => Model.Entity.ContractName);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 18, Model.Entity.Year, v => Model.Entity.Year = v, () => Model.Entity.Year);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 23, Model.Entity.ERPCode, v => Model.Entity.ERPCode = v, () => Model.Entity.ERPCode);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 28, Model.Entity.ERPName, v => Model.Entity.ERPName = v, () => Model.Entity.ERPName);
                    // Uses a non-nullable int, so the input always holds a number (0 by default)
                    // rather than an empty value, unlike the nullable decimal amounts below.
                    AddField<BootstrapInputNumber<int>, int>(rowBuilder, 33, Model.Entity.NUM, v => Model.Entity.NUM = v, () => Model.Entity.NUM);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 38, Model.Entity.CustomName, v => Model.Entity.CustomName = v, () => Model.Entity.CustomName);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 43, Model.Entity.ProjectType, v => Model.Entity.ProjectType = v, () => Model.Entity.ProjectType);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 48, Model.Entity.CustomType, v => Model.Entity.CustomType = v, () => Model.Entity.CustomType);
                    // Nullable DateTime lets the picker stay empty when no signing date is given.
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 53, Model.Entity.SignDate, v => Model.Entity.SignDate = v, () => Model.Entity.SignDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 58, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 63, Model.Entity.ProjectManage, v => Model.Entity.ProjectManage = v, () => Model.Entity.ProjectManage);
                    AddField<BootstrapInput<string>, string>(rowBuilder, 68, Model.Entity.MarkManage, v => Model.Entity.MarkManage = v, () => Model.Entity.MarkManage);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 73, Model.Entity.FirstBillingAmount, v => Model.Entity.FirstBillingAmount = v, () => Model.Entity.FirstBillingAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 78, Model.Entity.FirstBillingDate, v => Model.Entity.FirstBillingDate = v, () => Model.Entity.FirstBillingDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 83, Model.Entity.FirstReceivedAmount, v => Model.Entity.FirstReceivedAmount = v, () => Model.Entity.FirstReceivedAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 88, Model.Entity.FirstReceivedDate, v => Model.Entity.FirstReceivedDate = v, () => Model.Entity.FirstReceivedDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 93, Model.Entity.SecondBillingAmount, v => Model.Entity.SecondBillingAmount = v, () => Model.Entity.SecondBillingAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 98, Model.Entity.SecondBillingDate, v => Model.Entity.SecondBillingDate = v, () => Model.Entity.SecondBillingDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 103, Model.Entity.SecondReceivedAmount, v => Model.Entity.SecondReceivedAmount = v, () => Model.Entity.SecondReceivedAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 108, Model.Entity.SecondReceivedDate, v => Model.Entity.SecondReceivedDate = v, () => Model.Entity.SecondReceivedDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 113, Model.Entity.ThreeBillingAmount, v => Model.Entity.ThreeBillingAmount = v, () => Model.Entity.ThreeBillingAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 118, Model.Entity.ThreeBillingDate, v => Model.Entity.ThreeBillingDate = v, () => Model.Entity.ThreeBillingDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 123, Model.Entity.ThreeReceivedAmount, v => Model.Entity.ThreeReceivedAmount = v, () => Model.Entity.ThreeReceivedAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 128, Model.Entity.ThreeReceivedDate, v => Model.Entity.ThreeReceivedDate = v, () => Model.Entity.ThreeReceivedDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 133, Model.Entity.FourthBillingAmount, v => Model.Entity.FourthBillingAmount = v, () => Model.Entity.FourthBillingAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 138, Model.Entity.FourthBillingDate, v => Model.Entity.FourthBillingDate = v, () => Model.Entity.FourthBillingDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 143, Model.Entity.FourthReceivedAmount, v => Model.Entity.FourthReceivedAmount = v, () => Model.Entity.FourthReceivedAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 148, Model.Entity.FourthReceivedDate, v => Model.Entity.FourthReceivedDate = v, () => Model.Entity.FourthReceivedDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 153, Model.Entity.FifthBillingAmount, v => Model.Entity.FifthBillingAmount = v, () => Model.Entity.FifthBillingAmount);
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 158, Model.Entity.FifthBillingDate, v => Model.Entity.FifthBillingDate = v, () => Model.Entity.FifthBillingDate);
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(rowBuilder, 163, Model.Entity.FifthReceivedAmount, v => Model.Entity.FifthReceivedAmount = v, () => Model.Entity.FifthReceivedAmount);
                    // The last field, at base 168, uses 168–171, so the footer's numbers start at
                    // 173 to stay clear of that block.
                    AddField<DateTimePicker<DateTime?>, DateTime?>(rowBuilder, 168, Model.Entity.FifthReceivedDate, v => Model.Entity.FifthReceivedDate = v, () => Model.Entity.FifthReceivedDate);
                }));
                formBuilder.CloseComponent();

                // Plain HTML footer holding the two buttons; the modal-footer classes style it as
                // a dialog footer.
                formBuilder.OpenElement(173, "div");
                formBuilder.AddAttribute(174, "class", "modal-footer table-modal-footer");

                formBuilder.OpenComponent<Button>(175);
                formBuilder.AddAttribute(176, "Color", Color.Secondary);
                formBuilder.AddAttribute(177, "Icon", "fa fa-close");
                formBuilder.AddAttribute(178, "Text", (string)WtmBlazor.Localizer["Sys.Close"]);
                // Routed through EventCallback.Factory with this as receiver so the click triggers
                // this page's event handling and re-render.
                formBuilder.AddAttribute(179, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<Button>(181);
                formBuilder.AddAttribute(182, "Color", Color.Primary);
                // Submit type makes the click submit the enclosing ValidateForm, which runs
                // validation and then OnValidSubmit; the button needs no OnClick of its own.
                formBuilder.AddAttribute(183, "ButtonType", ButtonType.Submit);
                formBuilder.AddAttribute(184, "Icon", "fa fa-save");
                formBuilder.AddAttribute(185, "Text", (string)WtmBlazor.Localizer["Sys.Create"]);
                // IsAsync lets the button show busy state while the asynchronous submit is
                // awaited.
                formBuilder.AddAttribute(186, "IsAsync", true);
                formBuilder.CloseComponent();

                formBuilder.CloseElement();
            }));
            // Added after the attributes and before CloseComponent, as Blazor requires for
            // reference captures; it stores the rendered ValidateForm in vform for Submit.
            builder.AddComponentReferenceCapture(187, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens the given input component and wires the standard Blazor two-way binding trio, so
        /// TComponent must accept Value, ValueChanged and ValueExpression parameters of type
        /// TValue. The value argument is read at render time, so a change shows only after the
        /// setter runs and the page re-renders.
        /// </summary>
        private void AddField<TComponent, TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression) where TComponent : IComponent
        {
            builder.OpenComponent<TComponent>(sequence);
            builder.AddAttribute(sequence + 1, "Value", value);
            // The setter writes the new value into Model.Entity; wrapping it with this as receiver
            // makes the page re-render afterwards so Value picks up the change.
            builder.AddAttribute(sequence + 2, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            // The expression identifies the bound property, letting the validating form attach
            // messages and validation state to the right field.
            builder.AddAttribute(sequence + 3, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Defers entirely to the base page; a create form starts from the freshly constructed
        /// Model, so nothing is loaded here.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        private async Task Submit(EditContext context)
        {
            // The success callback ignores the response and returns the localization key
            // "Sys.OprationSuccess"; the second callback is passed as null.
            await PostsForm(vform,"/api/WTM_CONTRACT_IMPORT_TEMP/add",(result)=>{ return "Sys.OprationSuccess";}, null, HttpMethodEnum.POST);
        }

        /// <summary>
        /// Closes the hosting dialog with DialogResult.Close, without posting anything, so edits
        /// made in Model are discarded.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }
    }
}
