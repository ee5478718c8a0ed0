/*
 * View models for yearly revenue targets: CRUD model, a searcher on the YEAR string, a view type
 * identical to the entity, and an empty import model.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_BILLING_LIST_YEARVMs
{
    public class WTM_BILLING_LIST_YEARVM : BaseCRUDVM<WTM_BILLING_LIST_YEAR> { }

    public class WTM_BILLING_LIST_YEARSearcher : BaseSearcher
    {
        [Display(Name = "年份")] public string YEAR { get; set; }
    }

    public class WTM_BILLING_LIST_YEAR_View : WTM_BILLING_LIST_YEAR { }

    public class WTM_BILLING_LIST_YEARImportVM : BaseImportVM { }
}
