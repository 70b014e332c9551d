/*
 * A value type holding text, a code, a message type and string data; ValidationResult carries an
 * array of these.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    struct Message
    {
        public string Text { get; set; }
        public string Code { get; set; }
        public MessageType MessageType { get; set; }
        public string[] Data { get; set; }
    }

}
