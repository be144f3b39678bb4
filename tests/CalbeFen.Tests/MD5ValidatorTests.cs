/*
 * Checks that MD5Validator hashes to lowercase hex, and that verification ignores hex case but
 * rejects a different input.
 */
using Xunit;

namespace CalbeFen.Tests
{
    public class MD5ValidatorTests
    {
        [Fact]
        public void Md5Hash_IsHexAndVerifiesCaseInsensitively()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Validator.GetMd5Hash("abc"));
            Assert.True(MD5Validator.VerifyMd5Hash("abc", "900150983CD24FB0D6963F7D28E17F72"));
            Assert.False(MD5Validator.VerifyMd5Hash("abd", "900150983cd24fb0d6963f7d28e17f72"));
        }
    }
}
