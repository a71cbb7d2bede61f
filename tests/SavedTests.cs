/*
 * Saves search results and reopens them from the Search tab's saved list, checking the list rows,
 * the restored header labels and the notice and PDF path inside a saved result. Save runs a search
 * through the shared Search helper and clicks Btn_Save. OpenSaved clicks RecentBtn and taps a row
 * of the saved list. It casts Current to TabbedPage, so the tabbed screen must be current when it
 * is called, as it is after a save.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace eGazette.Tests
{
    public class SavedTests : AppTest
    {
        /// <summary>
        /// Expected saved-list row for a bothlink search on road: the date range, the criteria
        /// label and text, and the department, with the parts separated by bars and ending in &gt;.
        /// </summary>
        const string Road = "Date Range:  01/11/2026 - 11/12/2026 | Subject & Keyword | :  road | Department:  Public Works Department | >";

        SearchResultPage Save(string criteria, string text)
        {
            var results = Search(criteria, text);
            Run(() => Named<Button>(results, "Btn_Save").SendClicked());
            return results;
        }

        static SavedResultsPage OpenSaved(int row)
        {
            Run(() => Named<Button>(Tab<SearchPage>((TabbedPage)Current), "RecentBtn").SendClicked());
            Run(() => Named<ListView>(Current, "DetailedList").NotifyRowTapped(row));
            return (SavedResultsPage)Current;
        }

        [Fact]
        public void ASavedSearchOpensThroughSavedGazettes()
        {
            // Saving confirms with exactly one alert and makes RecentBtn visible on the Search
            // tab.
            var results = Save("bothlink", "road");
            Assert.Equal("Records for this list saved successfully", results.Alerts.Single());
            var search = Tab<SearchPage>((TabbedPage)Current);
            Assert.True(Shows(search, "RecentBtn"));

            Run(() => Named<Button>(search, "RecentBtn").SendClicked());
            Assert.Equal(new[] { Road }, Rows(Current, "DetailedList"));
            Run(() => Named<ListView>(Current, "DetailedList").NotifyRowTapped(0));
            var saved = (SavedResultsPage)Current;
            // The saved result restores the gazettes found at save time, G48 and G47, and the same
            // header labels that a live search shows.
            Assert.Equal(new[] { G48, G47 }, Rows(saved, "DetailedList"));
            Assert.Equal("Department: Public Works Department", Named<Label>(saved, "topdept").Text);
            Assert.Equal("Date Range: 01/11/2026 - 11/12/2026", Named<Label>(saved, "topfromto").Text);
            Assert.Equal("Subject & Keyword: road", Named<Label>(saved, "topcretria").Text);

            Run(() => Named<ListView>(saved, "DetailedList").NotifyRowTapped(0));
            Assert.Equal(new[] { "PWD/2026/103 | Road repair tenders for state highways" }, Rows(saved, "Content_DetailedList"));
            Run(() => Named<ListView>(saved, "Content_DetailedList").NotifyRowTapped(0));
            Assert.IsType<ViewPDF_Page>(Current);
            Assert.Contains("(PWD/2026/103: Road repair tenders for state highways)", Downloaded);
            Tap(saved, "View Gazette");
            // View Gazette here opens G48, the row tapped last, as a SPECIAL URL.
            Assert.Equal(ServerUrl + "/openfile.aspx?id=" + G48 + "&etype=SPECIAL", App.PDFFileURL);
        }

        [Fact]
        public void DeleteRemovesTheSavedSearch()
        {
            Save("bothlink", "road");
            var saved = OpenSaved(0);

            // The first button on the saved results page acts as delete; afterwards the SaveModel
            // table is empty and RecentBtn is hidden.
            Run(() => saved.Descendants().OfType<Button>().First().SendClicked());

            Assert.Equal("Records for this list deleted successfully", saved.Alerts.Single());
            Assert.Empty(new SaveDatabase().GetRecords("Select * from SaveModel"));
            Assert.False(Shows(Tab<SearchPage>((TabbedPage)Current), "RecentBtn"));
        }

        [Fact]
        public void TwoSavedSearchesStayApart()
        {
            Save("bothlink", "road");
            // The second save lists first, and its row reads Subject where the first reads Subject
            // & Keyword.
            Save("subjectlink", "road");
            Run(() => Named<Button>(Tab<SearchPage>((TabbedPage)Current), "RecentBtn").SendClicked());
            var index = Current;
            Assert.Equal(new[] { Road.Replace("Subject & Keyword", "Subject"), Road }, Rows(index, "DetailedList"));

            Run(() => Named<ListView>(index, "DetailedList").NotifyRowTapped(0));
            var subject = (SavedResultsPage)Current;
            // The subjectlink save keeps only G48 with a single notice, apart from the bothlink
            // save's two gazettes.
            Assert.Equal(new[] { G48 }, Rows(subject, "DetailedList"));
            Run(() => Named<ListView>(subject, "DetailedList").NotifyRowTapped(0));
            Assert.Single(Rows(subject, "Content_DetailedList"));

            // Deleting the subjectlink save leaves the bothlink save at row 0 with both of its
            // gazettes.
            Run(() => subject.Descendants().OfType<Button>().First().SendClicked());
            Assert.Equal(new[] { G48, G47 }, Rows(OpenSaved(0), "DetailedList"));
        }
    }
}
