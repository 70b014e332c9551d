/*
 * Presents one workbook defined name through IName by pairing its stored definition with the name
 * collection that holds it. Reads come from the definition, while renames, formula changes and
 * removal are delegated to the collection, keyed by the current caption. A locked definition
 * refuses changes to its formula and comment and refuses deletion. JSON import and export go
 * through the workbook serializer for this single definition.
 */
using System;
using System.IO;
using System.Text;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  internal class DefinedName : IName
  {
    private readonly ViewState2 definition;
    private readonly INameCollection names;

    public DefinedName(ViewState2 definition, INameCollection names)
    {
      this.definition = definition;
      this.names = names;
    }

    public string Name
    {
      get
      {
        return this.definition.Caption;
      }
      set
      {
        // Assigning the unchanged name skips the collection call.
        if (value == this.definition.Caption)
          return;
        this.names.Rename(this.definition.Caption, value, false);
      }
    }

    public string RefersTo
    {
      get
      {
        // An equals sign is put in front of the text the collection returns; the only difference
        // from RefersToR1C1 is the false flag.
        return "=" + this.names.GetRefersTo(this.Name, false, FormulaFormat.General);
      }
      set
      {
        if (this.definition.Locked)
          throw new InvalidOperationException(ResourceStrings.ExceptionDefinedNameTableName2);
        this.names.SetRefersTo(this.Name, value, false, false);
      }
    }

    public string RefersToR1C1
    {
      get
      {
        return "=" + this.names.GetRefersTo(this.Name, true, FormulaFormat.General);
      }
      set
      {
        if (this.definition.Locked)
          throw new InvalidOperationException(ResourceStrings.ExceptionDefinedNameTableName2);
        this.names.SetRefersTo(this.Name, value, true, false);
      }
    }

    public string Comment
    {
      get
      {
        return this.definition.Description;
      }
      set
      {
        if (this.definition.Locked)
          throw new InvalidOperationException(ResourceStrings.ExceptionDefinedNameTableName2);
        this.definition.Description = value;
      }
    }

    public void Delete()
    {
      if (this.definition.Locked)
        throw new InvalidOperationException(ResourceStrings.ExceptionDefinedNameTableName2);
      // The definition is removed first and its caption is invalidated. A definition whose text
      // contains LAMBDA, in any letter case, also invalidates the lambda entry.
      this.names.RemoveItem(this.definition);
      this.names.Invalidate(this.definition.Caption);
      if (this.definition.Text.IndexOf("LAMBDA", StringComparison.OrdinalIgnoreCase) < 0)
        return;
      this.names.InvalidateLambda(this.definition.Caption);
    }

    public void FromJson(string json)
    {
      // The JSON text is encoded as UTF-8 and read into the existing definition; no new definition
      // is created.
      using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
      {
        Newtonsoft.Json.JsonTextReader jsonReader = new Newtonsoft.Json.JsonTextReader(new StreamReader((Stream) memoryStream));
        WorkbookJsonSerializer.ReadDefinedNameBody(this.definition, this.names, jsonReader);
      }
    }

    public string ToJson()
    {
      JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
      WorkbookJsonSerializer.WriteDefinedName(writer, this.definition, this.names);
      return writer.ToString();
    }
  }
}
