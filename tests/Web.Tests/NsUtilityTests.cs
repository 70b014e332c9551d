using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galvetix.Utility;
using Ns.Utility;
using Ns.Utility.LinkMachine;
using Xunit;

namespace Web.Tests
{
    public class NsUtilityTests
    {
        private static string TempXml(string content)
        {
            string path = Path.Combine(Path.GetTempPath(), "Ns-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void SettingsXmlReadsTheLastNamedElementAndUpdatesOrBuildsItsPath()
        {
            string path = TempXml("<Settings><Db><Server>alpha</Server></Db></Settings>");
            var xml = new XmlHelper(path);
            Assert.Equal("alpha", xml.GetString(new[] { "Settings", "Db", "Server" }));

            Assert.True(xml.Update(new[] { "Db", "Server" }, "beta"));
            Assert.True(xml.Update(new[] { "Mail", "Host" }, "smtp.local"));
            Assert.Equal("beta", new XmlHelper(path).GetString(new[] { "Server" }));
            Assert.Equal("<Mail><Host>smtp.local</Host></Mail>", new XmlHelper(path).GetElements(new[] { "Mail" }).Single().ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
            File.Delete(path);
        }

        [Fact]
        public void SettingsXmlAnswersEmptyOrFalseForMissingFilesAndPaths()
        {
            var missing = new XmlHelper(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".xml"));
            Assert.Equal("", missing.GetString(new[] { "Server" }));
            Assert.False(missing.Update(new[] { "Server" }, "x"));
            Assert.False(new XmlHelper(TempXml("<Settings />")).Update(new string[0], "x"));
        }

        [Fact]
        public void CodeListsAndNamesComeFromInlineListsWhenTheMasterIsNotLoaded()
        {
            var codes = new CodeCommon();
            var table = codes.GetCodeList("1：男、2:女,3");
            Assert.Equal(new[] { "1|男", "2|女", "3|" }, table.Rows.Cast<System.Data.DataRow>().Select(r => r["CODE"] + "|" + r["VALUE"]));
            Assert.Equal("女", codes.GetCodeName("1:男,2:女", "2"));
            Assert.Equal("", codes.GetCodeName("1:男,2:女", "9"));
            Assert.Empty(codes.GetCodeList("").Rows);
        }

        [Fact]
        public void DatesAreCheckedExactlyAndTextSplitsByShiftJisBytes()
        {
            Assert.False(UtilityTools.IsYmdValid("20240230"));
            Assert.Null(UtilityTools.YmdToDate("2024131"));
            Assert.Equal(new DateTime(2024, 2, 29), UtilityTools.YmdToDate("20240229"));
            Assert.Equal(new[] { "あ", "いa", "b" }, UtilityTools.SplitByByteLength("あいab", 3));
        }

        [Fact]
        public void DeveloperConnectionFileReplacesTheTokenConnection()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                File.WriteAllText(Path.Combine(folder, "Connection.json"), "\"Server=tcp:db.local;Database=Plain\"");
                File.WriteAllText(Path.Combine(folder, "Connection.dev.json"), "\"Server=tcp:127.0.0.1;Database=Dev\"");
                DatabaseHelper.LoadSettingFiles();
                Assert.Equal("Server=tcp:127.0.0.1;Database=Dev", DatabaseHelper.OverrideConnectionString);

                File.WriteAllText(Path.Combine(folder, "Connection.dev.json"), "{ not a string }");
                DatabaseHelper.LoadSettingFiles();
                Assert.Equal("", DatabaseHelper.OverrideConnectionString);
            }
            finally
            {
                File.Delete(Path.Combine(folder, "Connection.json"));
                File.Delete(Path.Combine(folder, "Connection.dev.json"));
            }
        }

        [Fact]
        public async Task PcCheckRefusesWhenTheBindingsCannotBeRead()
        {
            // No SQL Server here (and no SqlConnection under Mono): the check must not pass.
            await Assert.ThrowsAnyAsync<Exception>(() => LinkMachineManager.EnsureMachineRegistrationAsync("C001", "U001"));
        }

        [Fact]
        public async Task OperationLogTakesTheUserAndLosesFailedRowsQuietly()
        {
            UserInfo.SetUserInfo(new System.Collections.Generic.List<string> { "U001", "User", "C001", "u@example.com" });
            var model = OperationLog.CreateTemplateOperationLog("P01", OperationLog.OperationLogType.Export, "csv", jgySeq: 5);
            Assert.Equal((10, "P01", "U001", "C001", 5, null), (model.操作ログタイプ, model.プログラムID, model.ユーザーID, model.CustomerId, model.事業所SEQ, model.個人SEQ));
            await OperationLog.Insert(model);
            UserInfo.Reset();
        }

        [Fact]
        public async Task CloudHelpersWithoutASignedInAccountAnswerFailure()
        {
            Assert.Null(await new CredentialHelper().GetToken(Ns.Utility.CledentialStoreTarget.Blob));
            Assert.Equal((false, ""), await new KeyVaultHelper("vault").ReadSecret("secret"));
            Assert.False(await new BlobAccessHelper().DownloadFileToBlobAsync("report.pdf", Path.GetTempFileName()));
        }

        [Fact]
        public void LocalSecretsDecryptOnlyWhatWasEncryptedForTheUser()
        {
            string secret = CryptoHelper.Encrypt("p@ss");
            Assert.NotEqual("p@ss", secret);
            Assert.Equal("p@ss", CryptoHelper.Decrypt(secret));
            Assert.True(CryptoHelper.IsEncrypted(secret));
            Assert.False(CryptoHelper.IsEncrypted("p@ss"));
        }
    }
}
