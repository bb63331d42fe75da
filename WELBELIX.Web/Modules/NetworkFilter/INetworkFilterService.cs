/*
 * Answers whether a given location is allowed.
 */
namespace WELBELIX.Web.Modules.NetworkFilter
{
    public interface INetworkFilterService
    {
        bool IsLocationAllowed(string location);
    }
}
