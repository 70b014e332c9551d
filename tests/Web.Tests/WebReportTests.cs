using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using AspNetHost;
using Xunit;

namespace Web.Tests
{
    /// <summary>A fresh copy of the built WebReport site with its SQLite database, served on 127.0.0.1.</summary>
    sealed class WebReportSite : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "WebReport-" + Guid.NewGuid().ToString("N"));
        public readonly HttpClient Client;
        private readonly SiteHost host;

        public WebReportSite()
        {
            string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "Web.Tests"), Path.Combine("build", "WebReport")), "site");
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                string target = Folder + file.Substring(built.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Directory.CreateDirectory(Path.Combine(Folder, "Reports"));
            File.WriteAllText(Path.Combine(Folder, "Reports", "Sales.rdlx"), "<Report />");
            Execute(File.ReadAllText(Path.Combine(Folder, "App_Data", "WebReport.sql")));
            Execute("INSERT INTO [UnitNames] VALUES ('U1', 'Unit one'), ('U2', 'Unit two')");

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            host = SiteHost.Start(Folder, url);
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(url) };
        }

        public DataTable Execute(string sql)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory("Mono.Data.Sqlite");
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = "Data Source=" + Path.Combine(Folder, "App_Data", "WebReport.db");
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                var table = new DataTable();
                using (DbDataReader reader = cmd.ExecuteReader())
                    table.Load(reader);
                return table;
            }
        }

        public HttpResponseMessage Get(string path, string userAgent = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, path);
            if (userAgent != null)
                request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            return Client.SendAsync(request).Result;
        }

        public string Post(string path, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return Client.PostAsync(path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            host.Stop();
            Client.Dispose();
            try { Directory.Delete(Folder, true); }
            catch (IOException) { }
        }
    }

    public class WebReportTests
    {
        [Fact]
        public void StatusShowsTheServerUnregisteredWithItsRegistrationCode()
        {
            using (var site = new WebReportSite())
            {
                var response = site.Get("status.ashx");
                Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
                string json = response.Content.ReadAsStringAsync().Result;
                Assert.Contains("\\u003cfont color=\\u0027red\\u0027\\u003e未注册", json);
                Assert.Matches("注册码:[0-9A-F]*\"", json);
            }
        }

        [Fact]
        public void LoginWithTheSettingsPasswordOpensTheSessionForSendCommand()
        {
            using (var site = new WebReportSite())
            {
                Assert.Equal(HttpStatusCode.Redirect, site.Get("SendCommand.aspx").StatusCode);
                Assert.Equal("{\"login\":1}", site.Post("login.ashx", "form-username", "admin", "form-password", "admin"));
                Assert.Equal(HttpStatusCode.OK, site.Get("SendCommand.aspx").StatusCode);
            }
        }

        [Fact]
        public void LoginRefusesWrongPasswordsUnknownNamesAndGet()
        {
            using (var site = new WebReportSite())
            {
                Assert.Equal("{\"login\":0}", site.Post("login.ashx", "form-username", "user", "form-password", "admin"));
                Assert.Equal("{\"login\":0}", site.Post("login.ashx", "form-username", "root", "form-password", "123456"));
                Assert.Equal("{\"login\":0}", site.Get("login.ashx?form-username=user&form-password=123456").Content.ReadAsStringAsync().Result);
                Assert.EndsWith("/login.html", site.Get("SendCommand.aspx").Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void ReportViewWritesTheReportItsParametersAndFlagsForTheViewer()
        {
            using (var site = new WebReportSite())
            {
                string page = site.Get("ReportView.aspx?report=Sales.rdlx&from=2021-03-05&name=O'Neil&hideToolbar=1&renderMode=1", "Mozilla/5.0 (iPhone; CPU iPhone OS 14_0)").Content.ReadAsStringAsync().Result;
                Assert.Contains("hideToolbar=true;\nrenderMode='Galley';\nisMobile=true;\nreport='Sales.rdlx';\n" +
                    "param=[{\"name\":\"from\",\"value\":\"2021-03-05\"},{\"name\":\"name\",\"value\":\"O\\u0027Neil\"}];", page.Replace("\r\n", "\n"));
            }
        }

        [Fact]
        public void ReportViewDropsReportsOutsideTheFolderOrMissingAndDesktopFlags()
        {
            using (var site = new WebReportSite())
            {
                foreach (string report in new[] { "../Web.config", "Other.rdlx" })
                {
                    string page = site.Get("ReportView.aspx?Report=" + report + "&p=1", "Mozilla/5.0 (X11; Linux x86_64)").Content.ReadAsStringAsync().Result;
                    Assert.DoesNotContain("report=", page);
                    Assert.DoesNotContain("param=", page);
                    Assert.DoesNotContain("isMobile", page);
                }
            }
        }

        [Fact]
        public void UnregisteredServerSendsViewsAfterTheTenthToTheStatusPage()
        {
            using (var site = new WebReportSite())
            {
                for (int i = 0; i < 10; i++)
                    Assert.Equal(HttpStatusCode.OK, site.Get("ReportView.aspx?Report=Sales.rdlx").StatusCode);
                var refused = site.Get("ReportView.aspx?Report=Sales.rdlx");
                Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
                Assert.EndsWith("/Status.aspx", refused.Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void SendCommandQueuesOneCommandPerNewTimeOfTheChosenUnitAndType()
        {
            using (var site = new WebReportSite())
            {
                site.Post("login.ashx", "form-username", "user", "form-password", "123456");
                string page = site.Get("SendCommand.aspx").Content.ReadAsStringAsync().Result;
                Assert.Contains("<option value=\"U2\">Unit two</option>", page);
                string times = "2021-03-05 09:00\nnot a time\n\n2021-03-06 10:00";
                Assert.Contains("增加2历史补充记录", PostBack(site, page, "U2", "小时数据", times));

                // The same unit, type and times again: both commands are still pending, nothing is added.
                Assert.DoesNotContain("历史补充记录", PostBack(site, page, "U2", "小时数据", times));
                Assert.Contains("增加1历史补充记录", PostBack(site, page, "U2", "日数据", "2021-03-05 09:00"));
                var rows = site.Execute("SELECT [time], [MN], [CN], [Execed] FROM [Command] ORDER BY [id]").Rows;
                Assert.Equal(3, rows.Count);
                Assert.Equal(new object[] { "2021-3-5 09:00:00", "U2", "2061", 0L }, rows[0].ItemArray);
                Assert.Equal(new object[] { "2021-3-6 10:00:00", "U2", "2061", 0L }, rows[1].ItemArray);
                Assert.Equal(new object[] { "2021-3-5 09:00:00", "U2", "2031", 0L }, rows[2].ItemArray);
            }
        }

        private static string PostBack(WebReportSite site, string page, string unit, string type, string times)
        {
            Func<string, string> hidden = name => Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
            return site.Post("SendCommand.aspx", "__VIEWSTATE", hidden("__VIEWSTATE"), "__EVENTVALIDATION", hidden("__EVENTVALIDATION"),
                "__EVENTTARGET", "LinkButton1", "__EVENTARGUMENT", "", "unitSelect", unit, "typeSelect", type, "timeTextBox", times);
        }
    }
}
