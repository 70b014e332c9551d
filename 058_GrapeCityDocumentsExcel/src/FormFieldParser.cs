/*
 * Builds a PDF form-field object from a JSON description. ParseFormField first escapes raw line
 * breaks inside quoted strings, parses the text with Newtonsoft's JObject, and creates the field
 * object from its "type" key through CreateFormField. It then copies each recognised key, matched
 * case-insensitively, onto that object. Keys common to all fields are read first; blocks guarded
 * by type tests then read the keys for text-like, checkbox, list, combo, radio, push-button and
 * signature fields. Helper methods turn nested objects into font, border, image-scaling and action
 * settings, and turn rgb(), rgba() and #hex strings into Color values.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Excel { internal class FormFieldParser {
        /// <summary>
        /// Returns a new field object filled from one JSON object; keys missing from the JSON leave
        /// the object's own defaults untouched. Every key lookup uses OrdinalIgnoreCase, so
        /// "ReadOnly" and "readonly" reach the same branch. Explicit casts such as (bool) and (int)
        /// on a JToken throw when the value can't be converted, and Enum.Parse throws on names
        /// outside the enum. In either case the whole call ends in an exception and no partly built
        /// field is returned.
        /// </summary>
        public ElementStyle ParseFormField(string json)
        {
            // Raw line feeds inside quoted strings become the two characters backslash and n
            // before parsing; line feeds between tokens are kept as they are.
            if (json != null)
            {
                //encoding json string
                json = EscapeNewlinesInStrings(json);
            }
            //parsing json string
            ElementStyle iPdfFormField;
            // JObject.Parse requires the top-level JSON to be an object; an array or a bare value
            // throws here.
            JObject jObject = JObject.Parse(json);
            // The "type" value picks the concrete class and is also reused further down as
            // FieldOptions.Unit, in its original letter case.
            JToken jToken = jObject.GetValue("type", StringComparison.OrdinalIgnoreCase);
            if (jToken == null)
            {
                throw new ArgumentException("Can't find form type in: " + json);
            }
            // CreateFormField lowercases the type before matching, so "CheckBox" and "checkbox"
            // give the same class; an empty or unknown name yields null and the throw below.
            iPdfFormField = this.CreateFormField(jToken.ToString());
            if (iPdfFormField == null)
            {
                throw new ArgumentException("Unsupported form type of: " + json);
            }
            // defaultValue and value follow the same three-way rule: a bool for an ElementBinding,
            // a list of strings for a ListOptions, and the value's text for any other field. For a
            // list the JSON must be an array or the parse throws. Each element is stored by its
            // ToString text, so [1, "b"] becomes the strings "1" and "b".
            JToken jToken2 = jObject.GetValue("defaultValue", StringComparison.OrdinalIgnoreCase);
            if (jToken2 != null)
            {
                if (iPdfFormField is ElementBinding)
                {
                    // The explicit bool cast throws when the JSON value can't be converted to a
                    // boolean, for example an object or an array.
                    iPdfFormField.Content = (bool)jToken2;
                }
                else if (iPdfFormField is ListOptions)
                {
                    JArray jArray = jToken2 as JArray;
                    if (jArray == null)
                    {
                        throw new ArgumentException("Invalid value type of 'DefaultValue' in: " + json + ". It should be a JSON array.");
                    }
                    List<string> list = new List<string>();
                    foreach (JToken jToken3 in jArray)
                    {
                        if (jToken3 != null)
                        {
                            list.Add(jToken3.ToString());
                        }
                    }
                    iPdfFormField.Content = list;
                }
                else
                {
                    iPdfFormField.Content = jToken2.ToString();
                }
            }
            // Same conversion as defaultValue above, but the result goes to AltContent instead of
            // Content.
            JToken jToken4 = jObject.GetValue("value", StringComparison.OrdinalIgnoreCase);
            if (jToken4 != null)
            {
                if (iPdfFormField is ElementBinding)
                {
                    iPdfFormField.AltContent = (bool)jToken4;
                }
                else if (iPdfFormField is ListOptions)
                {
                    JArray jArray2 = jToken4 as JArray;
                    if (jArray2 == null)
                    {
                        throw new ArgumentException("Invalid value type of 'Value' in: " + json + ". It should be a JSON array.");
                    }
                    List<string> list2 = new List<string>();
                    foreach (JToken jToken5 in jArray2)
                    {
                        if (jToken5 != null)
                        {
                            list2.Add(jToken5.ToString());
                        }
                    }
                    iPdfFormField.AltContent = list2;
                }
                else
                {
                    iPdfFormField.AltContent = jToken4.ToString();
                }
            }
            // From here on each key is optional; when it is present its value is converted and
            // written to the property named on the assignment line.
            JToken jToken6 = jObject.GetValue("required", StringComparison.OrdinalIgnoreCase);
            if (jToken6 != null)
            {
                iPdfFormField.Visible = (bool)jToken6;
            }
            JToken jToken7 = jObject.GetValue("readOnly", StringComparison.OrdinalIgnoreCase);
            if (jToken7 != null)
            {
                iPdfFormField.Enabled = (bool)jToken7;
            }
            JToken jToken8 = jObject.GetValue("locked", StringComparison.OrdinalIgnoreCase);
            if (jToken8 != null)
            {
                iPdfFormField.Locked = (bool)jToken8;
            }
            // name and alternateName are stored as the value's text, so a JSON number 7 becomes
            // the string "7".
            JToken jToken9 = jObject.GetValue("name", StringComparison.OrdinalIgnoreCase);
            if (jToken9 != null)
            {
                iPdfFormField.Name = jToken9.ToString();
            }
            JToken jToken10 = jObject.GetValue("alternateName", StringComparison.OrdinalIgnoreCase);
            if (jToken10 != null)
            {
                iPdfFormField.Tooltip = jToken10.ToString();
            }
            // font and border must be JSON objects or the helpers throw. The helpers write into
            // the Fill and Outline objects the field already holds instead of replacing them, so
            // sub-keys the JSON leaves out keep their existing values.
            JToken jToken11 = jObject.GetValue("font", StringComparison.OrdinalIgnoreCase);
            if (jToken11 != null)
            {
                this.ParseFont(jToken11, iPdfFormField.Fill);
            }
            JToken jToken12 = jObject.GetValue("border", StringComparison.OrdinalIgnoreCase);
            if (jToken12 != null)
            {
                this.ParseBorder(jToken12, iPdfFormField.Outline);
            }
            // An empty color string makes ParseColor return null and leaves Color unchanged; any
            // other text must be an rgb(), rgba() or #hex form or ParseColor throws.
            JToken jToken13 = jObject.GetValue("backgroundcolor", StringComparison.OrdinalIgnoreCase);
            if (jToken13 != null)
            {
                Color? color;
                color = ParseColor(jToken13.ToString());
                if (color != null)
                {
                    iPdfFormField.Color = color.Value;
                }
            }
            JToken jToken14 = jObject.GetValue("printed", StringComparison.OrdinalIgnoreCase);
            if (jToken14 != null)
            {
                iPdfFormField.Printable = (bool)jToken14;
            }
            JToken jToken15 = jObject.GetValue("hidden", StringComparison.OrdinalIgnoreCase);
            if (jToken15 != null)
            {
                iPdfFormField.Editable = (bool)jToken15;
            }
            // Each event key takes a JSON object that ParseAction turns into a chain of actions.
            // When that object has no script, submit or reset property, ParseAction returns null
            // and null is stored in the slot.
            JToken jToken16 = jObject.GetValue("mouseUp", StringComparison.OrdinalIgnoreCase);
            if (jToken16 != null)
            {
                iPdfFormField.Actions.Hover = this.ParseAction(jToken16);
            }
            JToken jToken17 = jObject.GetValue("activate", StringComparison.OrdinalIgnoreCase);
            if (jToken17 != null)
            {
                iPdfFormField.Actions.Cancel = this.ParseAction(jToken17);
            }
            JToken jToken18 = jObject.GetValue("mouseDown", StringComparison.OrdinalIgnoreCase);
            if (jToken18 != null)
            {
                iPdfFormField.Actions.Click = this.ParseAction(jToken18);
            }
            JToken jToken19 = jObject.GetValue("mouseEnter", StringComparison.OrdinalIgnoreCase);
            if (jToken19 != null)
            {
                iPdfFormField.Actions.Open = this.ParseAction(jToken19);
            }
            JToken jToken20 = jObject.GetValue("mouseExit", StringComparison.OrdinalIgnoreCase);
            if (jToken20 != null)
            {
                iPdfFormField.Actions.Close = this.ParseAction(jToken20);
            }
            JToken jToken21 = jObject.GetValue("onFocus", StringComparison.OrdinalIgnoreCase);
            if (jToken21 != null)
            {
                iPdfFormField.Actions.Focus = this.ParseAction(jToken21);
            }
            JToken jToken22 = jObject.GetValue("onBlur", StringComparison.OrdinalIgnoreCase);
            if (jToken22 != null)
            {
                iPdfFormField.Actions.Blur = this.ParseAction(jToken22);
            }
            // Each of the four script keys replaces its slot with a fresh TextAction whose Value
            // is the key's raw text, so a JSON object given here would be stored as its serialised
            // JSON text.
            JToken jToken23 = jObject.GetValue("format", StringComparison.OrdinalIgnoreCase);
            if (jToken23 != null)
            {
                iPdfFormField.Left = new TextAction();
                iPdfFormField.Left.Value = jToken23.ToString();
            }
            JToken jToken24 = jObject.GetValue("validate", StringComparison.OrdinalIgnoreCase);
            if (jToken24 != null)
            {
                iPdfFormField.Top = new TextAction();
                iPdfFormField.Top.Value = jToken24.ToString();
            }
            JToken jToken25 = jObject.GetValue("calculate", StringComparison.OrdinalIgnoreCase);
            if (jToken25 != null)
            {
                iPdfFormField.Right = new TextAction();
                iPdfFormField.Right.Value = jToken25.ToString();
            }
            JToken jToken26 = jObject.GetValue("keystroke", StringComparison.OrdinalIgnoreCase);
            if (jToken26 != null)
            {
                iPdfFormField.Bottom = new TextAction();
                iPdfFormField.Bottom.Value = jToken26.ToString();
            }
            // Text-like types, which CreateFormField maps to FieldOptions, are handled in this
            // block together with the type-specific keys of the subclasses tested further down.
            if (iPdfFormField is FieldOptions)
            {
                // The raw type text, not lowercased, is stored as Unit, so JSON "Number" gives
                // "Number" here even though CreateFormField matched it as "number".
                FieldOptions fieldOptions = (FieldOptions)iPdfFormField;
                //on type option
                fieldOptions.Unit = jToken.ToString();
                JToken jToken27 = jObject.GetValue("combo", StringComparison.OrdinalIgnoreCase);
                if (jToken27 != null)
                {
                    fieldOptions.Multiline = (bool)jToken27;
                }
                JToken jToken28 = jObject.GetValue("password", StringComparison.OrdinalIgnoreCase);
                if (jToken28 != null)
                {
                    fieldOptions.Password = (bool)jToken28;
                }
                JToken jToken29 = jObject.GetValue("spellcheck", StringComparison.OrdinalIgnoreCase);
                if (jToken29 != null)
                {
                    fieldOptions.Checked = (bool)jToken29;
                }
                JToken jToken30 = jObject.GetValue("scrollable", StringComparison.OrdinalIgnoreCase);
                if (jToken30 != null)
                {
                    fieldOptions.Focusable = (bool)jToken30;
                }
                JToken jToken31 = jObject.GetValue("multiline", StringComparison.OrdinalIgnoreCase);
                if (jToken31 != null)
                {
                    fieldOptions.Selected = (bool)jToken31;
                }
                JToken jToken32 = jObject.GetValue("justification", StringComparison.OrdinalIgnoreCase);
                if (jToken32 != null)
                {
                    // Enum.Parse with ignoreCase set to true accepts any letter case of a
                    // TextAlignment2 member name, and also a numeric string; an unknown name
                    // throws ArgumentException.
                    fieldOptions.Border = (TextAlignment2)Enum.Parse(typeof(TextAlignment2), jToken32.ToString(), true);
                }
                //HTML option
                JToken jToken33 = jObject.GetValue("autocomplete", StringComparison.OrdinalIgnoreCase);
                if (jToken33 != null)
                {
                    fieldOptions.Label = jToken33.ToString();
                }
                JToken jToken34 = jObject.GetValue("autofocus", StringComparison.OrdinalIgnoreCase);
                if (jToken34 != null)
                {
                    fieldOptions.Required = (bool)jToken34;
                }
                JToken jToken35 = jObject.GetValue("disabled", StringComparison.OrdinalIgnoreCase);
                if (jToken35 != null)
                {
                    fieldOptions.ReadOnly = (bool)jToken35;
                }
                JToken jToken36 = jObject.GetValue("placeholder", StringComparison.OrdinalIgnoreCase);
                if (jToken36 != null)
                {
                    fieldOptions.Placeholder = jToken36.ToString();
                }
                JToken jToken37 = jObject.GetValue("autoinit", StringComparison.OrdinalIgnoreCase);
                if (jToken37 != null)
                {
                    fieldOptions.Wrap = (bool)jToken37;
                }
                JToken jToken38 = jObject.GetValue("dataCharset", StringComparison.OrdinalIgnoreCase);
                if (jToken38 != null)
                {
                    fieldOptions.Prefix = jToken38.ToString();
                }
                JToken jToken39 = jObject.GetValue("dataValidExample", StringComparison.OrdinalIgnoreCase);
                if (jToken39 != null)
                {
                    fieldOptions.Suffix = jToken39.ToString();
                }
                JToken jToken40 = jObject.GetValue("maxlength", StringComparison.OrdinalIgnoreCase);
                if (jToken40 != null)
                {
                    // The int casts throw when the value can't be converted to an int, such as a
                    // non-numeric string.
                    fieldOptions.Rows = (int)jToken40;
                }
                JToken jToken41 = jObject.GetValue("minlength", StringComparison.OrdinalIgnoreCase);
                if (jToken41 != null)
                {
                    fieldOptions.Columns = (int)jToken41;
                }
                // max, min and pattern are stored as text whatever their JSON type, so 5 and "5"
                // both give "5".
                JToken jToken42 = jObject.GetValue("max", StringComparison.OrdinalIgnoreCase);
                if (jToken42 != null)
                {
                    fieldOptions.Content = jToken42.ToString();
                }
                JToken jToken43 = jObject.GetValue("min", StringComparison.OrdinalIgnoreCase);
                if (jToken43 != null)
                {
                    fieldOptions.Title = jToken43.ToString();
                }
                JToken jToken44 = jObject.GetValue("pattern", StringComparison.OrdinalIgnoreCase);
                if (jToken44 != null)
                {
                    fieldOptions.Description = jToken44.ToString();
                }
                JToken jToken45 = jObject.GetValue("validationmessage", StringComparison.OrdinalIgnoreCase);
                if (jToken45 != null)
                {
                    fieldOptions.Footer = jToken45.ToString();
                }
                JToken jToken46 = jObject.GetValue("validateoninput", StringComparison.OrdinalIgnoreCase);
                if (jToken46 != null)
                {
                    fieldOptions.Compact = (bool)jToken46;
                }
                // These checks sit inside the FieldOptions block, so the date/time, email and url
                // keys are read only when the object is also a FieldOptions. The else-if chain
                // applies at most one of them.
                if (iPdfFormField is IndexOptions)
                {
                    // Same instance as fieldOptions, viewed as IndexOptions; step is read as an
                    // int.
                    IndexOptions indexOptions = (IndexOptions)fieldOptions;
                    //timefield option
                    JToken jToken47 = jObject.GetValue("step", StringComparison.OrdinalIgnoreCase);
                    if (jToken47 != null)
                    {
                        indexOptions.Label = (int)jToken47;
                    }
                }
                else if (iPdfFormField is PaddingOptions)
                {
                    PaddingOptions paddingOptions = (PaddingOptions)fieldOptions;
                    //emailfield option
                    JToken jToken48 = jObject.GetValue("multiple", StringComparison.OrdinalIgnoreCase);
                    if (jToken48 != null)
                    {
                        paddingOptions.Label = (bool)jToken48;
                    }
                    // size is read here for the email branch and again for the url branch below;
                    // the else-if chain guarantees that only one of the two reads runs.
                    JToken jToken49 = jObject.GetValue("size", StringComparison.OrdinalIgnoreCase);
                    if (jToken49 != null)
                    {
                        paddingOptions.Required = (int)jToken49;
                    }
                }
                else if (iPdfFormField is WidthOptions)
                {
                    //urlfield option
                    WidthOptions widthOptions = (WidthOptions)fieldOptions;
                    JToken jToken50 = jObject.GetValue("size", StringComparison.OrdinalIgnoreCase);
                    if (jToken50 != null)
                    {
                        widthOptions.Label = (int)jToken50;
                    }
                }
            }
            if (iPdfFormField is ElementBinding)
            {
                //checkbox option
                ElementBinding elementBinding = iPdfFormField as ElementBinding;
                JToken jToken51 = jObject.GetValue("checkStyle", StringComparison.OrdinalIgnoreCase);
                if (jToken51 != null)
                {
                    elementBinding.Format = (CheckMarkStyle)Enum.Parse(typeof(CheckMarkStyle), jToken51.ToString(), true);
                }
            }
            // These blocks are separate ifs rather than else-ifs, so an object that passes several
            // type tests collects the keys of each. defaultValue and value above have already been
            // turned into string lists for any ListOptions.
            if (iPdfFormField is ListOptions)
            {
                ListOptions listOptions = (iPdfFormField as ListOptions);
                JToken jToken52 = jObject.GetValue("selectedIndex", StringComparison.OrdinalIgnoreCase);
                if (jToken52 != null)
                {
                    listOptions.Count = (int)jToken52;
                }
                JToken jToken53 = jObject.GetValue("sort", StringComparison.OrdinalIgnoreCase);
                if (jToken53 != null)
                {
                    listOptions.Sorted = (bool)jToken53;
                }
                JToken jToken54 = jObject.GetValue("commitOnSelChange", StringComparison.OrdinalIgnoreCase);
                if (jToken54 != null)
                {
                    listOptions.Distinct = (bool)jToken54;
                }
                JToken jToken55 = jObject.GetValue("spellCheck", StringComparison.OrdinalIgnoreCase);
                if (jToken55 != null)
                {
                    listOptions.Ordered = (bool)jToken55;
                }
                // exportValue is used only when it is a JSON array; any other JSON type is skipped
                // without error. Each element goes through the explicit string cast. A nested
                // object or array makes that cast throw, and the failure is rethrown as an
                // ArgumentException that quotes the JSON and keeps the original as the inner
                // exception.
                JToken jToken56 = jObject.GetValue("exportValue", StringComparison.OrdinalIgnoreCase);
                if (jToken56 != null)
                {
                    JArray jArray3 = jToken56 as JArray;
                    if (jArray3 != null)
                    {
                        List<string> list3 = new List<string>();
                        try
                        {
                            foreach (JToken jToken57 in jArray3)
                            {
                                list3.Add((string)jToken57);
                            }
                        }
                        catch (Exception innerException)
                        {
                            throw new ArgumentException("Invalid value type of ExportValue in: " + json + ". It should be an string array.", innerException);
                        }
                        // Items is replaced only after every element has converted, so a failing
                        // element never reaches it.
                        listOptions.Items = list3.ToArray();
                    }
                }
            }
            if (iPdfFormField is IntArrayOptions)
            {
                IntArrayOptions intArrayOptions = (iPdfFormField as IntArrayOptions);
                // Unlike exportValue, a non-array selectedIndexes throws. Each element must
                // convert to int: [0, 2] gives Count = {0, 2}, while ["a"] fails the cast and is
                // rethrown with the JSON in the message.
                JToken jToken58 = jObject.GetValue("selectedIndexes", StringComparison.OrdinalIgnoreCase);
                if (jToken58 != null)
                {
                    JArray jArray4 = jToken58 as JArray;
                    if (jArray4 == null)
                    {
                        throw new ArgumentException("Invalid value type of SelectedIndexes in: " + json + ". It should be a JSON array.");
                    }
                    List<int> list4 = new List<int>();
                    try
                    {
                        foreach (JToken jToken59 in jArray4)
                        {
                            list4.Add((int)jToken59);
                        }
                    }
                    catch (Exception innerException2)
                    {
                        throw new ArgumentException("Invalid value type of SelectedIndexes in: " + json + ". It should be an int array.", innerException2);
                    }
                    // Count is assigned only after the whole array has converted.
                    intArrayOptions.Count = list4.ToArray();
                }
                JToken jToken60 = jObject.GetValue("multiSelect", StringComparison.OrdinalIgnoreCase);
                if (jToken60 != null)
                {
                    intArrayOptions.Sorted = (bool)jToken60;
                }
            }
            // editable is read as a bool for combo-box fields.
            if (iPdfFormField is FlagOptions)
            {
                FlagOptions flagOptions = (iPdfFormField as FlagOptions);
                JToken jToken61 = jObject.GetValue("editable", StringComparison.OrdinalIgnoreCase);
                if (jToken61 != null)
                {
                    flagOptions.Count = (bool)jToken61;
                }
            }
            // Radio buttons always get a new BoundValue assigned to Binding, even when none of the
            // group keys are present, so any earlier binding on the object is replaced.
            if (iPdfFormField is LinkedElement)
            {
                LinkedElement linkedElement = iPdfFormField as LinkedElement;
                JToken jToken62 = jObject.GetValue("checkStyle", StringComparison.OrdinalIgnoreCase);
                if (jToken62 != null)
                {
                    linkedElement.Format = (CheckMarkStyle)Enum.Parse(typeof(CheckMarkStyle), jToken62.ToString(), true);
                }
                BoundValue boundValue = new BoundValue();
                linkedElement.Binding = boundValue;
                JToken jToken63 = jObject.GetValue("groupName", StringComparison.OrdinalIgnoreCase);
                if (jToken63 != null)
                {
                    boundValue.Name = jToken63.ToString();
                }
                JToken jToken64 = jObject.GetValue("radiosInUnison", StringComparison.OrdinalIgnoreCase);
                if (jToken64 != null)
                {
                    // Set only when radiosInUnison appears, wrapped as a non-null bool?.
                    boundValue.IsDefault = new bool?((bool)jToken64);
                }
                JToken jToken65 = jObject.GetValue("checkedChoice", StringComparison.OrdinalIgnoreCase);
                if (jToken65 != null)
                {
                    boundValue.Key = jToken65.ToString();
                }
                JToken jToken66 = jObject.GetValue("defaultCheckedChoice", StringComparison.OrdinalIgnoreCase);
                if (jToken66 != null)
                {
                    boundValue.Path = jToken66.ToString();
                }
            }
            // Push-button keys write through the field's existing Palette and its DownAppearance
            // and RolloverAppearance objects; none of these objects is created here.
            if (iPdfFormField is ColorScheme)
            {
                ColorScheme colorScheme = iPdfFormField as ColorScheme;
                JToken jToken67 = jObject.GetValue("highlighting", StringComparison.OrdinalIgnoreCase);
                if (jToken67 != null)
                {
                    colorScheme.Mode = (ButtonAppearance)Enum.Parse(typeof(ButtonAppearance), jToken67.ToString(), true);
                }
                JToken jToken68 = jObject.GetValue("caption", StringComparison.OrdinalIgnoreCase);
                if (jToken68 != null)
                {
                    colorScheme.Palette.Caption = jToken68.ToString();
                }
                JToken jToken69 = jObject.GetValue("image", StringComparison.OrdinalIgnoreCase);
                if (jToken69 != null)
                {
                    // ParseImageData returns null for text that isn't valid Base64, so a bad image
                    // string leaves null in the slot instead of throwing.
                    colorScheme.Palette.Image = this.ParseImageData(jToken69.ToString());
                }
                JToken jToken70 = jObject.GetValue("captionImageRelation", StringComparison.OrdinalIgnoreCase);
                if (jToken70 != null)
                {
                    colorScheme.Palette.CaptionImageRelation = (ButtonCaptionLayout)Enum.Parse(typeof(ButtonCaptionLayout), jToken70.ToString(), true);
                }
                JToken jToken71 = jObject.GetValue("downCaption", StringComparison.OrdinalIgnoreCase);
                if (jToken71 != null)
                {
                    colorScheme.Palette.DownAppearance.Caption = jToken71.ToString();
                }
                JToken jToken72 = jObject.GetValue("downImage", StringComparison.OrdinalIgnoreCase);
                if (jToken72 != null)
                {
                    colorScheme.Palette.DownAppearance.Image = this.ParseImageData(jToken72.ToString());
                }
                JToken jToken73 = jObject.GetValue("rolloverCaption", StringComparison.OrdinalIgnoreCase);
                if (jToken73 != null)
                {
                    colorScheme.Palette.RolloverAppearance.Caption = jToken73.ToString();
                }
                JToken jToken74 = jObject.GetValue("rolloverImage", StringComparison.OrdinalIgnoreCase);
                if (jToken74 != null)
                {
                    colorScheme.Palette.RolloverAppearance.Image = this.ParseImageData(jToken74.ToString());
                }
                // imageScale must be an object; ParseImageScale throws otherwise and writes into
                // the existing ImageScale object.
                JToken jToken75 = jObject.GetValue("imageScale", StringComparison.OrdinalIgnoreCase);
                if (jToken75 != null)
                {
                    this.ParseImageScale(jToken75, colorScheme.Palette.ImageScale);
                }
            }
            // Signature fields: lockType goes through Enum.Parse into ScopeFilter, ignoring case,
            // and fieldNames is added to Entries rather than replacing it.
            if (iPdfFormField is ListStyle)
            {
                ListStyle listStyle = iPdfFormField as ListStyle;
                JToken jToken76 = jObject.GetValue("lockType", StringComparison.OrdinalIgnoreCase);
                if (jToken76 != null)
                {
                    listStyle.Alignment = (ScopeFilter)Enum.Parse(typeof(ScopeFilter), jToken76.ToString(), true);
                }
                JToken jToken77 = jObject.GetValue("fieldNames", StringComparison.OrdinalIgnoreCase);
                if (jToken77 != null)
                {
                    // fieldNames must be an array or the parse throws; the text of each element is
                    // added in array order.
                    JArray jArray5 = jToken77 as JArray;
                    if (jArray5 == null)
                    {
                        throw new ArgumentException("Invalid value type of 'FieldNames' in: " + json + ". It should be a JSON array.");
                    }
                    foreach (JToken jToken78 in jArray5)
                    {
                        if (jToken78 != null)
                        {
                            listStyle.Entries.Add(jToken78.ToString());
                        }
                    }
                }
                // The lookup ignores case, so the capital L here has no effect on matching.
                JToken jToken79 = jObject.GetValue("LockedFields", StringComparison.OrdinalIgnoreCase);
                if (jToken79 != null)
                {
                    listStyle.Wrapped = (bool)jToken79;
                }
            }
            // The instance created by CreateFormField is returned, now filled in.
            return iPdfFormField;
        }
        /// <summary>
        /// Converts an event object such as {"script": "...", "submit": {...}} into a linked list
        /// of actions. Property names are lowercased and compared with script, submit and reset;
        /// any other name is skipped without error. Actions are created in JSON property order and
        /// then chained through Next, so the caller receives only the head. A token that is not a
        /// JSON object throws before anything is built.
        /// </summary>
        private ActionBase2 ParseAction(JToken token)
        {
            JObject jobject = token as JObject;
            if (!(token is JObject))
            {
                throw new ArgumentException("Parsing error on PDF form 'Field Action' property.");
            }
            // Actions are collected first and linked afterwards, so the chain is built in one pass
            // over the finished list.
            List<ActionBase2> list = new List<ActionBase2>();
            foreach (JProperty jproperty in jobject.Properties())
            {
                if (jproperty.Name != null && jproperty.Value != null)
                {
                    // Lowercasing makes property names case-insensitive. Two recognised properties
                    // give two chained actions: {"script": ..., "reset": ...} yields a TextAction
                    // whose Next is a ResetFormAction.
                    string text = jproperty.Name.ToLowerInvariant();
                    if ("script".Equals(text))
                    {
                        // The property's text becomes the script; a non-string value is stored as
                        // its JSON text.
                        TextAction textAction = new TextAction();
                        textAction.Value = jproperty.Value.ToString();
                        list.Add(textAction);
                    }
                    else if ("submit".Equals(text))
                    {
                        SubmitFormAction submitAction = new SubmitFormAction();
                        // submit accepts two shapes: a plain value, whose text becomes the Target,
                        // or an object with url, format and option keys. With the plain form no
                        // other submit setting is touched.
                        JObject jobject2 = jproperty.Value as JObject;
                        if (jobject2 == null)
                        {
                            submitAction.Target = jproperty.Value.ToString();
                        }
                        else
                        {
                            // url is optional; without it Target keeps the value the new action
                            // was created with.
                            JToken jtoken = jobject2.GetValue("url", StringComparison.OrdinalIgnoreCase);
                            if (jtoken != null)
                            {
                                submitAction.Target = jtoken.ToString();
                            }
                            JToken jtoken2 = jobject2.GetValue("format", StringComparison.OrdinalIgnoreCase);
                            JToken jtoken3;
                            if (jtoken2 != null)
                            {
                                string text2 = jtoken2.ToString();
                                // The text "HTML" is mapped directly to HtmlForm. Any other format
                                // text must name a FormFieldSubmitFormatType member, ignoring
                                // case, or Enum.Parse throws.
                                if ("HTML".Equals(text2, StringComparison.OrdinalIgnoreCase))
                                {
                                    submitAction.SubmitFormat = FormFieldSubmitFormatType.HtmlForm;
                                }
                                else
                                {
                                    submitAction.SubmitFormat = (FormFieldSubmitFormatType)Enum.Parse(typeof(FormFieldSubmitFormatType), text2, true);
                                }
                            }
                            jtoken3 = jobject2.GetValue("standardDateFormat", StringComparison.OrdinalIgnoreCase);
                            if (jtoken3 != null)
                            {
                                submitAction.IncludeHidden = (bool)jtoken3;
                            }
                            // This test runs after the format key has been applied. The two keys
                            // inside are read only when the JSON's format resolved to FDF, or when
                            // no format was given and SubmitFormat already held FDF on the new
                            // action. Moving the format step below this test would change which
                            // inputs are honoured.
                            if (submitAction.SubmitFormat == FormFieldSubmitFormatType.FDF)
                            {
                                JToken jtoken4 = jobject2.GetValue("includeAppendChanges", StringComparison.OrdinalIgnoreCase);
                                if (jtoken4 != null)
                                {
                                    submitAction.IncludeAttachments = (bool)jtoken4;
                                }
                                JToken jtoken5 = jobject2.GetValue("includeAnnotations", StringComparison.OrdinalIgnoreCase);
                                if (jtoken5 != null)
                                {
                                    submitAction.ExcludeEmpty = (bool)jtoken5;
                                }
                            }
                            // exclude and includeEmptyFields are read only inside this branch, so
                            // they are ignored when fieldNames is absent. A non-array fieldNames
                            // throws; each element is wrapped as a PdfString and added to Fields
                            // in order.
                            JToken jtoken6 = jobject2.GetValue("fieldNames", StringComparison.OrdinalIgnoreCase);
                            if (jtoken6 != null)
                            {
                                JArray jarray = jtoken6 as JArray;
                                if (jarray == null)
                                {
                                    throw new ArgumentException("Invalid value type of 'FieldNames'. It should be a JSON array.");
                                }
                                foreach (JToken jtoken7 in jarray)
                                {
                                    if (jtoken7 != null)
                                    {
                                        submitAction.Fields.Add(new PdfString(jtoken7.ToString()));
                                    }
                                }
                                JToken jtoken8 = jobject2.GetValue("exclude", StringComparison.OrdinalIgnoreCase);
                                if (jtoken8 != null)
                                {
                                    submitAction.Enabled = (bool)jtoken8;
                                }
                                JToken jtoken9 = jobject2.GetValue("includeEmptyFields", StringComparison.OrdinalIgnoreCase);
                                if (jtoken9 != null)
                                {
                                    submitAction.IncludeNotes = (bool)jtoken9;
                                }
                            }
                        }
                        // The submit action is added to the list whichever shape its value had.
                        list.Add(submitAction);
                    }
                    else if ("reset".Equals(text))
                    {
                        // Unlike submit, reset must be an object and must carry a fieldNames
                        // array; a plain value throws.
                        JObject jobject3 = jproperty.Value as JObject;
                        if (jobject3 == null)
                        {
                            throw new ArgumentException("Parsing error on PDF form 'Reset Action' property.");
                        }
                        ResetFormAction resetAction = new ResetFormAction();
                        // 'as JArray' yields null both when the key is missing and when it holds
                        // another type, so the single check below rejects both.
                        JArray jarray2 = jobject3.GetValue("fieldNames", StringComparison.OrdinalIgnoreCase) as JArray;
                        if (jarray2 == null)
                        {
                            throw new ArgumentException("Invalid value type of 'FieldNames'. It should be a JSON array.");
                        }
                        foreach (JToken jtoken10 in jarray2)
                        {
                            if (jtoken10 != null)
                            {
                                resetAction.Fields.Add(new PdfString(jtoken10.ToString()));
                            }
                        }
                        JToken jtoken11 = jobject3.GetValue("exclude", StringComparison.OrdinalIgnoreCase);
                        if (jtoken11 != null)
                        {
                            resetAction.Enabled = (bool)jtoken11;
                        }
                        list.Add(resetAction);
                    }
                }
            }
            // With no recognised property the list is empty and null is returned.
            ActionBase2 firstAction = null;
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count - 1; i++)
                {
                    // Each action's Next is set to the action after it, so the returned first action
                    // heads a chain in the order the properties appear in the JSON. The last
                    // action's Next is left unset, and with a single action the loop does not run.
                    list[i].Next = list[i + 1];
                }
                firstAction = list[0];
            }
            return firstAction;
        }
        /// <summary>
        /// Copies an imageScale object into the field's existing ImageScaling instance. mode is an
        /// AutoScaleMode name matched case-insensitively, and x and y are read as floats: {"x":
        /// 0.5} gives Position (0.5, 0). A non-object token throws before anything is written.
        /// </summary>
        private void ParseImageScale(JToken token, ImageScaling scaling)
        {
            JObject jobject = token as JObject;
            if (!(token is JObject))
            {
                throw new ArgumentException("Parsing error on PDF form 'ImageScale' property.");
            }
            JToken jtoken = jobject.GetValue("mode", StringComparison.OrdinalIgnoreCase);
            if (jtoken != null)
            {
                scaling.Mode = (AutoScaleMode)Enum.Parse(typeof(AutoScaleMode), jtoken.ToString(), true);
            }
            JToken jtoken2 = jobject.GetValue("proportional", StringComparison.OrdinalIgnoreCase);
            if (jtoken2 != null)
            {
                scaling.Proportional = (bool)jtoken2;
            }
            // Missing "x" or "y" stays 0. The point is always written to Position, even when the JSON
            // gives neither coordinate.
            PointF zero = PointF.Empty;
            JToken jtoken3 = jobject.GetValue("x", StringComparison.OrdinalIgnoreCase);
            if (jtoken3 != null)
            {
                zero.X = (float)jtoken3;
            }
            JToken jtoken4 = jobject.GetValue("y", StringComparison.OrdinalIgnoreCase);
            if (jtoken4 != null)
            {
                zero.Y = (float)jtoken4;
            }
            scaling.Position = zero;
            JToken jtoken5 = jobject.GetValue("ignoreBorder", StringComparison.OrdinalIgnoreCase);
            if (jtoken5 != null)
            {
                scaling.IgnoreBorder = (bool)jtoken5;
            }
        }
        /// <summary>
        /// Writes the keys present in a font object onto the given FieldFont; absent keys leave the
        /// font as it was. size is read as a double, color goes through ParseColor and is skipped
        /// when its text is empty, and bold and italic are bool casts. A non-object token throws
        /// before any property changes.
        /// </summary>
        private void ParseFont(JToken token, FieldFont font)
        {
            JObject jobject = token as JObject;
            if (!(token is JObject))
            {
                throw new ArgumentException("Parsing error on PDF form 'Font' property.");
            }
            JToken jtoken = jobject.GetValue("size", StringComparison.OrdinalIgnoreCase);
            if (jtoken != null)
            {
                font.FontSize = (double)jtoken;
            }
            JToken jtoken2 = jobject.GetValue("color", StringComparison.OrdinalIgnoreCase);
            if (jtoken2 != null)
            {
                Color? color = this.ParseColor(jtoken2.ToString());
                if (color != null)
                {
                    font.FontColor = color.Value;
                }
            }
            JToken jtoken3 = jobject.GetValue("name", StringComparison.OrdinalIgnoreCase);
            if (jtoken3 != null)
            {
                font.FontName = jtoken3.ToString();
            }
            JToken jtoken4 = jobject.GetValue("bold", StringComparison.OrdinalIgnoreCase);
            if (jtoken4 != null)
            {
                font.Bold = (bool)jtoken4;
            }
            JToken jtoken5 = jobject.GetValue("italic", StringComparison.OrdinalIgnoreCase);
            if (jtoken5 != null)
            {
                font.Italic = (bool)jtoken5;
            }
        }
        /// <summary>
        /// Follows the same pattern as ParseFont for a border object: width as a double, color
        /// through ParseColor, and style as a BorderLineStyle2 name matched ignoring case. A bad
        /// value throws partway through, so keys read before it may already have been written to
        /// the border.
        /// </summary>
        private void ParseBorder(JToken token, FieldBorder border)
        {
            JObject jobject = token as JObject;
            if (!(token is JObject))
            {
                throw new ArgumentException("Parsing error on PDF form 'Border' property.");
            }
            JToken jtoken = jobject.GetValue("width", StringComparison.OrdinalIgnoreCase);
            if (jtoken != null)
            {
                border.Width = (double)jtoken;
            }
            JToken jtoken2 = jobject.GetValue("color", StringComparison.OrdinalIgnoreCase);
            if (jtoken2 != null)
            {
                Color? color = this.ParseColor(jtoken2.ToString());
                if (color != null)
                {
                    border.Color = color.Value;
                }
            }
            JToken jtoken3 = jobject.GetValue("style", StringComparison.OrdinalIgnoreCase);
            if (jtoken3 != null)
            {
                border.Style = (BorderLineStyle2)Enum.Parse(typeof(BorderLineStyle2), jtoken3.ToString(), true);
            }
        }
        /// <summary>
        /// Accepts rgb(r,g,b), rgba(r,g,b,a) or #hex text and returns a Color. Null or empty input
        /// returns null so callers can leave their color unchanged. Anything else throws with a
        /// resource message followed by the input text.
        /// </summary>
        private Color? ParseColor(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            int num = 0;
            // The input must begin with lowercase rgb and no leading space. " rgb(1,2,3)" or
            // "RGB(1,2,3)" fails this test, then fails the # test below, and throws.
            if (text.StartsWith("rgb", StringComparison.Ordinal))
            {
                // Removing rgba before rgb matters: in the other order "rgba(" would leave a stray
                // "a" in the first part. For "rgba(10, 20, 30, 0.5)" the split gives "10", " 20",
                // " 30" and " 0.5".
                string[] array = text.Trim().Replace("rgba", "").Replace("rgb", "").Replace("(", "").Replace(")", "").Split(new char[]
                {
                ','
                });
                // Exactly three or four parts are allowed, so "rgb(1,2)" or "rgb(1,2,3,4,5)"
                // throws.
                if (array.Length != 3 && array.Length != 4)
                {
                    throw new ArgumentException(Resources.ResourceStrings.ExceptionJsonInvalidColorString2 + text);
                }
                if (array.Length == 3)
                {
                    // Convert.ToInt32 accepts the spaces left by the split, but a non-integer such
                    // as "10.5" throws a FormatException.
                    num = Color2.f(Convert.ToInt32(array[0]), Convert.ToInt32(array[1]), Convert.ToInt32(array[2])).fl;
                }
                else
                {
                    // Alpha is parsed with the invariant culture, so a dot is the decimal
                    // separator whatever the machine's locale. Values above 1 are capped at 1
                    // before scaling: 0.5 gives (int)127.5 = 127, and 3 gives 255.
                    double num2 = Convert.ToDouble(array[3], CultureInfo.InvariantCulture);
                    if (num2 > 1.0)
                    {
                        num2 = 1.0;
                    }
                    num = Color2.d((int)(num2 * 255.0), Convert.ToInt32(array[0]), Convert.ToInt32(array[1]), Convert.ToInt32(array[2])).fl;
                }
            }
            else
            {
                // Text that doesn't start with rgb must start with #, and ParseHexColor does the
                // conversion.
                if (!text.StartsWith("#", StringComparison.Ordinal))
                {
                    throw new ArgumentException(Resources.ResourceStrings.ExceptionJsonInvalidColorString2 + text);
                }
                num = this.ParseHexColor(text);
            }
            return new Color?(Color.FromArgb(num));
        }
        /// <summary>
        /// Turns #rgb or #rrggbb text into an ARGB integer with the alpha byte forced to 255.
        /// "#1a2" is widened to "11aa22" = 0x11AA22, and OR-ing with -16777216, which is 0xFF000000
        /// as an int, gives 0xFF11AA22. The OR also overrides any alpha in an eight-digit string.
        /// Any length that parses as a uint is accepted, so "#12" yields 0xFF000012.
        /// </summary>
        public int ParseHexColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                string hex = text.Substring(1);
                // Only the three-digit form is widened by doubling each digit; other lengths are
                // parsed as given.
                if (hex.Length == 3)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(hex[0]);
                    stringBuilder.Append(hex[0]);
                    stringBuilder.Append(hex[1]);
                    stringBuilder.Append(hex[1]);
                    stringBuilder.Append(hex[2]);
                    stringBuilder.Append(hex[2]);
                    hex = stringBuilder.ToString();
                }
                uint num;
                // HexNumber accepts upper- or lowercase digits but rejects a 0x prefix, an empty
                // string and values too large for a uint; all of these fall through to the throw.
                if (uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num))
                {
                    return (int)num | -16777216;
                }
            }
            // Reached both when the # is missing and when the digits fail to parse.
            throw new ArgumentException(Resources.ResourceStrings.ExceptionInvalidArgument2 + text);
        }
        /// <summary>
        /// Maps the lowercased type name to a new field object; a null, empty or unrecognised name
        /// returns null so ParseFormField can report it. Several names share one class: seven
        /// text-like names give FieldOptions and four date/time names give IndexOptions. This
        /// method sets Content only for a checkbox, to false, so a checkbox without defaultValue
        /// still holds a bool there.
        /// </summary>
        private ElementStyle CreateFormField(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return null;
            }
            ElementStyle result = null;
            type = type.ToLowerInvariant();
            if ("checkbox".Equals(type))
            {
                result = new ElementBinding();
                result.Content = false;
            }
            else if (this.IsTextType(type))
            {
                result = new FieldOptions();
            }
            else if ("listbox".Equals(type))
            {
                result = new IntArrayOptions();
            }
            else if ("combobox".Equals(type))
            {
                result = new FlagOptions();
            }
            else if ("radiobutton".Equals(type))
            {
                result = new LinkedElement();
            }
            else if ("pushbutton".Equals(type))
            {
                result = new ColorScheme();
            }
            else if ("signature".Equals(type))
            {
                result = new ListStyle();
            }
            else if (this.IsDateTimeType(type))
            {
                result = new IndexOptions();
            }
            else if ("email".Equals(type))
            {
                result = new PaddingOptions();
            }
            else if ("url".Equals(type))
            {
                result = new WidthOptions();
            }
            return result;
        }
        /// <summary>
        /// Walks the text once and replaces each raw line feed inside a quoted string with
        /// backslash and n; for example a string value x, line feed, y becomes "x\ny". quote holds
        /// the opening quote character, or '\0' outside strings, so a single quote inside a
        /// double-quoted string doesn't end it. escaped records that the previous character was a
        /// backslash, so \" doesn't close the string.
        /// </summary>
        private static string EscapeNewlinesInStrings(string json)
        {
            StringBuilder sb = new StringBuilder(json.Length);
            char quote = '\0';
            bool escaped = false;
            foreach (char c in json)
            {
                if (quote != '\0')
                {
                    if (c == '\n')
                    {
                        sb.Append("\\n");
                        escaped = false;
                        continue;
                    }
                    if (escaped)
                    {
                        escaped = false;
                    }
                    else if (c == '\\')
                    {
                        escaped = true;
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                // Every character except an in-string line feed is appended here, quotes included,
                // so the output differs from the input only by those escapes.
                sb.Append(c);
            }
            return sb.ToString();
        }
        /// <summary>
        /// The comparisons are exact and case-sensitive; CreateFormField lowercases the type before
        /// calling, so the text passed in must already be lowercase.
        /// </summary>
        private bool IsTextType(string type)
        {
            return "text".Equals(type) || "textbox".Equals(type) || "string".Equals(type) || "password".Equals(type) || "number".Equals(type) || "tel".Equals(type) || "search".Equals(type);
        }
        /// <summary>
        /// Same exact, case-sensitive matching as IsTextType, for the four date and time names.
        /// </summary>
        private bool IsDateTimeType(string type)
        {
            return "date".Equals(type) || "time".Equals(type) || "month".Equals(type) || "week".Equals(type);
        }
        /// <summary>
        /// Decodes the Base64 part of an image string, taking everything after the last comma, so a
        /// prefix such as "data:image/png;base64," is dropped. With no comma, LastIndexOf returns
        /// -1 and the whole string is decoded. Any failure, such as invalid Base64, is swallowed
        /// and null is returned.
        /// </summary>
        private byte[] ParseImageData(string data)
        {
            byte[] result = null;
            try
            {
                int num = data.LastIndexOf(",", StringComparison.Ordinal);
                result = Convert.FromBase64String(data.Substring(num + 1));
            }
            catch (Exception)
            {
            }
            return result;
        }

    } }
