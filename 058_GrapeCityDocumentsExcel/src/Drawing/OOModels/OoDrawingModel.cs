/*
 * Groups a drawing's data as typed lists of small setting and marker objects, plus three single
 * OoIntSettingD values, each exposed through a plain read-write property. The constructor gives
 * every list an empty instance, and the three single settings start as fresh objects, so a new
 * model holds no nulls. Clone builds an independent copy: it starts from a memberwise copy, then
 * CloneList swaps each list for a new list of item clones, and the three single settings are
 * replaced with their own clones. Setters store the caller's reference as is, so an assigned list
 * stays shared with the caller.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoDrawingModel
	{
		private List<OoSettingGroupC> shapeAnchors;
		private List<OoSettingGroupC> shapeOffsets;
		private List<OoEmptyModelA> markers;
		private List<OoEmptyModelB> nodesE;
		private List<OoEmptyModelC> nodesF;
		private List<OoSettingGroupC> anchorOffsets;
		private List<OoSettingGroupA> settingsI;
		private List<OoSettingGroupB> settingsJ;
		private List<OoIntSettingB> intSettingsK;
		private List<OoSettingGroupA> settingsL;
		private List<OoIntSettingA> intSettingsM;
		private List<OoIntSettingC> valuesN;
		private List<OoIntSettingC> valuesO;
		private List<OoIntSettingC> valuesP;
		private List<OoIntSettingC> valuesQ;
		private List<OoIntSettingC> valuesS;
		private List<OoIntSettingC> valuesT;
		private List<OoIntSettingC> valuesU;
		private List<OoIntSettingC> valuesV;
		private List<OoIntSettingC> valuesW;
		private List<OoIntSettingC> valuesX;
		private List<OoIntSettingC> valuesY;
		private List<OoIntSettingC> valuesZ;
		private List<OoIntSettingC> valuesAa;
		private List<OoIntSettingC> valuesAb;
		private List<OoIntSettingC> valuesAc;
		private List<OoEmptyModelD> extraListAd;
		private List<OoEmptyModelE> extraListAe;
		/// <summary>
		/// Each single setting starts as its own object, so reading SettingAf.Value on a new model
		/// gives 0 rather than throwing.
		/// </summary>
		private OoIntSettingD settingAf = new OoIntSettingD();
		private OoIntSettingD settingAg = new OoIntSettingD();
		private OoIntSettingD settingAh = new OoIntSettingD();
		/// <summary>
		/// Each list gets its own empty instance, so items can be added to any list of a new model
		/// without a null check. The order of these assignments has no effect.
		/// </summary>
		public OoDrawingModel()
		{
			extraListAe = new List<OoEmptyModelE>();
			extraListAd = new List<OoEmptyModelD>();
			valuesAc = new List<OoIntSettingC>();
			valuesAb = new List<OoIntSettingC>();
			valuesAa = new List<OoIntSettingC>();
			valuesZ = new List<OoIntSettingC>();
			valuesY = new List<OoIntSettingC>();
			valuesX = new List<OoIntSettingC>();
			valuesW = new List<OoIntSettingC>();
			valuesV = new List<OoIntSettingC>();
			valuesU = new List<OoIntSettingC>();
			valuesT = new List<OoIntSettingC>();
			valuesS = new List<OoIntSettingC>();
			valuesQ = new List<OoIntSettingC>();
			valuesP = new List<OoIntSettingC>();
			valuesO = new List<OoIntSettingC>();
			valuesN = new List<OoIntSettingC>();
			intSettingsM = new List<OoIntSettingA>();
			settingsL = new List<OoSettingGroupA>();
			intSettingsK = new List<OoIntSettingB>();
			settingsJ = new List<OoSettingGroupB>();
			settingsI = new List<OoSettingGroupA>();
			anchorOffsets = new List<OoSettingGroupC>();
			nodesF = new List<OoEmptyModelC>();
			nodesE = new List<OoEmptyModelB>();
			markers = new List<OoEmptyModelA>();
			shapeOffsets = new List<OoSettingGroupC>();
			shapeAnchors = new List<OoSettingGroupC>();
		}

		/// <summary>
		/// Copies a list item by item through cloneItem, keeping order and count. A null source
		/// yields null rather than an empty list, so a list property set to null stays null in the
		/// clone. For example, a ValuesN whose items hold Value 3 and 5 becomes a new list of two
		/// new items holding 3 and 5, and changing either one leaves the original untouched.
		/// </summary>
		private static List<T> CloneList<T>(List<T> source, Func<T, T> cloneItem)
		{
			if (source == null)
				return null;

			List<T> result = new List<T>();
			foreach (T item in source)
			{
				result.Add(cloneItem(item));
			}
			return result;
		}

		public OoDrawingModel Clone()
		{
			// MemberwiseClone first copies every field reference. Each field is then overwritten
			// below, so the clone keeps no reference to the original's lists or single settings.
			OoDrawingModel clone = (OoDrawingModel)MemberwiseClone();

			// Item clones are memberwise, so a copied OoSettingGroupC still refers to the same
			// Setting object as its source item. Only the list and the group object are new; the
			// same applies to the OoSettingGroupA and OoSettingGroupB lists below.
			clone.shapeAnchors = CloneList(shapeAnchors, item => item.Clone());
			clone.shapeOffsets = CloneList(shapeOffsets, item => item.Clone());
			clone.markers = CloneList(markers, item => item.Clone());
			clone.nodesE = CloneList(nodesE, item => item.Clone());
			clone.nodesF = CloneList(nodesF, item => item.Clone());
			clone.anchorOffsets = CloneList(anchorOffsets, item => item.Clone());
			clone.settingsI = CloneList(settingsI, item => item.Clone());
			clone.settingsJ = CloneList(settingsJ, item => item.Clone());
			clone.intSettingsK = CloneList(intSettingsK, item => item.Clone());
			clone.settingsL = CloneList(settingsL, item => item.Clone());
			clone.intSettingsM = CloneList(intSettingsM, item => item.Clone());
			clone.valuesN = CloneList(valuesN, item => item.Clone());
			clone.valuesO = CloneList(valuesO, item => item.Clone());
			clone.valuesP = CloneList(valuesP, item => item.Clone());
			clone.valuesQ = CloneList(valuesQ, item => item.Clone());
			clone.valuesS = CloneList(valuesS, item => item.Clone());
			clone.valuesT = CloneList(valuesT, item => item.Clone());
			clone.valuesU = CloneList(valuesU, item => item.Clone());
			clone.valuesV = CloneList(valuesV, item => item.Clone());
			clone.valuesW = CloneList(valuesW, item => item.Clone());
			clone.valuesX = CloneList(valuesX, item => item.Clone());
			clone.valuesY = CloneList(valuesY, item => item.Clone());
			clone.valuesZ = CloneList(valuesZ, item => item.Clone());
			clone.valuesAa = CloneList(valuesAa, item => item.Clone());
			clone.valuesAb = CloneList(valuesAb, item => item.Clone());
			clone.valuesAc = CloneList(valuesAc, item => item.Clone());
			clone.extraListAd = CloneList(extraListAd, item => item.Clone());
			// SettingAf, SettingAg and SettingAh are replaced with their own copies, so the clone
			// and the original do not refer to the same three objects.
			clone.settingAf = settingAf?.Clone();
			clone.settingAg = settingAg?.Clone();
			clone.settingAh = settingAh?.Clone();
			clone.extraListAe = CloneList(extraListAe, item => item.Clone());

			return clone;
		}
		/// <summary>
		/// The getter returns the live list, and the setter keeps the given reference without
		/// copying it, so outside edits change this model directly. The same holds for every list
		/// property below.
		/// </summary>
		public List<OoSettingGroupC> ShapeAnchors
		{
			get => shapeAnchors;
			set => shapeAnchors = value;
		}

		public List<OoSettingGroupC> ShapeOffsets
		{
			get => shapeOffsets;
			set => shapeOffsets = value;
		}
		public List<OoEmptyModelA> Markers
		{
			get => markers;
			set => markers = value;
		}

		public List<OoEmptyModelB> NodesE
		{
			get => nodesE;
			set => nodesE = value;
		}

		public List<OoEmptyModelC> NodesF
		{
			get => nodesF;
			set => nodesF = value;
		}
		public List<OoSettingGroupC> AnchorOffsets
		{
			get => anchorOffsets;
			set => anchorOffsets = value;
		}
		public List<OoSettingGroupA> SettingsI
		{
			get => settingsI;
			set => settingsI = value;
		}

		public List<OoSettingGroupB> SettingsJ
		{
			get => settingsJ;
			set => settingsJ = value;
		}
		public List<OoIntSettingB> IntSettingsK
		{
			get => intSettingsK;
			set => intSettingsK = value;
		}

		public List<OoSettingGroupA> SettingsL
		{
			get => settingsL;
			set => settingsL = value;
		}

		public List<OoIntSettingA> IntSettingsM
		{
			get => intSettingsM;
			set => intSettingsM = value;
		}

		public List<OoIntSettingC> ValuesN
		{
			get => valuesN;
			set => valuesN = value;
		}

		public List<OoIntSettingC> ValuesO
		{
			get => valuesO;
			set => valuesO = value;
		}

		public List<OoIntSettingC> ValuesP
		{
			get => valuesP;
			set => valuesP = value;
		}

		public List<OoIntSettingC> ValuesQ
		{
			get => valuesQ;
			set => valuesQ = value;
		}
		public List<OoIntSettingC> ValuesS
		{
			get => valuesS;
			set => valuesS = value;
		}

		public List<OoIntSettingC> ValuesT
		{
			get => valuesT;
			set => valuesT = value;
		}

		public List<OoIntSettingC> ValuesU
		{
			get => valuesU;
			set => valuesU = value;
		}

		public List<OoIntSettingC> ValuesV
		{
			get => valuesV;
			set => valuesV = value;
		}
		public List<OoIntSettingC> ValuesW
		{
			get => valuesW;
			set => valuesW = value;
		}

		public List<OoIntSettingC> ValuesX
		{
			get => valuesX;
			set => valuesX = value;
		}

		public List<OoIntSettingC> ValuesY
		{
			get => valuesY;
			set => valuesY = value;
		}

		public List<OoIntSettingC> ValuesZ
		{
			get => valuesZ;
			set => valuesZ = value;
		}
		public List<OoIntSettingC> ValuesAa
		{
			get => valuesAa;
			set => valuesAa = value;
		}

		public List<OoIntSettingC> ValuesAb
		{
			get => valuesAb;
			set => valuesAb = value;
		}

		public List<OoIntSettingC> ValuesAc
		{
			get => valuesAc;
			set => valuesAc = value;
		}

		public List<OoEmptyModelD> ExtraListAd
		{
			get => extraListAd;
			set => extraListAd = value;
		}
		public List<OoEmptyModelE> ExtraListAe
		{
			get => extraListAe;
			set => extraListAe = value;
		}

		/// <summary>
		/// Null may be assigned here; Clone then gives the copy null as well, through the
		/// null-conditional call.
		/// </summary>
		public OoIntSettingD SettingAf
		{
			get => settingAf;
			set => settingAf = value;
		}

		public OoIntSettingD SettingAg
		{
			get => settingAg;
			set => settingAg = value;
		}
		public OoIntSettingD SettingAh
		{
			get => settingAh;
			set => settingAh = value;
		}
	}
}
