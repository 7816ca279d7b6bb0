/*
 * Checks the project's SHA1 class against the framework's SHA-1 on three messages. The framework
 * digest is formatted as five groups of eight upper-case hex digits separated by spaces, and
 * SHA1son must return exactly that string.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace IXLAVO.Tests
{
    public class SHA1Tests
    {
        [Theory]
        [InlineData("abc")]
        // 56 characters: the padding no longer fits the first block, so the message takes two.
        [InlineData("abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq")]
        [InlineData("The quick brown fox jumps over the lazy dog, then runs around the field again.")]
        public void DigestEqualsRealSHA1(string message)
        {
            byte[] digest;
            // The framework type is named in full because SHA1 on its own here means the class
            // under test.
            using (var sha = System.Security.Cryptography.SHA1.Create())
            {
                digest = sha.ComputeHash(Encoding.ASCII.GetBytes(message));
            }
            // Each group is four digest bytes: BitConverter gives, for example, "AB-CD-EF-01", and
            // removing the dashes leaves "ABCDEF01".
            string expected = string.Join(" ", Enumerable.Range(0, 5).Select(i => BitConverter.ToString(digest, i * 4, 4).Replace("-", "")));

            Assert.Equal(expected, SHA1.SHA1son(message));
        }
    }
}
