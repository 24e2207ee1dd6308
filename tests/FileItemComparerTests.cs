/*
 * Sorts three FileItem values in an ArrayList, either by their default comparison or by a
 * FileItemComparer set to one key, and checks the order of their names. Each key is given values
 * that put the files in a different order, so a comparer that read the wrong field would fail.
 */
using System;
using System.Collections;
using System.Linq;
using IxveTix;
using Xunit;

namespace IxveTix.Tests
{
    public class FileItemComparerTests
    {
        // Each key gives its own order of the three files; null sorts by FileItem's default order.
        [Theory]
        [InlineData(null, "a b c")]
        [InlineData(FileItemComparer.ComparisonType.FileName, "a b c")]
        [InlineData(FileItemComparer.ComparisonType.FileSize, "c a b")]
        [InlineData(FileItemComparer.ComparisonType.CreationTime, "b a c")]
        [InlineData(FileItemComparer.ComparisonType.LastWriteTime, "a c b")]
        [InlineData(FileItemComparer.ComparisonType.ImageWidth, "b c a")]
        public void Sorts_by_the_chosen_key(FileItemComparer.ComparisonType? key, string expected)
        {
            // Worked example: for FileSize, c has 100, a 200 and b 300, so ascending order is c a
            // b. For ImageWidth, b 10, c 20 and a 30 give b c a.
            var items = new ArrayList
            {
                Item("b", size: 300, created: 1, written: 3, width: 10),
                Item("c", size: 100, created: 3, written: 2, width: 20),
                Item("a", size: 200, created: 2, written: 1, width: 30),
            };

            if (key == null)
                items.Sort();
            else
                items.Sort(new FileItemComparer { CompareOn = key.Value });

            Assert.Equal(expected, string.Join(" ", items.Cast<FileItem>().Select(i => i.FileName)));
        }

        private static FileItem Item(string name, long size, int created, int written, int width)
        {
            // Only the day offsets decide the order; the shared base date keeps creation and write
            // times comparable.
            var day = new DateTime(2004, 1, 1);
            return new FileItem
            {
                FileName = name,
                FileSize = size,
                CreationTime = day.AddDays(created),
                LastWriteTime = day.AddDays(written),
                ImageWidth = width,
            };
        }
    }
}
