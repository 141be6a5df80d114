using System.Collections.Generic;

namespace Hive.Validation
{
    /// <summary>
    /// Validation Context is a container for validation messages and results. Create it before
    ///  Validation Operation and put it to IValidatable Validate(IValidationContext context) method.
    /// </summary>
    public class ValidationContext : IValidationContext
    {

        public ValidationContext()
        {
            Messages = new List<IValidationMessage>();
            // Starts at Passed and only ever rises as messages are added.
            ValidationResult = ValidationResult.Passed;

        }

        /// <summary>
        /// Validation Messages. WARN: you must not change this list manually, use AddMessage() method instead.
        /// </summary>
        /// <value>list of validation messages</value>
        public List<IValidationMessage> Messages { get; protected set; }
        /// <summary>
        /// Validation Result. Returns highest validation result ( <see cref="Hive.Validation.ValidationResult"/> )
        /// of validation messages added to context.
        /// </summary>
        /// <value>Validation Result</value>
        public ValidationResult ValidationResult { get; protected set; }

        /// <summary>
        /// Null messages are ignored. The context result becomes the highest message result by enum
        /// value; a lower one never lowers it.
        /// </summary>
        public void AddMessage(IValidationMessage msg)
        {
            if(msg == null) {
                return;
            }
            if(msg.ValidationResult > ValidationResult) {
                ValidationResult = msg.ValidationResult;
            }
            Messages.Add(msg);
        }
    }
}
