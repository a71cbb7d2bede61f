/*
 * Search screen that fills a department picker, sets a default date range and, on search, clears
 * earlier search records and opens a results page with the chosen department code, entry text,
 * date parts and match mode. Departments come from the cached App.List_Department, or are fetched
 * and read from the Department table when fewer than two are cached.
 */
using System;
using System.Linq;

using Xamarin.Forms;

namespace eGazette
{
    public partial class SearchPage : ContentPage
    {
        public SearchDatabase searchDatabase;
        public SaveDatabase saveDatabase;
        public string radioBtns;
        public string searchurl;
        public SearchPage()
        {
            this.searchDatabase = new SearchDatabase();
            this.saveDatabase = new SaveDatabase();
            InitializeComponent();

            // The recent button shows only when more than one saved row exists, so a single saved
            // row keeps it hidden.
            if (saveDatabase.GetRecords("Select * From SaveModel").Count() > 1)
            {
                RecentBtn.IsVisible = true;
            }
            else
            {
                RecentBtn.IsVisible = false;
            }
            // Both pickers stop at today, and the start date defaults to one month before today.
            todate.MaximumDate = DateTime.Now;
            fromdate.Date = DateTime.Now.AddMonths(-1);
            fromdate.MaximumDate = DateTime.Now;
            
            // Matches the bothlink branch in SearchBtn.
            radioBtns = "Subject & Keyword";
            if(App.List_Department.Count() < 2)
            {
                // Not awaited, so the constructor returns before the picker is filled and the
                // loading indicator covers the wait.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    Loading_activity.IsVisible = true;
                    DepartmentDatabase dep = new DepartmentDatabase();
                    await App.GetDepartments();
                    // The list is re-read from the Department table only after App.GetDepartments
                    // completes.
                    App.List_Department = dep.GetRecords("Select * from Department").ToList();
                    //View Department Names in picker
                    this.Picker_Department.ItemsSource = App.List_Department;
                    this.Picker_Department.ItemDisplayBinding = new Binding("DeptName");
                    // Selecting the first entry gives SearchBtn a picker index to pass to
                    // ElementAt.
                    Picker_Department.SelectedIndex = 0;
                    Loading_activity.IsVisible = false;
                });
            }
            else
            {
                //View Department Names in picker
                this.Picker_Department.ItemsSource = App.List_Department;
                this.Picker_Department.ItemDisplayBinding = new Binding("DeptName");
                Picker_Department.SelectedIndex = 0;
            }
            
        }
        private void BackBtn(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void SavedResults(object sender, EventArgs e)
        {
            this.saveDatabase = new SaveDatabase();
            Navigation.PushAsync(new SearchIndexPage());
        }
        private void SearchBtn(object sender, EventArgs e)
        {
            // Earlier search rows are cleared before each new search.
            this.searchDatabase = new SearchDatabase();
            //delete search model if it already contains any records
            this.searchDatabase.DeleteRecords();
            //radio Button Values
            if (bothlink.IsChecked == true)
            {
                this.radioBtns = "Subject & Keyword";
            }
            else if (subjectlink.IsChecked == true)
            {
                this.radioBtns = "Subject";
            }
            else
            {
                // Keyword is the fallback when neither other box is checked. Day and month are
                // then zero-padded, so 5 becomes "05", while years pass as integers.
                this.radioBtns = "Keyword";
            }
            //Open the results page with the search parameters
            Navigation.PushAsync(new SearchResultPage(App.List_Department.ElementAt(this.Picker_Department.SelectedIndex).DeptCode,
                this.entrytext.Text,
                this.fromdate.Date.Day.ToString("00"),
                this.fromdate.Date.Month.ToString("00"),
                this.fromdate.Date.Year,
                this.todate.Date.Day.ToString("00"),
                this.todate.Date.Month.ToString("00"),
                this.todate.Date.Year,
                this.radioBtns
                ));
        }

       

    }
}
