/*
 * Unit tests for the string helpers of CBBS_Components_Strings: masking listed words, linking web
 * and e-mail addresses, trimming previews, formatting file sizes, proper case and converting
 * formatting tags. The number formatting tests run under the invariant culture so that separators
 * do not depend on the machine. FilterData runs on a worker task with a time limit.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxveTix;
using Xunit;

namespace IxveTix.Tests
{
    public class StringsTests
    {
        private readonly CBBS_Components_Strings strings = new CBBS_Components_Strings();

        // Whole words only, any case, list entries trimmed; each letter becomes the filter character.
        [Theory]
        [InlineData("This is BAD.", "bad", '*', "This is ***.")]
        [InlineData("badge bad", "bad", '*', "badge ***")]
        [InlineData("no bad, no worse", " bad , worse ", '#', "no ###, no #####")]
        [InlineData("bad", "  ", '*', "bad")]
        [InlineData("that bullshit", "bullshit,shit", '*', "that ********")]
        [InlineData("xx x", "x", '*', "xx *")]
        public async Task FilterData_masks_listed_whole_words(string text, string list, char mask, string expected)
        {
            // Runs the call on another task and races it against a five-second delay, so a
            // FilterData that never returns fails the test instead of hanging the run.
            var run = Task.Run(() => strings.FilterData(text, list, mask));
            // WhenAny returns the first task to finish, and the result is awaited only when that
            // task is run.
            Assert.True(run == await Task.WhenAny(run, Task.Delay(5000)), "FilterData did not finish");
            // In "badge bad" only the whole word is masked. In "xx x" only the lone x is masked.
            // With both bullshit and shit listed, the whole word gets eight masks. A blank list
            // changes nothing.
            Assert.Equal(expected, await run);
        }

        [Theory]
        [InlineData("see http://example.com/page.", true,
            "see <a href='http://example.com/page' target='T'>http://example.com/page</a>.")]
        [InlineData("www.example.com<br>next", false,
            "<a href='http://www.example.com' target='T'>www.example.com</a><br>next")]
        [InlineData("pic http://example.com/a.gif", true, "pic <img src='http://example.com/a.gif' target='T'>")]
        [InlineData("pic http://example.com/a.gif", false,
            "pic <a href='http://example.com/a.gif' target='T'>http://example.com/a.gif</a>")]
        [InlineData("(https://a.example) and ftp://b.example", true,
            "(<a href='https://a.example' target='T'>https://a.example</a>) and <a href='ftp://b.example' target='T'>ftp://b.example</a>")]
        [InlineData("go to www.a.co now", true, "go to www.a.co now")]
        [InlineData("see http://example.com/a'b now", true, "see <a href='http://example.com/a%27b' target='T'>http://example.com/a'b</a> now")]
        public void LinkURLs_links_web_addresses(string text, bool showImages, string expected)
        {
            Assert.Equal(expected, strings.LinkURLs(text, "T", showImages));
        }

        [Theory]
        [InlineData("mail joe@example.com.", "mail <a href='mailto:joe@example.com'>joe@example.com</a>.")]
        [InlineData("x<br>(joe@example.com)<br>y", "x<br>(<a href='mailto:joe@example.com'>joe@example.com</a>)<br>y")]
        [InlineData("a@b.com", "a@b.com")]
        [InlineData("joe@@example.com", "joe@@example.com")]
        [InlineData("@joe.example.com", "@joe.example.com")]
        [InlineData("joe@localhost", "joe@localhost")]
        [InlineData("mail o'joe@example.com", "mail <a href='mailto:o%27joe@example.com'>o'joe@example.com</a>")]
        public void LinkEmailAddresses_links_plausible_addresses(string text, string expected)
        {
            Assert.Equal(expected, strings.LinkEmailAddresses(text));
        }

        // app.config sets previewTrimLength to 20 (the code's default is 30).
        [Theory]
        [InlineData("The quick brown fox!!", "The quick brown fox!!")]
        [InlineData("The quick brown fox jumps over the lazy dog", "The quick brown fox ...")]
        [InlineData("Supercalifragilisticexpialidocious", "Supercalifragilisticexpialidocious")]
        public void BuildPreviewString_cuts_at_last_space_within_configured_length(string text, string expected)
        {
            // With a limit of 20, the 43-character sentence is cut at the last space within 20,
            // after "fox" (19 characters), and " ..." is added. The 21-character text and the
            // single long word come back unchanged.
            Assert.Equal(expected, strings.BuildPreviewString(text));
        }

        [Theory]
        [InlineData("1023", "1023 bytes")]
        [InlineData("1536", "1 KB")]
        [InlineData("1048575", "1,023 KB")]
        [InlineData("1572864", "1.5 MB")]
        [InlineData("2000000", "1.91 MB")]
        [InlineData("1.2mb", "")]
        [InlineData("3000000000", "")]
        public void FormatFileSize_picks_unit(string bytes, string expected)
        {
            // Below 1024 the size is shown in bytes. KB values drop their fraction: 1536 gives 1
            // KB and 1048575 gives 1,023 KB with a thousands separator. 1572864 is exactly 1.5 MB,
            // and 2000000 is about 1.907, shown as 1.91 MB. Text with letters and 3000000000 both
            // give an empty string.
            Assert.Equal(expected, InvariantCulture(() => strings.FormatFileSize(bytes)));
        }

        [Theory]
        [InlineData("2", "2 KB")]
        [InlineData("1536", "1.5 MB")]
        [InlineData("2k", "")]
        public void FormatFileSizeFromKb_converts_kilobytes(string kb, string expected)
        {
            // The input is kilobytes, so 1536 KB is 1.5 MB; a value with a unit letter gives an
            // empty string.
            Assert.Equal(expected, InvariantCulture(() => strings.FormatFileSizeFromKb(kb)));
        }

        [Fact]
        public void ProperCase_capitalises_each_word()
        {
            // Each word keeps one leading capital and the rest goes to lower case, so inner
            // capitals are lost.
            Assert.Equal("John Mcdonald", strings.ProperCase("jOHN mcDONALD"));
        }

        [Fact]
        public void FormatText_converts_the_tags_of_formatting_xml()
        {
            var tags = new DataSet();
            // formatting.xml is read from the test output folder into the DataSet that FormatText
            // uses as its tag table.
            tags.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "formatting.xml"));

            Assert.Equal(
                "<b>b</b> <i>i</i> <u>u</u> <blockquote>q</blockquote> <pre>c</pre>",
                strings.FormatText("[b]b[/b] [i]i[/i] [u]u[/u] [quote]q[/quote] [code]c[/code]", tags));
        }

        private static string InvariantCulture(Func<string> format)
        {
            // The thread culture is changed only for this call and restored in finally, even if
            // formatting throws, so other tests keep their own culture.
            var saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { return format(); }
            finally { Thread.CurrentThread.CurrentCulture = saved; }
        }
    }
}
