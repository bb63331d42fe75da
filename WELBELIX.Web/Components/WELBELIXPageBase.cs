using Microsoft.AspNetCore.Components;

namespace WELBELIX.Web.Components
{
    public class WELBELIXPageBase : ComponentBase
    {
        [Inject] public BreadcrumbsService BreadcrumbsService { get; set; } = default!;
        [Inject] public ToastService ToastService { get; set; } = default!;

        /// <summary>A page starts with no breadcrumbs of its own; MainLayout shows what it sets.</summary>
        protected override void OnInitialized() => BreadcrumbsService.Set();
    }
}
