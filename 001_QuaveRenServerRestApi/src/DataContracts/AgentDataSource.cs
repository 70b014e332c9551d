using QuaveRen.Server.Execution;
using QuaveRen.Server.Licensing;
using QuaveRen.Server.Servicing;
using System;
using System.Collections.Generic;
using System.Linq;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.DataContracts
{
	/// <summary>
	/// Provides agent data.
	/// </summary>
	internal class AgentDataSource
	{
		private readonly IServiceProvider _serviceProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="AgentDataSource"/> class.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		public AgentDataSource( IServiceProvider serviceProvider )
		{
			if ( serviceProvider == null )
				throw new ArgumentNullException( "serviceProvider" );
			_serviceProvider = serviceProvider;
		}

		/// <summary>
		/// The service is fetched from the provider on every access and never cached.
		/// </summary>
		private ILicenseManager LicenseManager
		{
			get { return _serviceProvider.Get<ILicenseManager>(); }
		}

		private IAgentStateProvider AgentStateProvider
		{
			get { return _serviceProvider.Get<IAgentStateProvider>(); }
		}

		/// <summary>
		/// Selects the agent list.
		/// </summary>
		/// <returns>The collection of contracts with agent data.</returns>
		public ICollection<AgentContract> Select()
		{
			return AgentStateProvider.QueryStates().Select( x => new AgentContract( x ) ).ToArray();
		}

		/// <summary>
		/// Activates the agent.
		/// </summary>
		/// <param name="id">The agent identifier.</param>
		public void Activate( string id )
		{
			// The id must be a GUID string. A null or malformed id makes the Guid constructor
			// throw before the licence manager is called.
			LicenseManager.Activate( new Guid( id ) );
		}

		/// <summary>
		/// Deactivates the agent.
		/// </summary>
		/// <param name="id">The agent identifier.</param>
		public void Deactivate( string id )
		{
			// The same GUID parsing applies here, so a bad id fails before the agent is
			// deactivated.
			LicenseManager.Deactivate( new Guid( id ) );
		}
	}
}
