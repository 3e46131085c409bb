/*
 * Exercises the license-key helpers from outside: the five-group syntax check, the character-value
 * checksum, the rotary shift and the Trial result that ValidateCode gives for keys that fail its
 * checks.
 */
using screen_reader.Licensing;
using Xunit;

namespace screen_reader.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Each rejected row changes the valid key once: its last character is dropped, a dash is
        /// replaced, or its final character becomes A.
        /// </summary>
        [Theory]
        [InlineData("BCDFG-HJKMP-QRTVW-XY234-6789B", true)]
        [InlineData("BCDFG-HJKMP-QRTVW-XY234-6789", false)]
        [InlineData("BCDFGBHJKMP-QRTVW-XY234-6789B", false)]
        [InlineData("BCDFG-HJKMP-QRTVW-XY234-6789A", false)]
        public void IsValidSyntaxNeedsFiveGroupsOfDigitCodes(string code, bool expected)
        {
            Assert.Equal(expected, License.IsValidSyntax(code));
        }

        [Fact]
        public void ChecksumAddsCharacterValues()
        {
            // The expected sum lists each character's value in order, so B, C, D and 9 count as 0,
            // 1, 2 and 23.
            Assert.Equal(0 + 1 + 2 + 23, License.GetChecksum("BCD9"));

            Assert.Equal(0, License.GetChecksum("A"));
        }

        [Fact]
        public void RotarySumTurnsTargetBackByChecksum()
        {
            Assert.Equal('F', License.RotarySum("9", 'D'));
        }

        [Theory]
        [InlineData("")]
        [InlineData(null)]
        [InlineData("not a product key")]
        [InlineData("BBBBB-BBBBB-BBBBB-BBBBB-BBBBB")]
        [InlineData("bcdfg-hjkmp-qrtvw-xy234-6789b")]
        public void KeyThatFailsItsChecksIsTrial(string code)
        {
            // Null and the lowercase form of the valid key must also give Trial rather than throw.
            Assert.Equal(LicenseMode.Trial, Validate.ValidateCode(code));
        }
    }
}
