/*
 * Fills placeholder tokens in event text and capitalizes words, reading the current players and
 * counts from GameManager and fallback wording from Localizer.
 */
using System;
using System.Linq;

public class TextUtils
{
    #region String Formatters
    /// <summary>
    /// Splitting on '$' isolates tokens: "$PLAYER$ votes" splits into "", "PLAYER", " votes" and
    /// rejoins as the name followed by " votes". Matches are exact, only the listed spellings
    /// count, unknown pieces pass through unchanged, and every '$' is dropped either way.
    /// </summary>
    public static string ReplacePlaceholders(string text, bool generic = false)
    {
        string[] words = text.Split('$');

        for (int i = 0; i < words.Length; i++)
        {
            if (words[i] == "PLAYER" || words[i] == "player")
            {
                // With generic set or no active player, a localized word stands in, upper or lower
                // case following the token's spelling.
                if (generic || GameManager.Singleton.activePlayer == null)
                {
                    words[i] = words[i] == "PLAYER" ? Localizer.Singleton.GetString("EventDescriptionPlayerUpper") : Localizer.Singleton.GetString("EventDescriptionPlayerLower");
                }
                else
                {
                    words[i] = GameManager.Singleton.activePlayer.playerName;
                }
            }
            else if (words[i] == "TARGET" || words[i] == "target")
            {
                if (generic || GameManager.Singleton.targetPlayer == null)
                {
                    words[i] = words[i] == "TARGET" ? Localizer.Singleton.GetString("EventDescriptionTargetUpper") : Localizer.Singleton.GetString("EventDescriptionTargetLower");
                }
                else
                {
                    words[i] = GameManager.Singleton.targetPlayer.playerName;
                }
            }
            else if (words[i] == "TARGET2")
            {
                // TARGET2 has a single upper-case token and one fallback string.
                if (generic || GameManager.Singleton.targetPlayer2 == null)
                {
                    words[i] = Localizer.Singleton.GetString("Target2You");
                }
                else
                {
                    words[i] = GameManager.Singleton.targetPlayer2.playerName;
                }
            }
            else if (words[i] == "NUMOFRED")
            {
                // Numeric tokens are replaced even when generic is set.
                words[i] = GameManager.Singleton.GetRedCount().ToString();
            }
            else if (words[i] == "NUMOFPLAYERS")
            {
                words[i] = GameManager.Singleton.GetPlayers().Length.ToString();
            }
        }

        return string.Join(string.Empty, words);
    }

    /// <summary>
    /// Lowercases everything, then uppercases the first character: "hELLO wORLD" becomes "Hello
    /// world"; null or empty returns an empty string.
    /// </summary>
    public static string Capitalize(string s)
    {
        if (String.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        char[] c = s.ToLower().ToCharArray();
        c[0] = Char.ToUpper(c[0]);
        return new string(c);
    }

    #endregion
}
