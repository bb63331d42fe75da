using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop;

namespace WELBELIX.Web.Pages.Settings.OrgStructure;

public class OrgStructureTabList : ComponentBase
{

    /// <summary>
    /// Sequence numbers are fixed literals, not counters. The renderer matches frames between
    /// renders by them, so they must stay constant and increasing; computing them breaks diffing.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<WELBELIX.Web.Components.TabList>(0);
        // The two tabs are passed as the TabList's ChildContent fragment, so they render inside
        // it. Each OpenComponent needs its CloseComponent before the next sibling opens.
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 => {
            __builder2.OpenComponent<WELBELIX.Web.Components.TabItem>(2);
            // The caption is read from the resource class on every render, not cached here.
            __builder2.AddAttribute(3, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WELBELIX.Web.Resources.Resource.Label_Companies));
            __builder2.AddAttribute(4, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("/org-structure"));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(5, "\n    ");
            __builder2.OpenComponent<WELBELIX.Web.Components.TabItem>(6);
            __builder2.AddAttribute(7, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(WELBELIX.Web.Resources.Resource.Label_Positions));
            __builder2.AddAttribute(8, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("/org-structure/positions"));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    }
