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
            byte[] text = Encoding.UTF8.GetBytes("1\n0\n1\n13,東京都,ﾄｳｷｮｳﾄ\n1\n100\n0\n");
            byte[] rows = Encoding.UTF8.GetBytes(Rows);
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
    }
}
