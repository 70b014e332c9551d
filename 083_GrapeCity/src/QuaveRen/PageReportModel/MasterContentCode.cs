/*
 * Holds a master code and a child code as an immutable pair, set once by the constructor and read
 * back unchanged.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    public struct MasterContentCode
    {
        readonly string _childCode;
        readonly string _masterCode;

        /// <summary>
        /// Codes are stored without checks; a default instance leaves both null.
        /// </summary>
        public MasterContentCode(string masterCode, string childCode)
        {
            _masterCode = masterCode;
            _childCode = childCode;
        }

        public string MasterCode
        {
            get { return _masterCode; }
        }

        public string ChildCode
        {
            get { return _childCode; }
        }
    }

}
