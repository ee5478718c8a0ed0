/*
 * A Blazor admin page that puts a start-year and end-year search form above a bar chart of billing
 * amounts, drawn from the WTM_BILLING_LIST comparison API. SearchModel is the shared state: the
 * two inputs write the years into it, and OnInit reads them when it builds the API query. The
 * chart pulls its data through OnInit whenever it initializes or is reloaded. DoSearch checks the
 * years first and then triggers that reload through the captured BarChart reference. The render
 * tree's sequence numbers are written by hand and each must stay unique.
 */
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WtmBlazorUtils;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST;

[Route("/_Admin/WTM_BILLING_LIST/BarReport")]
public class BarReport : BasePage
{
    #region 定义变量
    /// <summary>
    /// 查询的模型
    /// </summary>
    private WTM_BILLING_LISTSearcher SearchModel = new();

    /// <summary>
    /// 定义图表界面变量
    /// </summary>
    public Chart BarChart = new();

    /// <summary>
    /// 查询的projectlist
    /// </summary>
    public List<WTM_BILLING_LIST_BAR_COMPARE> CrewBars = new();
    #endregion

    #region 页面布局
    /// <summary>
    /// 搜索面板与柱状图
    /// </summary>
    /// <param name="builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WTSearchPanel>(0);
        // Clicking search runs DoSearch, which checks the years before the chart refetches.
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
                    row.OpenElement(10, "div");
                    row.AddMarkupContent(11, "开始年份  ");
                    row.OpenComponent<InputNumber<int?>>(12);
                    // Value, ValueChanged and ValueExpression together make up the two-way
                    // binding, and ValidateForm uses the expression to identify the field.
                    row.AddAttribute(13, "Value", SearchModel.StartYear);
                    row.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => SearchModel.StartYear = value));
                    row.AddAttribute(15, "ValueExpression", (Expression<Func<int?>>)(() => SearchModel.StartYear));
                    row.CloseComponent();
                    row.CloseElement();
                    row.AddMarkupContent(16, "\r\n            ");
                    row.OpenElement(17, "div");
                    row.AddMarkupContent(18, "结束年份  ");
                    row.OpenComponent<InputNumber<int?>>(19);
                    row.AddAttribute(20, "Value", SearchModel.EndYear);
                    row.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => SearchModel.EndYear = value));
                    row.AddAttribute(22, "ValueExpression", (Expression<Func<int?>>)(() => SearchModel.EndYear));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                form.CloseComponent();
            }));
            panel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(23, "\r\n<br>\r\n<br>\r\n");
        builder.OpenComponent<Chart>(24);
        builder.AddAttribute(25, "ChartType", ChartType.Bar);
        // The chart invokes this delegate to obtain its ChartDataSource, so every Reload goes back
        // through OnInit and refetches data for the current years.
        builder.AddAttribute(26, "OnInitAsync", new Func<Task<ChartDataSource>>(() => OnInit(true)));
        // Keeping the rendered Chart instance here is what lets DoSearch call Reload on it.
        builder.AddComponentReferenceCapture(27, value => BarChart = (Chart)value);
        builder.CloseComponent();
    }
    #endregion

    #region 页面加载
    /// <summary>
    /// 页面初始化
    /// </summary>
    /// <returns></returns>
    protected override async Task OnInitializedAsync()
    {
        // The default range runs from two years back to the current year, for example Y-2 to Y, a
        // difference of 2, which is the widest range DoSearch accepts.
        SearchModel.StartYear = DateTime.Now.Year - 2;
        SearchModel.EndYear = DateTime.Now.Year;
        await BarChart.Reload();
        await base.OnInitializedAsync();
    }
    #endregion

    #region 搜索功能
    /// <summary>
    /// 搜索功能
    /// </summary>
    /// <returns></returns>
    private async Task DoSearch()
    {
        if (SearchModel.StartYear == null )
            throw new Exception("请填写开始年份");
        if (SearchModel.EndYear == null)
            throw new Exception("请填写结束年份");
        // The difference is EndYear minus StartYear, so a range such as 2020 to 2023 gives 3 and
        // is rejected, while 2021 to 2023 gives 2 and passes.
        if (SearchModel.EndYear - SearchModel.StartYear > 2) throw new Exception("只能查近3年内的数据，请修改起始年份"); ;
        await BarChart.Reload();
    }
    #endregion

    #region 加载数据到界面
    /// <summary>
    /// 初始化 Charts
    /// </summary>
    /// <param name="showDataLabel"></param>
    /// <returns></returns>
    private async Task<ChartDataSource> OnInit(bool showDataLabel)
    {
        //获取图对比的数据
        var url = $"/api/WTM_BILLING_LIST/GetBarReportCompareNew?startYear={SearchModel.StartYear}&endYear={SearchModel.EndYear}";
        var res = await WtmBlazor.Api.CallAPI<List<WTM_BILLING_LIST_BAR_COMPARE>>(url);
        // A null Data becomes an empty list, which leaves the chart with an empty data source
        // instead of failing on Count.
        CrewBars = res.Data ?? new();
        var ds = new ChartDataSource();

        // With no rows, no title, labels or datasets are set, and ds is returned empty.
        if (CrewBars.Count > 0)
        {
            ds.Options.Title = $"{SearchModel.StartYear}" + "年" + $"{-SearchModel.EndYear}" + "年同期开票数据对比";
            ds.Options.ShowLegend = false;
            // One label is made per distinct Quarter, in the order each quarter first appears in
            // the API result.
            ds.Labels = CrewBars.GroupBy(t => t.Quarter).Select(i => i.FirstOrDefault().Quarter+"金额(万元)").ToList();
            // One dataset is made per year, with amounts sorted by NUM, so each bar sits under the
            // matching quarter label only if NUM sorts rows in that same quarter order.
            foreach (var x in CrewBars.GroupBy(t => t.Year))
            {
                ds.Data.Add(new ChartDataset
                {
                    Label = x.FirstOrDefault().Year + "年",
                    Data = x.OrderBy(t => t.NUM).Select(i => (object)i.BillingAmount)
                });
            }            
        }
        return ds;
    }
    #endregion
}
