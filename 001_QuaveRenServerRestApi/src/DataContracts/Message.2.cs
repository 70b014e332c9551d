/*
 * Value type holding one message's text, code, kind and data strings; a default instance has all
 * of its strings null.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal struct Message
    {
        #region Public Properties

        public string Text { get; set; }

        public string Code { get; set; }

        public MessageType MessageType { get; set; }

        public string[] Data { get; set; }

        #endregion
    }
}
