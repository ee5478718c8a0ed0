/*
 * Builds, by hand in BuildRenderTree, a Blazor form for entering a new contract, and posts the
 * filled view model to the contract add endpoint when validation passes. OnInitializedAsync loads
 * the dropdown lists from the API before they are needed. Choosing a customer reloads the contact
 * list and copies the customer's class and area into the model. Edits to the contract amount, cost
 * or Dsf cost, or a change of project, recompute the read-only gross-profit-margin text. All
 * handlers read and write the one shared Model, so the margin always reflects whichever amounts
 * are already stored there.
 */
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT
{
    /// <summary>
    /// Served at this route, and closable as a dialog through OnClose, so it can run as a
    /// standalone page or inside a modal.
    /// </summary>
    [Route("/_Admin/WTM_CONTRACT/Create")]
    public class Create : BasePage
    {
        /// <summary>
        /// The single view model bound by the form; its Entity is what the field bindings mutate
        /// and what Submit posts.
        /// </summary>
        WTM_CONTRACTVM Model = new WTM_CONTRACTVM();

        /// <summary>
        /// Set by the component reference capture after the first render, so it is null until the
        /// form exists; Submit hands it to PostsForm.
        /// </summary>
        ValidateForm? vform;

        /// <summary>
        /// Starts empty so the first render, before OnInitializedAsync finishes, shows selects with
        /// no items rather than failing on a null list.
        /// </summary>
        List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();

        /// <summary>
        /// Replaced twice: once with every contact at startup, then with only the chosen customer's
        /// contacts whenever the customer select changes.
        /// </summary>
        List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();

        /// <summary>
        /// Shared by both manager selects, so each renders the same user list.
        /// </summary>
        List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();

        List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();

        /// <summary>
        /// Sequence numbers 0 to 39 are literals tied to each call site, as Blazor's diffing
        /// expects; fields get their own numbering inside AddField regions, so renumbering here
        /// only concerns the outer frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            // Only runs after ValidateForm accepts the model, so invalid input never reaches the
            // API call in Submit.
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<Row>(4);
                // Two fields per row; the order of the AddField calls below is the visual order.
                builder2.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Two);
                builder2.AddAttribute(6, "RowType", RowType.Normal);
                builder2.AddAttribute(7, "ChildContent", (RenderFragment)(builder3 =>
                {
                    // Resolved once per render and reused as the placeholder of every select in
                    // this row.
                    string pleaseSelect = WtmBlazor.Localizer["Sys.PleaseSelect"];

                    AddField<BootstrapInput<string>, string>(builder3, 8, Model.Entity.Year, v => Model.Entity.Year = v, () => Model.Entity.Year);

                    // The only select wired to the customer cascade: picking an item triggers
                    // OnCascadeBindSelectClick, which refills the contact list used by the
                    // VisitObjectId select below.
                    AddField<Select<Guid?>, Guid?>(builder3, 9, Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId,
                        ("Items", AllWTM_CUSTOMs),
                        ("OnSelectedItemChanged", new Func<SelectedItem, Task>(OnCascadeBindSelectClick)),
                        ("ShowSearch", true),
                        ("PlaceHolder", pleaseSelect));

                    // Disabled because its value is filled by the customer cascade, not chosen by
                    // the user.
                    AddField<Select<CustomClassEnum?>, CustomClassEnum?>(builder3, 10, Model.Entity.CustomClass, v => Model.Entity.CustomClass = v, () => Model.Entity.CustomClass,
                        ("IsDisabled", true),
                        ("PlaceHolder", pleaseSelect));

                    AddField<Select<Guid?>, Guid?>(builder3, 11, Model.Entity.VisitObjectId, v => Model.Entity.VisitObjectId = v, () => Model.Entity.VisitObjectId,
                        ("Items", AllWTM_CUSTOM_PERSONs),
                        ("PlaceHolder", pleaseSelect));

                    AddField<Select<Guid?>, Guid?>(builder3, 12, Model.Entity.MarkManageId, v => Model.Entity.MarkManageId = v, () => Model.Entity.MarkManageId,
                        ("Items", AllFrameworkUsers),
                        ("ShowSearch", true),
                        ("PlaceHolder", pleaseSelect));

                    AddField<Select<Guid?>, Guid?>(builder3, 13, Model.Entity.ProjectManageId, v => Model.Entity.ProjectManageId = v, () => Model.Entity.ProjectManageId,
                        ("Items", AllFrameworkUsers),
                        ("ShowSearch", true),
                        ("PlaceHolder", pleaseSelect));

                    // Besides binding ProjectId, a selection reruns the margin calculation,
                    // because the formula depends on which project is chosen.
                    AddField<Select<Guid?>, Guid?>(builder3, 14, Model.Entity.ProjectId, v => Model.Entity.ProjectId = v, () => Model.Entity.ProjectId,
                        ("Items", AllWTM_PROJECTs),
                        ("PlaceHolder", pleaseSelect),
                        ("OnSelectedItemChanged", new Func<SelectedItem, Task>(OnProjectSelectClick)));

                    AddField<BootstrapInput<string>, string>(builder3, 15, Model.Entity.ContractName, v => Model.Entity.ContractName = v, () => Model.Entity.ContractName);

                    AddField<BootstrapInput<string>, string>(builder3, 16, Model.Entity.ContractCode, v => Model.Entity.ContractCode = v, () => Model.Entity.ContractCode);

                    AddField<BootstrapInput<string>, string>(builder3, 17, Model.Entity.ERPCode, v => Model.Entity.ERPCode = v, () => Model.Entity.ERPCode);

                    AddField<BootstrapInput<string>, string>(builder3, 18, Model.Entity.ERPName, v => Model.Entity.ERPName = v, () => Model.Entity.ERPName);

                    AddField<DateTimePicker<DateTime?>, DateTime?>(builder3, 19, Model.Entity.SignDate, v => Model.Entity.SignDate = v, () => Model.Entity.SignDate);

                    // The raw oninput event fires on every keystroke, so the margin updates while
                    // typing instead of waiting for the bound value to change.
                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 20, Model.Entity.ContractAmount, v => Model.Entity.ContractAmount = v, () => Model.Entity.ContractAmount,
                        ("oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, new Func<ChangeEventArgs, Task>(OnInput))));

                    AddField<Select<ContractCycleEnum?>, ContractCycleEnum?>(builder3, 21, Model.Entity.ContractCycle, v => Model.Entity.ContractCycle = v, () => Model.Entity.ContractCycle,
                        ("PlaceHolder", pleaseSelect));

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 22, Model.Entity.FirstBillingAmount, v => Model.Entity.FirstBillingAmount = v, () => Model.Entity.FirstBillingAmount);

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 23, Model.Entity.SecondBillingAmount, v => Model.Entity.SecondBillingAmount = v, () => Model.Entity.SecondBillingAmount);

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 24, Model.Entity.ThreeBillingAmount, v => Model.Entity.ThreeBillingAmount = v, () => Model.Entity.ThreeBillingAmount);

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 25, Model.Entity.FourthBillingAmount, v => Model.Entity.FourthBillingAmount = v, () => Model.Entity.FourthBillingAmount);

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 26, Model.Entity.FifthBillingAmount, v => Model.Entity.FifthBillingAmount = v, () => Model.Entity.FifthBillingAmount);

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 27, Model.Entity.CostAmount, v => Model.Entity.CostAmount = v, () => Model.Entity.CostAmount,
                        ("oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, new Func<ChangeEventArgs, Task>(OnInput2))));

                    AddField<BootstrapInputNumber<decimal?>, decimal?>(builder3, 28, Model.Entity.DsfCostAmount, v => Model.Entity.DsfCostAmount = v, () => Model.Entity.DsfCostAmount,
                        ("oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, new Func<ChangeEventArgs, Task>(OnInput3))));

                    // Read-only text target of OnInput, OnInput2, OnInput3 and
                    // OnProjectSelectClick; the user never types it.
                    AddField<BootstrapInput<string>, string>(builder3, 29, Model.Entity.GrossProfitMargin, v => Model.Entity.GrossProfitMargin = v, () => Model.Entity.GrossProfitMargin,
                        ("IsDisabled", true));

                    // Upload component bound to the entity's file list, posted with the rest of
                    // the model.
                    AddField<WTUploadFile<List<WTM_CONTRACT_FILE>>, List<WTM_CONTRACT_FILE>>(builder3, 30, Model.Entity.Files, v => Model.Entity.Files = v, () => Model.Entity.Files);
                }));
                builder2.CloseComponent();

                builder2.OpenElement(31, "div");
                builder2.AddAttribute(32, "class", "modal-footer table-modal-footer");
                // A submit-type button inside ValidateForm, so clicking it runs validation and
                // then Submit rather than a click handler.
                builder2.OpenComponent<Button>(33);
                builder2.AddAttribute(34, "Color", Color.Primary);
                builder2.AddAttribute(35, "ButtonType", ButtonType.Submit);
                builder2.AddAttribute(36, "Icon", "fa fa-save");
                builder2.AddAttribute(37, "Text", (string)WtmBlazor.Localizer["Sys.Save"]);
                builder2.AddAttribute(38, "IsAsync", true);
                builder2.CloseComponent();
                builder2.CloseElement();
            }));
            // Captures the rendered form instance into vform once the component is built.
            builder.AddComponentReferenceCapture(39, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// 输出一个双向绑定的表单组件
        /// </summary>
        private void AddField<TComponent, TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, params (string Name, object? Value)[] attributes)
            where TComponent : IComponent
        {
            // Each field opens its own region, so the inner sequence numbers can restart at 0 for
            // every call without clashing with the outer literals or other fields.
            builder.OpenRegion(sequence);
            builder.OpenComponent<TComponent>(0);
            int index = 1;
            // Extra attributes go first, taking indices from 1 upward; the three binding
            // attributes follow, so their indices depend on how many extras a call site passes,
            // which stays fixed per call site.
            foreach (var attribute in attributes)
            {
                builder.AddAttribute(index++, attribute.Name, attribute.Value);
            }
            builder.AddAttribute(index++, "Value", value);
            // Wraps the setter so the bound component writes back into Model.Entity and this page
            // re-renders after each change.
            builder.AddAttribute(index++, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            // The expression lets ValidateForm identify which model property this component edits,
            // for per-field validation messages.
            builder.AddAttribute(index, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {

            // Each list request passes the localized please-select text as the last argument; the
            // four requests run one after another, not in parallel.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            // The base initialization runs only after all four lists have loaded.
            await base.OnInitializedAsync();
        }

        private async Task Submit(EditContext context)
        {
            // The success callback ignores its argument and always returns the same localization
            // key.
            await PostsForm(vform, "/api/WTM_CONTRACT/add", s => "Sys.OprationSuccess");
        }

        public void OnClose()
        {
            // Closes the hosting dialog with a plain close result, without saving.
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// 级联绑定用户
        /// </summary>
        private async Task OnCascadeBindSelectClick(BootstrapBlazor.Components.SelectedItem item)
        {
            // The contact list comes from the visit-plan endpoint filtered by the chosen
            // customer's id; the rebuilt list replaces the field, and the VisitObjectId select
            // picks it up on the next render.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);

            // Loads the full customer so its class can be copied; if no data comes back,
            // CustomClass becomes null and the disabled select shows the placeholder.
            ApiResult<WTM_CUSTOMVM> custom = await WtmBlazor.Api.CallAPI<WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + item.Value);
            Model.Entity.CustomClass = custom.Data?.Entity.CustomClass;

            ApiResult<WTM_VISIT_PLAN_Temp> area = await WtmBlazor.Api.CallAPI<WTM_VISIT_PLAN_Temp>("/api/WTM_VISIT_PLAN/GetCustomArea?CustomId=" + item.Value);
            // AreaId has no field on this form, but it is set here so it is posted with the model.
            Model.Entity.AreaId = area.Data?.AreaId;

            // Needed because the fields above were changed from an event callback after awaits;
            // this forces the new contact list and class into the UI.
            StateHasChanged();
        }

        /// <summary>
        /// 增值税率 = (1+6.00%)  
        /// </summary>
        private Task OnInput(ChangeEventArgs e)
        {
            //工程质量服务（核算方式：按增值税计）， （增值税率）/（总额-成本）/总合同额（无税额）
            //水运试验检测公路试验检测（核算方式：按增值税计）， （增值税率）/（总额-成本-对方成本）/总合同额（无税额）
            int Hundred = 100;
            // The other two amounts come from the model, while the amount being edited comes from
            // the event text below, so the margin uses the digits just typed.
            decimal? ContractAmount = Model.Entity.ContractAmount;
            decimal? CostAmount = Model.Entity.CostAmount;
            decimal? DsfCostAmount = Model.Entity.DsfCostAmount;
            // Used as a divisor on the gross contract amount in the default branch, and as a
            // multiplier on the Dsf cost in the second branch.
            decimal VatRateValue = 1.06m;

            // Empty or non-numeric text, such as a lone minus sign, parses as 0.
            if (decimal.TryParse(e.Value!.ToString(), out var input))
            {
                ContractAmount = input;
            }
            else
            {
                // With a contract amount of 0, every branch fails its guard and the margin falls
                // back to the zero text.
                ContractAmount = 0;
            }

            Guid? ProjectIdG = Model.Entity.ProjectId;
            // 工程质量服务 =》ProjectId   5afe8478-7e51-40cf-79ca-08dc4e38a86d
            if (ProjectIdG == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                // Lifted comparisons on nullable decimals are false when either side is null, so a
                // missing cost also leads to the zero text.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    // Example: amount 1000 and cost 600 give (400 / 1000) × 100 = 40, so the
                    // margin text becomes 40 with a percent sign.
                    decimal? value = (ContractAmount - CostAmount) / ContractAmount * Hundred;
                    // Math.Round with one decimal place uses banker's rounding by default, so
                    // 12.25 becomes 12.2 and 12.35 becomes 12.4.
                    decimal resValue = Math.Round(value!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            //水运试验检测公路试验检测 = 》ProjectId 42fcebe8-8608-4e8f-79cb-08dc4e38a86d
            else if (ProjectIdG == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // The final inequality keeps the denominator on the next lines from being zero; a
                // null Dsf cost fails the earlier check.
                if (ContractAmount > 0 && CostAmount >= 0 && DsfCostAmount >= 0 && ContractAmount != DsfCostAmount * VatRateValue)
                {
                    // Example: amount 1000, Dsf cost 100 and cost 300: 100 × 1.06 = 106, and 1000
                    // − 106 − 300 = 594.
                    decimal? value = ContractAmount - DsfCostAmount * VatRateValue - CostAmount;
                    // Continuing the example: 594 / (1000 − 106) = 594 / 894 ≈ 0.6644, times 100
                    // is about 66.44, rounded to 66.4.
                    decimal? value2 = value / (ContractAmount - DsfCostAmount * VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                // Any project other than the two hard-coded ids, including no project, uses this
                // branch; Dsf cost is not read here.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    // Example: amount 1060 and cost 500: 1060 / 1.06 = 1000, and 1000 − 500 = 500;
                    // then 500 / 1000 × 100 = 50.
                    decimal? value = ContractAmount / VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount / VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    // The value is non-null here because the guard has already rejected null
                    // amounts, so the null-forgiving access succeeds.
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            // Completes synchronously; the margin shows on the render that follows the event.
            return Task.CompletedTask;
        }
        /// <summary>
        /// Same three formulas as OnInput, but here the typed text replaces the cost while the
        /// contract amount and Dsf cost come from the model.
        /// </summary>
        private Task OnInput2(ChangeEventArgs e)
        {

            //工程质量服务（核算方式：按增值税计）， （增值税率）/（总额-成本）/总合同额（无税额）
            //水运试验检测公路试验检测（核算方式：按增值税计）， （增值税率）/（总额-成本-对方成本）/总合同额（无税额）
            int Hundred = 100;
            decimal? ContractAmount = Model.Entity.ContractAmount;
            decimal? CostAmount = Model.Entity.CostAmount;
            decimal? DsfCostAmount = Model.Entity.DsfCostAmount;
            decimal VatRateValue = 1.06m;

            if (decimal.TryParse(e.Value!.ToString(), out var input))
            {
                CostAmount = input;
            }
            else
            {
                // An unparseable cost counts as 0, so in the first branch a 1000 amount yields a
                // 100 margin rather than the zero text.
                CostAmount = 0;
            }

            Guid? ProjectIdG = Model.Entity.ProjectId;
            // 工程质量服务 =》ProjectId   5afe8478-7e51-40cf-79ca-08dc4e38a86d
            if (ProjectIdG == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                // The contract amount comes from the model here, so if it has not been bound yet
                // the margin stays at the zero text.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    decimal? value = (ContractAmount - CostAmount) / ContractAmount * Hundred;
                    decimal resValue = Math.Round(value!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            //水运试验检测公路试验检测 = 》ProjectId 42fcebe8-8608-4e8f-79cb-08dc4e38a86d
            else if (ProjectIdG == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // The same denominator guard as in OnInput; the cost just typed changes only the
                // numerator.
                if (ContractAmount > 0 && CostAmount >= 0 && DsfCostAmount >= 0 && ContractAmount != DsfCostAmount * VatRateValue)
                {
                    decimal? value = ContractAmount - DsfCostAmount * VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount - DsfCostAmount * VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                // A cost larger than the net amount is allowed and gives a negative margin, such
                // as amount 1060 and cost 1500 giving −50.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    decimal? value = ContractAmount / VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount / VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// 工程质量服务（核算方式：按增值税计）， （增值税率）/（总额-成本）/总合同额（无税额）
        /// 水运试验检测公路试验检测（核算方式：按增值税计）， （增值税率）/（总额-成本-对方成本）/总合同额（无税额）
        /// </summary>
        private Task OnInput3(ChangeEventArgs e)
        {
            //工程质量服务（核算方式：按增值税计）， （增值税率）/（总额-成本）/总合同额（无税额）
            //水运试验检测公路试验检测（核算方式：按增值税计）， （增值税率）/（总额-成本-对方成本）/总合同额（无税额）
            int Hundred = 100;
            decimal? ContractAmount = Model.Entity.ContractAmount;
            decimal? CostAmount = Model.Entity.CostAmount;
            decimal? DsfCostAmount = Model.Entity.DsfCostAmount;
            decimal VatRateValue = 1.06m;

            if (decimal.TryParse(e.Value!.ToString(), out var input))
            {
                DsfCostAmount = input;
            }
            else
            {
                // Typing text that does not parse resets the Dsf cost to 0 for this calculation
                // only; the model field is left as it is.
                DsfCostAmount = 0;
            }

            Guid? ProjectIdG = Model.Entity.ProjectId;
            // 工程质量服务 =》ProjectId   5afe8478-7e51-40cf-79ca-08dc4e38a86d
            if (ProjectIdG == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                // In the first and default branches the Dsf cost is ignored, so editing it still
                // rewrites the margin from the other two amounts.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    decimal? value = (ContractAmount - CostAmount) / ContractAmount * Hundred;
                    decimal resValue = Math.Round(value!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            //水运试验检测公路试验检测 = 》ProjectId 42fcebe8-8608-4e8f-79cb-08dc4e38a86d
            else if (ProjectIdG == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // A Dsf cost whose 1.06 multiple equals the contract amount, such as 1000 against
                // 1060, is sent to the zero text instead of dividing by zero.
                if (ContractAmount > 0 && CostAmount >= 0 && DsfCostAmount >= 0 && ContractAmount != DsfCostAmount * VatRateValue)
                {
                    decimal? value = ContractAmount - DsfCostAmount * VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount - DsfCostAmount * VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                // The default branch divides only by 1.06 and by the net amount, which the guard
                // keeps positive.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    decimal? value = ContractAmount / VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount / VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// 工程质量服务（核算方式：按增值税计）， （增值税率）/（总额-成本）/总合同额（无税额）
        /// 水运试验检测公路试验检测（核算方式：按增值税计）， （增值税率）/（总额-成本-对方成本）/总合同额（无税额）
        /// </summary>
        private Task OnProjectSelectClick(BootstrapBlazor.Components.SelectedItem item)
        {
            // Runs on a project change, so all three amounts come from the model and only the
            // project id comes from the event.
            int Hundred = 100;
            decimal? ContractAmount = Model.Entity.ContractAmount;
            decimal? CostAmount = Model.Entity.CostAmount;
            decimal? DsfCostAmount = Model.Entity.DsfCostAmount;
            decimal VatRateValue = 1.06m;
            // Kept as the fallback when the selected item has an empty value, such as the
            // please-select entry.
            Guid? ProjectIdG = Model.Entity.ProjectId;

            if (!string.IsNullOrEmpty(item.Value.ToString()))
            {
                // Takes the id from the selected item so the formula follows the new choice even
                // if the model still holds the old ProjectId.
                ProjectIdG = Guid.Parse(item.Value.ToString()!);
            }

            // 工程质量服务 =》ProjectId   5afe8478-7e51-40cf-79ca-08dc4e38a86d
            if (ProjectIdG == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                // Choosing a project before any amounts are entered gives the zero text, since the
                // stored contract amount is null.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    decimal? value = (ContractAmount - CostAmount) / ContractAmount * Hundred;
                    decimal resValue = Math.Round(value!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            //水运试验检测公路试验检测 = 》ProjectId 42fcebe8-8608-4e8f-79cb-08dc4e38a86d
            else if (ProjectIdG == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // Switching into this branch can change the margin shown for the same amounts,
                // because the Dsf cost is now subtracted as well.
                if (ContractAmount > 0 && CostAmount >= 0 && DsfCostAmount >= 0 && ContractAmount != DsfCostAmount * VatRateValue)
                {
                    decimal? value = ContractAmount - DsfCostAmount * VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount - DsfCostAmount * VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                // Switching to any other project applies the divide-by-1.06 formula to the amounts
                // already stored.
                if (ContractAmount > 0 && CostAmount >= 0)
                {
                    decimal? value = ContractAmount / VatRateValue - CostAmount;
                    decimal? value2 = value / (ContractAmount / VatRateValue);
                    decimal? value3 = value2 * Hundred;
                    decimal resValue = Math.Round(value3!.Value,1);
                    Model.Entity.GrossProfitMargin = resValue + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            // No re-render is requested here; the select's own change event updates the disabled
            // margin field.
            return Task.CompletedTask;
        }
    }
}
