/*
 * Runs searches through the shared Search helper, which takes a criteria link name and a text, and
 * checks the listed gazettes, the header labels and a result's notice popup and PDFs. Results
 * follow the list's order, G48 before G47.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace eGazette.Tests
{
    public class SearchTests : AppTest
    {
        [Fact]
        public void ASearchListsTheMatchingGazettes()
        {
            var results = Search("subjectlink", "road");

            Assert.Equal(new[] { G48 }, Rows(results, "DetailedList"));
            Assert.Equal("Department: Public Works Department", Named<Label>(results, "topdept").Text);
            Assert.Equal("Date Range: 01/11/2026 - 11/12/2026", Named<Label>(results, "topfromto").Text);
            Assert.Equal("Subject: road", Named<Label>(results, "topcretria").Text);
            Assert.False(Shows(results, "Loading_activity"));
        }

        /// <summary>
        /// The same text gives each criteria link its own result: subjectlink finds only G48,
        /// keywordlink only G47 and bothlink both; the upper-case ROAD finds what road finds
        /// elsewhere.
        /// </summary>
        [Theory]
        [InlineData("subjectlink", new[] { G48 })]
        [InlineData("keywordlink", new[] { G47 })]
        [InlineData("bothlink", new[] { G48, G47 })]
        public void EachCriterionFindsItsOwnNotices(string criteria, string[] gazettes)
        {
            Assert.Equal(gazettes, Rows(Search(criteria, "ROAD"), "DetailedList"));
        }

        [Fact]
        public void AnEmptyTextListsAllOfTheRangeWithoutTheCriteriaLine()
        {
            // A null text lists every gazette in the date range and hides the criteria label.
            var results = Search("bothlink", null);

            Assert.Equal(new[] { G48, G47, G46, G44 }, Rows(results, "DetailedList"));
            Assert.False(Shows(results, "topcretria"));
        }

        [Fact]
        public void ASearchWithNoMatchListsNothing()
        {
            Assert.Empty(Rows(Search("bothlink", "airport"), "DetailedList"));
        }

        [Fact]
        public void AResultOpensItsNoticesAndPdfs()
        {
            var results = Search("bothlink", "road");
            // Row 1 of the bothlink road result is G47, whose only notice, PWD/2026/105, has url
            // number N105.
            Run(() => Named<ListView>(results, "DetailedList").NotifyRowTapped(1));

            Assert.True(Shows(results, "popupDetails"));
            Assert.Equal(new[] { "PWD/2026/105 | Bridge safety inspection order" }, Rows(results, "Content_DetailedList"));
            Assert.Equal(" Part II/04-12-2026", Named<Label>(results, "Lbl_ViewGazette").Text);

            Run(() => Named<ListView>(results, "Content_DetailedList").NotifyRowTapped(0));
            Assert.Equal(ServerUrl + "/openfile.aspx?id=N105&etype=Notice", App.PDFFileURL);
            Assert.IsType<ViewPDF_Page>(Current);
            Assert.Contains("(PWD/2026/105: Bridge safety inspection order)", Downloaded);

            // Closing the popup keeps the results page, so View Gazette still opens G47, the
            // gazette tapped last, as a whole.
            Run(() => Named<Button>(results, "Btn_close").SendClicked());
            Assert.False(Shows(results, "popupDetails"));

            Tap(results, "View Gazette");
            Assert.Equal(ServerUrl + "/openfile.aspx?id=" + G47 + "&etype=SPECIAL", App.PDFFileURL);
            Assert.Contains("(" + G47 + ")", Downloaded);
        }
    }
}
