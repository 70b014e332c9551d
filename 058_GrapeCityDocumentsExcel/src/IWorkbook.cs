using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Represents an Excel workbook.
  /// </summary>
  public interface IWorkbook
  {
    /// <summary>
    /// 工作簿保存成功后触发。
    /// Occurs after the object is saved.
    /// </summary>
    event EventHandler AfterSave;
    /// <summary>
    /// 文档保存前触发。
    /// Occurs before the object is saved.
    /// </summary>
    event EventHandler BeforeSave;
    /// <summary>
    /// 工作簿中添加一个工作表后触发。
    /// Occurs when a worksheet is added to the workbook.
    /// </summary>
    event EventHandler<SheetEventArgs> NewSheet;
    /// <summary>
    /// 工作簿被打开时触发。
    /// Occurs when the workbook is opened.
    /// </summary>
    event EventHandler Opened;
    /// <summary>
    /// 工作表被激活时触发。
    /// Occurs when any worksheet is activated.
    /// </summary>
    event EventHandler<SheetEventArgs> SheetActivate;
    /// <summary>
    /// 指定工作表删除前触发。
    /// Occurs before any worksheet is deleted.
    /// </summary>
    event EventHandler<SheetEventArgs> SheetBeforeDelete;
    /// <summary>
    /// 指定工作表的单元格被更改后触发。
    /// Occurs when any worksheet cell contents have been changed.
    /// </summary>
    event EventHandler<RangeEventArgs> SheetChange;
    /// <summary>
    /// 指定工作簿里的工作表激活又停用时触发。
    /// Occurs when any worksheet is deactivated.
    /// </summary>
    event EventHandler<SheetEventArgs> SheetDeactivate;
    /// <summary>
    /// 指定工作簿的选择区域被改变后触发。
    /// Occurs when any worksheet's select range is changed.
    /// </summary>
    event EventHandler<RangeEventArgs> SheetSelectionChange;

    /// <summary>
    /// 指定工作簿允许动态数组。
    /// Allow dynamic arrays in the workbook.
    /// </summary>
    Boolean AllowDynamicArray { get; set; }
    /// <summary>
    /// When true, dirty-state updates are held back rather than applied at once.
    /// </summary>
    bool DeferUpdateDirtyState { get; set; }
    /// <summary>
    /// 获取或设置工作簿名。
    /// Get or set the workbook name.
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// 获取工作簿的绝对路径。
    /// Gets the full path for the workbook.
    /// </summary>
    string FullName { get; }
    /// <summary>
    /// 工作簿的文件夹路径。
    /// The folder path for the workbook.
    /// </summary>
    string Path { get; set; }
    /// <summary>
    /// 工作簿中选定的工作表。
    /// Selected sheets in the workbook.
    /// </summary>
    IWorksheets SelectedSheets { get; }
    /// <summary>
    /// 获取或设置 IGraphicsInfo 实例以指定图形环境。此环境允许 SpreadJSIO 计算渲染图表时使用的尺寸。
    /// Gets or sets the IGraphicsInfo instance to specify the graphics environment.
    /// This environment allows SpreadJSIO to calculate dimensions used when rendering charts.
    /// </summary>
    IGraphicsInfo GraphicsInfo { get; set; }
    /// <summary>
    /// 导入导出选项。
    /// Import and export options.
    /// </summary>
    IExcelOptions Options { get; }
    /// <summary>
    /// 重新计算范围边框。
    /// True if not all adjacent range's edge border is set. False if all adjacent range's edge border is set.
    /// </summary>
    bool ResetAdjacentRangeBorder { get; set; }
    /// <summary>
    /// When true, text entered into cells is parsed into typed values.
    /// </summary>
    bool AutoParse { get; set; }
    /// <summary>
    /// When true, calculated values are rounded.
    /// </summary>
    bool AutoRoundValue { get; set; }
    /// <summary>
    /// When false, formulas are not recalculated automatically; call Calculate to recalculate them.
    /// </summary>
    bool EnableCalculation { get; set; }
    /// <summary>
    /// 工作簿的区域语言。
    /// The cultural language of the workbook.
    /// </summary>
    CultureInfo Culture { get; set; }
    /// <summary>
    /// IWorkbook对应的 GcDocument 的 TableStyle。
    /// The TableStyle of GcDocument which corresponds to IWorkbook.
    /// </summary>
    string DefaultTableStyle { get; set; }
    /// <summary>
    /// 工作簿的内置和定义的名称。
    /// The workbook's built-in and defined names.
    /// </summary>
    INames Names { get; }
    /// <summary>
    /// Pivot caches shared by the pivot tables in this workbook.
    /// </summary>
    IPivotCaches PivotCaches { get; }
    /// <summary>
    /// 默认的引用样式。
    /// The default reference style.
    /// </summary>
    ReferenceStyle ReferenceStyle { get; set; }
    /// <summary>
    /// The named cell styles of the workbook.
    /// </summary>
    IStyleCollection Styles { get; }
    /// <summary>
    /// 工作簿的主题样式。
    /// Theme style for the workbook.
    /// </summary>
    ITableStyleCollection TableStyles { get; }
    /// <summary>
    /// The theme that supplies the workbook's theme colors and fonts.
    /// </summary>
    ITheme Theme { get; set; }
    /// <summary>
    /// 工作簿中的工作表。
    /// Sheets in the workbook.
    /// </summary>
    IWorksheets Worksheets { get; }
    /// <summary>
    /// 工作簿的活动工作表。
    /// Active sheet in the workbook.
    /// </summary>
    IWorksheet ActiveSheet { get; }
    /// <summary>
    /// 为工作簿切片。
    /// Slices for the workbook.
    /// </summary>
    ISlicerCaches SlicerCaches { get; }
    /// <summary>
    /// 工作簿的显示选项。
    /// The SpreadJS display options for the workbook.
    /// </summary>
    IWorkbookView BookView { get; }
    /// <summary>
    /// 工作簿是否被保护了。
    /// True if the structure or window is protected.
    /// </summary>
    bool ProtectStructure { get; }
    /// <summary>
    /// True if the workbook windows are protected.
    /// </summary>
    bool ProtectWindows { get; }
    /// <summary>
    /// 工作簿的数字签名集合。
    /// The digital signatures of the workbook.
    /// </summary>
    ISignatureSet Signatures { get; }
    /// <summary>
    /// 工作簿的内置文档属性集合。
    /// The built-in document properties for the workbook.
    /// </summary>
    IBuiltInDocumentPropertyCollection BuiltInDocumentProperties { get; }
    /// <summary>
    /// 工作簿的自定义文档属性集合。
    /// The custom document properties for the workbook.
    /// </summary>
    ICustomDocumentPropertyCollection CustomDocumentProperties { get; }

    /// <summary>
    /// 工作簿自定义视图集合。
    /// </summary>
    ICustomViews CustomViews { get; }

    /// <summary>
    /// Gets a value indicating the workbook password when the file is opened in a readonly mode.
    /// </summary>
    WriteProtection WriteProtection { get; }

    /// <summary>
    /// Calculates the workbook.
    /// </summary>
    void Calculate();
    /// <summary>
    /// 将工作簿设置脏标志。当此标志为脏时，需要重新计算工作簿。
    /// Set dirty to the workbook.
    /// </summary>
    void Dirty();
    /// <summary>
    /// Populates a Workbook with data from a string containing JSON.
    /// </summary>
    /// <param name="json">The string value containing JSON.</param>
    /// <param name="deserializationOptions">Options for the deserialization operation.</param>
    /// <returns></returns>
    IList<JsonError> FromJson(string json, DeserializationOptions deserializationOptions = null);
    /// <summary>
    /// Populates a Workbook with data from a Stream containing JSON.
    /// </summary>
    /// <param name="stream">A readable stream.</param>
    /// <param name="deserializationOptions">Options for the deserialization operation.</param>
    /// <returns></returns>
    IList<JsonError> FromJson(Stream stream, DeserializationOptions deserializationOptions = null);
    /// <summary>
    /// Serializes a Workbook to a string containing JSON.
    /// </summary>
    /// <param name="serializationOptions">Options for the serialization operation.</param>
    /// <returns></returns>
    string ToJson(SerializationOptions serializationOptions = null);
    /// <summary>
    /// Serializes a Workbook to a stream containing JSON.
    /// </summary>
    /// <param name="stream">The writable stream.</param>
    /// <param name="serializationOptions">Options for the serialization operation.</param>
    void ToJson(Stream stream, SerializationOptions serializationOptions = null);

    /// <summary>
    /// 判断当前文件是否采用了AES 256加密算法, 即是否有密码
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    bool IsEncryptedFile(string fileName);

    /// <summary>
    /// 判断当前文件是否采用了AES 256加密算法, 即是否有密码
    /// </summary>
    /// <param name="fileStream"></param>
    /// <returns></returns>
    bool IsEncryptedFile(Stream fileStream);

    /// <summary>
    /// Opens an existing file and loads it into an Excel workbook.
    /// </summary>
    /// <param name="fileName"></param>
    void Open(string fileName);

    /// <summary>
    /// Opens a JSON file and returns the errors met while reading it instead of throwing on them.
    /// </summary>
    IList<JsonError> Open(string fileName, DeserializationOptions deserializationOptions);

    /// <summary>
    /// Opens an existing file and loads it into an Excel workbook by using a password.
    /// </summary>
    /// <param name="fileName">The string value that contains the name of the file to open.</param>
    /// <param name="password">The password that you use to insert Xlsx and Csv file.</param>
    /// <param name="openOptions">文本文件打开选项。
    /// A value that contains a set of OpenOptions.</param>
    void Open(string fileName, string password = null, OpenOptions openOptions = null);
    /// <summary>
    /// Opens an existing file from a Stream and loads it into an Excel workbook.
    /// </summary>
    /// <param name="fileStream"></param>
    void Open(Stream fileStream);
    /// <summary>
    /// Opens an existing file from a Stream and loads it into an Excel workbook by using a password.
    /// </summary>
    /// <param name="fileStream">A read-only stream over the original Excel WorkBook.</param>
    /// <param name="password">The password that you use to insert Xlsx and Csv file.</param>
    /// <param name="openOptions">文本文件打开选项。
    /// A value that contains a set of OpenOptions.</param>
    void Open(Stream fileStream, string password = null, OpenOptions openOptions = null);
    /// <summary>
    /// Opens a file in the given format instead of detecting the format from the file name.
    /// </summary>
    void Open(string fileName, OpenFileFormat fileFormat);
    /// <summary>
    /// Reads the stream as the given format; a stream has no extension from which to detect a
    /// format.
    /// </summary>
    void Open(Stream fileStream, OpenFileFormat fileFormat);

    /// <summary>
    /// Opens a specific format file and loads it into an Excel workbook.
    /// </summary>
    /// <param name="fileName">The path of the file to open.</param>
    /// <param name="options">A value that contains a set of OpenOptions. SpreadJSIO will automatically determine file format.</param>
    void Open(string fileName, OpenOptionsBase options);

    /// <summary>
    /// Opens a specific format file and loads it into an Excel workbook.
    /// </summary>
    /// <param name="fileStream">A stream opened over the original file. Note that this method must read to the end of the stream during the Open call.</param>
    /// <param name="options">A value that contains a set of OpenOptions. SpreadJSIO will automatically determine file format.</param>
    void Open(Stream fileStream, OpenOptionsBase options);

    /// <summary>
    /// Saves to the file, choosing the format from the file extension.
    /// </summary>
    void Save(string fileName);
    /// <summary>
    /// Saves with an optional password; a null password saves the file unencrypted.
    /// </summary>
    void Save(string fileName, string password = null, SaveOptions saveOptions = null);
    /// <summary>
    /// Saves the workbook to a stream.
    /// </summary>
    void Save(Stream fileStream);
    /// <summary>
    /// Saves to a stream with an optional password and save options.
    /// </summary>
    void Save(Stream fileStream, string password = null, SaveOptions saveOptions = null);
    /// <summary>
    /// Saves in the given format whatever the file extension is.
    /// </summary>
    void Save(string fileName, SaveFileFormat fileFormat);
    /// <summary>
    /// Saves to a stream in the given format.
    /// </summary>
    void Save(Stream fileStream, SaveFileFormat fileFormat);

    /// <summary>
    /// Saves the workbook to the specified file.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="options"></param>
    void Save(string fileName, SaveOptionsBase options);

    /// <summary>
    /// Saves the workbook to the specified stream.
    /// </summary>
    /// <param name="fileStream"></param>
    /// <param name="options"></param>
    void Save(Stream fileStream, SaveOptionsBase options);

    /// <summary>
    /// Lists the fonts that the workbook uses.
    /// </summary>
    IEnumerable<FontInfo> GetUsedFonts();

    /// <summary>
    /// Protects structure and/or windows without a password; Unprotect() with no argument reverses
    /// it.
    /// </summary>
    void Protect(bool structure = true, bool windows = false);
    /// <summary>
    /// Protects with a password; the same password must then be passed to Unprotect.
    /// </summary>
    void Protect(string password, bool structure = true, bool windows = false);
    /// <summary>
    /// Removes protection; a null password suits protection that was set without one.
    /// </summary>
    void Unprotect(string password = null);

    /// <summary>
    /// Registers a data source under a name so that template processing can refer to it by that
    /// name.
    /// </summary>
    void AddDataSource(string name, object dataSource);
    /// <summary>
    /// 进行模板渲染。IWorkbook在Open后或其他操作后， 通过该方法可渲染由于可能存在报表命令而发生的数据变化。
    /// Performs dynamic data modification on template render.
    /// </summary>
    void ProcessTemplate();
    /// <summary>
    /// 进行模板渲染。IWorkbook在Open后或其他操作后， 通过该方法可渲染由于可能存在报表命令而发生的数据变化。
    /// Performs dynamic data modification on template render.
    /// </summary>
    /// <param name="cancellationToken"></param>
    void ProcessTemplate(CancellationToken cancellationToken);
    /// <summary>
    /// 对工作簿进行报表处理操作。
    /// Generate a report based on the contents of this workbook.
    /// </summary>
    /// <returns></returns>
    IWorkbook GenerateReport();
    /// <summary>
    /// Sets an array of worksheets to be processed. If worksheets is not specified, then all worksheets in the workbook will be processed.
    /// </summary>
    /// <param name="worksheets"></param>
    /// <returns></returns>
    IWorkbook GenerateReport(params IWorksheet[] worksheets);

    /// <summary>
    /// 获取所有 Excel 链接的来源。
    /// Gets the Excel link sources.
    /// </summary>
    /// <returns></returns>
    IEnumerable<string> GetExcelLinkSources();

    /// <summary>
    /// 更新一个Excel链接。
    /// Updates an excel link.
    /// </summary>
    /// <param name="name"></param>
    void UpdateExcelLink(string name);

    /// <summary>
    /// 使用指定的源工作簿更新 Excel 链接。
    /// Updates an Excel link by using the specified source workbook.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="sourceWorkbook"></param>
    void UpdateExcelLink(string name, IWorkbook sourceWorkbook);

    /// <summary>
    /// Updates all Excel links.
    /// </summary>
    void UpdateExcelLinks();

    /// <summary>
    /// Prints the workbook; null options use the default print settings.
    /// </summary>
    void PrintOut(PrintOutOptions options = null);
    /// <summary>
    /// Writes the workbook to a stream in SpreadJS JSON format.
    /// </summary>
    void ToSjsJson(Stream stream);
    /// <summary>
    /// Writes the workbook in SpreadJS JSON format using the given options.
    /// </summary>
    void ToSjsJson(Stream stream, SjsSaveOptions options);
    /// <summary>
    /// Returns the workbook as a SpreadJS JSON string.
    /// </summary>
    string ToSjsJson();
    /// <summary>
    /// Returns the workbook as a SpreadJS JSON string built with the given options.
    /// </summary>
    string ToSjsJson(SjsSaveOptions options);
    /// <summary>
    /// Replaces barcodes with pictures of the given image type; SVG is the default.
    /// </summary>
    void ConvertBarcodeToPicture(ImageType imageType = ImageType.SVG);
    /// <summary>
    /// Loads the workbook from a SpreadJS JSON string using the given options.
    /// </summary>
    void FromSjsJson(string json, SjsOpenOptions openOptions);
    /// <summary>
    /// Loads the workbook from a stream of SpreadJS JSON.
    /// </summary>
    void FromSjsJson(Stream stream);
    /// <summary>
    /// Loads the workbook from a stream of SpreadJS JSON using the given options.
    /// </summary>
    void FromSjsJson(Stream stream, SjsOpenOptions openOptions);
    /// <summary>
    /// Loads the workbook from a SpreadJS JSON string.
    /// </summary>
    void FromSjsJson(string json);

    /// <summary>
    /// 计算工作簿时，等待计算完成。
    /// </summary>
    void WaitForCalculationToFinish();
  }
}
