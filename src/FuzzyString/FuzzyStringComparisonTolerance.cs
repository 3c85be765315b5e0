namespace FuzzyString {
    /// <summary>
    /// Tolerance to be passed to FuzzyStringComparer.InFuzzyComparison(), that allows you to set how close or not something has to be to be considered a fuzzy match
    /// </summary>
    public enum FuzzyStringComparisonTolerance {
        /// <summary>
        /// Very close comparison
        /// </summary>
        Strong,

        /// <summary>
        /// Fairly close comparison
        /// </summary>
        Normal,

        /// <summary>
        /// Looser comparison
        /// </summary>
        Weak,

        /// <summary>
        /// Manual percentage tolerance to pass in
        /// </summary>
        Manual
    }
}
