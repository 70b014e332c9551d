using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.Excel.Serialization.XLSX.DML.ChartEx;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	internal partial class ChartExDeserializer
	{	
		/// <summary>
		/// Runs when the clear element opens; it needs a CT_GeoCache on the stack and is skipped
		/// when that is absent.
		/// </summary>
		public static void LoadClear(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoCache parent = Get<CT_GeoCache>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_Clear inst = new CT_Clear();
            // Assigned before the push so the cache owns the object even if nothing is ever read
            // into it.
            parent.Clear = inst;
            // Pushed so the four result-collection handlers below can find it as their parent.
            Push(manager, inst);
		}

        public static void LoadGeoLocationQueryResults(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Clear parent = Get<CT_Clear>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoLocationQueryResults inst = new CT_GeoLocationQueryResults();
            // The wrapper shares the parent's list rather than copying it, so results added under
            // this element land directly in CT_Clear; nothing needs to be copied back when the
            // element closes.
            inst.GeoLocationQueryResult = parent.GeoLocationQueryResults;
            Push(manager, inst);
		}

        public static void LoadGeoDataEntityQueryResults(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Clear parent = Get<CT_Clear>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoDataEntityQueryResults inst = new CT_GeoDataEntityQueryResults();
            // Shares the parent's list, so CT_GeoDataEntityQueryResult entries added later go
            // straight into CT_Clear.
            inst.GeoDataEntityQueryResult = parent.GeoDataEntityQueryResults;
            Push(manager, inst);
		}

        public static void LoadGeoDataPointToEntityQueryResults(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Clear parent = Get<CT_Clear>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoDataPointToEntityQueryResults inst = new CT_GeoDataPointToEntityQueryResults();
            // Shares the parent's list, so point-to-entity results added later are stored on
            // CT_Clear without a copy-back step.
            inst.GeoDataPointToEntityQueryResult = parent.GeoDataPointToEntityQueryResults;
            Push(manager, inst);
		}

        public static void LoadGeoChildEntitiesQueryResults(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Clear parent = Get<CT_Clear>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoChildEntitiesQueryResults inst = new CT_GeoChildEntitiesQueryResults();
            // Shares the parent's list, so child-entity results added later are stored on CT_Clear
            // directly.
            inst.GeoChildEntitiesQueryResult = parent.GeoChildEntitiesQueryResults;
            Push(manager, inst);
		}

		public static void LoadGeoLocationQueryResult(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoLocationQueryResults parent = Get<CT_GeoLocationQueryResults>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoLocationQueryResult inst = new CT_GeoLocationQueryResult();
            // Added to the parent list before the push, so an entry exists even if it has no
            // children.
            parent.GeoLocationQueryResult.Add(inst);
            // Pushed so the query and locations handlers can find this result as their parent.
            Push(manager, inst);
		}

		/// <summary>
		/// Not pushed, since this element has no children handled here; the next sibling still
		/// finds the result on top.
		/// </summary>
		public static void LoadGeoLocationQuery(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoLocationQueryResult parent = Get<CT_GeoLocationQueryResult>(manager, true);
            if (parent == null)
                return;

            // create the object
            CT_GeoLocationQuery inst = new CT_GeoLocationQuery();
            // A second query element replaces the first.
            parent.GeoLocationQuery = inst;
		}

		public static void LoadGeoLocations(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoLocationQueryResult parent = Get<CT_GeoLocationQueryResult>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoLocations inst = new CT_GeoLocations();
            // A repeated locations element replaces the earlier one and its contents.
            parent.GeoLocations = inst;
            Push(manager, inst);
		}

		public static void LoadGeoLocation(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoLocations parent = Get<CT_GeoLocations>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoLocation inst = new CT_GeoLocation();
            // Only one location is kept; each later location element overwrites the previous one.
            parent.GeoLocation = inst;
            Push(manager, inst);
		}

		/// <summary>
		/// Not pushed; the address is read entirely from the current element.
		/// </summary>
		public static void LoadAddress(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoLocation parent = Get<CT_GeoLocation>(manager, true);
            if (parent == null)
                return;

            // read the object
            CT_Address inst = CT_Address.Read(manager);
            parent.Address = inst;
		}

		public static void LoadGeoDataEntityQueryResult(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoDataEntityQueryResults parent = Get<CT_GeoDataEntityQueryResults>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoDataEntityQueryResult inst = new CT_GeoDataEntityQueryResult();
            // Added before the push so the list keeps document order even for empty results.
            parent.GeoDataEntityQueryResult.Add(inst);
            Push(manager, inst);
		}

		public static void LoadGeoDataEntityQuery(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoDataEntityQueryResult parent = Get<CT_GeoDataEntityQueryResult>(manager, true);
            if (parent == null)
                return;

            // read the values and create the object
            
            
            ST_EntityType entityType;
            
            string entityId;

            // The values are read into locals and then copied into a new object, so the query is
            // built only after its attributes are known.
            CT_GeoDataEntityQuery.Read(manager, out entityType, out entityId);

            CT_GeoDataEntityQuery inst = new CT_GeoDataEntityQuery
            {
             EntityId = entityId,
EntityType = entityType
            };
            parent.GeoDataEntityQuery = inst;
		}

		public static void LoadGeoData(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoDataEntityQueryResult parent = Get<CT_GeoDataEntityQueryResult>(manager, true);
            if (parent == null)
                return;

            // read the object and push it on the stack
            CT_GeoData inst = CT_GeoData.Read(manager);
            parent.GeoData = inst;
            Push(manager, inst);
		}

		public static void LoadGeoPolygons(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoData parent = Get<CT_GeoData>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoPolygons inst = new CT_GeoPolygons();
            // The wrapper aliases the CT_GeoData polygon list, so each polygon read below is added
            // to CT_GeoData itself; the wrapper is only a stack marker.
            inst.GeoPolygon = parent.GeoPolygons;
            Push(manager, inst);
		}

		public static void LoadCopyrights(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoData parent = Get<CT_GeoData>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_Copyrights inst = new CT_Copyrights();
            inst.Copyright = parent.Copyrights;
            Push(manager, inst);
		}

		public static void LoadGeoPolygon(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoPolygons parent = Get<CT_GeoPolygons>(manager, true);
            if (parent == null)
                return;

            // read the object
            CT_GeoPolygon inst = CT_GeoPolygon.Read(manager);
            // Polygons keep document order; the element is not pushed because nothing nests under
            // it here.
            parent.GeoPolygon.Add(inst);
		}

		public static void LoadCopyright(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Copyrights parent = Get<CT_Copyrights>(manager, true);
            if (parent == null)
                return;

			// read the text string
            var inst = GetString(manager);
            parent.Copyright.Add(inst);
		}

		public static void LoadGeoDataPointToEntityQueryResult(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoDataPointToEntityQueryResults parent = Get<CT_GeoDataPointToEntityQueryResults>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoDataPointToEntityQueryResult inst = new CT_GeoDataPointToEntityQueryResult();
            // Added before the push so empty results still appear in the list.
            parent.GeoDataPointToEntityQueryResult.Add(inst);
            Push(manager, inst);
		}

		public static void LoadGeoDataPointQuery(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoDataPointToEntityQueryResult parent = Get<CT_GeoDataPointToEntityQueryResult>(manager, true);
            if (parent == null)
                return;

            // read the object
            CT_GeoDataPointQuery inst = CT_GeoDataPointQuery.Read(manager);
            // Replaces any earlier point query on the same result.
            parent.GeoDataPointQuery = inst;
		}

		public static void LoadGeoDataPointToEntityQuery(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoDataPointToEntityQueryResult parent = Get<CT_GeoDataPointToEntityQueryResult>(manager, true);
            if (parent == null)
                return;

            // read the object
            CT_GeoDataPointToEntityQuery inst = CT_GeoDataPointToEntityQuery.Read(manager);
            // Replaces any earlier point-to-entity query on the same result.
            parent.GeoDataPointToEntityQuery = inst;

		}

		public static void LoadGeoChildEntitiesQueryResult(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoChildEntitiesQueryResults parent = Get<CT_GeoChildEntitiesQueryResults>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoChildEntitiesQueryResult inst = new CT_GeoChildEntitiesQueryResult();
            // Added before the push so the list keeps document order.
            parent.GeoChildEntitiesQueryResult.Add(inst);
            Push(manager, inst);
		}

		/// <summary>
		/// Unlike the other handlers, the attributes are read before the parent lookup, so they are
		/// consumed even when no CT_GeoChildEntitiesQueryResult is on the stack and the object is
		/// then dropped.
		/// </summary>
		public static void LoadGeoChildEntitiesQuery(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // read the values and create the object
            string entityId;
            CT_GeoChildEntitiesQuery.Read(manager, out entityId);
            CT_GeoChildEntitiesQuery inst = new CT_GeoChildEntitiesQuery
            {
                EntityId = entityId
            };
            
            // if there is no preceeding element in the stack, exit
            CT_GeoChildEntitiesQueryResult parent = Get<CT_GeoChildEntitiesQueryResult>(manager, true);
            if (parent == null)
                return;

            parent.GeoChildEntitiesQuery = inst;
            // Pushed so the child-types handler finds the query as its parent.
            Push(manager, inst);
		}

		public static void LoadGeoChildEntities(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoChildEntitiesQueryResult parent = Get<CT_GeoChildEntitiesQueryResult>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoChildEntities inst = new CT_GeoChildEntities();
            // Aliases the parent's child-entity list, so hierarchy entities read later belong to
            // the query result without a copy.
            inst.GeoHierarchyEntity = parent.GeoChildEntities;
            // Pushed so hierarchy-entity handlers can attach to this wrapper.
            Push(manager, inst);
		}

		public static void LoadGeoChildTypes(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoChildEntitiesQuery parent = Get<CT_GeoChildEntitiesQuery>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            CT_GeoChildTypes inst = new CT_GeoChildTypes();
            // Aliases the query's child-type list; entity types parsed later are added to
            // CT_GeoChildEntitiesQuery through this reference.
            inst.EntityType = parent.GeoChildTypes;
            // Pushed so each entity-type element finds the wrapper.
            Push(manager, inst);
		}

		public static void LoadEntityType(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoChildTypes parent = Get<CT_GeoChildTypes>(manager, true);
            if (parent == null)
                return;

			ST_EntityType enumVal;
            // Parse the value, and add it to the repeating list if successful, otherwise 
            // add Unsupported to the list
            if (!System.Enum.TryParse<ST_EntityType>(GetString(manager), true, out enumVal))
                enumVal = ST_EntityType.Unsupported;
				
			parent.EntityType.Add(enumVal);
		}

        public static void LoadGeoHierarchyEntity(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_GeoChildEntities parent = Get<CT_GeoChildEntities>(manager, true);
            if (parent == null)
                return;

            // read the object
            CT_GeoHierarchyEntity inst = CT_GeoHierarchyEntity.Read(manager);
            // Entities keep document order and are not pushed.
            parent.GeoHierarchyEntity.Add(inst);
		}

		/// <summary>
		/// Needs a CT_Subtotals on the stack; otherwise the index is ignored.
		/// </summary>
		public static void LoadIdx(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Subtotals parent = Get<CT_Subtotals>(manager, true);
            if (parent == null)
                return;

            uint? inst = CT_Subtotals.ReadIdx(manager);
            // A null index is skipped instead of stored, so Idx can hold fewer entries than there
            // were elements.
            if (inst != null)
                parent.Idx.Add((uint)inst);
		}

		public static void LoadCatScaling(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Axis parent = Get<CT_Axis>(manager, true);
            if (parent == null)
                return;

            // read the values and create the object
            
            
            ST_GapWidthRatio gapWidth;
            
            // Only the gap width is read from the element; the new scaling object replaces any
            // earlier one on the axis.
            CT_CategoryAxisScaling.Read(manager, out gapWidth);

            CT_CategoryAxisScaling inst = new CT_CategoryAxisScaling
            {
             GapWidth = gapWidth
            };
            parent.CatScaling = inst;
		}

		public static void LoadValScaling(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Axis parent = Get<CT_Axis>(manager, true);
            if (parent == null)
                return;

            // read the object
            CT_ValueAxisScaling inst = CT_ValueAxisScaling.Read(manager);
            // A repeated value-scaling element replaces the earlier one.
            parent.ValScaling = inst;
		}

		public static void LoadUnits(XmlPartManagerBase partManager)
		{
			ObjectModelChartExPartManager manager = partManager as ObjectModelChartExPartManager;

            // if there is no preceeding element in the stack, exit
            CT_Axis parent = Get<CT_Axis>(manager, true);
            if (parent == null)
                return;

            // create the object and push it on the stack
            ST_AxisUnit? unit;
            // The unit may be null when the element gives none; the object is still created and
            // attached.
            CT_AxisUnits.Read(manager, out unit);
            CT_AxisUnits inst = new CT_AxisUnits
            {
                Unit = unit
            };
            
            parent.Units = inst;
            // Pushed even though it is a leaf for the other handlers here, so child elements of
            // the units element can find it.
            Push(manager, inst);
		}
	}
}
