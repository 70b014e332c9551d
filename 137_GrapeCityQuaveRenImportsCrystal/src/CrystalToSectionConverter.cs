/*
 * Converts a Crystal Reports document into a section report. It loads the Crystal file and fills
 * the parameter and group-name lookup tables. It then chooses a data source and walks the Crystal
 * areas in order, copying each section's format and objects into the matching target section.
 * Sections of one Crystal area are merged into a single target section whose name joins the
 * Crystal names with underscores. Lines and boxes that span sections are not placed right away:
 * they are queued in _lineInfo and laid out by CreateLines once every section exists, and
 * CreateLines uses those underscore-joined names to find each line's sections. All per-report
 * state lives in fields, which ConvertReport resets at the start of each run.
 */
using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Area=CrystalDecisions.CrystalReports.Engine.Area;
using GSection = GrapeCity.QuaveRen.SectionReportModel.Section;
using GrapeCity.QuaveRen.Data;
using System.Collections;
using System.Xml;
using System.IO;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Holds the per-conversion state in instance fields, so one instance should convert one report
	/// at a time. CopySubReport builds a separate instance for each embedded subreport so that the
	/// parent's queued lines and lookup tables are left untouched.
	/// </summary>
	internal class CrystalToSectionConverter
	{
		/// <summary>
		/// Counts the group header areas converted so far. CopyGroupHeaderSection uses it as the
		/// index into DataDefinition.GroupNameFields, so it must be incremented only after a
		/// header's sections have been copied. ConvertReport resets it to zero.
		/// </summary>
		private int _groupCount;

		/// <summary>
		/// The Crystal report being converted. CopyShape and CopyLine search its flat section list
		/// and its area list, and group headers read their group fields from it.
		/// </summary>
		CrystalDecisions.CrystalReports.Engine.ReportDocument currentCrReport;
		/// <summary>
		/// The target report under construction. Summary and running-total text boxes read its
		/// current section count to choose their summary group.
		/// </summary>
		SectionReport currentArReport;
		/// <summary>
		/// Set by CopyDataSource when the data comes from an XML file. When it is true, CopyTextBox
		/// checks whether a database field is stored as an XML attribute.
		/// </summary>
		private bool _isXmlDataSoure;

		/// <summary>
		/// Provider text passed to the constructor. When it and the connection string are both
		/// non-empty, ConvertReport assigns it to the data source's SQL property instead of reading
		/// Crystal's connection.
		/// </summary>
		private readonly string _provider;
		/// <summary>
		/// Connection string passed to the constructor. It is only used together with a non-empty
		/// _provider.
		/// </summary>
		private readonly string _connectionString;
		/// <summary>
		/// Backing field for XmlDataSourceDocument. It is reset to null per conversion so that the
		/// next access reloads from the current _xmlFilePath.
		/// </summary>
		private XmlDocument _xmlDataSourceDocument;

		/// <summary>
		/// Loads the XML data file on first use only, from _xmlFilePath, which CopyDataSource sets.
		/// Any load error surfaces to the caller; IsXmlAttribute catches it.
		/// </summary>
		private XmlDocument XmlDataSourceDocument
		{
			get
			{
				if (_xmlDataSourceDocument == null)
				{
				    _xmlDataSourceDocument = new XmlDocument();
					// A null XmlResolver keeps Load from fetching external DTDs or entities
					// referenced by the data file.
					_xmlDataSourceDocument.XmlResolver = null;
					_xmlDataSourceDocument.Load(_xmlFilePath);
				}
				return _xmlDataSourceDocument;
			}
		}

		/// <summary>
		/// Lines and box edges collected while sections are copied. They are turned into line
		/// controls only at the end, by CreateLines, because a line may need pieces in sections
		/// that do not exist yet.
		/// </summary>
		readonly List<CrystalLineConversion> _lineInfo = new List<CrystalLineConversion>();
		/// <summary>
		/// Maps each Crystal parameter's Name to its ParameterFieldName with spaces removed.
		/// CopyTextBox reads it for parameter fields.
		/// </summary>
		readonly Hashtable _rptParameters = new Hashtable();
		/// <summary>
		/// Maps each Crystal group name field's Name to a cleaned field name. CopyTextBox reads it
		/// for group-name fields.
		/// </summary>
		readonly Hashtable _rptGroupFields = new Hashtable();
		/// <summary>
		/// Collects the section reports produced by ConvertEmbeddedSubReport on this instance.
		/// </summary>
		readonly ArrayList _tempReports = new ArrayList();

		/// <summary>
		/// Path of the XML data file. It is empty unless CopyDataSource detected an XML source.
		/// </summary>
		private string _xmlFilePath = "";

		/// <summary>
		/// Both arguments may be null or empty; in that case ConvertReport derives the data source
		/// from the Crystal report itself.
		/// </summary>
		public CrystalToSectionConverter(string provider, string connectionString)
		{
			_provider = provider;
			_connectionString = connectionString;
		}

		/// <summary>
		/// Entry point. The steps are: reset state, load the .rpt, build the lookups, create the
		/// target with a single Detail section, set the data source, width and paper, copy all
		/// sections, and finally lay out the queued lines. Only IOException and
		/// CrystalImportException escape unchanged; any other failure is wrapped in a
		/// CrystalImportException.
		/// </summary>
		public SectionReport ConvertReport(FileInfo reportFile)
		{
			try
			{
				// Clears everything left over from a previous call, so the same instance can be
				// reused for another file.
				_lineInfo.Clear();
				_isXmlDataSoure = false;
				_xmlDataSourceDocument = null;
				_xmlFilePath = "";
				_rptGroupFields.Clear();
				_rptParameters.Clear();
				_groupCount = 0;
	
				ReportDocument rptCrystal;
				rptCrystal = new ReportDocument();
				// Reading the file can throw IOException, which the handler below lets through
				// unchanged.
				rptCrystal.Load(reportFile.FullName);

				// Must be set before PrepareReportData and CopySections, which read the current
				// report through this field.
				currentCrReport = rptCrystal;

				// Fills the parameter and group lookups; CopySections and CopyTextBox depend on
				// them.
				PrepareReportData(rptCrystal);

				string sArReport = reportFile.Name;

				SectionReport rptActive = new SectionReport();

				rptActive.Document.Name = sArReport;
				currentArReport = rptActive;
				// Strips the last four characters, so "Sales.rpt" becomes "Sales". It overwrites
				// the full name assigned two lines above. A name shorter than four characters
				// throws, and the exception is wrapped as a conversion failure.
				rptActive.Document.Name = sArReport.Remove(sArReport.Length - 4, 4);

				// Explicit connection settings take precedence. Only when either one is missing is
				// the Crystal report's own connection inspected.
				if (!string.IsNullOrEmpty(_connectionString) && !string.IsNullOrEmpty(_provider))
				{
					GrapeCity.QuaveRen.Data.OleDBDataSource _oleDataSource = new OleDBDataSource
					{
						ConnectionString = _connectionString, 
						SQL = _provider
					};
					rptActive.DataSource = _oleDataSource;
				}
				else
				{
					CopyDataSource(rptActive, rptCrystal);
				}

				// Leaves exactly one section, named "Detail". CopySections looks it up by that
				// name and inserts header and footer pairs around it.
				rptActive.Sections.Clear();

				rptActive.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");

				// Crystal measures in twips, 1440 to the inch. For example, a content width of
				// 10800 twips gives a print width of 7.5 inches.
				rptActive.PrintWidth = rptCrystal.PrintOptions.PageContentWidth / 1440f;
				SetPapersize(rptActive, rptCrystal);

				// Must run before CreateLines, which needs the final section names and heights to
				// split the queued lines.
				CopySections(rptActive, rptCrystal);
				CreateLines(rptActive);
				
				return rptActive;
			}
			catch (IOException)
			{
				// A bare throw keeps the original stack trace.
				throw;
			}
			catch (CrystalImportException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Catches everything else. This includes the "Import aborted" exception:
				// CopySections wraps it in an ApplicationException first, so it arrives here as an
				// ApplicationException and is rewrapped.
				throw new CrystalImportException("Report Conversion Failed: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Raised once per copied Crystal section with a percentage of completion. A handler that
		/// returns false stops the import.
		/// </summary>
		public event Func<int, bool> Progress;

		/// <summary>
		/// Yields the areas of the Crystal definition in their stored order. CopySections relies on
		/// that order when it mirrors group header positions to find their footers.
		/// </summary>
		IEnumerable<Area> GetReportConvertableAreas(ReportDocument rptCrystal)
		{
			for (int i = 0; i < rptCrystal.ReportDefinition.Areas.Count; i++)
				yield return rptCrystal.ReportDefinition.Areas[i];
		}

        /// <summary>
        /// Builds a target data source from the connection of the first Crystal table only. Three
        /// database types are recognised: OLE DB (ADO), Access/Excel (DAO), and ADO.NET backed by
        /// an XML file. For any other type, or when the report has no tables, no data source is
        /// set.
        /// </summary>
        private void CopyDataSource(SectionReport rptActive, ReportDocument rptCrystal)
        {
            if (rptCrystal.Database.Tables.Count > 0)
            {
                // The connection comes from the first table only, while BuildSQL lists every table
                // of the report.
                TableLogOnInfo logOnInfo = rptCrystal.Database.Tables[0].LogOnInfo;
                CrystalDecisions.Shared.ConnectionInfo connInfo = logOnInfo.ConnectionInfo;
                // QE_DatabaseType is the connection attribute that names the driver kind; the
                // branches below compare its string form.
                object objDatabaseType = connInfo.Attributes.Collection.Lookup("QE_DatabaseType");
                if (objDatabaseType != null)
                {
                    if (objDatabaseType.ToString() == "OLE DB (ADO)")
                    {
                        string connectionString = BuildupOleDBConnectionString(connInfo);

                        // When the built string names the SQLOLEDB provider, that segment is
                        // removed and a SQL data source is used. For example,
                        // "Provider=SQLOLEDB;Password=;User ID=u;..." becomes "Password=;User
                        // ID=u;...". Other OLE DB providers keep their Provider segment and fall
                        // through to an OLE DB source.
                        if (connectionString.Contains("Provider=SQLOLEDB;"))
                        {
                            connectionString = connectionString.Replace("Provider=SQLOLEDB;", "");
                            GrapeCity.QuaveRen.Data.SqlDBDataSource _sqldbDataSource = new SqlDBDataSource
                            {
                                ConnectionString = connectionString,
                                SQL = BuildSQL(rptCrystal.Database.Tables)
                            };
                            rptActive.DataSource = _sqldbDataSource;
                            // Returns early so that the OLE DB branch below does not replace the
                            // SQL source just assigned.
                            return;
                        }

                        GrapeCity.QuaveRen.Data.OleDBDataSource _oleDBDataSource = new OleDBDataSource
                        {
                            ConnectionString = connectionString,
                            SQL = BuildSQL(rptCrystal.Database.Tables)
                        };
                        rptActive.DataSource = _oleDBDataSource;
                        return;
                    }
                    if (objDatabaseType.ToString() == "Access/Excel (DAO)")
                    {
                        GrapeCity.QuaveRen.Data.OleDBDataSource oleDBDATaSource = new OleDBDataSource();
                        // The Crystal database name is used directly as the file path in the
                        // connection string. The SQL is built the same way as for OLE DB.
                        oleDBDATaSource.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                                                           connInfo.DatabaseName +
                                                           ";Persist Security Info=False";
                        oleDBDATaSource.SQL = BuildSQL(rptCrystal.Database.Tables);
                        rptActive.DataSource = oleDBDATaSource;
                        return;
                    }
                    // An ADO.NET connection becomes an XML source only when the logon properties
                    // carry a file path. Otherwise nothing is assigned.
                    if (objDatabaseType.ToString() == "ADO.NET" || objDatabaseType.ToString() == "ADO.NET (XML)")
                    {
                        string filePath = "";
                        bool isXmlDataSource = IsXmlDataSource(connInfo, out filePath);
                        if (isXmlDataSource)
                        {
                            GrapeCity.QuaveRen.Data.XMLDataSource xmlDataSource = new XMLDataSource();
                            xmlDataSource.FileURL = filePath;
                            // An XPath of "//" plus the table name selects every element with that
                            // name at any depth. For example, the table "Orders" gives "//Orders".
                            xmlDataSource.RecordsetPattern = "//" + logOnInfo.TableName;
                            rptActive.DataSource = xmlDataSource;
                            // These two fields switch CopyTextBox into XML-attribute checking and
                            // tell the lazy document which file to load.
                            _isXmlDataSoure = true;
                            _xmlFilePath = filePath;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Produces one cross-join style select over all tables. For example, tables "Orders" and
		/// "Order]Items" give "select * from [Orders],[Order]]Items]".
		/// </summary>
		private string BuildSQL(Tables tables)
		{
			string sql = "select * from ";

			for (int i = 0; i < tables.Count; i++)
			{
				// Each name is wrapped in brackets, with any closing bracket doubled. A null table
				// name becomes "[]".
				sql = sql + "[" + (tables[i].LogOnInfo.TableName ?? "").Replace("]", "]]") + "],";
			}

			// Drops the trailing comma added after the last table. With no tables it would drop
			// the space after "from" instead; callers only reach here when there is at least one
			// table.
			sql = sql.Substring(0, sql.Length - 1);
			return sql;
		}

		/// <summary>
		/// Determines whether Crystal's connection object points to an XML file and returns its path
		/// </summary>
		/// <param name="connInfo"></param>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private bool IsXmlDataSource(CrystalDecisions.Shared.ConnectionInfo connInfo, out string filePath)
		{
			// Returns false with an empty path unless both the logon property bag and its file
			// entry are present.
			bool isXmlDataSource = false;
			filePath = "";
			object objLogonProperties = connInfo.Attributes.Collection.Lookup("QE_LogonProperties");
			if (objLogonProperties != null)
			{
				CrystalDecisions.Shared.DbConnectionAttributes propertyBag = objLogonProperties as CrystalDecisions.Shared.DbConnectionAttributes;
				if (propertyBag != null)
				{
					// The lookup key is "File Path " with a trailing space, exactly as written
					// here. Only the presence of this entry decides the result; its content is not
					// checked.
					object objProvider = propertyBag.Collection.Lookup("File Path ");
					if (objProvider != null)
					{
						filePath = objProvider.ToString();
						isXmlDataSource = true;
					}
				}
			}
			return isXmlDataSource;
		}

		/// <summary>
		/// Creates the Quaveren compatible connectionstring from Crystal's connection object
		/// </summary>
		/// <param name="connInfo"></param>
		/// <returns></returns>
		private string BuildupOleDBConnectionString(CrystalDecisions.Shared.ConnectionInfo connInfo)
		{
			// Returns an empty string when the logon property bag is missing or of another type.
			// In that case CopyDataSource finds no SQLOLEDB marker and creates an OLE DB source
			// with an empty connection string.
			string conString = "";
			object objLogonProperties = connInfo.Attributes.Collection.Lookup("QE_LogonProperties");
			if (objLogonProperties != null)
			{
				CrystalDecisions.Shared.DbConnectionAttributes propertyBag = objLogonProperties as CrystalDecisions.Shared.DbConnectionAttributes;
				if (propertyBag != null)
				{
					object objProvider = propertyBag.Collection.Lookup("Provider");
					if (objProvider != null)
					{
						// Segments are appended in a fixed order: Provider, Integrated Security,
						// Password, User ID, Initial Catalog, Data Source. For example, provider
						// "SQLOLEDB", user "u", no password, catalog "Sales" and source "srv" give
						// "Provider=SQLOLEDB;Password=;User ID=u;Initial Catalog=Sales;Data
						// Source=srv".
						conString = conString + "Provider=" + objProvider.ToString() + ";";
					}
					object objIsIntegratedSecurity = propertyBag.Collection.Lookup("Integrated Security");
					// The mere presence of the Integrated Security entry adds the SSPI segment;
					// its value is not read.
					if (objIsIntegratedSecurity != null)
					{
						conString += "Integrated Security=SSPI;";
					}
					// Password and User ID are always written, even when empty, because they come
					// from the connection object rather than the property bag.
					conString = conString + "Password=" + connInfo.Password + ";";
					conString = conString + "User ID=" + connInfo.UserID + ";";
					object objInitialCatalog = propertyBag.Collection.Lookup("Initial Catalog");
					if (objInitialCatalog != null)
					{
						conString = conString + "Initial Catalog=" + objInitialCatalog.ToString() + ";";
					}
					object objDataSource = propertyBag.Collection.Lookup("Data Source");
					if (objDataSource != null)
					{
						// Data Source is the last segment and gets no trailing semicolon.
						conString = conString + "Data Source=" + objDataSource.ToString();
					}
				}
			}
			return conString;
		}

		private bool IsXmlAttribute(string nodeName, string targetName)
		{
			bool retValue = false;
			try
			{
				// Accessing XmlDataSourceDocument may load the file here for the first time.
				XmlNodeList nl = XmlDataSourceDocument.SelectNodes("//" + nodeName + "[@" + targetName + "]");
				retValue = nl.Count > 0;
			}
			catch
			{
				// A failure to load the file, or an invalid XPath built from the names, is traced
				// and reported as false. The field is then bound as an element instead.
				System.Diagnostics.Trace.TraceError("Xml data source file loaded failed.");
			}
			return retValue;
		}

		/// <summary>
		/// Loops thru all of the Crystal Report's Sections and copys the Section data.
		/// </summary>
		/// <param name="sectionReport"></param>
		/// <param name="crystalReport"></param>
		private void CopySections(SectionReport sectionReport, ReportDocument crystalReport)
		{
			try
			{
				// Only header, footer and detail areas are converted. Footer areas get no case in
				// the switch below; each one is copied from inside the branch of its matching
				// header.
				Area[] convertableAreas = GetReportConvertableAreas(crystalReport).Where(
					m => m.Kind == CrystalDecisions.Shared.AreaSectionKind.ReportFooter
					     || m.Kind == CrystalDecisions.Shared.AreaSectionKind.Detail
					     || m.Kind == CrystalDecisions.Shared.AreaSectionKind.GroupFooter
					     || m.Kind == CrystalDecisions.Shared.AreaSectionKind.GroupHeader
					     || m.Kind == CrystalDecisions.Shared.AreaSectionKind.PageFooter
					     || m.Kind == CrystalDecisions.Shared.AreaSectionKind.PageHeader
					     || m.Kind == CrystalDecisions.Shared.AreaSectionKind.ReportHeader).ToArray();

				// The denominator for progress. For example, five sections in total report 0, 20,
				// 40, 60 and 80. When there are no sections the lambda is never called, so the
				// division cannot fail.
				int totalSectionsCount = convertableAreas.Sum(area => area.Sections.Count);
				int progressIndex = 0;

				// The closure shares progressIndex, so every call reports the current count and
				// then advances it by one.
				Action fireProgressEvent = () => 
				{
					if (Progress != null)
					{
						// A false return from any handler throws, which ends the whole conversion.
						if (!Progress(progressIndex++*100/totalSectionsCount))
							throw new CrystalImportException("Import aborted");
					}
				};

				for (int i = 0; i < convertableAreas.Length; i++)
				{
					Area myCrystalArea = convertableAreas[i];

					switch (myCrystalArea.Kind)
					{
						case CrystalDecisions.Shared.AreaSectionKind.Detail:
							// Every Crystal detail section is merged into the one "Detail" section
							// created by ConvertReport.
							GSection sectionDetailActive = sectionReport.Sections["Detail"];
							for (int j = 0; j < myCrystalArea.Sections.Count; j++)
							{
								// The flag is true only for j == 0, so only the first Crystal
								// section sets the target's name, height and format. Later
								// sections are stacked below it.
								CopyDetailSection(sectionDetailActive, myCrystalArea.Sections[j], j <= 0);
								fireProgressEvent();
							}
							break;

						case CrystalDecisions.Shared.AreaSectionKind.ReportHeader:
							// Inserting creates the report header and footer pair together. The
							// footer is therefore filled here, from the report footer area found
							// in the same list.
							sectionReport.Sections.InsertReportHF();
							GSection sectionHeaderActive = sectionReport.Sections["ReportHeader"];
							GSection sectionFooterActive = sectionReport.Sections["ReportFooter"];

							for (int j = 0; j < myCrystalArea.Sections.Count; j++)
							{
								CopyReportHeaderSection(sectionHeaderActive, myCrystalArea.Sections[j], j <= 0);
								fireProgressEvent();
							}
							// Report footer areas are copied only from this branch. They are
							// converted only when a report header area is also present in the
							// list.
							Area footer = convertableAreas.FirstOrDefault(a => a.Kind == CrystalDecisions.Shared.AreaSectionKind.ReportFooter);
							if (footer != null)
							{
								for (int j = 0; j < footer.Sections.Count; j++)
								{
									CopyReportFooterSection(sectionFooterActive, footer.Sections[j], j <= 0);
									fireProgressEvent();
								}
							}
							break;
						case CrystalDecisions.Shared.AreaSectionKind.PageHeader:
							// Same pattern as the report header: the page header and page footer
							// are created as a pair and both are filled here.
							sectionReport.Sections.InsertPageHF();
							GSection hSec = sectionReport.Sections["PageHeader"];
							GSection fSec = sectionReport.Sections["PageFooter"];

							for (int j = 0; j < myCrystalArea.Sections.Count; j++)
							{
								CopyPageHeaderSection(hSec, myCrystalArea.Sections[j], j <= 0);
								fireProgressEvent();
							}
							Area pf = convertableAreas.FirstOrDefault(a => a.Kind == CrystalDecisions.Shared.AreaSectionKind.PageFooter);
							if (pf != null)
							{
								for (int j = 0; j < pf.Sections.Count; j++)
								{
									CopyPageFooterSection(fSec, pf.Sections[j], j <= 0);
									fireProgressEvent();
								}
							}
							break;
						case CrystalDecisions.Shared.AreaSectionKind.GroupHeader:
							// Adds one group header and footer pair per Crystal group header area.
							// Crystal areas are visited in order, from outer groups to inner ones.
							sectionReport.Sections.InsertGroupHF();

							// The code treats the target sections as symmetric around Detail, so
							// the new pair sits just before and just after the middle index. For
							// example, ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter,
							// PageFooter, ReportFooter is 7 sections, so middle is 3: index 2 is
							// the header and index 4 is the footer.
							int middle = (sectionReport.Sections.Count) / 2;
							int otherMiddle = (crystalReport.ReportDefinition.Areas.Count) / 2;
							// Mirrors the header's position across the middle of the Crystal area
							// list to find its footer area. For example, with 9 areas otherMiddle
							// is 4, so the header at index 2 pairs with area 6 and the header at
							// index 3 pairs with area 5. The mirror counts i in the filtered list
							// against the full Crystal area list.
							int otherLoc =  (otherMiddle + (otherMiddle - i));
							GrapeCity.QuaveRen.SectionReportModel.GroupHeader sectionGroupHeaderActive = (GrapeCity.QuaveRen.SectionReportModel.GroupHeader)sectionReport.Sections[middle - 1];
							GrapeCity.QuaveRen.SectionReportModel.GroupFooter sectionGroupFooterActive = (GrapeCity.QuaveRen.SectionReportModel.GroupFooter)sectionReport.Sections[middle + 1];

							for (int j = 0; j < myCrystalArea.Sections.Count; j++)
							{
								// Every section of one group header area merges into a single
								// target group header. The header's data field is chosen once,
								// from the current _groupCount.
								CopyGroupHeaderSection(sectionGroupHeaderActive, myCrystalArea.Sections[j], myCrystalArea, _groupCount, j  <= 0);
								fireProgressEvent();
							}
							// Advancing the count here means the next group header area reads the
							// next GroupNameFields entry.
							_groupCount++;

							for (int j = 0; j < crystalReport.ReportDefinition.Areas[otherLoc].Sections.Count; j++)
							{
								CopyGroupFooterSection(sectionGroupFooterActive, crystalReport.ReportDefinition.Areas[otherLoc].Sections[j], j <= 0);
								fireProgressEvent();
							}
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure, including the abort thrown by a progress handler, leaves this
				// method as an ApplicationException.
				throw new ApplicationException("Error in Copying Sections", ex);
			}
		}

		/// <summary>
		/// Merges one Crystal detail section into the target Detail. The first section sets the
		/// name, height, color, keep-together and page-break flags. Each later section places its
		/// controls below the height accumulated so far and then adds its own height. For example,
		/// a first section of 360 twips followed by a second of 720 gives controls offset 0.25 in
		/// and a final height of 0.75 in.
		/// </summary>
		private void CopyDetailSection(GSection secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				GrapeCity.QuaveRen.SectionReportModel.Detail secDetail = (GrapeCity.QuaveRen.SectionReportModel.Detail)secActive;
				if (firstSection)
				{
					// Underscores are stripped from Crystal names because the underscore is
					// reserved as the separator between merged section names; GetSectionNames
					// splits on it later.
					secDetail.Name = RemoveUnderScores(secCrystal.Name);
					secDetail.Height = secCrystal.Height / 1440f;
					secDetail.BackColor = secCrystal.SectionFormat.BackgroundColor;
					secDetail.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					// Page-break mapping: after and before give BeforeAfter, after alone gives
					// After, before alone gives Before. When neither is set the target keeps its
					// default value.
					if (secCrystal.SectionFormat.EnableNewPageAfter)
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							secDetail.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.BeforeAfter;
						}
						else
						{
							secDetail.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.After;
						}
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							secDetail.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.Before;
						}
					}
					CopyControls(secDetail, secCrystal, 0);
				}
				else
				{
					// Controls are copied before the height grows, so the offset passed is the
					// bottom edge of the sections merged so far.
					CopyControls(secDetail, secCrystal, secDetail.Height);
					// Merged names chain with underscores, for example
					// "DetailSection1_DetailSection2". CreateLines matches lines against these
					// parts.
					secDetail.Name = secDetail.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secDetail.Height = secDetail.Height + (secCrystal.Height / 1440f);
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Detail", ex);
			}
		}

		/// <summary>
		/// Merges a Crystal page header section into the target page header, using the same
		/// first-section and stacking rule as the detail section. It copies visibility from the
		/// suppress flag and has no page-break mapping.
		/// </summary>
		private void CopyPageHeaderSection(GSection secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				GrapeCity.QuaveRen.SectionReportModel.PageHeader secHeader = (GrapeCity.QuaveRen.SectionReportModel.PageHeader)secActive;
				if (firstSection)
				{
					secHeader.Name = RemoveUnderScores(secCrystal.Name);
					secHeader.Height = secCrystal.Height / 1440f;
					secHeader.BackColor = secCrystal.SectionFormat.BackgroundColor;
					secHeader.Visible = !secCrystal.SectionFormat.EnableSuppress;
					CopyControls(secHeader, secCrystal, 0);
				}
				else
				{
					CopyControls(secHeader, secCrystal, secHeader.Height);
					secHeader.Name = secHeader.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secHeader.Height = secHeader.Height + (secCrystal.Height / 1440f);
				}

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Copying Page Header", ex);
            }
		}

		/// <summary>
		/// Merges a Crystal page footer section into the target page footer. It follows the same
		/// rule as the page header: the first section sets name, height, color and visibility, and
		/// later sections stack below.
		/// </summary>
		private void CopyPageFooterSection(GSection secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				GrapeCity.QuaveRen.SectionReportModel.PageFooter secFooter = (GrapeCity.QuaveRen.SectionReportModel.PageFooter)secActive;
				if (firstSection)
				{
					secFooter.Name = RemoveUnderScores(secCrystal.Name);
					secFooter.Height = secCrystal.Height / 1440f;
					secFooter.BackColor = secCrystal.SectionFormat.BackgroundColor;
					secFooter.Visible = !secCrystal.SectionFormat.EnableSuppress;
					CopyControls(secFooter, secCrystal, 0);
				}
				else
				{
					CopyControls(secFooter, secCrystal, secFooter.Height);
					secFooter.Name = secFooter.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secFooter.Height = secFooter.Height + (secCrystal.Height / 1440f);
				}

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Copying Page Footer", ex);
            }
		}

		/// <summary>
		/// Merges a Crystal report header section, copying visibility and the same before/after
		/// page-break mapping used for details.
		/// </summary>
		private void CopyReportHeaderSection(GSection secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				GrapeCity.QuaveRen.SectionReportModel.ReportHeader reportHeader = (GrapeCity.QuaveRen.SectionReportModel.ReportHeader)secActive;
				if (firstSection)
				{
					reportHeader.Name = RemoveUnderScores(secCrystal.Name);
					reportHeader.Height = secCrystal.Height / 1440f;
					reportHeader.BackColor = secCrystal.SectionFormat.BackgroundColor;
					reportHeader.Visible = !secCrystal.SectionFormat.EnableSuppress;
					if (secCrystal.SectionFormat.EnableNewPageAfter)
                    {
                        reportHeader.NewPage = secCrystal.SectionFormat.EnableNewPageBefore
                            ? GrapeCity.QuaveRen.SectionReportModel.NewPage.BeforeAfter
                            : GrapeCity.QuaveRen.SectionReportModel.NewPage.After;
                    }
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							reportHeader.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.Before;
						}
					}

					CopyControls(reportHeader, secCrystal, 0);
				}
				else
				{
					CopyControls(reportHeader, secCrystal, reportHeader.Height);
					reportHeader.Name = reportHeader.Name + "_" + RemoveUnderScores(secCrystal.Name);
					reportHeader.Height = reportHeader.Height + (secCrystal.Height / 1440f);
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Report Header", ex);
			}
		}

		/// <summary>
		/// Merges a Crystal report footer section. Besides the common format it copies
		/// print-at-bottom and keep-together, then applies the page-break mapping.
		/// </summary>
		private void CopyReportFooterSection(GSection secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				GrapeCity.QuaveRen.SectionReportModel.ReportFooter reportFooter = (GrapeCity.QuaveRen.SectionReportModel.ReportFooter)secActive;
				if (firstSection)
				{
					reportFooter.Name = RemoveUnderScores(secCrystal.Name);
					reportFooter.Height = secCrystal.Height / 1440f;
					reportFooter.BackColor = secCrystal.SectionFormat.BackgroundColor;
					reportFooter.Visible = !secCrystal.SectionFormat.EnableSuppress;
					reportFooter.PrintAtBottom = secCrystal.SectionFormat.EnablePrintAtBottomOfPage;
					reportFooter.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					if (secCrystal.SectionFormat.EnableNewPageAfter)
					{
						reportFooter.NewPage = secCrystal.SectionFormat.EnableNewPageBefore
							? GrapeCity.QuaveRen.SectionReportModel.NewPage.BeforeAfter
							: GrapeCity.QuaveRen.SectionReportModel.NewPage.After;
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							reportFooter.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.Before;
						}
					}
					CopyControls(reportFooter, secCrystal, 0);
				}
				else
				{
					CopyControls(reportFooter, secCrystal, reportFooter.Height);
					reportFooter.Name = reportFooter.Name + "_" + RemoveUnderScores(secCrystal.Name);
					reportFooter.Height = reportFooter.Height + (secCrystal.Height / 1440f);
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Report Footer", ex);
			}
		}

		/// <summary>
		/// Merges a Crystal group header section. Only the first section decides the group's data
		/// field, which is read from GroupNameFields at the current _groupCount. Later sections
		/// also rename the summary group of existing text boxes so that it follows the header's
		/// growing merged name.
		/// </summary>
		private void CopyGroupHeaderSection(GrapeCity.QuaveRen.SectionReportModel.GroupHeader secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, Area areaCrystal, int groupNumber, bool firstSection)
		{
			try
			{
				if (firstSection)
				{
					secActive.Name = RemoveUnderScores(secCrystal.Name);
					secActive.Height = secCrystal.Height / 1440f;
					secActive.BackColor = secCrystal.SectionFormat.BackgroundColor;
					// UnderlayNext is copied only on group headers, from Crystal's underlay flag.
					secActive.UnderlayNext = secCrystal.SectionFormat.EnableUnderlaySection;
					secActive.Visible = !secCrystal.SectionFormat.EnableSuppress;
					secActive.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					
					if (secCrystal.SectionFormat.EnableNewPageAfter)
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							secActive.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.BeforeAfter;
						}
						else
						{
							secActive.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.After;
						}
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							secActive.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.Before;
						}
					}

					// Takes the text after the first colon of the group name field's name. When
					// there is no colon, IndexOf returns -1 and the whole name is kept. For
					// example, "a:Orders.Ship City" has spaces removed to give "Orders.ShipCity",
					// then becomes "ShipCity" after the last period.
					int startIndex = currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.IndexOf(":");
					string dataField = GetLegalName(currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.Substring(startIndex + 1, currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.Length - startIndex - 1));
					// A field that starts with "@" becomes a first-character expression through
					// AddSubStringScript. Any other name is stored unchanged.
					secActive.DataField = AddSubStringScript(ReturnStringFromPeriod(dataField));
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					CopyControls(secActive, secCrystal, secActive.Height);
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);

					// Text boxes copied just above took their summary group from the header's name
					// before it was extended. Appending the same suffix to every non-empty
					// SummaryGroup in the header keeps all of them equal to the new merged name.
					for (int i = 0; i < secActive.Controls.Count; i++)
					{
						if (secActive.Controls[i] is GrapeCity.QuaveRen.SectionReportModel.TextBox)
						{
							if (((GrapeCity.QuaveRen.SectionReportModel.TextBox)secActive.Controls[i]).SummaryGroup != "")
							{
								((GrapeCity.QuaveRen.SectionReportModel.TextBox)secActive.Controls[i]).SummaryGroup = ((GrapeCity.QuaveRen.SectionReportModel.TextBox)secActive.Controls[i]).SummaryGroup + "_" + RemoveUnderScores(secCrystal.Name);
							}
						}
					}
					secActive.Height = secActive.Height + (secCrystal.Height / 1440f);
				}
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Copying Group Header", ex);
            }
		}

		/// <summary>
		/// Merges a Crystal group footer section. The first section copies visibility,
		/// keep-together, print-at-bottom and the page-break mapping, and later sections stack
		/// below. Controls are copied before the page-break flags are set; the order does not
		/// affect either.
		/// </summary>
		private void CopyGroupFooterSection(GrapeCity.QuaveRen.SectionReportModel.GroupFooter secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				if (firstSection)
				{
					secActive.Name = RemoveUnderScores(secCrystal.Name);
					secActive.Height = secCrystal.Height / 1440f;
					secActive.BackColor = secCrystal.SectionFormat.BackgroundColor;
					secActive.Visible = !secCrystal.SectionFormat.EnableSuppress;
					secActive.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					secActive.PrintAtBottom = secCrystal.SectionFormat.EnablePrintAtBottomOfPage;
					CopyControls(secActive, secCrystal, 0);

					if (secCrystal.SectionFormat.EnableNewPageAfter)
					{
						secActive.NewPage = secCrystal.SectionFormat.EnableNewPageBefore
							? GrapeCity.QuaveRen.SectionReportModel.NewPage.BeforeAfter
							: GrapeCity.QuaveRen.SectionReportModel.NewPage.After;
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore)
						{
							secActive.NewPage = GrapeCity.QuaveRen.SectionReportModel.NewPage.Before;
						}
					}
				}
				else
				{
					CopyControls(secActive, secCrystal, secActive.Height);
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + (secCrystal.Height / 1440f);
				}
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Copying Group Footer", ex);
            }
		}

		/// <summary>
		/// Copies the controls (TextBox, Line etc.) from the secCrystal param to the secActive
		/// object
		/// </summary>
		/// <param name="secActive"></param>
		/// <param name="secCrystal"></param>
		/// <param name="heightOffset">The height offset</param>
		private void CopyControls(GrapeCity.QuaveRen.SectionReportModel.Section secActive, CrystalDecisions.CrystalReports.Engine.Section secCrystal, float heightOffset)
		{
			try
			{
				// Each Crystal object kind maps to one handler. Lines are queued rather than
				// added, and boxes may be queued as four lines. Kinds without a case are ignored.
				for (int i = 0; i < secCrystal.ReportObjects.Count; i++)
				{
					// Any failure while converting a single object is swallowed. That object is
					// then missing from the target, and its siblings are still copied.
					try
					{
						switch (secCrystal.ReportObjects[i].Kind)
						{
							// A subreport becomes a placeholder SubReport control that refers to
							// an .rpx file with the subreport's name.
							case CrystalDecisions.Shared.ReportObjectKind.SubreportObject:
								GrapeCity.QuaveRen.SectionReportModel.SubReport subActive = new GrapeCity.QuaveRen.SectionReportModel.SubReport();
								CopySubReport(subActive, (CrystalDecisions.CrystalReports.Engine.SubreportObject)secCrystal.ReportObjects[i], secActive, heightOffset);
								secActive.Controls.Add(subActive);
								break;

							case CrystalDecisions.Shared.ReportObjectKind.FieldObject:
								GrapeCity.QuaveRen.SectionReportModel.TextBox txtActive = new GrapeCity.QuaveRen.SectionReportModel.TextBox();
								// A true result means the field was "PageNofM". The text box was
								// narrowed to a third of its width for the page number, and a "/"
								// label and a total-pages box are added beside it.
								bool copyPageNumberAndTotalPages = CopyTextBox(txtActive, (CrystalDecisions.CrystalReports.Engine.FieldObject)secCrystal.ReportObjects[i], secActive, heightOffset);
								secActive.Controls.Add(txtActive);
								// Text boxes and labels are brought to the front, while CopyShape
								// sends shapes to the back, so boxes never cover text.
								txtActive.BringToFront();
								if (copyPageNumberAndTotalPages)
								{
									GrapeCity.QuaveRen.SectionReportModel.TextBox tbx = new GrapeCity.QuaveRen.SectionReportModel.TextBox();
									tbx.Text = "TotalPageCount";
								    tbx.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
									tbx.Name = txtActive.Name + "_2";
									// The three pieces sit side by side. For example, a 1.5 in
									// field at left 1.0 becomes the page number at 1.0, the "/" at
									// 1.5 and the total at 2.0, each 0.5 in wide.
									tbx.Left = txtActive.Left + (txtActive.Width * 2.0f);
									tbx.Top = txtActive.Top;
									tbx.Width = txtActive.Width;
									tbx.Height = txtActive.Height;
									tbx.SummaryRunning = GrapeCity.QuaveRen.SectionReportModel.SummaryRunning.None;
									tbx.SummaryType = GrapeCity.QuaveRen.SectionReportModel.SummaryType.PageCount;
									tbx.ForeColor = txtActive.ForeColor;
									tbx.Font = txtActive.Font;
									tbx.CanGrow = txtActive.CanGrow;
									tbx.Visible = txtActive.Visible;

									GrapeCity.QuaveRen.SectionReportModel.Label lblseperator = new GrapeCity.QuaveRen.SectionReportModel.Label();
									lblseperator.Name = txtActive.Name + "_3";
								    lblseperator.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
									lblseperator.Left = txtActive.Left + txtActive.Width;
									lblseperator.Top = txtActive.Top;
									lblseperator.Width = txtActive.Width;
									lblseperator.Height = txtActive.Height;
									lblseperator.Text = "/";
									lblseperator.ForeColor = txtActive.ForeColor;
									lblseperator.Font = txtActive.Font;
									lblseperator.Visible = txtActive.Visible;

									// Top and bottom borders are repeated on all three pieces so
									// the row looks like one box. The right border moves from the
									// page-number box to the total box, and the left border stays
									// on the first box.
									if (txtActive.Border.TopStyle != BorderLineStyle.None)
									{
										tbx.Border.TopStyle = txtActive.Border.TopStyle;
										tbx.Border.TopColor = txtActive.Border.TopColor;
										lblseperator.Border.TopStyle = txtActive.Border.TopStyle;
										lblseperator.Border.TopColor = txtActive.Border.TopColor;
									}
									if (txtActive.Border.RightStyle != BorderLineStyle.None)
									{
										tbx.Border.RightStyle = txtActive.Border.RightStyle;
										tbx.Border.TopColor = txtActive.Border.RightColor;
										txtActive.Border.RightStyle = BorderLineStyle.None;
									}
									if (txtActive.Border.BottomStyle != BorderLineStyle.None)
									{
										tbx.Border.BottomStyle = txtActive.Border.BottomStyle;
										tbx.Border.BottomColor = txtActive.Border.BottomColor;
										lblseperator.Border.BottomStyle = txtActive.Border.BottomStyle;
										lblseperator.Border.BottomColor = txtActive.Border.BottomColor;
									}

									secActive.Controls.Add(tbx);
									secActive.Controls.Add(lblseperator);
								}
								break;

							case CrystalDecisions.Shared.ReportObjectKind.LineObject:
								// Lines are queued with their Crystal section name and placed by
								// CreateLines after all sections exist.
								CopyLine((CrystalDecisions.CrystalReports.Engine.LineObject)secCrystal.ReportObjects[i], secCrystal.Name, heightOffset);
								break;
								
							// A cross-tab is not converted. A placeholder SubReport keeps its
							// frame, and a gray label over it states that the object was not
							// imported.
							case CrystalDecisions.Shared.ReportObjectKind.CrossTabObject:							
								GrapeCity.QuaveRen.SectionReportModel.SubReport crossTabActive = new GrapeCity.QuaveRen.SectionReportModel.SubReport();
								CopyCrossTab(crossTabActive, (CrystalDecisions.CrystalReports.Engine.CrossTabObject)secCrystal.ReportObjects[i], secActive, heightOffset);
								secActive.Controls.Add(crossTabActive);
								GrapeCity.QuaveRen.SectionReportModel.Label infoLabelActive = new GrapeCity.QuaveRen.SectionReportModel.Label
								{
								    Name = crossTabActive.Name + "_info",
								    Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left,
								    Left = crossTabActive.Left,
								    Top = crossTabActive.Top,
								    Text = "CrossTabObject is not imported."
								};
								// A placeholder at least 0.5 in tall and 2.188 in wide gets a
								// large 18 pt label. Anything smaller gets a 0.688 by 0.375 in
								// label at 8 pt.
								if ((crossTabActive.Height >= 0.5f) & (crossTabActive.Width >= 2.188))
								{
									infoLabelActive.Width = 2.188F;
									infoLabelActive.Height = 0.5F;
									infoLabelActive.Font = new System.Drawing.Font("MS UI Gothic", 18f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
								}
								else
                                {
                                	infoLabelActive.Width = 0.688F;
                                	infoLabelActive.Height = 0.375F;
                                	infoLabelActive.Font = new System.Drawing.Font("MS UI Gothic", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
                                }
                                infoLabelActive.BackColor = System.Drawing.SystemColors.ControlLight;
                                secActive.Controls.Add(infoLabelActive);
                                break;

                            case CrystalDecisions.Shared.ReportObjectKind.TextObject:
								GrapeCity.QuaveRen.SectionReportModel.Label lblActive = new GrapeCity.QuaveRen.SectionReportModel.Label();
								CopyLabel(lblActive, (CrystalDecisions.CrystalReports.Engine.TextObject)secCrystal.ReportObjects[i], heightOffset);
								secActive.Controls.Add(lblActive);
								lblActive.BringToFront();
								break;

							// CopyShape adds the box directly when it stays in one target section,
							// or queues its four edges as lines when it spans sections.
							case CrystalDecisions.Shared.ReportObjectKind.BoxObject:
								CopyShape((CrystalDecisions.CrystalReports.Engine.BoxObject)secCrystal.ReportObjects[i], secCrystal, heightOffset, secActive);
								break;

							case CrystalDecisions.Shared.ReportObjectKind.PictureObject:
								// Pictures become a placeholder image; the original picture
								// content is not copied.
								GrapeCity.QuaveRen.SectionReportModel.Picture picActive = new GrapeCity.QuaveRen.SectionReportModel.Picture();
								CopyPicture(picActive, (CrystalDecisions.CrystalReports.Engine.PictureObject)secCrystal.ReportObjects[i], heightOffset);
								secActive.Controls.Add(picActive);
								break;

							case CrystalDecisions.Shared.ReportObjectKind.ChartObject:
                                GrapeCity.QuaveRen.SectionReportModel.ChartControl chtActive = new GrapeCity.QuaveRen.SectionReportModel.ChartControl();
                                CopyChart(chtActive, (CrystalDecisions.CrystalReports.Engine.ChartObject)secCrystal.ReportObjects[i], heightOffset);
                                secActive.Controls.Add(chtActive);
								break;
						}
					}
					catch
					{ }
				}
			}
			catch (Exception exTall)
			{
				// Reached only when the report object collection itself fails, since each object's
				// own errors are swallowed above.
				throw new ApplicationException("Error Occured in Importing controls.", exTall);
			}
		}

		/// <summary>
		/// Converts the embedded subreport with a fresh converter, so the parent's queued lines and
		/// lookup tables are not disturbed. It then sizes and places the placeholder control in
		/// inches. Any failure of the embedded conversion is ignored and the placeholder is still
		/// produced.
		/// </summary>
		private void CopySubReport(GrapeCity.QuaveRen.SectionReportModel.SubReport subActive, CrystalDecisions.CrystalReports.Engine.SubreportObject subCrystal, GrapeCity.QuaveRen.SectionReportModel.Section secActive, float heightOffset)
		{
			try
            {
                // Convert Embedded Sub Report
                ReportDocument embeddedSub;
				try
				{
					CrystalToSectionConverter _subcrystalConverter = new CrystalToSectionConverter(string.Empty, string.Empty);
					embeddedSub = subCrystal.OpenSubreport(subCrystal.SubreportName);
					_subcrystalConverter.ConvertEmbeddedSubReport(embeddedSub);
				}
				catch (Exception)
				{
				}

				subActive.Name = subCrystal.Name;
				SetBorder(subActive, subCrystal);
				subActive.Height = subCrystal.Height / 1440f;
				subActive.Width = subCrystal.Width / 1440f;
				// The offset moves the object below sections merged earlier into the same target
				// section.
				subActive.Top = heightOffset + (subCrystal.Top / 1440f);
				subActive.Left = subCrystal.Left / 1440f;
				// Drops the last four characters of the subreport name and appends ".rpx". For
				// example, "Orders.rpt" gives "Orders.rpx".
				subActive.ReportName = subCrystal.SubreportName.Substring(0, subCrystal.SubreportName.Length - 4) + ".rpx";
				subActive.CanGrow = subCrystal.ObjectFormat.EnableCanGrow;
				subActive.Visible = !subCrystal.ObjectFormat.EnableSuppress;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error Occured in Copying SubReport", ex);
			}
		}

		/// <summary>
		/// Copies only the frame of a cross-tab into a SubReport placeholder. Its ReportName is set
		/// to descriptive text rather than a file name.
		/// </summary>
		private void CopyCrossTab(GrapeCity.QuaveRen.SectionReportModel.SubReport subActive, CrystalDecisions.CrystalReports.Engine.CrossTabObject subCrystal, GrapeCity.QuaveRen.SectionReportModel.Section secActive, float heightOffset)
		{
			try
            {
                subActive.Name = subCrystal.Name;
				SetBorder(subActive, subCrystal);
				subActive.Height = subCrystal.Height / 1440f;
				subActive.Width = subCrystal.Width / 1440f;
				subActive.Top = heightOffset + (subCrystal.Top / 1440f);
				subActive.Left = subCrystal.Left / 1440f;
				subActive.ReportName = "Add SubReport for " + subCrystal.Name;
				subActive.CanGrow = subCrystal.ObjectFormat.EnableCanGrow;
				subActive.Visible = !subCrystal.ObjectFormat.EnableSuppress;

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error Occured in Converting CrossTab Object", ex);
            }
		}

		/// <summary>
		/// Copies position, font, colors, borders and alignment, then sets the content according to
		/// the Crystal field kind. It returns true only for "PageNofM", so that CopyControls adds
		/// the separator and total-pages pieces. Any failure is rethrown as an
		/// ApplicationException, which CopyControls swallows, so the box is never added.
		/// </summary>
		private bool CopyTextBox(GrapeCity.QuaveRen.SectionReportModel.TextBox txtActive, CrystalDecisions.CrystalReports.Engine.FieldObject txtCrystal, GrapeCity.QuaveRen.SectionReportModel.Section secActive, float heightOffset)
		{

			try
			{
				txtActive.Name = txtCrystal.Name;
				txtActive.ForeColor = txtCrystal.Color;
				txtActive.Font = txtCrystal.Font;
				txtActive.CanGrow = txtCrystal.ObjectFormat.EnableCanGrow;
				txtActive.Left = txtCrystal.Left / 1440f;
				txtActive.Top = heightOffset + (txtCrystal.Top / 1440f);
				txtActive.Height = txtCrystal.Height / 1440f;
				txtActive.Width = txtCrystal.Width / 1440f;
				txtActive.Visible = !txtCrystal.ObjectFormat.EnableSuppress;
				txtActive.Border.Shadow = txtCrystal.Border.HasDropShadow;
				txtActive.BackColor = txtCrystal.Border.BackgroundColor;

				switch (txtCrystal.ObjectFormat.HorizontalAlignment)
				{
					// Default maps to left alignment. Decimal maps to right here, while CopyLabel
					// maps Decimal to left.
					case Alignment.DefaultAlign:
					case Alignment.LeftAlign:
						txtActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
						break;
					case Alignment.HorizontalCenterAlign:
						txtActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
						break;
					case Alignment.RightAlign:
					case Alignment.Decimal:
						txtActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
						break;
					case Alignment.Justified:
						txtActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
						break;
				}

				SetBorder(txtActive, txtCrystal);

				// Starts the text empty, so field kinds without a case below leave the box blank.
				txtActive.Text = "";
				switch (txtCrystal.DataSource.Kind)
				{
					case FieldKind.DatabaseField:
						bool isXml = false;
						// For XML sources, a field is bound as an attribute only when some element
						// named after the field's table carries an attribute named after the
						// field.
						if (_isXmlDataSoure)
						{
							string tableName = ((DatabaseFieldDefinition)txtCrystal.DataSource).TableName;
							isXml = IsXmlAttribute(tableName, txtCrystal.DataSource.Name);
						}
						if (isXml)
						{
							// An attribute binding keeps its "@" prefix and is not passed through
							// AddSubStringScript.
							txtActive.DataField = "@" + txtCrystal.DataSource.Name;
						}
						else
						{
							// Removes braces and spaces, then keeps the part after the last
							// period. For example, "{Orders.Customer ID}" becomes "CustomerID".
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(txtCrystal.DataSource.FormulaName.Replace("{", "").Replace("}", "")));
							txtActive.DataField = AddSubStringScript(txtActive.DataField);
						}
						txtActive.Text = txtActive.DataField;
						break;
						
					case FieldKind.GroupNameField:
						// Looks up the cleaned name prepared by PrepareReportData. An unknown key
						// returns null, ReturnStringFromPeriod then throws, and the box is dropped
						// by CopyControls.
						txtActive.DataField = ReturnStringFromPeriod((string)_rptGroupFields[txtCrystal.DataSource.Name]);
						txtActive.DataField = AddSubStringScript(txtActive.DataField);
						txtActive.Text = "GroupName " + txtActive.DataField;
						break;
						
					case FieldKind.SpecialVarField:
				        // The special variable's name is shown as text. Names not listed below
				        // keep only that text, with no summary or expression.
				        txtActive.Text = txtCrystal.DataSource.FormulaName;
						switch (txtCrystal.DataSource.FormulaName)
						{
							case "PageNumber":
								// A page number is a page count that runs over the whole report,
								// so it increments page by page.
								txtActive.SummaryType = GrapeCity.QuaveRen.SectionReportModel.SummaryType.PageCount;
							    txtActive.SummaryRunning = GrapeCity.QuaveRen.SectionReportModel.SummaryRunning.All;
								break;
						   case "PageNofM":
						        txtActive.SummaryType = GrapeCity.QuaveRen.SectionReportModel.SummaryType.PageCount;
                                txtActive.Text = "PageNumber";
                                txtActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
                                txtActive.SummaryRunning = GrapeCity.QuaveRen.SectionReportModel.SummaryRunning.All;
						       // The width is split into thirds for the number, "/" and total
						       // pieces that CopyControls adds.
						       txtActive.Width = txtActive.Width / 3;
               				 // Returns before the final false so that CopyControls knows to add
               				 // the extra pieces.
               				 return true;
							case "TotalPageCount":
								txtActive.SummaryType = GrapeCity.QuaveRen.SectionReportModel.SummaryType.PageCount;
								break;
							case "DataDate":
							case "ModificationDate":
							case "PrintDate":
								// Data, modification and print dates all become the current date
								// at run time, formatted as year/month/day. The times below are
								// handled the same way.
								txtActive.DataField = @"=System.DateTime.Now.ToString(""yyyy/MM/dd"")";
								break;
							case "DataTime":
							case "ModificationTime":
							case "PrintTime":
								txtActive.DataField = @"=System.DateTime.Now.ToString(""HH:mm:ss"")";
								break;
						}
						break;
						
					case FieldKind.FormulaField:
						string fName = txtCrystal.DataSource.FormulaName;
						// Braces become square brackets behind a "'= " prefix. For example,
						// "{@Tax}" gives "'= [@Tax]"; a period in the name would keep only the
						// text after it.
						txtActive.DataField = ReturnStringFromPeriod("'= " + fName.Replace("{", "[").Replace("}", "]"));
						txtActive.Text = txtActive.DataField;
						break;
						
					case FieldKind.ParameterField:
						// The parameter's lookup value gets an "mp" prefix and its spaces removed.
						// For example, a parameter field named "Start Date" gives "'=
						// rpt.mpStartDate". An unknown key concatenates as empty, leaving just
						// "mp".
						string pName = GetLegalName("mp" + (string)_rptParameters[txtCrystal.DataSource.Name]);
						txtActive.DataField = "'= rpt." + pName;
						txtActive.Text = txtActive.DataField;
						break;
						
					case FieldKind.RunningTotalField:
						string summFieldName = txtCrystal.DataSource.Name;
						string seFormula = txtCrystal.DataSource.FormulaName;
						// The running total's formula name is split at its first space: the word
						// before it is the function, and the rest holds the field. Without a space
						// the whole name is taken as the function and the data field ends up
						// empty.
						int firstSpaceLocation = seFormula.IndexOf(" ");
						if (firstSpaceLocation > 0)
						{
							seFormula = seFormula.Substring(0, firstSpaceLocation);
						}
						txtActive.SummaryFunc = MapSummaryFunc(seFormula);
						txtActive.Text = txtCrystal.DataSource.FormulaName;
						txtActive.SummaryType = MapSummaryType(secActive);
						// The summary group is the section just before the middle of the current
						// target sections. When groups exist, that is the group header inserted
						// most recently.
						int sumLocation = (currentArReport.Sections.Count) / 2;
						txtActive.SummaryGroup = currentArReport.Sections[sumLocation - 1].Name;
						string s1 = "";
						string strSummaryField = "";
						if (firstSpaceLocation > 0)
						{
							strSummaryField = txtCrystal.DataSource.FormulaName.Substring(firstSpaceLocation, txtCrystal.DataSource.FormulaName.Length - firstSpaceLocation);
						}
						// Only the text before the first comma is the field. For example, "
						// ({Orders.Amount}, {Orders.Region})" keeps " ({Orders.Amount}", which is
						// stripped to "Amount".
						if (strSummaryField.IndexOf(",") > 0)
						{
							s1 = strSummaryField.Substring(0, strSummaryField.IndexOf(","));
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(s1.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "")));
						    txtActive.DataField = AddSubStringScript(txtActive.DataField);
						}
						else
						{
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(strSummaryField.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "")));
                            txtActive.DataField = AddSubStringScript(txtActive.DataField);
                        }
                        txtActive.SummaryRunning = GrapeCity.QuaveRen.SectionReportModel.SummaryRunning.All;
						break;
						
					case FieldKind.SummaryField:
						string s = txtCrystal.DataSource.Name;
						string fun = txtCrystal.DataSource.FormulaName;
						// Unlike running totals, a summary formula name must contain a space. With
						// none, IndexOf returns -1, the Substring call throws, and the box is
						// dropped.
						int firstSpaceIndex = fun.IndexOf(" ");
						fun = fun.Substring(0, firstSpaceIndex);
						txtActive.SummaryFunc = MapSummaryFunc(fun);
						txtActive.Text = txtCrystal.DataSource.FormulaName;
						txtActive.SummaryType = MapSummaryType(secActive);
						int sumLocat = (currentArReport.Sections.Count) / 2;
						txtActive.SummaryGroup = currentArReport.Sections[sumLocat - 1].Name;
						string strSumFld = txtCrystal.DataSource.FormulaName.Substring(firstSpaceIndex, txtCrystal.DataSource.FormulaName.Length - firstSpaceIndex);
						string s1S;
						if (strSumFld.IndexOf(",") > 0)
						{
							s1S = strSumFld.Substring(0, strSumFld.IndexOf(","));
							// Summary data fields are not passed through AddSubStringScript,
							// unlike database and running-total fields.
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(s1S.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "")));
						}
						else
						{
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(strSumFld.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "")));
						}
						break;
						
					// SQL expression fields are not converted; only a marker text with the field
					// name is shown.
					case FieldKind.SQLExpressionField:
						txtActive.Text = "crSQLExpressionField " + txtCrystal.DataSource.Name;
						break;
				}

                return false;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Coping Textbox", ex);
			}
		}

		/// <summary>
		/// Decides whether a Crystal box fits in one target section. If it does, the box becomes a
		/// Shape in the current section. If not, its four edges are queued as lines for
		/// CreateLines. Section indexes here come from the flat Crystal section list; the area list
		/// decides whether the start and end sections merge into one target section.
		/// </summary>
		private void CopyShape(CrystalDecisions.CrystalReports.Engine.BoxObject boxCrystal, CrystalDecisions.CrystalReports.Engine.Section secCrystal, float heightOffset, GrapeCity.QuaveRen.SectionReportModel.Section secActive)
		{
			try
			{
				int i;
				bool flag = true;

				//Finds the section number that the crystal shape is located in
				float boxCrystalHeight= boxCrystal.Height;
				
				int k;
				bool flag5 = true;
                
				// Finds the box's own section in the flat list. After the loop and the decrement,
				// k is its index, or the last index when the name is not found.
				for (k = 0; (k < currentCrReport.ReportDefinition.Sections.Count) && (flag5 != false); k++)
				{
					if (currentCrReport.ReportDefinition.Sections[k].Name == secCrystal.Name)
					{
						flag5 = false;
					}
				}
				k--;

				bool decreaseSectionIndex = false;
                
				//Searches for ending related section and checks to see if section is taller than the height of the shape
				if (boxCrystalHeight < currentCrReport.ReportDefinition.Sections[k].Height)
				{
					flag = false;
					decreaseSectionIndex = true;
				}

				//Test to see if shape is taller than 1 section. if it is then find the section that is far enough away
				for (i = k; i < currentCrReport.ReportDefinition.Sections.Count && flag != false; i++)
				{
					if (boxCrystalHeight > currentCrReport.ReportDefinition.Sections[i].Height -300)
					{
						//Adjusts the height of the shape downward
						boxCrystalHeight = boxCrystalHeight - currentCrReport.ReportDefinition.Sections[i].Height-300;
					}
					else
					{
						flag = false;
					}
				}
				// The loop advances once more after the stopping section, so the decrement points
				// back at it. When the loop runs out of sections, it points at the last one.
				i--;
                
				string sectionEnd = "";

				//QuaveRen is unable to handle groups and page header when it is nested.  
				//Therefore, if Shape intersects the start group section and end group section THEN it does
				//not reach any further, therefore setting the end point to the Start point.
                if (decreaseSectionIndex)
				{
					sectionEnd = currentCrReport.ReportDefinition.Sections[k].Name;
					i = k;
				}
                else
                {
                    sectionEnd = currentCrReport.ReportDefinition.Sections[i].Name;
                }
				
				//Check to see if shape and line are within the same area
				bool continueFlag = false;
				// Start and end sections inside the same Crystal area are merged into one target
				// section, so the box can stay a single shape there.
				for (int l = 0; ((l < currentCrReport.ReportDefinition.Areas.Count) && (continueFlag != true)); l++)
				{
					bool findStart = false;
					bool findEnd = false;
					for (int m = 0; ((m < currentCrReport.ReportDefinition.Areas[l].Sections.Count) && (continueFlag != true)); m++)
					{
						if (currentCrReport.ReportDefinition.Areas[l].Sections[m].Name == secCrystal.Name)
						{
							findStart = true;
						}
						if (currentCrReport.ReportDefinition.Areas[l].Sections[m].Name == sectionEnd)
						{
							findEnd = true;
						}
						if (findStart == true)
						{
							if (findEnd == true)
							{
								continueFlag = true;
							}
						}
					}
				}

                //Shape starts and ends in the same section
                if (sectionEnd == secCrystal.Name || continueFlag == true)
                {
                    GrapeCity.QuaveRen.SectionReportModel.Shape shpActive = new GrapeCity.QuaveRen.SectionReportModel.Shape();
                    shpActive.Name = boxCrystal.Name;
                    shpActive.Height = boxCrystal.Height / 1440f;
                    shpActive.Top = (boxCrystal.Top / 1440f) + heightOffset;
                    shpActive.Left = boxCrystal.Left / 1440f;
                    shpActive.Width = boxCrystal.Width / 1440f;
                    shpActive.BackColor = boxCrystal.FillColor;
                    shpActive.Visible = !boxCrystal.ObjectFormat.EnableSuppress;
                    shpActive.LineColor = boxCrystal.Border.BorderColor;
                    shpActive.LineStyle = SetLineStyle(boxCrystal.Border.BottomLineStyle);
                    secActive.Controls.Add(shpActive);
                    shpActive.SendToBack();
                }
                //Shape starts and ends in diffrent sections
                else
                {                    
                    #region " Top "

                    // The top edge lies in the start section at the box's top, shifted by the
                    // merge offset.
                    CrystalLineConversion topLine = new CrystalLineConversion();

                    topLine.Name = boxCrystal.Name + "Top";
                    topLine.X1 = boxCrystal.Left / 1440f;
                    topLine.X2 = (boxCrystal.Left / 1440f) + (boxCrystal.Width / 1440f);
                    topLine.Y1 = (boxCrystal.Top / 1440f) + heightOffset;
                    topLine.Y2 = (boxCrystal.Top / 1440f) + heightOffset;
                    topLine.SectionEnd = RemoveUnderScores(secCrystal.Name);
                    topLine.SectionStart = RemoveUnderScores(secCrystal.Name);
                    topLine.LineStyle = SetLineStyle(boxCrystal.Border.TopLineStyle);
                    topLine.LineColor = boxCrystal.Border.BorderColor;
                    topLine.Visible = !boxCrystal.ObjectFormat.EnableSuppress;

                    _lineInfo.Add(topLine);

                    #endregion

                    #region " Bottom "

                    CrystalLineConversion botLine = new CrystalLineConversion();

                    int objHadStartSection;
                    bool flag3 = true;

                    // Finds the flat indexes of the start and end sections, so the heights between
                    // them can be subtracted.
                    for (objHadStartSection = 0; (objHadStartSection < currentCrReport.ReportDefinition.Sections.Count) && (flag3 != false); objHadStartSection++)
                    {
                        if (currentCrReport.ReportDefinition.Sections[objHadStartSection].Name == secCrystal.Name)
                        {
                            flag3 = false;
                        }
                    }
                    objHadStartSection--;

                    int objHadEndSection;
                    bool flag4 = true;
                    for (objHadEndSection = 0; (objHadEndSection < currentCrReport.ReportDefinition.Sections.Count) && (flag4 != false); objHadEndSection++)
                    {
                        if (currentCrReport.ReportDefinition.Sections[objHadEndSection].Name == sectionEnd)
                        {
                            flag4 = false;
                        }
                    }
                    objHadEndSection--;
                    
                    int i5;
                    float secHeights = 0;
                    // secHeights is the part of the box above the end section: the sections in
                    // between, the rest of the start section below the box's top, and 300 twips
                    // per boundary crossed. For example, a start section of 720 with the box top
                    // at 240, one 480 section in between, and an end two steps away give (480 +
                    // 480 + 600) / 1440. A box of 2000 then ends 440/1440 ≈ 0.31 in into the end
                    // section.
                    for (i5 = objHadStartSection + 1; i5 < objHadEndSection; i5++)
                    {
                        secHeights += currentCrReport.ReportDefinition.Sections[i5].Height / 1440f;
                    }

                    secHeights = secHeights + ((currentCrReport.ReportDefinition.Sections[objHadStartSection].Height - boxCrystal.Top) / 1440f);
                    secHeights = secHeights + ((objHadEndSection - objHadStartSection) * (300F / 1440f));


                    botLine.Name = boxCrystal.Name + "Bottom";
                    botLine.X1 = boxCrystal.Left / 1440f;
                    botLine.X2 = (boxCrystal.Left / 1440f) + (boxCrystal.Width / 1440f);
                    // The bottom edge is measured from the top of the end section, so it gets no
                    // merge offset.
                    botLine.Y1 = (boxCrystal.Height / 1440f) - secHeights;
                    botLine.Y2 = (boxCrystal.Height / 1440f) - secHeights;
                    botLine.SectionEnd = RemoveUnderScores(sectionEnd);
                    botLine.SectionStart = RemoveUnderScores(sectionEnd);
                    botLine.LineStyle = SetLineStyle(boxCrystal.Border.BottomLineStyle);
                    botLine.LineColor = boxCrystal.Border.BorderColor;
                    botLine.Visible = !boxCrystal.ObjectFormat.EnableSuppress;

                    _lineInfo.Add(botLine);

                    #endregion

                    #region " Left "

                    CrystalLineConversion leftLine = new CrystalLineConversion();

                    leftLine.Name = boxCrystal.Name + "Left";
                    leftLine.X1 = boxCrystal.Left / 1440f;
                    leftLine.X2 = boxCrystal.Left / 1440f;
                    leftLine.Y1 = (boxCrystal.Top / 1440f) + heightOffset;
                    // The side edges start in the start section and end in the end section;
                    // CreateLines splits them across the sections in between.
                    leftLine.Y2 = (boxCrystal.Height / 1440f) - secHeights;
                    leftLine.SectionEnd = RemoveUnderScores(sectionEnd);
                    leftLine.SectionStart = RemoveUnderScores(secCrystal.Name);
                    leftLine.LineStyle = SetLineStyle(boxCrystal.Border.LeftLineStyle);
                    leftLine.LineColor = boxCrystal.Border.BorderColor;

                    leftLine.Visible = !boxCrystal.ObjectFormat.EnableSuppress;

                    _lineInfo.Add(leftLine);

                    #endregion

                    #region "  Right "

                    CrystalLineConversion rightLine = new CrystalLineConversion();

                    rightLine.Name = boxCrystal.Name + "Right";
                    rightLine.X1 = (boxCrystal.Left / 1440f) + (boxCrystal.Width / 1440f);
                    rightLine.X2 = (boxCrystal.Left / 1440f) + (boxCrystal.Width / 1440f);
                    rightLine.Y1 = (boxCrystal.Top / 1440f) + heightOffset;
                    rightLine.Y2 = (boxCrystal.Height / 1440f) - secHeights;
                    rightLine.SectionEnd = RemoveUnderScores(sectionEnd);
                    rightLine.SectionStart = RemoveUnderScores(secCrystal.Name);
                    rightLine.LineStyle = SetLineStyle(boxCrystal.Border.RightLineStyle);
                    rightLine.LineColor = boxCrystal.Border.BorderColor;
                    rightLine.Visible = !boxCrystal.ObjectFormat.EnableSuppress;

                    _lineInfo.Add(rightLine);

                    #endregion

                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Coping Shape", ex);
            }
		}

		/// <summary>
		/// Queues one Crystal line with its start and end in inches. Y2 is relative to the same
		/// target section when the line stays within one Crystal section or area. Otherwise it is
		/// relative to the top of the end section.
		/// </summary>
		private void CopyLine(CrystalDecisions.CrystalReports.Engine.LineObject lineCrystal, string sectionName, float heightOffset)
		{
			try
			{
				CrystalLineConversion newLine = new CrystalLineConversion();

				newLine.Name = lineCrystal.Name;
				newLine.Y1 = heightOffset + (lineCrystal.Top / 1440f);

				// A line that starts and ends in the same Crystal section simply adds its height
				// to the start.
				if (sectionName == lineCrystal.EndSectionName)
				{
					newLine.Y2 = newLine.Y1 + (lineCrystal.Height / 1440f);
				}
				else
				{
					bool exitLoop = false;
					int i, startSec = 0, endSec = 0;
					bool findEnd;
					// Looks for an area that holds both the start and end sections. Their indexes
					// within that area give the number of boundaries between them.
					for (i = 0; ((i < currentCrReport.ReportDefinition.Areas.Count) && (exitLoop != true)); i++)
					{
						bool findStart = false;
						endSec = 0;
						findEnd = false;
						startSec = 0;
						for (int j = 0; ((j < currentCrReport.ReportDefinition.Areas[i].Sections.Count) && (exitLoop != true)); j++)
						{
							if (currentCrReport.ReportDefinition.Areas[i].Sections[j].Name == sectionName)
							{
								findStart = true;
								startSec = j;
							}
							if (currentCrReport.ReportDefinition.Areas[i].Sections[j].Name == lineCrystal.EndSectionName)
							{
								findEnd = true;
								endSec = j;
							}
							if (findStart == true)
							{
								if (findEnd == true)
								{
									exitLoop = true;
								}
							}
						}
					}
					if (exitLoop == true)
					{
						// In the same area the sections merge, so the line stays in one target
						// section and 300 twips are removed per boundary. For example, from index
						// 0 to 2 with a height of 1440 gives Y2 = Y1 + (1440 - 600) / 1440.
						newLine.Y2 = newLine.Y1 + (lineCrystal.Height / 1440f) - ((endSec - startSec) * (300F / 1440f));
					}
					else
					{

						bool flag3 = true;
						int objHadStartSection;
						for (objHadStartSection = 0; (objHadStartSection < currentCrReport.ReportDefinition.Sections.Count) && (flag3 != false); objHadStartSection++)
						{
							if (currentCrReport.ReportDefinition.Sections[objHadStartSection].Name == sectionName)
							{
								flag3 = false;
							}
						}
						objHadStartSection--;

						bool flag4 = true;
						int objHadEndSection;
						for (objHadEndSection = 0; (objHadEndSection < currentCrReport.ReportDefinition.Sections.Count) && (flag4 != false); objHadEndSection++)
						{
							if (currentCrReport.ReportDefinition.Sections[objHadEndSection].Name == lineCrystal.EndSectionName)
							{
								flag4 = false;
							}
						}
						objHadEndSection--;
                        
						int i5;
						float secHeights = 0;
						for (i5 = objHadStartSection + 1; i5 < objHadEndSection; i5++)
						{
							secHeights += currentCrReport.ReportDefinition.Sections[i5].Height / 1440f;
						}

						// Same measurement as the box bottom in CopyShape: the part of the line
						// above the end section is subtracted from its height.
						secHeights = secHeights + ((currentCrReport.ReportDefinition.Sections[objHadStartSection].Height - lineCrystal.Top) / 1440f);
						secHeights = secHeights + ((objHadEndSection - objHadStartSection) * (300F / 1440f));

						newLine.Y2 = (lineCrystal.Height / 1440f) - secHeights;
					}
				}
				newLine.X1 = lineCrystal.Left / 1440f;
				newLine.X2 = (float)(lineCrystal.Width + lineCrystal.Left) / 1440f;
				newLine.LineColor = lineCrystal.LineColor;
				// Thickness is divided by ten to get the line weight; for example, 20 becomes 2.
				newLine.LineWeight = lineCrystal.LineThickness / 10;
				newLine.Visible = !lineCrystal.ObjectFormat.EnableSuppress;
				newLine.LineStyle = SetLineStyle(lineCrystal.LineStyle);
				// Underscores are removed so these names can be compared with the
				// underscore-separated parts of merged target section names.
				newLine.SectionStart = RemoveUnderScores(sectionName);
				newLine.SectionEnd = RemoveUnderScores(lineCrystal.EndSectionName);
				newLine.GrowToSection = lineCrystal.EnableExtendToBottomOfSection;

				_lineInfo.Add(newLine);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Line", ex);
			}
		}
		
		/// <summary>
		/// Copies a Crystal text object into a label with its text, font, position in inches,
		/// visibility and borders.
		/// </summary>
		private void CopyLabel(GrapeCity.QuaveRen.SectionReportModel.Label lblActive, CrystalDecisions.CrystalReports.Engine.TextObject lblCrystal, float heightOffset)
		{
			try
			{
				lblActive.Name = lblCrystal.Name;
				lblActive.ForeColor = lblCrystal.Color;
				lblActive.Text = lblCrystal.Text;
				lblActive.Font = lblCrystal.Font;
				lblActive.Left = lblCrystal.Left / 1440f;
				lblActive.Top = heightOffset + (lblCrystal.Top / 1440f);
				lblActive.Height = lblCrystal.Height / 1440f;
				lblActive.Width = lblCrystal.Width / 1440f;
				lblActive.Visible = !lblCrystal.ObjectFormat.EnableSuppress;
				SetBorder(lblActive, lblCrystal);
				lblActive.BackColor = lblCrystal.Border.BackgroundColor;
				// Alignment is matched on the enum's name string. Decimal maps to left here,
				// unlike text boxes, where it maps to right.
				switch (lblCrystal.ObjectFormat.HorizontalAlignment.ToString())
				{
				    case "Decimal":
				    case "DefaultAlign":
				    case "LeftAlign":
				        lblActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
				            break;

				    case "HorizontalCenterAlign":
				             lblActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
				            break;

				    case "Justified":
				             lblActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
				            break;

				    case "RightAlign":
				           lblActive.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
				            break;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Label", ex);
			}
		}


		/// <summary>
		/// Places an image with the picture's frame but not its content.
		/// </summary>
		private void CopyPicture(GrapeCity.QuaveRen.SectionReportModel.Picture picActive, CrystalDecisions.CrystalReports.Engine.PictureObject picCrystal, float heightOffset)
		{
			try
			{
				picActive.Name = picCrystal.Name;
				picActive.Top = heightOffset + (picCrystal.Top / 1440f);
				picActive.Left = picCrystal.Left / 1440f;
				picActive.Height = picCrystal.Height / 1440f;
				picActive.Width = picCrystal.Width / 1440f;
				picActive.Visible = !picCrystal.ObjectFormat.EnableSuppress;

				// Loads the "NotImported.bmp" manifest resource scoped to this type's namespace.
				// If the resource is missing the call throws, and CopyControls drops the picture.
				System.Drawing.Bitmap er = new System.Drawing.Bitmap(this.GetType(), "NotImported.bmp");
				picActive.Image = er;
				picActive.SizeMode = GrapeCity.QuaveRen.SectionReportModel.SizeModes.Zoom;
				picActive.BackColor = System.Drawing.SystemColors.ControlLight;
				SetBorder(picActive, picCrystal);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Picture", ex);
			}
		}

		/// <summary>
		/// Converts a subreport the same way ConvertReport converts a main report, but without
		/// resetting state or setting a data source. It is meant for a fresh converter, since the
		/// lookup tables and queued lines are not cleared first. The result is added to
		/// _tempReports.
		/// </summary>
		public void ConvertEmbeddedSubReport(ReportDocument rptCrystal)
		{
			try
            {
                // Setting current Cr Report
                currentCrReport = rptCrystal;

				PrepareReportData(rptCrystal);

				SectionReport rptActive = new SectionReport();

				currentArReport = rptActive;
				string name = rptCrystal.Name;
				// Drops the last four characters of the report name, as ConvertReport does for
				// file names.
				rptActive.Document.Name = name.Remove(name.Length - 4, 4);
                
				rptActive.Sections.Clear();
				rptActive.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");

				rptActive.PrintWidth = rptCrystal.PrintOptions.PageContentWidth / 1440f;
				SetPapersize(rptActive, rptCrystal);

				CopySections(rptActive, rptCrystal);
				CreateLines(rptActive);
                _tempReports.Add(rptActive);
            }
			catch (Exception ex)
			{
				throw new ApplicationException("Error In Converting SubReports", ex);
			}
		}

		private void CopyChart(GrapeCity.QuaveRen.SectionReportModel.ChartControl chtActive, CrystalDecisions.CrystalReports.Engine.ChartObject chtCrystal, float heightOffset)
		{
			try
			{
				// Starts from a default chart layout file; none of the Crystal chart's data or
				// series are copied. If loading fails, the chart is dropped by CopyControls.
				chtActive.Load("ArChartDefault.xml");
				chtActive.Name = chtCrystal.Name;
				chtActive.Left = chtCrystal.Left / 1440f;
				chtActive.Top = heightOffset + (chtCrystal.Top / 1440f);
				chtActive.Height = chtCrystal.Height / 1440f;
				chtActive.Width = chtCrystal.Width / 1440f;
				chtActive.Visible = !chtCrystal.ObjectFormat.EnableSuppress;
				SetBorder(chtActive, chtCrystal);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Label", ex);
			}
		}
        
		/// <summary>
		/// Uses Crystal's single border color for all four sides and maps each side's line style
		/// separately.
		/// </summary>
		private void SetBorder(GrapeCity.QuaveRen.SectionReportModel.ARControl controlActive, CrystalDecisions.CrystalReports.Engine.ReportObject controlCrystal)
		{
			try
			{
				controlActive.Border.BottomColor = controlCrystal.Border.BorderColor;
				controlActive.Border.TopColor = controlCrystal.Border.BorderColor;
				controlActive.Border.RightColor = controlCrystal.Border.BorderColor;
				controlActive.Border.LeftColor = controlCrystal.Border.BorderColor;
				controlActive.Border.LeftStyle = SetBorderStyle(controlCrystal.Border.LeftLineStyle);
				controlActive.Border.RightStyle = SetBorderStyle(controlCrystal.Border.RightLineStyle);
				controlActive.Border.TopStyle = SetBorderStyle(controlCrystal.Border.TopLineStyle);
				controlActive.Border.BottomStyle = SetBorderStyle(controlCrystal.Border.BottomLineStyle);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in SetBorder", ex);
			}
		}

		/// <summary>
		/// Maps Crystal line styles to border styles. Any style without a case gives no border.
		/// </summary>
		private BorderLineStyle SetBorderStyle(CrystalDecisions.Shared.LineStyle styleCrystal)
		{
			
            switch (styleCrystal)
			{
				case LineStyle.DashLine:
					return BorderLineStyle.Dash;
				
                case LineStyle.DotLine:
					return BorderLineStyle.Dot;
				
                case LineStyle.DoubleLine:
					return BorderLineStyle.Double;
				
                case LineStyle.NoLine:
					return BorderLineStyle.None;
				
                case LineStyle.SingleLine:
					return BorderLineStyle.Solid;
				
                default:
					return BorderLineStyle.None;
			}
		}

		/// <summary>
		/// Maps Crystal line styles to line styles for shapes and lines. Double lines become solid,
		/// and no-line or unknown styles become transparent.
		/// </summary>
		private GrapeCity.QuaveRen.SectionReportModel.LineStyle SetLineStyle(CrystalDecisions.Shared.LineStyle styleCrystal)
		{
            switch (styleCrystal)
            {
                case LineStyle.DashLine:
                    return GrapeCity.QuaveRen.SectionReportModel.LineStyle.Dash;

                case LineStyle.DotLine:
                    return GrapeCity.QuaveRen.SectionReportModel.LineStyle.Dot;

                case LineStyle.DoubleLine:
                    return GrapeCity.QuaveRen.SectionReportModel.LineStyle.Solid;

                case LineStyle.NoLine:
                    return GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent;

                case LineStyle.SingleLine:
                    return GrapeCity.QuaveRen.SectionReportModel.LineStyle.Solid;

                default:
                    return GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent;
            }
		}

		/// <summary>
		/// Copies paper kind, margins and orientation. A paper size without a case leaves the
		/// default paper kind of the new report, while Crystal's default size becomes A4. Margins
		/// go from twips to inches; for example, 720 gives 0.5 in.
		/// </summary>
		private void SetPapersize(SectionReport rptActive, CrystalDecisions.CrystalReports.Engine.ReportDocument rptCrystal)
		{
			try
			{
				switch (rptCrystal.PrintOptions.PaperSize)
				{
					case PaperSize.PaperLetter:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Letter;
						break;
					case PaperSize.Paper10x14:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Standard10x14;
						break;
					case PaperSize.Paper11x17:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Standard11x17;
						break;
					case PaperSize.PaperA3:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A3;
						break;
					case PaperSize.DefaultPaperSize:
					case PaperSize.PaperA4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
						break;
					case PaperSize.PaperA4Small:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4Small;
						break;
					case PaperSize.PaperA5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A5;
						break;
					case PaperSize.PaperB4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B4;
						break;
					case PaperSize.PaperB5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B5;
						break;
					case PaperSize.PaperCsheet:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.CSheet;
						break;
					case PaperSize.PaperDsheet:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.DSheet;
						break;
					case PaperSize.PaperEnvelope10:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number10Envelope;
						break;
					case PaperSize.PaperEnvelope11:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number11Envelope;
						break;
					case PaperSize.PaperEnvelope12:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number12Envelope;
						break;
					case PaperSize.PaperEnvelope14:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number14Envelope;
						break;
					case PaperSize.PaperEnvelope9:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number9Envelope;
						break;
					case PaperSize.PaperEnvelopeB4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B4Envelope;
						break;
					case PaperSize.PaperEnvelopeB5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B5Envelope;
						break;
					case PaperSize.PaperEnvelopeB6:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B6Envelope;
						break;
					case PaperSize.PaperEnvelopeC3:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C3Envelope;
						break;
					case PaperSize.PaperEnvelopeC4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C4Envelope;
						break;
					case PaperSize.PaperEnvelopeC5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C5Envelope;
						break;
					case PaperSize.PaperEnvelopeC6:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C6Envelope;
						break;
					case PaperSize.PaperEnvelopeC65:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C65Envelope;
						break;
					case PaperSize.PaperEnvelopeDL:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.DLEnvelope;
						break;
					case PaperSize.PaperEnvelopeItaly:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.ItalyEnvelope;
						break;
					case PaperSize.PaperEnvelopeMonarch:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.MonarchEnvelope;
						break;
					case PaperSize.PaperEnvelopePersonal:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.PersonalEnvelope;
						break;
					case PaperSize.PaperEsheet:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.ESheet;
						break;
					case PaperSize.PaperExecutive:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Executive;
						break;
					case PaperSize.PaperFanfoldLegalGerman:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.GermanLegalFanfold;
						break;
					case PaperSize.PaperFanfoldStdGerman:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.GermanStandardFanfold;
						break;
					case PaperSize.PaperFanfoldUS:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.USStandardFanfold;
						break;
					case PaperSize.PaperFolio:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Folio;
						break;
					case PaperSize.PaperLedger:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Ledger;
						break;
					case PaperSize.PaperLegal:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Legal;
						break;
					case PaperSize.PaperLetterSmall:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.LetterSmall;
						break;
					case PaperSize.PaperNote:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Note;
						break;
					case PaperSize.PaperQuarto:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Quarto;
						break;
					case PaperSize.PaperStatement:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Statement;
						break;
					case PaperSize.PaperTabloid:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Tabloid;
						break;
				}
                rptActive.PageSettings.Margins.Bottom = rptCrystal.PrintOptions.PageMargins.bottomMargin / 1440f;
                rptActive.PageSettings.Margins.Left = rptCrystal.PrintOptions.PageMargins.leftMargin / 1440f;
                rptActive.PageSettings.Margins.Right = rptCrystal.PrintOptions.PageMargins.rightMargin / 1440f;
                rptActive.PageSettings.Margins.Top = rptCrystal.PrintOptions.PageMargins.topMargin / 1440f;
				switch (rptCrystal.PrintOptions.PaperOrientation)
				{
					case PaperOrientation.DefaultPaperOrientation:
						rptActive.PageSettings.Orientation = GrapeCity.QuaveRen.Document.Section.PageOrientation.Default;
						break;
					case PaperOrientation.Landscape:
						rptActive.PageSettings.Orientation = GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape;
						break;
					case PaperOrientation.Portrait:
						rptActive.PageSettings.Orientation = GrapeCity.QuaveRen.Document.Section.PageOrientation.Portrait;
						break;
					default:
						rptActive.PageSettings.Orientation = GrapeCity.QuaveRen.Document.Section.PageOrientation.Default;
						break;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Converting PaperSize", ex);
			}
		}

		/// <summary>
		/// Turns each queued line into line controls now that the sections are final. A line whose
		/// start and end share one target section becomes one control. A spanning line is cut into
		/// a piece from Y1 to the bottom of the start section, full-height pieces in each section
		/// between, and a piece from the top of the end section to Y2. Page footers and the report
		/// footer get special handling.
		/// </summary>
		private void CreateLines(SectionReport rptActive)
		{
			try
			{
				for (int i = 0; i < _lineInfo.Count; i++)
				{
					int j;
					bool flag = true;
					// First pass: the first target section whose merged name contains both the
					// start and end names as substrings.
					for (j = 0; (j < rptActive.Sections.Count) && (flag != false); j++)
					{
						string secName = rptActive.Sections[j].Name;
						if (secName.IndexOf(_lineInfo[i].SectionStart) >= 0)
						{
							if (secName.IndexOf(_lineInfo[i].SectionEnd) >= 0)
							{
								flag =  false;
							}
						}
					}
					if (!flag)
					{
						j--;
						string currentSectionName = rptActive.Sections[j].Name;
						bool moreDashes = true;
						// Splits the found merged name back into its exact parts, to confirm that
						// both names are whole parts rather than substrings of longer names.
						IList<string> names = GetSectionNames(ref currentSectionName, ref moreDashes);

						int m;
						bool flag1 = true;
						for (m = 0; (m < names.Count) && (flag1 != false); m++)
						{
							if (names[m] == _lineInfo[i].SectionStart)
							{
								flag1 = false;
							}
						}

						int b;
						bool flag2 = true;
						for (b = 0; (b < names.Count) && (flag2 != false); b++)
						{
							if (names[b] == _lineInfo[i].SectionEnd)
							{
								flag2 = false;
							}
						}
						// When either name is not an exact part, the line goes to the section
						// whose whole name equals the start name. If no such section exists, the
						// index returned is out of range and the substring match is kept.
						if (flag1 || flag2)
						{
							int ax = FindIndexOfOneSection(rptActive, _lineInfo[i]);
							if (ax >= 0 && ax < rptActive.Sections.Count)
							{
								j = ax;
							}
						}
						GrapeCity.QuaveRen.SectionReportModel.Line nLine = new GrapeCity.QuaveRen.SectionReportModel.Line();
						nLine.X1 = _lineInfo[i].X1;
						nLine.X2 = _lineInfo[i].X2;
						nLine.Y1 = _lineInfo[i].Y1;
						nLine.Y2 = _lineInfo[i].Y2;
						nLine.Name = RemoveUnderScores(_lineInfo[i].Name);
						nLine.LineStyle = _lineInfo[i].LineStyle;
						nLine.LineColor = _lineInfo[i].LineColor;
						nLine.LineWeight = _lineInfo[i].LineWeight;
						ConvertLineBorder(nLine, _lineInfo[i]);
						rptActive.Sections[j].Controls.Add(nLine);
					}
					else
					{
						int secNumStart = GetSectionIndex(rptActive, _lineInfo[i].SectionStart);
						int secNumEnd = GetSectionIndex(rptActive, _lineInfo[i].SectionEnd);
						float totyPos = 0;
						bool includeBottom = true;
						// A line that ends in a page footer is handled separately. Starting from
						// the report footer, it is drawn only in the last section, from Y1 to that
						// section's bottom, and no start piece is added. Starting elsewhere while
						// a report footer exists, a full-height piece is also drawn in the last
						// section.
						if (rptActive.Sections[secNumEnd] is GrapeCity.QuaveRen.SectionReportModel.PageFooter)
						{
							if (rptActive.Sections[secNumStart] is GrapeCity.QuaveRen.SectionReportModel.ReportFooter)
							{
								GrapeCity.QuaveRen.SectionReportModel.Line brLine = new GrapeCity.QuaveRen.SectionReportModel.Line();
								brLine.X1 = _lineInfo[i].X1;
								brLine.X2 = _lineInfo[i].X2;
								brLine.Y1 = _lineInfo[i].Y1;
								brLine.Y2 = rptActive.Sections[rptActive.Sections.Count - 1].Height;
								brLine.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[rptActive.Sections.Count - 1].Name);
								totyPos = rptActive.Sections[secNumStart].Height - _lineInfo[i].Y1;
								brLine.LineStyle = _lineInfo[i].LineStyle;
								brLine.LineColor = _lineInfo[i].LineColor;
								brLine.LineWeight = _lineInfo[i].LineWeight;
								ConvertLineBorder(brLine, _lineInfo[i]);
								rptActive.Sections[rptActive.Sections.Count - 1].Controls.Add(brLine);

								includeBottom = false;
							}
							else if (ReportFooterExist(rptActive))
							{
								GrapeCity.QuaveRen.SectionReportModel.Line brLine = new GrapeCity.QuaveRen.SectionReportModel.Line();
								brLine.X1 = _lineInfo[i].X1;
								brLine.X2 = _lineInfo[i].X2;
								brLine.Y1 = 0;	
								brLine.Y2 = rptActive.Sections[rptActive.Sections.Count - 1].Height;
								brLine.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[rptActive.Sections.Count - 1].Name);
								totyPos = rptActive.Sections[rptActive.Sections.Count - 1].Height;
								brLine.LineStyle = _lineInfo[i].LineStyle;
								brLine.LineColor = _lineInfo[i].LineColor;
								brLine.LineWeight = _lineInfo[i].LineWeight;
								ConvertLineBorder(brLine, _lineInfo[i]);
								rptActive.Sections[rptActive.Sections.Count - 1].Controls.Add(brLine);
							}
						}

						if (includeBottom)
						{
							GrapeCity.QuaveRen.SectionReportModel.Line brLine = new GrapeCity.QuaveRen.SectionReportModel.Line();
							brLine.X1 = _lineInfo[i].X1;
							brLine.X2 = _lineInfo[i].X2;
							brLine.Y1 = _lineInfo[i].Y1;
							brLine.Y2 = rptActive.Sections[secNumStart].Height;
							brLine.Name = RemoveUnderScores(_lineInfo[i].Name);
							totyPos = totyPos + rptActive.Sections[secNumStart].Height - brLine.Y1;
							brLine.LineStyle = _lineInfo[i].LineStyle;
							brLine.LineColor = _lineInfo[i].LineColor;
							brLine.LineWeight = _lineInfo[i].LineWeight;
							ConvertLineBorder(brLine, _lineInfo[i]);
							rptActive.Sections[secNumStart].Controls.Add(brLine);
						}


						// When the line ends in an existing report footer, the page footers
						// between start and end are skipped.
						bool cond = ReportFooterExist(rptActive) && (rptActive.Sections[secNumEnd] is GrapeCity.QuaveRen.SectionReportModel.ReportFooter);
                        for (int ldd = secNumStart + 1; ldd < secNumEnd; ldd++)
						{
							if ( !cond || !(rptActive.Sections[ldd] is GrapeCity.QuaveRen.SectionReportModel.PageFooter))
							{
								GrapeCity.QuaveRen.SectionReportModel.Line brLine = new GrapeCity.QuaveRen.SectionReportModel.Line();
								brLine.X1 = _lineInfo[i].X1;
								brLine.X2 = _lineInfo[i].X2;
								brLine.Y1 = 0;
								brLine.Y2 = rptActive.Sections[ldd].Height;
								brLine.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[ldd].Name);
								totyPos = totyPos + rptActive.Sections[ldd].Height;
								brLine.LineStyle = _lineInfo[i].LineStyle;
								brLine.LineColor = _lineInfo[i].LineColor;
								brLine.LineWeight = _lineInfo[i].LineWeight;
								ConvertLineBorder(brLine, _lineInfo[i]);
								rptActive.Sections[ldd].Controls.Add(brLine);
							}
						}

						// The final piece runs from the top of the end section down to Y2, which
						// CopyLine and CopyShape measured from that section's top.
						GrapeCity.QuaveRen.SectionReportModel.Line botLine = new GrapeCity.QuaveRen.SectionReportModel.Line();
						botLine.X1 = _lineInfo[i].X1;
						botLine.X2 = _lineInfo[i].X2;
						botLine.Y1 = 0;
						botLine.Y2 = _lineInfo[i].Y2;
						botLine.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[secNumEnd].Name);
						botLine.LineStyle = _lineInfo[i].LineStyle;
						botLine.LineColor = _lineInfo[i].LineColor;
						botLine.LineWeight = _lineInfo[i].LineWeight;
						ConvertLineBorder(botLine, _lineInfo[i]);
						rptActive.Sections[secNumEnd].Controls.Add(botLine);
					}
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Creating Lines", ex);
			}
		}

		/// <summary>
		/// Returns the index of the first section whose whole name equals the line's start name, or
		/// Sections.Count when none matches. A null or empty start name throws.
		/// </summary>
		private static int FindIndexOfOneSection(SectionReport rptActive, CrystalLineConversion lineInfo)
		{
			int retIdx = -1;
            string startSection = lineInfo.SectionStart;
            string endSection = lineInfo.SectionStart;
			if (endSection.Equals(startSection))
			{
				if (string.IsNullOrEmpty(startSection))
				{
					throw new System.ApplicationException("Error in Creating Lines");
				}
				retIdx = 0;
				for (; retIdx < rptActive.Sections.Count; retIdx++)
				{
					if (startSection.Equals(rptActive.Sections[retIdx].Name))
						break;
				}
			}
			return retIdx;
		}

		/// <summary>
		/// Returns the index of the first section whose underscore-separated name parts include the
		/// given name exactly. For example, "Sec2" matches the section named "Sec1_Sec2". If no
		/// section matches, indexing runs past the end and throws, which CreateLines wraps.
		/// </summary>
		private static int GetSectionIndex(SectionReport rptActive, string lineSectionName)
		{
			int i;
			bool flag = true;
			for (i = 0; flag; i++)
			{
				string secName = rptActive.Sections[i].Name;
				bool moreDashes = true;
				IList<string> names = GetSectionNames(ref secName, ref moreDashes);

				int i5;
				for (i5 = 0; i5 < names.Count; i5++)
				{
					if (names[i5] == lineSectionName)
					{
						flag = false;
						break;
					}
				}
			}
			// When a match is found, the outer loop still increments once more before its
			// condition is checked, so the decrement restores the matching index.
			i--;
			return i;
		}

		/// <summary>
		/// Splits a merged name at each underscore. For example, "Sec1_Sec2_Sec3" gives "Sec1",
		/// "Sec2" and "Sec3". An underscore at position 0 is not treated as a separator. Both ref
		/// arguments are consumed: the name is left as its last part and moreDashes as false, so
		/// callers pass fresh copies and true.
		/// </summary>
		private static IList<string> GetSectionNames(ref string sectionName, ref bool moreDashes)
		{
			List<string> curSections = new List<string>();
            while (moreDashes)
			{
				int underScorePos = sectionName.IndexOf("_", 0);
				if (underScorePos > 0)
				{
					curSections.Add(sectionName.Substring(0, underScorePos));
					sectionName = sectionName.Substring(underScorePos + 1, sectionName.Length - underScorePos - 1);
				}
				else
				{
					moreDashes = false;
					curSections.Add(sectionName);
				}
			}
			return curSections;
		}

		/// <summary>
		/// Copies the border colors and styles stored on the queued line onto the new line control.
		/// </summary>
		private void ConvertLineBorder(GrapeCity.QuaveRen.SectionReportModel.Line lineActive, CrystalLineConversion lineInfo)
		{
			try
			{
				lineActive.Border.BottomColor = lineInfo.Border.BottomColor;
				lineActive.Border.TopColor = lineInfo.Border.TopColor;
				lineActive.Border.RightColor = lineInfo.Border.RightColor;
				lineActive.Border.LeftColor = lineInfo.Border.LeftColor;
				lineActive.Border.LeftStyle = lineInfo.Border.LeftStyle;
				lineActive.Border.RightStyle = lineInfo.Border.RightStyle;
				lineActive.Border.TopStyle = lineInfo.Border.TopStyle;
				lineActive.Border.BottomStyle = lineInfo.Border.BottomStyle;
			}
			catch (Exception ex)
			{
				throw new System.ApplicationException("Error in Setting Line Border", ex);
			}
		}

        /// <summary>
        /// True when any target section is a report footer.
        /// </summary>
        private bool ReportFooterExist(SectionReport rptActive)
        {
            try
            {
                return rptActive.Sections.OfType<GrapeCity.QuaveRen.SectionReportModel.ReportFooter>().Any();
            }
            catch (System.Exception ex)
            {
                throw new System.ApplicationException("Error Occured int Checking if the Report Footer Exists",
                                                       ex);
            }
        }

        /// <summary>
        /// Removes every underscore. For example, "Group_Header_1" becomes "GroupHeader1". The
        /// index steps back after each removal, so back-to-back underscores are all removed. A null
        /// input throws and is wrapped.
        /// </summary>
        private string RemoveUnderScores(string stringRemove)
        {
            try
            {
                for (int i = 0; i < stringRemove.Length; i++)
                {
                    if (stringRemove.Substring(i, 1) == "_")
                    {
                        stringRemove = stringRemove.Remove(i, 1);
                        i--;
                    }
                }
                return stringRemove;
            }
            catch (System.Exception ex)
            {
                throw new System.ApplicationException("Error in Removing UnderScores", ex);
            }
        }

        /// <summary>
        /// Fills the parameter and group-name lookups from the Crystal data definition. When a name
        /// repeats, the first entry is kept.
        /// </summary>
        private void PrepareReportData(ReportDocument rptCrystal)
        {
            try
            {
                foreach (ParameterFieldDefinition paramField in rptCrystal.DataDefinition.ParameterFields)
                {
                    if (!_rptParameters.ContainsKey(paramField.Name))
                    {
                        _rptParameters.Add(paramField.Name, GetLegalName(paramField.ParameterFieldName));
                    }
                }

                foreach (GroupNameFieldDefinition group in rptCrystal.DataDefinition.GroupNameFields)
                {
                    // Removes braces, parentheses and the word "GroupName", then trims. For
                    // example, "GroupName ({Orders.Ship City})" becomes "Orders.Ship City", which
                    // is stored as "Orders.ShipCity".
                    string prepartedGroup = group.Name.Replace("{", "").Replace("}", "");
                    prepartedGroup = prepartedGroup.Replace("(", "").Replace(")", "");
                    prepartedGroup = prepartedGroup.Replace("GroupName", "").Trim();

                    if (!_rptGroupFields.ContainsKey(group.Name))
                    {
                        _rptGroupFields.Add(group.Name, GetLegalName(prepartedGroup));
                    }
                }


            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Preparing Report Data", ex);
            }
        }

        /// <summary>
        /// Only spaces are removed; all other characters are kept. For example, "Ship City" becomes
        /// "ShipCity".
        /// </summary>
        private string GetLegalName(string name)
        {
            try
            {
                string newName = name.Replace(" ", "");
                return newName;

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Get Legal Name", ex);
            }
        }

        /// <summary>
        /// Maps Crystal summary names to summary functions. Both population and sample variance map
        /// to Var, and any unlisted name, including one without a space split off, maps to Sum.
        /// </summary>
        private GrapeCity.QuaveRen.SectionReportModel.SummaryFunc MapSummaryFunc(string summaryCrystal)
        {
            GrapeCity.QuaveRen.SectionReportModel.SummaryFunc myFunction;

            try
            {
                switch (summaryCrystal)
                {
                    case "Average":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Avg;
                        break;
                    case "Count":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Count;
                        break;
                    case "DistinctCount":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.DCount;
                        break;
                    case "Maximum":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Max;
                        break;
                    case "Minimum":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Min;
                        break;
                    case "PopStandardDeviation":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.StdDevP;
                        break;
                    case "PopVariance":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Var;
                        break;
                    case "SampleStandardDeviation":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.StdDev;
                        break;
                    case "SampleVariance":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Var;
                        break;
                    case "Sum":
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Sum;
                        break;
                    default:
                        myFunction = GrapeCity.QuaveRen.SectionReportModel.SummaryFunc.Sum; 
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Setting Summary Function", ex);
            }
            return myFunction;
        }

        /// <summary>
        /// Chooses the summary scope from the section kind: group sections give SubTotal, page
        /// sections give PageTotal, report sections give GrandTotal, and anything else, such as
        /// Detail, gives None.
        /// </summary>
        private GrapeCity.QuaveRen.SectionReportModel.SummaryType MapSummaryType(GrapeCity.QuaveRen.SectionReportModel.Section sec)
        {
            try
            {
                if (sec is GrapeCity.QuaveRen.SectionReportModel.GroupFooter || sec is GrapeCity.QuaveRen.SectionReportModel.GroupHeader)
                {
                    return GrapeCity.QuaveRen.SectionReportModel.SummaryType.SubTotal;
                }
                if (sec is GrapeCity.QuaveRen.SectionReportModel.PageFooter || sec is GrapeCity.QuaveRen.SectionReportModel.PageHeader)
                {
                    return GrapeCity.QuaveRen.SectionReportModel.SummaryType.PageTotal;
                }
                if (sec is GrapeCity.QuaveRen.SectionReportModel.ReportFooter || sec is GrapeCity.QuaveRen.SectionReportModel.ReportHeader)
                {
                    return GrapeCity.QuaveRen.SectionReportModel.SummaryType.GrandTotal;
                }
                return GrapeCity.QuaveRen.SectionReportModel.SummaryType.None;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error in Setting Summary Type", ex);
            }
        }

        /// <summary>
        /// Keeps the text after the last period. For example, "Orders.Amount" gives "Amount". A
        /// period at position 0, or no period at all, returns the input unchanged. A null input
        /// throws and is wrapped.
        /// </summary>
        private string ReturnStringFromPeriod(string s)
        {
            try
            {
                int period = s.LastIndexOf(".");
                return period > 0 ? s.Substring(period + 1, s.Length - period - 1) : s;
            }
            catch (Exception ex)
            {

                throw new ApplicationException("Error occured in ReturnStringFromPeriod method", ex);
            }
        }

        private string AddSubStringScript(string s)
        {
            try
            {
                if (s.Length > 0)
                {
                    if (s.Substring(0, 1) == "@")
                    {
                        s = s.Substring(1, s.Length - 1);
                        s = "=" + s;
                        s = s + ".Substring(0,1)";
                        return s;
                    }
                }
                return s;
            }
            catch (Exception ex)
            {

                throw new ApplicationException("Error occured in Adding Substring Script", ex);
            }
        }

	}
}
