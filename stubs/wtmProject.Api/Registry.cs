// 替身后端：各表的接口与它们的特别之处（名字、查询含义、客户总览、开票统计、合同同步）。
using System.Text.Json;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.FrameworkCustomVMs;
using wtmProject.ViewModel._Admin.FrameworkOutRecordVMs;
using wtmProject.ViewModel._Admin.WTM_AREAVMs;
using wtmProject.ViewModel._Admin.WTM_BILLING_LIST_YEARVMs;
using wtmProject.ViewModel._Admin.WTM_BILLING_LISTVMs;
using wtmProject.ViewModel._Admin.WTM_BUSINESSVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACT_IMPORT_TEMPVMs;
using wtmProject.ViewModel._Admin.WTM_CONTRACTVMs;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;
using wtmProject.ViewModel._Admin.WTM_PROJECTVMs;
using wtmProject.ViewModel._Admin.WTM_VISIT_PLANVMs;

namespace wtmProject.Api
{
    public static class Registry
    {
        public static readonly string[] Names = ["WTM_AREA", "WTM_PROJECT", "FrameworkCustom", "_FrameworkOutRecord", "WTM_CUSTOM", "WTM_VISIT_PLAN", "WTM_BUSINESS", "WTM_CONTRACT", "WTM_CONTRACT_IMPORT_TEMP", "WTM_BILLING_LIST", "WTM_BILLING_LIST_YEAR"];

