/*
 * Checks two result rules: deletion is offered only for titles with the tested eDrawings
 * extensions, in any letter case, and inserting a document whose date or time is empty or
 * unreadable throws FormatException and adds nothing.
 */
namespace eDrawings3DExperience.Tests
{
    using System;
    using _3DExp;
    using Xunit;

    public class ResultRulesTests
    {
        [Theory]
        [InlineData("bracket.eprt", true)]
        [InlineData("frame.EASM", true)]
        [InlineData("sheet.edrw", true)]
        [InlineData("bracket.sldprt", false)]
        [InlineData("notes", false)]
        public void DeleteIsOfferedOnlyForEDrawingsTitles(string title, bool deletable)
        {
            CSFile file = new CSFile();
            file.Title = title;
            // "frame.EASM" checks that the extension test ignores case; "notes" checks a title
            // with no extension at all.
            Assert.Equal(deletable, file.IsOKToDelete);
        }

        [Theory]
        [InlineData("", "10:30:00")]
        [InlineData("2026-11-02", "")]
        [InlineData("not a date", "10:30:00")]
        public void InsertRefusesADocumentWithoutAReadableDateAndTime(string date, string time)
        {
            CSData data = new CSData();
            SWFileInfoWrapper document = new SWFileInfoWrapper(
                "name", "bracket", "title", "bracket.eprt", "oid", "42",
                "_CS", "Design Space", "_LMdate", date, "_LMtime", time);

            Assert.Throws<FormatException>(() => data.Insert(document));
            // Both the root list and the node count are checked, so a failed insert must leave no
            // partial node behind.
            Assert.Empty(data.RootNodes);
            Assert.Equal(0, data.NodeCount);
        }
    }
}
