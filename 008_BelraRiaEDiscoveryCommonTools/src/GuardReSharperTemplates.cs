using JetBrains.Annotations;

// ReSharper disable InconsistentNaming

namespace BelraRia.EDiscovery.Common.Tools
{
    [UsedImplicitly]
    public static class GuardReSharperTemplates
    {
        [UsedImplicitly, SourceTemplate]
        public static void guardNotNull(this object x)
        {
            Guard.NotNull(x, "x");
        }

        [UsedImplicitly, SourceTemplate]
        public static void guardNotNullOrEmpty(this string x)
        {
            Guard.NotNullOrEmpty(x, "x");
        }
    }
}
