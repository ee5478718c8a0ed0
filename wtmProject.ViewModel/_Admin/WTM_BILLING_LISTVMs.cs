/*
 * View models for invoice lines and for the revenue charts. The searcher and the view type follow
 * the usual CRUD pattern. The four small chart classes are plain data holders with no base class:
 * yearly completion, monthly totals, totals by project, and same-period comparison.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs
{
    public class WTM_BILLING_LISTVM : BaseCRUDVM<WTM_BILLING_LIST> { }

    public class WTM_BILLING_LISTSearcher : BaseSearcher
    {
        [Display(Name = "合同")] public Guid? ContractId { get; set; }
        [Display(Name = "客户")] public Guid? CustomId { get; set; }
        [Display(Name = "市场负责人")] public Guid? MarkManageId { get; set; }
        /// <summary>
        /// The project criterion is a string, unlike the Guid id criteria beside it, and its format
        /// is not set here.
        /// </summary>
        [Display(Name = "项目")] public string SelectedItemsID { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "开票日期")] public DateRange BillingDate { get; set; }
        [Display(Name = "回款状态")] public ReceivedStatusEnum? ReceivedStatus { get; set; }
        [Display(Name = "审核状态")] public CheckStatusEnum? CheckStatus { get; set; }
        /// <summary>
        /// Years are given as whole numbers for a range and, separately, as a Guid for a single
        /// year entry.
        /// </summary>
        [Display(Name = "开始年份")] public int? StartYear { get; set; }
        [Display(Name = "结束年份")] public int? EndYear { get; set; }
        [Display(Name = "年份")] public Guid? YearId { get; set; }
    }

    public class WTM_BILLING_LIST_View : WTM_BILLING_LIST
    {
        [Display(Name = "客户名称")] public string CustomAllName_view { get; set; }
        [Display(Name = "合同名称")] public string ContractName_view { get; set; }
        [Display(Name = "片区")] public string AreaName_view { get; set; }
        [Display(Name = "项目")] public string ProjectName_view { get; set; }
        /// <summary>
        /// AccountCycle exists only on the view, with no matching entity field.
        /// </summary>
        [Display(Name = "账期")] public string AccountCycle { get; set; }
    }

    public class WTM_BILLING_LISTImportVM : BaseImportVM { }

    /// <summary>年度营收目标完成度</summary>
    public class WTM_BILLING_LIST_CIRCLE
    {
        public string Year { get; set; }
        /// <summary>
        /// Rate is an int, so a completion ratio such as 37.5 has to be rounded or cut to a whole
        /// number before it is stored.
        /// </summary>
        public int Rate { get; set; }
        public decimal BillingAmount { get; set; }
        public decimal TargetAmount { get; set; }
    }

    /// <summary>月度营收</summary>
    public class WTM_BILLING_LIST_BAR
    {
        public int Month { get; set; }
        /// <summary>
        /// Month is the number and MonthStr is the text shown for it, and nothing here ties the two
        /// together.
        /// </summary>
        public string MonthStr { get; set; }
        public decimal BillingAmount { get; set; }
    }

    /// <summary>各项目营收</summary>
    public class WTM_BILLING_LIST_BAR_TYPE
    {
        public Guid? ProjectId { get; set; }
        public string ProjectName { get; set; }
        public decimal BillingAmount { get; set; }
    }

    /// <summary>同期开票对比</summary>
    public class WTM_BILLING_LIST_BAR_COMPARE
    {
        public string Year { get; set; }
        public string Quarter { get; set; }
        /// <summary>
        /// NUM is an integer that sits beside the text Year and Quarter.
        /// </summary>
        public int NUM { get; set; }
        public decimal BillingAmount { get; set; }
    }
}
