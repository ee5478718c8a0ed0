/*
 * Dialog body that takes a calendar cell and its visit-plan crew list as parameters.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using System.Diagnostics.CodeAnalysis;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    public partial class CalendarCrewDialogBody:ComponentBase
    {
        /// <summary>
        /// EditorRequired warns when a caller omits it; NotNull suppresses null warnings.
        /// </summary>
        [Parameter,EditorRequired]
        [NotNull]
        public CalendarCellValue? Value { get; set; }

        [Parameter, EditorRequired]
        [NotNull]
        public List<WTM_VISIT_PLAN_View>? Crews { get; set; }
    }
}
