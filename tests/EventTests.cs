/*
 * Checks that the event component's DaySuffix turns a day number into its English ordinal: 1, 2
 * and 3 take st, nd and rd, while 11, 12 and 13 take th.
 */
using IxveTix;
using Xunit;

namespace IxveTix.Tests
{
    public class EventTests
    {
        [Theory]
        [InlineData(1, "1st")]
        [InlineData(2, "2nd")]
        [InlineData(3, "3rd")]
        [InlineData(4, "4th")]
        [InlineData(11, "11th")]
        [InlineData(12, "12th")]
        [InlineData(13, "13th")]
        [InlineData(21, "21st")]
        [InlineData(22, "22nd")]
        [InlineData(23, "23rd")]
        [InlineData(30, "30th")]
        [InlineData(31, "31st")]
        public void DaySuffix_gives_english_ordinal(int day, string expected)
        {
            Assert.Equal(expected, new CBBS_Components_Event().DaySuffix(day));
        }
    }
}
