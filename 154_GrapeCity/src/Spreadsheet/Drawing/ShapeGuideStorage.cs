/*
 * Keeps the named guides of one preset shape: Add appends each guide to an array and records its
 * name in a dictionary, and Lookup and GetShapeGuideName convert between names and ushort indices.
 * Positions in the array start at 0, while built-in guides such as width and height use fixed
 * constants counting down from the top of the ushort range. A storage should come from Create,
 * because Add and Lookup use the dictionary directly. OverridePreset copies adjusted parameter
 * values from a cloned storage back into this one, guide by guide, matching them by name.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Stores shape guides that are built-in to a PresetShape.
    /// </summary>
    /// <remarks>
    /// Call <see cref="Create"/> to create a storage.
    /// </remarks>
    internal struct ShapeGuideStorage
    {
        // shapeGuideIndex
        internal const ushort MAX_CUSTOM_SHAPE_GUIDE_ID = 65377;

        /// <summary>
        /// The built-in constants count down from 0xFFFE, just below this value, so they sit at the
        /// top of the ushort range, far from the array positions that Add hands out from 0.
        /// </summary>
        internal const ushort SHAPE_GUIDE_UNDEFINED = 0xFFFF; // undefined shape guide index.
        // built-in shape guide index
        internal const ushort SHAPE_GUIDE_W = 0xFFFE;
        internal const ushort SHAPE_GUIDE_H = 0xFFFD;
        internal const ushort SHAPE_GUIDE_L = 0xFFFC;
        internal const ushort SHAPE_GUIDE_T = 0xFFFB;
        internal const ushort SHAPE_GUIDE_R = 0xFFFA;
        internal const ushort SHAPE_GUIDE_B = 0xFFF9;
        internal const ushort SHAPE_GUIDE_VC = 0xFFF8;
        internal const ushort SHAPE_GUIDE_HC = 0xFFF7;
        internal const ushort SHAPE_GUIDE_3CD4 = 0xFFF6;
        internal const ushort SHAPE_GUIDE_3CD8 = 0xFFF5;
        internal const ushort SHAPE_GUIDE_5CD8 = 0xFFF4;
        internal const ushort SHAPE_GUIDE_7CD8 = 0xFFF3;
        internal const ushort SHAPE_GUIDE_CD2 = 0xFFF2;
        internal const ushort SHAPE_GUIDE_CD3 = 0xFFF1;
        internal const ushort SHAPE_GUIDE_CD4 = 0xFFF0;
        internal const ushort SHAPE_GUIDE_CD8 = 0xFFEF;
        internal const ushort SHAPE_GUIDE_LS = 0xFFEE;
        internal const ushort SHAPE_GUIDE_SS = 0xFFED;
        internal const ushort SHAPE_GUIDE_SSD2 = 0xFFEC;
        internal const ushort SHAPE_GUIDE_SSD4 = 0xFFEB;
        internal const ushort SHAPE_GUIDE_SSD6 = 0xFFEA;
        internal const ushort SHAPE_GUIDE_SSD8 = 0xFFE9; 
        internal const ushort SHAPE_GUIDE_SSD16 = 0xFFE8;
        internal const ushort SHAPE_GUIDE_SSD32 = 0xFFE7;
        internal const ushort SHAPE_GUIDE_WD2 = 0xFFE6;
        internal const ushort SHAPE_GUIDE_WD3 = 0xFFE5;
        internal const ushort SHAPE_GUIDE_WD4 = 0xFFE4;
        internal const ushort SHAPE_GUIDE_WD5 = 0xFFE3;
        internal const ushort SHAPE_GUIDE_WD6 = 0xFFE2;
        internal const ushort SHAPE_GUIDE_WD8 = 0xFFE1;
        internal const ushort SHAPE_GUIDE_WD10 = 0xFFE0;
        internal const ushort SHAPE_GUIDE_WD12 = 0xFFDF;
        internal const ushort SHAPE_GUIDE_WD32 = 0xFFDE;
        internal const ushort SHAPE_GUIDE_HD2 = 0xFFDD;
        internal const ushort SHAPE_GUIDE_HD3 = 0xFFDC;
        internal const ushort SHAPE_GUIDE_HD4 = 0xFFDB;
        internal const ushort SHAPE_GUIDE_HD5 = 0xFFDA;
        internal const ushort SHAPE_GUIDE_HD6 = 0xFFD9;
        internal const ushort SHAPE_GUIDE_HD8 = 0xFFD8;
        internal const ushort SHAPE_GUIDE_HD10 = 0xFFD7;

        // default preset shape guides.
        internal static readonly ShapeGuide[] PresetShapeGuides;

        /// <summary>
        /// Fills the shared table with 41 guides, one for each Formula value from 0 to 40, in that
        /// order, so entry i holds formula i.
        /// </summary>
        static ShapeGuideStorage() {
            int c = 41;
            PresetShapeGuides = new ShapeGuide[c];

            for (int i = 0; i < c; i++) {
                PresetShapeGuides[i] = new ShapeGuide((ShapeGuide.Formula)(byte)i);
            }
        }

        /// <summary>
        /// Gets whether the storage is empty.
        /// </summary>
        internal bool IsEmpty() {
            // A null dictionary counts as empty, so a storage that was never given a dictionary
            // still reports empty when it holds no guides.
            return _shapeGuides._size == 0 && ((_lookupDict == null) || _lookupDict.Count == 0);
        }

        /// <summary>
        /// Clone the storage.
        /// </summary>
        /// <returns>The clone of the shape guide storage.</returns>
        internal ShapeGuideStorage Clone() {
            // A fresh storage receives copies made by Utils.Clone and DynamicArray.Clone, so the
            // clone keeps the same name-to-index pairs and the same guide order.
            ShapeGuideStorage clone = new ShapeGuideStorage();
            clone._lookupDict = GrapeCity.CalcEngine.Utils.Clone(_lookupDict);
            clone._shapeGuides = _shapeGuides.Clone();
            return clone;
        }

        /// <summary>
        /// Overrides the shape guides of this preset storage with the avLst.
        /// </summary>
        internal void OverridePreset(ref ShapeGuideStorage cloneStorage, ref DynamicArray<ushort> avLst) {
            // avLst holds positions in this storage's array. Each guide at those positions is
            // matched by name in cloneStorage, and its three parameters are overridden from the
            // matching guide's parameters. The matched name must be in cloneStorage's dictionary,
            // so that Lookup returns an array position and not a built-in constant or
            // SHAPE_GUIDE_UNDEFINED.
            int curIdx;
            int avLstCnt = avLst._size;
            ushort[] avLstInnerArray = avLst._innerArray;
            var shapeGuideInnerArray = _shapeGuides._innerArray;
            var cloneInnerArray = cloneStorage._shapeGuides._innerArray;

            // Only the entries listed in avLst are visited, so guides not named there keep their
            // own parameter values.
            for (int i = 0; i < avLstCnt; i++) {
                curIdx = avLstInnerArray[i];
                ref var curShapeGuide = ref shapeGuideInnerArray[curIdx];
                // The match goes by name, not by position, so the two storages may hold their
                // guides in different orders.
                ref var cloneShapeGuide = ref cloneInnerArray[cloneStorage.Lookup(curShapeGuide._name)];
                curShapeGuide._param1.OverridePreset(ref cloneShapeGuide._param1);
                curShapeGuide._param2.OverridePreset(ref cloneShapeGuide._param2);
                curShapeGuide._param3.OverridePreset(ref cloneShapeGuide._param3);
            }
        }

        // lookup from name to index 
        internal Dictionary<string, ushort> _lookupDict;
        // guide name / value pairs are stored in _shapeGuides. 
        internal DynamicArray<ShapeGuide> _shapeGuides;

        /// <summary>
        /// The dictionary uses ordinal comparison, so guide names match case-sensitively: "W" does
        /// not find a guide named "w".
        /// </summary>
        internal static ShapeGuideStorage Create() {
            ShapeGuideStorage result = new ShapeGuideStorage();
            result._lookupDict = new Dictionary<string, ushort>(StringComparer.Ordinal);
            result._shapeGuides = new DynamicArray<ShapeGuide>(0);
            return result;
        }

        /// <summary>
        /// Both Add overloads read the current size before appending, so the recorded index is the
        /// new guide's position. For example, with three guides stored, the fourth is recorded as
        /// 3.
        /// </summary>
        internal void Add(ref ShapeGuide shapeGuide)
        {
            int index = _shapeGuides._size;
            _shapeGuides.Add(shapeGuide);
            // Dictionary.Add throws on a duplicate name, and by then the guide has already been
            // appended to the array.
            _lookupDict.Add(shapeGuide._name, (ushort)index);
        }

        /// <summary>
        /// Same steps as the ref overload, but it also returns the position, so a caller can keep
        /// the index without a later Lookup.
        /// </summary>
        internal ushort Add(ShapeGuide shapeGuide)
        {
            // The size is cast to ushort, so positions share the range in which the built-in
            // constants occupy the top values.
            ushort index = (ushort)_shapeGuides._size;
            _shapeGuides.Add(shapeGuide);
            _lookupDict.Add(shapeGuide._name, index);
            return index;
        }

        internal ushort Lookup(string name)
        {
            // Names added to this storage are checked before the built-in names, so a stored guide
            // named "w" shadows the built-in width guide and returns its array position.
            if(_lookupDict.TryGetValue(name, out ushort value))
            {
                return value;
            }

            // built-in shape guide names.
            switch(name)
            {
                case "w": return SHAPE_GUIDE_W;
                case "h": return SHAPE_GUIDE_H;
                case "l": return SHAPE_GUIDE_L;
                case "t": return SHAPE_GUIDE_T;
                case "r": return SHAPE_GUIDE_R;
                case "b": return SHAPE_GUIDE_B;
                case "hc": return SHAPE_GUIDE_HC;
                // The vertical centre is looked up by its standard name "vc" and by "v", and
                // GetShapeGuideName maps SHAPE_GUIDE_VC back to "vc", so the two methods stay inverse for it.
                case "vc":
                case "v": return SHAPE_GUIDE_VC;
                case "_3cd4": return SHAPE_GUIDE_3CD4;
                case "_3cd8": return SHAPE_GUIDE_3CD8;
                case "_5cd8": return SHAPE_GUIDE_5CD8;
                case "_7cd8": return SHAPE_GUIDE_7CD8;
                case "cd2": return SHAPE_GUIDE_CD2;
                case "cd3": return SHAPE_GUIDE_CD3;
                case "cd4": return SHAPE_GUIDE_CD4;
                case "cd8": return SHAPE_GUIDE_CD8;
                case "ls": return SHAPE_GUIDE_LS;
                case "ss": return SHAPE_GUIDE_SS;
                case "ssd2": return SHAPE_GUIDE_SSD2;
                case "ssd4": return SHAPE_GUIDE_SSD4;
                case "ssd6": return SHAPE_GUIDE_SSD6;
                case "ssd8": return SHAPE_GUIDE_SSD8;
                case "wd2": return SHAPE_GUIDE_WD2;
                case "wd3": return SHAPE_GUIDE_WD3;
                case "wd4": return SHAPE_GUIDE_WD4;
                case "wd5": return SHAPE_GUIDE_WD5;
                case "wd6": return SHAPE_GUIDE_WD6;
                case "wd8": return SHAPE_GUIDE_WD8;
                case "wd10": return SHAPE_GUIDE_WD10;
                case "hd2": return SHAPE_GUIDE_HD2;
                case "hd3": return SHAPE_GUIDE_HD3;
                case "hd4": return SHAPE_GUIDE_HD4;
                case "hd6": return SHAPE_GUIDE_HD6;
                case "hd10": return SHAPE_GUIDE_HD10;
                // Any other name yields SHAPE_GUIDE_UNDEFINED. This includes names of constants
                // that have no case here, such as "hd5".
                default: return SHAPE_GUIDE_UNDEFINED;
            }
        }

        /// <summary>
        /// Reverses Lookup for the listed built-in constants. Any other value is treated as a
        /// position in the guide array.
        /// </summary>
        internal string GetShapeGuideName(ushort shapeGuideIndex) 
        {
            switch(shapeGuideIndex) 
            {
                case SHAPE_GUIDE_W: return "w";
                case SHAPE_GUIDE_H: return "h";
                case SHAPE_GUIDE_L: return "l";
                case SHAPE_GUIDE_T: return "t";
                case SHAPE_GUIDE_R: return "r";
                case SHAPE_GUIDE_B: return "b";
                case SHAPE_GUIDE_VC: return "vc";
                case SHAPE_GUIDE_HC: return "hc";
                case SHAPE_GUIDE_3CD4: return "_3cd4";
                case SHAPE_GUIDE_3CD8: return "_3cd8";
                case SHAPE_GUIDE_5CD8: return "_5cd8";
                case SHAPE_GUIDE_7CD8: return "_7cd8";
                case SHAPE_GUIDE_CD2: return "cd2";
                case SHAPE_GUIDE_CD3: return "cd3";
                case SHAPE_GUIDE_CD4: return "cd4";
                case SHAPE_GUIDE_CD8: return "cd8";
                case SHAPE_GUIDE_LS: return "ls";
                case SHAPE_GUIDE_SS: return "ss";
                case SHAPE_GUIDE_SSD2: return "ssd2";
                case SHAPE_GUIDE_SSD4: return "ssd4";
                case SHAPE_GUIDE_SSD6: return "ssd6";
                case SHAPE_GUIDE_SSD8: return "ssd8";
                case SHAPE_GUIDE_WD2: return "wd2";
                case SHAPE_GUIDE_WD3: return "wd3";
                case SHAPE_GUIDE_WD4: return "wd4";
                case SHAPE_GUIDE_WD5: return "wd5";
                case SHAPE_GUIDE_WD6: return "wd6";
                case SHAPE_GUIDE_WD8: return "wd8";
                case SHAPE_GUIDE_WD10: return "wd10";
                case SHAPE_GUIDE_HD2: return "hd2";
                case SHAPE_GUIDE_HD3: return "hd3";
                case SHAPE_GUIDE_HD4: return "hd4";
                case SHAPE_GUIDE_HD6: return "hd6";
                case SHAPE_GUIDE_HD10: return "hd10";
                default: 
                    // For example, index 3 returns the name of the fourth guide that was added.
                    return _shapeGuides._innerArray[shapeGuideIndex]._name;
            }
        }
    }
}
