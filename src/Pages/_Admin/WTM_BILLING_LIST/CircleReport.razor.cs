/*
 * Builds a yearly billing dashboard with a year picker, a link to the billing list, a progress
 * ring with billed and target amounts, and two bar charts, one by month and one by product. On
 * first load it fetches the year options and the ring data, then takes the displayed Year from
 * that response. Each chart fetches its own list when it initializes. SearchModel.YearId is the
 * one input every request sends. DoSearch must update Crew and Year before calling Reload, because
 * the chart titles are built from Year.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using WtmBlazorUtils;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST;

[Route("/_Admin/WTM_BILLING_LIST/CircleReport")]
public class CircleReport : BasePage
{
    /// <summary>
    /// Holds the selected year id. The select writes into it, but nothing is fetched until DoSearch
    /// runs.
    /// </summary>
    private WTM_BILLING_LISTSearcher SearchModel = new();

    /// <summary>
    /// Options for the year select, filled once in OnInitializedAsync and empty until that call
    /// returns.
    /// </summary>
    private List<SelectedItem> AllBillingYears = new List<SelectedItem>();
    public List<WTM_BILLING_LIST_BAR_TYPE> CrewBarTypes = new();
    public List<WTM_BILLING_LIST_BAR> CrewBars = new();

    /// <summary>
    /// Ring data read by the ring, the amount line and the dialog title. The code only ever
    /// replaces this object as a whole on each fetch.
    /// </summary>
    public WTM_BILLING_LIST_CIRCLE Crew = new WTM_BILLING_LIST_CIRCLE();

    /// <summary>
    /// Placeholder instance that the reference capture replaces during rendering. DoSearch calls
    /// Reload on whichever instance is held at that moment.
    /// </summary>
    public Chart BarChart = new Chart();

    public Chart BarChartType = new Chart();

    private Table<WTM_BILLING_LIST_View> dataTable;
    /// <summary>
    /// Defaults to the current year until the first ring response overwrites it with Crew.Year.
    /// Both chart titles read it when their data is built.
    /// </summary>
    public string Year { get; set; } = DateTime.Now.Year.ToString();
    private Modal BackdropModal { get; set; }

    public string dialogTitle { get; set; } = "";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diff can match each frame across
        // renders. They must stay unique within this method and must not be computed at runtime.
        builder.OpenComponent<WTSearchPanel>(0);
        builder.AddAttribute(1, "OnSearch", EventCallback.Factory.Create<MouseEventArgs>(this, DoSearch));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<ValidateForm>(3);
            panel.AddAttribute(4, "Model", SearchModel);
            panel.AddAttribute(5, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<Row>(6);
                form.AddAttribute(7, "ItemsPerRow", ItemsPerRow.Two);
                form.AddAttribute(8, "RowType", RowType.Inline);
                form.AddAttribute(9, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<Select<Guid?>>(10);
                    row.AddAttribute(11, "Items", AllBillingYears);
                    row.AddAttribute(12, "PlaceHolder", (string)WtmBlazor.Localizer["Sys.All"]);
                    row.AddAttribute(13, "Value", SearchModel.YearId);
                    // Binding is written out by hand. ValueChanged stores the choice, and
                    // ValueExpression lets ValidateForm identify the bound field.
                    row.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchModel.YearId = value));
                    row.AddAttribute(15, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchModel.YearId));
                    row.CloseComponent();
                }));
                form.CloseComponent();
            }));
            panel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\r\n<br>\r\n<br>\r\n");
        builder.OpenElement(17, "table");
        builder.OpenElement(18, "tr");
        builder.OpenElement(19, "td");
        builder.OpenComponent<TabLink>(20);
        builder.AddAttribute(21, "Text", "开票清单");
        builder.AddAttribute(22, "Color", "Color.None");
        builder.AddAttribute(23, "Url", "/_Admin/WTM_BILLING_LIST");
        builder.AddAttribute(24, "style", "display:inline-block;color:#ffffff;background-color:#007bff;border:1px solid transparent;padding: 0.375rem 0.75rem;border-radius:10px");
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\r\n            <br>\r\n            <br>\r\n            <br>\r\n            ");
        builder.OpenElement(26, "h3");
        builder.AddAttribute(27, "style", " display: flex;\r\n        justify-content: center;\r\n        align-items: center;");
        builder.AddContent(28, Year);
        builder.AddMarkupContent(29, " 年度营收目标完成度\r\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(30, "\r\n            <br>\r\n            ");
        builder.OpenComponent<CircularProgress>(31);
        // Rate feeds both the ring arc and the centred text, so the two show the same figure.
        builder.AddAttribute(32, "Progress", Crew.Rate);
        builder.AddAttribute(33, "Size", 250);
        builder.AddAttribute(34, "StrokeWidth", 12);
        builder.AddAttribute(35, "BackgroundColor", "#f0f0f0");
        builder.AddAttribute(36, "ProgressColor", "#4CAF50");
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(ring =>
        {
            ring.OpenElement(38, "text");
            // These coordinates are in the ring's 120-unit viewBox. x 60 centres the text
            // horizontally, and y 65 sits a little below the centre to offset the text baseline.
            ring.AddAttribute(39, "x", "60");
            ring.AddAttribute(40, "y", "65");
            ring.AddAttribute(41, "text-anchor", "middle");
            ring.AddAttribute(42, "font-size", "20");
            ring.AddAttribute(43, "fill", "#000");
            ring.AddAttribute(44, "font-weight", "bold");
            ring.AddContent(45, Crew.Rate);
            ring.AddContent(46, "%");
            ring.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(47, "\r\n            <br>\r\n            ");
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "style", " display: flex;\r\n        justify-content: center;\r\n        align-items: center;");
        builder.AddMarkupContent(50, "\r\n                开票金额(万元):");
        builder.AddContent(51, Crew.BillingAmount);
        builder.AddMarkupContent(52, " | 目标金额(万元):");
        builder.AddContent(53, Crew.TargetAmount);
        builder.CloseElement();
        // These three calls close the div, the td and the first tr. The two chart rows follow
        // inside the same table.
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(54, "\r\n    <br>\r\n    <br>\r\n    ");
        builder.OpenElement(55, "tr");
        builder.AddAttribute(56, "style", "margin-top:50px;");
        builder.OpenElement(57, "td");
        builder.OpenComponent<Chart>(58);
        builder.AddAttribute(59, "ChartType", ChartType.Bar);
        // The chart invokes this delegate to get its data on first render and again when Reload is
        // called. The false argument is not used by the shown data building.
        builder.AddAttribute(60, "OnInitAsync", new Func<Task<ChartDataSource>>(() => OnInit(false)));
        // Stores the live chart so DoSearch can reload it.
        builder.AddComponentReferenceCapture(61, value => BarChart = (Chart)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(62, "\r\n    <br>\r\n    <br>\r\n    ");
        builder.OpenElement(63, "tr");
        builder.OpenElement(64, "td");
        builder.OpenComponent<Chart>(65);
        builder.AddAttribute(66, "ChartType", ChartType.Bar);
        builder.AddAttribute(67, "OnInitAsync", new Func<Task<ChartDataSource>>(() => OnInitType(false)));
        builder.AddComponentReferenceCapture(68, value => BarChartType = (Chart)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        AllBillingYears = await WtmBlazor.Api.CallItemsApi(
            "/api/WTM_BILLING_LIST/GetBilingYearList",
            WalkingTec.Mvvm.Core.HttpMethodEnum.GET,
            null,
            null,
            null,
            WtmBlazor.Localizer["Sys.All"]);

        //获取年度营收达成率数据
        var apiResult = await WtmBlazor.Api.CallAPI<WTM_BILLING_LIST_CIRCLE>($"/api/WTM_BILLING_LIST/GetCircleReport?name={SearchModel.YearId}");
        // A missing payload falls back to a new empty object, so rendering can read Rate and the
        // amounts without null checks.
        Crew = apiResult.Data ?? new();

        // The year shown comes from the response, not from the selection. A null YearId
        // interpolates into the query as an empty name value.
        Year = Crew.Year;

        dialogTitle = Crew.Year + "年度开票明细";

        await base.OnInitializedAsync();
    }

    private async Task DoSearch()
    {
        //获取年度营收达成率数据
        var apiResult = await WtmBlazor.Api.CallAPI<WTM_BILLING_LIST_CIRCLE>($"/api/WTM_BILLING_LIST/GetCircleReport?name={SearchModel.YearId}");
        Crew = apiResult.Data ?? new();

        Year = Crew.Year;

        dialogTitle = Crew.Year + "年度开票明细";

        // Runs after Crew and Year are set, so each chart refetches for the same YearId and builds
        // its title from the new Year.
        BarChart.Reload();
        BarChartType.Reload();
    }

    private async Task<ChartDataSource> OnInit(bool showDataLabel)
    {
        //获取年度月度开票数据
        var apiResult = await WtmBlazor.Api.CallAPI<List<WTM_BILLING_LIST_BAR>>($"/api/WTM_BILLING_LIST/GetBarReport?name={SearchModel.YearId}");
        // An empty or missing result gives a chart with no bars.
        CrewBars = apiResult.Data ?? new();

        return new ChartDataSource
        {
            Options =
            {
                Title = Year + "年度月度营收金额(万元)",
                ShowLegend = false
            },
            Labels = CrewBars.OrderBy(t => t.Month).Select(i => i.MonthStr),
            Data =
            {
                new ChartDataset
                {
                    Label = "金额(万元)",
                    Data = CrewBars.OrderBy(t => t.Month).Select(i => (object)i.BillingAmount)
                },
            }
        };
    }

    private async Task<ChartDataSource> OnInitType(bool showDataLabel)
    {
        //获取年度各产品开票数据
        var apiResult = await WtmBlazor.Api.CallAPI<List<WTM_BILLING_LIST_BAR_TYPE>>($"/api/WTM_BILLING_LIST/GetBarReportType?name={SearchModel.YearId}");
        CrewBarTypes = apiResult.Data ?? new();

        return new ChartDataSource
        {
            Options =
            {
                Title = Year + "年度各产品营收金额(万元)",
                ShowLegend = false
            },
            Labels = CrewBarTypes.OrderBy(t => t.ProjectId).Select(i => i.ProjectName),
            Data =
            {
                new ChartDataset
                {
                    Label = "金额(万元)",
                    Data = CrewBarTypes.OrderBy(t => t.ProjectId).Select(i => (object)i.BillingAmount)
                },
            }
        };
    }



}
