using WELBELIX.Web.Resources;

namespace WELBELIX.Web.Components
{
    /// <summary>The breadcrumbs of the page shown in this circuit; MainLayout shows them.</summary>
    public class BreadcrumbsService
    {
        public string[] Items { get; private set; } = [];
        public event Action? Changed;

        public Task SetMigration() => Set(Resource.Breadcrumb_Migration);

        public Task Set(params string[] items)
        {
            Items = items;
            Changed?.Invoke();
            return Task.CompletedTask;
        }
    }
}
