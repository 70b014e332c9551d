/*
 * Static helpers that parse loosely typed values, read and write text files, convert between
 * delimited text and DataTables, run bulk work against SQL Server, and calculate dates, barcode
 * check digits and other string values. The bulk path works in this order: CreateTable and
 * BulkCopy load a session temp table named #Source, then UpdateFrom or InsertFrom join it to the
 * target table, and a finally block calls DropTable. Every step must use the same open
 * SqlConnection, because a local temp table is visible only to the session that created it.
 * Several helpers swallow errors and return a fallback, while the schema and bulk helpers let
 * exceptions reach the caller.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Valtatia.PcsServicePlugins.WelvaLix
{

    /// <summary>
    /// Holds no fields and shares no state, so its members can be called in any order apart from
    /// the temp-table sequence that BulkUpdate and BulkInsert keep.
    /// </summary>
    public class GeneralMethods
    {
        /// <summary>
        /// Converts the value to text with VB conversion rules and parses it with the current
        /// culture. Text that is not an Int32, such as "12.5" or "3000000000", returns
        /// intDefaultValue, which is -1 unless the caller passes another value. An exception during
        /// conversion also gives the default and does not propagate.
        /// </summary>
        public static int ParseInteger(object strValue, int intDefaultValue = -1)
        {
            int result;
            try
            {
                int num;
                if (int.TryParse(Conversions.ToString(strValue), out num))
                {
                    result = num;
                    return result;
                }
                result = intDefaultValue;
            }
            catch (Exception projectError)
            {
                // Records the exception in the VB runtime's Err state, and the next lines clear it
                // after setting the fallback; most catch blocks in this class use the same
                // pattern.
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                result = intDefaultValue;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Works like ParseInteger but for Int64, with 0 as the fallback, so the text "0" and
        /// unparsable text both return 0 unless the caller passes another default.
        /// </summary>
        public static long ParseLong(object strValue, long objDefaultValue = 0L)
        {
            long result;
            try
            {
                long num;
                if (long.TryParse(Conversions.ToString(strValue), out num))
                {
                    result = num;
                    return result;
                }
                result = objDefaultValue;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                result = objDefaultValue;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Parses with the current culture and falls back to objDefaultValue. Rounding runs after
        /// the fallback, so the default is rounded too when intDecimalPlaces is given; -1 means no
        /// rounding.
        /// </summary>
        public static decimal ParseDecimal(object strValue, int intDecimalPlaces = -1, decimal objDefaultValue = 0m)
        {
            decimal result = default(decimal);
            try
            {
                if (!decimal.TryParse(Conversions.ToString(strValue), out result))
                {
                    result = objDefaultValue;
                }
                if (intDecimalPlaces != -1)
                {
                    // AwayFromZero rounds midpoints outward: "2.345" at 2 places gives 2.35 and
                    // "-2.345" gives -2.35, where banker's rounding would give 2.34.
                    result = Math.Round(result, intDecimalPlaces, MidpointRounding.AwayFromZero);
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                // Reached when conversion or Math.Round throws, for example when intDecimalPlaces
                // is outside 0 to 28 and is not -1; the default is then returned without rounding.
                result = objDefaultValue;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Only text that bool.TryParse accepts, "True" or "False" in any letter case and with
        /// surrounding spaces allowed, gives a real value. "1", "Y" and DBNull all give false, so a
        /// false result cannot be told apart from a failed parse.
        /// </summary>
        public static bool ParseBoolean(object objValue)
        {
            bool result;
            // DBNull is checked first so it maps straight to false without passing through
            // Conversions.ToString.
            if (objValue == DBNull.Value)
            {
                result = false;
            }
            else
            {
                bool flag;
                if (!bool.TryParse(Conversions.ToString(objValue), out flag))
                {
                    flag = false;
                }
                result = flag;
            }
            return result;
        }

        /// <summary>
        /// With a non-blank format, the text must match that format exactly under the current
        /// culture; otherwise DateTime.TryParse with the current culture is used. Each failure
        /// falls back to DateTime.Now, so an unparsable value comes back as the current local time,
        /// not as an error or a minimum date.
        /// </summary>
        public static DateTime ParseDateTime(object objValue, string strDateFormat = "")
        {
            DateTime result;
            try
            {
                DateTime dateTime;
                // A null format makes Trim throw, and the catch below then also returns
                // DateTime.Now.
                if (strDateFormat.Trim().Length > 0)
                {
                    if (!DateTime.TryParseExact(Conversions.ToString(objValue), strDateFormat, null, System.Globalization.DateTimeStyles.None, out dateTime))
                    {
                        dateTime = DateTime.Now;
                    }
                }
                else if (!DateTime.TryParse(Conversions.ToString(objValue), out dateTime))
                {
                    dateTime = DateTime.Now;
                }
                result = dateTime;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                result = DateTime.Now;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        public static Guid ParseGuid(object objValue)
        {
            Guid result;
            if (objValue == DBNull.Value)
            {
                result = Guid.Empty;
            }
            else
            {
                Guid empty;
                if (!Guid.TryParse(Conversions.ToString(objValue), out empty))
                {
                    empty = Guid.Empty;
                }
                result = empty;
            }
            return result;
        }

        /// <summary>
        /// Upper-cases the input with the current culture and compares it ordinally against the
        /// seven three-letter abbreviations, so "mon" and "Mon" both give Monday. Any other text
        /// goes to Enum.Parse with case ignored, which accepts full names such as "friday" and
        /// numeric text such as "3" (Wednesday). Text it rejects raises ArgumentException("Invalid
        /// day"), and null input fails at ToUpper before any match is tried.
        /// </summary>
        public static DayOfWeek ParseDayOfWeek(string strDayName)
        {
            string text = strDayName.ToUpper();
            string text2 = text;
            string a = text2;
            DayOfWeek result;
            if (Operators.CompareString(a, "MON", false) == 0)
            {
                result = DayOfWeek.Monday;
            }
            else if (Operators.CompareString(a, "TUE", false) == 0)
            {
                result = DayOfWeek.Tuesday;
            }
            else if (Operators.CompareString(a, "WED", false) == 0)
            {
                result = DayOfWeek.Wednesday;
            }
            else if (Operators.CompareString(a, "THU", false) == 0)
            {
                result = DayOfWeek.Thursday;
            }
            else if (Operators.CompareString(a, "FRI", false) == 0)
            {
                result = DayOfWeek.Friday;
            }
            else if (Operators.CompareString(a, "SAT", false) == 0)
            {
                result = DayOfWeek.Saturday;
            }
            else if (Operators.CompareString(a, "SUN", false) == 0)
            {
                result = DayOfWeek.Sunday;
            }
            else
            {
                try
                {
                    // Enum.Parse receives the original string, not the upper-cased copy;
                    // ignoreCase makes the two equal for name matching.
                    result = (DayOfWeek)Conversions.ToInteger(Enum.Parse(typeof(DayOfWeek), strDayName, true));
                }
                catch (Exception projectError)
                {
                    ProjectData.SetProjectError(projectError);
                    Exception ex = projectError;
                    throw new ArgumentException("Invalid day");
                }
            }
            return result;
        }
        /// <summary>
        /// Returns true only when the directory already existed. When it is missing and
        /// blnCreateDirectory is set, the directory is created but the result stays false. With
        /// blnCreateDirectory false, a missing directory simply returns false. Errors from creating
        /// the directory, such as an invalid path or denied access, are rethrown.
        /// </summary>
        public static bool CheckDirectory(string strDirectoryPath, bool blnCreateDirectory = true)
        {
            bool result = false;
            try
            {
                if (Directory.Exists(strDirectoryPath))
                {
                    result = true;
                }
                else if (blnCreateDirectory)
                {
                    Directory.CreateDirectory(strDirectoryPath);
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Makes up to intRetry + 1 attempts and sleeps one second after each failure, so the
        /// default of 3 gives four attempts over about three seconds. A missing file counts as done
        /// and ends the loop at once. A failure on the last attempt is swallowed, so the caller
        /// cannot tell whether the file is gone.
        /// </summary>
        public static void DeleteFile(string strFilePath, int intRetry = 3)
        {
            int num = 0;
            while (true)
            {
                try
                {
                    if (File.Exists(strFilePath))
                    {
                        File.Delete(strFilePath);
                    }
                }
                catch (Exception projectError)
                {
                    ProjectData.SetProjectError(projectError);
                    Exception ex = projectError;
                    // num counts the retries already used; once it reaches intRetry the error is
                    // cleared and control falls through to break.
                    if (num < intRetry)
                    {
                        num++;
                        Thread.Sleep(1000);
                        ProjectData.ClearProjectError();
                        continue;
                    }
                    ProjectData.ClearProjectError();
                }
                // Reached after a successful or skipped delete, and after the final failed
                // attempt.
                break;
            }
        }

        /// <summary>
        /// Overwrites the file unless blnAppend is true, creates it if absent, and writes with
        /// StreamWriter's default UTF-8 encoding. Returns false on any error, such as a missing
        /// directory or a locked file, without throwing, so the caller must check the result.
        /// </summary>
        public static bool WriteFile(string strFilePath, string strContent, bool blnAppend = false)
        {
            bool result;
            try
            {
                using (StreamWriter streamWriter = new StreamWriter(strFilePath, blnAppend))
                {
                    streamWriter.Write(strContent);
                    streamWriter.Close();
                }
                result = true;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                result = false;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Reads the whole file into memory, detecting the encoding from a byte-order mark and
        /// otherwise reading UTF-8. On any error it returns the empty string, so a missing or
        /// locked file looks the same as an empty one.
        /// </summary>
        public static string ReadFile(string strFilePath)
        {
            string result;
            string text = "";
            try
            {
                using (StreamReader streamReader = new StreamReader(strFilePath))
                {
                    text = streamReader.ReadToEnd();
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                result = text;
                ProjectData.ClearProjectError();
                return result;
            }
            result = text;
            return result;
        }

        /// <summary>
        /// Builds the whole file as one string in memory, header first and then each row, with
        /// every line ending in CRLF. Writes it with the system default encoding and replaces any
        /// existing file. Header names are written without quotes or escaping. Non-string values
        /// use ToString with the current culture, so dates and decimals follow local formats.
        /// Exceptions, including a missing directory, reach the caller.
        /// </summary>
        public static void ExportTableToCSV(string path, DataTable dtData, bool blnIncludeHeader = true, bool blnWithDoubleQuote = true)
        {
            try
            {
                using (StreamWriter streamWriter = new StreamWriter(path, false, System.Text.Encoding.Default))
                {
                    string str1 = "";
                    string text = "";
                    string text2 = "";
                    if (blnIncludeHeader)
                    {
                        foreach (DataColumn dataColumn in (IEnumerable)dtData.Columns)
                        {
                            str1 = str1 + dataColumn.ColumnName + ",";
                        }
                        // Removes the comma after the last name; with zero columns the header is
                        // just a CRLF.
                        str1 = str1.TrimEnd(new char[] { ',' });
                        str1 += "\r\n";
                    }
                    // num is the last row index. An empty table skips the loop and writes only the
                    // header, or an empty file when blnIncludeHeader is false.
                    int num = dtData.Rows.Count - 1;
                    for (int i = 0; i <= num; i++)
                    {
                        if (blnWithDoubleQuote)
                        {
                            // Strings are wrapped in quotes, and quotes inside them are
                            // doubled. DBNull values write as empty fields.
                            text = text + string.Join(",", dtData.Rows[i].ItemArray.Select((object rw) => rw is string ? "\"" + ((string)rw).Replace("\"", "\"\"") + "\"" : rw.ToString()).ToArray()) + "\r\n";
                        }
                        else
                        {
                            // Strings are written unchanged, so a comma or line break inside a
                            // value is read back as a field or record separator.
                            text = text + string.Join(",", dtData.Rows[i].ItemArray.Select((object rw) => rw is string ? $"{(object)rw}" : rw.ToString()).ToArray()) + "\r\n";
                        }
                    }
                    
                    text2 = str1 + text;
                    streamWriter.Write(text2);
                    streamWriter.Close();
                    streamWriter.Dispose();
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                throw ex;
            }
        }

        /// <summary>
        /// Parses a comma-delimited file, whose fields may be wrapped in double quotes, into a
        /// DataTable of string columns. The first record either names the columns and is then
        /// dropped, or stays as data under generated names Field_0, Field_1 and so on. A later
        /// record with more fields than the table has columns widens the table with more Field_n
        /// columns. A shorter record leaves its remaining cells as DBNull.
        /// </summary>
        public static DataTable ReadTextFileToDataTable(string strFilePath, string strTableName, bool blnContainsHeader)
        {
            DataTable dataTable = new DataTable(strTableName);
            // The parser is created before the try, so a missing file throws here without reaching
            // the finally. Errors raised while parsing, such as a malformed quoted field, reach
            // the caller after the finally disposes the parser.
            TextFieldParser textFieldParser = new TextFieldParser(strFilePath);
            string text;
            
            try
            {
                textFieldParser.TextFieldType = FieldType.Delimited;
                textFieldParser.SetDelimiters(new string[]
                {
                    ","
                });
                textFieldParser.HasFieldsEnclosedInQuotes = true;
                // num counts records read, and only the value 1 is tested; num2 holds the number
                // of columns the table has so far.
                int num = 1;
                int num2 = 0;
                while (!textFieldParser.EndOfData)
                {
                    string[] array = textFieldParser.ReadFields();
                    
                    if (num == 1)
                    {
                        if (blnContainsHeader)
                        {
                            num2 = array.Length;
                            for (int h = 0; h < array.Length; h++)
                            {
                                text = array[h];
                                // Example: a header field " Item Code " becomes "Item_Code". Names
                                // that are still duplicates after this step make Columns.Add throw
                                // DuplicateNameException.
                                text = text.Trim().Replace(" ", "_");
                                dataTable.Columns.Add(new DataColumn(text, typeof(string)));
                            }
                            num++;
                            // The header record is consumed here and is never added as a row.
                            continue;
                        }
                        else
                        {
                            // Without a header, columns are sized from the first record, and
                            // execution falls through so that this same record becomes the first
                            // data row.
                            num2 = array.Length;
                            int num4 = num2 - 1;
                            for (int i = 0; i <= num4; i++)
                            {
                                dataTable.Columns.Add(new DataColumn("Field_" + Conversions.ToString(i)));
                            }
                        }
                    }
                    int length = array.Length;
                    // Example: with 3 columns and a record of 5 fields, Field_3 and Field_4 are
                    // added before the row is inserted.
                    if (length > num2)
                    {
                        int num5 = num2;
                        int num6 = length - 1;
                        for (int j = num5; j <= num6; j++)
                        {
                            dataTable.Columns.Add(new DataColumn("Field_" + Conversions.ToString(j)));
                            num2++;
                        }
                    }
                    // Columns created without a type default to string, like the typed header
                    // columns, so every cell holds the raw field text and no conversion takes
                    // place.
                    dataTable.Rows.Add(array);
                    num++;
                }
            }
            finally
            {
                if (textFieldParser != null)
                {
                    ((IDisposable)textFieldParser).Dispose();
                }
            }
            
            
            return dataTable;
        }
        /// <summary>
        /// Computes the mod-10 check digit for a digit string of 7, 11, 12, 13 or 17 characters,
        /// the body lengths of EAN-8, UPC-A, EAN-13, 14-digit and 18-digit barcodes without their
        /// check digit. Digits are weighted 3 and 1 in turn from the left, or 1 and 3 for 12
        /// digits, so the rightmost digit always gets weight 3. The result is 10 minus the last
        /// digit of the sum, or 0 when the sum ends in 0.
        /// </summary>
        public static int CheckDigitCalculation(string strBarcode)
        {
            // The array has one extra slot; Strings.Mid past the end returns an empty string,
            // which the IsNullOrEmpty checks skip.
            string[] array = new string[strBarcode.Length + 1];
            int num = default(int);

            checked
            {
                int num2 = strBarcode.Length;
                for (int i = 0; i <= num2; i++)
                {
                    array[i] = Strings.Mid(strBarcode, i + 1, 1);
                }
                int num3 = strBarcode.Length + 1;
                // The switch tests the array length, one more than the barcode length, so case 8
                // means a 7-digit input. Any other length leaves the sum at 0, and the method
                // returns 0.
                switch (num3)
                {
                    case 8:
                        {
                            int num4 = unchecked(array.Length) - 1;
                            for (int i = 0; i <= num4; i++)
                            {
                                if (!string.IsNullOrEmpty(array[i]))
                                {
                                    if (i % 2 == 0)
                                    {
                                        // Example for "1234567": 1×3 + 2 + 3×3 + 4 + 5×3 + 6 + 7×3
                                        // = 60, which ends in 0, so the check digit is 0.
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 3.0 + (double)num);
                                    }
                                    else
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 1.0 + (double)num);
                                    }
                                }
                            }
                            break;
                        }
                    case 12:
                        {
                            int num5 = unchecked(array.Length) - 1;
                            for (int i = 0; i <= num5; i++)
                            {
                                if (!string.IsNullOrEmpty(array[i]))
                                {
                                    if (i % 2 == 0)
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 3.0 + (double)num);
                                    }
                                    else
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 1.0 + (double)num);
                                    }
                                }
                            }
                            break;
                        }
                    case 13:
                        {
                            int num6 = unchecked(array.Length) - 1;
                            for (int i = 0; i <= num6; i++)
                            {
                                if (!string.IsNullOrEmpty(array[i]))
                                {
                                    // For 12 digits the weights start at 1. Example: for
                                    // "123456789012", the digits at even indexes sum to 26 and the
                                    // others give 22×3 = 66, for a total of 92, so the check digit
                                    // is 10 − 2 = 8.
                                    if (i % 2 == 0)
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 1.0 + (double)num);
                                    }
                                    else
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 3.0 + (double)num);
                                    }
                                }
                            }
                            break;
                        }
                    case 14:
                        {
                            int num7 = unchecked(array.Length) - 1;
                            for (int i = 0; i <= num7; i++)
                            {
                                if (!string.IsNullOrEmpty(array[i]))
                                {
                                    if (i % 2 == 0)
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 3.0 + (double)num);
                                    }
                                    else
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 1.0 + (double)num);
                                    }
                                }
                            }
                            break;
                        }
                    case 18:
                        {
                            int num8 = unchecked(array.Length) - 1;
                            for (int i = 0; i <= num8; i++)
                            {
                                if (!string.IsNullOrEmpty(array[i]))
                                {
                                    if (i % 2 == 0)
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 3.0 + (double)num);
                                    }
                                    else
                                    {
                                        num = (int)Math.Round(Conversions.ToDouble(array[i]) * 1.0 + (double)num);
                                    }
                                }
                            }
                            break;
                        }
                }
                // Takes the last decimal digit of the sum from its text form.
                int num9 = Conversions.ToInteger(num.ToString().Substring(num.ToString().Length - 1));
                if (num9 > 0)
                {
                    num9 = 10 - num9;
                }
                return num9;
            }
        }

        /// <summary>
        /// Doubles each closing bracket so a name can sit inside [ ] delimiters: "a]b" becomes
        /// "a]]b" and is written as [a]]b]. It does not add the brackets itself, and null passes
        /// through as null.
        /// </summary>
        private static string EscapeSqlIdentifier(string strName)
        {
            if (strName == null)
            {
                return null;
            }
            return strName.Replace("]", "]]");
        }

        /// <summary>
        /// Runs a statement on the caller's connection, which must already be open, and discards
        /// both the affected-row count and any exception, so a failed statement gives no sign.
        /// </summary>
        public static void ExecuteSQLQuery(SqlConnection sqlConn, string strSQL)
        {
            try
            {
                using (SqlCommand sqlCommand = new SqlCommand(strSQL, sqlConn))
                {
                    sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Sets every NULL in one column to objValue. The value is passed as a parameter, while the
        /// table and column names are escaped and bracketed. A dotted name such as "dbo.Orders"
        /// therefore becomes a single bracketed identifier, not a schema and a table. Errors are
        /// swallowed, as in ExecuteSQLQuery.
        /// </summary>
        public static void UpdateTableFieldDefault(SqlConnection sqlConn, string strTableName, string strFieldName, object objValue)
        {
            try
            {
                string query = "UPDATE [" + EscapeSqlIdentifier(strTableName) + "] SET [" + EscapeSqlIdentifier(strFieldName) + "] = @FieldValue WHERE [" + EscapeSqlIdentifier(strFieldName) + "] IS NULL";
                using (SqlCommand sqlCommand = new SqlCommand(query, sqlConn))
                {
                    sqlCommand.Parameters.Add(new SqlParameter("@FieldValue", RuntimeHelpers.GetObjectValue(objValue)));
                    sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Generates a CREATE TABLE statement from the DataTable's columns and runs it. The table
        /// name is inserted without brackets, so the caller supplies it in its final form, such as
        /// the temp name #Source used below. Column names are escaped and bracketed. Nullability
        /// and identity seed and step carry over; keys, defaults and the MaxLength of string
        /// columns do not.
        /// </summary>
        public static void CreateTable(SqlConnection scConnection, string strTableName, DataTable dtTable)
        {
            string commandText = "CREATE TABLE " + strTableName + "(";

            checked
            {
                int num = dtTable.Columns.Count - 1;
                for (int i = 0; i <= num; i++)
                {
                    commandText = commandText + "\n [" + EscapeSqlIdentifier(dtTable.Columns[i].ColumnName) + "] ";
                    // Types are matched on their full CLR name. String columns always become
                    // nvarchar(max). Any unlisted type, such as Double or byte[], falls back to
                    // nvarchar sized by MaxLength, where -1, the DataColumn default, means max.
                    string a = dtTable.Columns[i].DataType.ToString();
                    string text = a;
                    string a2 = text;
                    if (Operators.CompareString(a2, "System.Int32", false) == 0)
                    {
                        commandText += " int ";
                    }
                    else if (Operators.CompareString(a2, "System.Int64", false) == 0)
                    {
                        commandText += " bigint ";
                    }
                    else if (Operators.CompareString(a2, "System.Int16", false) == 0)
                    {
                        commandText += " smallint";
                    }
                    else if (Operators.CompareString(a2, "System.Byte", false) == 0)
                    {
                        commandText += " tinyint";
                    }
                    else if (Operators.CompareString(a2, "System.Decimal", false) == 0)
                    {
                        commandText += " decimal(28, 10) ";
                    }
                    else if (Operators.CompareString(a2, "System.DateTime", false) == 0)
                    {
                        commandText += " datetime2(7) ";
                    }
                    else if (Operators.CompareString(a2, "System.Boolean", false) == 0)
                    {
                        commandText += " bit ";
                    }
                    else if (Operators.CompareString(a2, "System.Guid", false) == 0)
                    {
                        commandText += " uniqueidentifier ";
                    }
                    else if (Operators.CompareString(a2, "System.String", false) == 0)
                    {
                        commandText += " nvarchar(max) ";
                    }
                    else
                    {
                        commandText += $" nvarchar({((dtTable.Columns[i].MaxLength == -1) ? "max" : dtTable.Columns[i].MaxLength.ToString())}) ";
                    }
                    if (dtTable.Columns[i].AutoIncrement)
                    {
                        // Example: an Int32 column named Id with AutoIncrement, seed 1, step 1 and
                        // AllowDBNull false produces [Id] int IDENTITY(1,1) NOT NULL.
                        commandText = commandText + " IDENTITY(" + dtTable.Columns[i].AutoIncrementSeed.ToString() + "," + dtTable.Columns[i].AutoIncrementStep.ToString() + ") ";
                    }
                    if (!dtTable.Columns[i].AllowDBNull)
                    {
                        commandText += " NOT NULL ";
                    }
                    commandText += ",";
                }

                // Removes the comma after the last column definition and closes the column list.
                commandText = commandText.Substring(0, commandText.Length - 1) + "\n)";
                using (SqlCommand sqlCommand = new SqlCommand(commandText, scConnection))
                {
                    sqlCommand.ExecuteNonQuery();
                }
            }
                
        }

        /// <summary>
        /// Drops the named table. Like CreateTable, it uses the name without brackets, and the
        /// server raises an error if the table does not exist.
        /// </summary>
        public static void DropTable(SqlConnection scConnection, string strTableName)
        {
            string commandText = "DROP TABLE " + strTableName + ";";
            using (SqlCommand sqlCommand = new SqlCommand(commandText, scConnection))
            {
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Streams all rows of dtInsert into an existing table with a timeout of 18000 seconds,
        /// which is five hours. Columns are mapped by name, so column order in the destination does
        /// not matter, but each DataTable column must exist there. The name is bracketed without
        /// escaping, so "#Source" becomes [#Source], which is still a session temp table.
        /// </summary>
        public static void BulkCopy(SqlConnection scConnection, string strDestTable, DataTable dtInsert)
        {
            using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection))
            {
                sqlBulkCopy.BulkCopyTimeout = 18000;
                sqlBulkCopy.DestinationTableName = "[" + strDestTable + "]";
                foreach (DataColumn dataColumn in (IEnumerable)dtInsert.Columns)
                {
                    sqlBulkCopy.ColumnMappings.Add(dataColumn.ColumnName, dataColumn.ColumnName);
                }
                sqlBulkCopy.WriteToServer(dtInsert);
            }
        }

        /// <summary>
        /// Issues one set-based UPDATE that copies astrFields from strSourceTable into strTable for
        /// rows that match on every key in arrIDs, and returns the affected row count. Both arrays
        /// need at least one entry because index 0 is read directly. Example: fields {Qty, Price}
        /// and key {Id} give UPDATE d SET d.[Qty] = s.[Qty], d.[Price] = s.[Price]FROM [T] d INNER
        /// JOIN [#Source] s ON d.[Id] = s.[Id];
        /// </summary>
        public static int UpdateFrom(SqlConnection scConnection, string strTable, string[] arrIDs, string[] astrFields, string strSourceTable)
        {
            int result = 0;
            string text = "UPDATE d ";
            text = text + "SET d.[" + EscapeSqlIdentifier(astrFields[0]) + "] = s.[" + EscapeSqlIdentifier(astrFields[0]) + "]";
            checked
            {
                int num = unchecked(astrFields.Length) - 1;
                for (int i = 1; i <= num; i++)
                {
                    text = text + ", d.[" + EscapeSqlIdentifier(astrFields[i]) + "] = s.[" + EscapeSqlIdentifier(astrFields[i]) + "]";
                }

                // The first key starts the ON clause, and the loop below adds each further key
                // with AND.
                text +=  $"FROM [{EscapeSqlIdentifier(strTable)}] d INNER JOIN [{EscapeSqlIdentifier(strSourceTable)}] s ON d.[{EscapeSqlIdentifier(arrIDs[0])}] = s.[{EscapeSqlIdentifier(arrIDs[0])}]";

                int num2 = unchecked(arrIDs.Length) - 1;
                for (int i = 1; i <= num2; i++)
                {
                    text = text + " AND d.[" + EscapeSqlIdentifier(arrIDs[i]) + "] = s.[" + EscapeSqlIdentifier(arrIDs[i]) + "]";
                }
                text += ";";

                using (var cmd = new SqlCommand(text, scConnection))
                {
                    cmd.CommandTimeout = 18000; // 5h
                    result = cmd.ExecuteNonQuery();
                }
                return result;
            }
        }

        /// <summary>
        /// Inserts all rows of strSourceTable into strTable in one statement. The OUTPUT clause
        /// returns the arrIDs columns of the new rows, one result row per inserted row, which Fill
        /// loads into a DataTable named after the target. Key columns left out of astrFields are
        /// filled by the server and come back in that result. The source name is used without
        /// brackets.
        /// </summary>
        public static DataTable InsertFrom(SqlConnection scConnection, string strTable, string[] arrIDs, string[] astrFields, string strSourceTable)
        {
            DataTable dataTable = new DataTable(strTable);
            string text = 
                $"INSERT INTO [{EscapeSqlIdentifier(strTable)}] ([" + string.Join("],[", astrFields.Select(f => EscapeSqlIdentifier(f))) + $"])" +
                $"OUTPUT [INSERTED].[" + string.Join("], [INSERTED].[", arrIDs.Select(f => EscapeSqlIdentifier(f))) + "]" +
                $" SELECT [" + string.Join("],[", astrFields.Select(f => EscapeSqlIdentifier(f))) + $"] FROM {strSourceTable};";
                
            using (SqlCommand sqlCommand = new SqlCommand(text, scConnection))
            {
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    sqlDataAdapter.Fill(dataTable);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Loads dtTable into the temp table #Source on the same connection, then updates
        /// strTableName from it by the key columns in arrIDs and returns the number of rows
        /// updated. By default only non-key columns are copied. blnIncludeID sends every column,
        /// keys included, so each key is set to its own value. The finally block drops #Source
        /// whether or not the update succeeds.
        /// </summary>
        public static int BulkUpdate(SqlConnection scConnection, string strTableName, string[] arrIDs, DataTable dtTable, bool blnIncludeID = false)
        {
            int result = 0;
            try
            {
                CreateTable(scConnection, "#Source", dtTable);
                BulkCopy(scConnection, "#Source", dtTable);
                // Contains on the string array compares ordinally, so names in arrIDs must match
                // dtTable's column names exactly, including letter case, to be excluded.
                string[] astrFields = (string[])(from dcCol in 
                                                     (from dcCol in dtTable.Columns.Cast<object>()
                                                      select (DataColumn)dcCol).Where<DataColumn>((DataColumn dcCol) => !arrIDs.Contains(dcCol.ColumnName))
                                                 select dcCol.ColumnName).ToArray<string>();

                if (blnIncludeID)
                {
                    // NewLateBinding reads ColumnName at run time; the result is the plain list of
                    // all column names.
                    astrFields = (string[])(from dcCol in dtTable.Columns.Cast<object>()
                                            select Conversions.ToString(NewLateBinding.LateGet(dcCol, null, "ColumnName", new object[0], null, null, null))).ToArray<string>();
                }
                result = UpdateFrom(scConnection, strTableName, arrIDs, astrFields, "#Source");
            }
            finally
            {

                DropTable(scConnection, "#Source");
            }
            return result;
        }

        /// <summary>
        /// Follows the same temp-table flow as BulkUpdate but ends in InsertFrom and returns the
        /// key values of the inserted rows. Without blnIncludeID the key columns are left out of
        /// the insert, so the server fills them. With it, the key values in dtTable are inserted as
        /// given.
        /// </summary>
        public static DataTable BulkInsert(SqlConnection scConnection, string strTableName, string[] arrIDs, DataTable dtTable, bool blnIncludeID = false)
        {
            var destTable = new DataTable(strTableName);
            try
            {
                CreateTable(scConnection, "#Source", dtTable);
                BulkCopy(scConnection, "#Source", dtTable);
                string[] columns = (string[])(from dcCol in dtTable.Columns.Cast<object>()
                                                 where !arrIDs.Contains(Conversions.ToString(NewLateBinding.LateGet(dcCol, null, "ColumnName", new object[0], null, null, null)))
                                                 select Conversions.ToString(NewLateBinding.LateGet(dcCol, null, "ColumnName", new object[0], null, null, null))).ToArray<string>();
                if (blnIncludeID)
                {
                    columns = (string[])(from dcCol in dtTable.Columns.Cast<object>()
                                            select Conversions.ToString(NewLateBinding.LateGet(dcCol, null, "ColumnName", new object[0], null, null, null))).ToArray<string>();
                }

                // Inserting the values from the #Source table into the destination table
                destTable = InsertFrom(scConnection, strTableName, arrIDs, columns, "#Source");
                // Returning inside the try still runs the finally, so #Source is dropped after the
                // keys are read.
                return destTable;
            }
            finally
            {
                DropTable(scConnection, "#Source");
            }
        }

        /// <summary>
        /// Returns the connection string typed as object. Server, database and timeout are
        /// concatenated as given, without quoting. For SQL authentication the credentials go
        /// through SqlConnectionStringBuilder, which quotes values that contain separators such as
        /// ';' and yields a fragment such as "User ID=u;Password=p". A null username or password
        /// becomes empty.
        /// </summary>
        public static object BuildConnectionString(bool blnUseWindowAuth, string strServerName, string strDBName, string strConnectionTimeout, string strUsername = "", string strUserPass = "")
        {
            string result = "";
            if (blnUseWindowAuth)
            {
                // Integrated Security signs in as the account running the process, and no username
                // or password is sent.
                result = "Data Source=" + strServerName + "; Initial Catalog=" + strDBName + "; Integrated Security=true;Connection Timeout=" + strConnectionTimeout;
            }
            else
            {
                SqlConnectionStringBuilder credentials = new SqlConnectionStringBuilder();
                credentials.UserID = strUsername ?? "";
                credentials.Password = strUserPass ?? "";
                result = "Data Source=" + strServerName + "; Initial Catalog=" + strDBName + "; " + credentials.ConnectionString + ";Connection Timeout=" + strConnectionTimeout;
            }
            return result;
        }

        /// <summary>
        /// Replaces DBNull with a boxed Int32 0 and returns anything else unchanged, including a
        /// null reference, which IsDBNull does not count as DBNull. DBNull from a decimal column
        /// therefore comes back as an int, which matters to callers that cast the result.
        /// </summary>
        public static object ConvertNullToZero(object objData)
        {
            try
            {
                object result;
                if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(objData)))
                {
                    result = 0;
                }
                else
                {
                    result = RuntimeHelpers.GetObjectValue(objData);
                }
                return result;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every occurrence of 23 punctuation characters, including quotes, brackets,
        /// slashes, operators and separators, using ordinal matching; letters, digits, spaces and
        /// other characters remain. Example: "A&amp;B/C [1]" becomes "ABC 1". The order of the
        /// removals does not change the result, because each character is removed outright.
        /// </summary>
        public static string RemoveInvChars(string strData)
        {
            string result;
            try
            {
                strData = Strings.Replace(strData, "'", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "&", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "?", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "~", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "@", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, ",", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "%", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "#", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "/", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "\\", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "|", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "*", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "[", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "]", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, ">", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "<", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "{", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "}", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "+", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "=", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, ";", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, ":", "", 1, -1, CompareMethod.Binary);
                strData = Strings.Replace(strData, "\"", "", 1, -1, CompareMethod.Binary);

                result = strData;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Splits on single spaces and takes the upper-cased first character of each non-empty
        /// piece, so runs of spaces add nothing: "sales  order note" gives "SON". Tabs and other
        /// whitespace do not separate words, and null input throws at Split.
        /// </summary>
        public static string GetTextInitials(string strText)
        {
            string result = "";
            string[] array = strText.Split(new char[]
            {
                ' '
            });

            checked
            {
                int k;
                for (int i = 0; i < array.Length; i = k + 1)
                {

                    string text = array[i];
                    if (text.Length > 0)
                    {
                        result += text[0].ToString().ToUpper();
                    }
                    // k holds the current index so that the loop header can advance i by one.
                    k = i;
                }
                return result;
            }
        }
        
        /// <summary>
        /// Turns plain text into one single-quoted formula string literal. Each apostrophe closes
        /// the literal and splices in Chr(39), and each line break becomes a Chr(10) &amp; Chr(13)
        /// join between literals. Example: "it's", a CRLF, then "ok" gives 'it' &amp; Chr(39) &amp;
        /// 's' &amp; Chr(10) &amp; Chr(13) &amp; 'ok'. Empty input gives ''.
        /// </summary>
        public static string TranslateStringToCRFormula(string strValue)
        {
            string result;
            string text = "'";
            try
            {
                int num = 0;
                string[] array = strValue.Split(new char[]
                {
                    '\n'
                });
                foreach (string str in array)
                {
                    string text2 = str;
                    // Splitting on LF leaves a CR at the end of each CRLF line. Trimming removes
                    // it, along with any other CR or LF at either end, but keeps spaces.
                    text2 = text2.Trim("\r\n".ToCharArray());
                    if (num > 0)
                    {
                        text += "' & Chr(10) & Chr(13) & '";
                    }
                    num = checked(num + 1);
                    text2 = text2.Replace("'", "' & Chr(39) & '");

                    text += text2;
                }
                text += "'";
                result = text;
            }
            catch (Exception projectError)
            {
                ProjectData.SetProjectError(projectError);
                Exception ex = projectError;
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Treats the week as Sunday through Saturday, following the DayOfWeek values 0 to 6, and
        /// shifts by their difference while keeping the time of day. Example: from a Wednesday (3),
        /// Monday (1) is 2 days back and Saturday (6) is 3 days ahead. Sunday always resolves to
        /// the same day or an earlier one.
        /// </summary>
        public static DateTime GetDateOfCurrentWeek(DateTime dtmCurrentDate, DayOfWeek day)
        {
            int num = (int)day;
            int num2 = (int)dtmCurrentDate.DayOfWeek;
            int num3 = num - num2;
            return dtmCurrentDate.AddDays((double)num3);
        }

        /// <summary>
        /// Treats the week as Monday through Sunday by moving Sunday from 0 to 7 on whichever side
        /// needs it, then adds 7 to reach the following week. Example: Wednesday to Monday is 1 - 3
        /// + 7 = 5 days, Wednesday to Sunday is 7 - 3 + 7 = 11, and Sunday to Monday is 1 - 7 + 7 =
        /// 1, the next day.
        /// </summary>
        public static DateTime GetDateOfNextWeek(DateTime dtmCurrentDate, DayOfWeek day)
        {
            int num = (int)day;
            int num2 = (int)dtmCurrentDate.DayOfWeek;
            if (day == DayOfWeek.Sunday)
            {
                // When both days are Sunday, neither side is remapped, and 0 - 0 + 7 gives exactly
                // one week ahead.
                if (dtmCurrentDate.DayOfWeek != DayOfWeek.Sunday)
                {
                    num = 7;
                }
            }
            else if (dtmCurrentDate.DayOfWeek == DayOfWeek.Sunday)
            {
                num2 = 7;
            }
            int num3 = num - num2 + 7;
            return dtmCurrentDate.AddDays((double)num3);
        }

        public static DateTime GetDateOfPreviousWeek(DateTime dtmCurrentDate, DayOfWeek day)
        {
            // A Sunday target or a Sunday current date is moved to 7, as in the next-week method.
            // Example: from a Wednesday to Monday is 1 - 3 - 7 = -9 days.
            int num = (int)day;
            int num2 = (int)dtmCurrentDate.DayOfWeek;
            // When both days are Sunday, neither side is remapped, and the result is exactly 7
            // days back.
            if (day == DayOfWeek.Sunday)
            {
                if (dtmCurrentDate.DayOfWeek != DayOfWeek.Sunday)
                {
                    num = 7;
                }
            }
            else if (dtmCurrentDate.DayOfWeek == DayOfWeek.Sunday)
            {
                num2 = 7;
            }
            int num3 = num - num2 - 7;
            return dtmCurrentDate.AddDays((double)num3);
        }

        /// <summary>
        /// Finds the first "PALLET NO" in the upper-cased note and reads the run of digits, commas
        /// and spaces that follows its "PALLET NO:" or "PALLET NOS:" label, stopping at the first
        /// other character. The run is split on commas, and each non-empty numeric piece is
        /// returned as a string. A note without the marker gives an empty list, and null input
        /// throws at ToUpper.
        /// </summary>
        public static List<string> GetPalletIDsFromOrderDetailNote(string strOrderDetailNote)
        {
            List<string> list = new List<string>();
            strOrderDetailNote = strOrderDetailNote.ToUpper();
            int num = Strings.InStr(strOrderDetailNote, "PALLET NO", CompareMethod.Binary);
            if (num > 0)
            {
                strOrderDetailNote = Strings.Mid(strOrderDetailNote, num);
                // Only the colon forms of the label are removed. With a label such as "PALLET NO
                // 12", the letters remain, so the scan below stops at once and finds nothing.
                strOrderDetailNote = Strings.Replace(strOrderDetailNote, "PALLET NO:", "", 1, -1, CompareMethod.Binary);
                strOrderDetailNote = Strings.Replace(strOrderDetailNote, "PALLET NOS:", "", 1, -1, CompareMethod.Binary);
                string text = strOrderDetailNote;
                strOrderDetailNote = "";

                checked
                {
                    int num2 = text.Length - 1;
                    for (int i = 0; i <= num2; i++)
                    {
                        // Example: " 101, 102 ,103 END" keeps "101,102,103"; spaces are skipped,
                        // and the E ends the scan.
                        if (Versioned.IsNumeric(text[i]))
                        {
                            strOrderDetailNote += Conversions.ToString(text[i]);
                        }
                        else if (Operators.CompareString(Conversions.ToString(text[i]), ",", false) == 0)
                        {
                            strOrderDetailNote += Conversions.ToString(text[i]);
                        }
                        else
                        {
                            if (Operators.CompareString(Conversions.ToString(text[i]), " ", false) == 0)
                            {
                                continue;
                            }
                            break;
                        }
                    }
                    // Doubled or trailing commas produce empty pieces, which the check below
                    // drops.
                    string[] array = Strings.Split(strOrderDetailNote, ",", -1, CompareMethod.Binary);
                    int num3 = unchecked(array.Length) - 1;
                    for (int j = 0; j <= num3; j++)
                    {
                        if (!string.IsNullOrEmpty(array[j]) && Versioned.IsNumeric(array[j]))
                        {
                            list.Add(array[j]);
                        }
                    }
                    return list;
                }
            }

            return list;
        }

        /// <summary>
        /// Deletes files in the TEMP directory whose full path contains "rpt" or ".tmp", and
        /// subdirectories whose path contains "rpt", matching case-sensitively. The test runs on
        /// the whole path, so the directory part counts as well. A failure to delete one entry,
        /// such as a file in use, is ignored and the loop moves on. An unset TEMP variable or any
        /// other error ends the method without a sign.
        /// </summary>
        public static void DeleteCrystalTempFiles()
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(Environment.GetEnvironmentVariable("TEMP"));
                // Returns early when TEMP holds no files, which also skips the subdirectory pass
                // even when subdirectories exist.
                if (!directoryInfo.EnumerateFiles().Any())
                {
                    return;
                }
                string[] files = Directory.GetFiles(Environment.GetEnvironmentVariable("TEMP"));

                checked
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        string text = files[i];
                        try
                        {
                            if (Strings.InStr(text, "rpt", CompareMethod.Binary) > 0 | Strings.InStr(text, ".tmp", CompareMethod.Binary) > 0)
                            {
                                File.Delete(text);
                            }
                        }
                        catch (Exception projectError)
                        {
                            ProjectData.SetProjectError(projectError);
                            ProjectData.ClearProjectError();
                        }
                    }
                    string[] directories = Directory.GetDirectories(Environment.GetEnvironmentVariable("TEMP"));
                    foreach (string text2 in directories)
                    {
                        try
                        {
                            if (Strings.InStr(text2, "rpt", CompareMethod.Binary) > 0)
                            {
                                // Directory.Delete without the recursive flag removes only empty
                                // directories; a non-empty one throws and is skipped by the catch.
                                Directory.Delete(text2);
                            }
                        }
                        catch (Exception projectError2)
                        {
                            ProjectData.SetProjectError(projectError2);
                            ProjectData.ClearProjectError();
                        }
                    }
                }
            }
            catch (Exception projectError3)
            {
                ProjectData.SetProjectError(projectError3);
                Exception ex = projectError3;
                ProjectData.ClearProjectError();
            }
        }
    }

}