        public static void Map(WebApplication app, Store s)
        {
            new Area<WTM_AREA, WTM_AREA_View, WTM_AREASearcher> { Name = "WTM_AREA", Columns = ["AreaCode", "AreaName"], Unique = ["AreaCode"] }.Map(app);
            new Area<WTM_PROJECT, WTM_PROJECT_View, WTM_PROJECTSearcher> { Name = "WTM_PROJECT", Columns = ["ProjectCode", "ProjectName"], Unique = ["ProjectCode"] }.Map(app);
            new Area<FrameworkCustom, FrameworkCustom_View, FrameworkCustomSearcher> { Name = "FrameworkCustom", Columns = ["CustomCode", "CustomName"], Unique = ["CustomCode"] }.Map(app);
            new Area<FrameworkOutRecord, FrameworkOutRecord_View, FrameworkOutRecordSearcher>
            {
                Name = "_FrameworkOutRecord",
                Columns = ["Name_view", "City", "OutStartTime", "OutEndTime", "OutRecordType", "CustomName_view", "ProjectName_view", "Remark"],
                Lookup = p => p == "CustomId" ? s.FrameworkCustoms : null,
                Complete = v =>
                {
                    v.Name_view = s.UserName(v.UserId);
                    v.CustomName_view = s.Find<FrameworkCustom>(v.CustomId)?.CustomName;
                    v.ProjectName_view = s.Name("ProjectId", v.ProjectId);
                }
            }.Map(app);

            var customs = new Area<WTM_CUSTOM, WTM_CUSTOM_View, WTM_CUSTOMSearcher>
            {
                Name = "WTM_CUSTOM",
                Columns = ["CustomAllName", "CustomClass", "ParentName_view", "EnterprisesType", "AreaName_view", "CustomCity", "CustomType", "PersonCount_view"],
                ImportColumns = ["CustomAllName", "CustomShortName", "CustomClass", "AreaId", "CustomId", "EnterprisesType", "CreditLevel", "CustomCity", "CustomType", "BillingFile"],
                Unique = ["CustomAllName"],
                Complete = v =>
                {
                    v.ParentName_view = s.Name("CustomId", v.CustomId);
                    v.AreaName_view = s.Name("AreaId", v.AreaId);
                    v.PersonCount_view = v.CustomPerson.Count;
                }
            };
            customs.Map(app);

            var plans = new Area<WTM_VISIT_PLAN, WTM_VISIT_PLAN_View, WTM_VISIT_PLANSearcher>
            {
                Name = "WTM_VISIT_PLAN",
                Columns = ["CustomAllName_view", "Name_view", "PersonName_view", "VisitStartTime", "VisitEndTime", "VisitPersons"],
                OnSave = (e, vm) => s.Visitors[e.ID] = vm.TryGetProperty("SelectedItemsID", out var ids) && ids.ValueKind == JsonValueKind.Array ? ids.EnumerateArray().Select(x => x.GetString()).ToList() : new(),
                ToVM = e => new WTM_VISIT_PLANVM { Entity = e, SelectedItemsID = s.Visitors.GetValueOrDefault(e.ID) ?? new() },
                Complete = v =>
                {
                    v.CustomAllName_view = s.Name("CustomId", v.CustomId);
                    v.PersonName_view = s.Name("VisitObjectId", v.VisitObjectId);
                    v.Name_view = s.UserName(v.MarkManageId);
                    v.SelectedItemsID = s.Visitors.GetValueOrDefault(v.ID) ?? new();
                    v.VisitPersons = string.Join(",", v.SelectedItemsID.Select(id => s.Users.FirstOrDefault(u => u.ID.ToString() == id)?.Name));
                    v.VisitTimerange = $"{v.VisitStartTime:yyyy-MM-dd} - {v.VisitEndTime:yyyy-MM-dd}";
                    v.City = s.Find<WTM_CUSTOM>(v.CustomId)?.CustomCity;
                }
            };
            plans.Map(app);

            var businesses = new Area<WTM_BUSINESS, WTM_BUSINESS_View, WTM_BUSINESSSearcher>
            {
                Name = "WTM_BUSINESS",
                Columns = ["Year", "Month", "CustomAllName_view", "AreaName_view", "Name_view", "ProjectName_view", "BusinessName", "BusinessSource", "BusinessStatus", "ProjectTarget", "DealRate", "PreSignDate", "ActSignDate", "DealCycle", "DealMoney"],
                // 查询的商机阶段为状态的编号
                Selected = (v, codes) => v.BusinessStatus != null && codes.Contains(((int)v.BusinessStatus).ToString()),
                Complete = v =>
                {
                    v.CustomAllName_view = s.Name("CustomId", v.CustomId);
                    v.AreaName_view = s.Name("AreaId", v.AreaId);
                    v.Name_view = s.UserName(v.MarkManageId);
                    v.ProjectName_view = s.Name("ProjectId", v.ProjectId);
                    v.PersonName_view = s.Name("VisitObjectId", v.VisitObjectId);
                }
            };
            businesses.Map(app);

            var contracts = new Area<WTM_CONTRACT, WTM_CONTRACT_View, WTM_CONTRACTSearcher>
            {
                Name = "WTM_CONTRACT",
                Columns = ["Year", "CustomAllName_view", "AreaName_view", "ProjectName_view", "ContractName", "SignDate", "ContractAmount", "RefundAmount", "RefundCount", "Name_view2", "Name_view"],
                Unique = ["ContractCode"],
                Selected = (v, projects) => projects.Contains(v.ProjectId?.ToString()),
                Complete = v =>
                {
                    v.CustomAllName_view = s.Name("CustomId", v.CustomId);
                    v.AreaName_view = s.Name("AreaId", v.AreaId);
                    v.ProjectName_view = s.Name("ProjectId", v.ProjectId);
                    v.Name_view = s.UserName(v.MarkManageId);
                    v.Name_view2 = s.UserName(v.ProjectManageId);
                    // 回款：已回款的开票
                    var received = s.Set<WTM_BILLING_LIST>().Where(b => b.ContractId == v.ID && b.ReceivedStatus == ReceivedStatusEnum.Yes).ToList();
                    v.RefundAmount = received.Sum(b => b.BillingAmount ?? 0).ToString("0.##");
                    v.RefundCount = received.Count.ToString();
                }
            };
            contracts.Map(app);

            new Area<WTM_CONTRACT_IMPORT_TEMP, WTM_CONTRACT_IMPORT_TEMP_View, WTM_CONTRACT_IMPORT_TEMPSearcher>
            {
                Name = "WTM_CONTRACT_IMPORT_TEMP",
                Columns = ["ContractName", "Year", "CustomName", "ProjectType", "CustomType", "ProjectManage", "MarkManage"]
            }.Map(app);

            var billings = new Area<WTM_BILLING_LIST, WTM_BILLING_LIST_View, WTM_BILLING_LISTSearcher>
            {
                Name = "WTM_BILLING_LIST",
                Columns = ["CustomAllName_view", "ContractName_view", "AreaName_view", "ProjectName_view", "BillingDate", "BillingAmount", "ReceivedDate", "AccountCycle", "ReceivedStatus", "CheckStatus"],
                ImportColumns = ["ContractId", "CustomId", "VisitObjectId", "AreaId", "ContractAmount", "ProjectId", "ContractCycle", "ProjectManageId", "MarkManageId", "BillingCycle", "BillingAmount", "BillingDate", "ReceivedStatus", "ReceivedDate", "CheckStatus"],
                Selected = (v, projects) => projects.Contains(v.ProjectId?.ToString()),
                OnSave = (e, _) =>
                {
                    e.Contract = null;
                    e.ContractCode = s.Find<WTM_CONTRACT>(e.ContractId)?.ContractCode ?? e.ContractCode;
                },
                ToVM = e => new WTM_BILLING_LISTVM { Entity = Copy(e, x => x.Contract = s.Find<WTM_CONTRACT>(e.ContractId) ?? new WTM_CONTRACT()) },
                Complete = v =>
                {
                    v.CustomAllName_view = s.Name("CustomId", v.CustomId);
                    v.ContractName_view = s.Name("ContractId", v.ContractId);
                    v.AreaName_view = s.Name("AreaId", v.AreaId);
                    v.ProjectName_view = s.Name("ProjectId", v.ProjectId);
                    // 账期：开票到回款的天数
                    v.AccountCycle = v.ReceivedDate != null && v.BillingDate != null ? $"{(v.ReceivedDate.Value.Date - v.BillingDate.Value.Date).Days}天" : null;
                }
            };
            billings.Map(app);

            new Area<WTM_BILLING_LIST_YEAR, WTM_BILLING_LIST_YEAR_View, WTM_BILLING_LIST_YEARSearcher> { Name = "WTM_BILLING_LIST_YEAR", Columns = ["YEAR", "TargetAmount"], Unique = ["YEAR"] }.Map(app);

            MapCustom(app, s, plans, businesses, contracts);
            MapBilling(app, s, billings);
            app.MapGet("/api/WTM_CONTRACT/SyncContract", () => Store.Locked(() => Results.Ok(new WTM_CONTRACT_IMPORT_TEMP_View { NUM = SyncContract(s) })));
        }

