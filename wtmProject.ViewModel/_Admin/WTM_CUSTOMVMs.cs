/*
 * View models for customers, plus WTM_CUSTOM_Temp, which gathers one customer's record with that
 * customer's visit, opportunity and contract views drawn from the other view-model namespaces.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.ViewModel._Admin.WTM_CUSTOMVMs
{
    public class WTM_CUSTOMVM : BaseCRUDVM<WTM_CUSTOM> { }

    public class WTM_CUSTOMSearcher : BaseSearcher
    {
        [Display(Name = "客户全称")] public string CustomAllName { get; set; }
        [Display(Name = "片区")] public Guid? AreaId { get; set; }
        [Display(Name = "客户类型")] public CustomTypeEnum? CustomType { get; set; }
    }

    public class WTM_CUSTOM_View : WTM_CUSTOM
    {
        /// <summary>
        /// Parent and area names exist only on the view, because the entity stores only ids.
        /// </summary>
        [Display(Name = "上级单位")] public string ParentName_view { get; set; }
        [Display(Name = "片区")] public string AreaName_view { get; set; }
        /// <summary>
        /// A plain int, so it reads 0 until something sets it.
        /// </summary>
        [Display(Name = "联系人数")] public int PersonCount_view { get; set; }
    }

    public class WTM_CUSTOMImportVM : BaseImportVM { }

    /// <summary>客户总览：基本信息、拜访记录、商机、合同</summary>
    public class WTM_CUSTOM_Temp
    {
        /// <summary>
        /// Every part starts initialised, so a customer with no visits, opportunities or contracts
        /// yields empty lists rather than null.
        /// </summary>
        public WTM_CUSTOM CustomInfo { get; set; } = new();
        public List<WTM_VISIT_PLAN_View> VisitRecord { get; set; } = new();
        public List<WTM_BUSINESS_View> BusinessInfo { get; set; } = new();
        public List<WTM_CONTRACT_View> ContractInfo { get; set; } = new();
    }
}
