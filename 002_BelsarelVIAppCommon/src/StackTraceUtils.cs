/*
 * Returns the name of a method further up the call stack, or an empty string when that frame
 * cannot be read. By default, skipping 2 frames past this method names its caller's caller.
 */
using System.Diagnostics;

namespace Belsarel.VI.App.Common
{
    public static class StackTraceUtils
    {
        #region Public methods

        public static string GetCallMethodName(int skipFrames = 2)
        {
            try
            {
                StackFrame frame = new StackFrame(skipFrames);
                // If skipFrames goes past the stack depth, GetMethod returns null and .Name
                // throws; the catch turns that into an empty string.
                return frame.GetMethod().Name;
            }
            catch
            {
            }

            return string.Empty;
        }

        #endregion
    }
}