        private static T Copy<T>(T e, Action<T> change) where T : new()
        {
            var rv = Store.Copy(e, new T());
            change(rv);
            return rv;
        }

        private static void MapCustom(WebApplication app, Store s, Area<WTM_VISIT_PLAN, WTM_VISIT_PLAN_View, WTM_VISIT_PLANSearcher> plans,
            Area<WTM_BUSINESS, WTM_BUSINESS_View, WTM_BUSINESSSearcher> businesses, Area<WTM_CONTRACT, WTM_CONTRACT_View, WTM_CONTRACTSearcher> contracts)
        {
            app.MapGet("/api/WTM_CUSTOM/GetCustomInfo", (string name) => Store.Locked(() => Results.Ok(CustomInfo(s, name, plans, businesses, contracts))));
            // 名字相近的客户，作为录入时的提示
            app.MapGet("/api/WTM_CUSTOM/GetNameList", (string name) => Store.Locked(() =>
            {
                var similar = s.Set<WTM_CUSTOM>().Select(x => x.CustomAllName).Where(x => !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(x) && (x.Contains(name) || name.Contains(x))).ToList();
                return Results.Text(similar.Count == 0 ? "" : "已有相近客户：" + string.Join("、", similar));
            }));
            app.MapGet("/api/WTM_VISIT_PLAN/GetCustomArea", (Guid? CustomId) => Store.Locked(() => Results.Ok(new WTM_VISIT_PLAN_Temp { AreaId = s.Find<WTM_CUSTOM>(CustomId)?.AreaId })));
        }

        /// <summary>客户总览：客户与联系人、拜访记录、商机、合同（含回款）</summary>
        public static WTM_CUSTOM_Temp CustomInfo(Store s, string id, Area<WTM_VISIT_PLAN, WTM_VISIT_PLAN_View, WTM_VISIT_PLANSearcher> plans,
            Area<WTM_BUSINESS, WTM_BUSINESS_View, WTM_BUSINESSSearcher> businesses, Area<WTM_CONTRACT, WTM_CONTRACT_View, WTM_CONTRACTSearcher> contracts)
        {
            var custom = Guid.TryParse(id, out var customId) ? s.Find<WTM_CUSTOM>(customId) : null;
            if (custom == null)
            {
                return new WTM_CUSTOM_Temp();
            }
            return new WTM_CUSTOM_Temp
            {
                CustomInfo = Copy(custom, x => x.ParentUnit = s.Name("CustomId", custom.CustomId)),
                VisitRecord = s.Set<WTM_VISIT_PLAN>().Where(x => x.CustomId == customId).Select(plans.ToView).ToList(),
                BusinessInfo = s.Set<WTM_BUSINESS>().Where(x => x.CustomId == customId).Select(businesses.ToView).ToList(),
                ContractInfo = s.Set<WTM_CONTRACT>().Where(x => x.CustomId == customId).Select(contracts.ToView).ToList()
            };
        }

