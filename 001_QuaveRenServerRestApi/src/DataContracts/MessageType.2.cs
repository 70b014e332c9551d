 /*
  * Severity of a message: plain message, warning or error.
  */
 namespace QuaveRen.Server.RestApi.DataContracts
{
	internal enum MessageType
	{
		Message,
		Warning,
		Error
	}
}
