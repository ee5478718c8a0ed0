/*
 * View models for contracts: CRUD model, searcher, a list view type with readable names and
 * repayment totals, an empty import model, and a template model with no members.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_CONTRACTVMs
{
    public class WTM_CONTRACTVM : BaseCRUDVM<WTM_CONTRACT> { }

    public class WTM_CONTRACTSearcher : BaseSearcher
    {
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
        [Display(Name = "合同名称")] public string ContractName { get; set; }
        [Display(Name = "签约日期")] public DateRange SignDate { get; set; }
        [Display(Name = "项目")] public string SelectedItemsID { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
    }

    public class WTM_CONTRACT_View : WTM_CONTRACT
    {
        [Display(Name = "客户名称")] public string CustomAllName_view { get; set; }
        [Display(Name = "片区")] public string AreaName_view { get; set; }
        [Display(Name = "项目")] public string ProjectName_view { get; set; }
        /// <summary>
        /// Repayment amount and count are strings on the view, not decimals or ints.
        /// </summary>
        [Display(Name = "回款金额")] public string RefundAmount { get; set; }
        [Display(Name = "回款次数")] public string RefundCount { get; set; }
        /// <summary>
        /// Name_view2 is the project manager and Name_view is the market manager, going by their
        /// labels.
        /// </summary>
        [Display(Name = "项目负责人")] public string Name_view2 { get; set; }
        [Display(Name = "市场负责人")] public string Name_view { get; set; }
    }

    public class WTM_CONTRACTImportVM : BaseImportVM { }

    public class WTM_CONTRACTTemplateVM : BaseVM { }
}
