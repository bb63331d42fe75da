/*
 * Renders the org-structure tab list at each of its two addresses. Both tab links must be present,
 * and only the tab for the current address may carry the active class.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELBELIX.Web.Pages.Settings.OrgStructure;

namespace WELBELIX.Tests;

public class OrgStructureTests
{
    [Theory]
    [InlineData("/org-structure", "Companies")]
    [InlineData("/org-structure/positions", "Positions")]
    public void TabList_LinksBothTabs_AndMarksOnlyTheCurrentOneActive(string address, string active)
    {
        using var context = new BunitContext();
        // The current address alone decides which tab is marked active.
        context.Services.GetRequiredService<NavigationManager>().NavigateTo(address);

        var links = context.Render<OrgStructureTabList>().FindAll("a.nav-link");

        Assert.Equal(["/org-structure", "/org-structure/positions"], links.Select(a => a.GetAttribute("href")));
        Assert.Equal([active], links.Where(a => a.ClassList.Contains("active")).Select(a => a.TextContent));
    }
}
