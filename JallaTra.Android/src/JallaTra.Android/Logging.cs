/*
 * Formats an exception as the tag, the type name, then the stack trace, each ending in a newline.
 */
using System;

namespace JallaTra.Android
{
    public static class Logging
    {
        public static string GetStackTrace(Exception e, string tag)
        {
            return tag + ": " + e.GetType().Name + "\n" + e.StackTrace + "\n";
        }
    }
}
