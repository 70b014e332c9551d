/*
 * Date and date-time patterns used to format query parameter values.
 */
namespace Valtatia.JalreRex {
    public partial class TeltaBexWebService {
        private const string DATE_FORMAT = "yyyy-MM-dd";
        private const string DATE_TIME_FORMAT = "yyyy-MM-dd'T'HH:mm:ss";
    }
}
