/*
 * Names the two ways, And or Or, of combining grouped filter conditions.
 */
namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
    public enum FilterConditionGroupType
    {
        And,
        Or
    }
}
