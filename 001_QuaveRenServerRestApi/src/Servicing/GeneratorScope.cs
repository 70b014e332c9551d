 /*
  * Level a semantic model generator works at: attribute, role or entity.
  */
 namespace QuaveRen.Server.RestApi.Servicing
{
	public enum GeneratorScope
	{
		Attribute,
		Role,
		Entity
	}
}
