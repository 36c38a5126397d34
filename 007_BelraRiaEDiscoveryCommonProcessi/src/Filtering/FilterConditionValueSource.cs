/*
 * Names where a filter condition's value comes from; None is zero, the default.
 */
namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
    public enum FilterConditionValueSource
    {
        None = 0,
        Property = 1,
        Metadata = 2
    }
}
