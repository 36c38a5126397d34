using System.Text;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    public static class StringExtensions
    {
        /// <summary>Separates words beginning with capital letters with blank spaces.
        /// </summary>
        /// <param name="camelHumpsString">A string where words are separated with the first letter of each word being capitalised.</param>
        /// <returns>A Blah Blah  formatted string whose spaces indicate what had previously been camel hump protected words.</returns>
        public static string AddSpacesCamelHumps(this string camelHumpsString)
        {
            // A new word begins at each upper-case letter. For example "MyHTTPValue" becomes "My H
            // T T P Value".
            StringBuilder currentWord = new StringBuilder();
            // Text before the first capital letter is the first word, so "camelCase" gives
            // "camel Case".
            List<StringBuilder> words = new List<StringBuilder> { currentWord };
            foreach (var letter in camelHumpsString)
            {
                if (char.IsUpper(letter) && currentWord.Length > 0)
                {
                    currentWord = new StringBuilder();
                    words.Add(currentWord);
                }
                currentWord.Append(letter);
            }

            return string.Join(" ", words);
        }

        /// <summary>
        /// Capitalizes the first letter.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static string CapitalizeFirstLetter(this string s)
        {
            // Both Substring calls throw on an empty string.
            return s.Substring(0, 1).ToUpper() + s.Substring(1);
        }

        /// <summary>
        /// Converts a String to a valid identifier.
        /// Using this method the string "This is a String" results into "thisisastring".
        /// </summary>
        /// <remarks>
        /// There is a variation of this method (ToIdentifierEx) that preserves diacritics(accents) and punctuations.
        /// </remarks>
        /// <param name="s">The string to be identified.</param>
        /// <returns>The identifier.</returns>
        public static string ToIdentifier(this string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException(nameof(s));
            }

            // Remove any white space then convert the string to lower case.
            return s.Replace(" ", string.Empty).ToLowerInvariant();
        }

        /// <summary>
        /// Converts a String to a valid identifier.
        /// Using this method, diacritics(accents) and punctuations will be preserved.
        /// If you don't want to preserve diacritics and puctuation, use .ToIdentifier method.
        /// </summary>
        /// <remarks>
        /// Using this method the string "This is a String" results into "This_is_a_String".
        /// </remarks>
        /// <param name="s">The string to be identified.</param>
        /// <returns>The identifier.</returns>
        public static string ToIdentifierEx(this string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException(nameof(s));
            }
            // An empty string is rejected before the work starts; a string of only symbols is
            // caught later by the whitespace check.
            if (s == string.Empty)
            {
                throw new ArgumentException(s, nameof(s));
            }

            // Will contain the final string
            string identifier;

            // Will contain the decomposed string
            string decomposedString = s.Normalize(NormalizationForm.FormD);

            var sb = new StringBuilder();

            foreach (char c in decomposedString)
            {
                //Here we obtain the UnicodeCategory for category for the char

                UnicodeCategory cat = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);

                // LowercaseLetter
                // UppercaseLetter
                // DecimalDigitNumber
                // SpaceSeparator
                // NonSpacingMark (the decomposed accents)
                // punctuation
                if (cat == UnicodeCategory.LowercaseLetter || cat == UnicodeCategory.UppercaseLetter || cat == UnicodeCategory.DecimalDigitNumber || cat == UnicodeCategory.SpaceSeparator || cat == UnicodeCategory.NonSpacingMark || char.IsPunctuation(c))
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append(' ');
                }
            }

            // Trimming removes separators at the ends, so the identifier never starts or ends with
            // an underscore.
            identifier = sb.ToString().Normalize(NormalizationForm.FormC).Trim();

            if (identifier.IsNullOrWhiteSpace())
            {
                throw new InvalidOperationException("Can not build valid identifier");
            }

            // Replace any whitespace instance by a single underscore.
            return Regex.Replace(identifier, @"\s+", "_");
        }

        /// <summary>The reduce with ellipsis.</summary>
        /// <param name="s">The s.</param>
        /// <param name="totalLenghtRequered">The total lenght requered.</param>
        /// <param name="useMiddleElipsis">The use middle elipsis.</param>
        /// <returns>The <see cref="string" />.</returns>
        public static string ReduceWithElipsis(string s, int totalLenghtRequered, bool useMiddleElipsis)
        {
            string aux = s;
            // The text is shortened until it plus the three-dot ellipsis fits. For a length of 10,
            // the loop keeps at most 7 characters.
            while (aux.Length > (totalLenghtRequered - "...".Length))
            {
                int length = aux.Length;
                if (!string.IsNullOrEmpty(aux))
                {
                    aux = aux.Substring(0, aux.Length - 1);
                }

                // this avoids the infinite loop
                if (aux.Length == length)
                {
                    break;
                }
            }

            if (aux != s)
            {
                if (useMiddleElipsis)
                {
                    int lenghtToRemove = s.Length - aux.Length;
                    // The cut is made from the middle of the original string, and the dots go in
                    // the middle of what remains.
                    aux = s.Remove((s.Length - lenghtToRemove) / 2, lenghtToRemove);
                    aux = aux.Insert(aux.Length / 2, "...");
                }
                else
                {
                    aux += "...";
                }
            }

            return aux;
        }

        /// <summary>
        /// Makes the single line.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static string MakeSingleLine(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            // Splitting on "\r\n" before "\n" keeps the carriage return out of the pieces. Blank
            // lines are dropped.
            var lines = s.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(" ", lines.Select(x => x.Trim()));
        }

        /// <summary>
        /// Capitalizes the specified s.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static string Capitalize(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            return s.ToCharArray().First().ToString().ToUpper() + s.Substring(1, s.Length - 1);
        }

        /// <summary>
        /// Safes the trim lower.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static string SafeTrimLower(this string s)
        {
            if (s == null)
            {
                return string.Empty;
            }
            return s.Trim().ToLower();
        }

        /// <summary>
        /// Returns true if any of the input string's surrogates are unpaired.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        /// <remarks>http://support.microsoft.com/kb/944219/ </remarks>
        public static bool HasUnpairedSurrogates(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            for (var i = 0; i < s.Length; i++)
            {
                if (char.IsSurrogate(s[i]))
                {
                    if (!char.IsSurrogatePair(s, i))
                    {
                        return true;
                    }
                    // This skips the low half of a valid pair so it is not examined again.
                    i++;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a copy of the input string, with any unpaired surrogates escaped
        /// to prevent errors in the XML parser.
        /// </summary>
        /// <remarks>http://support.microsoft.com/kb/944219/ </remarks>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string EscapeUnpairedSurrogates(this string s)
        {
            if (!s.HasUnpairedSurrogates())
            {
                return s;
            }

            // Repeated string concatenation here costs time proportional to the square of the
            // length on long input.
            string cleanString = string.Empty;
            for (var i = 0; i < s.Length; i++)
            {
                if (!char.IsSurrogate(s[i]))
                {
                    cleanString += s[i];
                    continue;
                }
                if (char.IsSurrogatePair(s, i))
                {
                    // The pre-increment consumes the low surrogate together with its high
                    // surrogate.
                    cleanString += s[i].ToString() + s[++i];
                    continue;
                }

                // A lone surrogate is replaced by its code in hex, for example 0xD800 becomes
                // "-ud800".
                cleanString += string.Format("-u{0:x}", (int)s[i]);
            }

            return cleanString;
        }

        /// <summary>
        /// Applies the String.Split method with default parameter to remove empty entries and
        /// starpping the result strings
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="separators">The separators.</param>
        /// <returns></returns>
        public static string[] SplitRemoveEmpty(this string s, params string[] separators)
        {
            if (s == null)
            {
                return new string[] { };
            }

            string[] result = s.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            return result;
        }

        /// <summary>
        /// Splits the remove empty and trim.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="separators">The separators.</param>
        /// <returns></returns>
        public static IEnumerable<string> SplitRemoveEmptyAndTrim(this string s, params string[] separators)
        {
            if (s == null)
            {
                return new string[] { };
            }

            return s.Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim());
        }

        /// <summary>
        /// Determines whether [is null or white space].
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>
        ///   <c>true</c> if [is null or white space] [the specified s]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullOrWhiteSpace(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        /// <summary>
        /// Parses from hex to byte array
        /// </summary>
        /// <param name="hex">The hex.</param>
        /// <returns></returns>
        public static byte[] FromHexToByteArray(this string hex)
        {
            if (hex.StartsWith("0x", StringComparison.Ordinal))
            {
                hex = hex.Substring(2);
            }
            int bytesCount = hex.Length;
            // An odd length drops the last digit, so the loop never reads past the end.
            byte[] buffer = new byte[bytesCount / 2];
            // For input "0x0A1B", the prefix is removed and the result is { 0x0A, 0x1B }.
            for (int i = 0; i + 1 < bytesCount; i += 2)
            {
                buffer[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return buffer;
        }
        /// <summary>
        /// Parses the UI string.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static byte[] ParseUIString(this string s)
        {
            if (String.IsNullOrWhiteSpace(s))
            {
                return new byte[] { };
            }

            s = s.Trim().ToUpperInvariant();
            // After trimming, an odd length leaves the last character unused.
            byte[] bytes = new byte[s.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Only the digits 0-9 and the letters A-F (upper-cased above) are mapped. Other
                // characters keep their raw character codes, with no error raised.
                int h = s[i * 2];
                int l = s[i * 2 + 1];

                if (h >= '0' && h <= '9')
                {
                    h -= '0';
                }
                else if (h >= 'A' && h <= 'F')
                {
                    h -= 'A' - 10;
                }

                if (l >= '0' && l <= '9')
                {
                    l -= '0';
                }
                else if (l >= 'A' && l <= 'F')
                {
                    l -= 'A' - 10;
                }
                bytes[i] = (byte)((h << 4) + (l));
            }
            return bytes;
        }
    }
}
