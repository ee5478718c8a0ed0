/*
 * A Blazor edit page for one contract record, with its form built in code in BuildRenderTree. A
 * ValidateForm bound to Model holds a grid of inputs, three to a row, and a submit button.
 * OnInitializedAsync fills four option lists and then replaces Model with the record fetched for
 * the route id. Each input writes back into Model.Entity through AddBinding. Choosing a customer
 * reloads the contact list and copies that customer's class into a disabled field, while typing
 * one of three amounts or choosing a project recomputes the read-only gross profit margin text.
 * Submitting sends the form captured in vform to the edit endpoint with PUT.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_CONTRACT
{
    /// <summary>
    /// The {id} route segment fills the id parameter, which OnInitializedAsync appends to the
    /// contract API URL.
    /// </summary>
    [Route("/_Admin/WTM_CONTRACT/Edit/{id}")]
    public class Edit : BasePage
    {
        /// <summary>
        /// Starts as an empty view model so the first render, which can run before
        /// OnInitializedAsync finishes, has a non-null Entity to bind against.
        /// </summary>
        private WTM_CONTRACTVM Model = new WTM_CONTRACTVM();

        /// <summary>
        /// Each option list starts empty so its Select can render before the matching API call
        /// returns; OnInitializedAsync replaces the list object rather than filling it.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
        /// <summary>
        /// Holds all contacts at first, but OnCascadeBindSelectClick overwrites it with the
        /// contacts of the chosen customer.
        /// </summary>
        private List<SelectedItem> AllWTM_CUSTOM_PERSONs = new List<SelectedItem>();
        /// <summary>
        /// Shared by both user selects below, so one load serves both.
        /// </summary>
        private List<SelectedItem> AllFrameworkUsers = new List<SelectedItem>();
        private List<SelectedItem> AllWTM_PROJECTs = new List<SelectedItem>();

        [Parameter]
        public string id { get; set; }

        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree and passed to PostsForm on
        /// submit, so it is only usable after the first render.
        /// </summary>
        private ValidateForm vform { get; set; }

        /// <summary>
        /// Sequence numbers are fixed constants so Blazor can diff renders. Each AddBinding call
        /// uses three of them, which is why the numbers jump by about four between fields.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // ValidateForm calls Submit only when Model passes validation, through the
            // OnValidSubmit callback.
            builder.OpenComponent<ValidateForm>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(4);
                form.AddAttribute(5, "ItemsPerRow", ItemsPerRow.Three);
                form.AddAttribute(6, "RowType", RowType.Normal);
                form.AddAttribute(7, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<BootstrapInput<string>>(8);
                    // AddBinding passes the current value, a setter and the expression, so the
                    // input updates Model.Entity and validation can tie messages to the property.
                    AddBinding(row, 9, Model.Entity.Year, value => Model.Entity.Year = value, () => Model.Entity.Year);
                    row.CloseComponent();

                    // Picking a customer runs OnCascadeBindSelectClick, which refreshes the
                    // contact options and the customer class field.
                    row.OpenComponent<Select<Guid?>>(13);
                    row.AddAttribute(14, "Items", AllWTM_CUSTOMs);
                    row.AddAttribute(15, "OnSelectedItemChanged", new Func<SelectedItem, Task>(OnCascadeBindSelectClick));
                    row.AddAttribute(16, "ShowSearch", true);
                    row.AddAttribute(17, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    AddBinding(row, 18, Model.Entity.CustomId, value => Model.Entity.CustomId = value, () => Model.Entity.CustomId);
                    row.CloseComponent();

                    // Disabled because its value is set only by OnCascadeBindSelectClick from the
                    // chosen customer's record.
                    row.OpenComponent<Select<CustomClassEnum?>>(22);
                    row.AddAttribute(23, "IsDisabled", true);
                    row.AddAttribute(24, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    AddBinding(row, 25, Model.Entity.CustomClass, value => Model.Entity.CustomClass = value, () => Model.Entity.CustomClass);
                    row.CloseComponent();

                    // Options come from AllWTM_CUSTOM_PERSONs, so after a customer change this
                    // list shows that customer's contacts.
                    row.OpenComponent<Select<Guid?>>(29);
                    row.AddAttribute(30, "Items", AllWTM_CUSTOM_PERSONs);
                    row.AddAttribute(31, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    AddBinding(row, 32, Model.Entity.VisitObjectId, value => Model.Entity.VisitObjectId = value, () => Model.Entity.VisitObjectId);
                    row.CloseComponent();

                    row.OpenComponent<Select<Guid?>>(36);
                    row.AddAttribute(37, "Items", AllFrameworkUsers);
                    row.AddAttribute(38, "ShowSearch", true);
                    row.AddAttribute(39, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    AddBinding(row, 40, Model.Entity.MarkManageId, value => Model.Entity.MarkManageId = value, () => Model.Entity.MarkManageId);
                    row.CloseComponent();

                    row.OpenComponent<Select<Guid?>>(44);
                    row.AddAttribute(45, "Items", AllFrameworkUsers);
                    row.AddAttribute(46, "ShowSearch", true);
                    row.AddAttribute(47, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    AddBinding(row, 48, Model.Entity.ProjectManageId, value => Model.Entity.ProjectManageId = value, () => Model.Entity.ProjectManageId);
                    row.CloseComponent();

                    // Choosing a project reruns the margin calculation, because the formula
                    // depends on which project id is set.
                    row.OpenComponent<Select<Guid?>>(52);
                    row.AddAttribute(53, "Items", AllWTM_PROJECTs);
                    row.AddAttribute(54, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    row.AddAttribute(55, "OnSelectedItemChanged", new Func<SelectedItem, Task>(OnProjectSelectClick));
                    AddBinding(row, 56, Model.Entity.ProjectId, value => Model.Entity.ProjectId = value, () => Model.Entity.ProjectId);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(60);
                    AddBinding(row, 61, Model.Entity.ContractName, value => Model.Entity.ContractName = value, () => Model.Entity.ContractName);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(65);
                    AddBinding(row, 66, Model.Entity.ContractCode, value => Model.Entity.ContractCode = value, () => Model.Entity.ContractCode);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(70);
                    AddBinding(row, 71, Model.Entity.ERPCode, value => Model.Entity.ERPCode = value, () => Model.Entity.ERPCode);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInput<string>>(75);
                    AddBinding(row, 76, Model.Entity.ERPName, value => Model.Entity.ERPName = value, () => Model.Entity.ERPName);
                    row.CloseComponent();

                    row.OpenComponent<DateTimePicker<DateTime?>>(80);
                    AddBinding(row, 81, Model.Entity.SignDate, value => Model.Entity.SignDate = value, () => Model.Entity.SignDate);
                    row.CloseComponent();

                    // The oninput callback recomputes the margin from the text being typed, with
                    // no need to wait for the bound value to change.
                    row.OpenComponent<BootstrapInputNumber<decimal?>>(85);
                    row.AddAttribute(86, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs val) => OnInput(val)));
                    AddBinding(row, 87, Model.Entity.ContractAmount, value => Model.Entity.ContractAmount = value, () => Model.Entity.ContractAmount);
                    row.CloseComponent();

                    row.OpenComponent<Select<ContractCycleEnum?>>(91);
                    row.AddAttribute(92, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.PleaseSelect"]);
                    AddBinding(row, 93, Model.Entity.ContractCycle, value => Model.Entity.ContractCycle = value, () => Model.Entity.ContractCycle);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInputNumber<decimal?>>(97);
                    AddBinding(row, 98, Model.Entity.FirstBillingAmount, value => Model.Entity.FirstBillingAmount = value, () => Model.Entity.FirstBillingAmount);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInputNumber<decimal?>>(102);
                    AddBinding(row, 103, Model.Entity.SecondBillingAmount, value => Model.Entity.SecondBillingAmount = value, () => Model.Entity.SecondBillingAmount);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInputNumber<decimal?>>(107);
                    AddBinding(row, 108, Model.Entity.ThreeBillingAmount, value => Model.Entity.ThreeBillingAmount = value, () => Model.Entity.ThreeBillingAmount);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInputNumber<decimal?>>(112);
                    AddBinding(row, 113, Model.Entity.FourthBillingAmount, value => Model.Entity.FourthBillingAmount = value, () => Model.Entity.FourthBillingAmount);
                    row.CloseComponent();

                    row.OpenComponent<BootstrapInputNumber<decimal?>>(117);
                    AddBinding(row, 118, Model.Entity.FifthBillingAmount, value => Model.Entity.FifthBillingAmount = value, () => Model.Entity.FifthBillingAmount);
                    row.CloseComponent();

                    // OnInput2 handles this field; it uses the typed cost together with the
                    // contract and third-party amounts stored in the model.
                    row.OpenComponent<BootstrapInputNumber<decimal?>>(122);
                    row.AddAttribute(123, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs val) => OnInput2(val)));
                    AddBinding(row, 124, Model.Entity.CostAmount, value => Model.Entity.CostAmount = value, () => Model.Entity.CostAmount);
                    row.CloseComponent();

                    // OnInput3 handles this field; only the formula for the second special project
                    // id reads this amount.
                    row.OpenComponent<BootstrapInputNumber<decimal?>>(128);
                    row.AddAttribute(129, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs val) => OnInput3(val)));
                    AddBinding(row, 130, Model.Entity.DsfCostAmount, value => Model.Entity.DsfCostAmount = value, () => Model.Entity.DsfCostAmount);
                    row.CloseComponent();

                    // Disabled because the text is produced only by the margin handlers, never
                    // typed.
                    row.OpenComponent<BootstrapInput<string>>(134);
                    row.AddAttribute(135, "IsDisabled", true);
                    AddBinding(row, 136, Model.Entity.GrossProfitMargin, value => Model.Entity.GrossProfitMargin = value, () => Model.Entity.GrossProfitMargin);
                    row.CloseComponent();

                    // File upload bound to the contract's file list, so uploaded entries are sent
                    // back with the rest of Model on submit.
                    row.OpenComponent<WTUploadFile<List<WTM_CONTRACT_FILE>>>(140);
                    AddBinding(row, 141, Model.Entity.Files, value => Model.Entity.Files = value, () => Model.Entity.Files);
                    row.CloseComponent();
                }));
                form.CloseComponent();

                // The footer sits outside the Row so it spans the full width; its Submit-type
                // button triggers ValidateForm's validation and then Submit.
                form.OpenElement(145, "div");
                form.AddAttribute(146, "class", "modal-footer table-modal-footer");
                form.OpenComponent<Button>(147);
                form.AddAttribute(148, "Color", Color.Primary);
                form.AddAttribute(149, "ButtonType", ButtonType.Submit);
                form.AddAttribute(150, "Icon", "fa fa-save");
                form.AddAttribute(151, "Text", (string)WtmBlazor.Localizer["Sys.Edit"]);
                form.AddAttribute(152, "IsAsync", true);
                form.CloseComponent();
                form.CloseElement();
            }));
            // Stores the rendered ValidateForm in vform, which Submit needs for PostsForm.
            builder.AddComponentReferenceCapture(153, value => vform = (ValidateForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes the Value, ValueChanged and ValueExpression attributes at sequence, sequence+1
        /// and sequence+2, so callers must leave those three numbers free. For example, sequence 9
        /// uses 9, 10 and 11.
        /// </summary>
        private void AddBinding<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
        {
            builder.AddAttribute(sequence, "Value", value);
            builder.AddAttribute(sequence + 1, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setter));
            builder.AddAttribute(sequence + 2, "ValueExpression", expression);
        }

        /// <summary>
        /// The five calls run one after another. The contract record is loaded last, so the option
        /// lists already exist when Model is replaced.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Each option list is fetched with the localized "please select" text as its empty
            // entry.
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOMs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_CUSTOM_PERSONs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllFrameworkUsers = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetFrameworkUsers", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllWTM_PROJECTs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CONTRACT/GetWTM_PROJECTs", HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            var rv = await WtmBlazor.Api.CallAPI<WTM_CONTRACTVM>("/api/WTM_CONTRACT/" + id);
            // If the API returns no data, the empty Model built at construction is kept, so the
            // bindings never see null.
            Model = rv.Data ?? Model;
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// PostsForm takes the captured form, the edit URL, a function returning the success
        /// message key and the PUT method.
        /// </summary>
        private async Task Submit(EditContext context)
        {
            await PostsForm(vform, "/api/WTM_CONTRACT/edit", s => "Sys.OprationSuccess", null, HttpMethodEnum.PUT);
        }

        /// <summary>
        /// Closes the dialog this page runs in with a plain Close result.
        /// </summary>
        public void OnClose()
        {
            CloseDialog(DialogResult.Close);
        }

        /// <summary>
        /// Runs after the customer select changes. It makes two calls and then re-renders, so the
        /// contact list and customer class change together.
        /// </summary>
        private async Task OnCascadeBindSelectClick(SelectedItem item)
        {
            // Fetches contacts filtered by the chosen customer id, taken from the visit plan
            // controller's endpoint rather than the contract one.
            AllWTM_CUSTOM_PERSONs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOM_PERSONs_Temp?CustomId=" + item.Value, HttpMethodEnum.GET, null, null, null, WtmBlazor.Localizer["Sys.PleaseSelect"]);
            //创建临时接口拿到客户分类数据
            var rv = await WtmBlazor.Api.CallAPI<WTM_CUSTOMVM>("/api/WTM_CUSTOM/" + item.Value);
            // If the customer lookup returns no data, the null-conditional leaves CustomClass
            // null, which clears the disabled select.
            Model.Entity.CustomClass = rv.Data?.Entity.CustomClass;
            // Needed because the lists and the model changed after awaited calls.
            StateHasChanged();
        }

        /// <summary>
        /// Recomputes GrossProfitMargin while the contract amount is typed. The new contract amount
        /// comes from the event text, and cost and third-party amounts come from the model.
        /// OnInput2, OnInput3 and OnProjectSelectClick repeat the same three-branch formula, so a
        /// change to one formula must be made in all four methods.
        /// </summary>
        private Task OnInput(ChangeEventArgs e)
        {
            int percent = 100;
            var contractAmount = Model.Entity.ContractAmount;
            var costAmount = Model.Entity.CostAmount;
            var dsfCostAmount = Model.Entity.DsfCostAmount;
            // 1.06 is held as a decimal literal so every division stays in exact decimal
            // arithmetic.
            var taxRate = 1.06M;
            // Text that does not parse, such as an empty box, counts as zero. The guards below
            // then turn zero into the "0.00%" text.
            if (decimal.TryParse(e.Value.ToString(), out var input))
            {
                contractAmount = input;

            }
            else
            {
                contractAmount = 0;

            }
            // The project id picks one of three formulas, checked against two fixed ids with
            // everything else falling to the last branch.
            var projectId = Model.Entity.ProjectId;
            if (projectId == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                // The nullable comparisons are false when an amount is null, so a missing cost
                // gives "0.00%". The same holds when contract is zero, which also avoids dividing
                // by it. For example, contract 1000 and cost 600 give (1000-600)/1000*100 = 40.
                if (contractAmount > 0 && costAmount >= 0)
                {
                    var margin = (((contractAmount) - (costAmount)) / (contractAmount)) * (percent);
                    // The guard rules out null, so the cast cannot fail. The result is rounded to
                    // one decimal place, unlike the fixed "0.00%" fallback text.
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else if (projectId == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // The last condition keeps the divisor, contract minus third-party amount times
                // 1.06, from being zero. For example, contract 106 with third-party 100 falls to
                // "0.00%". A null third-party amount also falls to "0.00%".
                if (contractAmount > 0 && costAmount >= 0 && dsfCostAmount >= 0 && contractAmount != dsfCostAmount * taxRate)
                {
                    // The third-party amount times 1.06 is taken off the contract first, and cost
                    // is then measured against that remainder. For example, contract 1000,
                    // third-party 100 and cost 300 give (894-300)/894*100 ≈ 66.4.
                    var margin = (((contractAmount) - ((dsfCostAmount) * (taxRate)))
                                - (costAmount)) / (((contractAmount) - ((dsfCostAmount) * (taxRate)))) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                // Every other project id, including a null ProjectId, uses this branch.
                if (contractAmount > 0 && costAmount >= 0)
                {
                    // The contract amount is divided by 1.06 before cost is taken off. For
                    // example, contract 1060 and cost 500 give net 1000, profit 500, and 50
                    // percent.
                    var netProfit = ((contractAmount) / (taxRate)) - (costAmount);
                    var netAmount = (contractAmount) / (taxRate);
                    var margin = ((netProfit) / (netAmount)) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Same calculation as OnInput, except that the cost amount is read from the event text and
        /// contract and third-party amounts come from the model.
        /// </summary>
        private Task OnInput2(ChangeEventArgs e)
        {
            int percent = 100;
            var contractAmount = Model.Entity.ContractAmount;
            var costAmount = Model.Entity.CostAmount;
            var dsfCostAmount = Model.Entity.DsfCostAmount;
            var taxRate = 1.06M;
            // Unparseable cost text becomes zero, which passes the cost >= 0 guard, so the margin
            // equals the no-cost case rather than "0.00%".
            if (decimal.TryParse(e.Value.ToString(), out var input))
            {
                costAmount = input;

            }
            else
            {
                costAmount = 0;

            }
            var projectId = Model.Entity.ProjectId;
            // Branch choice and formulas match OnInput exactly.
            if (projectId == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                if (contractAmount > 0 && costAmount >= 0)
                {
                    var margin = (((contractAmount) - (costAmount)) / (contractAmount)) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else if (projectId == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // The divisor check uses the stored third-party amount, since only the cost
                // changed.
                if (contractAmount > 0 && costAmount >= 0 && dsfCostAmount >= 0 && contractAmount != dsfCostAmount * taxRate)
                {
                    var margin = (((contractAmount) - ((dsfCostAmount) * (taxRate)))
                                - (costAmount)) / (((contractAmount) - ((dsfCostAmount) * (taxRate)))) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                if (contractAmount > 0 && costAmount >= 0)
                {
                    var netProfit = ((contractAmount) / (taxRate)) - (costAmount);
                    var netAmount = (contractAmount) / (taxRate);
                    var margin = ((netProfit) / (netAmount)) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Same calculation again, with the third-party amount read from the event text. Only the
        /// second special project branch uses that amount, so typing here changes the margin text
        /// only in that branch.
        /// </summary>
        private Task OnInput3(ChangeEventArgs e)
        {
            int percent = 100;
            var contractAmount = Model.Entity.ContractAmount;
            var costAmount = Model.Entity.CostAmount;
            var dsfCostAmount = Model.Entity.DsfCostAmount;
            var taxRate = 1.06M;
            if (decimal.TryParse(e.Value.ToString(), out var input))
            {
                dsfCostAmount = input;

            }
            else
            {
                // An empty or unparseable value becomes zero, so the divisor is the full contract
                // amount.
                dsfCostAmount = 0;

            }
            var projectId = Model.Entity.ProjectId;
            if (projectId == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
            {
                if (contractAmount > 0 && costAmount >= 0)
                {
                    var margin = (((contractAmount) - (costAmount)) / (contractAmount)) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else if (projectId == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
            {
                // With third-party zero, the check reduces to contract != 0, which the contract >
                // 0 test already covers.
                if (contractAmount > 0 && costAmount >= 0 && dsfCostAmount >= 0 && contractAmount != dsfCostAmount * taxRate)
                {
                    var margin = (((contractAmount) - ((dsfCostAmount) * (taxRate)))
                                - (costAmount)) / (((contractAmount) - ((dsfCostAmount) * (taxRate)))) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }
            else
            {
                if (contractAmount > 0 && costAmount >= 0)
                {
                    var netProfit = ((contractAmount) / (taxRate)) - (costAmount);
                    var netAmount = (contractAmount) / (taxRate);
                    var margin = ((netProfit) / (netAmount)) * (percent);
                    Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                }
                else
                {
                    Model.Entity.GrossProfitMargin = "0.00%";
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Recomputes the margin when a project is chosen, using the newly selected id from the
        /// event, together with all three amounts as stored in the model.
        /// </summary>
        private Task OnProjectSelectClick(SelectedItem item)
        {
            int percent = 100;
            var contractAmount = Model.Entity.ContractAmount;
            var costAmount = Model.Entity.CostAmount;
            var dsfCostAmount = Model.Entity.DsfCostAmount;
            var taxRate = 1.06M;
            // Starts from the stored project id and is replaced only when the selected item
            // carries a value.
            var projectId = Model.Entity.ProjectId;


            // An empty selection, such as the "please select" entry, keeps the stored project id
            // in the calculation rather than switching to the default branch.
            if (!string.IsNullOrEmpty(item.Value.ToString()))
            {
                projectId = Guid.Parse(item.Value.ToString());

            }
            // From here the three branches match OnInput, OnInput2 and OnInput3, with every amount
            // taken from the model.
            if (projectId == Guid.Parse("5afe8478-7e51-40cf-79ca-08dc4e38a86d"))
              {
                  if (contractAmount > 0 && costAmount >= 0)
                  {
                      var margin = (((contractAmount) - (costAmount)) / (contractAmount)) * (percent);
                      Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                  }
                  else
                  {
                      Model.Entity.GrossProfitMargin = "0.00%";
                  }
              }
              else if (projectId == Guid.Parse("42fcebe8-8608-4e8f-79cb-08dc4e38a86d"))
              {
                  // The divisor is again guarded so it cannot reach zero.
                  if (contractAmount > 0 && costAmount >= 0 && dsfCostAmount >= 0 && contractAmount != dsfCostAmount * taxRate)
                  {
                      var margin = (((contractAmount) - ((dsfCostAmount) * (taxRate)))
                                    - (costAmount)) / (((contractAmount) - ((dsfCostAmount) * (taxRate)))) * (percent);
                      Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                  }
                  else
                  {
                      Model.Entity.GrossProfitMargin = "0.00%";
                  }
              }
              else
              {
                  if (contractAmount > 0 && costAmount >= 0)
                  {
                      // For example, contract 530 and cost 200 give net 500, profit 300, and 60
                      // percent.
                      var netProfit = ((contractAmount) / (taxRate)) - (costAmount);
                      var netAmount = (contractAmount) / (taxRate);
                      var margin = ((netProfit) / (netAmount)) * (percent);
                      Model.Entity.GrossProfitMargin = Math.Round((decimal)margin, 1).ToString() + "%";
                  }
                  else
                  {
                      Model.Entity.GrossProfitMargin = "0.00%";
                  }
              }

            return Task.CompletedTask;
        }
    }
}
