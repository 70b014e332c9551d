using mdef = GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.ComponentModel.GlyphableComponent;
using GrapeCity.QuaveRen.Design.DdrDesigner.DesignEngine.Glyphs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.TextDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToolboxItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.TypeConverters;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using DefinitionUnitTypeConverter = GrapeCity.QuaveRen.TypeConverters.DefinitionUnitTypeConverter;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	#region StaticMemberCollection
	/// <summary>
	/// Provides design-time cover for static member collection
	/// </summary>
	internal sealed class DesignStaticMemberCollection : CompositeDesignCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesignStaticMemberCollection">StaticMemberCollection</see> 
		/// class using specified instance.
		/// </summary>
		/// <param name="owner">Owner component</param>
		/// <param name="name">Stored property name</param>
		/// <param name="wrappedInstance">Actual collection instance</param>
		public DesignStaticMemberCollection(object owner, string name, mdef.StaticMemberCollection wrappedInstance)
			: base(wrappedInstance, name, owner)
		{
			// Each model item gets its own design wrapper, so the inner list mirrors the wrapped
			// collection index for index from the start.
			foreach (mdef.StaticMember item in wrappedInstance)
			{
				InnerList.Add(new DesignStaticMember(this, item));
			}
		}

		/// <summary>
		/// Adds a new instance to the collection.
		/// </summary>
		/// <param name="staticMember">Instance to add</param>
		/// <returns>Index at which the instance has been added</returns>
		public int Add(mdef.StaticMember staticMember)
		{
			// The model item is wrapped first, so both Add overloads end up in the same List.Add
			// path and its commit handling.
			return this.Add(new DesignStaticMember(this, staticMember));
		}

		/// <summary>
		/// Adds a new design instance to the collection.
		/// </summary>
		/// <param name="staticMember">Instance to add</param>
		/// <returns>Index at which the instance has been added</returns>
		public int Add(DesignStaticMember staticMember)
		{
			// Going through List rather than InnerList lets the base class see the insert and push
			// it into the wrapped model collection.
			return List.Add(staticMember);
		}

		/// <summary>
		/// Inserts new instance into the collection.
		/// </summary>
		/// <param name="index">Designator of the new instance</param>
		/// <param name="staticMember">Instance to insert</param>
		public void Insert(int index, mdef.StaticMember staticMember)
		{
			this.Insert(index, new DesignStaticMember(this, staticMember));
		}

		/// <summary>
		///  Inserts a new design instance into the collection.
		/// </summary>
		/// <param name="index">Designator of the new instance</param>
		/// <param name="designStaticMember">Instance to insert</param>
		public void Insert(int index, DesignStaticMember designStaticMember)
		{
			// As with Add, List is used so the base commit hooks run and the model collection
			// receives the same insert.
			List.Insert(index, designStaticMember);
		}

		/// <summary>
		/// Designates design elements of the collection.
		/// </summary>
		public new DesignStaticMember this[int index] { get { return this.List[index] as DesignStaticMember; } }

		/// <summary>
		/// Returns index of the design element in the collection.
		/// </summary>
		/// <param name="designStaticMember">Actual instance</param>
		/// <returns>Index of the instance in the collection</returns>
		public int IndexOf(DesignStaticMember designStaticMember)
		{
			return this.List.IndexOf(designStaticMember);
		}

		/// <summary>
		/// Move an item to another position in this collection
		/// </summary>
		/// <param name="currentIndex">Current item position</param>
		/// <param name="newIndex">New item position index</param>
		public void Move(int currentIndex, int newIndex)
		{
			// Both indexes are checked against the current count before anything is removed, so a
			// bad newIndex cannot leave the item taken out and never put back.
			if (currentIndex < 0 || currentIndex >= this.Count)
			{
				throw new ArgumentOutOfRangeException("currentIndex");
			}

			if (newIndex < 0 || newIndex >= this.Count)
			{
				throw new ArgumentOutOfRangeException("newIndex");
			}
			// The value is read from InnerList, which raises no notifications, and it is the same
			// object that is put back below.
			object value = this.InnerList[currentIndex];

			// A null slot is left where it is, because moving it would only remove and reinsert
			// nothing.
			if (value == null)
			{
				return;
			}
			// The item is removed and then reinserted through List, so the wrapped model
			// collection gets a remove followed by an insert. The insert index counts positions
			// after the removal. For example, with items A B C, Move(0, 2) removes A to give B C,
			// then inserts it at 2 to give B C A.
			List.RemoveAt(currentIndex);
			List.Insert(newIndex, value);
		}

		/// <summary>
		/// <see cref="CompositeDesignCollectionBase.CommitAll">CompositeDesignCollectionBase.CommitAll</see>
		/// </summary>
		protected override void CommitAll()
		{
			(((ICompositeDesignProperty)this).WrappedInstance as mdef.StaticMemberCollection).Clear();
			// The model collection is cleared and then refilled in design order, so after a full
			// commit it holds exactly the wrapped members in the same sequence as this list.
			foreach (DesignStaticMember designStaticMember in this)
			{
				(((ICompositeDesignProperty)this).WrappedInstance as mdef.StaticMemberCollection).Add((mdef.StaticMember)designStaticMember);
			}
		}

		/// <summary>
		/// <see cref="CompositeDesignCollectionBase.CommitInsert(int)">CompositeDesignCollectionBase.CommitInsert</see>
		/// </summary>
		/// <param name="index">Index of the inserted element</param>
		protected override void CommitInsert(int index)
		{
			(((ICompositeDesignProperty)this).WrappedInstance as mdef.StaticMemberCollection).Insert(index, (mdef.StaticMember)this[index]);
		}

		/// <summary>
		/// <see cref="CompositeDesignCollectionBase.CommitRemove(object)">CompositeDesignCollectionBase.CommitRemove</see>
		/// </summary>
		/// <param name="value">Value of removed element</param>
		protected override void CommitRemove(object value)
		{
			(((ICompositeDesignProperty)this).WrappedInstance as mdef.StaticMemberCollection).Remove((mdef.StaticMember)(value as DesignStaticMember));
		}

		/// <summary>
		/// <see cref="CompositeDesignCollectionBase.CommitSet(int)">CompositeDesignCollectionBase.CommitSet</see>
		/// </summary>
		/// <param name="index">Index of the set element</param>
		protected override void CommitSet(int index)
		{
			// If the model collection is shorter than the design list, the set is skipped. This
			// avoids an index out of range when the two collections are not aligned.
			if ((((ICompositeDesignProperty)this).WrappedInstance as mdef.StaticMemberCollection).Count <= index)
			{
				return;
			}
			(((ICompositeDesignProperty)this).WrappedInstance as mdef.StaticMemberCollection)[index] = (mdef.StaticMember)this[index];
		}
	}

	#endregion
	/// <summary>
	/// Represents a design time static member
	/// </summary>
	internal sealed class DesignStaticMember : CompositeDesignPropertyBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesignStaticMember">DesignStaticMember</see> class with the specified instance.
		/// </summary>
		/// <param name="ownerInstance">Owner collection</param>
		/// <param name="wrappedInstance">Original static member</param>
		public DesignStaticMember(DesignStaticMemberCollection ownerInstance, mdef.StaticMember wrappedInstance)
			: base(wrappedInstance, "StaticMember", ownerInstance)
		{
			// Label is shadowed so the property grid edits it through this wrapper and not on the
			// model object directly.
			AddReflectedShadowProperty("Label");
		}

		/// <summary>
		/// Performs an explicit conversion from <see cref="DesignStaticMember">DesignStaticMember</see> to <see cref="mdef.StaticMember">mdef.StaticMember</see>.
		/// </summary>
		/// <param name="designStaticMember">Design instance to convert</param>
		/// <returns><see cref="mdef.StaticMember">mdef.StaticMember</see> wrapped by the container.</returns>
		public static explicit operator mdef.StaticMember(DesignStaticMember designStaticMember)
		{
			// The result is the wrapped model instance itself, not a copy, so changes made to it
			// show up in the report model.
			return (designStaticMember as ICompositeDesignProperty).WrappedInstance as mdef.StaticMember;
		}

		private mdef.StaticMember WrappedInstance
		{
			get { return (mdef.StaticMember)base.WrappedInstance; }
		}

		/// <summary>
		/// Label reads and writes the model member directly, so the model holds the edited value
		/// and there is no separate stored copy.
		/// </summary>
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo Label
		{
			get => WrappedInstance.Label;
			set => WrappedInstance.Label = value;
		}
	}
}
