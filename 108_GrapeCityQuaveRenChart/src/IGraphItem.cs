/*
 * Cloneable chart item with dirty and attachable flags and a parent that is set through
 * AttachParent.
 */
using System;

namespace GrapeCity.QuaveRen.Chart
{
	public interface IGraphItem : ICloneable
	{
		bool IsDirty
		{
			get;
			set;
		}

		bool IsAttachable
		{
			get;
			set;
		}

		void AttachParent(IGraphItem parent);

        IGraphItem Parent { get; }
    }
}
