// Stand-in for Xamarin.Essentials (the device; not served here): the app's data folder, its preferences kept in a
// file there, the app's name and version read from the head's assembly, and the dialer, browser and share sheet,
// which print what the device was asked to do and keep it in Platform.Requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static Assembly Head;

        // What the device was asked to open or share, newest last.
        public static List<string> Requests { get; } = new();

        public static void Init(object activity) => Head = activity.GetType().Assembly;

        internal static Task Request(string request)
        {
            Console.WriteLine("device: " + request);
            Requests.Add(request);
            return Task.CompletedTask;
        }
    }

    public static class AppInfo
    {
        /// <summary>
        /// Gives the head assembly's name here, where Xamarin.Essentials gives the Android package
        /// name.
        /// </summary>
        public static string PackageName => Platform.Head.GetName().Name;
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Gives the head assembly's version here, where Xamarin.Essentials gives the app's version
        /// name.
        /// </summary>
        public static string CurrentVersion => Platform.Head.GetName().Version.ToString();
    }

    public static class FileSystem
    {
        static string appDataDirectory;

        // The device gives each app its own folder; a test may give it a fresh one.
        public static string AppDataDirectory
        {
            get => Directory.CreateDirectory(appDataDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppInfo.PackageName)).FullName;
            set => appDataDirectory = value;
        }
    }

    public static class Preferences
    {
        static string StoreFile => Path.Combine(FileSystem.AppDataDirectory, "preferences");

        static Dictionary<string, string> Read() => File.Exists(StoreFile)
            ? File.ReadAllLines(StoreFile).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static DateTime Get(string key, DateTime defaultValue) =>
            Read().TryGetValue(key, out var value) ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        public static void Set(string key, DateTime value)
        {
            var preferences = Read();
            preferences[key] = value.ToString("o");
            File.WriteAllLines(StoreFile, preferences.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => Platform.Request("open " + uri);
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Platform.Request("browse " + uri);
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request) => Platform.Request("share " + request.Title + " " + request.Uri);
    }
}
