/*
 * Exposes the ordered effect list stored in the image brush's _x.extensionData as IPictureEffect
 * wrappers, and creates that list on the first insert. The public Delete and Insert call NotifyUI
 * on the owning shape before they change the list and ForceInvalidatePainting after it. The
 * internal Replace methods delete by effect type and then insert, which appends the new effect.
 */
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
	using PictureEffect = global::PictureEffect;
	internal sealed class PictureEffectsImpl : IPictureEffects
	{
		Shape _shape;

		internal ImageBrush _imageBrush;

		public PictureEffectsImpl(Shape shape, ImageBrush imageBrush)
		{
			_shape = shape;
			_imageBrush = imageBrush;
		}

		public IPictureEffect this[int index]
		{
			get
			{
				// An index out of range returns null rather than throwing. Each read builds a
				// fresh wrapper, so two reads of the same index give different objects.
				if (index < 0 || index >= Count)
					return null;

				return new PictureEffectImpl(this, index);
			}
		}

		/// <summary>
		/// Enabled serves as the count here, and the count is 0 while no list exists yet.
		/// </summary>
		public int Count { get => _imageBrush._x.extensionData?.Enabled ?? 0; }

		public void Delete(int index = -1)
		{
			var pictureEffect = _imageBrush._x.extensionData;
			if (pictureEffect == null)
				return;

			NotifyUI();
			// A negative index, including the default -1, clears every effect. An index at or past
			// Enabled removes nothing, but NotifyUI and ForceInvalidatePainting still run.
			if (index < 0)
				pictureEffect.Clear();
			else if (index < pictureEffect.Enabled)
				pictureEffect.RemoveAt(index);

			ForceInvalidatePainting();
		}

		public IPictureEffect Insert(PictureEffectType effectType, int position = -1)
		{
			var pictureEffect = PictureEffect.CreateEffect(effectType);
			Insert(pictureEffect, position);

			return new PictureEffectImpl(this, pictureEffect);
		}

		void Insert(PictureEffect pictureEffect, int position = -1)
		{
			if (pictureEffect == null)
				return;

			NotifyUI();

			var effects = _imageBrush._x.extensionData;
			if (effects == null)
				_imageBrush._x.extensionData = effects = new PictureEffectList(_imageBrush);

			// An out-of-range position appends: with 3 effects, a position of -1 or 7 becomes 3.
			if (position < 0 || position > effects.Enabled)
				position = effects.Enabled;

			effects.Insert(position, pictureEffect);

			ForceInvalidatePainting();
		}

		/// <summary>
		/// Removes the first effect of this type, then appends a new one, so the replacement ends
		/// up last in the list rather than in the old slot.
		/// </summary>
		internal IPictureEffect Replace(PictureEffectType effectType)
		{
			Delete(effectType);
			return Insert(effectType);
		}

		internal void Replace(PictureEffect effect)
		{
			Delete(effect.EffectType);
			Insert(effect);
		}

		internal PictureEffect GetPictureEffect(PictureEffectType effectType)
		{
			var pictureEffects = _imageBrush._x.extensionData;
			if (pictureEffects != null)
			{
				for (int i = 0, count = pictureEffects.Enabled; i < count; i++)
				{
					var pictureEffect = pictureEffects[i];
					if (pictureEffect.EffectType == effectType)
						return pictureEffect;
				}
			}

			return null;
		}

		void Delete(PictureEffectType effectType)
		{
			var pictureEffects = _imageBrush._x.extensionData;
			if (pictureEffects == null)
				return;

			// None works as a wildcard that clears the whole list.
			if (effectType == PictureEffectType.None)
			{
				pictureEffects.Clear();
				return;
			}

			for (int i = 0, count = pictureEffects.Enabled; i < count; i++)
			{
				var pictureEffect = pictureEffects[i];
				if (pictureEffect.EffectType == effectType)
				{
					// Only the first match is removed, and returning at once keeps the loop from
					// reading past the shortened list.
					pictureEffects.RemoveAt(i);
					return;
				}
			}
		}

		internal void NotifyUI() => _shape.NotifyUI(false, true, true);

		internal void ForceInvalidatePainting() => _shape.ForceInvalidatePainting();
	}
}
