/*
 * Plans and applies image redaction through one of two strategies chosen by CopyImagesOnRedact.
 * Both first walk the operator lists of the pages collected by Run, nested forms included, and
 * sort each image hit into fully covered or partially hit. TryProcess is then called for every
 * image operator during the content rewrite, and Finish runs once afterwards. CopyingStrategy
 * plans one operation per operator and tracks which resource entries other content still uses.
 * ReplacingStrategy decides per image object, either removing it wherever it is drawn or
 * installing one redrawn replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
	internal partial class Redactor
	{
		/// <summary>
		/// Scans from the end down to start, removing entries that equal quad or pass x(quad,
		/// other), and returns false at the first remaining entry that passes x(other, quad).
		/// Removals made before an early return stay made. Example: start 2 on a five-entry list
		/// checks indices 4, 3 and 2 only.
		/// </summary>
		internal static bool RemoveCoveredQuads(Quadrilateral quad, List<Quadrilateral> quads, int start)
		{
			for (int i = quads.Count - 1; i >= start; i--)
			{
				var other = quads[i];
				if (FloatCompare.x(quad, other) || quad == other)
				{
					// The same charbox might appear twice in the list consecutively.
					quads.RemoveAt(i);
				}
				else if (FloatCompare.x(other, quad))
				{
					return false;
				}
			}

			return true;
		}

		abstract class RedactionStrategy
		{
			public abstract bool TryProcess(Redactor redactor, OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op);
			public abstract void Finish(Redactor redactor);

			/// <summary>
			/// Decodes a PdfImage with the operator's fill color, or takes a handler's bitmap,
			/// cloning it when ToGcBitmap reports it isn't owned so later fills don't draw into the
			/// handler's own bitmap. Errors are rethrown unless IgnoreUnreadableObjects is set, in
			/// which case null is returned.
			/// </summary>
			public static GcBitmap LoadBitmap(Redactor redactor, PdfImageObjectBase image, IPdfImageOperator op)
			{
				GcBitmap bitmap = null;
				if (image is PdfImage pdfImage)
				{
					op.Options.GetFillColor(out var color);

					try
					{
						bitmap = pdfImage.GetNativeImage(color, System.Drawing.Color.Transparent);
					}
					catch
					{
						if (!redactor.options.IgnoreUnreadableObjects)
							throw;
					}
				}
				else
				{
					var handler = (PdfImageHandler)image;

					try
					{
						var source = handler.ToGcBitmap(out bool owned);
						if (owned)
						{
							bitmap = source;
						}
						else
						{
							bitmap = source.Clone();
						}
					}
					catch
					{
						if (!redactor.options.IgnoreUnreadableObjects)
							throw;
					}
				}

				return bitmap;
			}
		}

		/// <summary>
		/// Preserves unredacted uses of a shared image by installing new image objects, and edits
		/// an image in place only when nothing else draws it.
		/// </summary>
		class CopyingStrategy : RedactionStrategy
		{
			/// <summary>
			/// Per image object: every resources and name pair through which planned operators draw
			/// it, plus KeepImage, set when the image is also reached through another pair or from
			/// a widget appearance.
			/// </summary>
			class ImageUsage
			{
				public bool KeepImage;
				public XObjectUse FindUse(PageResources resources, PdfName name)
				{
					foreach (var use in this.uses)
					{
						if (use.Resources == resources && use.Name == name)
							return use;
					}

					return null;
				}

				public readonly List<XObjectUse> uses = new List<XObjectUse>();

				public class XObjectUse
				{
					public readonly PageResources Resources;
					public readonly PdfName Name;
					/// <summary>
					/// Count is the number of planned operators drawing through this pair; IsPinned
					/// is set when an unplanned operator draws through it too.
					/// </summary>
					public int Count;
					public bool IsPinned;

					public XObjectUse(PageResources resources, PdfName name)
					{
						this.Resources = resources;
						this.Name = name;
					}
				}
			}

			abstract class ImageOperation
			{
				public readonly ImageUsage usage;
				public abstract bool Apply(Redactor redactor, OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op);

				public ImageOperation(ImageUsage usage)
				{
					this.usage = usage;
				}

				/// <summary>
				/// Removes the operator without advancing index. The resources call is skipped for
				/// a pinned pair, because unredacted content still draws through that name. Returns
				/// true so ProcessOperators records a change.
				/// </summary>
				public static bool RemoveOperator(OperatorList ops, ref int index, IPdfImageOperator op, ImageUsage usage)
				{
					ops.RemoveAt(index);

					PageResources resources = op.Resources;
					PdfName name = op.ImageName;
					ImageUsage.XObjectUse use = usage.FindUse(resources, name);
					if (use != null)
					{
						if (!use.IsPinned)
						{
							resources.j.i(name);
						}
					}

					return true;
				}
			}

			class RemoveImageOperation : ImageOperation
			{
				public RemoveImageOperation(ImageUsage usage) : base(usage)
				{
				}

				public override bool Apply(Redactor redactor, OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op)
				{
					return ImageOperation.RemoveOperator(ops, ref index, op, this.usage);
				}
			}

			class ReplaceImageOperation : ImageOperation
			{
				/// <summary>
				/// Maps page-space quads into the image's unit square; computed when the plan is
				/// made.
				/// </summary>
				public readonly Matrix3x2 InverseMatrix;

				public ReplaceImageOperation(ImageUsage usage, Matrix3x2 inverseMatrix) : base(usage)
				{
					this.InverseMatrix = inverseMatrix;
				}

				/// <summary>
				/// Loads a fresh bitmap for each call and paints the quads through this operator's
				/// own matrix. A missing use or an undecodable image falls back to removal.
				/// </summary>
				public override bool Apply(Redactor redactor, OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op)
				{
					PageResources resources = op.Resources;
					PdfName name = op.ImageName;
					ImageUsage.XObjectUse use = this.usage.FindUse(resources, name);
					if (use != null)
					{
						var bitmap = RedactionStrategy.LoadBitmap(redactor, op.ImageObject, op);
						if (bitmap == null)
							return ImageOperation.RemoveOperator(ops, ref index, op, this.usage);

						using (var graphics = bitmap.CreateGraphics())
						{
							foreach (var item in quads)
							{
								var quad = this.InverseMatrix.Transform(item.Quad);
								quad.Multiply(bitmap.Width, bitmap.Height);
								graphics.FillPolygon(quad, item.Annotation.OverlayFillColor);
							}
						}

						if (op.ImageObject is PdfImageHandler imageHandler)
						{
							// An in-place update needs a handler reached through exactly one pair,
							// used by one operator, not pinned and not kept elsewhere; otherwise
							// changing the shared handler would alter unredacted drawings.
							if (!this.usage.KeepImage && this.usage.uses.Count == 1 && !use.IsPinned && use.Count <= 1)
							{
								// image is simple, used once - set it directly

								imageHandler.Image = bitmap;
								index++;

								return true;
							}
						}

						var handler = redactor.doc.ImageHandlers.GetImageHandler(bitmap);
						// With a single unpinned use, the operator keeps its name, and the
						// resources call pairs that name with the new handler; the original image
						// object is not modified.
						if (!use.IsPinned && use.Count <= 1)
						{
							// remove old image, add new

							resources.j.k(name, handler);
							index++;

							return true;
						}

						// Otherwise the operator moves to the new handler under a fresh name, so
						// other operators on the old name still draw the original. Example: one
						// image drawn twice under one name has Count 2, so each operator gets its
						// own name and redrawn copy.
						var newName = resources.AddXObject(handler);
						op.ImageName = newName;
						op.ImageObject = handler;

						if (!use.IsPinned)
						{
							resources.j.i(name);
						}

						resources.j.k(newName, handler);

						index++;
						return true;
					}

					return ImageOperation.RemoveOperator(ops, ref index, op, this.usage);
				}
			}

			/// <summary>
			/// Operations are assigned for every image hit first. Then all document pages,
			/// annotation form resources and widget appearances are scanned to pin pairs or set
			/// KeepImage. GetPageState here also creates states for pages without regions, which
			/// Run later skips because their region lists are empty.
			/// </summary>
			public static CopyingStrategy Create(Redactor redactor)
			{
				var strategy = new CopyingStrategy();

				// 1. collect unique image objects for all redacted pages

				foreach (var state in redactor.pageStates.Values)
				{
					if (state.Regions.Count >= 0)
					{
						strategy.CollectImages(redactor, state, null, state.Operators, state.Quads);
					}
				}

				// 2. mark images that are also used outside of the redacted areas

				var visitedForms = new HashSet<FormXObject>();
				foreach (var page in redactor.doc.Pages)
				{
					var state = redactor.GetPageState(page);

					strategy.MarkUsedImages(redactor, state.Operators);

					var transform = page.GetUserToDeviceMatrix(72, 72);
					foreach (var annotation in page.Annotations)
					{
						annotation.ForEachResource((name, form) =>
						{
							if (visitedForms.Add(form))
							{
								using (var stream = form.GetStream())
								{
									if (stream != null)
									{
										page.ac(annotation, form, transform, out var matrix, out var resources);
										var ops = OperatorList.BuildOperators(new ContentStreamParser2(redactor.doc, stream, true, resources), matrix, resources, ErrorMode.b,
											null, false);
										strategy.MarkUsedImages(redactor, ops);
									}
								}
							}

							return true;
						});
						// Setting KeepImage blocks the in-place handler update for an image that a
						// widget appearance also shows.
						if (annotation is WidgetAnnotation widget)
						{
							widget.ForEachAppearance((dict, name, xobject) =>
							{
								PdfImageObjectBase image = xobject as PdfImageObjectBase;
								if (image != null)
								{
									//find image handlers used by widget annotations

									if (strategy.usages.TryGetValue(image, out var usage))
									{
										usage.KeepImage = true;
									}
								}

								return true;
							});
						}
					}
				}

				return strategy;
			}

			readonly Dictionary<PdfImageObjectBase, ImageUsage> usages = new Dictionary<PdfImageObjectBase, ImageUsage>();
			private ImageUsage GetUsage(PdfImageObjectBase image)
			{
				if (this.usages.TryGetValue(image, out var usage))
					return usage;
				usage = new ImageUsage();
				this.usages.Add(image, usage);
				return usage;
			}

			/// <summary>
			/// Keyed by operator instance, so TryProcess acts only on operators seen during
			/// planning; any other returns false and is left alone.
			/// </summary>
			readonly Dictionary<IPdfImageOperator, ImageOperation> operations = new Dictionary<IPdfImageOperator, ImageOperation>();

			public override bool TryProcess(Redactor redactor, OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op)
			{
				if (this.operations.TryGetValue(op, out var operation))
				{
					return operation.Apply(redactor, ops, quads, ref index, op);
				}

				return false;
			}

			/// <summary>
			/// Nothing remains here, because every change happens in Apply during the content
			/// rewrite.
			/// </summary>
			public override void Finish(Redactor redactor)
			{
			}

			/// <summary>
			/// For an unplanned image operator that draws a planned image, a matching pair is
			/// pinned and any other pair sets KeepImage. Nested forms are scanned recursively.
			/// </summary>
			private void MarkUsedImages(Redactor redactor, OperatorList ops)
			{
				for (int i = 0; i < ops.Count; i++)
				{
					var item = ops[i];

					if (item is IPdfImageOperator imageOp)
					{
						if (this.operations.ContainsKey(imageOp))
							continue;

						if (imageOp.ImageObject == null || !this.usages.TryGetValue(imageOp.ImageObject, out var usage))
							continue; // not a redacted image

						var resources = imageOp.Resources;
						var name = imageOp.ImageName;

						var use = usage.FindUse(resources, name);
						if (use != null)
						{
							use.IsPinned = true;
							continue;
						}

						usage.KeepImage = true;
					}
					else if (item is DoFormXObject doForm)
					{
						this.MarkUsedImages(redactor, doForm.Operators);
					}
				}
			}

			/// <summary>
			/// Sorts each image operator by its bounds: covered gets removal, intersected gets
			/// replacement with an inverse matrix. Images of at most 1x1 pixel or with a singular
			/// matrix are removed instead. Each planned operator adds one to Count on its pair, and
			/// form operators are searched recursively with the same quads.
			/// </summary>
			private void CollectImages(Redactor redactor, PageRedactState state, FormXObject form, OperatorList ops, List<AnnotatedQuad> quads)
			{
				for (int i = 0; i < ops.Count; i++)
				{
					var item = ops[i];

					if (item is IPdfImageOperator imageOp)
					{
						PdfImageObjectBase image = imageOp.ImageObject;
						if (image == null)
							continue; // not an image

						imageOp.GetBoundsEx(out var bounds);

						ImageUsage usage = null;
						if (redactor.IsQuadCovered(quads, bounds))
						{ // remove image
							usage = this.GetUsage(image);
							this.operations.Add(imageOp, new RemoveImageOperation(usage));
						}
						else if (redactor.IntersectsQuad(quads, bounds))
						{ // replace with clip
							usage = this.GetUsage(image);

							if (image.Width <= 1 && image.Height <= 1)
							{
								this.operations.Add(imageOp, new RemoveImageOperation(usage));
							}
							else
							{
								var matrix = Matrix3x2.Multiply(
									ContentStreamRenderer.FlipMatrix,
									imageOp.Matrix);
								if (!Matrix3x2.Invert(matrix, out matrix))
								{
									this.operations.Add(imageOp, new RemoveImageOperation(usage));
								}
								else
								{
									this.operations.Add(imageOp, new ReplaceImageOperation(usage, matrix));
								}
							}
						}

						if (usage != null)
						{
							PageResources resources = imageOp.Resources;
							PdfName name = imageOp.ImageName;

							var use = usage.FindUse(resources, name);
							if (use == null)
							{
								use = new ImageUsage.XObjectUse(resources, name);
								usage.uses.Add(use);
							}

							use.Count++;
						}
					}
					else if (item is DoFormXObject doForm)
					{
						this.CollectImages(redactor, state, doForm.FormXObject, doForm.Operators, quads);
					}
				}
			}
		}

		/// <summary>
		/// Decisions are made per image object, not per operator, and then applied to every
		/// operator that draws that object.
		/// </summary>
		class ReplacingStrategy : RedactionStrategy
		{
			public class FormContext
			{
				public readonly PageRedactState Page;
				public readonly FormXObject Form;
				public readonly OperatorList Operators;

				public FormContext(PageRedactState page, FormXObject form, OperatorList operators)
				{
					this.Page = page;
					this.Form = form;
					this.Operators = operators;
				}
			}

			public class PendingImageOperator
			{
				public readonly IPdfImageOperator Operator;
				public readonly int Index;
				public readonly FormContext Context;

				public PendingImageOperator(IPdfImageOperator op, int index, FormContext context)
				{
					this.Operator = op;
					this.Index = index;
					this.Context = context;
				}
			}

			/// <summary>
			/// One context per operator list, shared by all pending operators found in that list.
			/// </summary>
			readonly Dictionary<OperatorList, FormContext> formContexts = new Dictionary<OperatorList, FormContext>();
			/// <summary>
			/// Collects the hits of one image object. occurrences holds hits that force removal,
			/// and transformed holds partial hits with inverse matrices that can be redrawn. Once
			/// any removal is recorded, every partial hit is promoted, so the image is removed
			/// wherever it is drawn, pages without redactions included.
			/// </summary>
			public class ImageGroup
			{
				public readonly PdfImageObjectBase Image;
				public PdfImageHandler Replacement;
				readonly Dictionary<IPdfImageOperator, PendingImageOperator> occurrences = new Dictionary<IPdfImageOperator, PendingImageOperator>();
				readonly Dictionary<IPdfImageOperator, TransformedOccurrence> transformed = new Dictionary<IPdfImageOperator, TransformedOccurrence>();
				class TransformedOccurrence
				{
					public readonly PendingImageOperator Occurrence;
					public readonly Matrix3x2 Matrix;

					public TransformedOccurrence(PendingImageOperator occurrence, Matrix3x2 matrix)
					{
						this.Occurrence = occurrence;
						this.Matrix = matrix;
					}
				}

				public ImageGroup(PdfImageObjectBase image)
				{
					this.Image = image;
				}

				/// <summary>
				/// Moves every partial hit into occurrences and empties transformed.
				/// </summary>
				void PromoteTransformed()
				{
					foreach (var item in this.transformed.Values)
					{
						this.occurrences.Add(item.Occurrence.Operator, item.Occurrence);
					}

					this.transformed.Clear();
				}
				public bool HasOccurrences() => this.occurrences.Count > 0;
				/// <summary>
				/// A removal promotes all earlier partial hits; later partial hits go through
				/// AddOccurrence, because CollectImages checks HasOccurrences first.
				/// </summary>
				public void AddOccurrence(PendingImageOperator occurrence)
				{
					this.occurrences.Add(occurrence.Operator, occurrence);
					if (this.transformed.Count > 0)
						this.PromoteTransformed();
				}
				public void AddTransformed(PendingImageOperator occurrence, Matrix3x2 matrix)
				{
					var item = new TransformedOccurrence(occurrence, matrix);
					this.transformed.Add(occurrence.Operator, item);
				}
				/// <summary>
				/// Runs only while partial hits remain. The image is loaded once, through the first
				/// hit's operator, and each hit's page quads are painted through that hit's matrix,
				/// so every placement's redaction lands in one bitmap. A handler is updated in
				/// place and Replacement stays null; other image kinds get a new handler in
				/// Replacement. A null load promotes the hits, so the image is removed.
				/// </summary>
				public void RenderReplacement(Redactor redactor)
				{
					if (this.transformed.Count > 0)
					{
						var bitmap = RedactionStrategy.LoadBitmap(redactor, this.Image, this.transformed.First().Key);
						if (bitmap == null)
						{
							this.PromoteTransformed();
							return;
						}

						using (var graphics = bitmap.CreateGraphics())
						{
							foreach (var item in this.transformed.Values)
							{
								foreach (var quad in item.Occurrence.Context.Page.Quads)
								{
									var transformedQuad = item.Matrix.Transform(quad.Quad);
									transformedQuad.Multiply(bitmap.Width, bitmap.Height);
									graphics.FillPolygon(transformedQuad, quad.Annotation.OverlayFillColor);
								}
							}
						}
						if (this.Image is PdfImageHandler handler)
						{
							handler.Image = bitmap;
						}
						else
						{
							this.Replacement = redactor.doc.ImageHandlers.GetImageHandler(bitmap);
						}
					}
				}

				/// <summary>
				/// A removal deletes the name from the appearance dictionary, and a replacement is
				/// set under that name; after an in-place handler update neither is needed.
				/// </summary>
				public void ApplyReplacement(IPdfDict dict, PdfName name, PdfImageObjectBase image)
				{
					if (this.occurrences.Count > 0)
					{
						//remove
						dict.Remove(name);
						return;
					}

					if (this.Replacement != null)
					{
						//replace
						dict.Set(name, this.Replacement);
						return;
					}
				}

				/// <summary>
				/// A removal leaves index on the next operator. Otherwise the operator is pointed
				/// at Replacement when one exists and index advances; after an in-place update the
				/// operator stays as it is.
				/// </summary>
				public void ReplaceOperator(OperatorList ops, ref int index, IPdfImageOperator op)
				{
					if (this.occurrences.Count > 0)
					{
						//remove
						ops.RemoveAt(index);
						op.Resources.j.j(this.Image);
						return;
					}

					if (this.Replacement != null)
					{
						//replace
						var original = op.ImageObject;
						op.ImageObject = this.Replacement;
						op.Resources.j.l(original, this.Replacement);
					}

					index++;
				}
			}

			readonly Dictionary<PdfImageObjectBase, ImageGroup> groups = new Dictionary<PdfImageObjectBase, ImageGroup>();

			/// <summary>
			/// All groups are complete before any replacement is rendered, so a removal found on a
			/// later page still overrides partial hits on earlier pages.
			/// </summary>
			public static ReplacingStrategy Create(Redactor redactor)
			{
				var strategy = new ReplacingStrategy();
				foreach (var state in redactor.pageStates.Values)
				{
					if (state.Regions.Count > 0)
					{
						strategy.CollectImages(redactor, state, null, state.Operators, state.Quads);
					}
				}

				foreach (var group in strategy.groups.Values)
				{
					group.RenderReplacement(redactor);
				}

				return strategy;
			}

			/// <summary>
			/// Handles every operator that draws a grouped image, not only those seen during
			/// collection.
			/// </summary>
			public override bool TryProcess(Redactor redactor, OperatorList ops, List<AnnotatedQuad> quads, ref int index, IPdfImageOperator op)
			{
				if (op.ImageObject != null && this.groups.TryGetValue(op.ImageObject, out var group))
				{
					group.ReplaceOperator(ops, ref index, op);
					return true;
				}

				return false;
			}

			PendingImageOperator GetPendingOperator(IPdfImageOperator op, PageRedactState state, FormXObject form, OperatorList ops, int index)
			{
				if (!this.formContexts.TryGetValue(ops, out var context))
				{
					context = new FormContext(state, form, ops);
					this.formContexts.Add(ops, context);
				}

				var pending = new PendingImageOperator(op, index, context);
				return pending;
			}

			/// <summary>
			/// Applies the group decisions to one operator list. Handled image operators skip the
			/// shared increment, because ReplaceOperator already set index. Forms are visited once
			/// through visitedForms and their operators written back when they changed; the return
			/// value reflects only this list's own operators.
			/// </summary>
			bool ReplaceImages(PageRedactState state, HashSet<FormXObject> visitedForms, OperatorList ops)
			{
				// 1. search for and dispatch modified images

				bool changed = false;
				int index = 0;

				while (index < ops.Count)
				{
					var item = ops[index];

					if (item is IPdfImageOperator imageOp)
					{
						if (imageOp.ImageObject != null && this.groups.TryGetValue(imageOp.ImageObject, out var group))
						{
							group.ReplaceOperator(ops, ref index, imageOp);
							changed = true;
							continue;
						}
					}
					else if (item is DoFormXObject doForm)
					{
						var form = doForm.FormXObject;
						if (visitedForms.Add(form) && this.ReplaceImages(state, visitedForms, doForm.Operators))
						{
							form.SetOperators(doForm.Operators);
						}
					}

					index++;
				}

				return changed;
			}

			public override void Finish(Redactor redactor)
			{
				var visitedForms = new HashSet<FormXObject>();
				foreach (var page in redactor.doc.Pages)
				{
					var state = redactor.GetPageState(page);
					// Pages with regions were already rewritten through TryProcess, so only pages
					// without regions are scanned here; visitedForms keeps any form from being
					// processed twice within Finish.
					if (state.Regions.Count <= 0 && this.ReplaceImages(state, visitedForms, state.Operators))
					{
						state.Page.SetContent(state.Operators);
					}

					var transform = page.GetUserToDeviceMatrix(72, 72);
					foreach (var annotation in page.Annotations)
					{
						annotation.ForEachResource((name, form) =>
						{
							if (visitedForms.Add(form))
							{
								using (var stream = form.GetStream())
								{
									if (stream != null)
									{
										page.ac(annotation, form, transform, out var matrix, out var resources);
										var ops = OperatorList.BuildOperators(new ContentStreamParser2(redactor.doc, stream, true, resources), matrix, resources, ErrorMode.b,
											null, false);
										// Annotation forms are parsed fresh and written back only
										// when an image in them changed.
										if (this.ReplaceImages(null, visitedForms, ops))
										{
											form.SetOperators(ops);
										}
									}
								}
							}

							return true;
						});
						if (annotation is WidgetAnnotation widget)
						{
							// Widget appearance entries that name a grouped image are removed or
							// replaced directly in their dictionary.
							widget.ForEachAppearance((dict, name, xobject) =>
							{
								if (xobject is PdfImageObjectBase image)
								{
									//find image handlers used by widget annotations

									if (this.groups.TryGetValue(image, out var group))
									{
										group.ApplyReplacement(dict, name, image);
									}
								}

								return true;
							});
						}
					}
				}
			}

			/// <summary>
			/// A covered hit records a removal. A partial hit records a transformed entry, except
			/// when the group already has removals, the image is at most 1x1 pixel, or the matrix
			/// can't be inverted; each of these records a removal. Forms are searched recursively
			/// with the page's quads.
			/// </summary>
			private void CollectImages(Redactor redactor, PageRedactState state, FormXObject form, OperatorList ops, List<AnnotatedQuad> quads)
			{
				for (int i = 0; i < ops.Count; i++)
				{
					var item = ops[i];

					if (item is IPdfImageOperator imageOp)
					{
						PdfImageObjectBase image = imageOp.ImageObject;
						if (image == null)
							continue; // not an image

						imageOp.GetBoundsEx(out var bounds);

						if (redactor.IsQuadCovered(quads, bounds))
						{ // remove image
							var group = this.GetGroup(image);

							var pending = this.GetPendingOperator(imageOp, state, form, ops, i);
							group.AddOccurrence(pending);
						}
						else if (redactor.IntersectsQuad(quads, bounds))
						{ // replace with clip
							var group = this.GetGroup(image);

							var pending = this.GetPendingOperator(imageOp, state, form, ops, i);

							if (group.HasOccurrences())
							{
								group.AddOccurrence(pending);
							}
							else if (image.Width <= 1 && image.Height <= 1)
							{
								group.AddOccurrence(pending);
							}
							else
							{
								var matrix = Matrix3x2.Multiply(
									ContentStreamRenderer.FlipMatrix,
									imageOp.Matrix);
								if (!Matrix3x2.Invert(matrix, out matrix))
								{
									group.AddOccurrence(pending);
								}
								else
								{
									group.AddTransformed(pending, matrix);
								}
							}
						}
					}
					else if (item is DoFormXObject doForm)
					{
						this.CollectImages(redactor, state, doForm.FormXObject, doForm.Operators, quads);
					}
				}
			}

			/// <summary>
			/// One group per image object, so every placement of the same image shares one
			/// decision.
			/// </summary>
			private ImageGroup GetGroup(PdfImageObjectBase image)
			{
				if (this.groups.TryGetValue(image, out var group))
					return group;
				group = new ImageGroup(image);
				this.groups.Add(image, group);
				return group;
			}
		}
	}
}
