using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Creates the boxes of a run of content nodes: the start node and its following siblings,
	/// each through LayoutBox.Create; nodes that make no box are skipped. For an element with no
	/// content (emptyContent), the run holds no box. Reset starts the run over with new boxes.
	/// </summary>
	internal sealed class BoxEnumerator : IEnumerator<LayoutBox>
	{
		private readonly XmlNode _start;
		private readonly ContainerBox _container;
		private readonly bool _emptyContent;
		private readonly RenderContext2 _context;
		private XmlNode _next;

		private BoxEnumerator(XmlNode start, ContainerBox container, bool emptyContent, RenderContext2 context)
		{
			_start = start;
			_container = container;
			_emptyContent = emptyContent;
			_context = context;
			Reset();
		}

		public static BoxEnumerator Create(XmlNode start, ContainerBox container, bool emptyContent, RenderContext2 context) =>
			new BoxEnumerator(start, container, emptyContent, context);

		public LayoutBox Current { get; private set; }

		object IEnumerator.Current => Current;

		public bool MoveNext()
		{
			while (_next != null)
			{
				var node = _next;
				_next = node.NextSibling;
				var box = LayoutBox.Create(ContentRange2.Create(node), _container, _context);
				if (box != null)
				{
					Current = box;
					return true;
				}
			}
			Current = null;
			return false;
		}

		public void Reset()
		{
			_next = _emptyContent ? null : _start;
			Current = null;
		}

		public void Dispose()
		{
		}
	}
}
