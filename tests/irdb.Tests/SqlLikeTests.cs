using irdb;
using Xunit;

namespace irdb.Tests
{
    // SQL LIKE, as the engine's LIKE and the information-schema name filters use it
    public class SqlLikeTests
    {
        [Theory]
        [InlineData("abc%", "ABCdef", true)]       // % and case-insensitive
        [InlineData("a_c", "abc", true)]           // _ one character
        [InlineData("a_c", "abbc", false)]
        [InlineData("%b%", "abc", true)]
        [InlineData("%x%", "abc", false)]
        [InlineData("[a-c]x", "bx", true)]         // range
        [InlineData("[^a-c]x", "bx", false)]       // negated range
        [InlineData("[xyz]1", "Y1", true)]         // set
        [InlineData("%", "", true)]                // only percent signs match anything
        [InlineData("abc", "ab", false)]           // pattern left over
        [InlineData("ab", "abb", false)]           // text left over
        [InlineData("%ab", "xabab", true)]         // retry after a partial match
        [InlineData("%[0-9]", "abc", false)]       // set right after %
        public void SqlLike_MatchesPatterns(string pattern, string str, bool expected)
        {
            // Matching is case-insensitive. The whole text must match the whole pattern, with
            // nothing left over on either side.
            Assert.Equal(expected, SqlLikeStringUtilities.SqlLike(pattern, str));
        }

        [Fact]
        public void SqlLike_NullNeverMatches()
        {
            // A null on either side never matches, not even against %.
            Assert.False(SqlLikeStringUtilities.SqlLike("%", null));
            Assert.False(SqlLikeStringUtilities.SqlLike(null, "a"));
        }
    }
}
