using System;
using BelraRia.EDiscovery.Review.API.ClientLibrary;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class FamilyCollectionModeConverter
    {
        /// <summary>
        /// Only three of the family modes map to the service; any other mode, such as WithParents,
        /// throws.
        /// </summary>
        public static ExpandFamilyMode ToExpandFamilyMode(FamilyCollectionMode familyMode)
        {
            switch (familyMode)
            {
                case FamilyCollectionMode.NoFamily:
                    return ExpandFamilyMode.NoFamily;
                case FamilyCollectionMode.WithChildren:
                    return ExpandFamilyMode.WithChildren;
                case FamilyCollectionMode.EntireFamily:
                    return ExpandFamilyMode.EntireFamily;
                default:
                    throw new ArgumentOutOfRangeException(nameof(familyMode), familyMode, "Enum value is not implemented");
            }
        }
    }
}
