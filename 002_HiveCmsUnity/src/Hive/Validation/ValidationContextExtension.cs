/*
 * Writes each message in a validation context to the Unity console. The log call and the colored
 * rich-text prefix are chosen from the message's result.
 */
using UnityEngine;

namespace Hive.Validation
{
    public static class ValidationContextExtension
    {
        public static void PrintToUnityLog(this IValidationContext context)
        {
            // A null message list, and null entries in it, are skipped without any output.
            if(context.Messages == null)
                return;

            foreach(IValidationMessage msg in context.Messages) {
                printValidationMessageToUnityLog(msg);
            }
        }

        static void printValidationMessageToUnityLog(IValidationMessage message)
        {
            if(message == null)
                return;

            switch(message.ValidationResult) {
                case ValidationResult.Warning:
                    Debug.LogWarning(string.Format("<b><color=#FFDC00>Validation Warning!</color></b> {0}", message.Text));
                    break;
                case ValidationResult.Error:
                    Debug.LogError(string.Format("<b><color=#A21818>Validation Error!</color></b> {0}", message.Text));
                    break;
                case ValidationResult.Passed:
                    Debug.Log(string.Format("<b>Validation Message!</b> {0}", message.Text));
                    break;
                // Any result not matched above, including enum values not listed here, is logged
                // as a fatal error.
                case ValidationResult.FatalError:
                default:
                    Debug.LogError(string.Format("<b><color=#A21818>Validation Fatal Error!</color></b> {0}", message.Text));
                    break;
            }
        }



    }
}
