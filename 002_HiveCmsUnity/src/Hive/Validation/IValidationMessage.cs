/*
 * One validation message: its result level and its text.
 */
namespace Hive.Validation
{
    public interface IValidationMessage
    {
        ValidationResult ValidationResult { get; }
        string Text { get; }
    }
}
