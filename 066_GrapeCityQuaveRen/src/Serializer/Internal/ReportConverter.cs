/*
 * Converts a Crystal Reports document, loaded through the Crystal engine, into a SectionReport. It
 * picks a data source, copies paper settings, maps each Crystal header, footer, group and detail
 * area onto the matching band, and turns each report object into a control. Several Crystal
 * sections of one area are merged into one band by stacking them. Lines and box edges that cross
 * sections are first collected as ReportLine records and only placed by CreateLines once every
 * band exists. The instance fields hold per-conversion state, reset at the start of ConvertReport,
 * so calls on one instance must not overlap.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Imports.Crystal;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CR10Engine = CrystalDecisions.CrystalReports.Engine;
using Section = GrapeCity.QuaveRen.SectionReportModel.Section;
using LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class ReportConverter
	{
		#region variables
		/// <summary>
		/// Format string for the placeholder subreport name given to each cross-tab; {0} receives
		/// the cross-tab object's name.
		/// </summary>
		private const string SubReportContent = "Add SubReport for {0} (CrossTabObject is not imported)";
		/// <summary>
		/// Crystal document being converted. CopyShape, CopyLine and CopyGroupHeaderSection read
		/// its section and group definitions, so it must be set before CopySections runs.
		/// </summary>
		private CR10Engine.ReportDocument currentCrReport = null;
		/// <summary>
		/// Target report being built. CopyTextBox reads its middle section to fill a summary's
		/// group name.
		/// </summary>
		private SectionReport currentArReport = null;
		/// <summary>
		/// Number of group headers copied so far. CopyGroupHeaderSection uses it to pick the
		/// matching group name field, and CopySections increments it after each group.
		/// </summary>
		private int _groupCount = 0;
		/// <summary>
		/// Set when the data source is an XML file. Only then does CopyTextBox check whether a
		/// database field is an XML attribute.
		/// </summary>
		private bool _isXmlDataSoure = false;
		/// <summary>
		/// Loaded lazily from _xmlFilePath by XmlDataSourceDocument; null means it has not been
		/// loaded yet.
		/// </summary>
		XmlDocument _xmlDataSourceDocument = null;
		/// <summary>
		/// Lines and box edges gathered while copying sections. CreateLines places them into bands
		/// once all bands exist.
		/// </summary>
		readonly List<ReportLine> _lineInfo = new List<ReportLine>();
		/// <summary>
		/// Maps a Crystal parameter's Name to its space-free ParameterFieldName; filled by
		/// PrepareReportData.
		/// </summary>
		readonly Hashtable _rptParameters = new Hashtable();
		/// <summary>
		/// Maps a Crystal group-name field's Name to the bare, space-free field it groups on;
		/// filled by PrepareReportData.
		/// </summary>
		readonly Hashtable _rptGroupFields = new Hashtable();
		/// <summary>
		/// When both this and _connectionString are non-empty, ConvertReport builds an OLE DB
		/// source from them instead of reading the report's own connection.
		/// </summary>
		readonly string _provider;
		readonly string _connectionString;
		/// <summary>
		/// Receives each report converted by ConvertEmbeddedSubReport. ConvertReport does not clear
		/// it.
		/// </summary>
		readonly ArrayList _tempReports = new ArrayList();
		string _xmlFilePath = "";
		#endregion

		/// <summary>
		/// Loads the XML data file on first use and caches it. The null resolver keeps the loader
		/// from resolving external resources such as DTDs. A load failure throws to the caller, and
		/// IsXmlAttribute catches it.
		/// </summary>
		XmlDocument XmlDataSourceDocument
		{
			get
			{
				if (_xmlDataSourceDocument == null)
				{
					_xmlDataSourceDocument = new XmlDocument { XmlResolver = null };
					_xmlDataSourceDocument.Load(_xmlFilePath);
				}
				return _xmlDataSourceDocument;
			}
		}

		/// <summary>
		/// Empty or null arguments make ConvertReport read the connection from the Crystal report
		/// instead.
		/// </summary>
		public ReportConverter(string provider, string connectionString)
		{
			_provider = provider;
			_connectionString = connectionString;
		}

		#region functions

		/// <summary>
		/// Loads the .rpt file and then runs the steps in a fixed order: lookup tables, data
		/// source, a lone Detail band, page settings, sections and finally lines. IOException and
		/// CrystalImportException pass through unchanged. Any other failure is wrapped in a
		/// CrystalImportException that keeps the original as its inner exception.
		/// </summary>
		public SectionReport ConvertReport(FileInfo reportFile)
		{
			try
			{
				//Clear all, in case ConvertReport() method was called more than once
				_lineInfo.Clear();
				_rptGroupFields.Clear();
				_rptParameters.Clear();
				_groupCount = 0;
				_isXmlDataSoure = false;
				// Dropping the cached XML document forces a reload if the next report is also
				// XML-based.
				_xmlDataSourceDocument = null;
				_xmlFilePath = "";

				//Load report doucment
				CR10Engine.ReportDocument rptCrystal = new CR10Engine.ReportDocument();
				rptCrystal.Load(reportFile.FullName);
				// Must be assigned before CopySections, because the shape, line and group copiers
				// read it.
				currentCrReport = rptCrystal;

				//Prepare additional report
				PrepareReportData(rptCrystal);

				//Prepare sectionreport
				string strReportName = reportFile.Name;
				SectionReport rptActive = new SectionReport();
				rptActive.Document.Name = strReportName;
				currentArReport = rptActive;
				// Removes the last four characters, e.g. 'Sales.rpt' gives 'Sales'. A name shorter
				// than four characters throws, and the failure ends up wrapped in
				// CrystalImportException.
				rptActive.Document.Name = strReportName.Remove(strReportName.Length - 4, 4);

				//Copy Data Source
				if (!(string.IsNullOrEmpty(_connectionString) || string.IsNullOrEmpty(_provider)))
				{
					// When both constructor arguments are present, the supplied connection string
					// is used as is and the report's own connection is ignored.
					GrapeCity.QuaveRen.Data.OleDBDataSource ds = new GrapeCity.QuaveRen.Data.OleDBDataSource()
					{
						ConnectionString = _connectionString,
						SQL = _provider
					};
					rptActive.DataSource = ds;
				}
				else
				{
					// Otherwise the source type is derived from the Crystal database connection.
					// If no branch there matches, DataSource stays unset.
					CopyDataSource(rptActive, rptCrystal);
				}

				//Clear all bands
				rptActive.Sections.Clear();
				// A Detail band must exist before CopySections, which looks it up by the name
				// 'Detail'. The header and footer pairs are inserted around it later.
				rptActive.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");
				// Crystal sizes are in twips, and dividing by 1440 gives inches, e.g. 12960 twips
				// becomes 9 inches. The same conversion is used throughout.
				rptActive.PrintWidth = rptCrystal.PrintOptions.PageContentWidth / 1440F;
				SetPapersize(rptActive, rptCrystal);

				//Copy Sections
				CopySections(rptActive, rptCrystal);

				//Create line for sections
				CreateLines(rptActive);

				return rptActive;
			}
			catch (IOException) { throw; }		//Io exception will not be wrapped.
			catch (CrystalImportException) { throw; }
			catch (Exception ex) { throw new CrystalImportException("Report Conversion Failed: " + ex.Message, ex); }
		}

		/// <summary>
		/// Raised once per copied Crystal section with the percentage done so far, starting at 0.
		/// Returning false makes CopySections throw an 'Import aborted' CrystalImportException.
		/// That exception reaches ConvertReport's caller wrapped first in an ApplicationException
		/// and then in a CrystalImportException.
		/// </summary>
		public event Func<int, bool> Progress;

		/// <summary>
		/// Yields every area of the report definition in definition order, without filtering;
		/// CopySections selects the kinds it handles.
		/// </summary>
		IEnumerable<Area> GetReportConvertableAreas(ReportDocument rptCrystal)
		{
			for (int i = 0; i < rptCrystal.ReportDefinition.Areas.Count; i++)
			{
				yield return rptCrystal.ReportDefinition.Areas[i];
			}
		}

		/// <summary>
		/// Chooses a data source type from the 'QE_DatabaseType' attribute of the first table's
		/// connection. Each branch ends the method, so at most one data source is assigned. An
		/// unknown or missing type leaves the report without one.
		/// </summary>
		private void CopyDataSource(SectionReport rptActive, CR10Engine.ReportDocument rptCrystal)
		{
			int count = rptCrystal.Database.Tables.Count;
			for (int i = 0; i < count; i++)
			{
				CrystalDecisions.Shared.TableLogOnInfo logOnInfo = rptCrystal.Database.Tables[0].LogOnInfo;
				CrystalDecisions.Shared.ConnectionInfo ci = logOnInfo.ConnectionInfo;

				// Find what type of database the report is using.
				object databaseType = ci.Attributes.Collection.Lookup("QE_DatabaseType");

				if (databaseType != null)
				{
					if ((databaseType.ToString() == "OLE DB (ADO)"))
					{
						string oleDBConnectStr = BuildupOleDBConnectionString(ci);
						// With the SQLOLEDB provider, the provider entry is stripped and the rest
						// of the string goes to a SqlDBDataSource. Any other provider keeps the
						// full string on an OLE DB source.
						if (oleDBConnectStr.Contains("Provider=SQLOLEDB;"))
						{
							oleDBConnectStr = oleDBConnectStr.Replace("Provider=SQLOLEDB;", "");
							var sqlDataSource = new GrapeCity.QuaveRen.Data.SqlDBDataSource();
							sqlDataSource.ConnectionString = oleDBConnectStr;
							var sql = BuildSQL(rptCrystal.Database.Tables);
							sqlDataSource.SQL = sql;

							rptActive.DataSource = sqlDataSource;
						}
						else
						{
							var oleDBDataSource = new GrapeCity.QuaveRen.Data.OleDBDataSource();
							oleDBDataSource.ConnectionString = oleDBConnectStr;
							var sql = BuildSQL(rptCrystal.Database.Tables);
							oleDBDataSource.SQL = sql;

							rptActive.DataSource = oleDBDataSource;
						}
						return;
					}

					if ((databaseType.ToString() == "Access/Excel (DAO)"))
					{
						GrapeCity.QuaveRen.Data.OleDBDataSource oleDataSource = new GrapeCity.QuaveRen.Data.OleDBDataSource();

						// Builds a Jet OLE DB string that points at the database file named in the
						// connection.
						oleDataSource.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;"
														 + @"Data Source=" + ci.DatabaseName + ";"
														 + @"Persist Security Info=False";
						string sql = BuildSQL(rptCrystal.Database.Tables);
						oleDataSource.SQL = sql;

						rptActive.DataSource = oleDataSource;
						return;
					}

					if ((databaseType.ToString() == "ADO.NET") || (databaseType.ToString() == "ADO.NET (XML)"))
					{
						string xmlFilePath = "";
						// Only a connection whose logon properties carry a file path becomes an
						// XML source. Otherwise the method returns without a data source.
						if (IsXmlDataSource(ci, out xmlFilePath))
						{
							GrapeCity.QuaveRen.Data.XMLDataSource xmlDataSource = new GrapeCity.QuaveRen.Data.XMLDataSource();
							xmlDataSource.FileURL = xmlFilePath;
							// Each element named like the table is one record, e.g. table 'Orders'
							// gives the pattern '//Orders'.
							xmlDataSource.RecordsetPattern = "//" + logOnInfo.TableName;
							rptActive.DataSource = xmlDataSource;

							// These two fields switch on the XML attribute check in CopyTextBox.
							_isXmlDataSoure = true;
							_xmlFilePath = xmlFilePath;
						}
						return;
					}

					if ((databaseType.ToString() == "ODBC (RDO)"))
					{
						GrapeCity.QuaveRen.Data.OdbcDataSource odbcDataSource = new GrapeCity.QuaveRen.Data.OdbcDataSource();

						// Builds an ODBC string for an Access driver, using the database file from
						// the connection.
						odbcDataSource.ConnectionString = @"Driver={Microsoft Access Driver (*.mdb, *.accdb)};"
														  + @"Dbq=" + ci.DatabaseName + ";"
														  + @"Uid=Admin;"
														  + @"Pwd=;";

						string sql = BuildSQL(rptCrystal.Database.Tables);
						odbcDataSource.SQL = sql;

						rptActive.DataSource = odbcDataSource;
					}
				}
				return;
			}
		}

		/// <summary>
		/// A single stored-procedure table yields just its quoted name. Otherwise every table is
		/// listed in brackets with ']' doubled, e.g. tables Orders and A]B give 'select * from
		/// [Orders],[A]]B]'.
		/// </summary>
		private string BuildSQL(Tables tables)
		{
			bool isOnlyOneStoredProcedureTable = IsOnlyOneStoredProcedureTable(tables);
			if (isOnlyOneStoredProcedureTable)
			{
				return CrystalExpressionConverter.QuoteProcedureName(tables[0].LogOnInfo.TableName);
			}

			string sql = "select * from ";
			for (int i = 0; i < tables.Count; i++)
			{
				sql += "[" + tables[i].LogOnInfo.TableName.Replace("]", "]]") + "],";
			}

			// Drops the trailing comma; with no tables it drops the space after 'from' instead.
			sql = sql.Substring(0, sql.Length - 1);
			return sql;
		}

		/// <summary>
		/// Tells whether the only table is a stored procedure. It reads the non-public RasTable
		/// property through reflection and compares its ClassName with 'CrystalReports.Procedure'.
		/// A table count other than one, or any member that is missing or null, gives false.
		/// </summary>
		private static bool IsOnlyOneStoredProcedureTable(Tables tables)
		{
			const int storedProcedureTableCount = 1;
			if (tables.Count != storedProcedureTableCount)
			{
				return false;
			}

			var table = tables[0];
			PropertyInfo rasTableProperty = table.GetType().GetProperty("RasTable", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
			if (rasTableProperty == null)
			{
				return false;
			}

			object rasTable = rasTableProperty.GetValue(table, null);
			if (rasTable == null)
			{
				return false;
			}

			// ClassName is looked up on the declared type of the RasTable property, not on the
			// runtime type of its value.
			PropertyInfo classNameProperty = rasTableProperty.PropertyType.GetProperty("ClassName", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
			if (classNameProperty == null)
			{
				return false;
			}

			string className = classNameProperty.GetValue(rasTable, null) as string;
			return string.Equals("CrystalReports.Procedure", className);
		}

		/// <summary>
		/// Returns true and the path when the logon properties hold a 'File Path ' entry. The key
		/// is matched exactly as written, including its trailing space. filePath is empty whenever
		/// false is returned.
		/// </summary>
		private bool IsXmlDataSource(CrystalDecisions.Shared.ConnectionInfo connInfo, out string filePath)
		{
			filePath = "";
			object att = connInfo.Attributes.Collection.Lookup("QE_LogonProperties");

			if (att != null)
			{
				CrystalDecisions.Shared.DbConnectionAttributes dbAtt = att as CrystalDecisions.Shared.DbConnectionAttributes;
				if (dbAtt != null)
				{
					object obj = dbAtt.Collection.Lookup("File Path ");
					if (obj != null)
					{
						filePath = obj.ToString();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds an OLE DB connection string from the logon properties in a fixed order: Provider,
		/// Integrated Security, Password, User ID, Initial Catalog and Data Source. Password and
		/// User ID are always written, even when empty, and the other keys appear only when
		/// present. Data Source, when present, ends the string without a trailing semicolon. With
		/// no logon properties the result is empty.
		/// </summary>
		private string BuildupOleDBConnectionString(CrystalDecisions.Shared.ConnectionInfo connInfo)
		{
			string oleDBConnectStr = "";
			object att = connInfo.Attributes.Collection.Lookup("QE_LogonProperties");

			if (att != null)
			{
				CrystalDecisions.Shared.DbConnectionAttributes dbAtt = att as CrystalDecisions.Shared.DbConnectionAttributes;
				if (dbAtt != null)
				{
					object obj = dbAtt.Collection.Lookup("Provider");
					if (obj != null)
					{
						oleDBConnectStr = oleDBConnectStr + "Provider=" + obj.ToString() + ";";
					}

					// Any value for Integrated Security is written as SSPI.
					obj = dbAtt.Collection.Lookup("Integrated Security");
					if (obj != null)
					{
						oleDBConnectStr += @"Integrated Security=SSPI;";
					}

					oleDBConnectStr = oleDBConnectStr + "Password=" + connInfo.Password + ";";
					oleDBConnectStr = oleDBConnectStr + "User ID=" + connInfo.UserID + ";";

					obj = dbAtt.Collection.Lookup("Initial Catalog");
					if (obj != null)
					{
						oleDBConnectStr = oleDBConnectStr + "Initial Catalog=" + obj.ToString() + ";";
					}

					obj = dbAtt.Collection.Lookup("Data Source");
					if ((obj != null))
					{
						oleDBConnectStr = oleDBConnectStr + "Data Source=" + obj.ToString();
					}
				}
			}

			return oleDBConnectStr;
		}

		bool IsXmlAttribute(string nodeName, string targetName)
		{
			bool ret = false;
			try
			{
				XmlNode test = XmlDataSourceDocument.SelectNodes("//" + nodeName + "[@" + targetName + "]").Item(0);
				if (test == null)
					ret = false;
				else
					ret = true;
			}
			catch
			{
				Trace.TraceError("Xml data source file loaded failed.");
			}
			return ret;
		}

		/// <summary>
		/// Walks the header, footer, group and detail areas in definition order and copies each
		/// into the target. Report and page footers are copied while their header area is handled,
		/// so a footer area without a matching header area is not copied. Each copied Crystal
		/// section reports progress. Any failure, including an abort from the progress handler, is
		/// rewrapped as an ApplicationException.
		/// </summary>
		private void CopySections(SectionReport sectionReport, CR10Engine.ReportDocument crystalReport)
		{
			try
			{
				var areas = GetReportConvertableAreas(crystalReport).Where(m => m.Kind == AreaSectionKind.Detail || m.Kind == AreaSectionKind.ReportHeader || m.Kind == AreaSectionKind.ReportFooter || m.Kind == AreaSectionKind.PageHeader || m.Kind == AreaSectionKind.PageFooter || m.Kind == AreaSectionKind.GroupHeader || m.Kind == AreaSectionKind.GroupFooter).ToArray();
				// Total used for the percentage. When it is zero the progress action is never
				// called, so no division by zero occurs.
				var totalSectionsCount = areas.Sum(area => area.Sections.Count);
				var progressIndex = 0;
				Action reportProgress = () =>
				{
					// Percentage before this section, e.g. the third of eight sections reports 2 *
					// 100 / 8 = 25. A missing handler counts as continue.
					if (Progress?.Invoke(progressIndex * 100 / totalSectionsCount) == false)
						throw new CrystalImportException("Import aborted");
					progressIndex++;
				};

				for (int j = 0; j < areas.Length; j++)
				{
					var idx = j;

					var area = areas[idx];
					switch (area.Kind)
					{
						case AreaSectionKind.Detail:
							{
								var detail = sectionReport.Sections["Detail"];
								for (int i = 0; i < area.Sections.Count; i++)
								{
									// The first section sets the band's properties, and later ones
									// are stacked under it; i <= 0 is true only for i = 0.
									CopyDetailSection(detail, area.Sections[i], i <= 0);
									reportProgress();
								}
								continue;
							}

						case AreaSectionKind.ReportHeader:
							{
								// The new bands must be looked up by their fixed names right after
								// insertion, before the copy methods rename them after the Crystal
								// sections.
								sectionReport.Sections.InsertReportHF();
								var reportHeader = sectionReport.Sections["ReportHeader"];
								var reportFooter = sectionReport.Sections["ReportFooter"];

								for (int i = 0; i < area.Sections.Count; i++)
								{
									CopyReportHeaderSection(reportHeader, area.Sections[i], i <= 0);
									reportProgress();
								}

								//now copy all report footers
								var reportFooterArea = areas.FirstOrDefault(a => a.Kind == AreaSectionKind.ReportFooter);
								if (reportFooterArea != null)
								{
									for (int i = 0; i < reportFooterArea.Sections.Count; i++)
									{
										CopyReportFooterSection(reportFooter, reportFooterArea.Sections[i], i <= 0);
										reportProgress();
									}
								}

								continue;
							}
						case AreaSectionKind.PageHeader:
							{
								sectionReport.Sections.InsertPageHF();
								var pageHeader = sectionReport.Sections["PageHeader"];
								var pageFooter = sectionReport.Sections["PageFooter"];

								for (int i = 0; i < area.Sections.Count; i++)
								{
									CopyPageHeaderSection(pageHeader, area.Sections[i], i <= 0);
									reportProgress();
								}

								var pageFooterArea = areas.FirstOrDefault(a => a.Kind == AreaSectionKind.PageFooter);
								if (pageFooterArea != null)
								{
									for (int i = 0; i < pageFooterArea.Sections.Count; i++)
									{
										CopyPageFooterSection(pageFooter, pageFooterArea.Sections[i], i <= 0);
										reportProgress();
									}
								}
								continue;
							}
						case AreaSectionKind.GroupHeader:
							{
								sectionReport.Sections.InsertGroupHF();

								// This index math needs the section list to be symmetric around
								// its middle. With five sections (page header, group header,
								// detail, group footer, page footer), gIndex is 2, so index 1 is
								// cast to GroupHeader and index 3 to GroupFooter. Any other layout
								// makes a cast fail.
								int gIndex = sectionReport.Sections.Count / 2;
								int gCount = crystalReport.ReportDefinition.Areas.Count / 2;
								// Mirrors the header's position to find its footer in the
								// unfiltered area list. With 7 areas (report header, page header,
								// group header, detail, group footer, report footer, page footer),
								// gCount is 3, and a header at j = 2 gives gfIndex 3 + 1 = 4. j
								// counts the filtered array, so the mirror holds only when no area
								// was filtered out before it.
								int gfIndex = gCount + (gCount - j);

								var groupHeader = (GroupHeader)sectionReport.Sections[gIndex - 1];
								var gr = (GroupFooter)sectionReport.Sections[gIndex + 1];

								for (int i = 0; i < area.Sections.Count; i++)
								{
									CopyGroupHeaderSection(groupHeader, area.Sections[i], area, _groupCount, i <= 0);
									reportProgress();
								}
								// Incremented only after all of the header's sections, so
								// CopyGroupHeaderSection reads the group name field at the same
								// index for every section of this group.
								_groupCount++;

								for (int i = 0; i < crystalReport.ReportDefinition.Areas[gfIndex].Sections.Count; i++)
								{
									CopyGroupFooterSection(gr, crystalReport.ReportDefinition.Areas[gfIndex].Sections[i], i <= 0);
									reportProgress();
								}
								continue;
							}
						default:
							continue;
					}
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Sections", ex);
			}
		}

		/// <summary>
		/// Merges Crystal sections into one band. The first section sets height, colour, name,
		/// keep-together and page breaks, and places its controls at the top. Each later section is
		/// appended below: its controls are offset by the current height, its name is joined with
		/// '_' and its height is added. For example, 'DetailA' (720 twips) then 'DetailB' (360)
		/// give a 0.75 inch band 'DetailA_DetailB', with DetailB's controls shifted down 0.5 inch.
		/// </summary>
		private void CopyDetailSection(Section secActive, CR10Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				//Set Attrivute
				if (firstSection)
				{
					Detail activeDetailSection = (Detail)secActive;

					string activeDetailSectionName = RemoveUnderScores(secCrystal.Name);
					activeDetailSection.Height = ((float)secCrystal.Height) / 1440F;
					activeDetailSection.BackColor = secCrystal.SectionFormat.BackgroundColor;
					activeDetailSection.Name = activeDetailSectionName;		//Name underlying object
					activeDetailSection.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					// Crystal's two new-page flags map onto NewPage flags. With neither flag set,
					// the band keeps its existing setting.
					if (secCrystal.SectionFormat.EnableNewPageAfter == true)
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							activeDetailSection.NewPage = NewPage.Before | NewPage.After;
						}
						else
						{
							activeDetailSection.NewPage = NewPage.After;
						}
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							activeDetailSection.NewPage = NewPage.Before;
						}
					}

					//Copy control
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					//Copy control
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set properties
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Detail", ex);
			}
		}

		/// <summary>
		/// Same merge scheme as CopyDetailSection, and a suppressed Crystal section becomes an
		/// invisible band. Page breaks and keep-together are not copied for page headers.
		/// </summary>
		private void CopyPageHeaderSection(Section secActive, CR10Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				//Set Attrivute
				if (firstSection)
				{
					PageHeader activePageHeaderSection = (PageHeader)secActive;

					string activePageHeaderSectionName = RemoveUnderScores(secCrystal.Name);
					activePageHeaderSection.Height = ((float)secCrystal.Height) / 1440F;
					activePageHeaderSection.BackColor = secCrystal.SectionFormat.BackgroundColor;
					activePageHeaderSection.Name = activePageHeaderSectionName;		//Name underlying object
					activePageHeaderSection.Visible = secCrystal.SectionFormat.EnableSuppress ? false : true;

					//Copy Control
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					//Copy Control
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set Attribute
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Page Header", ex);
			}
		}

		/// <summary>
		/// Same merge scheme as CopyPageHeaderSection, applied to the page footer band.
		/// </summary>
		private void CopyPageFooterSection(Section secActive, CR10Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				//Set Attribute
				if (firstSection)
				{
					PageFooter activePageFooterSection = (PageFooter)secActive;

					string activePageFooterSectionName = RemoveUnderScores(secCrystal.Name);
					activePageFooterSection.Height = ((float)secCrystal.Height) / 1440F;
					activePageFooterSection.BackColor = secCrystal.SectionFormat.BackgroundColor;
					activePageFooterSection.Name = activePageFooterSectionName;		//Name underlying object
					activePageFooterSection.Visible = secCrystal.SectionFormat.EnableSuppress ? false : true;

					//Copy Control
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					//Copy Control
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set Attribute
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Page Footer", ex);
			}
		}

		/// <summary>
		/// Same merge scheme as CopyDetailSection, with visibility taken from the suppress flag.
		/// </summary>
		private void CopyReportHeaderSection(Section secActive, CR10Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				//Set Attribute
				if (firstSection)
				{
					ReportHeader activeReportHeaderSection = (ReportHeader)secActive;

					string activeReportHeaderSectionName = RemoveUnderScores(secCrystal.Name);
					activeReportHeaderSection.Height = ((float)secCrystal.Height) / 1440F;
					activeReportHeaderSection.BackColor = secCrystal.SectionFormat.BackgroundColor;
					activeReportHeaderSection.Name = activeReportHeaderSectionName;		//Name underlying object
					activeReportHeaderSection.Visible = secCrystal.SectionFormat.EnableSuppress ? false : true;
					if (secCrystal.SectionFormat.EnableNewPageAfter == true)
					{
						activeReportHeaderSection.NewPage = secCrystal.SectionFormat.EnableNewPageBefore == true ?
							NewPage.Before | NewPage.After :
							NewPage.After;
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							activeReportHeaderSection.NewPage = NewPage.Before;
						}
					}

					//Copy Control
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					//Copy Control
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set Attribute
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Report Header", ex);
			}
		}

		/// <summary>
		/// Same merge scheme, also copying print-at-bottom-of-page and keep-together.
		/// </summary>
		private void CopyReportFooterSection(Section secActive, CR10Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				//Set Attrivute
				if (firstSection)
				{
					ReportFooter activeReportFooterSection = (ReportFooter)secActive;

					string activeReportFooterSectionName = RemoveUnderScores(secCrystal.Name);
					activeReportFooterSection.Height = ((float)secCrystal.Height) / 1440F;
					activeReportFooterSection.BackColor = secCrystal.SectionFormat.BackgroundColor;
					activeReportFooterSection.Name = activeReportFooterSectionName;		//Name underlying object
					activeReportFooterSection.Visible = secCrystal.SectionFormat.EnableSuppress ? false : true;
					activeReportFooterSection.PrintAtBottom = secCrystal.SectionFormat.EnablePrintAtBottomOfPage;
					activeReportFooterSection.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					if (secCrystal.SectionFormat.EnableNewPageAfter == true)
					{
						activeReportFooterSection.NewPage = secCrystal.SectionFormat.EnableNewPageBefore == true ?
							NewPage.Before | NewPage.After :
							NewPage.After;
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							activeReportFooterSection.NewPage = NewPage.Before;
						}
					}

					//Copy Control
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					//Copy Control
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set Attribute
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Report Footer", ex);
			}
		}

		/// <summary>
		/// Works like the other section copiers, and also sets the group's data field and underlay
		/// flag. The field is taken from the group name field at index _groupCount.
		/// </summary>
		private void CopyGroupHeaderSection(GroupHeader secActive, CR10Engine.Section secCrystal, CR10Engine.Area areaCrystal, int groupNumber, bool firstSection)
		{
			try
			{
				//Set Attribute
				if (firstSection)
				{
					string groupHeaderName = RemoveUnderScores(secCrystal.Name);
					secActive.Name = groupHeaderName;
					//Height
					float height = ((float)secCrystal.Height) / 1440F;
					secActive.Height = height;
					secActive.BackColor = secCrystal.SectionFormat.BackgroundColor;
					secActive.UnderlayNext = secCrystal.SectionFormat.EnableUnderlaySection;
					secActive.Visible = secCrystal.SectionFormat.EnableSuppress ? false : true;
					secActive.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					if (secCrystal.SectionFormat.EnableNewPageAfter == true)
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							secActive.NewPage = NewPage.Before | NewPage.After;
						}
						else
						{
							secActive.NewPage = NewPage.After;
						}
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							secActive.NewPage = NewPage.Before;
						}
					}
					// Keeps the text after the first ':' of the group name field name (all of it
					// if there is no colon) and removes spaces. ReturnStringFromPeriod then keeps
					// only what follows the last period, so 'x: Orders.Region' becomes 'Region'.
					string groupName = GetLegalName(currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.Substring(currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.IndexOf(":") + 1, currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.Length - currentCrReport.DataDefinition.GroupNameFields[_groupCount].GroupNameFieldName.IndexOf(":") - 1));
					secActive.DataField = AddSubStringScript(ReturnStringFromPeriod(groupName));
					//Copy control
					CopyControls(secActive, secCrystal, 0);
				}
				else
				{
					// Controls are copied before the rename, so text boxes placed here still
					// receive the old band name as their summary group.
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set Attribute
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					// The header's name has just grown by '_' plus this section's name. Each
					// summary group pointing at the header gets the same suffix so it keeps
					// matching.
					for (int i = 0; i < secActive.Controls.Count; i++)
					{
						if (secActive.Controls[i] is TextBox && ((TextBox)secActive.Controls[i]).SummaryGroup != "")
						{
							((TextBox)secActive.Controls[i]).SummaryGroup = ((TextBox)secActive.Controls[i]).SummaryGroup + "_" + RemoveUnderScores(secCrystal.Name);
						}
					}
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Group Header", ex);
			}
		}

		/// <summary>
		/// Same merge scheme as the other section copiers, with print-at-bottom and keep-together.
		/// </summary>
		private void CopyGroupFooterSection(GroupFooter secActive, CR10Engine.Section secCrystal, bool firstSection)
		{
			try
			{
				//Set Attribute
				if (firstSection)
				{
					//Name
					string groupFooterName = RemoveUnderScores(secCrystal.Name);
					secActive.Name = groupFooterName;
					//Height
					float height = ((float)secCrystal.Height) / 1440F;
					secActive.Height = height;

					secActive.BackColor = secCrystal.SectionFormat.BackgroundColor;
					secActive.Visible = secCrystal.SectionFormat.EnableSuppress ? false : true;
					secActive.KeepTogether = secCrystal.SectionFormat.EnableKeepTogether;
					secActive.PrintAtBottom = secCrystal.SectionFormat.EnablePrintAtBottomOfPage;
					//Copy control
					CopyControls(secActive, secCrystal, 0);

					if (secCrystal.SectionFormat.EnableNewPageAfter == true)
					{
						secActive.NewPage = secCrystal.SectionFormat.EnableNewPageBefore == true ?
							NewPage.Before | NewPage.After :
							NewPage.After;
					}
					else
					{
						if (secCrystal.SectionFormat.EnableNewPageBefore == true)
						{
							secActive.NewPage = NewPage.Before;
						}
					}
				}
				else
				{
					CopyControls(secActive, secCrystal, secActive.Height);

					//Set Attribute
					secActive.Name = secActive.Name + "_" + RemoveUnderScores(secCrystal.Name);
					secActive.Height = secActive.Height + ((float)secCrystal.Height) / 1440F;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Copying Group Footer", ex);
			}
		}

		/// <summary>
		/// Creates one target control per Crystal report object and offsets its top by heightOffset
		/// (in inches) so stacked sections do not overlap. Lines and some boxes are instead
		/// recorded in _lineInfo for CreateLines. Each object is handled in its own try with an
		/// empty catch, so an object that fails is skipped and the rest still convert.
		/// </summary>
		private void CopyControls(Section secActive, CR10Engine.Section secCrystal, float heightOffset)
		{
			try
			{
				for (int i = 0; i < secCrystal.ReportObjects.Count; i++)
				{
					try
					{
						string strTempForSpecicalName;
						switch (secCrystal.ReportObjects[i].Kind)
						{
							case ReportObjectKind.FieldObject:
								TextBox fieldObject = new TextBox();
								// True means a 'Page N of M' field. CopyTextBox narrowed it to a
								// third of its width, and the code below fills the other two
								// thirds.
								bool isGenerate = CopyTextBox(fieldObject, (FieldObject)secCrystal.ReportObjects[i], secActive, heightOffset);
								secActive.Controls.Add(fieldObject);
								// Text boxes are brought to the front, while shapes from CopyShape
								// are sent to the back, so boxes do not cover text.
								fieldObject.BringToFront();
								if (isGenerate == true)
								{
									//Total page count part of "Page N of M"
									TextBox fieldObject1 = new TextBox();
									strTempForSpecicalName = "TotalPageCount";
									fieldObject1.Text = strTempForSpecicalName;
									fieldObject1.Alignment = TextAlignment.Center;
									fieldObject1.Name = fieldObject.Name + "_2";
									// The three parts sit side by side. An original 1.5 inch field
									// at left L puts the page number at L, the slash at L + 0.5
									// and the total at L + 1.0.
									fieldObject1.Left = fieldObject.Left + fieldObject.Width * 2;
									fieldObject1.Top = fieldObject.Top;
									fieldObject1.Width = fieldObject.Width;
									fieldObject1.Height = fieldObject.Height;
									fieldObject1.SummaryRunning = SummaryRunning.None;
									fieldObject1.SummaryType = SummaryType.PageCount;
									fieldObject1.ForeColor = fieldObject.ForeColor;
									fieldObject1.Font = fieldObject.Font;
									fieldObject1.CanGrow = fieldObject.CanGrow;
									fieldObject1.Visible = fieldObject.Visible;

									//Slash between page number and total page count
									Label slashObject = new Label();
									slashObject.Name = fieldObject.Name + "_3";
									slashObject.Alignment = TextAlignment.Center;
									slashObject.Left = fieldObject.Left + fieldObject.Width;
									slashObject.Top = fieldObject.Top;
									slashObject.Width = fieldObject.Width;
									slashObject.Height = fieldObject.Height;
									slashObject.Text = "/";
									slashObject.ForeColor = fieldObject.ForeColor;
									slashObject.Font = fieldObject.Font;
									slashObject.Visible = fieldObject.Visible;

									// Top and bottom borders are repeated on all three parts. The
									// right border moves from the page number to the total, so
									// only the outer edges keep left and right borders.
									if (fieldObject.Border.TopStyle != BorderLineStyle.None)
									{
										fieldObject1.Border.TopStyle = fieldObject.Border.TopStyle;
										fieldObject1.Border.TopColor = fieldObject.Border.TopColor;
										slashObject.Border.TopStyle = fieldObject.Border.TopStyle;
										slashObject.Border.TopColor = fieldObject.Border.TopColor;
									}
									if (fieldObject.Border.RightStyle != BorderLineStyle.None)
									{
										fieldObject1.Border.RightStyle = fieldObject.Border.RightStyle;
										fieldObject1.Border.RightColor = fieldObject.Border.RightColor;
										fieldObject.Border.RightStyle = BorderLineStyle.None;
									}
									if (fieldObject.Border.BottomStyle != BorderLineStyle.None)
									{
										fieldObject1.Border.BottomStyle = fieldObject.Border.BottomStyle;
										fieldObject1.Border.BottomColor = fieldObject.Border.BottomColor;
										slashObject.Border.BottomStyle = fieldObject.Border.BottomStyle;
										slashObject.Border.BottomColor = fieldObject.Border.BottomColor;
									}

									secActive.Controls.Add(fieldObject1);
									secActive.Controls.Add(slashObject);
								}
								break;
							case ReportObjectKind.LineObject:
								// Lines are not added here. CopyLine only records them, and
								// CreateLines places them once every band exists.
								CopyLine((LineObject)secCrystal.ReportObjects[i], secCrystal.Name, heightOffset);
								break;
							case ReportObjectKind.CrossTabObject:
								{
									SubReport subReport = new SubReport();
									CopyCrossTab(subReport, (CrossTabObject)secCrystal.ReportObjects[i], secActive, heightOffset);
									secActive.Controls.Add(subReport);
									break;
								}
							case ReportObjectKind.SubreportObject:
								SubReport subObject=new SubReport();
								CopySubReport(subObject, (SubreportObject)secCrystal.ReportObjects[i], secActive, heightOffset);
								secActive.Controls.Add(subObject);
								break;
							case ReportObjectKind.TextObject:
								Label textObject = new Label();
								CopyLabel(textObject, (TextObject)secCrystal.ReportObjects[i], heightOffset);
								secActive.Controls.Add(textObject);
								textObject.BringToFront();
								break;
							case ReportObjectKind.BoxObject:
								// CopyShape either adds a Shape itself or records four edge lines,
								// so nothing is added here.
								CopyShape((BoxObject)secCrystal.ReportObjects[i], secCrystal, heightOffset, secActive);
								break;
							case ReportObjectKind.PictureObject:
								Picture pictureObject = new Picture();
								CopyPicture(pictureObject, (PictureObject)secCrystal.ReportObjects[i], heightOffset);
								secActive.Controls.Add(pictureObject);
								break;
							case ReportObjectKind.ChartObject:
								ChartControl chartObject = new ChartControl();
								CopyChart(chartObject, (ChartObject)secCrystal.ReportObjects[i], heightOffset);
								secActive.Controls.Add(chartObject);
								break;
							case ReportObjectKind.FieldHeadingObject:
								Label textObject2 = new Label();
								CopyLabel(textObject2, (TextObject)secCrystal.ReportObjects[i], heightOffset);
								secActive.Controls.Add(textObject2);
								textObject2.BringToFront();
								break;
						}
					}
					catch { }
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error Occured in Importing controls.", ex);
			}
		}

		/// <summary>
		/// Converts the embedded subreport with a separate converter and ignores any failure. It
		/// then sets up a SubReport control whose ReportName is the subreport name with its last
		/// four characters replaced by '.rpx', e.g. 'Orders.rpt' gives 'Orders.rpx'. A name shorter
		/// than four characters throws, and CopyControls then skips the object.
		/// </summary>
		private void CopySubReport(SubReport subActive, SubreportObject subCrystal, Section secActive, float heightOffset)
		{
			try
			{
				try
				{
					// The nested converter keeps its result in its own _tempReports;
					// ConvertEmbeddedSubReport sets no data source.
					ReportConverter subReportConverter = new ReportConverter(string.Empty, string.Empty);
					subReportConverter.ConvertEmbeddedSubReport(subCrystal.OpenSubreport(subCrystal.SubreportName));
				}
				catch (Exception)
				{
					// ignored
				}

				//Set attribute
				subActive.Name = subCrystal.Name;
				subActive.Width = subCrystal.Width / 1440F;
				subActive.Height = subCrystal.Height / 1440F;
				subActive.Top = heightOffset + subCrystal.Top / 1440F;
				subActive.Left = subCrystal.Left / 1440F;
				subActive.ReportName = subCrystal.SubreportName.Substring(0, subCrystal.SubreportName.Length - 4) + ".rpx";
				SetBorder(subActive, subCrystal);
				subActive.CanGrow = subCrystal.ObjectFormat.EnableCanGrow;
				subActive.Visible = !subCrystal.ObjectFormat.EnableSuppress;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error Occured in Copying SubReport", ex);
			}
		}

		/// <summary>
		/// Cross-tabs are not converted. A SubReport placeholder of the same size and position is
		/// added, with a ReportName built from SubReportContent that names the cross-tab.
		/// </summary>
		private void CopyCrossTab(SubReport subActive, CrossTabObject subCrystal, Section secActive, float heightOffset)
		{
			try
			{
				//Set attribute
				subActive.Name = subCrystal.Name;
				subActive.Width = subCrystal.Width / 1440F;
				subActive.Height = subCrystal.Height / 1440F;
				subActive.Top = heightOffset + subCrystal.Top / 1440F;
				subActive.Left = subCrystal.Left / 1440F;
				subActive.ReportName = String.Format(SubReportContent, subCrystal.Name);
				SetBorder(subActive, subCrystal);
				subActive.CanGrow = subCrystal.ObjectFormat.EnableCanGrow;
				subActive.Visible = !subCrystal.ObjectFormat.EnableSuppress;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error Occured in Converting CrossTab Object", ex);
			}
		}

		/// <summary>
		/// Copies layout, font, colours, alignment and borders, then fills DataField and Text
		/// according to the Crystal field kind. Returns true only for a 'Page N of M' special
		/// field, which tells CopyControls to add the slash and total parts.
		/// </summary>
		private bool CopyTextBox(TextBox txtActive, FieldObject txtCrystal, Section secActive, float heightOffset)
		{
			try
			{
				//Set Attribute
				txtActive.Name = txtCrystal.Name;
				txtActive.ForeColor = txtCrystal.Color;
				txtActive.Font = txtCrystal.Font;
				txtActive.CanGrow = txtCrystal.ObjectFormat.EnableCanGrow;
				txtActive.Left = txtCrystal.Left / 1440F;
				txtActive.Top = heightOffset + txtCrystal.Top / 1440F;
				txtActive.Height = txtCrystal.Height / 1440F;
				txtActive.Width = txtCrystal.Width / 1440F;
				txtActive.Visible = !txtCrystal.ObjectFormat.EnableSuppress;
				txtActive.Border.Shadow = txtCrystal.Border.HasDropShadow;
				txtActive.BackColor = txtCrystal.Border.BackgroundColor;

				CrystalDecisions.Shared.Alignment alignment = txtCrystal.ObjectFormat.HorizontalAlignment;
				switch (alignment)
				{
					case CrystalDecisions.Shared.Alignment.DefaultAlign:
					case CrystalDecisions.Shared.Alignment.LeftAlign:
						txtActive.Alignment = TextAlignment.Left;
						break;
					case CrystalDecisions.Shared.Alignment.HorizontalCenterAlign:
						txtActive.Alignment = TextAlignment.Center;
						break;
					case CrystalDecisions.Shared.Alignment.Justified:
						txtActive.Alignment = TextAlignment.Justify;
						break;
					case CrystalDecisions.Shared.Alignment.RightAlign:
					// Decimal alignment is mapped to right alignment.
					case CrystalDecisions.Shared.Alignment.Decimal:
						txtActive.Alignment = TextAlignment.Right;
						break;
				}

				SetBorder(txtActive, txtCrystal);

				//Clear text property
				txtActive.Text = "";

				bool gotspecialTextBox = false;
				string strTempForSpecicalName;
				switch (txtCrystal.DataSource.Kind)
				{
					case CrystalDecisions.Shared.FieldKind.DatabaseField:
						bool isXmlAttribute = false;
						if (_isXmlDataSoure)
						{
							string tableName = ((DatabaseFieldDefinition)txtCrystal.DataSource).TableName;
							// For XML sources, a field stored as an attribute of its table element
							// is bound as '@name' instead of by element name.
							isXmlAttribute = IsXmlAttribute(tableName, txtCrystal.DataSource.Name);
						}
						if (isXmlAttribute)
							txtActive.DataField = "@" + txtCrystal.DataSource.Name;
						else
						{
							// '{Orders.Amount}' becomes 'Orders.Amount' and then 'Amount'.
							// AddSubStringScript only changes names that start with '@'.
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(txtCrystal.DataSource.FormulaName.Replace("{", "").Replace("}", "")));
							txtActive.DataField = AddSubStringScript(txtActive.DataField);
						}
						txtActive.Text = txtActive.DataField;
						break;
					case CrystalDecisions.Shared.FieldKind.GroupNameField:
						// Looks up the bare group field recorded by PrepareReportData. An unknown
						// name yields null, the period lookup then throws, and CopyControls skips
						// the field.
						txtActive.DataField = ReturnStringFromPeriod(((string)_rptGroupFields[txtCrystal.DataSource.Name]));
						txtActive.DataField = AddSubStringScript(txtActive.DataField);
						txtActive.Text = "GroupName " + txtActive.DataField;
						break;
					case CrystalDecisions.Shared.FieldKind.SpecialVarField:
						txtActive.Text = txtCrystal.DataSource.FormulaName;
						// is there a specical text box
						strTempForSpecicalName = txtCrystal.DataSource.FormulaName;
						switch (strTempForSpecicalName)
						{
							case "PageNumber":
								txtActive.SummaryType = SummaryType.PageCount;
								txtActive.SummaryRunning = SummaryRunning.All;
								break;
							case "PageNofM":		//Page number part, the slash and the total page count are added by CopyControls
								txtActive.SummaryType = SummaryType.PageCount;
								txtActive.Text = "PageNumber";
								txtActive.Alignment = TextAlignment.Center;
								txtActive.SummaryRunning = SummaryRunning.All;
								// Keeps a third of the original width for the page number; the
								// slash and the total take the other two thirds.
								txtActive.Width /= 3;
								gotspecialTextBox = true;
								break;
							case "TotalPageCount":
								txtActive.SummaryType = SummaryType.PageCount;
								break;
							case "PrintDate":	//Current date (print at load)
							case "ModificationDate":
							case "DataDate":
								// Date specials are bound to an expression that formats the
								// current date as yyyy/MM/dd; the time specials below use
								// HH:mm:ss.
								txtActive.DataField = "=System.DateTime.Now.ToString(\"yyyy/MM/dd\")";
								break;
							case "ModificationTime":	//Current time
							case "PrintTime":
							case "DataTime":
								txtActive.DataField = "=System.DateTime.Now.ToString(\"HH:mm:ss\")";
								break;
						}
						break;
					case CrystalDecisions.Shared.FieldKind.FormulaField:
						string numbers = txtCrystal.DataSource.FormulaName;
						// Crystal braces become brackets, e.g. '{@Total}' gives '= [@Total]'. If
						// the name holds a period, only the text after the last period is kept.
						txtActive.DataField = ReturnStringFromPeriod("= " + numbers.Replace("{", "[").Replace("}", "]"));
						txtActive.Text = txtActive.DataField;
						break;
					case CrystalDecisions.Shared.FieldKind.ParameterField:
						// A parameter whose field name is 'Start Date' becomes '=
						// rpt.mpStartDate'. A parameter missing from the map gives '= rpt.mp'.
						string paramName = GetLegalName("mp" + ((string)_rptParameters[txtCrystal.DataSource.Name]));
						txtActive.DataField = "= rpt." + paramName;
						txtActive.Text = txtActive.DataField;
						break;
					case CrystalDecisions.Shared.FieldKind.RunningTotalField:
						// The word before the first space names the summary function, and the rest
						// holds the summarised field and an optional group. 'Sum ({Orders.Amount},
						// {Orders.Region})' gives Sum and DataField 'Amount'. With no space, the
						// whole name is mapped and DataField ends empty.
						string summaryNameSummary = txtCrystal.DataSource.FormulaName;
						int pos = summaryNameSummary.IndexOf(" ");
						if (pos > 0)
						{
							summaryNameSummary = summaryNameSummary.Substring(0, pos);
						}
						//Map Summary Function to Section Report function property
						txtActive.SummaryFunc = MapSummaryFunc(summaryNameSummary);
						// Text shows the full Crystal summary expression.
						txtActive.Text = txtCrystal.DataSource.FormulaName;
						txtActive.SummaryType = MapSummaryType(secActive);
						// The summary group is the section just before the middle of the target
						// list; in a layout symmetric around the detail band, that is the
						// innermost group header. With seven bands it is index 2.
						int i = currentArReport.Sections.Count / 2;
						txtActive.SummaryGroup = currentArReport.Sections[i - 1].Name;
						string strFirstArea = "";
						string strTemArea = "";
						if (pos > 0)
						{
							strTemArea = txtCrystal.DataSource.FormulaName.Substring(pos, txtCrystal.DataSource.FormulaName.Length - pos);
						}
						if (strTemArea.IndexOf(",") > 0)
						{
							strFirstArea = strTemArea.Substring(0, strTemArea.IndexOf(","));
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(strFirstArea.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "")));
							txtActive.DataField = AddSubStringScript(txtActive.DataField);
						}
						else
						{
							txtActive.DataField = ReturnStringFromPeriod(GetLegalName(strTemArea.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "")));
							txtActive.DataField = AddSubStringScript(txtActive.DataField);
						}
						txtActive.SummaryRunning = SummaryRunning.All;
						break;
					case CrystalDecisions.Shared.FieldKind.SummaryField:
						string numbers2 = txtCrystal.DataSource.FormulaName;
						// A summary name with no space makes IndexOf return -1 and Substring
						// throw, and CopyControls then skips the field.
						int posSummaryType = numbers2.IndexOf(" ");
						numbers2 = numbers2.Substring(0, posSummaryType);
						//Map Summary Function to Section Report function property
						txtActive.SummaryFunc = MapSummaryFunc(numbers2);
						txtActive.Text = txtCrystal.DataSource.FormulaName;
						txtActive.SummaryType = MapSummaryType(secActive);
						int iSummaryType = currentArReport.Sections.Count / 2;
						txtActive.SummaryGroup = currentArReport.Sections[iSummaryType - 1].Name;
						string strSummaryPara = txtCrystal.DataSource.FormulaName.Substring(posSummaryType, txtCrystal.DataSource.FormulaName.Length - posSummaryType);
						if (strSummaryPara.IndexOf(",") > 0)
						{
							string strDataField = strSummaryPara.Substring(0, strSummaryPara.IndexOf(","));
							// For example, 'Sum ({Orders.Amount})' gives DataField
							// 'Orders.Amount'.
							txtActive.DataField = GetLegalName(strDataField.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", ""));
						}
						else
						{
							txtActive.DataField = GetLegalName(strSummaryPara.Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", ""));
						}

						break;
					case CrystalDecisions.Shared.FieldKind.SQLExpressionField:
						// SQL expression fields are not bound; only their name is shown as text.
						txtActive.Text = "crSQLExpressionField " + txtCrystal.DataSource.Name;
						break;
				}

				return gotspecialTextBox;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Coping Textbox", ex);
			}
		}

		/// <summary>
		/// Finds where the box ends by walking the Crystal sections from its own. A box inside one
		/// section, or spanning sections of one area, becomes a Shape. Otherwise four ReportLine
		/// edges are recorded for CreateLines to split across bands.
		/// </summary>
		private void CopyShape(BoxObject boxCrystal, CR10Engine.Section secCrystal, float heightOffset,
							   Section secActive)
		{
			try
			{
				//Create four lines that when assembled have the same result as the shape, expect for
				//corners.
				ReportLine topLine;
				ReportLine bottomLine;
				ReportLine leftLine;
				ReportLine rightLine;

				//Find the section that holds the box.
				int j = 0;
				bool keepLooping = true;
				// The loop leaves j one past the matching section, hence the decrement. The box's
				// section must be present in the report definition.
				for (; j < currentCrReport.ReportDefinition.Sections.Count && keepLooping; j++)
				{
					if (currentCrReport.ReportDefinition.Sections[j].Name == secCrystal.Name)
					{
						keepLooping = false;
					}
				}
				j--;

				float lheight = boxCrystal.Height;
				bool isEnd = true;
				bool isInSection = false;
				// A box shorter than its section ends there, and the walk below is skipped.
				if (lheight < currentCrReport.ReportDefinition.Sections[j].Height)
				{
					isEnd = false;
					isInSection = true;
				}

				int i = j;
				for (; i < currentCrReport.ReportDefinition.Sections.Count && isEnd; i++)
				{
					// Each step subtracts the section height plus 300 from the remaining height.
					// Take a 2000 twip box in a 1440 twip section: 2000 > 1140, so 260 remain. In
					// a next 1440 section, 260 is not above 1140, so the walk stops and i is
					// stepped back to that next section.
					if (lheight > currentCrReport.ReportDefinition.Sections[i].Height - 300)
					{
						lheight = lheight - currentCrReport.ReportDefinition.Sections[i].Height - 300;
					}
					else
					{
						isEnd = false;
					}
				}

				i--;

				string strSectionHasName = "";

				if (isInSection)
				{
					strSectionHasName = currentCrReport.ReportDefinition.Sections[j].Name;
					i = j;
				}
				else
				{
					strSectionHasName = currentCrReport.ReportDefinition.Sections[i].Name;
				}

				bool hadArea = false;

				// hadArea becomes true when the start and end sections belong to the same Crystal
				// area. Both flags reset for each area.
				for (int k = 0; k < currentCrReport.ReportDefinition.Areas.Count && !hadArea; k++)
				{
					bool tag = false;
					bool tag1 = false;
					for (int j1 = 0; j1 < currentCrReport.ReportDefinition.Areas[k].Sections.Count && !hadArea; j1++)
					{
						if (currentCrReport.ReportDefinition.Areas[k].Sections[j1].Name == secCrystal.Name)
						{
							tag = true;
						}
						if (currentCrReport.ReportDefinition.Areas[k].Sections[j1].Name == strSectionHasName)
						{
							tag1 = true;
						}

						if (tag && tag1)
						{
							hadArea = true;
						}
					}
				}

				// The Shape takes the box's full height and is placed in the current band.
				if ((strSectionHasName == secCrystal.Name) || (hadArea))
				{
					Shape boxActive = new Shape();
					boxActive.Name = boxCrystal.Name;
					boxActive.Height = ((float)boxCrystal.Height) / 1440F;
					boxActive.Top = ((float)boxCrystal.Top) / 1440F + heightOffset;
					boxActive.Left = ((float)boxCrystal.Left) / 1440F;
					boxActive.Width = ((float)boxCrystal.Width) / 1440F;
					boxActive.BackColor = boxCrystal.FillColor;
					boxActive.Visible = !boxCrystal.ObjectFormat.EnableSuppress;
					boxActive.LineColor = boxCrystal.Border.BorderColor;
					boxActive.LineStyle = SetLineStyle(boxCrystal.Border.BottomLineStyle);
					secActive.Controls.Add(boxActive);
					//Draw shape allows box below other compnent
					boxActive.SendToBack();
				}
				else
				{
					// The top edge lies in the start section at the box top, shifted by
					// heightOffset.
					topLine = new ReportLine()
					{
						Name = boxCrystal.Name + "Top",
						X1 = ((float)boxCrystal.Left) / 1440F,
						X2 = (((float)boxCrystal.Left) / 1440F) + (((float)boxCrystal.Width) / 1440F),
						Y1 = ((float)boxCrystal.Top) / 1440F + heightOffset,
						Y2 = ((float)boxCrystal.Top) / 1440F + heightOffset,
						SectionEnd = secCrystal.Name,
						SectionStart = secCrystal.Name,
						LineStyle = SetLineStyle(boxCrystal.Border.TopLineStyle),
						LineColor = boxCrystal.Border.BorderColor,
						Visible = !boxCrystal.ObjectFormat.EnableSuppress
					};
					_lineInfo.Add(topLine);

					int a = 0;
					bool keepLooping1 = true;
					for (; a < currentCrReport.ReportDefinition.Sections.Count && keepLooping1; a++)
					{
						if (currentCrReport.ReportDefinition.Sections[a].Name == secCrystal.Name)
						{
							keepLooping1 = false;
						}
					}

					a--;

					keepLooping1 = true;
					int b = 0;
					for (; b < currentCrReport.ReportDefinition.Sections.Count && keepLooping1; b++)
					{
						if (currentCrReport.ReportDefinition.Sections[b].Name == strSectionHasName)
						{
							keepLooping1 = false;
						}
					}

					b--;
					int y = 0;
					float bottomOffSet = 0;
					// bottomOffSet is the distance in inches from the box top to the end section's
					// top. It adds the sections strictly between, the start section below the box
					// top, and 300 twips per section step. With top 200, height 2000, a 1440 start
					// section and the next section as end, it is (1240 + 300) / 1440. The bottom
					// edge then sits at (2000 - 1540) / 1440, about 0.32 inch into the end
					// section.
					for (y = a + 1; y < b; y++)
					{
						bottomOffSet += (float)currentCrReport.ReportDefinition.Sections[y].Height / 1440F;
					}
					bottomOffSet += ((float)currentCrReport.ReportDefinition.Sections[a].Height - boxCrystal.Top) / 1440F;
					bottomOffSet += ((b - a) * 300F) / 1440F;
					bottomLine = new ReportLine()
					{
						Name = boxCrystal.Name + "Bottom",
						X1 = ((float)boxCrystal.Left) / 1440F,
						X2 = (((float)boxCrystal.Left) / 1440F) + (((float)boxCrystal.Width) / 1440F),
						Y1 = (((float)boxCrystal.Height) / 1440F) - bottomOffSet,
						Y2 = (((float)boxCrystal.Height) / 1440F) - bottomOffSet,
						SectionEnd = strSectionHasName,
						SectionStart = strSectionHasName,
						LineStyle = SetLineStyle(boxCrystal.Border.BottomLineStyle),
						LineColor = boxCrystal.Border.BorderColor,
						Visible = !boxCrystal.ObjectFormat.EnableSuppress
					};
					_lineInfo.Add(bottomLine);

					// Side edges run from the box top in the start section to the bottom edge's Y
					// in the end section. CreateLines cuts them into one line per band.
					leftLine = new ReportLine()
					{
						Name = boxCrystal.Name + "Left",
						X1 = ((float)boxCrystal.Left) / 1440F,
						X2 = ((float)boxCrystal.Left) / 1440F,
						Y1 = ((float)boxCrystal.Top) / 1440F + heightOffset,
						Y2 = (((float)boxCrystal.Height) / 1440F) - bottomOffSet,
						SectionEnd = strSectionHasName,
						SectionStart = secCrystal.Name,
						LineStyle = SetLineStyle(boxCrystal.Border.LeftLineStyle),
						LineColor = boxCrystal.Border.BorderColor,
						Visible = !boxCrystal.ObjectFormat.EnableSuppress
					};
					_lineInfo.Add(leftLine);

					rightLine = new ReportLine()
					{
						Name = boxCrystal.Name + "Right",
						X1 = (((float)boxCrystal.Left) / 1440F) + (((float)boxCrystal.Width) / 1440F),
						X2 = (((float)boxCrystal.Left) / 1440F) + (((float)boxCrystal.Width) / 1440F),
						Y1 = ((float)boxCrystal.Top) / 1440F + heightOffset,
						Y2 = (((float)boxCrystal.Height) / 1440F) - bottomOffSet,
						SectionEnd = strSectionHasName,
						SectionStart = secCrystal.Name,
						LineStyle = SetLineStyle(boxCrystal.Border.RightLineStyle),
						LineColor = boxCrystal.Border.BorderColor,
						Visible = !boxCrystal.ObjectFormat.EnableSuppress
					};
					_lineInfo.Add(rightLine);
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Coping Shape", ex);
			}
		}

		/// <summary>
		/// Records a line for CreateLines, with Y2 measured in the section where the line ends. In
		/// the same section, Y2 is Y1 plus the height. In a section of the same area, 300 twips per
		/// section step are taken off. Otherwise Y2 is computed like a box's bottom edge. Section
		/// names lose their underscores so they match the target band names.
		/// </summary>
		private void CopyLine(LineObject lineCrystal, string sectionName, float heightOffset)
		{
			try
			{
				//Creates a line that terminates in a section, timing of lines are taken card of
				//in CreateLines.
				ReportLine line = new ReportLine()
				{
					//Set attribute
					Name = lineCrystal.Name,
					Y1 = heightOffset + (lineCrystal.Top / 1440F)
				};

				//Crystal has height and EndSectionName
				if (sectionName == lineCrystal.EndSectionName)
				{
					line.Y2 = line.Y1 + (lineCrystal.Height / 1440F);
				}
				else
				{
					bool keepLooping = false;
					int a = 0;
					int b = 0;
					for (int i = 0; i < currentCrReport.ReportDefinition.Areas.Count && !keepLooping; i++)
					{
						bool tag = false;
						b = 0;
						bool tag1 = false;
						a = 0;
						for (int j = 0; j < currentCrReport.ReportDefinition.Areas[i].Sections.Count && !keepLooping; j++)
						{
							if (currentCrReport.ReportDefinition.Areas[i].Sections[j].Name == sectionName)
							{
								tag = true;
								b = j;
							}
							if (currentCrReport.ReportDefinition.Areas[i].Sections[j].Name == lineCrystal.EndSectionName)
							{
								tag1 = true;
								a = j;
							}
							if (tag && tag1)
							{
								keepLooping = true;
							}
						}
					}
					if (keepLooping)
					{
						// a is the end section's index and b the start's within the area, so one
						// step down with height 1800 gives Y2 = Y1 + (1800 - 300) / 1440.
						line.Y2 = line.Y1 + (lineCrystal.Height / 1440F) - (((a - b) * 300F) / 1440F);
					}
					else
					{
						// Otherwise the start and end are found by their positions in the report's
						// overall section list.
						bool keepLooping1 = true;
						int m = 0;
						for (; m < currentCrReport.ReportDefinition.Sections.Count && keepLooping1; m++)
						{
							if (currentCrReport.ReportDefinition.Sections[m].Name == sectionName)
							{
								keepLooping1 = false;
							}
						}

						m--;
						keepLooping1 = true;
						int n = 0;
						for (; n < currentCrReport.ReportDefinition.Sections.Count && keepLooping1; n++)
						{
							if (currentCrReport.ReportDefinition.Sections[n].Name == lineCrystal.EndSectionName)
							{
								keepLooping1 = false;
							}
						}

						n--;
						int q = 0;
						float bottomOffSet = 0;
						for (q = m + 1; q < n; q++)
						{
							bottomOffSet += (float)(currentCrReport.ReportDefinition.Sections[q].Height) / 1440F;
						}
						bottomOffSet += ((float)(currentCrReport.ReportDefinition.Sections[m].Height) - lineCrystal.Top) / 1440F;
						bottomOffSet += (n - m) * 300F / 1440F;
						line.Y2 = (lineCrystal.Height / 1440F) - bottomOffSet;
					}
				}

				// X2 is the right end, computed from left plus width.
				line.X1 = lineCrystal.Left / 1440F;
				line.X2 = ((float)(lineCrystal.Width + lineCrystal.Left)) / 1440F;
				//Set attribute
				line.LineColor = lineCrystal.LineColor;
				// Thickness is divided by 10, e.g. 20 gives a weight of 2.
				line.LineWeight = lineCrystal.LineThickness / 10;
				line.Visible = !lineCrystal.ObjectFormat.EnableSuppress;
				line.LineStyle = SetLineStyle(lineCrystal.LineStyle);
				line.SectionStart = RemoveUnderScores(sectionName);
				line.SectionEnd = RemoveUnderScores(lineCrystal.EndSectionName);
				line.GrowToSection = lineCrystal.EnableExtendToBottomOfSection;
				_lineInfo.Add(line);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Line", ex);
			}
		}

		/// <summary>
		/// Copies a text object as a label with the same position, font, colour, text and borders.
		/// Alignment is matched by enum name, and Decimal is shown left-aligned here.
		/// </summary>
		private void CopyLabel(Label lblActive, TextObject lblCrystal, float heightOffset)
		{
			try
			{
				//Set Attribute
				lblActive.Name = lblCrystal.Name;
				lblActive.Font = lblCrystal.Font;
				lblActive.Left = lblCrystal.Left / 1440F;
				lblActive.Top = heightOffset + lblCrystal.Top / 1440F;
				lblActive.Height = lblCrystal.Height / 1440F;
				lblActive.Width = lblCrystal.Width / 1440F;
				lblActive.ForeColor = lblCrystal.Color;
				lblActive.Text = lblCrystal.Text;
				lblActive.Visible = !lblCrystal.ObjectFormat.EnableSuppress;
				SetBorder(lblActive, lblCrystal);
				lblActive.BackColor = lblCrystal.Border.BackgroundColor;
				var m = lblCrystal.ObjectFormat.HorizontalAlignment.ToString();
				switch (m)
				{
					case "Decimal":
					case "DefaultAlign":
					case "LeftAlign":
						lblActive.Alignment = TextAlignment.Left;
						break;
					case "HorizontalCenterAlign":
						lblActive.Alignment = TextAlignment.Center;
						break;
					case "RightAlign":
						lblActive.Alignment = TextAlignment.Right;
						break;
					case "Justified":
						lblActive.Alignment = TextAlignment.Justify;
						break;
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Label", ex);
			}
		}

		/// <summary>
		/// Image content is not copied. The control shows a placeholder bitmap from the assembly's
		/// resources, zoomed on a light background, at the picture's size and position.
		/// </summary>
		private void CopyPicture(Picture picActive, PictureObject picCrystal, float heightOffset)
		{
			try
			{
				//Set Attribute
				picActive.Name = picCrystal.Name;
				picActive.Top = heightOffset + picCrystal.Top / 1440F;
				picActive.Left = picCrystal.Left / 1440F;
				picActive.Height = picCrystal.Height / 1440F;
				picActive.Width = picCrystal.Width / 1440F;
				picActive.Visible = !picCrystal.ObjectFormat.EnableSuppress;

				// added default image to Section report Picture control to indicate that there isomething wrong with this control
				var failedImage = System.Drawing.Image.FromStream(
					typeof(CrystalConverter).Assembly.GetManifestResourceStream(
						"GrapeCity.QuaveRen.Imports.Crystal.NotImage.bmp"));
				picActive.Image = failedImage;

				picActive.SizeMode = SizeModes.Zoom;
				picActive.BackColor = System.Drawing.SystemColors.ControlLight;
				SetBorder(picActive, picCrystal);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Picture", ex);
			}
		}

		/// <summary>
		/// Converts an embedded subreport the same way as ConvertReport, but sets no data source
		/// and does not reset the converter's state. The result is stored in _tempReports instead
		/// of being returned, and failures are wrapped in ApplicationException.
		/// </summary>
		public void ConvertEmbeddedSubReport(CR10Engine.ReportDocument rptCrystal)
		{
			try
			{
				currentCrReport = rptCrystal;

				//Prepare mpREPORT_VARIABLE fileds for the calling report
				PrepareReportData(rptCrystal);

				SectionReport rptActive = new SectionReport();

				currentArReport = rptActive;
				string strReportName = rptCrystal.Name;
				// The subreport name loses its last four characters, as in ConvertReport.
				rptActive.Document.Name = strReportName.Remove(strReportName.Length - 4, 4);

				//Clear all bands
				rptActive.Sections.Clear();
				rptActive.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");
				rptActive.PrintWidth = rptCrystal.PrintOptions.PageContentWidth / 1440F;
				SetPapersize(rptActive, rptCrystal);

				//Copy Sections
				CopySections(rptActive, rptCrystal);

				//Create line for sections
				CreateLines(rptActive);

				//Keep the converted subreport
				_tempReports.Add(rptActive);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error In Converting SubReports", ex);
			}
		}

		/// <summary>
		/// Loads a default chart definition from 'ArChartDefault.xml', then copies only position,
		/// size, visibility and border; the Crystal chart's own content is not carried over.
		/// </summary>
		private void CopyChart(ChartControl chtActive, ChartObject chtCrystal, float heightOffset)
		{
			try
			{
				chtActive.Load("ArChartDefault.xml");

				//Set Attribute
				chtActive.Name = chtCrystal.Name;
				chtActive.Left = chtCrystal.Left / 1440F;
				chtActive.Top = heightOffset + chtCrystal.Top / 1440F;
				chtActive.Height = chtCrystal.Height / 1440F;
				chtActive.Width = chtCrystal.Width / 1440F;
				chtActive.Visible = !chtCrystal.ObjectFormat.EnableSuppress;

				SetBorder(chtActive, chtCrystal);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Copying Label", ex);
			}
		}

		/// <summary>
		/// All four sides get the single Crystal border colour, while each side's style is mapped
		/// on its own.
		/// </summary>
		private void SetBorder(ARControl controlActive, CR10Engine.ReportObject controlCrystal)
		{
			try
			{
				controlActive.Border.LeftColor =
				controlActive.Border.RightColor =
				controlActive.Border.TopColor =
				controlActive.Border.BottomColor = controlCrystal.Border.BorderColor;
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
		/// Maps to control border styles. Default, blank, no-line and unknown values all mean no
		/// border.
		/// </summary>
		private BorderLineStyle SetBorderStyle(CrystalDecisions.Shared.LineStyle styleCrystal)
		{
			switch (styleCrystal)
			{
				case CrystalDecisions.Shared.LineStyle.DefaultLineStyle:
					return BorderLineStyle.None;
				case CrystalDecisions.Shared.LineStyle.DashLine:
					return BorderLineStyle.Dash;
				case CrystalDecisions.Shared.LineStyle.DotLine:
					return BorderLineStyle.Dot;
				case CrystalDecisions.Shared.LineStyle.DoubleLine:
					return BorderLineStyle.Double;
				case CrystalDecisions.Shared.LineStyle.BlankLine:
				case CrystalDecisions.Shared.LineStyle.NoLine:
					return BorderLineStyle.None;
				case CrystalDecisions.Shared.LineStyle.SingleLine:
					return BorderLineStyle.Solid;
				default:
					return BorderLineStyle.None;
			}
		}

		/// <summary>
		/// Maps to the line styles used by Shape and ReportLine. Double lines become solid, and
		/// default, blank, no-line and unknown values become transparent.
		/// </summary>
		private LineStyle SetLineStyle(CrystalDecisions.Shared.LineStyle styleCrystal)
		{
			switch (styleCrystal)
			{
				case CrystalDecisions.Shared.LineStyle.DefaultLineStyle:
					return LineStyle.Transparent;
				case CrystalDecisions.Shared.LineStyle.DashLine:
					return LineStyle.Dash;
				case CrystalDecisions.Shared.LineStyle.DotLine:
					return LineStyle.Dot;
				case CrystalDecisions.Shared.LineStyle.DoubleLine:
					return LineStyle.Solid;
				case CrystalDecisions.Shared.LineStyle.BlankLine:
				case CrystalDecisions.Shared.LineStyle.NoLine:
					return LineStyle.Transparent;
				case CrystalDecisions.Shared.LineStyle.SingleLine:
					return LineStyle.Solid;
				default:
					return LineStyle.Transparent;
			}
		}

		/// <summary>
		/// Sets paper kind, margins (twips to inches) and orientation. Paper sizes not listed leave
		/// the page's paper kind unchanged.
		/// </summary>
		private void SetPapersize(SectionReport rptActive, CR10Engine.ReportDocument rptCrystal)
		{
			try
			{
				switch (rptCrystal.PrintOptions.PaperSize)
				{
					case CrystalDecisions.Shared.PaperSize.PaperLetter:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Letter;
						break;
					case CrystalDecisions.Shared.PaperSize.Paper10x14:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Standard10x14;
						break;
					case CrystalDecisions.Shared.PaperSize.Paper11x17:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Standard11x17;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperA3:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A3;
						break;
					case CrystalDecisions.Shared.PaperSize.DefaultPaperSize://Treated as A4
					case CrystalDecisions.Shared.PaperSize.PaperA4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperA4Small:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4Small;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperA5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A5;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperB4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B4;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperB5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B5;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperCsheet:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.CSheet;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperDsheet:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.DSheet;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelope10:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number10Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelope11:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number11Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelope12:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number12Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelope14:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number14Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelope9:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Number9Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeB4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B4Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeB5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B5Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeB6:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.B6Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeC3:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C3Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeC4:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C4Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeC5:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C5Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeC6:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C6Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeC65:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.C65Envelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeDL:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.DLEnvelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeItaly:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.ItalyEnvelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopeMonarch:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.MonarchEnvelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEnvelopePersonal:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.PersonalEnvelope;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperEsheet:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.ESheet;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperExecutive:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Executive;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperFanfoldLegalGerman:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.GermanLegalFanfold;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperFanfoldStdGerman:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.GermanStandardFanfold;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperFanfoldUS:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.USStandardFanfold;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperFolio:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Folio;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperLedger:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Ledger;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperLegal:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Legal;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperLetterSmall:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.LetterSmall;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperNote:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Note;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperQuarto:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Quarto;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperStatement:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Statement;
						break;
					case CrystalDecisions.Shared.PaperSize.PaperTabloid:
						rptActive.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.Tabloid;
						break;
				}

				rptActive.PageSettings.Margins.Bottom = rptCrystal.PrintOptions.PageMargins.bottomMargin / 1440F;
				rptActive.PageSettings.Margins.Left = rptCrystal.PrintOptions.PageMargins.leftMargin / 1440F;
				rptActive.PageSettings.Margins.Right = rptCrystal.PrintOptions.PageMargins.rightMargin / 1440F;
				rptActive.PageSettings.Margins.Top = rptCrystal.PrintOptions.PageMargins.topMargin / 1440F;

				switch (rptCrystal.PrintOptions.PaperOrientation)
				{
					case CrystalDecisions.Shared.PaperOrientation.DefaultPaperOrientation:
						rptActive.PageSettings.Orientation = GrapeCity.QuaveRen.Document.Section.PageOrientation.Default;
						break;
					case CrystalDecisions.Shared.PaperOrientation.Landscape:
						rptActive.PageSettings.Orientation = GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape;
						break;
					case CrystalDecisions.Shared.PaperOrientation.Portrait:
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
		/// Places each recorded line. If some band's name contains both end section names, one line
		/// goes in that band; it is re-chosen by exact name when either name matched only as part
		/// of a token. Otherwise the line is split into a piece from Y1 to the bottom of the start
		/// band, full-height pieces in the bands between, and a piece from the top of the end band
		/// to Y2.
		/// </summary>
		private void CreateLines(SectionReport rptActive)
		{
			try
			{
				//Place lines
				for (int i = 0; i < _lineInfo.Count; i++)
				{
					//Look for a section that holds both the start and the end of the line
					bool keepLooping = true;
					int j = 0;
					for (; j < rptActive.Sections.Count && keepLooping; j++)
					{
						string strs = rptActive.Sections[j].Name;
						// Matching is by substring, so 'Detail' also matches a band named
						// 'DetailB_X'; the exact token check below handles that.
						if (strs.IndexOf(_lineInfo[i].SectionStart) >= 0)
						{
							if (strs.IndexOf(_lineInfo[i].SectionEnd) >= 0)
							{
								keepLooping = false;
							}
						}
					}

					if (!keepLooping)
					{
						// The search loop stepped one past the matching band.
						j--;
						bool isSingleSection;
						string[] strs;
						string strs2 = rptActive.Sections[j].Name;
						isSingleSection = true;
						bool hadsectionStart = true;
						bool hadsectionEnd = true;
						// Splits the band name at '_' into the Crystal section names merged into
						// it.
						strs = GetSectionNames(ref strs2, ref isSingleSection).ToArray();
						for (int k = 0; k < strs.Length && hadsectionStart; k++)
						{
							if (strs[k] == _lineInfo[i].SectionStart)
							{
								hadsectionStart = false;
							}
						}
						for (int k = 0; k < strs.Length && hadsectionEnd; k++)
						{
							if (strs[k] == _lineInfo[i].SectionEnd)
							{
								hadsectionEnd = false;
							}
						}

						if ((hadsectionStart == true) || (hadsectionEnd == true))
						{
							// When a name matched only as a substring, the band whose whole name
							// equals the start section is used. If there is none, the substring
							// match stays.
							int x = FindIndexOfOneSection(rptActive, _lineInfo[i]);
							if (x >= 0)
							{
								j = x;
							}
						}

						Line lineActive = new Line();
						//Set attribute
						lineActive.X1 = _lineInfo[i].X1;
						lineActive.X2 = _lineInfo[i].X2;
						lineActive.Y1 = _lineInfo[i].Y1;
						lineActive.Y2 = _lineInfo[i].Y2;
						lineActive.Name = RemoveUnderScores(_lineInfo[i].Name);
						lineActive.LineStyle = _lineInfo[i].LineStyle;
						lineActive.LineColor = _lineInfo[i].LineColor;
						lineActive.LineWeight = _lineInfo[i].LineWeight;
						ConvertLineBorder(lineActive, _lineInfo[i]);
						rptActive.Sections[j].Controls.Add(lineActive);
					}
					else
					{
						//The line crosses several sections, so one line is added per section.
						int startASection = GetSectionIndex(rptActive, _lineInfo[i].SectionStart);
						int endASection = GetSectionIndex(rptActive, _lineInfo[i].SectionEnd);
						bool reportFooterExist = true;
						// For a line ending in a page footer, the piece for that footer goes in
						// the last band. When the line starts in the report footer, that piece
						// runs from Y1 and no separate start piece is drawn.
						if (rptActive.Sections[endASection] is PageFooter)
						{
							//Does it cross report footer and page footer?
							if (rptActive.Sections[startASection] is ReportFooter)
							{
								Line line = new Line();
								//Set attribute
								line.X1 = _lineInfo[i].X1;
								line.X2 = _lineInfo[i].X2;
								line.Y1 = _lineInfo[i].Y1;
								line.Y2 = rptActive.Sections[rptActive.Sections.Count - 1].Height;
								line.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[rptActive.Sections.Count - 1].Name);
								line.LineStyle = _lineInfo[i].LineStyle;
								line.LineColor = _lineInfo[i].LineColor;
								line.LineWeight = _lineInfo[i].LineWeight;
								ConvertLineBorder(line, _lineInfo[i]);

								rptActive.Sections[rptActive.Sections.Count - 1].Controls.Add(line);
								reportFooterExist = false;
							}
							else
							{
								// Coming from any other band, the last band gets a full-height
								// piece only when a report footer exists.
								if (ReportFooterExist(rptActive))
								{
									Line line = new Line();
									//Set attribute
									line.X1 = _lineInfo[i].X1;
									line.X2 = _lineInfo[i].X2;
									line.Y1 = 0;
									line.Y2 = rptActive.Sections[rptActive.Sections.Count - 1].Height;
									line.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[rptActive.Sections.Count - 1].Name);
									line.LineStyle = _lineInfo[i].LineStyle;
									line.LineColor = _lineInfo[i].LineColor;
									line.LineWeight = _lineInfo[i].LineWeight;
									ConvertLineBorder(line, _lineInfo[i]);
									rptActive.Sections[rptActive.Sections.Count - 1].Controls.Add(line);
								}
							}
						}
						if (reportFooterExist)
						{
							Line line = new Line();
							//Set attribute
							line.X1 = _lineInfo[i].X1;
							line.X2 = _lineInfo[i].X2;
							line.Y1 = _lineInfo[i].Y1;
							line.Y2 = rptActive.Sections[startASection].Height;
							line.Name = RemoveUnderScores(_lineInfo[i].Name);
							line.LineStyle = _lineInfo[i].LineStyle;
							line.LineColor = _lineInfo[i].LineColor;
							line.LineWeight = _lineInfo[i].LineWeight;
							ConvertLineBorder(line, _lineInfo[i]);
							rptActive.Sections[startASection].Controls.Add(line);
						}

						// When the line ends in the report footer, page footers between start and
						// end get no piece.
						bool reportFooterExist2 = ReportFooterExist(rptActive) && rptActive.Sections[endASection] is ReportFooter;

						for (int k = startASection + 1; k < endASection; k++)
						{
							//Make sure report doesnot get a line in the report footer if ther is page footer involved
							if (!(reportFooterExist2 && rptActive.Sections[k] is PageFooter))
							{
								Line line = new Line();
								//Set attribute
								line.X1 = _lineInfo[i].X1;
								line.X2 = _lineInfo[i].X2;
								line.Y1 = 0;
								line.Y2 = rptActive.Sections[k].Height;
								line.Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[k].Name);
								line.LineStyle = _lineInfo[i].LineStyle;
								line.LineColor = _lineInfo[i].LineColor;
								line.LineWeight = _lineInfo[i].LineWeight;
								ConvertLineBorder(line, _lineInfo[i]);
								rptActive.Sections[k].Controls.Add(line);
							}
						}
						// Final piece, from the top of the end band down to the recorded Y2.
						Line line2 = new Line()
						{
							X1 = _lineInfo[i].X1,
							X2 = _lineInfo[i].X2,
							Y1 = 0,
							Y2 = _lineInfo[i].Y2,
							Name = RemoveUnderScores(_lineInfo[i].Name + rptActive.Sections[endASection].Name),
							LineStyle = _lineInfo[i].LineStyle,
							LineColor = _lineInfo[i].LineColor,
							LineWeight = _lineInfo[i].LineWeight
						};
						ConvertLineBorder(line2, _lineInfo[i]);
						rptActive.Sections[endASection].Controls.Add(line2);
					}
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Creating Lines", ex);
			}
		}

		/// <summary>
		/// Returns the index of the first band whose full name equals the line's start section, or
		/// -1 if there is none. An empty start name throws.
		/// </summary>
		private static int FindIndexOfOneSection(SectionReport rptActive, ReportLine lineInfo)
		{
			int index = -1;
			string sectionName = lineInfo.SectionStart;
			if (lineInfo.SectionStart.Equals(sectionName))
			{
				if (string.IsNullOrEmpty(sectionName))
				{
					throw new ApplicationException("Error in Creating Lines");
				}
				else
				{
					for (int x = 0; x < rptActive.Sections.Count; x++)
					{
						if (sectionName.Equals(rptActive.Sections[x].Name))
						{
							index = x;
							break;
						}
					}
				}
			}

			return index;
		}

		/// <summary>
		/// Returns the index of the first band whose name, split at '_', has lineSectionName as a
		/// whole token; 'DetailB' is found in 'DetailA_DetailB'. The loop ends only on a match, so
		/// the name must exist among the bands.
		/// </summary>
		private static int GetSectionIndex(SectionReport rptActive, string lineSectionName)
		{
			int index = 0;
			bool keepLooping = true;
			while (keepLooping)
			{
				string sectionName = rptActive.Sections[index].Name;
				bool moreDashes = true;
				IList<string> tokens = GetSectionNames(ref sectionName, ref moreDashes);
				bool isSectionName = true;
				for (int i = 0; i < tokens.Count && isSectionName; i++)
				{
					if (tokens[i] == lineSectionName)
					{
						keepLooping = false;
						isSectionName = false;
					}
				}
				index++;
			}
			// The loop incremented index past the match.
			index--;
			return index;
		}

		/// <summary>
		/// Splits sectionName at each '_' and returns the parts in order, e.g. 'A_B_C' gives A, B,
		/// C. Both arguments change: sectionName ends as the last part and moreDashes as false.
		/// moreDashes must be true on entry, or an empty list is returned. A leading '_' stops the
		/// split, and the rest is kept whole.
		/// </summary>
		private static IList<string> GetSectionNames(ref string sectionName, ref bool moreDashes)
		{
			List<string> list = new List<string>();
			while (moreDashes)
			{
				int pos = sectionName.IndexOf("_", 0);
				if (pos <= 0)
				{
					moreDashes = false;
					list.Add(sectionName);
				}
				else
				{
					list.Add(sectionName.Substring(0, pos));
					sectionName = sectionName.Substring(pos + 1, sectionName.Length - pos - 1);
				}
			}
			return list;
		}

		/// <summary>
		/// Copies the recorded line's border colours and styles onto the placed line.
		/// </summary>
		private void ConvertLineBorder(Line lineActive, ReportLine lineInfo)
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
				throw new ApplicationException("Error in Setting Line Border", ex);
			}
		}

		private bool ReportFooterExist(SectionReport rptActive)
		{
			try
			{
				// True when any band is a ReportFooter.
				return rptActive.Sections.OfType<ReportFooter>().Any();
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error Occured int Checking if the Report Footer Exists", ex);
			}
		}

		/// <summary>
		/// Removes every underscore, e.g. 'Group_Header_1' gives 'GroupHeader1'. Band names are
		/// built from such names joined by '_', which lets GetSectionNames split them apart again.
		/// </summary>
		private string RemoveUnderScores(string stringRemove)
		{
			try
			{
				for (var i = 0; i < stringRemove.Length; i++)
				{
					var tag = (stringRemove.Substring(i, 1) == "_");
					if (tag)
					{
						stringRemove = stringRemove.Remove(i, 1);
						i--;
					}
				}
				return stringRemove;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Removing UnderScores", ex);
			}
		}

		/// <summary>
		/// Fills the parameter and group-field maps, and keeps entries already present. For a group
		/// field such as 'GroupName ({Orders.Region})', braces, parentheses and the word GroupName
		/// are removed and spaces dropped, giving 'Orders.Region'.
		/// </summary>
		private void PrepareReportData(CR10Engine.ReportDocument rptCrystal)
		{
			try
			{
				foreach (CR10Engine.ParameterFieldDefinition f in rptCrystal.DataDefinition.ParameterFields)
				{
					if (!_rptParameters.ContainsKey(f.Name))
					{
						_rptParameters.Add(f.Name, GetLegalName(f.ParameterFieldName));
					}
				}

				foreach (CR10Engine.GroupNameFieldDefinition gf in rptCrystal.DataDefinition.GroupNameFields)
				{
					string str = gf.Name.Replace("{", "").Replace("}", "");
					str = str.Replace("(", "").Replace(")", "");
					str = str.Replace("GroupName", "").Trim();
					if (!_rptGroupFields.ContainsKey(gf.Name))
					{
						_rptGroupFields.Add(gf.Name, GetLegalName(str));
					}
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Preparing Report Data", ex);
			}
		}

		/// <summary>
		/// Removes spaces only, e.g. 'Order Date' gives 'OrderDate'.
		/// </summary>
		private string GetLegalName(string name)
		{
			try
			{
				return name.Replace(" ", "");
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Get Legal Name", ex);
			}
		}

		/// <summary>
		/// Maps a Crystal summary name to a summary function. Population and sample variance both
		/// become Var, and an unknown name falls back to Sum.
		/// </summary>
		private SummaryFunc MapSummaryFunc(string summaryCrystal)
		{
			try
			{
				switch (summaryCrystal)
				{
					case "Average":
						return SummaryFunc.Avg;
					case "Count":
						return SummaryFunc.Count;
					case "DistinctCount":
						return SummaryFunc.DCount;
					case "Minimum":
						return SummaryFunc.Min;
					case "PopStandardDeviation":
						return SummaryFunc.StdDevP;
					case "SampleStandardDeviation":
						return SummaryFunc.StdDev;
					case "PopVariance":
					case "SampleVariance":
						return SummaryFunc.Var;
					case "Maximum":
						return SummaryFunc.Max;
					case "Sum":
						return SummaryFunc.Sum;
				}
				return SummaryFunc.Sum;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Setting Summary Function", ex);
			}
		}

		/// <summary>
		/// The summary type follows the band holding the field. Group bands give subtotals, page
		/// bands page totals, report bands grand totals, and the detail band none.
		/// </summary>
		private SummaryType MapSummaryType(Section sec)
		{
			try
			{
				if (sec is GroupFooter || sec is GroupHeader)
				{
					return SummaryType.SubTotal;
				}

				if (sec is PageFooter || sec is PageHeader)
				{
					return SummaryType.PageTotal;
				}

				if (sec is ReportFooter || sec is ReportHeader)
				{
					return SummaryType.GrandTotal;
				}

				return SummaryType.None;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error in Setting Summary Type", ex);
			}
		}

		/// <summary>
		/// Keeps the text after the last period, e.g. 'Orders.Amount' gives 'Amount'. With no
		/// period, or one only at position 0, the string is returned as is.
		/// </summary>
		private string ReturnStringFromPeriod(string s)
		{
			try
			{
				int pos = s.LastIndexOf(".");
				return (pos > 0) ? s.Substring(pos + 1, s.Length - pos - 1) : s;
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
				int i = s.Length;
				for (int j = 0; j < i; j++)
				{
					if (s.Substring(0, 1) == "@")
					{
						s = s.Substring(1, s.Length - 1);
						s = "=" + s;
						s += ".Substring(0,1)";
					}
					else
					{
						break;
					}
				}
				return s;
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error occured in Adding Substring Script", ex);
			}
		}

		#endregion
	}
}
