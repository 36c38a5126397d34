namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    /// <summary>
    /// class used for indicating that a function returns nothing instead of void cause func's can't return void and func's are needed.
    /// </summary>
    public sealed class Void
    {
    }
}
