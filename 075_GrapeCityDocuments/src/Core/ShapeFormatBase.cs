/*
 * Stores a shape's formatting in three keyed layers (direct, inherited and theme) and resolves a
 * property by searching them plus layers supplied by a subclass, where the lowest layer index
 * holding the key wins and that index is reported as the level. CurrentLayer decides which
 * dictionary the IFormattingSource2 DirectFormatting members read and write, and CopyColor uses
 * this to write into the inherited layer. When the document caches formatting, reads use a layer
 * list rebuilt whenever Document.Version changes, after Update has emptied the inherited and theme
 * layers; otherwise they go through TryGetPropertyValue. Abstract hooks let subclasses decide
 * exclusion, prefix resolution and unsupported writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal abstract partial class ShapeFormatBase:ContentObject,IFormattingChain,IFormattingSource2
	{
		/// <summary>
		/// Layer list built by GetInheritedFormattingLayers, reused while caching is on and the
		/// document's Version equals cachedVersion.
		/// </summary>
		private List<Dictionary<string,object>> cachedLayers;
		private ulong cachedVersion;
		/// <summary>
		/// Created on first use by LocalFormats; cleared together with the layers, and also when
		/// the Direct layer becomes empty through RemoveDirectFormatting.
		/// </summary>
		private Dictionary<string, object> localFormats;
		/// <summary>
		/// One dictionary per FormatLayer, all three created in the constructor, so the indexer
		/// lookups by layer key below find an entry.
		/// </summary>
		private Dictionary<FormatLayer, Dictionary<string, object>> layers;
		/// <summary>
		/// Chooses which layer dictionary IFormattingSource2.DirectFormatting reads and writes, and
		/// decides in TryGetPropertyValue and SetDirectFormatting whether the layered path or the
		/// plain single-layer path is taken.
		/// </summary>
		private FormatLayer currentLayer;
		protected IShapeFormat shape;

		#region **Execute abstracts

		protected abstract bool IsInheritanceEnabled();
		protected abstract void ClearCaches();
		protected abstract bool IsDirectOnly();
		protected abstract bool CanApplyFormat(IShapeFormat source);
		protected abstract bool IsExcluded(IShapeFormat source);
		/// <summary>
		/// Called by TryGetPropertyValue for keys that pass IsPrefixMatch; it has to set value,
		/// source and level itself.
		/// </summary>
		protected abstract bool TryResolveFromBase<T>(string key,T defaultValue,out T value,out IFormattingSource2 source,ref int level);
		/// <summary>
		/// Appended after the theme layer, so their entries lose to the three own layers and get
		/// levels from 3 upward.
		/// </summary>
		protected abstract List<Dictionary<string, object>> GetAdditionalLayers();
		protected abstract bool HasKey(string key);
		/// <summary>
		/// Receives Direct-layer writes for keys that IsAlwaysDirect rejects.
		/// </summary>
		protected abstract void SetUnsupportedValue(string key, object value);

		#endregion

		#region ** non public

		protected internal FormatLayer CurrentLayer
		{
			get
			{
				return currentLayer;
			}
			set
			{
				currentLayer = value;
			}
		}


		/// <summary>
		/// Returns true when the key already holds this value and nothing is written, false after
		/// storing; an existing value must be an int or the cast throws.
		/// </summary>
		protected bool SetIntFormat(string key,int value)
		{
			if(!(LocalFormats.ContainsKey(key) && (int)LocalFormats[key]==value))
			{
				LocalFormats[key]=value;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same contract as SetIntFormat, compared with string equality.
		/// </summary>
		protected bool SetStringFormat(string key,string value)
		{
			if(!(LocalFormats.ContainsKey(key) && (string)LocalFormats[key]==value))
			{
				LocalFormats[key]=value;
				return false;
			}
			return true;
		}

		#endregion

		/// <summary>
		/// The shape must be a ShapeBase and a ContentObject, since both casts are dereferenced;
		/// the object starts on the Direct layer with three empty dictionaries.
		/// </summary>
		public ShapeFormatBase(IShapeFormat shape):base((shape as ShapeBase).ParentBody)
		{
			this.shape=shape;
			ParentContent=(this.shape as ContentObject).ParentContent;
			layers=new Dictionary<FormatLayer, Dictionary<string, object>>();
			layers[FormatLayer.Direct]=new Dictionary<string, object>();
			layers[FormatLayer.Inherited]=new Dictionary<string, object>();
			layers[FormatLayer.Theme]=new Dictionary<string, object>();
			CurrentLayer=FormatLayer.Direct;
		}

		public IShapeFormat Shape {
			get {
				return shape;
			}
		}

		public Dictionary<string, object> LocalFormats {
			get {
				if(localFormats==null)
				{
					localFormats=new Dictionary<string, object>();
				}
				return localFormats;
			}
		}

		public Dictionary<string, object> DirectFormats {
			get {
				return layers[FormatLayer.Direct];
			}
		}

		public Dictionary<string, object> InheritedFormats {
			get {
				return layers[FormatLayer.Inherited];
			}
		}

		public Dictionary<string, object> ThemeFormats {
			get {
				return layers[FormatLayer.Theme];
			}
		}

		/// <summary>
		/// These check both that the layer exists and that it has entries; MergeLayers uses them to
		/// skip empty layers.
		/// </summary>
		public bool HasDirectFormats {
			get {
				return layers.ContainsKey(FormatLayer.Direct) && layers[FormatLayer.Direct].Any();
			}
		}

		public bool HasInheritedFormats {
			get {
				return layers.ContainsKey(FormatLayer.Inherited) && layers[FormatLayer.Inherited].Any();
			}
		}

		public bool HasThemeFormats {
			get {
				return layers.ContainsKey(FormatLayer.Theme) && layers[FormatLayer.Theme].Any();
			}
		}

		/// <summary>
		/// Direct starts as a copy of baseFormats, and each later format only adds keys still
		/// missing, so the first to define a key wins. Example: baseFormats {A}, first format
		/// direct {A,B}, second {B,C} gives A from baseFormats, B from the first, C from the
		/// second. Null formats are skipped; the result always holds direct, inherited and theme in
		/// that order.
		/// </summary>
		public static List<Dictionary<string,object>> MergeLayers(Dictionary<string, object> baseFormats,IEnumerable<ShapeFormatBase> formats)
		{
			var result=new List<Dictionary<string,object>>();
			var direct = new Dictionary<string, object>(baseFormats);

			var inherited = new Dictionary<string, object>();

			var theme = new Dictionary<string, object>();

			foreach (var format in formats)
            {
				if(format == null)
                {
					continue;
                }
				if (format.HasDirectFormats)
				{
					CopyMissingEntries(direct, format.DirectFormats);
				}
				if(format.HasInheritedFormats)
				{
					CopyMissingEntries(inherited, format.InheritedFormats);
				}
				if(format.HasThemeFormats)
				{
					CopyMissingEntries(theme, format.ThemeFormats);
				}

			}

			result.Add(direct);
			result.Add(inherited);
			result.Add(theme);

			return result;
		}

		/// <summary>
		/// Clears LocalFormats and every layer, whichever layer is current.
		/// </summary>
		public void ClearFormats()
		{
			LocalFormats.Clear();
			foreach (var layer in layers)
			{
				layer.Value.Clear();
			}
		}

		/// <summary>
		/// Returns false with the layers untouched while the owning shape is copying or when the
		/// subclass excludes the source. Otherwise the inherited and theme layers are emptied
		/// first, then the result is true for an open source and the subclass decision for a closed
		/// one.
		/// </summary>
		public bool Update(IShapeFormat source)
		{
			var shapeBase = this.shape as ShapeBase;
			if ((shapeBase != null && shapeBase.Copying) || IsExcluded(source))
			{
				return false;
			}
			InheritedFormats.Clear();
			ThemeFormats.Clear();
			if (!source.IsClosed)
			{
				return true;
			}
			return CanApplyFormat(source);
		}

		/// <summary>
		/// With the default null KeyPrefix this is false for every key, so TryGetPropertyValue
		/// never reaches TryResolveFromBase.
		/// </summary>
		protected virtual bool IsPrefixMatch(string key)
		{
			return KeyPrefix != null && key.StartsWith(KeyPrefix);
		}

		private const FormatLayer baseLayer=FormatLayer.Direct;

		/// <summary>
		/// Index order sets precedence and level: 0 Direct, 1 Inherited, 2 Theme, then subclass
		/// layers; the arguments are not used.
		/// </summary>
		List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool useStyle, bool useDefaults, TableStyleOverride styleOverride)
		{
			var result = new List<Dictionary<string, object>>{DirectFormats};
			IsInheritanceEnabled();
			result.Add(InheritedFormats);
			result.Add(ThemeFormats);
			result.AddRange(GetAdditionalLayers());
			return result;
		}

		/// <summary>
		/// With caching off the cache is dropped and a fresh list built on each call; with caching
		/// on the list is rebuilt only when Document.Version has moved, after Update has reset the
		/// inherited and theme layers.
		/// </summary>
		private List<Dictionary<string, object>> GetLayers()
		{
			var document = (this as IFormattingSource2).Document;
			if (!document.CacheFormatting)
			{
				cachedLayers = null;
				return (this as IFormattingChain).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
			}
			if (cachedVersion != document.Version)
			{
				Update(Shape);
				cachedVersion = (this as IFormattingSource2).Document.Version;
				cachedLayers = (this as IFormattingChain).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
			}
			return cachedLayers;
		}

		bool IFormattingChain.TryGetPropertyValue<T>(string key, T defaultValue, out T value, out IFormattingSource2 source, ref int level, bool useStyle, bool useDefaults, TableStyleOverride styleOverride)
		{
			// When only direct values count or another layer is current, only the current layer's
			// dictionary is searched and a miss reports level int.MaxValue.
			if (IsDirectOnly() || this.currentLayer != baseLayer)
			{
				if ((this as IFormattingSource2).DirectFormatting.ContainsKey(key))
				{
					value=(T)((this as IFormattingSource2).DirectFormatting[key]);
					source=Shape as IFormattingSource2;
					return true;
				}
				value = default(T);
				source = null;
				level=int.MaxValue;
				return false;
			}
			// Update runs on every layered lookup, emptying the inherited and theme layers unless
			// the shape is copying or the source is excluded.
			Update(shape);
			// Local layers are searched unless inheritance is on and the key matches the prefix.
			// Level grows by 0, 1 or 2 by layer, so a caller starting at 0 gets the same number as
			// the layer index; a theme hit names the document theme's format scheme as source.
			if (!IsInheritanceEnabled() || !IsPrefixMatch(key))
			{
				if (DirectFormats.ContainsKey(key))
				{
					value =(T)(DirectFormats[key]);
					source=Shape as IFormattingSource2;
					return true;
				}

				if (InheritedFormats.ContainsKey(key))
				{
					value =(T)(InheritedFormats[key]);
					source=Shape as IFormattingSource2;
					++level;
					return true;
				}

				if (ThemeFormats.ContainsKey(key))
				{
					value=(T)(ThemeFormats[key]);
					source=(this as IFormattingSource2).Document.Document.Theme.FormatScheme;
					level+=2;
					return true;
				}
			}
			// Prefix keys not found locally, or skipped above, go to the subclass resolver.
			if (IsPrefixMatch(key))
			{
				if (TryResolveFromBase(key, defaultValue, out value, out source, ref level))
				{
					return true;
				}
			}
			// Reaching this point always returns false with level int.MaxValue.
			value = default(T);
			source = null;
			level=int.MaxValue;
			return !(level == int.MaxValue);
		}

		/// <summary>
		/// A null or empty key asks whether the current layer has any entry at all; otherwise a key
		/// counts when any stored key starts with the wrapped key, so nested entries match too.
		/// </summary>
		bool IFormattingSource2.HasDirectFormatting(string key)
		{
			if (((IFormattingSource2)this).DirectFormatting == null || ((IFormattingSource2)this).DirectFormatting.Count==0)
			{
				return false;
			}
			if (string.IsNullOrEmpty(key))
			{
				return true;
			}
			key=FormattingBag.WrapKey(key);
			foreach (string existing in ((IFormattingSource2)this).DirectFormatting.Keys)
			{
				if (existing.StartsWith(key))
				{
					return true;
				}
			}
			return false;
		}

		void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 target)
		{
			// The early exit checks the current layer, but entries are always taken from the
			// Direct layer and written into the target's current direct dictionary.
			if (!((IFormattingSource2)this).HasDirectFormatting(null))
			{
				return;
			}
			var source = DirectFormats;
			var destination = target.DirectFormatting;
			foreach (string key in source.Keys)
			{
				FormattingBag.CopyFormattingEntry(source, destination, key);
			}
		}

		T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
		{
			int level;
			return (this as IFormattingSource2).GetProperty<T>(key, defaultValue, out level);
		}

		T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int level)
		{
			var document = (this as IFormattingSource2).Document;
			// With caching off the lookup starts at level 0 through TryGetPropertyValue; a miss
			// returns defaultValue with level int.MaxValue.
			if (!document.CacheFormatting)
			{
				level = 0;
				T resolved;
				IFormattingSource2 source;
				if ((this as IFormattingChain).TryGetPropertyValue<T>(key, defaultValue, out resolved, out source, ref level, true, true, TableStyleOverride.WholeTable))
				{
					return resolved;
				}
				level = int.MaxValue;
				return defaultValue;
			}
			level = int.MaxValue;
			var value = defaultValue;
			List<Dictionary<string, object>> allLayers = GetLayers();
			// Walking from the last layer to the first lets lower indexes overwrite, so the
			// highest-precedence hit remains. Example: a key in Theme (2) and Direct (0) yields
			// the Direct value and level 0.
			for (int index = allLayers.Count - 1; index >= 0; index--)
			{
				Dictionary<string, object> layer = allLayers[index];
				if (layer.ContainsKey(key))
				{
					value = (T)layer[key];
					level = index;
				}
			}
			return value;
		}

		/// <summary>
		/// Collects every key starting with prefix across all layers, with the same back-to-front
		/// walk so lower layers win on duplicate keys.
		/// </summary>
		Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			List<Dictionary<string, object>> allLayers = GetLayers();
			for (int index = allLayers.Count - 1; index >= 0; index--)
			{
				Dictionary<string, object> layer = allLayers[index];
				foreach (string key in layer.Keys)
				{
					if (key.StartsWith(prefix))
					{
						result[key] = layer[key];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Stored in lowercase, and IsAlwaysDirect lowercases the key too, so the suffix test
		/// ignores case.
		/// </summary>
		static string[] directSuffixes=new string[]{"FinalRGB".ToLower()};

		private static bool IsAlwaysDirect(string key)
		{
			return directSuffixes.Any(suffix => key.ToLower().EndsWith(suffix));
		}

		void IFormattingSource2.SetDirectFormatting(string key, object value)
		{
			// Writes land in the current layer when it isn't Direct or the key ends in FinalRGB;
			// any other Direct-layer write goes to SetUnsupportedValue and is not stored here.
			if (currentLayer!=baseLayer || IsAlwaysDirect(key))
			{
				((IFormattingSource2)this).DirectFormatting[key] = value;
				return;
			}
			SetUnsupportedValue(key, value);
		}

		/// <summary>
		/// Removal hits the current layer; emptying the Direct layer also clears LocalFormats.
		/// </summary>
		void IFormattingSource2.RemoveDirectFormatting(string key)
		{
			((IFormattingSource2)this).DirectFormatting.Remove(key);
			if(currentLayer == baseLayer && !((IFormattingSource2)this).DirectFormatting.Any())
			{
				LocalFormats.Clear();
			}
		}

		/// <summary>
		/// Returns the index of the first layer holding the key, which is also its precedence; with
		/// caching off the level comes from TryGetPropertyValue instead.
		/// </summary>
		int IFormattingSource2.GetFormattingLevel(string key)
		{
			var document = (this as IFormattingSource2).Document;
			if (!document.CacheFormatting)
			{
				int level = 0;
				IFormattingSource2 source;
				object value;
				return (this as IFormattingChain).TryGetPropertyValue<object>(key, null, out value, out source, ref level, true, true, TableStyleOverride.WholeTable) ? level : int.MaxValue;
			}
			var allLayers = GetLayers();
			for (int i = 0; i < allLayers.Count; i++)
			{
				if (allLayers[i].ContainsKey(key))
				{
					return i;
				}
			}
			return int.MaxValue;
		}

		/// <summary>
		/// Levels 0 and 1 name the shape and 2 the theme format scheme; levels from additional
		/// layers and int.MaxValue give null.
		/// </summary>
		IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
		{
			switch ((this as IFormattingSource2).GetFormattingLevel(key))
			{
				case 0:
					return Shape as IFormattingSource2;
				case 1:
					return Shape as IFormattingSource2;
				case 2:
					return (this as IFormattingSource2).Document.Document.Theme.FormatScheme;
				default:
					return null;
			}
		}

		/// <summary>
		/// Acts only when the source is an unthemed default solid. The target's current direct
		/// values are copied into the inherited layer; then, with Inherited current, the target is
		/// trimmed to the reference: extra color adjustments are removed from the end, the Items
		/// entry is dropped if there were extras, and IntRGB or FinalRGB are removed when the
		/// reference lacks them. Example: 3 adjustments on target and 1 on reference removes two
		/// plus Items. The previous layer is restored last.
		/// </summary>
		protected void CopyColor(SolidColor target, SolidColor source, SolidColor reference)
		{
			if (!FillHelper.IsUnthemedDefaultSolid(source))
			{
				return;
			}
			FormatLayer previous = currentLayer;
			target.CopyFormattingValues(target.Store.DirectFormatting, InheritedFormats);
			currentLayer = FormatLayer.Inherited;
			// Counts and flags are read before trimming because the loop below changes the
			// target's count.
			int referenceCount = reference.ColorAdjustments.Count;
			bool hasIntRgb = reference.HasDirectFormatting("IntRGB");
			bool hasFinalRgb = reference.HasDirectFormatting("FinalRGB");
			int targetCount = target.ColorAdjustments.Count;
			if (target.ColorAdjustments.Count != reference.ColorAdjustments.Count)
			{
				while (target.ColorAdjustments.Count > referenceCount)
				{
					target.ColorAdjustments.Remove(target.ColorAdjustments.Count - 1);
				}
			}
			if (targetCount > referenceCount)
			{
				target.ColorAdjustments.RemoveDirectFormatting("Items");
			}
			if (!hasIntRgb)
			{
				target.RemoveDirectFormatting("IntRGB");
			}
			if (!hasFinalRgb)
			{
				target.RemoveDirectFormatting("FinalRGB");
			}
			currentLayer = previous;
		}

		/// <summary>
		/// Keys already in target are kept, so the first source to supply a key wins; the two
		/// variants below apply the same rule filtered by a key predicate.
		/// </summary>
		protected static void CopyMissingEntries(IDictionary<string, object> target, IDictionary<string, object> source)
		{
			foreach (var entry in source)
			{
				if (!target.ContainsKey(entry.Key))
				{
					target.Add(entry);
				}
			}
		}

		protected static void CopyUnmatchedEntries(IDictionary<string, object> target, IDictionary<string, object> source, Predicate<string> match)
		{
			foreach (var entry in source)
			{
				if (!match(entry.Key) && !target.ContainsKey(entry.Key))
				{
					target.Add(entry);
				}
			}
		}

		protected static void CopyMatchedEntries(IDictionary<string, object> target, IDictionary<string, object> source, Predicate<string> match)
  		{
			foreach (var entry in source)
			{
				if (match(entry.Key) && !target.ContainsKey(entry.Key))
				{
					target.Add(entry);
				}
			}
  		}

  		/// <summary>
  		/// Copies the source fill's direct entries into the target store, skipping keys under the
  		/// source image fill's stretch, crop or tile root when the matching flag is set, then
  		/// renames pattern fill keys from the source's parent key to the target's.
  		/// </summary>
  		protected static void CopyFillFormat(FillFormat target, FillFormat source, bool skipStretch, bool skipCrop, bool skipTile)
		{
			Predicate<string> stretchFilter = delegate (string key)
			{
				return key.StartsWith(source.ImageFill.Stretch.RootKey);
			};
			Predicate<string> cropFilter = delegate (string key)
			{
				return key.StartsWith(source.ImageFill.Crop.RootKey);
			};
			Predicate<string> tileFilter = delegate (string key)
			{
				return key.StartsWith(source.ImageFill.Tile.RootKey);
			};
			source.CopyFormattingValuesExcept(source.Store.DirectFormatting, target.Store.DirectFormatting, delegate (string key)
			{
				if (skipStretch && stretchFilter(key))
				{
					return true;
				}
				if (skipCrop && cropFilter(key))
				{
					return true;
				}
				if (skipTile && tileFilter(key))
				{
					return true;
				}
				return false;
			});
			FillHelper.RenameKeyPrefix(target.Store.DirectFormatting, source.PatternFill.ParentKey, target.PatternFill.ParentKey);
		}

		protected void CopySolidColor(SolidColor target, SolidColor source, SolidColor reference)
		{
			if (!FillHelper.IsUnthemedDefaultSolid(source))
			{
				return;
			}
			CopyColor(target, source, reference);
		}

		/// <summary>
		/// Runs only when both fills have direct stops. Stops are paired by index over the source
		/// count, so the target needs at least as many stops.
		/// </summary>
		protected void CopyGradientFill(GradientFill target, GradientFill source, SolidColor reference)
		{
			if (!source.HasDirectStops)
			{
				return;
			}
			if (!target.HasDirectStops)
			{
				return;
			}
			for (var index = 0; index != source.Stops.Count; index++)
			{
				if (FillHelper.IsUnthemedDefaultSolid(source.Stops[index].Color))
				{
					CopyColor(target.Stops[index].Color, source.Stops[index].Color, reference);
				}
			}
		}

		/// <summary>
		/// Fore and back colors are handled separately, each only when it is an unthemed default
		/// solid.
		/// </summary>
		protected void CopyPatternFill(PatternFill target, PatternFill source, SolidColor reference)
		{
			if (FillHelper.IsUnthemedDefaultSolid(source.ForeColor))
			{
				CopyColor(target.ForeColor, source.ForeColor, reference);
			}
			if (FillHelper.IsUnthemedDefaultSolid(source.BackColor))
			{
				CopyColor(target.BackColor, source.BackColor, reference);
			}
			_ = target.HasDirectType;
		}

		GrapeCity.Documents.Word.DocumentBase IFormattingSource2.Document => (shape as IFormattingSource2).Document;
		/// <summary>
		/// Follows currentLayer, so the same interface members read and write different layers
		/// after CurrentLayer changes.
		/// </summary>
		Dictionary<string, object> IFormattingSource2.DirectFormatting => layers[currentLayer];

		/// <summary>
		/// Values 0, 1 and 2 match the layer indexes and levels used by
		/// GetInheritedFormattingLayers and GetFormattingSource.
		/// </summary>
		protected internal enum FormatLayer
		{
			Direct,
			Inherited,
			Theme
		}

		/// <summary>
		/// Subclasses override this so keys with the prefix are resolved by TryResolveFromBase.
		/// </summary>
		protected virtual string KeyPrefix => null;
	}
}
