/*
 * Gives a display label for each of the four family collection modes.
 */
using System;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public static class FamilyCollectionModeNames
    {
        public static string GetName(FamilyCollectionMode mode)
        {
            switch (mode)
            {
                case FamilyCollectionMode.NoFamily:
                    return "None (only matching documents)";
                case FamilyCollectionMode.WithChildren:
                    return "Include child documents";
                case FamilyCollectionMode.WithParents:
                    return "Include parent documents";
                case FamilyCollectionMode.EntireFamily:
                    return "Include entire family";
            }

            // Reached only for a value outside the four cases, such as an undefined cast integer;
            // the message carries that value.
            throw new NotImplementedException(string.Format("Handling of \"{0}\" is not implemented.", mode));
        }
    }
}
