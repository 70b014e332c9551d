/*
 * Base for helper objects tied to an IElement owner. Host walks from the owner up the Parent chain
 * and returns the first ElementContainerControl it finds, or null if there is none.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
	/// <summary>
	/// 【可见元素】的辅助元素
	/// </summary>
	internal abstract class Assistant
	{
		/// <summary>
		/// 构造
		/// </summary>
		public Assistant(IElement owner)
		{
			_owner = owner;
		}

		private IElement _owner;

		/// <summary>
		/// 【辅助元素】的【父元素】
		/// </summary>
		public IElement Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// 父元素中的 ElementContainerControl 对象
		/// </summary>
		protected ElementContainerControl Host
		{
			get
			{
				// The owner itself is checked first, so an owner that is an
				// ElementContainerControl is its own host.
				for (IElement owner = Owner; owner != null; owner = owner.Parent)
				{
					if (owner is ElementContainerControl) return owner as ElementContainerControl;
				}
				return null;
			}
		}
	}
}
