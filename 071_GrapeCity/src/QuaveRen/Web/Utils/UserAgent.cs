/*
 * Classifies the browser as one of three kinds: Firefox, IE or Unknown.
 */
using GrapeCity.QuaveRen.Web.Models;
using GrapeCity.QuaveRen.Web.Runtimes;
using System.Web;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Web.Utils
{
    internal enum UserAgent { Firefox, IE, Unknown }
}
