/*
 * Keeps client settings for the current user: the last server address and user name in an
 * isolated-storage text file, and the report navigation state in a static in-memory object. The
 * file holds two lines, the URI then the user name, written by SaveAuthInfo and read back in that
 * order by LoadAuthInfo.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;

namespace GrapeCity.QuaveRen.ArsClient
{
    public static class ArsSettingStore
    {
        /// <summary>
        /// Single shared instance; SaveReportNavigation overwrites its properties rather than
        /// replacing it.
        /// </summary>
        public static readonly ReportNavigation ReportNavigation = new ReportNavigation();

        private const string StoreCredentialsFileName = "ServerCredentials.txt";
        internal static void SaveAuthInfo(string uri, string userName)
        {
            // Any storage or I/O failure is ignored, so saving never throws.
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    var fstrm = new IsolatedStorageFileStream(StoreCredentialsFileName,
                        FileMode.OpenOrCreate,
                        FileAccess.Write,
                        store);
                    // OpenOrCreate keeps the old bytes, so truncating first stops a shorter URI or
                    // name from leaving the tail of earlier content behind.
                    fstrm.SetLength(0);//clear stream
                    using (var writer = new StreamWriter(fstrm, Encoding.UTF8))
                    {
                        writer.WriteLine(uri);
                        writer.WriteLine(userName);
                    }
                }
            }
            catch
            {

            }
        }

        internal class ServerAuthInfo
        {
            public string ServerUri { get; set; }

            public string UserName { get; set; }
        }

        internal static ServerAuthInfo LoadAuthInfo()
        {
            var serverUri = "";
            var userName = "";
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    var fstrm = new IsolatedStorageFileStream(StoreCredentialsFileName,
                        FileMode.OpenOrCreate,
                        FileAccess.Read,
                        store);
                    using (var reader = new StreamReader(fstrm, Encoding.UTF8))
                    {
                        // An empty file, including one just created by OpenOrCreate, yields an
                        // info object whose properties are null rather than empty strings.
                        if (reader.EndOfStream)
                            return new ServerAuthInfo();
                        serverUri = reader.ReadLine();
                        // A file with only one line leaves the user name null.
                        userName = reader.ReadLine();
                    }
                }
            }
            catch
            {

            }
            return new ServerAuthInfo { ServerUri = serverUri, UserName = userName };
        }

        internal static void SaveReportNavigation(ReportNavigation reportNavigation)
        {
            // The stack is assigned by reference, so later changes to the caller's stack show up
            // here.
            ReportNavigation.StackOpenedTags = reportNavigation.StackOpenedTags;
            ReportNavigation.LastSelectedItemId = reportNavigation.LastSelectedItemId;
        }
    }

    public class ReportNavigation
    {
        public Stack<ArsTag> StackOpenedTags { get; set; }
        public string LastSelectedItemId { get; set; }
    }
}
