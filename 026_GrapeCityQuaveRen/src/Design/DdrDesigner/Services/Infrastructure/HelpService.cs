using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	public sealed class HelpService
	{
		private readonly IServiceProvider serviceProvider;

		/// <summary>
		/// Initializes a new instance of the HelpService class.
		/// </summary>
		public HelpService(IServiceProvider serviceProvider)
		{
			// The provider is only stored here. This class does no other work with it.
			this.serviceProvider = serviceProvider;
		}
	}

}
