/*
 * View models for the contract import staging rows: CRUD model, a searcher on contract name, year
 * and customer name, a view type identical to the entity, and an empty import model.
 */
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;

namespace wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs
{
    public class WTM_CONTRACT_IMPORT_TEMPVM : BaseCRUDVM<WTM_CONTRACT_IMPORT_TEMP> { }

    public class WTM_CONTRACT_IMPORT_TEMPSearcher : BaseSearcher
    {
        [Display(Name = "合同名称")] public string ContractName { get; set; }
        [Display(Name = "年份")] public string Year { get; set; }
        [Display(Name = "客户名称")] public string CustomName { get; set; }
    }

    public class WTM_CONTRACT_IMPORT_TEMP_View : WTM_CONTRACT_IMPORT_TEMP { }

    public class WTM_CONTRACT_IMPORT_TEMPImportVM : BaseImportVM { }
}
