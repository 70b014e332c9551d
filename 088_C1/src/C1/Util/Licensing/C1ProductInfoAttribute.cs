/*
 * Declares an assembly- or class-level marker that carries a product code and GUID pair, and reads
 * every such marker applied to the currently executing assembly.
 */
namespace C1.Util.Licensing
{
	using System;

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal class C1ProductInfoAttribute : Attribute
	{
		#region Private Fields (2) 

		private string _productCode;
		private string _productGUID;

		#endregion Private Fields 

		#region Constructors (1) 

		public C1ProductInfoAttribute(string productCode, string productGUID)
		{
			this._productCode = productCode;
			this._productGUID = productGUID;
		}

		#endregion Constructors 

		#region Public Properties (2) 

		public string ProductCode
		{
			get { return this._productCode; }
		}

		public string ProductGUID
		{
			get { return this._productGUID; }
		}

		#endregion Public Properties 

		#region Public Methods (1) 

		/// <summary>
		/// Reads only attributes placed on the assembly itself, not those on its classes. An
		/// assembly with no markers yields an empty array.
		/// </summary>
		public static C1ProductInfoAttribute[] GetProductInfoAttributes()
		{
			object[] stuff =
				System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (C1ProductInfoAttribute), false);
			return stuff as C1ProductInfoAttribute[];
		}

		#endregion Public Methods 
	}
}
