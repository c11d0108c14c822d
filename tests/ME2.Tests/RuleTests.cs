/*
 * xUnit tests for two behaviours: a drawn ThumbItem reports what lies under a point as a sum of
 * bit flags, and Encode maps eight-byte character-code headers, encodings and cultures to code
 * pages.
 */
using System.Drawing;
using System.Globalization;
using System.Text;
using RALVIRIX.ME2.exif;
using RALVIRIX.ME2.src;
using Xunit;

namespace RALVIRIX.ME2.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Each expected value is 1 for inside the tile plus at most one more bit: 2 thumbnail, 4
        /// GPS, 8 memo, 16 clip, so 128,198 gives 1+4 = 5.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 0)]      // outside the tile
        [InlineData(5, 5, 1)]      // base only
        [InlineData(10, 50, 1)]    // on the thumbnail's edge: outside it
        [InlineData(50, 50, 3)]    // thumbnail
        [InlineData(128, 198, 5)]  // GPS mark
        [InlineData(152, 198, 9)]  // memo mark
        [InlineData(104, 198, 17)] // clip mark
        public void GetItemInfoSumsTheHitBits(int x, int y, int expected)
        {
            var item = new ThumbItem();
            item.Data.FullPath = "a.jpg";
            using (var bitmap = new Bitmap(172, 222))
            using (var g = Graphics.FromImage(bitmap))
            {
                // The item is drawn at the origin before hit-testing, so the test points use the
                // drawing's own coordinates.
                item.Draw(g, new Point(0, 0), SystemFonts.DefaultFont);
            }
            Assert.Equal(expected, item.GetItemInfo(new Point(x, y)));
        }

        [Fact]
        public void CharCodeTableMapsHeadersAndCulturesToCodePages()
        {
            // Header names are padded with NUL bytes to eight bytes.
            Assert.Equal(20127, Encode.GetEncode(Encoding.ASCII.GetBytes("ASCII\0\0\0")).CodePage);
            Assert.Equal(932, Encode.GetEncode(Encoding.ASCII.GetBytes("S-JIS\0\0\0")).CodePage);
            // An unrecognised header falls back to Encoding.Default.
            Assert.Equal(Encoding.Default, Encode.GetEncode(Encoding.ASCII.GetBytes("UNKNOWN\0")));
            Assert.Equal(Encoding.ASCII.GetBytes("8859-1\0\0"), Encode.GetCharCode(Encoding.GetEncoding(28591)));
            // UTF-8 has no header here, so an empty array comes back.
            Assert.Empty(Encode.GetCharCode(Encoding.UTF8));
            Assert.Equal(932, Encode.GetCultureEncode(new CultureInfo("ja")).CodePage);
            Assert.Equal(28595, Encode.GetCultureEncode(new CultureInfo("ru")).CodePage);
            Assert.Equal(28591, Encode.GetCultureEncode(new CultureInfo("en")).CodePage);
        }
    }
}
