/*
 * Maps the collector's family mode to the expand mode the review client's GetSnapshot takes: no
 * family to none, children to children, entire family to full.
 */
using System;
using BelraRia.EDiscovery.Review.API.ClientLibrary;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class FamilyCollectionModeConverter
    {
        public static ExpandFamilyMode ToExpandFamilyMode(FamilyCollectionMode familyMode)
        {
            switch (familyMode)
            {
                case FamilyCollectionMode.NoFamily:
                    return ExpandFamilyMode.None;
                case FamilyCollectionMode.WithChildren:
                    return ExpandFamilyMode.ToChildren;
                case FamilyCollectionMode.EntireFamily:
                    return ExpandFamilyMode.Full;
                default:
                    // Any other value, WithParents included, lands here and throws.
                    throw new ArgumentOutOfRangeException(nameof(familyMode), familyMode, "Enum value is not implemented");
            }
        }
    }
}
