using System;
using QuaveRen.Server.Security;

namespace QuaveRen.Server.RestApi.Handlers
{
	internal partial class ModelEditorApi
	{
		/// <summary>The values the security provider knows of the caller, asked for when a model is validated.</summary>
		private Func<UserContext> GetUserContext()
		{
			return () => _securityProvider.GetUserContext(AuthToken);
		}
	}
}
