using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    #region CameraPreset
    /// <summary>
    /// Specifies a preset camera. Used when rendering a scene.
    /// </summary>
    public enum CameraPreset
    {
        /// <summary>
        /// The "special" preset that allows you to set the Latitude, Longitude, and Revolution properties while keeping 
        /// Field of view, Zoom, and Perspective inherited. 
        /// <remarks>When this preset is applied, all properties of the Camera are retained except Latitude, Longitude, 
        /// and Revolution.</remarks>
        /// </summary>
        Custom,
        /// <summary>
        /// In GetPresetVector, the legacy oblique presets all map to zero angles and zero field of
        /// view, the same vector as OrthographicFront.
        /// </summary>
        LegacyObliqueTopLeft,
        LegacyObliqueTop,
        LegacyObliqueTopRight,
        LegacyObliqueLeft,
        LegacyObliqueFront,
        LegacyObliqueRight,
        LegacyObliqueBottomLeft,
        LegacyObliqueBottom,
        LegacyObliqueBottomRight,
        /// <summary>
        /// The legacy perspective presets all map to zero angles with field of view 65.
        /// </summary>
        LegacyPerspectiveTopLeft,
        LegacyPerspectiveTop,
        LegacyPerspectiveTopRight,
        LegacyPerspectiveLeft,
        LegacyPerspectiveFront,
        LegacyPerspectiveRight,
        LegacyPerspectiveBottomLeft,
        LegacyPerspectiveBottom,
        LegacyPerspectiveBottomRight,
        /// <summary>
        ///  Specifies that the orthographic camera should be formally oriented towards the center of the shape specified, 
        ///  and have a field-of-view of zero.
        /// </summary>
        OrthographicFront,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the top of the shape specified, and also the 
        /// top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricTopUp,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the top of the shape specified, and also the 
        /// top of the camera to be upside down, along the negative z-axis.
        /// </summary>
        IsometricTopDown,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the bottom of the shape specified, and also 
        /// the top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricBottomUp,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the bottom of the shape specified, and also 
        /// the top of the camera to be upside down, along the negative z-axis.
        /// </summary>
        IsometricBottomDown,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the left of the shape specified, and also the
        /// top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricLeftUp,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the left of the shape specified, and also the
        /// top of the camera to be upside down, along the negative z-axis.
        /// </summary>
        IsometricLeftDown,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the right of the shape specified, and also the
        /// top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricRightUp,
        /// <summary>
        /// Specifies that the isometric camera should be oriented towards the right of the shape specified, and also the
        /// top of the camera to be upside down, along the negative z-axis.
        /// </summary>
        IsometricRightDown,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the left and top body surfaces of the shape, 
        /// and also the top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricOffAxis1Left,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the right and top body surfaces of the shape, 
        /// and also the top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricOffAxis1Right,
        /// <summary>
        /// Specifies that the off axis isometric camera should be oriented towards the top of the shape, and also the
        /// top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricOffAxis1Top,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the left and top body surfaces of the shape,
        /// and also the top of the camera to be facing away from the top, along the negative z-axis.
        /// </summary>
        IsometricOffAxis2Left,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the right and top body surfaces of the shape,
        /// and also the top of the camera to be facing away from the top, along the negative z-axis.
        /// </summary>
        IsometricOffAxis2Right,
        /// <summary>
        /// Specifies that the off axis isometric camera should be oriented towards the top of the shape, and also the
        /// top of the camera to be facing away from the top, along the negative z-axis.
        /// </summary>
        IsometricOffAxis2Top,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the left and bottom body surfaces of the shape, 
        /// and also the top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricOffAxis3Left,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the right and bottom body surfaces of the 
        /// shape, and also the top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricOffAxis3Right,
        /// <summary>
        /// Specifies that the off axis isometric camera should be oriented towards the bottom of the shape, and also 
        /// the top of the camera to be "standing up" along the positive z-axis.
        /// </summary>
        IsometricOffAxis3Bottom,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the left and bottom body surfaces of the shape,
        /// and also the top of the camera to be facing away from the top, along the negative z-axis.
        /// </summary>
        IsometricOffAxis4Left,
        /// <summary>
        /// Specifies that the off axis isometric camera should be between the right and bottom body surfaces of the shape, 
        /// and also the top of the camera to be facing away from the top, along the negative z-axis.
        /// </summary>
        IsometricOffAxis4Right,
        /// <summary>
        /// Specifies that the off axis isometric camera should be oriented towards the bottom of the shape, and also 
        /// the top of the camera to be facing away from the top, along the negative z-axis.
        /// </summary>
        IsometricOffAxis4Bottom,
        /// <summary>
        /// The oblique presets also map to the all-zero vector.
        /// </summary>
        ObliqueTopLeft,
        ObliqueTop,
        ObliqueTopRight,
        ObliqueLeft,
        ObliqueRight,
        ObliqueBottomLeft,
        ObliqueBottom,
        ObliqueBottomRight,
        /// <summary>
        /// The perspective presets use field of view 45, except the two HeroicExtreme presets,
        /// which use 80.
        /// </summary>
        PerspectiveFront,
        PerspectiveLeft,
        PerspectiveRight,
        PerspectiveAbove,
        PerspectiveBelow,
        PerspectiveAboveLeftFacing,
        PerspectiveAboveRightFacing,
        PerspectiveContrastingLeftFacing,
        PerspectiveContrastingRightFacing,
        PerspectiveHeroicLeftFacing,
        PerspectiveHeroicRightFacing,
        PerspectiveHeroicExtremeLeftFacing,
        PerspectiveHeroicExtremeRightFacing,
        PerspectiveRelaxed,
        PerspectiveRelaxedModerately
    } 
    #endregion

    /// <summary>
    /// Specifies a camera used for rendering a scene.
    /// </summary>
    public class Camera : FormattingBag
    {
        /// <summary>
        /// A root camera rejects writes to Perspective and Zoom and always reports its stored
        /// preset, never Custom.
        /// </summary>
        private readonly bool _isRoot;
        private Rotation _rotation;

        internal Camera(IFormattingSource2 doc, string rootKey, string defaultKey, bool isRoot)
            : base(doc, rootKey, defaultKey)
        {
            _isRoot = isRoot;
        }

        internal Camera(IFormattingSource2 doc, string rootKey, Camera src)
            : this(doc, rootKey, src.FormattingKey, src._isRoot)
        {
            src.CopyFormattingsTo(doc);
        }

        /// <summary>
        /// Specifies a preset camera. Used when rendering a scene.
        /// <remarks>
        /// <para>Outside of a DrawingML package, this element specifies how the document should be rendered using a 
        /// predefined camera model and illumination.</para>
        /// <para>The default value is <see cref="CameraPreset.OrthographicFront"/>.</para>
        /// </remarks>
        /// </summary>
        public CameraPreset Preset
        {
            get
            {
                // The stored preset is reported as Custom when the current field of view or any
                // rotation angle differs from its vector. For example, a stored PerspectiveLeft
                // (latitude 20, field of view 45) with Perspective set to 50 reads back as Custom,
                // while the stored value stays PerspectiveLeft.
                CameraPreset preset = _Preset;
                if (IsCustomPreset(preset))
                    return CameraPreset.Custom;
                return preset;
            }
            set
            {
                // Custom is only ever derived, so it cannot be stored. Reset clears the bag first
                // so earlier Perspective and Zoom values do not carry over, and Perspective then
                // defaults to the new preset's field of view.
                if (value == CameraPreset.Custom)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message128, value.ToString(), null, "Preset"));
                Reset();
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Specifies the field of view of a camera. This determines the visual effect of "perspective" (distances 
        /// across the camera's field of view will appear to be foreshortened the further they are away from the 
        /// camera. In an orthographic projection, no such effect is observed).
        /// <remarks>The default value is 0.</remarks>
        /// </summary>
        public float Perspective
        {
            get
            {
                return GetPropertyFormatting(DefaultPerspective);
            }
            set
            {
                // A root camera throws before the range check. The accepted range is 0 to 120
                // inclusive.
                if (_isRoot)
                    throw new IsReadOnlyException();
                if (value < 0 || value > 120)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 120f, "Perspective"));
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Specifies the zoom factor that should be applied when rendering a scene. 
        /// <remarks>
        /// The default value is 100.
        /// The valie should be non-negative percentage.
        /// </remarks>
        /// </summary>
        public float Zoom
        {
            get
            {
                return GetPropertyFormatting<float>(100);
            }
            set
            {
                // Only negative values are refused. Zero is accepted, and there is no upper limit.
                if (_isRoot)
                    throw new IsReadOnlyException(Store);
                if (value < 0)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Zoom"));
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Specifies the rotation of a camera. If this element is omitted, then the default rotation of the camera should
        /// be 0Pi (radians) about the axis in question.
        /// </summary>
        public Rotation Rotation
        {
            get
            {
                if (_rotation == null)
                {
                    // The providers read the stored preset on every call, so a later Preset change
                    // moves the rotation's fallback angles without rebuilding this cached object.
                    _rotation = new Rotation(Store, RootKey, FormattingKey, _isRoot)
                    {
                        LatitudeProvider = GetLatitude,
                        LongitudeProvider = GetLongitude,
                        RevolutionProvider = GetRevolution
                    };
                }
                return _rotation;
            }
        }

        /// <summary>
        /// Resets the camera to defaults.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }
        protected internal override void FixInheritedValues()
        {
            SetFormatting("Preset", _Preset, CameraPreset.OrthographicFront);
            SetFormatting("Perspective", Perspective, DefaultPerspective);
            SetFormatting("Zoom", Zoom, 100.0f);

            Rotation.FixInheritedValues();
        }

        #region internal methods
        internal bool IsNonDefault
        {
            get
            {
                // Changes to Perspective and rotation count through Preset, which reports Custom
                // when they depart from the preset's vector.
                return Preset != CameraPreset.OrthographicFront || Zoom != 100.0f;
            }
        }
        internal CameraPreset DirectPreset 
        {
            // Reads only the directly stored value, without the Custom check, and falls back to
            // OrthographicFront.
            get { return GetDirectFormatting("Preset", CameraPreset.OrthographicFront); }
        }

        internal bool HasDirectPreset
        {
            get { return HasDirectPropertyFormatting("HasDirectPreset"); }
        }
        internal bool HasDirectPerspective
        {
            get { return HasDirectPropertyFormatting("HasDirectPerspective"); }
        }
        internal bool HasDirectZoom
        {
            get { return HasDirectPropertyFormatting("HasDirectZoom"); }
        }
        internal bool HasDirectRotation
        {
            get { return HasDirectFormatting(RootKey, "Rotation"); }
        }
        #endregion

        #region private/protected
        #region methods
        bool IsCustomPreset(CameraPreset preset)
        {
            // A root camera always keeps its stored preset.
            if (_isRoot)
                return false;

            // Floats are compared exactly, so 45.0001 against a preset's 45 already counts as
            // custom. An unset Perspective reads the preset's own field of view and so never
            // triggers this.
            CameraAngles camera = GetPresetVector(preset);
            if (Perspective != camera.FieldOfView)
                return true;
            if (Rotation.Latitude != camera.Latitude)
                return true;
            if (Rotation.Longitude != camera.Longitude)
                return true;
            if (Rotation.Revolution != camera.Revolution)
                return true;
            return false;
        }

        /// <summary>
        /// These are the fallback angles handed to Rotation, and they follow the raw stored preset.
        /// </summary>
        private float GetLatitude()
        {
            return CurrentVector.Latitude;
        }

        private float GetLongitude()
        {
            return CurrentVector.Longitude;
        }

        private float GetRevolution()
        {
            return CurrentVector.Revolution;
        }

        private float DefaultPerspective
        {
            get
            {
                return CurrentVector.FieldOfView;
            }
        }

        #endregion methods
        private CameraPreset _Preset
        {
            // This is the raw stored preset, without the Custom check. Preset calls
            // IsCustomPreset, which reaches here through Perspective, DefaultPerspective and
            // CurrentVector, so using Preset here would recurse endlessly.
            get { return GetPropertyFormatting(CameraPreset.OrthographicFront); }
        }
        private CameraAngles CurrentVector
        {
            get { return GetPresetVector(_Preset); }
        }
        #endregion

        /// <summary>
        /// An all-zero instance is the default vector, with every angle and the field of view at 0.
        /// In the tables below, angles run from 0 up to below 360.
        /// </summary>
        internal struct CameraAngles
        {
            public float Latitude; // in degrees
            public float Longitude; // in degrees
            public float Revolution; // in degrees
            public float FieldOfView;
        }

        /// <summary>
        /// Custom and any preset not listed fall through to the zero vector.
        /// </summary>
        private static CameraAngles GetPresetVector(CameraPreset preset)
        {
            switch (preset)
            {
                case CameraPreset.LegacyObliqueTopLeft:
                case CameraPreset.LegacyObliqueTop:
                case CameraPreset.LegacyObliqueTopRight:
                case CameraPreset.LegacyObliqueLeft:
                case CameraPreset.LegacyObliqueFront:
                case CameraPreset.LegacyObliqueRight:
                case CameraPreset.LegacyObliqueBottomLeft:
                case CameraPreset.LegacyObliqueBottom:
                case CameraPreset.LegacyObliqueBottomRight:
                {
                    return new CameraAngles() { }; // default vector
                }

                case CameraPreset.LegacyPerspectiveTopLeft:
                case CameraPreset.LegacyPerspectiveTop:
                case CameraPreset.LegacyPerspectiveTopRight:
                case CameraPreset.LegacyPerspectiveLeft:
                case CameraPreset.LegacyPerspectiveFront:
                case CameraPreset.LegacyPerspectiveRight:
                case CameraPreset.LegacyPerspectiveBottomLeft:
                case CameraPreset.LegacyPerspectiveBottom:
                case CameraPreset.LegacyPerspectiveBottomRight:
                {
                    return new CameraAngles() { FieldOfView = 65 };
                }

                case CameraPreset.OrthographicFront:
                {
                    return new CameraAngles() { }; // default vector
                }

                case CameraPreset.IsometricTopUp:
                {
                    // The Up and Down isometric pairs mirror latitude and revolution about 360,
                    // for example 314.7 + 45.3 = 360 and 60.2 + 299.8 = 360, while longitude stays
                    // shared within a pair.
                    return new CameraAngles()
                    {
                        Latitude = 314.7f,
                        Longitude = 324.6f,
                        Revolution = 60.2f
                    };
                }

                case CameraPreset.IsometricTopDown:
                {
                    return new CameraAngles()
                    {
                        Latitude = 45.3f,
                        Longitude = 324.6f,
                        Revolution = 299.8f
                    };
                }

                case CameraPreset.IsometricBottomUp:
                {
                    return new CameraAngles()
                    {
                        Latitude = 45.3f,
                        Longitude = 35.4f,
                        Revolution = 60.2f
                    };
                }

                case CameraPreset.IsometricBottomDown:
                {
                    return new CameraAngles()
                    {
                        Latitude = 314.7f,
                        Longitude = 35.4f,
                        Revolution = 299.8f
                    };
                }

                case CameraPreset.IsometricLeftUp:
                {
                    return new CameraAngles()
                    {
                        Latitude = 45,
                        Longitude = 325
                    };
                }

                case CameraPreset.IsometricLeftDown:
                {
                    return new CameraAngles()
                    {
                        Latitude = 45,
                        Longitude = 35
                    };
                }

                case CameraPreset.IsometricRightUp:
                {
                    return new CameraAngles()
                    {
                        Latitude = 315,
                        Longitude = 35
                    };
                }

                case CameraPreset.IsometricRightDown:
                {
                    return new CameraAngles()
                    {
                        Latitude = 315,
                        Longitude = 325
                    };
                }

                case CameraPreset.IsometricOffAxis1Left:
                {
                    return new CameraAngles()
                    {
                        Latitude = 64,
                        Longitude = 18
                    };
                }

                case CameraPreset.IsometricOffAxis1Right:
                {
                    return new CameraAngles()
                    {
                        Latitude = 334,
                        Longitude = 18
                    };
                }

                case CameraPreset.IsometricOffAxis1Top:
                {
                    return new CameraAngles()
                    {
                        Latitude = 306.5f,
                        Longitude = 301.3f,
                        Revolution = 57.6f
                    };
                }

                case CameraPreset.IsometricOffAxis2Left:
                {
                    return new CameraAngles()
                    {
                        Latitude = 26,
                        Longitude = 18
                    };
                }

                case CameraPreset.IsometricOffAxis2Right:
                {
                    return new CameraAngles()
                    {
                        Latitude = 296,
                        Longitude = 18
                    };
                }

                case CameraPreset.IsometricOffAxis2Top:
                {
                    return new CameraAngles()
                    {
                        Latitude = 53.5f,
                        Longitude = 301.3f,
                        Revolution = 302.4f
                    };
                }

                case CameraPreset.IsometricOffAxis3Left:
                {
                    return new CameraAngles()
                    {
                        Latitude = 64,
                        Longitude = 342
                    };
                }

                case CameraPreset.IsometricOffAxis3Right:
                {
                    return new CameraAngles()
                    {
                        Latitude = 334,
                        Longitude = 342
                    };
                }

                case CameraPreset.IsometricOffAxis3Bottom:
                {
                    return new CameraAngles()
                    {
                        Latitude = 306.5f,
                        Longitude = 58.7f,
                        Revolution = 302.4f
                    };
                }

                case CameraPreset.IsometricOffAxis4Left:
                {
                    return new CameraAngles()
                    {
                        Latitude = 26,
                        Longitude = 342
                    };
                }

                case CameraPreset.IsometricOffAxis4Right:
                {
                    return new CameraAngles()
                    {
                        Latitude = 296,
                        Longitude = 342
                    };
                }

                case CameraPreset.IsometricOffAxis4Bottom:
                {
                    return new CameraAngles()
                    {
                        Latitude = 53.5f,
                        Longitude = 58.7f,
                        Revolution = 57.6f
                    };
                }

                case CameraPreset.ObliqueTopLeft:
                case CameraPreset.ObliqueTop:
                case CameraPreset.ObliqueTopRight:
                case CameraPreset.ObliqueLeft:
                case CameraPreset.ObliqueRight:
                case CameraPreset.ObliqueBottomLeft:
                case CameraPreset.ObliqueBottom:
                case CameraPreset.ObliqueBottomRight:
                {
                    return new CameraAngles() { }; // default vector
                }

                case CameraPreset.PerspectiveFront:
                {
                    return new CameraAngles() { FieldOfView = 45f };
                }

                case CameraPreset.PerspectiveLeft:
                {
                    // Left and Right mirror each other about 360 on latitude (20 and 340), and
                    // Above and Below do the same on longitude.
                    return new CameraAngles()
                    {
                        Latitude = 20,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveRight:
                {
                    return new CameraAngles()
                    {
                        Latitude = 340,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveAbove:
                {
                    return new CameraAngles()
                    {
                        Longitude = 340,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveBelow:
                {
                    return new CameraAngles()
                    {
                        Longitude = 20,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveAboveLeftFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 14.3f,
                        Longitude = 39.3f,
                        Revolution = 341.1f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveAboveRightFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 345.7f,
                        Longitude = 39.3f,
                        Revolution = 18.9f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveContrastingLeftFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 43.9f,
                        Longitude = 10.4f,
                        Revolution = 356.4f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveContrastingRightFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 316.1f,
                        Longitude = 10.4f,
                        Revolution = 3.6f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveHeroicLeftFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 14.3f,
                        Longitude = 349f,
                        Revolution = 2.6f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveHeroicRightFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 347.5f,
                        Longitude = 349f,
                        Revolution = 357.4f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveHeroicExtremeLeftFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 34.5f,
                        Longitude = 8.1f,
                        Revolution = 357.1f,
                        FieldOfView = 80
                    };
                }

                case CameraPreset.PerspectiveHeroicExtremeRightFacing:
                {
                    return new CameraAngles()
                    {
                        Latitude = 325.5f,
                        Longitude = 8.1f,
                        Revolution = 2.9f,
                        FieldOfView = 80
                    };
                }

                case CameraPreset.PerspectiveRelaxed:
                {
                    return new CameraAngles()
                    {
                        Longitude = 309.6f,
                        FieldOfView = 45
                    };
                }

                case CameraPreset.PerspectiveRelaxedModerately:
                {
                    return new CameraAngles()
                    {
                        Longitude = 324.8f,
                        FieldOfView = 45
                    };
                }

                default:
                {
                    return new CameraAngles(); // default vector
                }
            }
        }
    }
}
