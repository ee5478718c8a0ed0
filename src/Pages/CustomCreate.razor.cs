/*
 * Code-behind for a create dialog. On initialization it loads two "please select" option lists
 * from the API. On submit it copies the collected person list into the model's entity and posts
 * the form to the add endpoint.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WtmBlazorUtils;
using System.ComponentModel.DataAnnotations;
using WalkingTec.Mvvm.Core;
using wtmProject.Model;
using wtmProject.ViewModel._Admin.WTM_CUSTOMVMs;

namespace wtmProject.Shared.Pages
{
    using wtmProject.Shared;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;


    [Route("/CustomCreate/Create")]
    public partial class CustomCreate
    {
        private WTM_CUSTOMVM Model = new WTM_CUSTOMVM();
        private List<SelectedItem> AllWTM_AREAs = new List<SelectedItem>();

        /// <summary>
        /// Holds the persons gathered for the new record; it is copied into the entity only when
        /// Submit runs.
        /// </summary>
        private IEnumerable<WTM_CUSTOM_PERSON> CustomPersonList { get; set; } = new List<WTM_CUSTOM_PERSON>();
        private List<SelectedItem> AllWTM_CUSTOMs = new List<SelectedItem>();

        /// <summary>
        /// May be null until the form has rendered; Submit passes it as it stands to PostsForm.
        /// </summary>
        private ValidateForm? vform { get; set; }

        protected override async Task OnInitializedAsync()
        {
            AllWTM_CUSTOMs = await WtmBlazor.Api.CallItemsApi("/api/WTM_VISIT_PLAN/GetWTM_CUSTOMs", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);
            AllWTM_AREAs = await WtmBlazor.Api.CallItemsApi("/api/WTM_CUSTOM/GetWTM_AREAs", placeholder: WtmBlazor.Localizer["Sys.PleaseSelect"]);

            await base.OnInitializedAsync();
        }


        private async Task Submit(EditContext context)
        {

            // Turns the sequence into a list just before posting, so the entity carries the
            // entries current at submit time.
            Model.Entity.CustomPerson = CustomPersonList.ToList();

            await PostsForm(vform, "/api/WTM_CUSTOM/add", s => "Sys.OprationSuccess");

        }
        public void OnClose()
        {
            this.CloseDialog(DialogResult.Close);
        }
    }
}
