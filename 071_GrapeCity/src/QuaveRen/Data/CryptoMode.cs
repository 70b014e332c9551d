using System.Security.Cryptography;
using System.Web;
using GrapeCity.QuaveRen.Web.Utils;

namespace GrapeCity.QuaveRen.Data
{
    // ReSharper disable once InconsistentNaming
    enum CryptoMode { Rijndael = 0, TripleDes = 1 };
}
