/* This class determines whether a string matches a pattern that contains a set of
special characters.  The set of special characters and their corresponding
wildcards are as follows.

_ matches a single character
% matches a sequence of zero or more characters
[x-y] matches any single character x..y
[^x-y] matches any single character other than x..y
[abc] matches any single character listed
[^abc] matches any single character other than those listed

A pattern that contains only percent signs matches any string.

The underlying matching method is modeled after sql server's Like function.
It is case-insensitive. */
using System;

namespace irdb
{
    using System.Collections.Generic;

    public static class SqlLikeStringUtilities
    {

        /// <summary>
        /// Returns false if either argument is null, even when the pattern is only %. An empty
        /// string matches only an empty pattern or one made of percent signs. Characters are
        /// compared after Char.ToUpper, which follows the current culture.
        /// </summary>
        public static bool SqlLike(string pattern, string str)
        {
            bool isTrueLike = true;

            if (pattern == null || str == null)
                return false;

            bool enableWildcard = false;
            bool enableCharset = false;
            bool negateCharSet = false;
            bool strMatch = false;
            bool outOfRange = false;

            // Index of the last % seen. While it is -1 there is nothing to go back to, so any
            // mismatch ends the match as false.
            int lastWildcard = -1;
            int lastWildcardStr = -1;   // the character where the text after the last % began to match
            int charsetStart = 0;
            int idx = 0;

            List<char> charsList = new List<char>();

            char p = '\0';

            for (int strIndex = 0; strIndex < str.Length; ++strIndex)
            {
                char strChar = str[strIndex];
                outOfRange = idx >= pattern.Length;

                if (!outOfRange)
                {
                    p = pattern[idx];

                    if (!enableWildcard && p == '%')
                    {
                        lastWildcard = idx;
                        enableWildcard = true;
                        // A run of % acts as one. p becomes the character after the run, or '\0'
                        // when the pattern ends in %.
                        while (idx < pattern.Length && pattern[idx] == '%')
                            ++idx;

                        if (idx >= pattern.Length)
                            p = '\0';
                        else
                            p = pattern[idx];
                    }

                    // right after a % the _ or [set] is matched by the wildcard code below
                    if (!enableWildcard && p == '_')
                    {
                        // idx has already moved past the '_'. strMatch keeps the branch below from
                        // comparing this character with '_' as a literal.
                        strMatch = true;
                        ++idx;
                    }
                    else if (p == '[')
                    {
                        charsetStart = idx;
                        if (pattern[++idx] == '^')
                        {
                            negateCharSet = true;
                            ++idx;
                        }
                        else
                        {
                            enableCharset = true;
                        }

                        charsList.Clear();
                        // A range is taken only when it fills the whole set, as in [a-c], which
                        // lists A, B and C. In [a-cx] the '-' is just another listed character. If
                        // the left end is above the right end, the range adds nothing.
                        if (pattern[idx + 1] == '-' && pattern[idx + 3] == ']')
                        {
                            char leftChar = Char.ToUpper(pattern[idx]);
                            idx += 2;
                            char rightChar = Char.ToUpper(pattern[idx]);

                            if (leftChar <= rightChar)
                                for (char rangeChar = leftChar; rangeChar <= rightChar; ++rangeChar)
                                    charsList.Add(rangeChar);
                            ++idx;
                        }

                        while (idx < pattern.Length && pattern[idx] != ']')
                        {
                            charsList.Add(Char.ToUpper(pattern[idx]));
                            ++idx;
                        }
                        ++idx;
                    }
                }
                else
                    p = '\0';  // the pattern is used up: no character matches any more

                if (enableWildcard)
                {
                    // Still inside a %. This character is either swallowed by the wildcard or
                    // begins the match of what follows it.
                    if (enableCharset || negateCharSet)
                    {
                        // For a negated set enableCharset is false, so the test passes when the
                        // character is not listed.
                        if (charsList.Contains(Char.ToUpper(strChar)) == enableCharset)
                        {
                            enableWildcard = false;
                            lastWildcardStr = strIndex;
                        }
                        else
                            idx = charsetStart;  // read the set again at the next character
                        negateCharSet = enableCharset = false;
                    }
                    else if (p == '_' || Char.ToUpper(strChar) == Char.ToUpper(p))
                    {
                        enableWildcard = false;
                        lastWildcardStr = strIndex;
                        ++idx;
                    }
                }
                else if (strMatch)
                {
                    strMatch = false;
                }
                else if (enableCharset || negateCharSet)
                {
                    bool found = charsList.Contains(Char.ToUpper(strChar));

                    if (((negateCharSet && found) || (enableCharset && !found)))
                    {
                        if (lastWildcard >= 0)
                        {
                            idx = lastWildcard;
                            strIndex = lastWildcardStr;  // try again one character after where the match began
                        }
                        else
                        {
                            isTrueLike = false;
                            break;
                        }
                    }
                    negateCharSet = enableCharset = false;
                }
                else if (Char.ToUpper(strChar) == Char.ToUpper(p))
                {
                    ++idx;
                }
                else if (lastWildcard >= 0)
                {
                    // For example, '%ab' against 'aab' first matches 'a' at index 0, fails on the
                    // second 'a', returns to the % and matches again from index 1.
                    idx = lastWildcard;
                    strIndex = lastWildcardStr;  // try again one character after where the match began
                }
                else
                {
                    isTrueLike = false;
                    break;
                }
            }

            // Once the string is used up, the match holds only if the pattern is used up too.
            outOfRange = idx >= pattern.Length;

            // Whatever remains of the pattern may only be percent wildcards
            if (isTrueLike && !outOfRange)
            {
                bool remainingWildCards = true;
                for (int remain = idx; remain < pattern.Length; ++remain)
                    if (pattern[remain] != '%')
                    {
                        remainingWildCards = false;
                        break;
                    }

                if (remainingWildCards)
                    outOfRange = true;
            }

            return isTrueLike ? outOfRange : isTrueLike;
        }
    }
}
