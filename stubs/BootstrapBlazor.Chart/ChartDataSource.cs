// 替身：BootstrapBlazor.Chart 的数据类型，只含页面用到的成员。
namespace BootstrapBlazor.Components
{
    /// <summary>
    /// Only Bar exists in this stub, while the library's ChartType also has Line, Pie and others.
    /// </summary>
    public enum ChartType { Bar }

    public class ChartDataSource
    {
        public ChartOptions Options { get; } = new();
        public IEnumerable<string> Labels { get; set; }
        public List<ChartDataset> Data { get; } = new();
    }

    public class ChartOptions
    {
        public string Title { get; set; }
        public bool ShowLegend { get; set; }
    }

    public class ChartDataset
    {
        public string Label { get; set; }
        public IEnumerable<object> Data { get; set; }
    }
}
