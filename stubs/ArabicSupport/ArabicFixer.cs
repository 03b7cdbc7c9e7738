// Stands in for the ArabicSupport library's ArabicFixer (namespace ArabicSupport): shapes Arabic
// letters into their presentation forms and reverses each line for left-to-right display.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Letter and the first of its presentation forms, in the order isolated, final, initial, medial.
        // Letters that join on both sides (four forms):
        private const string DualJoining =
            "\u0626\uFE89\u0628\uFE8F\u062A\uFE95\u062B\uFE99\u062C\uFE9D\u062D\uFEA1\u062E\uFEA5" +
            "\u0633\uFEB1\u0634\uFEB5\u0635\uFEB9\u0636\uFEBD\u0637\uFEC1\u0638\uFEC5\u0639\uFEC9" +
            "\u063A\uFECD\u0641\uFED1\u0642\uFED5\u0643\uFED9\u0644\uFEDD\u0645\uFEE1\u0646\uFEE5" +
            "\u0647\uFEE9\u064A\uFEF1" +
            "\u067E\uFB56\u0686\uFB7A\u06A9\uFB8E\u06AF\uFB92\u06CC\uFBFC"; // Persian (Forms-A)
        // Letters that join only to the letter before them (isolated, final):
        private const string RightJoining =
            "\u0622\uFE81\u0623\uFE83\u0624\uFE85\u0625\uFE87\u0627\uFE8D\u0629\uFE93\u062F\uFEA9" +
            "\u0630\uFEAB\u0631\uFEAD\u0632\uFEAF\u0648\uFEED\u0649\uFEEF\u0698\uFB8A";
        private const char Hamza = '\u0621', HamzaForm = '\uFE80', Tatweel = '\u0640', Lam = '\u0644';
        // Alef variants after lam and the isolated lam-alef ligature (final = +1).
        private const string LamAlef = "\u0622\uFEF5\u0623\uFEF7\u0625\uFEF9\u0627\uFEFB";

        private static readonly Dictionary<char, KeyValuePair<char, int>> forms = new Dictionary<char, KeyValuePair<char, int>>();
        private static readonly Dictionary<char, string> unshape = new Dictionary<char, string>();

        static ArabicFixer()
        {
            Load(DualJoining, 4);
            Load(RightJoining, 2);
            forms[Hamza] = new KeyValuePair<char, int>(HamzaForm, 1);
            unshape[HamzaForm] = Hamza.ToString();
            for (int i = 0; i < LamAlef.Length; i += 2)
            {
                unshape[LamAlef[i + 1]] = "" + Lam + LamAlef[i];
                unshape[(char)(LamAlef[i + 1] + 1)] = "" + Lam + LamAlef[i];
            }
        }

        private static void Load(string table, int count)
        {
            for (int i = 0; i < table.Length; i += 2)
            {
                forms[table[i]] = new KeyValuePair<char, int>(table[i + 1], count);
                for (int k = 0; k < count; k++) unshape[(char)(table[i + 1] + k)] = table[i].ToString();
            }
        }

        public static string Fix(string text, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(text) || !HasArabicLetter(text)) return text;
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                bool cr = line.EndsWith("\r");
                if (cr) line = line.Substring(0, line.Length - 1);
                if (HasArabicLetter(line)) line = Reverse(Shape(line, showTashkeel, useHinduNumbers));
                lines[i] = cr ? line + "\r" : line;
            }
            return string.Join("\n", lines);
        }

        private static bool IsArabic(char c)
        {
            return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') ||
                   (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        // Presentation forms do not count: a line that holds only them is already fixed (a fixed text
        // read back and set again) and is left as it is.
        private static bool HasArabicLetter(string s)
        {
            foreach (char c in s) if (IsArabic(c) && c < '\uFB50' && char.IsLetter(c)) return true;
            return false;
        }

        private static bool IsHaraka(char c) { return (c >= '\u064B' && c <= '\u065F') || c == '\u0670'; }

        private static bool IsMark(char c)
        {
            if (IsHaraka(c)) return true;
            var cat = char.GetUnicodeCategory(c);
            return cat == UnicodeCategory.NonSpacingMark || cat == UnicodeCategory.EnclosingMark;
        }

        private static bool IsDigit(char c)
        {
            return (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9');
        }

        // Joins to the letter after it (logical order).
        private static bool JoinsNext(char c)
        {
            KeyValuePair<char, int> f;
            return c == Tatweel || (forms.TryGetValue(c, out f) && f.Value == 4);
        }

        // Joins to the letter before it.
        private static bool JoinsPrev(char c)
        {
            KeyValuePair<char, int> f;
            return c == Tatweel || (forms.TryGetValue(c, out f) && f.Value >= 2);
        }

        private static string Shape(string line, bool showTashkeel, bool hindu)
        {
            // Back to plain letters first, so text holding presentation forms is shaped anew.
            var a = new StringBuilder();
            foreach (char c in line)
            {
                string u;
                if (!showTashkeel && IsHaraka(c)) continue;
                if (unshape.TryGetValue(c, out u)) a.Append(u);
                else a.Append(c);
            }

            var sb = new StringBuilder();
            for (int i = 0; i < a.Length; i++)
            {
                char c = a[i];
                if (hindu && c >= '0' && c <= '9') { sb.Append((char)('\u0660' + (c - '0'))); continue; }
                KeyValuePair<char, int> f;
                if (IsMark(c) || !forms.TryGetValue(c, out f)) { sb.Append(c); continue; }

                int p = i - 1;
                while (p >= 0 && IsMark(a[p])) p--;
                int n = i + 1;
                while (n < a.Length && IsMark(a[n])) n++;
                bool joinPrev = p >= 0 && JoinsNext(a[p]) && JoinsPrev(c);

                int lig = n < a.Length && c == Lam ? LamAlef.IndexOf(a[n]) : -1;
                if (lig >= 0 && lig % 2 == 0)
                {
                    sb.Append((char)(LamAlef[lig + 1] + (joinPrev ? 1 : 0)));
                    for (int k = i + 1; k < n; k++) sb.Append(a[k]); // marks on the lam
                    i = n;
                    continue;
                }

                bool joinNext = n < a.Length && JoinsNext(c) && JoinsPrev(a[n]);
                int form = 0;
                if (f.Value == 4) form = joinPrev ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
                else if (f.Value == 2) form = joinPrev ? 1 : 0;
                sb.Append((char)(f.Key + form));
            }
            return sb.ToString();
        }

        private static int Kind(string cluster) // 1 left-to-right, -1 right-to-left, 0 neutral
        {
            char c = cluster[0];
            if (IsDigit(c)) return 1;
            if (IsArabic(c)) return -1;
            return char.IsLetterOrDigit(c) || char.IsHighSurrogate(c) && char.IsLetter(cluster, 0) ? 1 : 0;
        }

        private static string Mirror(string cluster)
        {
            const string pairs = "()[]{}<>\u00AB\u00BB";
            int k = pairs.IndexOf(cluster[0]);
            return k < 0 ? cluster : pairs[k ^ 1] + cluster.Substring(1);
        }

        // Reverses the line cluster by cluster (a letter with its marks), keeping each run of
        // Latin letters and digits, with the neutrals inside it, in its own order.
        private static string Reverse(string line)
        {
            var clusters = new List<string>();
            foreach (char c in line)
            {
                if (clusters.Count > 0 && (IsMark(c) || char.IsLowSurrogate(c))) clusters[clusters.Count - 1] += c;
                else clusters.Add(c.ToString());
            }

            var segments = new List<string>();
            for (int i = 0; i < clusters.Count; i++)
            {
                if (Kind(clusters[i]) != 1) { segments.Add(Mirror(clusters[i])); continue; }
                int last = i;
                for (int j = i + 1; j < clusters.Count; j++)
                {
                    int k = Kind(clusters[j]);
                    if (k < 0) break;
                    if (k > 0) last = j;
                }
                var run = new StringBuilder();
                for (int j = i; j <= last; j++) run.Append(clusters[j]);
                segments.Add(run.ToString());
                i = last;
            }

            segments.Reverse();
            return string.Concat(segments);
        }
    }
}
