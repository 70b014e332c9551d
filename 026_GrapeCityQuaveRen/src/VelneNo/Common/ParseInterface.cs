using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace VelneNo.Common
{
	#region INotifier
	/// <summary>
	/// Notification has the EventHandler signature, so it can be attached to such an event as a
	/// method group.
	/// </summary>
	internal interface INotifier
	{
		void Notification(object sender, EventArgs e);
	}
	#endregion

	#region IControl
	/// <summary>
	/// Every member matches one on Control, so a Control subclass fulfils this interface with what
	/// it inherits.
	/// </summary>
	internal interface IControl
	{
		Graphics CreateGraphics();
		bool CanFocus { get; }

		void Invalidate();
		void Invalidate(Rectangle rect);
		void Invalidate(Region region);
		void Invalidate(Region region, bool invalidateChildren);
		void Refresh();

		Point PointToClient(Point p);
		Point PointToScreen(Point p);

		/// <summary>
		/// Try to focus the control.
		/// </summary>
		bool Focus();
		Form FindForm();

		void BringToFront();

		DockStyle Dock { get; set; }
		bool Visible{ get; set; }
		Point Location { get; set; }
		int Left { get; set; }
		int Top { get; set; }
		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		int Width { get; set; }

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		int Height { get; set; }

		/// <summary>
		/// Gets or sets the bound rect .
		/// </summary>
		Rectangle Bounds { get; set; }

		/// <summary>
		/// Gets the client rectangle.
		/// </summary>
		Rectangle ClientRectangle { get; }

		/// <summary>
		/// Gets or sets the forecolor.
		/// </summary>
		Color ForeColor { get; set; }

		/// <summary>
		/// Gets or sets the backcolor.
		/// </summary>
		Color BackColor { get; set; }

		/// <summary>
		/// Gets or sets the backgroundimage.
		/// </summary>
		Image BackgroundImage { get; set; }

		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		Font Font { get; set; }

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		Control Parent { get; set; }

		bool Focused { get; }
		bool Enabled { get; set; }

		event EventHandler Click;
		/// <summary>
		/// Gets the handle of the control.
		/// </summary>
		IntPtr Handle { get; }

		bool IsHandleCreated { get; }
		bool Created { get; }
		ContextMenuStrip ContextMenuStrip { get; set; }
	}
	#endregion

	#region IRange
	/// <summary>
	/// Ranges are mutable; take a Clone before keeping a range its owner may still change.
	/// </summary>
	internal interface IRange : ICloneable
	{
		Point StartPoint { get; set; }
		Point EndPoint { get; set; }
		Size Size { get; set; }
		bool IsEmpty { get; }
	}
	#endregion

	#region IRangeList
	internal interface IRangeList : ISortList<IRange>
	{
		bool UpdatePosition(IRange range, int x, int y, int deltaX, int deltaY);
	}
	#endregion
	
	#region ISortList
	/// <summary>
	/// Sort and the Find methods each take a comparer; search with the same comparer the list was
	/// sorted by.
	/// </summary>
	internal interface ISortList<T> : IList<T>
	{

		bool FindExact(T obj, out int index, IComparer<T> comparer);
		bool FindFirst(T obj, out int index, IComparer<T> comparer);
		bool FindLast(T obj, out int index, IComparer<T> comparer);

		/// <summary>
		/// These overloads compare an object key of any type against the items, not only a T.
		/// </summary>
		bool FindExact(object obj, out int index, IComparer comparer);
		bool FindFirst(object obj, out int index, IComparer comparer);
		bool FindLast(object obj, out int index, IComparer comparer);
		void Sort(IComparer<T> comparer);
	}
	#endregion	

	#region ISortRange
	/// <summary>
	/// A sort range is itself a range and also holds child ranges, so ranges can nest.
	/// </summary>
	internal interface ISortRange : IRange
	{
		void Clear();
		bool Contains(IRange range);
		int Add(ISortRange range);
		void GetRanges(IList<IRange> ranges);
		IRange Range { get; }
		ISortList<IRange> Ranges { get; }
		int Index { get; }

		bool BlockDeleting(Rectangle rect, IRangeList list, IComparer<IRange> comparer);
		bool PositionChanged(int x, int y, int deltaX, int deltaY, IRangeList list, IComparer<IRange> comparer);
	}
	#endregion

	#region IUpdate
	/// <summary>
	/// BeginUpdate and EndUpdate return an int and UpdateCount exposes a count, so calls can nest;
	/// pair every Begin with an End.
	/// </summary>
	internal interface IUpdate
	{
		int BeginUpdate();
		int EndUpdate();
		int UpdateCount { get; }

		/// <summary>
		/// DisableUpdate and EnableUpdate also return an int and must be paired the same way.
		/// </summary>
		int DisableUpdate();
		int EnableUpdate();
		void Update();
	}
	#endregion

	#region INotify
	/// <summary>
	/// A notifier added with AddNotifier stays registered until RemoveNotifier is called.
	/// </summary>
	internal interface INotify:IUpdate
	{
		void AddNotifier(INotifier sender);
		void RemoveNotifier(INotifier sender);
		void Notify();
	}
	#endregion

	#region ISerializationInfo
	/// <summary>
	/// Load runs first; FixupReferences then links the loaded data to its owner.
	/// </summary>
	internal interface ISerializationInfo
	{
		void Load();
		void FixupReferences(object owner);
	}
	#endregion

}
