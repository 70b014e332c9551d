/*
 * Event data for a tool click and for a group change; both expose the item's text and return an
 * empty string when no item was given.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	public sealed class ToolClickEventArgs : EventArgs
	{
		private readonly Tool _tool;
		private readonly int _clicks;

		internal ToolClickEventArgs(Tool tool, int numberClicks)
		{
			_tool = tool;
			_clicks = numberClicks;
		}

		public int Clicks
		{
			get{return _clicks;}
		}
		public string ToolText
		{
			get
			{
				if( _tool != null )
					return _tool.Text;
				return String.Empty;
			}
		}
		/// <summary>
		/// Tool is internal, so outside handlers see only the click count and the text.
		/// </summary>
		internal Tool Tool
		{
			get{return _tool;}
		}
	}
	public sealed class GroupChangedEventArgs : EventArgs
	{
		private readonly Group _group;

		internal GroupChangedEventArgs(Group group)
		{
			_group = group;
		}
		public string Group
		{
			get
			{
				if( _group != null )
					return _group.Text;
				return String.Empty;
			}
		}
	}
}
