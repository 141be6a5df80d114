/*
 * Validation context holding a list of validation messages.
 */
using System.Collections.Generic;

namespace Hive.Validation
{
    public interface IValidationContext
    {
        List<IValidationMessage> Messages { get; }
    }
}
