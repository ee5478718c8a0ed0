/*
 * Shows the workflow interface in a full-size iframe whose address is built during initialization
 * from a fixed path plus the user's remote token.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using WalkingTec.Mvvm.Core;
using WalkingTec.Mvvm.Core.Extensions;
using WtmBlazorUtils;

namespace wtmProject.Shared.Pages._Admin.WorkFlow
{
    [ActionDescription("MenuKey.Workflow")]
    [Route("/_Admin/WorkFlow")]
    public class Index : WtmBlazorUtils.BasePage
    {
        private string url = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IFrame>(0);
            builder.AddAttribute(1, "Src", url);
            builder.AddAttribute(2, "frameborder", "0");
            builder.AddAttribute(3, "style", "width:100%;height:100%");
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Runs before the first render, so the iframe is first drawn with the tokened address
            // rather than the empty initial value.
            url = @"/_workflow/inner?access_token="+UserInfo.RemoteToken;
        }
    }
}
