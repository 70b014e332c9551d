namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// The integration system an SMS company belongs to ([Companies].[IntegrationSystemTypeID]).
	/// </summary>
	public static class IntegrationSystemCompany
	{
		public enum IntegrationSystemTypeID
		{
			BusinessCentral
		}
	}

	/// <summary>
	/// The kinds of SMS customer relation ([CustomerRelations].[CustomerRelationTypeID]).
	/// </summary>
	public static class CustomerRelation
	{
		public enum CustomerRelationType
		{
			ShippedToID
		}
	}

	/// <summary>
	/// The status of an SMS company ([Company].[CompanyStatus]).
	/// </summary>
	public enum CompanyStatus
	{
		Active
	}
}
