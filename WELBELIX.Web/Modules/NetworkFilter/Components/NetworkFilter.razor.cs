/*
 * Watches client-side navigation in a Blazor component and sends the browser to the access-denied
 * page when the network filter service rejects the new location. The ServerSettings:NetworkFilter
 * configuration flag switches this on and is read once at initialisation. That same flag decides
 * both whether the LocationChanged handler is attached and whether Dispose detaches it, so both
 * steps rely on one stored value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;

namespace WELBELIX.Web.Modules.NetworkFilter.Components
{
    public class NetworkFilter : ComponentBase, IDisposable
    {
        [Inject]
        public INetworkFilterService NetworkFilterService { get; set; } = default!;
        [Inject]
        public IConfiguration Configuration { get; set; } = default!;
        [Inject]
        public NavigationManager NavigationManager { get; set; } = default!;

        public bool EnableNetworkFilter { get; set; }

        protected override void OnInitialized()
        {
            // A missing key reads as false, so the handler is never attached.
            EnableNetworkFilter = Configuration.GetValue<bool>("ServerSettings:NetworkFilter");
            if (EnableNetworkFilter)
            {
                NavigationManager.LocationChanged += OnLocationChanged;
            }
        }

        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            var allowed = NetworkFilterService.IsLocationAllowed(e.Location);

            if (!allowed)
            {
                NavigationManager.NavigateTo("/access-denied", forceLoad: true);
            }
        }

        public void Dispose()
        {
            if (EnableNetworkFilter)
            {
                NavigationManager.LocationChanged -= OnLocationChanged;
            }
        }
    }
}
