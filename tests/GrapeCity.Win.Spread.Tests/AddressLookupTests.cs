using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 156's postal code lookup, reached through the address provider (GcAddress) that watches a control's text. The lookup
    // reads KEN_ALL.DAT beside the application (here the test folder): a small file is written for the test.
    public class AddressLookupTests
    {
        private const string Rows =
            "13101,100,1000001,ﾄｳｷｮｳﾄ,ﾁﾖﾀﾞｸ,ﾁﾖﾀﾞ,東京都,千代田区,千代田,0,0,0,0,0,0\n" +
            "13101,100,1000002,ﾄｳｷｮｳﾄ,ﾁﾖﾀﾞｸ,ｺｳｷｮｶﾞｲｴﾝ,東京都,千代田区,皇居外苑,0,0,0,0,0,0\n";

        // the data file frame: 4 header bytes, the MD5 hash of the payload, then the payload (version, text length,
        // the index text, the address rows)
        internal static void WriteDataFile(string path, bool damaged)
        {
            WriteDataFile(path, damaged, "1\n0\n1\n13,東京都,ﾄｳｷｮｳﾄ\n1\n100\n0\n", Rows);
        }

        internal static void WriteDataFile(string path, bool damaged, string index, string lines)
        {
            byte[] text = Encoding.UTF8.GetBytes(index);
            byte[] rows = Encoding.UTF8.GetBytes(lines);
            var payload = new MemoryStream();
            var writer = new BinaryWriter(payload);
            writer.Write(1); writer.Write(0); writer.Write(0); writer.Write(0);
            writer.Write((ushort)text.Length); writer.Write((ushort)0);
            writer.Write(text); writer.Write(rows);
            byte[] bytes = payload.ToArray();
            byte[] hash;
            using (var md5 = MD5.Create()) hash = md5.ComputeHash(bytes);
            if (damaged) bytes[bytes.Length - 1] ^= 1;
            File.WriteAllBytes(path, new byte[4].Concat(hash).Concat(bytes).ToArray());
        }

        [Fact]
        public void APostalCodeTypedInAControlFillsTheAddressOfAnother()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KEN_ALL.DAT");
            WriteDataFile(path, false);
            try
            {
                using (var address = new GcAddress(null, null))
                using (var zip = new TextBox())
                using (var output = new TextBox())
                using (var kana = new TextBox())
                {
                    output.CreateControl(); kana.CreateControl();
                    address.SetAddressOutputSetting(zip, new AddressOutputSetting { AddressOutput = output, AddressKanaOutput = kana });
                    zip.Text = "100-0001";
                    Assert.Equal("東京都千代田区千代田", output.Text);
                    Assert.Equal("ﾄｳｷｮｳﾄﾁﾖﾀﾞｸﾁﾖﾀﾞ", kana.Text);

                    // a 3-digit prefix gives every code under it; the JIS code of a prefecture gives its cities
                    Assert.Equal(new[] { "1000001", "1000002" },
                        address.GetAddress("100", true, ZipCodeQueryMode.GeneralZipCode, false).Select(a => a.ZipCode));
                    Assert.Equal("13101,東京都千代田区,ﾄｳｷｮｳﾄﾁﾖﾀﾞｸ", address.GetCityByJISCode("13").Single().ToString());
                    Assert.Empty(address.GetAddress("10000", true, ZipCodeQueryMode.GeneralZipCode, false));

                    // a data file whose payload no longer matches its hash is refused
                    WriteDataFile(path, true);
                    File.SetLastWriteTime(path, DateTime.Now.AddMinutes(1));
                    Assert.ThrowsAny<Exception>(() => address.GetAddress("1000001", true, ZipCodeQueryMode.GeneralZipCode, false));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
        // the phone code file (shigai_list.dat): a code's lines name a prefecture and places; a name holding 市 is cut
        // after it (city, then town), the listed names that hold 市 or 郡 themselves are kept whole
        [Fact]
        public void APhoneCodeGivesItsPrefectureCityAndTown()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "shigai_list.dat");
            WriteDataFile(path, false, "2\n45\n0\n436\n1\n", "a,神奈川県横浜市中区,45\nb,千葉県市原市,436\n");
            try
            {
                using (var address = new GcAddress(null, null))
                {
                    Assert.Equal("045,神奈川県,横浜市,中区", address.GetAddressFromPhoneCode("045", true).Single().ToString());
                    Assert.Equal("0436,千葉県,市原市", address.GetAddressFromPhoneCode("0436", true).Single().ToString());
                    Assert.Equal(2, address.GetAddressFromPhoneCode("04", false).Count());
                    Assert.Empty(address.GetAddressFromPhoneCode("04", true));
                    Assert.Empty(address.GetAddressFromPhoneCode("45", false));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // the company file (JIGYOSYO.DAT): a company's own postal code gives its address, name and branch
        [Fact]
        public void ACompanyPostalCodeGivesTheCompanyAddress()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JIGYOSYO.DAT");
            WriteDataFile(path, false, "1\n0\n1\n13,東京都,ﾄｳｷｮｳﾄ\n1\n100\n0\n",
                "13101,ﾆﾎﾝｼｮｳｼﾞ,日本商事,東京都,千代田区,丸の内,１丁目,1008799,0,本店,0\n");
            try
            {
                using (var address = new GcAddress(null, null))
                {
                    Assert.Equal("1008799,東京都,千代田区,丸の内,１丁目,日本商事,ﾆﾎﾝｼｮｳｼﾞ,大口事業所,本店",
                        address.GetAddress("1008799", true, ZipCodeQueryMode.CompanyZipCode, false).Single().ToString());
                    Assert.Single(address.GetAddress("100", true, ZipCodeQueryMode.CompanyZipCode, false));
                    Assert.Empty(address.GetAddress("1000001", true, ZipCodeQueryMode.CompanyZipCode, false));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
        // an address typed as text finds the companies of that place (AddressLookup2 over JIGYOSYO.DAT)
        [Fact]
        public void AnAddressTextGivesTheCompaniesThereWithTheirPostalCode()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JIGYOSYO.DAT");
            WriteDataFile(path, false, "1\n0\n1\n13,東京都,ﾄｳｷｮｳﾄ\n1\n100\n0\n",
                "13101,ﾆﾎﾝｼｮｳｼﾞ,日本商事,東京都,千代田区,丸の内,１丁目,1008799,0,本店,0\n");
            try
            {
                using (var address = new GcAddress(null, null))
                {
                    var lookup = new AddressLookup2(address);
                    Assert.Equal("1008799", lookup.SearchByAddressText("東京都千代田区丸の内１丁目").Single().ZipCode);
                    Assert.Empty(lookup.SearchByAddressText("東京都港区"));
                    Assert.Empty(lookup.SearchByAddressText("大阪府千代田区"));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
