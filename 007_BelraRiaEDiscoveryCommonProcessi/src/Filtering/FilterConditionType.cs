namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
    /// <summary>
    /// Comparison operators for filter conditions. Exists and NotExists test only whether a value
    /// is present, so they have no right-hand operand.
    /// </summary>
    public enum FilterConditionType
    {
        /// <summary>
        /// [==] Equals
        /// </summary>
        Equals,
        /// <summary>
        /// [!=] Does not equals
        /// </summary>
        NotEqual,
        /// <summary>
        /// [&lt;] Less than
        /// </summary>
        LessThan,
        /// <summary>
        /// [&gt;] Greater than
        /// </summary>
        GreaterThan,
        /// <summary>
        /// [&lt;=] Less than or equals
        /// </summary>
        LessThanEqual,
        /// <summary>
        /// [&gt;=] Greater than or equals
        /// </summary>
        GreaterThanEqual,
        /// <summary>
        /// [has value] Property has value defined
        /// </summary>
        Exists,
        /// <summary>
        /// [has no value] Property has no value defined
        /// </summary>
        NotExists,
        /// <summary>
        /// [contains] What is on the left contains what is on the right
        /// </summary>
        Contains,
        /// <summary>
        /// [does not contain] What is on the left does not contain what is on the right
        /// </summary>
        NotContains,
        /// <summary>
        /// [regex] What is on the left matches regular expression on the right
        /// </summary>
        Regex
    }
}
