/*
 * An exception type for validation failures that carries no message or data of its own.
 */
using System;

namespace Hive.Validation
{
    public class ValidationException : Exception
    {
        public ValidationException() : base()
        {
        }
    }
}
