/*
 * Dialog body parameters: one date and its visit-plan rows. NotNull on both getters tells nullable
 * analysis the values are always set.
 */
using Microsoft.AspNetCore.Components;
using System.Diagnostics.CodeAnalysis;

namespace wtmProject.Shared.Pages._Admin.WTM_VISIT_PLAN
{
    public partial class CalendarCrewDialogBodyH5
    {
        [Parameter, EditorRequired]
        public DateTime Value { [return: NotNull] get; set; }

        [Parameter, EditorRequired]
        public List<wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs.WTM_VISIT_PLAN_View> Crews { [return: NotNull] get; set; }
    }
}
