/*
 * A list of IScrollingButton items that can copy from another list and add buttons from a name,
 * description and image index.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using System.Collections.Generic;

namespace VelneNo.Editor
{
	internal interface IScrollingButtons : IList<IScrollingButton>
	{
		void Assign(IScrollingButtons source);
		int AddScrollingButton();
		int AddScrollingButton(string name, string description, int imageIndex);
		void Add(IScrollingButton item);
	}
}
