/*
 * Presents a sort definition in the property grid with its expression, its direction and a
 * read-only name such as SortExpression4. Names come from a static counter shared by every
 * SortingDesigner. The counter is raised atomically on each construction and lowered on Dispose
 * only when the disposed designer holds the latest number. SortingCollection wraps a list of
 * sorts, and SortExpressionsCollectionEditor captions its items by name.
 */
using System;
using System.ComponentModel;
using System.Threading;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class SortingDesigner : ItemDesignerBase, IItemDesigner<SortBy>
	{
		private static int _id;

		public SortingDesigner(SortBy item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			Component = item;

			#region Data

			AddProperty(item, x => x.SortExpression, Categories.Data,
				new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)),
				new DisplayNameAttribute(CommonResources.PropertySortExpression)
			);
			AddProperty(item, x => x.Direction, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertySortOrder)
			);

			#endregion

			// With designers 1 to 3 alive, disposing number 3 drops the counter to 2, so the next
			// designer is again SortExpression3; disposing number 2 instead leaves the counter at
			// 3.
			Name = $"SortExpression{Interlocked.Increment(ref _id)}";
			AddProperty(this, x => x.Name, Categories.Data);
		}

		public override void Dispose()
		{
			// The guard makes repeated Dispose calls lower the shared counter only once. Only the
			// designer holding the latest number lowers it, so no live designer's name is given again.
			if (_disposed)
				return;
			if (Name == $"SortExpression{_id}")
				Interlocked.Decrement(ref _id);
			base.Dispose();
			// The flag is set only after base.Dispose returns, so if that call throws, a later
			// call repeats the counter check.
			_disposed = true;
		}

		#region IRdlExpressionClient region

		[ReadOnly (true)]
		public string Name { get; }

		public SortBy Component { get; private set; }

		private bool _disposed;

		#endregion
	}

	internal sealed class SortingCollection : DesignCollection<SortBy, SortingDesigner>
	{
		public SortingCollection(System.Collections.Generic.IList<SortBy> collection)
		{
			Initialize(collection);
		}
	}

	internal sealed class SortExpressionsCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public SortExpressionsCollectionEditor(Type type)
			: base(type) {}

		protected override string GetDisplayText(object value)
		{
			return ((SortingDesigner) value).Name;
		}
	}
}
