using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using DrawingP = System.Drawing;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// This class is used to render glyphs for containers such as Section
	/// </summary>
	public class ContainerGlyph : Glyph, IDisposable
	{
		/// <summary>
		/// Creates an instance of <see cref="ContainerGlyph"/>.
		/// </summary>
		/// <param name="behavior">Behavior.</param>
		/// <param name="designer">Designer.</param>
		/// <param name="adapter">Container component.</param>
		public ContainerGlyph(Behavior behavior, ReportItemDesigner designer, ReportItemContainerAdapter adapter) : base(behavior)
		{
			if (adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}
			if (designer == null)
			{
				throw new ArgumentNullException("designer");
			}

			_designer = designer;
			_adapter = adapter;
		}

		/// <summary>
		/// Is used in rendering selected region.
		/// </summary>
		/// <value>true</value>
		internal override bool CanBeTransparent
		{
			get { return true; }
		}

		/// <summary>
		/// Returns appropriate cursor if <see cref="Glyph.Bounds"/> contains <paramref name="p"/>.
		/// </summary>
		/// <param name="p">Point in question.</param>
		/// <returns>Cursor or null.</returns>
		public override Cursor GetHitTest(Point p)
		{
			// Outside the bounds, null tells the caller this glyph has no cursor for the point.
			if (!Bounds.Contains(p))
				return null;
			return Behavior.Cursor;
		}

		/// <summary>
		/// Renders glyph.
		/// </summary>
		/// <param name="pe">Supplies information for paint event. <see cref="PaintEventArgs"/></param>
		public override void Paint(PaintEventArgs pe)
		{
			if (PaintSelectionOnly(pe))
			{
				return;
			}
			// A transparent container shows the body's design image when the parent chain is
			// transparent; otherwise it shows the brush of the nearest opaque ancestor.
			if (_designer.IsTransparent)
			{
				if (_designer.BodyDesigner.DesignBackgroundImage != null && _designer.IsTransparentParent)
				{
					Utils.FillBackgroundThroughRectangle(pe.Graphics, _designer.BodyDesigner.DesignBackgroundImage,
					_designer.BodyDesigner.ControlGlyph.Bounds, this.Bounds);

				}
				else
				{
					pe.Graphics.FillRectangle(GetParentBrush(), Bounds);
				}
			}
			else
			{
				pe.Graphics.FillRectangle(BackgroundBrush, Bounds);
			}
			if (_designer.ReportDesigner.DrawGrid)
			{
				// Save and restore the graphics state so the translation applied for the grid does
				// not leak into later glyph painting.
				var graphicsState = pe.Graphics.Save();
				try
				{
					// The grid is drawn in glyph-local coordinates, so the origin is moved to the
					// top-left of the glyph bounds first.
					pe.Graphics.TranslateTransform(Bounds.Left, Bounds.Top);
					// The grid covers the whole glyph; the clip limits what is painted.
					Utils.DrawGrid(pe.Graphics, new Rectangle(0, 0,
						Bounds.Width, Bounds.Height),
						_designer.ReportDesigner, Utils.GetBackgroundColor(_designer), _designer.ConversionService,
						Utils.NeedsMajorLines(_designer.Component));
				}
				finally
				{
					pe.Graphics.Restore(graphicsState);
				}
			}
		}

		/// <summary>
		/// Gets brush for the closest parent that is not transparent.
		/// </summary>
		/// <returns>Brush.</returns>
		internal Brush GetParentBrush()
		{
			var parentDesigner = _designer as ReportComponentDesigner;

			// Walks up through transparent parents. A section always ends the walk, even when it
			// is transparent. A null brush falls back to the window color.
			while (parentDesigner != null)
			{
				if (parentDesigner is SectionDesigner)
				{
					return parentDesigner.BackgroundBrush ?? SystemBrushes.Window;
				}
				if (parentDesigner.IsTransparent)
				{
					parentDesigner = parentDesigner.Parent as ReportComponentDesigner;
				}
				else
				{
					return parentDesigner.BackgroundBrush ?? SystemBrushes.Window;
				}
			}
			return SystemBrushes.Window;
		}

		/// <summary>
		/// Gets the designer that this glyph is rendering for.
		/// </summary>
		public override Control ComponentDesigner
		{
			get { return _designer; }
		}

		/// <summary>
		/// Gets report item adapter. Used in child classes.
		/// </summary>
		protected internal virtual ReportItemContainerAdapter Container
		{
			get { return _adapter; }
		}


		/// <summary>
		/// Calls <see cref="Dispose(bool)"/>.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Frees resources and calls <see cref="ReportItemContainerAdapter.Dispose"/> once.
		/// </summary>
		/// <param name="disposing">Signals that the method is called from <see cref="Dispose()"/>.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Guard so the adapter is disposed only once, even if Dispose is called repeatedly.
			if (_isDisposed)
				return;
			_adapter.Dispose();
			_isDisposed = true;
		}

		/// <summary>
		/// Returns glyphs to use when snapping to this glyph. Adds snap glyphs of all children of this glyph.
		/// </summary>
		/// <returns></returns>
		internal override IEnumerable<Glyph> GetAllSnapGlyphs()
		{
			// Without a site or a designer host, children cannot be resolved, so no snap glyphs
			// are returned, not even the base ones.
			var serviceProvider = this.Component != null ? this.Component.Site : null;
			if (serviceProvider == null)
			{
				return Enumerable.Empty<Glyph>();
			}

			var host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				return Enumerable.Empty<Glyph>();
			}

			// Child snap glyphs come first, and this glyph's own snap glyphs are appended after
			// them.
			return Utils.GetItemGlyphs(host, _adapter.ReportItems).SelectMany(g => g.GetAllSnapGlyphs()).Concat(base.GetAllSnapGlyphs());
		}

		/// <summary>
		/// Denotes that glyph has been disposed.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Container object.
		/// </summary>
		private readonly ReportItemContainerAdapter _adapter;

		/// <summary>
		/// Glyph designer.
		/// </summary>
		private readonly ReportItemDesigner _designer;
	}
}
