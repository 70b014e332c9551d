/*
 * A style whose name is kept in its own field and can be changed freely.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal sealed class UserStyleData : StyleData
	{
		public UserStyleData(string name, StyleXf styleXf) : base(styleXf)
		{
			this.name = name;
		}

		public override string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		private string name;
	}
}
