/*
 * Wraps one picture art effect held in the image brush's extension data list and exposes its
 * position, type, visibility and parameters. Each change is reported to the owning
 * PictureEffectsImpl through NotifyUI, and parameter writes also force a repaint. The nested
 * classes give indexed access to the effect's values. Each parameter object holds only an index
 * and calls back through its array wrapper into this class.
 */
namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using System;


    //
    // 摘要:
    // 一个提供对图片艺术效果的访问权限的类。
    internal sealed class PictureEffectImpl : IPictureEffect
    {
        private PictureEffectsImpl _pictureEffects;
        private global::PictureEffect _pictureEffect;

        public PictureEffectImpl(PictureEffectsImpl pictureEffects, int index)
        {
            _pictureEffects = pictureEffects;
            // Captures the effect object at the given index now, so later reordering of the list
            // does not change which effect this wrapper refers to.
            _pictureEffect = _pictureEffects._imageBrush._x.extensionData[index];
        }

        public PictureEffectImpl(PictureEffectsImpl pictureEffects, global::PictureEffect pictureEffect)
        {
            _pictureEffects = pictureEffects;
            _pictureEffect = pictureEffect;
        }

        public IReadonlyArray<IEffectParameter> EffectParameters
        {
            get
            {
                return new ArrayEffectParameterImpl(this, _pictureEffect);
            }
        }

        public int Position
        {
            // Position is found by searching for the effect object on each read, so it follows
            // moves made elsewhere. Delete treats a negative result as no longer in the list.
            get { return _pictureEffects._imageBrush._x.extensionData.IndexOf(_pictureEffect); }
            set
            {
                var effects = _pictureEffects._imageBrush._x.extensionData;
                if (value >= 0 && value < effects.Enabled)
                {
                    // Moving is done by removing the effect from its current index and inserting
                    // it at the new one, followed by one NotifyUI call.
                    effects.RemoveAt(Position);
                    effects.Insert(value, _pictureEffect);

                    _pictureEffects.NotifyUI();
                }
            }
        }

        public PictureEffectType Type
        {
            get { return _pictureEffect.EffectType; }
        }

        public bool Visible
        {
            get { return _pictureEffect.Enabled; }
            set
            {
                _pictureEffect.Enabled = value;
                _pictureEffects.NotifyUI();
            }
        }

        //
        // 摘要:
        //     Deletes this PictureEffect object.
        public void Delete()
        {
            // Deletion goes through the owner by current index and does nothing when the effect is
            // no longer found.
            int position = Position;
            if (position >= 0)
                _pictureEffects.Delete(position);
        }

        private void SetParameterValue(int index, object value)
        {
            // The owner is notified before the value changes, and painting is forced to refresh
            // after it.
            _pictureEffects.NotifyUI();

            _pictureEffect.SetValue(index, value);

            _pictureEffects.ForceInvalidatePainting();
        }

        private class ArrayEffectParameterImpl : IReadonlyArray<IEffectParameter>
        {
            private global::PictureEffect _pictureEffect;
            private PictureEffectImpl _pictureEffectImpl;

            public ArrayEffectParameterImpl(PictureEffectImpl pictureEffectImpl, global::PictureEffect effect)
            {
                _pictureEffect = effect;
                _pictureEffectImpl = pictureEffectImpl;
            }

            public int Length
            {
                get { return _pictureEffect.ValueCount; }
            }

            public IEffectParameter this[int index]
            {
                get
                {
                    // Indexes outside 0 to ValueCount-1 return null rather than throwing.
                    if (index >= 0 && index < _pictureEffect.ValueCount)
                        return new EffectParameterImpl(this, index);
                    return null;
                }
            }

            internal void SetParameterValue(int index, object value)
            {
                _pictureEffectImpl.SetParameterValue(index, value);
            }

            internal string GetParameterName(int index)
            {
                return _pictureEffect.GetValueName(index);
            }

            internal object GetParameterValue(int index)
            {
                return _pictureEffect.GetValue(index);
            }
        }

        private sealed class EffectParameterImpl : IEffectParameter
        {
            /// <summary>
            /// Only the index is kept, and name and value are read through the array wrapper on
            /// each access, so they reflect the effect's current state.
            /// </summary>
            private ArrayEffectParameterImpl _effectImp;
            private int _index;

            public EffectParameterImpl(ArrayEffectParameterImpl effectImp, int index)
            {
                _effectImp = effectImp;
                _index = index;
            }

            public string Name
            {
                get { return _effectImp.GetParameterName(_index); }
            }

            public object Value
            {
                get
                {
                    return _effectImp.GetParameterValue(_index);
                }
                set
                {
                    _effectImp.SetParameterValue(_index, value);
                }
            }
        }
    }
}
