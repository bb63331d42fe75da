/*
 * Renders the org-structure settings tab strip: a TabList whose child content holds two TabItem
 * links, companies at the base route and positions at its sub-route.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WELBELIX.Web.Components;
using WELBELIX.Web.Resources;

namespace WELBELIX.Web.Pages.Settings.OrgStructure;

public class OrgStructureTabList : ComponentBase
{

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, so Blazor's diffing can match frames across
        // renders.
        builder.OpenComponent<TabList>(0);
        // The lambda becomes the TabList's ChildContent, so TabList decides where the tabs render.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(tabs => {
            tabs.OpenComponent<TabItem>(2);
            tabs.AddAttribute(3, "Name", Resource.Label_Companies);
            tabs.AddAttribute(4, "Url", "/org-structure");
            tabs.CloseComponent();
            tabs.AddMarkupContent(5, "\n    ");
            tabs.OpenComponent<TabItem>(6);
            tabs.AddAttribute(7, "Name", Resource.Label_Positions);
            tabs.AddAttribute(8, "Url", "/org-structure/positions");
            tabs.CloseComponent();
        }
        ));
        builder.CloseComponent();
    }

}
