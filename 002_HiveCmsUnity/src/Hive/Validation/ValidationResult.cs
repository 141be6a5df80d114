namespace Hive.Validation
{
    // Ordered by severity: a context keeps the highest result of its messages.
    public enum ValidationResult
    {
        /// <summary>
        /// Passed is zero, so a default-initialized result counts as passed.
        /// </summary>
        Passed,
        Warning,
        Error,
        FatalError
    }
}
