using ArabicSupport;
using RTL.Components;
using UnityEngine;

namespace RTL.Utils
{
    public static class UPersianUtils
    {
        /// <summary>
        ///     Converts a persian RTL into a asciiized dry! fixed properly RTL string better for unity use!
        /// </summary>
        /// <param name="str">A RTL Persian string with unity defects</param>
        /// <returns>asciized Dry! RTL fixed formatted TEXT</returns>
        public static string RtlFix(this string str)
        {
            // These two replacements run before shaping so ArabicFixer receives the substituted
            // characters. The last one runs after, on the shaped output.
            str = str.Replace('ی', 'ﻱ');
            str = str.Replace('ک', 'ﻙ');
            str = ArabicFixer.Fix(str, true, false);
            str = str.Replace('ﺃ', 'آ');
            return str;
        }

        public static bool IsRtl(this string str)
        {
            bool isRtl = false;
            foreach (var ch in str)
            {
                // Arabic block U+0600–U+06FF or Arabic Presentation Forms-B U+FE70–U+FEFF. One
                // match is enough, and an empty string gives false.
                if ((ch >= '\u0600' && ch <= '\u06FF') || ch >= '\uFE70' && ch <= '\uFEFF')
                {
                    isRtl = true;
                    break;
                }
            }
            return isRtl;
        }
    }
}
