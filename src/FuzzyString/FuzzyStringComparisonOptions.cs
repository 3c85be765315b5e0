namespace FuzzyString {
    /// <summary>
    /// Options to be passed to FuzzyStringComparer.InFuzzyComparison() to decide which comparison algorithm to use
    /// </summary>
    public enum FuzzyStringComparisonOptions {
        /// <summary>
        /// Use a custom algorithm for calculating the Hamming Distance between two strings
        /// </summary>
        UseHammingDistance = 0,

        UseJaccardDistance = 1,

        /// <summary>
        /// Not a [Flags] enum. Values run 0 to 12 in sequence, so OR-ing two options gives another
        /// member's number instead of a combination (UseJaccardDistance | UseJaroDistance = 3,
        /// UseJaroWinklerDistance).
        /// </summary>
        UseJaroDistance = 2,

        UseJaroWinklerDistance = 3,

        UseLevenshteinDistance = 4,

        UseLongestCommonSubsequence = 5,

        UseLongestCommonSubstring = 6,

        UseNormalizedLevenshteinDistance = 7,

        UseOverlapCoefficient = 8,

        UseRatcliffObershelpSimilarity = 9,

        UseSorensenDiceDistance = 10,

        UseTanimotoCoefficient = 11,

        CaseSensitive = 12
    }
}