        private static void MapBilling(WebApplication app, Store s, Area<WTM_BILLING_LIST, WTM_BILLING_LIST_View, WTM_BILLING_LISTSearcher> billings)
        {
            app.MapGet("/api/WTM_BILLING_LIST/GetBilingList", (string name) => Store.Locked(() => Results.Ok(s.Set<WTM_BILLING_LIST>().Where(x => x.ContractId?.ToString() == name).Select(billings.ToView).ToList())));
            app.MapGet("/api/WTM_BILLING_LIST/GetCircleReport", (string name) => Store.Locked(() => Results.Ok(Circle(s, name))));
            app.MapGet("/api/WTM_BILLING_LIST/GetBarReport", (string name) => Store.Locked(() => Results.Ok(Months(s, name))));
            app.MapGet("/api/WTM_BILLING_LIST/GetBarReportType", (string name) => Store.Locked(() => Results.Ok(ByProject(s, name))));
            app.MapGet("/api/WTM_BILLING_LIST/GetBarReportCompareNew", (int startYear, int endYear) => Store.Locked(() => Results.Ok(Quarters(s, startYear, endYear))));
        }

        /// <summary>年度目标 id 对应的年份，空为今年</summary>
        private static string YearOf(Store s, string yearId) => Guid.TryParse(yearId, out var id) && s.Find<WTM_BILLING_LIST_YEAR>(id) is WTM_BILLING_LIST_YEAR y ? y.YEAR : DateTime.Now.Year.ToString();

        private static IEnumerable<WTM_BILLING_LIST> BilledIn(Store s, string year) => s.Set<WTM_BILLING_LIST>().Where(x => x.BillingDate?.Year.ToString() == year);

        /// <summary>元换算成万元</summary>
        private static decimal Wan(IEnumerable<WTM_BILLING_LIST> rows) => Math.Round(rows.Sum(x => x.BillingAmount ?? 0) / 10000m, 2);

        public static WTM_BILLING_LIST_CIRCLE Circle(Store s, string yearId)
        {
            var year = YearOf(s, yearId);
            var target = s.Set<WTM_BILLING_LIST_YEAR>().FirstOrDefault(x => x.YEAR == year)?.TargetAmount ?? 0;
            var billed = Wan(BilledIn(s, year));
            return new WTM_BILLING_LIST_CIRCLE { Year = year, BillingAmount = billed, TargetAmount = target, Rate = target > 0 ? (int)Math.Round(billed / target * 100) : 0 };
        }

        public static List<WTM_BILLING_LIST_BAR> Months(Store s, string yearId)
        {
            var rows = BilledIn(s, YearOf(s, yearId)).ToList();
            return Enumerable.Range(1, 12).Select(m => new WTM_BILLING_LIST_BAR { Month = m, MonthStr = m + "月", BillingAmount = Wan(rows.Where(x => x.BillingDate.Value.Month == m)) }).ToList();
        }

        public static List<WTM_BILLING_LIST_BAR_TYPE> ByProject(Store s, string yearId)
        {
            return BilledIn(s, YearOf(s, yearId)).GroupBy(x => x.ProjectId)
                .Select(g => new WTM_BILLING_LIST_BAR_TYPE { ProjectId = g.Key, ProjectName = s.Name("ProjectId", g.Key) ?? "未指定项目", BillingAmount = Wan(g) }).ToList();
        }

        private static readonly string[] QuarterNames = ["第一季度", "第二季度", "第三季度", "第四季度"];

