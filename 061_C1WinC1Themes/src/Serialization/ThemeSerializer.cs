/*
 * Reads theme XML into a tree of ThemeItem nodes and upgrades what older format versions left
 * behind. A static table maps XML element names to factory delegates, and the reference hooks turn
 * theme items into their FullName paths and back. ResolveReferences wraps the base resolution in
 * up to three upgrade steps, in order: for documents older than Version11, BackgroundProp nodes
 * are collected before resolution and folded into single background values after it; a loaded
 * C1Theme is merged against C1Theme.Template when one exists; and documents older than Version111
 * get the ribbon action table applied. CheckDocVersion rejects documents outside the range
 * DefaultVersion to CurrentVersion. The default template is built by joining embedded XML
 * resources into one in-memory document and loading it like any other theme.
 */
namespace C1.Win.C1Themes.Serialization
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Linq;
	using System.ComponentModel;
	using System.Drawing;
	using C1.Framework;
	using System.Drawing.Drawing2D;
	using System.Reflection;
	using C1.Win.C1Themes;
	using System.Collections.Generic;
	using C1.Win.C1Themes.Utils;
	using LinearGradientMode = C1.Win.C1Themes.LinearGradientMode;

	/// <summary>
	/// Theme serializes C1Theme component.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeSerializer : Serializer
	{
		#region Common

		/// <summary>
		/// Retrieves list of all linked items including current one.
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		List<ThemeItem> GetLinkedItemsList(ThemeItem src)
		{
			// The list is filled by GetLinkedItems with both flags set to true, and MergeItem only
			// ever reads its Count.
			List<ThemeItem> retVal = new List<ThemeItem>();
			src.GetLinkedItems(retVal, true, true);
			return retVal;
		}

		/// <summary>
		/// Recursively aligns dst's children with src's children by name and returns true when
		/// dst's child list gained, lost or replaced an item. Copying attributes with
		/// AssignAttrsFrom does not by itself count as a change. With forceSync false, dst keeps
		/// children that the template lacks. With forceSync true, dst is made to match the
		/// template's structure: extra children are removed, children of a different type are
		/// replaced by clones, and dst's children are cleared when src has none.
		/// </summary>
		bool MergeItem(ThemeItem dst, ThemeItem src, bool forceSync)
		{
			// When dst has no children, every child of src is new, so each one is cloned in and no
			// name matching is needed.
			if (!dst.HasChildren)
			{
				if (src.HasChildren)
				{
					foreach (ThemeItem item in src.Children)
						dst.Children.AddInt(item.Clone());

					// Returns true only when something was copied. If src has no children either,
					// control falls through to the loops, which do nothing and return false.
					return true;
				}
			}
			else
			{
				// When dst has children but src has none, forceSync drops them all at once.
				// Otherwise the loop below keeps every dst child, because no lookup in src finds a
				// match.
				if (!src.HasChildren)
				{
					if (forceSync)
					{
						dst.Children.ClearInt();
						return true;
					}
				}
			}
			bool changed = false;

			// The index is advanced by hand because RemoveAtInt shifts the next child into slot i.
			// Only the branches that keep or replace the item at i increment it.
			int i = 0;
			while (i < dst.Children.Count)
			{
				ThemeItem dstChild = dst.Children[i];

				// Children are paired by Name, not by position, so a different order in dst and
				// src does not matter.
				ThemeItem srcChild = src.Children.GetItemByPath(dstChild.Name);

				if (srcChild == null)
				{
					if (forceSync)
					{
						// i is not incremented here because the next child now sits at index i.
						dst.Children.RemoveAtInt(i);
						changed = true;
						continue;
					}
					// Without forceSync, a child that exists only in dst is kept and left
					// untouched.
					i++;
					continue;
				}

				// A type mismatch with forceSync set always replaces the child. Without forceSync,
				// the child is replaced only when GetLinkedItemsList(src) is non-empty. Otherwise
				// control falls through, and attributes and children are merged despite the
				// different types.
				if (dstChild.GetType() != srcChild.GetType())
				{
					if (forceSync)
					{
						// The replacement is a clone of the template child, so it is not merged
						// again recursively.
						dst.Children.SetInt(i, srcChild.Clone());
						changed = true;
						i++;
						continue;
					}
					else
					{
						// dstList decides only whether a warning is logged. The replacement
						// happens in both branches.
						List<ThemeItem> dstList = GetLinkedItemsList(dstChild);
						if (GetLinkedItemsList(src).Count > 0)
						{
							if (dstList.Count > 0)
							{
								// The warning is recorded under WarningsCategory, keyed by the
								// child's full name, and names both the old type and the new type.
								AddLog(WarningsCategory, dstChild.FullName, "Type of item [{0}] differs from same item in theme template and both items has linked items, type of item was changed from [{1}] to [{2}].", dstChild.FullName, dstChild.GetType().FullName, srcChild.GetType().FullName);
								dst.Children.SetInt(i, srcChild.Clone());
								changed = true;
								i++;
								continue;
							}
							else
							{
								dst.Children.SetInt(i, srcChild.Clone());
								changed = true;
								i++;
								continue;
							}
						}
					}
				}

				// If the template hides a child that dst shows, dst's child is emptied with
				// MakeEmpty before the template's attributes are copied onto it.
				if (!dstChild.Hidden && srcChild.Hidden)
					dstChild.MakeEmpty();

				dstChild.AssignAttrsFrom(srcChild);
				// The recursion result is OR-ed in so that a change found deeper in the tree is
				// not lost by a later unchanged sibling.
				changed |= MergeItem(dstChild, srcChild, forceSync);
				i++;
			}

			// The second pass inserts each template child that dst lacks, at the template's index.
			// Example: for src [A,B,C] and dst [A,C], B is missing at k=1 and is inserted at index
			// 1, giving [A,B,C]. The index is applied to dst's current list, so extra dst children
			// can shift where the inserts land.
			for (int k = 0; k < src.Children.Count; k++)
			{
				ThemeItem item = src.Children[k];
				if (dst.Children.GetItemByPath(item.Name) == null)
				{
					dst.Children.InsertInt(k, item.Clone());
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// Base theme properties are merged without forceSync, so children that a theme added to
		/// them survive the merge.
		/// </summary>
		bool MergeItem(BaseThemePropertiesPropBag dst, BaseThemePropertiesPropBag src)
		{
			return MergeItem(dst, src, false);
		}

		/// <summary>
		/// Each product node first takes the template node's attributes, then merges with
		/// forceSync, so its child structure follows the template exactly.
		/// </summary>
		bool MergeItem(ProductPropBag dst, ProductPropBag src)
		{
			dst.AssignAttrsFrom(src);
			return MergeItem(dst, src, true);
		}

		/// <summary>
		/// Merges a loaded theme with the template and returns whether the top-level or nested
		/// structure changed. ResolveReferences stores the result in ChangedAfterLoading.
		/// </summary>
		bool MergeItem(C1Theme dst, C1Theme src)
		{
			bool changed = false;
			// The base properties node is found by its type, not its name, in both trees.
			BaseThemePropertiesPropBag dstProps = dst.Children.GetItemByType(typeof(BaseThemePropertiesPropBag)) as BaseThemePropertiesPropBag;
			BaseThemePropertiesPropBag srcProps = src.Children.GetItemByType(typeof(BaseThemePropertiesPropBag)) as BaseThemePropertiesPropBag;
			if (dstProps == null)
			{
				if (srcProps != null)
				{
					// If the loaded theme has no base properties node, a clone of the template's
					// node is inserted at the front. The final SortByName sets the final order
					// anyway.
					dst.Children.InsertInt(0, srcProps.Clone());
					changed = true;
				}
			}
			else
			{
				// Plain assignment is enough here because changed is still false at this point.
				if (srcProps != null)
					changed = MergeItem(dstProps, srcProps);
			}

			int i = 0;
			// The walk covers dst's top-level children. Anything that is not a ProductPropBag,
			// such as the base properties node, is skipped.
			while (i < dst.Children.Count)
			{
				ProductPropBag dstProductProps = dst.Children[i] as ProductPropBag;
				if (dstProductProps == null)
				{
					i++;
					continue;
				}

				ProductPropBag srcProductProps = src.Children.GetItemByPath(dstProductProps.Name) as ProductPropBag;
				if (srcProductProps == null)
				{
					// A product node that the template does not have is removed, and i stays put
					// so the shifted next child is examined.
					dst.Children.RemoveAtInt(i);
					changed = true;
				}
				else
				{
					changed |= MergeItem(dstProductProps, srcProductProps);
					i++;
				}
			}

			// Product nodes that exist in the template but not in dst are cloned in at the
			// template's index. Non-product template children are ignored here.
			for (int j = 0; j < src.Children.Count; j++)
			{
				ProductPropBag item = src.Children[j] as ProductPropBag;
				if (item == null)
					continue;
				if ((dst.Children.GetItemByPath(item.Name) as ProductPropBag) == null)
				{
					dst.Children.InsertInt(j, item.Clone());
					changed = true;
				}
			}

			// Runs after all inserts and removals so that RedirectReferences sees the final child
			// set. SortByName then orders the top-level children by name, wherever the inserts
			// placed them.
			dst.RedirectReferences(dst);
			dst.Children.SortByName();
			return changed;
		}
		/// <summary>
		/// Reports Version10 as the default document version to the base Serializer.
		/// </summary>
		protected override C1ThemeVersion GetDefDocVersion()
		{
			return C1Theme.Version10;
		}

		/// <summary>
		/// Accepted documents have a FormatVersion between DefaultVersion and CurrentVersion,
		/// inclusive. A newer document fails with a message naming this assembly and the document's
		/// assembly version. An older one fails with the too-old message.
		/// </summary>
		protected override void CheckDocVersion()
		{
			if (DocVersion.FormatVersion > C1Theme.CurrentVersion.FormatVersion)
				throw new SerializerException(string.Format(Strings.C1Theme.ThemeXmlUnsupported, typeof(C1Theme).Assembly.GetName().Name, DocVersion.AssemblyVersion));
			if (DocVersion.FormatVersion < C1Theme.DefaultVersion.FormatVersion)
				throw new SerializerException(Strings.C1Theme.ThemeXmlTooOld);
		}
		/// <summary>
		/// Returns Styleset or C1Theme depending on serialized object type.
		/// </summary>
		/// <returns></returns>
		protected virtual ThemeItem GetTopParentThemeItem()
		{
			// Returns null when the serialized object is not a ThemeItem. In that case reference
			// lookup returns null and ResolveReferences skips the background conversion and the
			// template merge.
			return Obj as ThemeItem;
		}

		/// <summary>
		/// Returns the path of property referenced by refValue.
		/// </summary>
		/// <param name="refValue">A reference to a property in the theme.</param>
		/// <returns>The path of the property in the theme.</returns>
		protected override string GetReferencePath(object refValue)
		{
			// A reference is written as the referenced item's FullName. Any value that is not a
			// ThemeItem is written as an empty path.
			ThemeItem item = refValue as ThemeItem;
			if (item == null)
				return string.Empty;
			return item.FullName;
		}

		/// <summary>
		/// Returns the value (theme property) referenced by its theme path.
		/// </summary>
		/// <param name="refPath">The path of a property in the theme.</param>
		/// <returns>The value of the property in the theme.</returns>
		protected override object GetReferenceValue(string refPath)
		{
			// Reverses GetReferencePath by looking the path up among the root item's children. It
			// returns null for an empty path, a missing root, or a root without children.
			if (string.IsNullOrEmpty(refPath))
				return null;
			ThemeItem styleSet = GetTopParentThemeItem();
			if (styleSet == null)
				return null;
			if (!styleSet.HasChildren)
				return null;

			return styleSet.Children.GetItemByPath(refPath);
		}

		/// <summary>
		/// Holds one BackgroundProp between collection and application. DoTranslate sets at most
		/// one of Converted (a newly built background value) and Reference (a node to reference
		/// instead). Both stay null when there is nothing to convert or the conversion fails.
		/// </summary>
		class PendingBackground
		{
			#region Properties

			public BackgroundProp Background;
			public ThemeBackground Converted;
			public ThemeItem Reference;

			#endregion
		}

		/// <summary>
		/// Upgrades pre-Version11 BackgroundProp nodes, whose settings were stored as separate
		/// child properties, into a single ThemeBackground value or a reference. CollectBackgrounds
		/// must run before the base serializer resolves references, and ApplyBackgrounds after it,
		/// because DoTranslate and IterateBackgroundInternal read the resolved Ref of those
		/// children.
		/// </summary>
		internal class BackgroundConverter
		{
			#region Constants and Vars

			/// <summary>
			/// These names are used both for the children inside a BackgroundProp and for
			/// same-named sibling properties on the style that contains the BackgroundProp.
			/// </summary>
			public const string BackColorPropName = "BackColor";
			public const string GradientModePropName = "GradientMode";
			public const string BackColor2PropName = "BackColor2";
			public const string BlendPropName = "Blend";
			public const string InterpolationColorsPropName = "InterpolationColors";
			public const string GradientCenterPropName = "GradientCenter";
			public const string GammaCorrectionPropName = "GammaCorrection";
			public const string BackImagePropName = "BackImage";
			public const string BackImageAlignmentPropName = "BackImageAlignment";
			public const string BackImageScalingPropName = "BackImageScaling";

			// References to all backgorund properties in ThemeItems
			List<PendingBackground> IntBackgrounds = new List<PendingBackground>();

			// Serializer
			public ThemeSerializer Owner;

			// Object that is being serialized
			public ThemeItem Root;

			#endregion

			#region Background properties translation to old background flags

			/// <summary>
			/// Used for FlexGrid style parents. backImage.Parent is the BackgroundProp and
			/// Parent.Parent is the style that holds it. BackImage is copied onto the style's own
			/// BackImage property, and alignment and scaling are folded into the style's single
			/// BackImageLayout value. Alignment wins, scaling is consulted only when alignment is
			/// unset or unmapped, and LeftTop is the default. Example: alignment unset and scaling
			/// Tile gives Tile; alignment CenterCenter with scaling Stretch gives CenterCenter.
			/// </summary>
			void TranslateBackgroundPropToFlat(ImageProp backImage, EnumProp<ImageAlignment> backImageAlignment, EnumProp<ImageScaling> backImageScaling)
			{
				ThemeItem destBackImage = backImage.Parent.Parent.Children[BackImagePropName];
				destBackImage.AssignFrom(backImage);

				ImageAlignment backImageAlignmentValue;
				bool backImageAlignmentValueExists = backImageAlignment.TryGetValue(out backImageAlignmentValue);

				ImageScaling backImageScalingValue;
				bool backImageScalingValueExists = backImageScaling.TryGetValue(out backImageScalingValue);

				Flex_ImageAlignEnum flex_imageAlign = Flex_ImageAlignEnum.LeftTop;

				if (backImageAlignmentValueExists)
				{
					switch (backImageAlignmentValue)
					{
						case ImageAlignment.LeftTop: flex_imageAlign = Flex_ImageAlignEnum.LeftTop; break;
						case ImageAlignment.CenterTop: flex_imageAlign = Flex_ImageAlignEnum.CenterTop; break;
						case ImageAlignment.RightTop: flex_imageAlign = Flex_ImageAlignEnum.RightTop; break;
						case ImageAlignment.LeftCenter: flex_imageAlign = Flex_ImageAlignEnum.LeftCenter; break;
						case ImageAlignment.CenterCenter: flex_imageAlign = Flex_ImageAlignEnum.CenterCenter; break;
						case ImageAlignment.RightCenter: flex_imageAlign = Flex_ImageAlignEnum.RightCenter; break;
						case ImageAlignment.LeftBottom: flex_imageAlign = Flex_ImageAlignEnum.LeftBottom; break;
						case ImageAlignment.CenterBottom: flex_imageAlign = Flex_ImageAlignEnum.CenterBottom; break;
						case ImageAlignment.RightBottom: flex_imageAlign = Flex_ImageAlignEnum.RightBottom; break;
						// An alignment value outside the nine mapped cases counts as absent, so
						// the scaling value can decide the layout.
						default: backImageAlignmentValueExists = false; break;
					}
				}

				if (!backImageAlignmentValueExists && backImageScalingValueExists)
				{
					switch (backImageScalingValue)
					{
						case ImageScaling.Stretch: flex_imageAlign = Flex_ImageAlignEnum.Stretch; break;
						case ImageScaling.Tile: flex_imageAlign = Flex_ImageAlignEnum.Tile; break;
						case ImageScaling.TileStretch: flex_imageAlign = Flex_ImageAlignEnum.TileStretch; break;
						// These scaling modes have no layout counterpart and all map to Hide. A
						// scaling value outside this switch leaves the LeftTop default.
						case ImageScaling.Clip:
						case ImageScaling.Scale:
						case ImageScaling.TileStretchHorizontal:
						case ImageScaling.TileStretchVertical:
						case ImageScaling.Hide: flex_imageAlign = Flex_ImageAlignEnum.Hide; break;
					}
				}

				// A direct cast is used, so a BackImageLayout node of any other type throws
				// InvalidCastException.
				EnumProp<Flex_ImageAlignEnum> dstFlex_imageAlign = (EnumProp<Flex_ImageAlignEnum>)backImage.Parent.Parent.Children["BackImageLayout"];
				dstFlex_imageAlign.Value = flex_imageAlign;
			}

			/// <summary>
			/// Used for TrueDBGrid style parents. BackImage is copied onto the style's own
			/// BackImage, alignment is ignored, and scaling alone sets BackImageDrawMode. When
			/// scaling is unset, the draw mode is not written at all. Scale maps to Fill, and every
			/// unlisted mode maps to Center.
			/// </summary>
			void TranslateBackgroundPropToFlat2(ImageProp backImage, EnumProp<ImageAlignment> backImageAlignment, EnumProp<ImageScaling> backImageScaling)
			{
				ThemeItem destBackImage = backImage.Parent.Parent.Children[BackImagePropName];
				destBackImage.AssignFrom(backImage);

				ImageScaling backImageScalingValue;
				if (backImageScaling.TryGetValue(out backImageScalingValue))
				{
					BackgroundPictureDrawModeEnum bigridDrawMode = BackgroundPictureDrawModeEnum.Center;
					switch (backImageScalingValue)
					{
						case ImageScaling.Stretch: bigridDrawMode = BackgroundPictureDrawModeEnum.Stretch; break;
						case ImageScaling.Tile: bigridDrawMode = BackgroundPictureDrawModeEnum.Tile; break;
						case ImageScaling.Scale: bigridDrawMode = BackgroundPictureDrawModeEnum.Fill; break;
						default: bigridDrawMode = BackgroundPictureDrawModeEnum.Center; break;
					}
					EnumProp<BackgroundPictureDrawModeEnum> dstBigridDrawMode = (EnumProp<BackgroundPictureDrawModeEnum>)backImage.Parent.Parent.Children["BackImageDrawMode"];
					dstBigridDrawMode.Value = bigridDrawMode;
				}
			}

			/// <summary>
			/// Copies one image sub-property from the BackgroundProp onto the same-named sibling in
			/// the parent style. A missing sibling is logged unless the sub-property is hidden or
			/// the style lies under one of the listed paths. A sibling of a different type is
			/// logged and left unchanged.
			/// </summary>
			void TranslateBackgroundPropChild(ThemePropBase propChild)
			{
				ThemeItem item = propChild.Parent.Parent.Children.GetItemByPath(propChild.Name);

				if (item == null)
				{
					if (!propChild.Hidden)
					{
						string parentName = propChild.Parent.Parent.FullName;
						// No log entry is written for missing image properties under these parent
						// paths.
						if (parentName == "C1Command\\C1CommandMenu\\Bar\\SideCaption")
							return;
						else if (parentName.StartsWith("BaseThemeProperties"))
							return;
						else if (parentName.StartsWith("C1Command\\C1RadialMenu"))
							return;
						Owner.AddLog("Background convertion", propChild.Parent.FullName, "Parent of BackgroundProp has no image property [{0}]", propChild.Name);
					}
					return;
				}

				if (propChild.GetType() != item.GetType())
				{
					Owner.AddLog("Background convertion", propChild.Parent.FullName, "Type of image property [{0}] in parent of BackgroundProp does not match type of this property in BackgroundProp", propChild.Name);
					return;
				}

				item.AssignFrom(propChild);
				// Visibility lists are rebuilt only when the Hidden flag actually changed, and
				// they are rebuilt on the style that received the value.
				if (item.Hidden != propChild.Hidden)
				{
					item.Hidden = propChild.Hidden;
					propChild.Parent.Parent.UpdateVisibilityLists(Owner);
				}
			}

			#endregion

			#region Translation

			/// <summary>
			/// Builds a solid background from BackColor. Failing that, it uses the last valid
			/// interpolation color. Example: no BackColor and interpolation colors [White, Gray,
			/// Black] give solid Black. With neither, it logs and returns null, and the background
			/// is left without a converted value.
			/// </summary>
			ThemeBackground CreateSolid(BackgroundProp srcBackground, ColorProp backColor, ColorBlendProp interpolationColors)
			{
				Color backColorValue;
				if (GetColorBackColor(backColor, out backColorValue))
					return new ThemeSolidBackground(backColorValue);

				// backcolor does not exists, trying to use last color from interpolation colors
				ThemeColorBlend interpolationColorsValue;
				if (interpolationColors.TryGetValue(out interpolationColorsValue) && interpolationColorsValue != null && interpolationColorsValue.Valid)
				{
					backColorValue = interpolationColorsValue[interpolationColorsValue.Count - 1].Color.Value;
					return new ThemeSolidBackground(backColorValue);
				}

				// Background has no color
				Owner.AddLog("Background convertion", srcBackground.FullName, "Can not build solid background");
				return null;
			}

			/// <summary>
			/// Reads BackColor. On a style parent of type C1FrameworkStateStylePropBag, an unset
			/// color counts as Transparent and the read succeeds. On any other parent, an unset
			/// color returns false.
			/// </summary>
			bool GetColorBackColor(ColorProp backColor, out Color backColorValue)
			{
				if (backColor.TryGetValue(out backColorValue))
					return true;

				if ((backColor.Parent.Parent is C1FrameworkStateStylePropBag) == false)
					return false;

				backColorValue = Color.Transparent;
				return true;
			}

			/// <summary>
			/// Decides the fate of one collected background. It sets allowed types and flags, moves
			/// the image settings out to the parent style, and then chooses between keeping or
			/// redirecting a reference, building a solid or gradient value, or doing nothing. Every
			/// early return leaves Converted and Reference as they are, and ApplyBackgrounds works
			/// from those two fields.
			/// </summary>
			void DoTranslate(PendingBackground info)
			{
				ColorProp backColor;
				EnumProp<GradientMode> gradientMode;
				ColorProp backColor2;
				BlendProp blend;
				ColorBlendProp interpolationColors;
				GradientCenterProp gradientCenter;
				BoolProp gammaCorrection;
				ImageProp backImage;
				EnumProp<ImageAlignment> backImageAlignment;
				EnumProp<ImageScaling> backImageScaling;

				#region Get properties

				// EnsureBackgroundProps has already added any missing child, so these casts yield
				// null only for a child of an unexpected type. Later code dereferences them
				// without checks.
				backColor = info.Background.Children.GetItemByPath(BackColorPropName) as ColorProp;
				gradientMode = info.Background.Children.GetItemByPath(GradientModePropName) as EnumProp<GradientMode>;
				backColor2 = info.Background.Children.GetItemByPath(BackColor2PropName) as ColorProp;
				blend = info.Background.Children.GetItemByPath(BlendPropName) as BlendProp;
				interpolationColors = info.Background.Children.GetItemByPath(InterpolationColorsPropName) as ColorBlendProp;
				gradientCenter = info.Background.Children.GetItemByPath(GradientCenterPropName) as GradientCenterProp;
				gammaCorrection = info.Background.Children.GetItemByPath(GammaCorrectionPropName) as BoolProp;
				backImage = info.Background.Children.GetItemByPath(BackImagePropName) as ImageProp;
				backImageAlignment = info.Background.Children.GetItemByPath(BackImageAlignmentPropName) as EnumProp<ImageAlignment>;
				backImageScaling = info.Background.Children.GetItemByPath(BackImageScalingPropName) as EnumProp<ImageScaling>;

				#endregion

				info.Background.VisibleChildList = null;
				info.Background.HiddenChildList = null;

				#region Determine allowed types

				// Allowed types start at All. Hidden interpolation colors remove Blend, and a
				// hidden gradient mode removes both Gradient and Graphics.
				info.Background.AllowedTypes = ThemeBackgroundType.All;
				if (interpolationColors.Hidden)
					info.Background.AllowedTypes &= ~ThemeBackgroundType.Blend;
				if (gradientMode.Hidden)
					info.Background.AllowedTypes &= ~(ThemeBackgroundType.Gradient | ThemeBackgroundType.Graphics);

				#endregion

				// Flags are reset, and AllowTransparent is carried over from the BackColor child.
				info.Background.Flags = BackgroundFlags.None;
				if (backColor.AllowTransparent)
					info.Background.Flags |= BackgroundFlags.AllowTransparent;

				#region Translate background properties to old background flags

				// Where the image settings go depends on the parent style: FlexGrid styles get a
				// layout enum, TrueDBGrid styles get a draw mode, the listed report designer node
				// gets clones appended, and every other parent gets values copied into its
				// same-named siblings.
				if (info.Background.Parent is C1FlexGridStylePropBag)
				{
					TranslateBackgroundPropToFlat(backImage, backImageAlignment, backImageScaling);
				}
				else if (info.Background.Parent is C1TrueDBGridStylePropBag)
				{
					TranslateBackgroundPropToFlat2(backImage, backImageAlignment, backImageScaling);
				}
				else if (info.Background.Parent.FullName == "C1ReportDesigner\\TopLeft")
				{
					// Clones are appended here, so the originals stay inside the BackgroundProp
					// until ApplyBackgrounds clears its children.
					info.Background.Parent.Children.AddInt(backImage.Clone());
					info.Background.Parent.Children.AddInt(backImageAlignment.Clone());
					info.Background.Parent.Children.AddInt(backImageScaling.Clone());
				}
				else
				{
					TranslateBackgroundPropChild(backImage);
					TranslateBackgroundPropChild(backImageAlignment);
					TranslateBackgroundPropChild(backImageScaling);
				}

				#endregion

				#region Redirect reference/copy local values

				// When the background itself was a reference, the reference is kept only if every
				// non-image child is a reference and each one targets a child of that same
				// referenced node, with no constant values. Any constant, or any reference that
				// points elsewhere, makes the code build a value instead.
				RefInfo refInfo = info.Background.GetReference();
				if (refInfo.Reference != null)
				{
					// There was reference to background, check background properties references
					bool allRefeNull = true;
					foreach (ThemePropBase prop in info.Background.Children)
					{
						if (object.ReferenceEquals(prop, backImage) || object.ReferenceEquals(prop, backImageAlignment) || object.ReferenceEquals(prop, backImageScaling))
							continue;

						if (prop.IsValueConst)
						{
							allRefeNull = false;
							break;
						}
						RefInfo propRef = prop.GetReference();
						if (propRef.Reference == null || !object.ReferenceEquals(refInfo.Reference, propRef.Reference.Parent))
						{
							allRefeNull = false;
							break;
						}
					}

					if (allRefeNull)
					{
						// A ParentRef keeps nothing, so both Reference and Converted stay null.
						// Any other reference type is redirected to the referenced node as a
						// whole.
						if (refInfo.Type == RefType.ParentRef)
							return;

						// All properties has reference with same parent, redirect reference
						info.Reference = refInfo.Reference;
						return;
					}
				}
				else
				{
					// There is no reference to background, check background properties does not differ from default own values
					bool localValuesDoNotDiffer = true;
					// Without a reference, conversion is needed only if at least one non-image
					// child has a non-empty value. If all are empty, the background stays unset.
					foreach (ThemePropBase prop in info.Background.Children)
					{
						if (object.ReferenceEquals(prop, backImage) || object.ReferenceEquals(prop, backImageAlignment) || object.ReferenceEquals(prop, backImageScaling) || prop.IsEmpty)
							continue;

						localValuesDoNotDiffer = false;
						break;
					}

					if (localValuesDoNotDiffer)
						return;
				}

				// When BackColor is the only visible color setting and it is a reference, the
				// background becomes a reference too. It points to the enclosing BackgroundProp
				// when the target sits inside one, and to the color property itself otherwise.
				if (!backColor.Hidden && backColor2.Hidden && gradientMode.Hidden && blend.Hidden && interpolationColors.Hidden && gammaCorrection.Hidden && gradientCenter.Hidden && backColor.Ref != null)
				{
					if (backColor.Ref.Parent is BackgroundProp)
						info.Reference = backColor.Ref.Parent;
					else
						info.Reference = backColor.Ref;
					return;
				}

				#endregion

				#region Build inherited backgound if forecolor and gradient mode were not defined and redirect only solid color
				// A hidden gradient mode means only a solid background is possible.
				if (gradientMode.Hidden)
				{
					info.Converted = CreateSolid(info.Background, backColor, interpolationColors);
					return;
				}

				// An unset gradient mode is treated as None and also produces a solid background.
				GradientMode gradientModeValue;
				if (!gradientMode.TryGetValue(out gradientModeValue))
					gradientModeValue = GradientMode.None;

				if (gradientModeValue == GradientMode.None)
				{
					info.Converted = CreateSolid(info.Background, backColor, interpolationColors);
					return;
				}

				#endregion

				#region Get sub background properties values

				// Blend and interpolation colors are used only when they are present, non-null and
				// Valid. Otherwise they stay null and are ignored below.
				Blend blendValue = null;
				ThemeBlend themeBlendValue;
				if (blend.TryGetValue(out themeBlendValue) && themeBlendValue != null && themeBlendValue.Valid)
					blendValue = themeBlendValue.ToBlend();

				ColorBlend interpolationColorsValue = null;
				ThemeColorBlend themeInterpolationColorsValue;
				if (interpolationColors.TryGetValue(out themeInterpolationColorsValue) && themeInterpolationColorsValue != null && themeInterpolationColorsValue.Valid)
					interpolationColorsValue = themeInterpolationColorsValue.ToColorBlend();

				// The solid color is BackColor when it can be read. The gradient end colors are
				// BackColor and BackColor2, or the first and last interpolation colors when
				// BackColor2 is missing. Example: BackColor Red, BackColor2 unset and
				// interpolation [Blue, White] give solid Red with ends Blue and White. With no
				// BackColor and no interpolation colors, the problem is logged and nothing is set.
				Color backColorValue, backColor2Value, solidColorValue;
				if (GetColorBackColor(backColor, out backColorValue))
				{
					solidColorValue = backColorValue;
					if (!GetColorBackColor(backColor2, out backColor2Value))
					{
						if (interpolationColorsValue != null)
						{
							backColorValue = interpolationColorsValue.Colors[0];
							backColor2Value = interpolationColorsValue.Colors[interpolationColorsValue.Colors.Length - 1];
						}
						else
						{
							Owner.AddLog("Background convertion", info.Background.FullName, "Can not get gradient colors");
							return;
						}
					}
				}
				else if (interpolationColorsValue != null)
				{
					backColorValue = interpolationColorsValue.Colors[0];
					backColor2Value = interpolationColorsValue.Colors[interpolationColorsValue.Colors.Length - 1];
					solidColorValue = backColorValue;
				}
				else
				{
					Owner.AddLog("Background convertion", info.Background.FullName, "Can not get gradient colors");
					return;
				}

				#endregion

				#region Gradient Color

				TwoColorGradient twoColorGradient = null;
				MultiColorGradient multiColorGradient = null;

				// A multi-color gradient is chosen when interpolation colors are valid and
				// visible. A Transparent solid color is replaced by the first interpolation color,
				// and a remaining mismatch is only logged.
				if (interpolationColorsValue != null && !interpolationColors.Hidden)
				{
					if (solidColorValue == Color.Transparent)
						solidColorValue = interpolationColorsValue.Colors[0];
					if (solidColorValue != interpolationColorsValue.Colors[0])
						Owner.AddLog("Background convertion", info.Background.FullName, "Solid color does not match first interpolation color");
					multiColorGradient = new MultiColorGradient(new ThemeColorBlendValue((ThemeColorBlend)interpolationColorsValue));
				}
				else
				{
					// In the two-color case, a solid color that differs from the first end color
					// is logged, which happens when the ends came from interpolation colors. A
					// missing blend falls back to ThemeBlendValue.Default.
					if (solidColorValue != backColorValue)
						Owner.AddLog("Background convertion", info.Background.FullName, "Solid color does not match first gradient color");
					twoColorGradient = new TwoColorGradient(new ThemeColorValue(backColorValue), new ThemeColorValue(backColor2Value), blendValue == null ? ThemeBlendValue.Default : new ThemeBlendValue((ThemeBlend)blendValue));
				}

				#endregion

				#region Gradient Mode

				GradientModeBase background;
				// Radial uses GradientCenter when it is set and RadialGradient.Default otherwise.
				// Every other mode is cast by number to LinearGradientMode, so both enums must
				// share the underlying values for the mode to carry over.
				if (gradientModeValue == GradientMode.Radial)
				{
					Point gradientCenterValue;
					if (gradientCenter.TryGetValue(out gradientCenterValue))
						background = new RadialGradient(new ThemeGradientCenterValue(gradientCenterValue));
					else
						background = RadialGradient.Default;
				}
				else
				{
					background = new LinearGradient(new ThemeEnumValue<LinearGradientMode>((LinearGradientMode)gradientModeValue));
				}

				#endregion

				// The converted value combines the solid color, whichever gradient colors were
				// built, and the gradient mode.
				info.Converted = new ThemeGradientBackground(new ThemeColorValue(solidColorValue), multiColorGradient != null ? (GradientColors)multiColorGradient : (GradientColors)twoColorGradient, background);
			}

			/// <summary>
			/// Visits every item after all backgrounds are translated. It retargets references from
			/// outside a BackgroundProp that point at one of its children, because those children
			/// are removed afterwards. Items inside a BackgroundProp, and items whose reference
			/// does not target a BackgroundProp child, are left alone. It returns true in every
			/// case.
			/// </summary>
			bool IterateBackgroundInternal(ThemeItem themeItem, object uiObj)
			{
				if (themeItem.Parent is BackgroundProp)
					return true;
				if (themeItem.Ref == null)
					return true;
				if (!(themeItem.Ref.Parent is BackgroundProp))
					return true;

				ColorProp back = themeItem as ColorProp;
				// A color that referenced BackColor now references the whole BackgroundProp, which
				// after ApplyBackgrounds holds the background value.
				if (back != null && back.Ref.Name == BackColorPropName)
				{
					back.Ref = (BackgroundProp)back.Ref.Parent;
					return true;
				}

				// An image reference is moved to the same-named sibling on the style, but only if
				// that sibling exists and is visible.
				if (themeItem.Ref.Name == BackImagePropName || themeItem.Ref.Name == BackImageAlignmentPropName || themeItem.Ref.Name == BackImageScalingPropName)
				{
					ThemePropBase nonBackgroundRefProp = themeItem.Ref.Parent.Parent.Children.GetItemByPath(themeItem.Ref.Name) as ThemePropBase;
					if (nonBackgroundRefProp != null && !nonBackgroundRefProp.Hidden)
					{
						themeItem.Ref = nonBackgroundRefProp;
						return true;
					}
				}

				// unsupported refernce, converting ref to const
				Owner.AddLog("Background convertion", themeItem.FullName, "Reference to property [{0}] within BackgroundProp was replaced with constant vaue", themeItem.Ref.Name);
				// Any other reference becomes a constant. The target's current value is copied
				// when it has one, and otherwise the item is simply emptied.
				if (((ThemePropBase)themeItem.Ref).HasValue)
				{
					object value = ((ThemePropBase)themeItem.Ref).Value;
					themeItem.MakeEmpty();
					((ThemePropBase)themeItem).Value = value;
				}
				else
					themeItem.MakeEmpty();
				return true;
			}

			/// <summary>
			/// Visitor for the collection pass. Each BackgroundProp found gets all ten
			/// sub-properties ensured and is queued for translation. Other items are skipped, and
			/// it returns true in every case.
			/// </summary>
			bool IterateBackground(ThemeItem themeItem, object uiObj)
			{
				BackgroundProp background = themeItem as BackgroundProp;
				if (background == null)
					return true;

				// Add required properties to background prop
				BackgroundConverter.EnsureBackgroundProps(background);

				// Collect it, so we can add values later.
				IntBackgrounds.Add(new PendingBackground() { Background = background });

				return true;
			}

			#endregion

			#region Public methods

			/// <summary>
			/// Walks the whole tree under Root. It must run before base.ResolveReferences, as
			/// ResolveReferences does.
			/// </summary>
			public void CollectBackgrounds()
			{
				Root.Children.IterateItems<object>(IterateBackground, null);
			}

			/// <summary>
			/// Translates every queued background first, so each decision sees the original
			/// children. It then fixes outside references while the children still exist, and only
			/// then replaces each BackgroundProp's contents with its stored reference or value and
			/// drops the children. Reversing these steps would leave references pointing at removed
			/// items.
			/// </summary>
			public void ApplyBackgrounds()
			{
				foreach (PendingBackground background in IntBackgrounds)
					DoTranslate(background);

				// Apply stored references and values
				Root.Children.IterateItems<object>(IterateBackgroundInternal, null);
				foreach (PendingBackground background in IntBackgrounds)
				{
					background.Background.MakeEmpty();
					background.Background.Ref = (ThemePropBase)background.Reference;
					if (background.Converted != null)
						background.Background.Value = background.Converted;
					background.Background.ClearChildren();
				}
			}

			#endregion

			#region Helpers

			/// <summary>
			/// Adds each of the ten named sub-properties as an empty property when it is missing,
			/// so DoTranslate can read them without null checks. A child that already exists is
			/// kept even if its type differs.
			/// </summary>
			public static void EnsureBackgroundProps(BackgroundProp background)
			{
				if (!background.Children.Contains(BackColorPropName))
					background.Children.AddInt(new ColorProp() { Name = BackColorPropName });

				if (!background.Children.Contains(BackColor2PropName))
					background.Children.AddInt(new ColorProp() { Name = BackColor2PropName });

				if (!background.Children.Contains(BackImagePropName))
					background.Children.AddInt(new ImageProp() { Name = BackImagePropName });

				if (!background.Children.Contains(BackImageAlignmentPropName))
					background.Children.AddInt(new EnumProp<ImageAlignment>() { Name = BackImageAlignmentPropName });

				if (!background.Children.Contains(BackImageScalingPropName))
					background.Children.AddInt(new EnumProp<ImageScaling>() { Name = BackImageScalingPropName });

				if (!background.Children.Contains(BlendPropName))
					background.Children.AddInt(new BlendProp() { Name = BlendPropName });

				if (!background.Children.Contains(GammaCorrectionPropName))
					background.Children.AddInt(new BoolProp() { Name = GammaCorrectionPropName });

				if (!background.Children.Contains(GradientCenterPropName))
					background.Children.AddInt(new GradientCenterProp() { Name = GradientCenterPropName });

				if (!background.Children.Contains(GradientModePropName))
					background.Children.AddInt(new EnumProp<GradientMode>() { Name = GradientModePropName });

				if (!background.Children.Contains(InterpolationColorsPropName))
					background.Children.AddInt(new ColorBlendProp() { Name = InterpolationColorsPropName });

				background.ApplyVisibilityFilter();
			}

			#endregion
		}
		/// <summary>
		/// Background collection has to wrap the base resolution, and template merging and ribbon
		/// conversion run only after it, on a fully resolved tree.
		/// </summary>
		protected override void ResolveReferences()
		{
			ThemeItem item = GetTopParentThemeItem();
			BackgroundConverter backgroundConverter = null;
			// Background conversion runs only for documents older than Version11 whose root has
			// children.
			if (item != null && DocVersion.FormatVersion < C1Theme.Version11.FormatVersion && item.HasChildren)
			{
				backgroundConverter = new BackgroundConverter() { Owner = this, Root = item };
				backgroundConverter.CollectBackgrounds();
			}

			base.ResolveReferences();

			if (backgroundConverter != null)
				backgroundConverter.ApplyBackgrounds();

			C1Theme theme = null;
			C1Theme newTheme = item as C1Theme;
			if (newTheme != null)
			{
				// The template merge runs only when C1Theme.Template is available. For documents
				// older than CurrentVersion, a clone of the unmerged theme is taken first, and
				// that clone is what RibbonTable.Apply receives as its first argument.
				if (C1Theme.Template != null)
				{
					if (DocVersion.FormatVersion < C1Theme.CurrentVersion.FormatVersion)
						theme = newTheme.Clone() as C1Theme;

					// ChangedAfterLoading records whether merging with the template altered the
					// loaded tree.
					newTheme.ChangedAfterLoading = MergeItem(newTheme, C1Theme.Template);
				}
				// The ribbon conversion table applies to documents older than Version111 and runs
				// after the template merge.
				if (DocVersion.FormatVersion < C1Theme.Version111.FormatVersion)
					RibbonTable.Apply(theme, newTheme);

				if (newTheme != null)
					newTheme.OriginalThemeVersion = DocVersion;
			}
		}

		/// <summary>
		/// Corrects type names in themes saved in older format versions.
		/// </summary>
		/// <param name="typeName"></param>
		/// <returns></returns>
		public override Type GetTypeByTypeName(string typeName)
		{
			// Documents older than Version112 have type names rewritten, and only when the current
			// format is Version112 or later. Every occurrence of "C1.Win.C1" becomes "C1.Win.", so
			// "C1.Win.C1Themes.X" becomes "C1.Win.Themes.X".
			if (C1Theme.CurrentVersion.FormatVersion >= C1Theme.Version112.FormatVersion && DocVersion.FormatVersion < C1Theme.Version112.FormatVersion && !string.IsNullOrEmpty(typeName))
				typeName = typeName.Replace("C1.Win.C1", "C1.Win.");
			return base.GetTypeByTypeName(typeName);
		}
		#endregion

		/// <summary>
		/// A static Type/CreateObjectDelegate translation table used to speed up XML serialization.
		/// </summary>
		protected static readonly TypeInfoTable s_TypeInfoTable;

		/// <summary>
		/// Cached action list behind RibbonTable, filled on first access.
		/// </summary>
		static ActionList ribbonTable;

		/// <summary>
		/// Registers each theme type with the XML element name used for it and a factory delegate.
		/// Element names do not always follow class names: ThemeItem is "Node", BorderStylePropBag
		/// is "C1FlexPivotSlicerButtonStateStyles", and MapBorderStylePropBag is "C1MapLineStyle".
		/// Changing a name here changes which existing theme files can be read.
		/// </summary>
		static ThemeSerializer()
		{
			s_TypeInfoTable = new TypeInfoTable();
			s_TypeInfoTable.Register(typeof(ThemeItem), "Node", delegate() { return new ThemeItem(); });
			s_TypeInfoTable.Register(typeof(FontProp), "Font", delegate() { return new FontProp(); });

			#region Old Style

			s_TypeInfoTable.Register(typeof(StylePropBag), "Style", delegate() { return new StylePropBag(); });
			s_TypeInfoTable.Register(typeof(BaseThemePropertiesPropBag), "BaseThemeProperties", delegate() { return new BaseThemePropertiesPropBag(); });
			s_TypeInfoTable.Register(typeof(ProductPropBag), "ProductNode", delegate() { return new ProductPropBag(); });
			s_TypeInfoTable.Register(typeof(IntProp), "Int", delegate() { return new IntProp(); });
			s_TypeInfoTable.Register(typeof(DoubleProp), "Double", delegate() { return new DoubleProp(); });
			s_TypeInfoTable.Register(typeof(ColorProp), "Color", delegate() { return new ColorProp(); });
			s_TypeInfoTable.Register(typeof(BoolProp), "Bool", delegate() { return new BoolProp(); });
			s_TypeInfoTable.Register(typeof(StringProp), "String", delegate() { return new StringProp(); });
			s_TypeInfoTable.Register(typeof(ImageProp), "Image", delegate() { return new ImageProp(); });
			// Open generic types are registered without a factory delegate, unlike every other
			// entry.
			s_TypeInfoTable.Register(typeof(EnumProp<>), "Enum", null);
			s_TypeInfoTable.Register(typeof(GradientCenterProp), "GradientCenter", delegate() { return new GradientCenterProp(); });
			s_TypeInfoTable.Register(typeof(ThicknessProp), "Thickness", delegate() { return new ThicknessProp(); });
			s_TypeInfoTable.Register(typeof(FontSizeProp), "FontSize", delegate() { return new FontSizeProp(); });
			s_TypeInfoTable.Register(typeof(FontNameProp), "FontName", delegate() { return new FontNameProp(); });

			s_TypeInfoTable.Register(typeof(BackgroundProp), "Background", delegate() { return new BackgroundProp(); });
			s_TypeInfoTable.Register(typeof(ThemeImage), "ThemeImage", delegate() { return new ThemeImage(); });
			s_TypeInfoTable.Register(typeof(ThemeBlendItem), "BlendItem", delegate() { return new ThemeBlendItem(); });
			s_TypeInfoTable.Register(typeof(ThemeBlend), "ThemeBlend", delegate() { return new ThemeBlend(); });
			s_TypeInfoTable.Register(typeof(BlendProp), "Blend", delegate() { return new BlendProp(); });
			s_TypeInfoTable.Register(typeof(ThemeColorBlendItem), "ColorBlendItem", delegate() { return new ThemeColorBlendItem(); });
			s_TypeInfoTable.Register(typeof(ThemeColorBlend), "ThemeColorBlend", delegate() { return new ThemeColorBlend(); });
			s_TypeInfoTable.Register(typeof(ColorBlendProp), "ColorBlend", delegate() { return new ColorBlendProp(); });

			#region C1Framework

			s_TypeInfoTable.Register(typeof(StateElementStylePropBag), "StateElementStyle", delegate() { return new StateElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(TextBoxElementStylePropBag), "TextBoxElementStyle", delegate() { return new TextBoxElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(TextElementStylePropBag), "TextElementStyle", delegate() { return new TextElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(ClickableElementStylePropBag), "ClickableElementStyle", delegate() { return new ClickableElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1TrueDBGridStylePropBag), "C1TrueDBGridStyle", delegate() { return new C1TrueDBGridStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1TrueDBGridBordersPropBag), "C1TrueDBGridBorders", delegate() { return new C1TrueDBGridBordersPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkStylePropBag), "C1FrameworkStyle", delegate() { return new C1FrameworkStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkStateStylePropBag), "C1FrameworkStateStyle", delegate() { return new C1FrameworkStateStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkBorderPropBag), "C1FrameworkBorder", delegate() { return new C1FrameworkBorderPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FrameworkCornersPropBag), "C1FrameworkCorners", delegate() { return new C1FrameworkCornersPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexGridStylePropBag), "C1FlexGridStyle", delegate() { return new C1FlexGridStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1GanttViewBarStylePropBag), "C1GanttViewBarStyle", delegate() { return new C1GanttViewBarStylePropBag(); });

			#endregion

			#region TreeView

			s_TypeInfoTable.Register(typeof(C1TreeViewStylesPropBag), "C1TreeViewStyles", delegate() { return new C1TreeViewStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1TreeViewColumnHeaderStylePropBag), "C1TreeViewColumnHeaderStyle", delegate() { return new C1TreeViewColumnHeaderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1TreeViewNodeCellStylePropBag), "C1TreeViewNodeCellStyle", delegate() { return new C1TreeViewNodeCellStylePropBag(); });

			#endregion

			#region CalendarView

			s_TypeInfoTable.Register(typeof(C1CalendarViewStylesPropBag), "C1CalendarViewStyles", delegate() { return new C1CalendarViewStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewCommonStylesPropBag), "C1CalendarViewCommonStyles", delegate() { return new C1CalendarViewCommonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewDayStylesPropBag), "C1CalendarViewDayStyles", delegate() { return new C1CalendarViewDayStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewDaysStylesPropBag), "C1CalendarViewDaysStyles", delegate() { return new C1CalendarViewDaysStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewNavigationButtonsStylesPropBag), "C1CalendarViewNavigationButtonsStyles", delegate() { return new C1CalendarViewNavigationButtonsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewArrowStylesPropBag), "C1CalendarViewArrowStyles", delegate() { return new C1CalendarViewArrowStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewBaseArrowStylesPropBag), "C1CalendarViewBaseArrowStyles", delegate() { return new C1CalendarViewBaseArrowStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewTitlesStylesPropBag), "C1CalendarViewTitlesStyles", delegate() { return new C1CalendarViewTitlesStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewMonthTitleStylesPropBag), "C1CalendarViewMonthTitleStyles", delegate() { return new C1CalendarViewMonthTitleStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CalendarViewBaseTitleStylesPropBag), "C1CalendarViewBaseTitleStyles", delegate() { return new C1CalendarViewBaseTitleStylesPropBag(); });

			#endregion

			#region C1ExpressionEditor

			s_TypeInfoTable.Register(typeof(C1ExpressionEditorPanelStylesPropBag), "C1ExpressionEditorPanelStyles", delegate() { return new C1ExpressionEditorPanelStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorOperandsStylesPropBag), "C1ExpressionEditorOperandsStyles", delegate() { return new C1ExpressionEditorOperandsStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorBaseTextStylesPropBag), "C1ExpressionEditorBaseTextStyles", delegate() { return new C1ExpressionEditorBaseTextStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorButtonPanelStylesPropBag), "C1ExpressionEditorButtonPanelStyles", delegate() { return new C1ExpressionEditorButtonPanelStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorImageButtonStylesPropBag), "C1ExpressionEditorImageButtonStyles", delegate() { return new C1ExpressionEditorImageButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorBaseStylesPropBag), "C1ExpressionEditorBaseStyles", delegate() { return new C1ExpressionEditorBaseStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorBaseItemStylesPropBag), "C1ExpressionEditorBaseItemStyles", delegate() { return new C1ExpressionEditorBaseItemStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorPopupItemStylesPropBag), "C1ExpressionEditorPopupItemStyles", delegate() { return new C1ExpressionEditorPopupItemStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorStylesPropBag), "C1ExpressionEditorStyles", delegate() { return new C1ExpressionEditorStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorSyntaxStylesPropBag), "C1ExpressionEditorSyntaxStyles", delegate() { return new C1ExpressionEditorSyntaxStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorPopupStylesPropBag), "C1ExpressionEditorPopupStyles", delegate() { return new C1ExpressionEditorPopupStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1ExpressionEditorSyntaxTextStylesPropBag), "C1ExpressionEditorSyntaxTextStyles", delegate() { return new C1ExpressionEditorSyntaxTextStylesPropBag(); });

			#endregion

			#region C1MultiSelect

			s_TypeInfoTable.Register(typeof(C1MultiSelectDropDownButtonStylesPropBag), "C1MultiSelectDropDownButtonStyles", delegate() { return new C1MultiSelectDropDownButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1CheckListNodeStylesPropBag), "C1CheckListNodeStyles", delegate() { return new C1CheckListNodeStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1TagEditorCommonStylesPropBag), "C1TagEditorCommonStyle", delegate() { return new C1TagEditorCommonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1TagEditorTagStylesPropBag), "C1TagEditorTagStyle", delegate() { return new C1TagEditorTagStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1TagEditorRemoveButtonStylesPropBag), "C1TagEditorRemoveButtonStyle", delegate() { return new C1TagEditorRemoveButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1MultiSelectBaseContentStylesPropBag), "C1MultiSelectBaseContentStyle", delegate() { return new C1MultiSelectBaseContentStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1MultiSelectBasePropStylesPropBag), "C1MultiSelectBasePropStyle", delegate() { return new C1MultiSelectBasePropStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexGridGroupPanelCommonStylesPropBag), "C1FlexGridGroupPanelCommonStyle", delegate() { return new C1FlexGridGroupPanelCommonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexGridGroupPanelGroupStylesPropBag), "C1FlexGridGroupPanelGroupStyle", delegate() { return new C1FlexGridGroupPanelGroupStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexGridGroupPanelClearButtonStylesPropBag), "C1FlexGridGroupPanelClearButtonStyle", delegate() { return new C1FlexGridGroupPanelClearButtonStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexGridGroupPanelBaseContentStylesPropBag), "C1FlexGridGroupPanelBaseContentStyle", delegate() { return new C1FlexGridGroupPanelBaseContentStylesPropBag(); });
			s_TypeInfoTable.Register(typeof(C1FlexGridGroupPanelBasePropStylesPropBag), "C1FlexGridGroupPanelBasePropStyle", delegate() { return new C1FlexGridGroupPanelBasePropStylesPropBag(); });

			#endregion

			#endregion

			#region Theme3

			#region C1Dashboard

			s_TypeInfoTable.Register(typeof(C1DashboardStylesPropBag), "C1DashboardStyles", delegate() { return new C1DashboardStylesPropBag(); });

			#region C1DashboardCued

			s_TypeInfoTable.Register(typeof(C1DashboardCueStylePropBag), "C1DashboardCueStyle", delegate() { return new C1DashboardCueStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DashboardCuesStylePropBag), "C1DashboardCuesStyle", delegate() { return new C1DashboardCuesStylePropBag(); });

			#endregion

			#region C1DashboardItemContainer

			s_TypeInfoTable.Register(typeof(C1DashboardCommonStylePropBag), "C1DashboardCommonStyle", delegate() { return new C1DashboardCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DashboardItemContainerStylePropBag), "C1DashboardItemContainerStyle", delegate() { return new C1DashboardItemContainerStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DashboardBaseItemContainerStylePropBag), "C1DashboardBaseItemContainerStyle", delegate() { return new C1DashboardBaseItemContainerStylePropBag(); });

			#endregion

			#region C1DashboardContainerHeader

			s_TypeInfoTable.Register(typeof(C1DashboardContainerHeaderStylePropBag), "C1DashboardContainerHeaderStyle", delegate() { return new C1DashboardContainerHeaderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DashboardBaseContainerHeaderStylePropBag), "C1DashboardBaseContainerHeaderStyle", delegate() { return new C1DashboardBaseContainerHeaderStylePropBag(); });

			#endregion

			#endregion

			#region C1DataFilter

			s_TypeInfoTable.Register(typeof(C1DataFilterStylesPropBag), "C1DataFilterStyles", delegate() { return new C1DataFilterStylesPropBag(); });

			#region C1DataFilterCaption

			s_TypeInfoTable.Register(typeof(C1DataFilterCaptionStylePropBag), "C1DataFilterCaptionStyle", delegate() { return new C1DataFilterCaptionStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DataFilterCaptionGlyphStylePropBag), "C1DataFilterCaptionGlyphStyle", delegate() { return new C1DataFilterCaptionGlyphStylePropBag(); });

			#endregion

			#region C1DataFilterCheckBox

			s_TypeInfoTable.Register(typeof(C1DataFilterCheckBoxStylePropBag), "C1DataFilterCheckBoxStyle", delegate() { return new C1DataFilterCheckBoxStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DataFilterCheckBoxGlyphStylePropBag), "C1DataFilterCheckBoxGlyphStyle", delegate() { return new C1DataFilterCheckBoxGlyphStylePropBag(); });

			#endregion

			#region C1DataFilterButton

			s_TypeInfoTable.Register(typeof(C1DataFilterButtonStylePropBag), "C1DataFilterButtonStyle", delegate() { return new C1DataFilterButtonStylePropBag(); });

			#endregion

			#region C1DataFilterEditor

			s_TypeInfoTable.Register(typeof(C1DataFilterEditorStylePropBag), "C1DataFilterEditorStyle", delegate() { return new C1DataFilterEditorStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DataFilterTextStylePropBag), "C1DataFilterTextStyle", delegate() { return new C1DataFilterTextStylePropBag(); });

			#endregion

			#region C1DataFilterElement

			s_TypeInfoTable.Register(typeof(C1DataFilterElementStylePropBag), "C1DataFilterElementStyle", delegate() { return new C1DataFilterElementStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DataFilterItemStylePropBag), "C1DataFilterItemStyle", delegate() { return new C1DataFilterItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1DataFilterSubItemStylePropBag), "C1DataFilterSubItemStyle", delegate() { return new C1DataFilterSubItemStylePropBag(); });

			#endregion

			#endregion

			#region C1FilterEditor

			s_TypeInfoTable.Register(typeof(C1FilterEditorStylesPropBag), "C1FilterEditorStyles", delegate() { return new C1FilterEditorStylesPropBag(); });

			#region C1FilterEditorCommon

			s_TypeInfoTable.Register(typeof(C1FilterEditorCommonStylePropBag), "C1FilterEditorCommonStyle", delegate() { return new C1FilterEditorCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorCombinationNodeStylePropBag), "C1FilterEditorCombinationNodeStyle", delegate() { return new C1FilterEditorCombinationNodeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorOperationNodeStylePropBag), "C1FilterEditorOperationNodeStyle", delegate() { return new C1FilterEditorOperationNodeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorTextStylePropBag), "C1FilterEditorTextStyle", delegate() { return new C1FilterEditorTextStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorTextBoxStylePropBag), "C1FilterEditorTextBoxStyle", delegate() { return new C1FilterEditorTextBoxStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorDropDownListStylePropBag), "C1FilterEditorDropDownListStyle", delegate() { return new C1FilterEditorDropDownListStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorDropDownItemStylePropBag), "C1FilterEditorDropDownItemStyle", delegate() { return new C1FilterEditorDropDownItemStylePropBag(); });

			#endregion

			#region C1FilterEditorNode

			s_TypeInfoTable.Register(typeof(C1FilterEditorNodeStylePropBag), "C1FilterEditorNodeStyle", delegate() { return new C1FilterEditorNodeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorItemStylePropBag), "C1FilterEditorItemStyle", delegate() { return new C1FilterEditorItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1FilterEditorDropDownStylePropBag), "C1FilterEditorDropDownStyle", delegate() { return new C1FilterEditorDropDownStylePropBag(); });

			#endregion

			#endregion

			#region C1BulletGraph

			s_TypeInfoTable.Register(typeof(C1BulletGraphStylePropBag), "C1BulletGraphStyle", delegate() { return new C1BulletGraphStylePropBag(); });

			#region C1BulletGraphRanges

			s_TypeInfoTable.Register(typeof(C1BulletGraphRangesStylePropBag), "C1BulletGraphRangesStyle", delegate() { return new C1BulletGraphRangesStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1BulletGraphMarksStylePropBag), "C1BulletGraphMarksStyle", delegate() { return new C1BulletGraphMarksStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1BulletGraphLabelsStylePropBag), "C1BulletGraphLabelsStyle", delegate() { return new C1BulletGraphLabelsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1BulletGraphCommonStylePropBag), "C1BulletGraphCommonStyle", delegate() { return new C1BulletGraphCommonStylePropBag(); });

			#endregion

			#region C1BulletGraphElement

			s_TypeInfoTable.Register(typeof(C1BulletGraphLabelStylePropBag), "C1BulletGraphLabelStyle", delegate() { return new C1BulletGraphLabelStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1BulletGraphMarkStylePropBag), "C1BulletGraphMarkStyle", delegate() { return new C1BulletGraphMarkStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1BulletGraphShapeStylePropBag), "C1BulletGraphShapeStyle", delegate() { return new C1BulletGraphShapeStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1BulletGraphBorderStylePropBag), "C1BulletGraphBorderStyle", delegate() { return new C1BulletGraphBorderStylePropBag(); });

			#endregion

			#endregion

			#region C1FlexPivotSlicer

			// The element name differs from the class name and must stay as written for stored
			// themes to load.
			s_TypeInfoTable.Register(typeof(BorderStylePropBag), "C1FlexPivotSlicerButtonStateStyles", delegate() { return new BorderStylePropBag(); });

			#endregion

			#region C1RulesManager

			s_TypeInfoTable.Register(typeof(C1RulesManagerStylePropBag), "C1RulesManagerStyle", delegate() { return new C1RulesManagerStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerCommonStylePropBag), "C1RulesManagerCommonStyle", delegate() { return new C1RulesManagerCommonStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerTextBoxesStylePropBag), "C1RulesManagerTextBoxesStyle", delegate() { return new C1RulesManagerTextBoxesStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerButtonsStylePropBag), "C1RulesManagerButtonsStyle", delegate() { return new C1RulesManagerButtonsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerRuleItemStylePropBag), "C1RulesManagerRuleItemStyle", delegate() { return new C1RulesManagerRuleItemStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerStringsStylePropBag), "C1RulesManagerStringsStyle", delegate() { return new C1RulesManagerStringsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerDropDownsStylePropBag), "C1RulesManagerDropDownsStyle", delegate() { return new C1RulesManagerDropDownsStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerListStylePropBag), "C1RulesManagerListStyle", delegate() { return new C1RulesManagerListStylePropBag(); });
			s_TypeInfoTable.Register(typeof(C1RulesManagerPanelStylePropBag), "C1RulesManagerPanelStyle", delegate() { return new C1RulesManagerPanelStylePropBag(); });

			#endregion

			#region C1Maps

			// The three map entries use element names that differ from their class names.
			s_TypeInfoTable.Register(typeof(MapBorderStylePropBag), "C1MapLineStyle", delegate() { return new MapBorderStylePropBag(); });
			s_TypeInfoTable.Register(typeof(MapCornersStylePropBag), "C1MapButtonStyle", delegate() { return new MapCornersStylePropBag(); });
			s_TypeInfoTable.Register(typeof(MapStylePropBag), "C1MapStyle", delegate() { return new MapStylePropBag(); });

			#endregion

			#region Brush

			s_TypeInfoTable.Register(typeof(ThemeSolidBrush), "ThemeSolidBrush", delegate() { return new ThemeSolidBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeTwoColorLinearBrush), "ThemeTwoColorLinearBrush", delegate() { return new ThemeTwoColorLinearBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeMultiColorLinearBrush), "ThemeMultiColorLinearBrush", delegate() { return new ThemeMultiColorLinearBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeTwoColorRadialBrush), "ThemeTwoColorRadialBrush", delegate() { return new ThemeTwoColorRadialBrush(); });
			s_TypeInfoTable.Register(typeof(ThemeMultiColorRadialBrush), "ThemeMultiColorRadialBrush", delegate() { return new ThemeMultiColorRadialBrush(); });

			#endregion

			#region Gradient

			// The backgrounds built by DoTranslate are written under the element names "Solid" and
			// "Gradient".
			s_TypeInfoTable.Register(typeof(ThemeSolidBackground), "Solid", delegate() { return new ThemeSolidBackground(); });
			s_TypeInfoTable.Register(typeof(ThemeGradientBackground), "Gradient", delegate() { return new ThemeGradientBackground(); });
			s_TypeInfoTable.Register(typeof(TwoColorGradient), "TwoColorGradient", delegate() { return new TwoColorGradient(); });
			s_TypeInfoTable.Register(typeof(MultiColorGradient), "MultiColorGradient", delegate() { return new MultiColorGradient(); });
			s_TypeInfoTable.Register(typeof(LinearGradient), "LinearGradient", delegate() { return new LinearGradient(); });
			s_TypeInfoTable.Register(typeof(RadialGradient), "RadialGradient", delegate() { return new RadialGradient(); });

			#endregion

			#region Values

			s_TypeInfoTable.Register(typeof(ThemeFloatValue), "FloatValue", delegate() { return new ThemeFloatValue(); });
			s_TypeInfoTable.Register(typeof(ThemeDoubleValue), "DoubleValue", delegate() { return new ThemeDoubleValue(); });
			s_TypeInfoTable.Register(typeof(ThemeColorValue), "ColorValue", delegate() { return new ThemeColorValue(); });
			s_TypeInfoTable.Register(typeof(ThemeEnumValue<>), "EnumValue", null);
			s_TypeInfoTable.Register(typeof(ThemeGradientCenterValue), "GradientCenterValue", delegate() { return new ThemeGradientCenterValue(); });
			s_TypeInfoTable.Register(typeof(ThemeBlendValue), "BlendValue", delegate() { return new ThemeBlendValue(); });
			s_TypeInfoTable.Register(typeof(ThemeColorBlendValue), "ColorBlendValue", delegate() { return new ThemeColorBlendValue(); });

			#endregion

			#region FlexChart

			s_TypeInfoTable.Register(typeof(DorviRoStylePropBag), "DorviRoStyle", delegate() { return new DorviRoStylePropBag(); });

			#endregion

			#endregion
		}

		#region Properties

		/// <summary>
		/// Gets a object that translates type names to CreateObjectDelegates.
		/// </summary>
		public override TypeInfoTable TypeInfoTable
		{
			// Returns the same shared static table as DefaultTypeInfoTable, so every serializer
			// instance uses one registry.
			get { return s_TypeInfoTable; }
		}

		/// <summary>
		/// Gets a object that translates type names to CreateObjectDelegates.
		/// </summary>
		public static TypeInfoTable DefaultTypeInfoTable
		{
			get { return s_TypeInfoTable; }
		}

		internal static ActionList RibbonTable
		{
			get
			{
				// The embedded resource is loaded on first access and reused for the rest of the
				// process.
				if (ribbonTable == null)
					ribbonTable = ActionList.Load("C1.Win.C1Themes.Serialization.ConvertionTables.RibbonTable.xml");
				return ribbonTable;
			}
		}
		#endregion

		#region Dublicate template handling
		private const string ThemeTemplateResourceName = "ThemeTemplate";

		/// <summary>
		/// Builds one theme document in memory. The C1Theme root element carries the current
		/// ThemeVersion and the name "Template", and its Children element holds the raw text of
		/// every embedded resource whose name contains ".ThemeTemplate.". The document is then
		/// loaded through C1Theme.Load. A missing base properties resource throws before anything
		/// is loaded.
		/// </summary>
		static internal C1Theme LoadDefaultTemplate()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (XmlWriter w = Serializer.CreateXmlWriter(stream))
				{
					w.WriteStartDocument();
					w.WriteStartElement(typeof(C1Theme).Name);
					w.WriteAttributeString(c_DocVersionAttrName, C1Theme.ThemeVersion.ToString());
					w.WriteAttributeString(c_NameAttrName, "Template");
					w.WriteStartElement("Children");

					string[] names = typeof(C1Theme).Assembly.GetManifestResourceNames();
					// Find returns the first resource name containing the base properties file
					// name, or null when none does, which leads to the exception below.
					string baseResource = names.ToList().Find(res => res.Contains("ThemeTemplate.BaseThemeProperties.xml"));

					if (string.IsNullOrEmpty(baseResource))
						throw new Exception(string.Format("Can not find '{0}.BaseThemeProperties.xml' resource.", ThemeTemplateResourceName));

					// The base properties resource is written first, and the rest follow in
					// manifest order. The base resource is skipped in the loop so it is not
					// written twice.
					WriteThemeTemplate(w, baseResource);
					foreach (string resourceName in names)
						if (resourceName != baseResource && resourceName.Contains(string.Format(".{0}.", ThemeTemplateResourceName)))
							WriteThemeTemplate(w, resourceName);

					w.WriteEndElement();
					w.WriteEndElement();
					w.WriteEndDocument();
					// Flushing before seeking makes sure every written byte is in the stream, and
					// the seek lets Load read from the start.
					w.Flush();

					stream.Seek(0, SeekOrigin.Begin);
					try
					{
						// Loading happens inside both using blocks, because the stream is disposed
						// once they end.
						C1Theme theme = new C1Theme();
						theme.Load(stream);
						return theme;
					}
					catch (Exception)
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// WriteRaw inserts the resource text unescaped, so each resource must be an XML fragment
		/// that fits inside the Children element of the generated document.
		/// </summary>
		static void WriteThemeTemplate(XmlWriter w, string resourceName)
		{
			using (StreamReader s = new StreamReader(typeof(C1Theme).Assembly.GetManifestResourceStream(resourceName)))
			{
				string templ = s.ReadToEnd();
				w.WriteRaw(templ);
			}
		}
		#endregion
	}
}
