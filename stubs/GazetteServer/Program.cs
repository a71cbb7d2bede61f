// Stand-in for the gazette portal behind App._BaseURL (it can't be reached from here): a small HTTP server on the
// loopback address given on its command line, serving the departments and notices of a data file (gazette.json
// beside it, or the file named after the address). JSON fields are named as the app's classes name them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GazetteServer
{
    public class Department
    {
        public string DeptCode { get; set; }
        public string DeptName { get; set; }
    }

    public class Notice
    {
        public string date { get; set; }
        public string dept { get; set; }
        public string number { get; set; }
        public string urlno { get; set; }
        public string urlname { get; set; }
        public string title { get; set; }
        public string keywords { get; set; }
    }

    public class Data
    {
        public List<Department> departments { get; set; }
        public List<Notice> notices { get; set; }
    }

    public static class Program
    {
        // How many of the newest gazettes GET /gazettes lists.
        const int Latest = 4;

        static void Main(string[] args)
        {
            Start(args[0], args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "gazette.json"));
            Console.WriteLine("The gazette server's replacement listens on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string baseUrl, string dataFile)
        {
            var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile));
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                    Serve(await listener.GetContextAsync(), data);
            });
            return listener;
        }

        static void Serve(HttpListenerContext context, Data data)
        {
            var query = context.Request.QueryString;
            object list = null;
            byte[] pdf = null;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/gazettes":
                    var latest = data.notices.OrderByDescending(notice => Day(notice.date)).Select(notice => notice.number).Distinct().Take(Latest).ToList();
                    list = Listed(data.notices.Where(notice => latest.Contains(notice.number)).OrderBy(notice => latest.IndexOf(notice.number)));
                    break;
                case "/departments":
                    list = data.departments;
                    break;
                case "/search":
                    DateTime from = Day(query["from"]), to = Day(query["to"]);
                    list = Listed(data.notices.Where(notice => notice.dept == query["dept"] && Day(notice.date) >= from && Day(notice.date) <= to
                        && Matches(notice, query["criteria"], query["text"] ?? "")));
                    break;
                case "/openfile.aspx":
                    var id = query["id"];
                    var name = query["etype"] == "SPECIAL"
                        ? data.notices.FirstOrDefault(notice => notice.number == id)?.number
                        : data.notices.Where(notice => notice.urlno == id).Select(notice => notice.urlname + ": " + notice.title).FirstOrDefault();
                    if (name != null)
                        pdf = Pdf(name);
                    break;
            }
            var body = pdf ?? (list == null ? null : JsonSerializer.SerializeToUtf8Bytes(list));
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.ContentType = pdf != null ? "application/pdf" : "application/json";
            if (body != null)
                context.Response.OutputStream.Write(body);
            context.Response.Close();
        }

        static DateTime Day(string date) => DateTime.ParseExact(date, "dd-MM-yyyy", CultureInfo.InvariantCulture);

        static object Listed(IEnumerable<Notice> notices) =>
            notices.Select(notice => new { notice.title, notice.number, notice.urlname, notice.urlno }).ToList();

        // criteria "Subject" looks in the title, "Keyword" in the keywords, "Subject & Keyword" in either.
        static bool Matches(Notice notice, string criteria, string text)
        {
            bool subject = notice.title.Contains(text, StringComparison.OrdinalIgnoreCase);
            bool keyword = notice.keywords.Contains(text, StringComparison.OrdinalIgnoreCase);
            return criteria == "Subject" ? subject : criteria == "Keyword" ? keyword : subject || keyword;
        }

        // A one-page PDF that names the notice or the gazette.
        static byte[] Pdf(string name)
        {
            var text = "BT /F1 14 Tf 50 780 Td (" + name.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }
}