        public static List<WTM_BILLING_LIST_BAR_COMPARE> Quarters(Store s, int startYear, int endYear)
        {
            return Enumerable.Range(startYear, Math.Max(endYear - startYear + 1, 0)).SelectMany(y => Enumerable.Range(1, 4).Select(q => new WTM_BILLING_LIST_BAR_COMPARE
            {
                Year = y.ToString(),
                Quarter = QuarterNames[q - 1],
                NUM = q,
                BillingAmount = Wan(BilledIn(s, y.ToString()).Where(x => (x.BillingDate.Value.Month + 2) / 3 == q))
            })).ToList();
        }

        /// <summary>把导入暂存表的行变成合同，并按其中的开票、回款列生成开票记录；客户、项目、人员按名字匹配</summary>
        public static int SyncContract(Store s)
        {
            var staged = s.Set<WTM_CONTRACT_IMPORT_TEMP>();
            foreach (var t in staged)
            {
                var custom = s.Set<WTM_CUSTOM>().FirstOrDefault(x => x.CustomAllName == t.CustomName);
                var contract = s.Set<WTM_CONTRACT>().FirstOrDefault(x => !string.IsNullOrEmpty(t.ContractCode) && x.ContractCode == t.ContractCode);
                if (contract == null)
                {
                    s.Set<WTM_CONTRACT>().Add(contract = new WTM_CONTRACT { ID = Guid.NewGuid() });
                }
                contract.ContractCode = t.ContractCode;
                contract.ContractName = t.ContractName;
                contract.Year = t.Year;
                contract.ERPCode = t.ERPCode;
                contract.ERPName = t.ERPName;
                contract.CustomId = custom?.ID;
                contract.AreaId = custom?.AreaId;
                contract.CustomClass = Enum.GetValues<CustomClassEnum>().Cast<CustomClassEnum?>().FirstOrDefault(c => Store.EnumText(c) == t.CustomType) ?? custom?.CustomClass;
                contract.ProjectId = s.Set<WTM_PROJECT>().FirstOrDefault(x => x.ProjectName == t.ProjectType)?.ID;
                contract.ProjectManageId = s.Users.FirstOrDefault(x => x.Name == t.ProjectManage)?.ID;
                contract.MarkManageId = s.Users.FirstOrDefault(x => x.Name == t.MarkManage)?.ID;
                contract.SignDate = t.SignDate;
                contract.ContractAmount = t.ContractAmount;
                var billings = new[]
                {
                    (t.FirstBillingAmount, t.FirstBillingDate, t.FirstReceivedAmount, t.FirstReceivedDate),
                    (t.SecondBillingAmount, t.SecondBillingDate, t.SecondReceivedAmount, t.SecondReceivedDate),
                    (t.ThreeBillingAmount, t.ThreeBillingDate, t.ThreeReceivedAmount, t.ThreeReceivedDate),
                    (t.FourthBillingAmount, t.FourthBillingDate, t.FourthReceivedAmount, t.FourthReceivedDate),
                    (t.FifthBillingAmount, t.FifthBillingDate, t.FifthReceivedAmount, t.FifthReceivedDate)
                };
                (contract.FirstBillingAmount, contract.SecondBillingAmount, contract.ThreeBillingAmount, contract.FourthBillingAmount, contract.FifthBillingAmount)
                    = (billings[0].Item1, billings[1].Item1, billings[2].Item1, billings[3].Item1, billings[4].Item1);
                s.Set<WTM_BILLING_LIST>().RemoveAll(x => x.ContractId == contract.ID);
                foreach (var (amount, date, received, receivedDate) in billings.Where(b => b.Item1 != null))
                {
                    s.Set<WTM_BILLING_LIST>().Add(new WTM_BILLING_LIST
                    {
                        ID = Guid.NewGuid(),
                        ContractId = contract.ID,
                        ContractCode = contract.ContractCode,
                        CustomId = contract.CustomId,
                        AreaId = contract.AreaId,
                        ProjectId = contract.ProjectId,
                        ProjectManageId = contract.ProjectManageId,
                        MarkManageId = contract.MarkManageId,
                        ContractAmount = contract.ContractAmount,
                        BillingAmount = amount,
                        BillingDate = date,
                        ReceivedDate = receivedDate,
                        ReceivedStatus = (received ?? 0) <= 0 ? ReceivedStatusEnum.No : received < amount ? ReceivedStatusEnum.Part : ReceivedStatusEnum.Yes
                    });
                }
            }
            var count = staged.Count;
            staged.Clear();
            return count;
        }
    }
}
