/*
 * Logs the message only when match contains the given substring, "*print" by default, using a
 * case-sensitive comparison.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public static class LoggingHelper
    {
        public static void LogConditional(string message, string match, string contains = "*print")
        {
            if (match.Contains(contains))
            {
                Debug.Log(message);
            }
        }
    }
}
