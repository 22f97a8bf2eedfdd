/*
 * Rewrites recognized text by replacing every occurrence of each key in the correction table with
 * its mapped value.
 */
namespace Belsarel.VI.Core.Engine;

using System;
using System.Collections.Generic;

public static class TextDetectorUtils
{
    public static string CorrectText(string text, Dictionary<string, string>? errorCorrections)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        if (errorCorrections == null)
        {
            return text;
        }

        // Replacements run one after another on the updated text, so a later key can match text
        // produced by an earlier replacement.
        foreach (var errorTarget in errorCorrections.Keys)
        {
            if (text.IndexOf(errorTarget, StringComparison.Ordinal) != -1)
            {
                text = text.Replace(errorTarget, errorCorrections[errorTarget]);
            }
        }
        return text;
    }
}
