/*
 * Draws a percentage ring as SVG: a full background circle, then a second circle whose dash
 * pattern shows only Progress percent of its length, then any caller-supplied SVG content on top.
 * Drawing coordinates are fixed in a 120×120 viewBox, so Size only scales the whole picture.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_BILLING_LIST;
/// <summary>
/// 圆环的组件
/// </summary>
public class CircularProgress : ComponentBase
{

    /// <summary>
    /// Pixel width and height of the SVG. The drawing inside scales to fit it.
    /// </summary>
    [Parameter]
    public int Size { get; set; } = 400;
    [Parameter]
    public int StrokeWidth { get; set; } = 12;
    [Parameter]
    public string BackgroundColor { get; set; } = "#e0e0e0";
    [Parameter]
    public string ProgressColor { get; set; } = "#007bff";
    [Parameter]
    public string TextColor { get; set; } = "#000";
    [Parameter]
    public bool ShowProgressText { get; set; } = true;
    [Parameter]
    public string TextFormat { get; set; } = "{0}%";

    /// <summary>
    /// Percent of the ring to fill. At 100 or more the dash covers the whole circumference, so the
    /// ring is full.
    /// </summary>
    [Parameter]
    public int Progress { get; set; }

    /// <summary>
    /// 实体类
    /// </summary>
    [Parameter]
    public WTM_BILLING_LIST_CIRCLE Crew { get; set; }

    /// <summary>
    /// 属性：获取圆环的内容
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "chart-container");
        builder.OpenElement(2, "svg");
        builder.AddAttribute(3, "width", Size);
        builder.AddAttribute(4, "height", Size);
        builder.AddAttribute(5, "viewBox", "0 0 120 120");
        builder.AddAttribute(6, "class", "circular-progress");
        builder.OpenElement(7, "circle");
        builder.AddAttribute(8, "cx", "60");
        builder.AddAttribute(9, "cy", "60");
        // Radius 54 plus half the default 12-unit stroke reaches exactly 60, the viewBox edge. Any
        // part of a wider stroke beyond that edge falls outside the visible area.
        builder.AddAttribute(10, "r", "54");
        builder.AddAttribute(11, "stroke", BackgroundColor);
        builder.AddAttribute(12, "stroke-width", StrokeWidth);
        builder.AddAttribute(13, "fill", "none");
        builder.CloseElement();
        builder.AddMarkupContent(14, "\r\n\r\n        \r\n        ");
        builder.OpenElement(15, "circle");
        builder.AddAttribute(16, "cx", "60");
        builder.AddAttribute(17, "cy", "60");
        builder.AddAttribute(18, "r", "54");
        builder.AddAttribute(19, "stroke", ProgressColor);
        builder.AddAttribute(20, "stroke-width", StrokeWidth);
        builder.AddAttribute(21, "fill", "none");
        // The dash is the progress arc and the gap is a full circumference, so only one arc
        // appears per lap. For Progress 25, the circumference 2π·54 ≈ 339.29 gives a dash of about
        // 84.82.
        builder.AddAttribute(22, "stroke-dasharray", CalculateDashArray());
        builder.AddAttribute(23, "stroke-linecap", "round");
        // Rotating −90° about the centre makes the arc start at the top instead of the right.
        builder.AddAttribute(24, "transform", "rotate(-90 60 60)");
        builder.AddAttribute(25, "class", "progress-circle");
        builder.CloseElement();
        builder.AddMarkupContent(26, "\r\n\r\n        \r\n        ");
        // This content is rendered inside the svg, so callers must pass SVG elements such as text.
        builder.AddContent(27, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(28, "\r\n");
        // This style block is emitted again with every instance of the component.
        builder.AddMarkupContent(29, "<style>\r\n    .chart-container {\r\n        display: flex;\r\n        justify-content: center;\r\n        align-items: center;\r\n        width: 100%;\r\n        height: 100%;\r\n    }\r\n\r\n    .circular-progress {\r\n        display: block;\r\n        margin: 0 auto;\r\n    }\r\n</style>");
    }

    /// <summary>
    /// 辅助方法：根据进度计算圆环的虚线数组
    /// </summary>
    private string CalculateDashArray()
    {
        // 圆环的周长
        var circumference = 2 * Math.PI * 54;
        // 通过计算当前比比例得到圆环进度长度
        var progressLength = (Progress / 100d) * circumference;
        // 返回一个包含进度长度和周长的字符串，以“空格”为分隔符。
        return $"{progressLength} {circumference}";
    }
}
