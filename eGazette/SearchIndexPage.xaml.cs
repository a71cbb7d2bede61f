using System;
using System.Collections.Generic;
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

            IEnumerable<SaveModel> v = saveDatabase.GetRecords("SELECT * FROM SaveModel GROUP BY DateRange, Searchkeyword, radiobutton ORDER BY DateRange, Searchkeyword, radiobutton");
            DetailedList.ItemsSource = v;
            DetailedList.IsVisible = true;
        }

        void BackBtn(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void Handle_ItemTapped(object obj, ItemTappedEventArgs args)
        {
            saveDatabase = new SaveDatabase();
            SaveModel Exam = args.Item as SaveModel;

            Navigation.PushAsync(new SavedResultsPage(Exam.DeptName, Exam.DateRange, Exam.Searchkeyword, Exam.radiobutton, "Select distinct(number) From SaveModel where (DateRange = '" + SqlText(Exam.DateRange) + "' and Searchkeyword = '" + SqlText(Exam.Searchkeyword) + "'  and radiobutton = '" + SqlText(Exam.radiobutton) + "')"));
        }

        static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

    }
}
