/*
 * Event data pairing a page with the action applied to it; equality and hashing use only the
 * action, so two instances with different pages but the same action compare equal.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document
{
	internal sealed class PagesChangedEventArgs : EventArgs
	{
		private readonly Page _page;

		private readonly PagesAction _action;

		public Page Page => _page;

		public PagesAction Action => _action;

		public PagesChangedEventArgs(Page page, PagesAction action)
		{
			_page = page;
			_action = action;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return _action == ((PagesChangedEventArgs)obj).Action;
		}

		public override int GetHashCode()
		{
			return (int)_action;
		}
	}
}
