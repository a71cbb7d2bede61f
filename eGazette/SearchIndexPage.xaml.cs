/*
 * Lists saved searches with one entry per combination of date range, keyword and radio choice, and
 * opens a results page for a tapped entry. The constructor fills the list from the grouped query.
 * A tap builds a query for the distinct numbers stored under that entry's three fields and passes
 * it, with the entry's details, to the next page.
 */
using System;
using Xamarin.Forms;


namespace eGazette
{
    public partial class SearchIndexPage : ContentPage
    {
        public SaveDatabase saveDatabase;
        public SearchDatabase searchDatabase;
        public string searchurl;
        public int fday, fmonth, fyear, tday, tmonth, tyear;
        public string radio;


        public SearchIndexPage()
        {
            searchDatabase = new SearchDatabase();
            saveDatabase = new SaveDatabase();

            InitializeComponent();

            // GROUP BY merges saved rows that share all three fields, so repeated saves appear
            // once.
            DetailedList.ItemsSource = saveDatabase.GetRecords("SELECT * FROM SaveModel GROUP BY DateRange, Searchkeyword, radiobutton ORDER BY DateRange, Searchkeyword, radiobutton");
            DetailedList.IsVisible = true;
        }

        void BackBtn(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void Handle_ItemTapped(object obj, ItemTappedEventArgs args)
        {
            saveDatabase = new SaveDatabase();
            SaveModel currentRecord = args.Item as SaveModel;

            // Each value goes through SqlText so its quotes cannot end the SQL string literal
            // early.
            Navigation.PushAsync(new SavedResultsPage(currentRecord.DeptName, currentRecord.DateRange, currentRecord.Searchkeyword, currentRecord.radiobutton, "Select distinct(number) From SaveModel where (DateRange = '" + SqlText(currentRecord.DateRange) + "' and Searchkeyword = '" + SqlText(currentRecord.Searchkeyword) + "'  and radiobutton = '" + SqlText(currentRecord.radiobutton) + "')"));
        }

        static string SqlText(string value)
        {
            // Null becomes an empty string, and each single quote is doubled, so it's becomes
            // it''s.
            return (value ?? string.Empty).Replace("'", "''");
        }

    }
}
