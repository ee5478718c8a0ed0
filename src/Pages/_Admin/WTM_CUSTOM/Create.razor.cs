/*
 * Renders a validated form for creating one customer record, together with an editable table of
 * contact persons, and posts both to the add API. The page is built in code with
 * RenderTreeBuilder, not Razor markup. On initialization it loads the option lists for the area
 * and customer dropdowns. Each input event in the full-name box calls a name-lookup API, and the
 * returned text is shown in a div below the box. On valid submit, the table's current rows are
 * copied onto the entity before posting, because table edits live in CustomPersonList rather than
 * in Model.Entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using System.Threading.Tasks;
using WalkingTec.Mvvm.Core;
using WtmBlazorUtils;
using wtmProject.Model;
using BootstrapBlazor.Components;
using WalkingTec.Mvvm.Core.Extensions;

namespace wtmProject.Shared.Pages._Admin.WTM_CUSTOM
{
	/// <summary>
	/// 客户操作
	/// </summary>
	[Route("/_Admin/WTM_CUSTOM/Create")]
	public class Create : BasePage
	{
		/// <summary>
		/// Every field binding reads and writes Model.Entity directly, so this object holds the
		/// whole form state that gets posted.
		/// </summary>
		private WTM_CUSTOMVM Model = new WTM_CUSTOMVM();
		[Inject] MessageService MessageService { get; set; }

		/// <summary>
		/// This is assigned by the reference capture in BuildRenderTree after rendering, and Submit
		/// passes it to PostsForm.
		/// </summary>
		ValidateForm vform { get; set; }

		/// <summary>
		/// The sequence numbers are fixed constants so render diffing can match frames between
		/// renders. Each AddBinding call uses three consecutive numbers, for example 10, 11 and 12,
		/// which is why the numbers skip after each binding.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<ValidateForm>(0);
			builder.AddAttribute(1, "Model", Model);
			builder.AddAttribute(2, "OnValidSubmit", new Func<EditContext, Task>(Submit));
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(form =>
			{
				form.OpenComponent<Row>(4);
				form.AddAttribute(5, "ItemsPerRow", ItemsPerRow.One);
				form.AddAttribute(6, "RowType", RowType.Normal);
				form.AddAttribute(7, "ChildContent", (RenderFragment)(row =>
				{
					row.OpenComponent<BootstrapInput<string>>(8);
					// Each input event in this box triggers OnInput, which runs in addition to the
					// Value binding below.
					row.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
					AddBinding(row, 10, "Value", Model.Entity.CustomAllName, v => Model.Entity.CustomAllName = v, () => Model.Entity.CustomAllName);
					row.CloseComponent();

					row.OpenElement(14, "div");
					row.AddAttribute(15, "class", "col-12");
					// CustomName is set only by OnInput, so this div stays empty until a lookup
					// returns text.
					row.AddContent(16, Model.Entity.CustomName);
					row.CloseElement();

					row.OpenComponent<Select<CustomClassEnum?>>(18);
					row.AddAttribute(19, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
					AddBinding(row, 20, "Value", Model.Entity.CustomClass, v => Model.Entity.CustomClass = v, () => Model.Entity.CustomClass);
					row.CloseComponent();

					row.OpenComponent<Select<Guid?>>(24);
					row.AddAttribute(25, "Items", AllWTM_AREAs);
					row.AddAttribute(26, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
					AddBinding(row, 27, "Value", Model.Entity.AreaId, v => Model.Entity.AreaId = v, () => Model.Entity.AreaId);
					row.CloseComponent();

					row.OpenComponent<Select<Guid?>>(31);
					row.AddAttribute(32, "Items", AllWTM_CUSTOMs);
					row.AddAttribute(33, "ShowSearch", true);
					row.AddAttribute(34, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
					AddBinding(row, 35, "Value", Model.Entity.CustomId, v => Model.Entity.CustomId = v, () => Model.Entity.CustomId);
					row.CloseComponent();

					row.OpenComponent<Select<EnterprisesTypeEnum?>>(39);
					row.AddAttribute(40, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
					AddBinding(row, 41, "Value", Model.Entity.EnterprisesType, v => Model.Entity.EnterprisesType = v, () => Model.Entity.EnterprisesType);
					row.CloseComponent();

					row.OpenComponent<Select<CreditLevelEnum?>>(45);
					row.AddAttribute(46, "PlaceHolder", WtmBlazor.Localizer["Sys.PleaseSelect"].Value);
					AddBinding(row, 47, "Value", Model.Entity.CreditLevel, v => Model.Entity.CreditLevel = v, () => Model.Entity.CreditLevel);
					row.CloseComponent();

					row.OpenComponent<BootstrapInput<string>>(51);
					AddBinding(row, 52, "Value", Model.Entity.CustomCity, v => Model.Entity.CustomCity = v, () => Model.Entity.CustomCity);
					row.CloseComponent();

					row.OpenComponent<Select<CustomTypeEnum?>>(56);
					AddBinding(row, 57, "Value", Model.Entity.CustomType, v => Model.Entity.CustomType = v, () => Model.Entity.CustomType);
					row.CloseComponent();

					row.OpenComponent<Textarea>(61);
					row.AddAttribute(62, "rows", "3");
					row.AddAttribute(63, "placeholder", "请输入 ...");
					AddBinding(row, 64, "Value", Model.Entity.BillingFile, v => Model.Entity.BillingFile = v, () => Model.Entity.BillingFile);
					row.CloseComponent();
				}));
				form.CloseComponent();

				form.AddMarkupContent(67, "<br>");

				// The table keeps its rows in CustomPersonList, not on the entity, and edits them
				// in cell.
				form.OpenComponent<Table<WTM_CUSTOM_PERSON>>(68);
				form.AddAttribute(69, "IsPagination", false);
				form.AddAttribute(70, "IsTracking", true);
				form.AddAttribute(71, "ShowRefresh", false);
				form.AddAttribute(72, "ShowEditButton", false);
				form.AddAttribute(73, "IsStriped", true);
				form.AddAttribute(74, "IsBordered", true);
				form.AddAttribute(75, "IsMultipleSelect", true);
				form.AddAttribute(76, "ShowToolbar", true);
				form.AddAttribute(77, "ShowExtendButtons", true);
				form.AddAttribute(78, "ShowSkeleton", true);
				form.AddAttribute(79, "EditMode", EditMode.InCell);
				form.AddAttribute(80, "ShowToastAfterSaveOrDeleteModel", false);
				form.AddAttribute(81, "style", "margin-top:10px;");
				form.AddAttribute(82, "Items", CustomPersonList);
				// Reassigning the property keeps rows that were added or removed in the table, so
				// Submit sees the current list.
				form.AddAttribute(83, "ItemsChanged", EventCallback.Factory.Create<IEnumerable<WTM_CUSTOM_PERSON>>(this, v => CustomPersonList = v));
				// Builds the column definitions from a row item, binding each column's Field to a
				// contact property so in-cell edits write back to that person.
				form.AddAttribute(84, "TableColumns", (RenderFragment<WTM_CUSTOM_PERSON>)(person => columns =>
				{
					columns.OpenComponent<TableColumn<WTM_CUSTOM_PERSON, string>>(85);
					AddBinding(columns, 86, "Field", person.PersonName, v => person.PersonName = v, () => person.PersonName);
					columns.CloseComponent();

					columns.OpenComponent<TableColumn<WTM_CUSTOM_PERSON, string>>(90);
					AddBinding(columns, 91, "Field", person.PersonPhone, v => person.PersonPhone = v, () => person.PersonPhone);
					columns.CloseComponent();

					columns.OpenComponent<TableColumn<WTM_CUSTOM_PERSON, string>>(95);
					AddBinding(columns, 96, "Field", person.PersonPost, v => person.PersonPost = v, () => person.PersonPost);
					columns.CloseComponent();
				}));
				form.CloseComponent();

				form.AddMarkupContent(99, "<br>");

				form.OpenElement(100, "div");
				form.AddAttribute(101, "class", "modal-footer table-modal-footer");
				form.OpenComponent<Button>(102);
				form.AddAttribute(103, "Color", Color.Primary);
				// A submit-type button makes ValidateForm run validation, and it invokes Submit
				// only when the model is valid.
				form.AddAttribute(104, "ButtonType", ButtonType.Submit);
				form.AddAttribute(105, "Icon", "fa fa-save");
				form.AddAttribute(106, "Text", WtmBlazor.Localizer["Sys.Save"].Value);
				form.AddAttribute(107, "IsAsync", true);
				form.CloseComponent();
				form.CloseElement();
			}));
			// The captured form instance is stored in vform. The capture is added after all
			// attributes of the ValidateForm, as the builder requires.
			builder.AddComponentReferenceCapture(108, component => vform = (ValidateForm)component);
			builder.CloseComponent();
		}

		private void AddBinding<TValue>(RenderTreeBuilder builder, int sequence, string name, TValue value, Action<TValue> setter, Expression<Func<TValue>> expression)
		{
			builder.AddAttribute(sequence, name, value);
			builder.AddAttribute(sequence + 1, name + "Changed", EventCallback.Factory.Create<TValue>(this, setter));
			builder.AddAttribute(sequence + 2, name + "Expression", expression);
		}

		protected override async Task OnInitializedAsync()
		{
			// The two lists are awaited one after the other, so the dropdowns show the initial
			// empty lists until both calls return.
			AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);
			AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);
			await base.OnInitializedAsync();
		}


		async Task Submit(EditContext context)
		{
			// The rows are copied here because the table never writes to Model.Entity. ToList
			// turns whatever enumerable the table last supplied into a list.
			Model.Entity.CustomPerson = CustomPersonList.ToList();
			// Posts the form that vform refers to. The lambda supplies the localization key for
			// the success message.
			await this.PostsForm(vform, "/api/WTM_CUSTOM/add", (s) => "Sys.OprationSuccess");
		}

		async Task OnInput(ChangeEventArgs e)
		{
			// Empty input makes no API call and leaves any earlier CustomName in place.
			if (!string.IsNullOrEmpty(e.Value.ToString()))
			{
				// The typed text is escaped with Uri.EscapeDataString, so characters such as
				// spaces or & stay inside the name parameter.
				var result = await WtmBlazor.Api.CallAPI<string>($"/api/WTM_CUSTOM/GetNameList?name=" + Uri.EscapeDataString(e.Value.ToString()));
				if (result != null && !string.IsNullOrEmpty(result.Data))
				{
					Model.Entity.CustomName = result.Data;
				}
				else
                {
					// A missing response or empty data clears the displayed name, so stale text
					// from an earlier keystroke does not remain.
					Model.Entity.CustomName = null;
                }

			}

		}
		/// <summary>
		/// Closes the hosting dialog with a Close result. Nothing in this page calls it.
		/// </summary>
		public void OnClose()
		{
			this.CloseDialog(DialogResult.Close);
		}
		List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();
		/// <summary>
		/// This starts as an empty list, so Submit still works when no contact rows have been
		/// added.
		/// </summary>
		IEnumerable<WTM_CUSTOM_PERSON> CustomPersonList { get; set; } = new List<WTM_CUSTOM_PERSON>();
		List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();
	}
}
