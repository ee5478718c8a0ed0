/*
 * Checks that every entity area keeps each field through an add followed by a get by id. The test
 * builds an instance of each model type by reflection and gives every writable property a
 * type-based sample value. It posts that instance to the area's add endpoint, fetches it back by
 * the returned id, and compares the JSON of both sides property by property. `AddOne` supplies one
 * element for list properties, and gives file sub-items a file id.
 */
using System.Collections;
using System.Net.Http.Json;
using System.Text.Json;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using WtmBlazorUtils;
using Xunit;

namespace wtmProject.Tests
{
    public class ModelRoundTripTests : PageTest
    {
        /// <summary>
        /// Maps each API area name to the model type saved there; the theory runs once per pair.
        /// </summary>
        public static TheoryData<string, Type> Areas => new()
        {
            { "WTM_AREA", typeof(WTM_AREA) }, { "WTM_PROJECT", typeof(WTM_PROJECT) }, { "FrameworkCustom", typeof(FrameworkCustom) },
            { "_FrameworkOutRecord", typeof(FrameworkOutRecord) }, { "WTM_CUSTOM", typeof(WTM_CUSTOM) }, { "WTM_VISIT_PLAN", typeof(WTM_VISIT_PLAN) },
            { "WTM_BUSINESS", typeof(WTM_BUSINESS) }, { "WTM_CONTRACT", typeof(WTM_CONTRACT) }, { "WTM_CONTRACT_IMPORT_TEMP", typeof(WTM_CONTRACT_IMPORT_TEMP) },
            { "WTM_BILLING_LIST", typeof(WTM_BILLING_LIST) }, { "WTM_BILLING_LIST_YEAR", typeof(WTM_BILLING_LIST_YEAR) }
        };

        /// <summary>每个字段都填上值：保存后按 id 取回，值不丢</summary>
        [Theory]
        [MemberData(nameof(Areas))]
        public async Task A_saved_vm_comes_back_unchanged(string area, Type type)
        {
            var entity = Activator.CreateInstance(type);
            // Skips properties declared on `BasePoco`, and skips `ID` and `Contract`.
            foreach (var p in type.GetProperties().Where(p => p.CanWrite && p.DeclaringType != typeof(BasePoco) && p.Name is not ("ID" or "Contract")))
            {
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Samples by type: string gets the property name plus a suffix; Guid gets a new
                // value; DateTime gets a fixed time; decimal gets 12.34 and int gets 7. An enum
                // gets its second value, so it needs at least two members. A list gets one
                // element. Anything else is set to null.
                p.SetValue(entity, t == typeof(string) ? p.Name + "值" : t == typeof(Guid) ? Guid.NewGuid() : t == typeof(DateTime) ? new DateTime(2026, 5, 6, 7, 8, 9)
                    : t == typeof(decimal) ? 12.34m : t == typeof(int) ? 7 : t.IsEnum ? Enum.GetValues(t).GetValue(1)
                    : Activator.CreateInstance(t) is IList list ? AddOne(list, t.GetGenericArguments()[0]) : null);
            }
            // `SelectedItemsID` is posted along with the entity; it is read back only for visit
            // plans.
            var res = await Api.PostAsJsonAsync($"/api/{area}/add", new { Entity = entity, SelectedItemsID = new[] { "u1" } }, ApiClient.JsonOptions);
            var id = (await res.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("ID").GetString();
            var back = await Get<JsonElement>($"/api/{area}/{id}");
            // Only properties that serialize to a non-null value are compared, and `ID` and
            // `Contract` stay excluded.
            foreach (var p in JsonSerializer.SerializeToElement(entity, ApiClient.JsonOptions).EnumerateObject().Where(p => p.Name is not ("ID" or "Contract") && p.Value.ValueKind != JsonValueKind.Null))
            {
                var got = back.GetProperty("Entity").GetProperty(p.Name);
                // Arrays are compared by length and everything else by string form, so a list
                // counts as kept if one element came back.
                Assert.Equal(p.Value.ValueKind == JsonValueKind.Array ? p.Value.GetArrayLength().ToString() : p.Value.ToString(), got.ValueKind == JsonValueKind.Array ? got.GetArrayLength().ToString() : got.ToString());
            }
            if (area == "WTM_VISIT_PLAN")
            {
                Assert.Equal("u1", back.GetProperty("SelectedItemsID")[0].GetString());
            }
        }

        /// <summary>
        /// Creates one element of the list's item type and adds it. An item that implements
        /// `ISubFile` gets a new `FileId`, and the same list instance is returned.
        /// </summary>
        private static IList AddOne(IList list, Type element)
        {
            var item = Activator.CreateInstance(element);
            if (item is ISubFile file)
            {
                file.FileId = Guid.NewGuid();
            }
            list.Add(item);
            return list;
        }
    }
}
