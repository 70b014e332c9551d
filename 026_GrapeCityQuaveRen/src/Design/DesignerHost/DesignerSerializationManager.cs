using System;
using GrapeCity.QuaveRen.Design.ArDesigner;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// The serialization manager the section report designer's loader and the project converter's
	/// loader register with their hosts (written from its callers): the framework's manager over the
	/// loader's host services, with a serialization session open from its creation until Terminate.
	/// </summary>
	internal sealed class DesignerSerializationManager : System.ComponentModel.Design.Serialization.DesignerSerializationManager
	{
		private IDisposable _session;

		public DesignerSerializationManager(EndUserDesignerLoader loader) : this(loader.LoaderHost)
		{
		}

		public DesignerSerializationManager(IServiceProvider provider) : base(provider)
		{
			_session = CreateSession();
		}

		/// <summary>
		/// Ends the session: SerializationComplete is raised, so the resource writer finishes its
		/// stream. The session's errors are added to <paramref name="errors"/> when one is given.
		/// </summary>
		internal void Terminate(System.Collections.IList errors)
		{
			if (_session == null)
				return;
			if (errors != null)
				foreach (var error in Errors)
					errors.Add(error);
			_session.Dispose();
			_session = null;
		}
	}
}
