/*
 * Calls the static RewriterMethods helpers directly on address strings, with one test for each
 * rewriting option: doubled, Base64-encoded and typed in the Russian layout.
 */
using ZendeRio.BHO.Settings;
using Xunit;

namespace ZendeRio.BHO.Tests {
    public class RewriterTests {
        [Fact]
        public void DoubledAddressIsCutAtTheOuterParameterAndDecoded() {
            // A percent-encoded inner address is cut at the next outer parameter, but a plain one
            // is kept whole along with its own query. An address with no inner one gives an empty
            // string.
            Assert.Equal("http://localhost/a", RewriterMethods.GetSecondUrl("http://out/go?u=http%3A%2F%2Flocalhost%2Fa&ref=1"));
            Assert.Equal("http://localhost/?a=1&b=2", RewriterMethods.GetSecondUrl("http://out/?u=http://localhost/?a=1&b=2"));
            Assert.False(RewriterMethods.UrlDoubled("http://localhost/a"));
            Assert.Equal("", RewriterMethods.GetSecondUrl("http://localhost/a"));
        }

        [Fact]
        public void Base64AddressIsCutTrimmedDecodedAndUnescaped() {
            Assert.Equal("http://localhost/?a=1&b=2", RewriterMethods.GetSecondEncodedUrl("http://out/?u=aHR0cDovL2xvY2FsaG9zdC8/YT0xJmFtcDtiPTI=/&x=1"));
            // Input that is not valid Base64 gives an empty string.
            Assert.Equal("", RewriterMethods.GetSecondEncodedUrl("http://out/?u=aHR0!"));
            Assert.False(RewriterMethods.UrlDoubledEncoded("aHR0cDovL2xvY2FsaG9zdC9i"));
        }

        [Fact]
        public void RussianLayoutIsSeenAfterTheSchemeAndMappedKeyByKey() {
            Assert.True(RewriterMethods.UrlRussian("http://дщсфдрщые/"));
            // Only the host right after the scheme is looked at; Cyrillic in the path alone, or
            // nothing after the scheme, is not detected.
            Assert.False(RewriterMethods.UrlRussian("http://localhost/дщсфдрщые"));
            Assert.False(RewriterMethods.UrlRussian("http://"));
            Assert.Equal("http://localhost/PAGE", RewriterMethods.GetEnglishUrl("http://дщсфдрщые/ЗФПУ"));
        }
    }
}
