/*
 * Models report parameters as designer components and keeps a collection of them in step with a
 * report query and with the report layout XML. A Parameter holds a key, a prompt, a data type and
 * a default value that also seeds its current value. When the parameter is sited, its key follows
 * the site name. ParameterCollection registers user-defined parameters with the parent's designer
 * host. It also creates or updates query-created parameters by scanning query text for <%...%>
 * markers, and drops query-created ones that no longer appear there. Inserts and removals raise
 * Modified with a flag telling whether a query-created parameter was involved.
 */
namespace GrapeCity.QuaveRen.SectionReportModel
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Xml;
	using System.ComponentModel.Design;
	using GrapeCity.QuaveRen.Controls.Design;

	[ToolboxItem(false)]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ParameterDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[TypeConverter(typeof(ParameterTypeConverter))]
	[DefaultProperty("Value")]
	public class Parameter : IComponent, IDisposable, IPersistControl
	{
		/// <summary>
		/// Numeric values are written by Parameter.WriteXml. String is 0, so it is the default and
		/// is never written.
		/// </summary>
		public enum DataType
		{
			String,
			Date,
			Boolean,
		}

		private bool _disposed;
		private ISite _site;
		/// <summary>
		/// _defValue and _value start empty rather than null, so a fresh parameter still writes an
		/// empty DefaultValue attribute.
		/// </summary>
		private string _defValue = string.Empty;
		private DataType _dataType;
		private string _key;
		private string _value = string.Empty;
		private string _prompt;
		private object _tag;
		private bool _queryCreated;
		/// <summary>
		/// New parameters prompt by default, but ReadXml treats a missing PromptUser attribute as
		/// false.
		/// </summary>
		private bool _promptUser = true;

		public event EventHandler Disposed;

		ISite IComponent.Site
		{
			get => _site;
			set => _site = value;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Disposed is raised at most once; later calls only set the flag again. The bdisposing
		/// argument is not consulted.
		/// </summary>
		protected virtual void Dispose(bool bdisposing)
		{
			if (!_disposed && Disposed != null)
				Disposed(this, EventArgs.Empty);
			_disposed = true;
		}

		[Browsable(false)]
		[Category("Data")]
		[DescriptionRes("Desc_Parameter_Key")]
		public string Key
		{
			// When sited, the site name is copied into _key on every read, so a rename in the
			// designer shows up here.
			get
			{
				if (_site != null)
					_key = _site.Name;
				return _key;
			}
			// When sited, this rejects a name already held by another component in the same
			// container. It then renames the site only if the name differs. Unsited parameters
			// just store the value.
			set
			{
				if (_site != null)
				{
					//make sure this key isn't used by another control
					foreach(IComponent comp in _site.Container.Components)
					{
						if (comp != this && comp.Site != null && comp.Site.Name == value)
							throw new ReportException("Invalid Parameter Name: " + value + ".  Report component already exists with that name.");

					}
					if (_site.Name == null || _site.Name.CompareTo(value) != 0)
						_site.Name = value;
				}
				_key = value;
			}
		}

		[Category("Data")]
		[DescriptionRes("Desc_Parameter_Type")]
		public DataType Type
		{
			get => _dataType;
			set => _dataType = value;
		}

		[Category("Behavior")]
		[DescriptionRes("Desc_Parameter_Prompt")]
		public string Prompt
		{
			get => _prompt;
			set => _prompt = value;
		}

		[Category("Behavior")]
		[DescriptionRes("Desc_Parameter_PromptUser")]
		public bool PromptUser
		{
			get => _promptUser;
			set => _promptUser = value;
		}

		[Browsable(false)]
		[Category("Data")]
		[DescriptionRes("Desc_Parameter_Value")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Value
		{
			get => _value;
			set => _value = value;
		}

		[Category("Data")]
		[DescriptionRes("Desc_Parameter_DefaultValue")]
		public string DefaultValue
		{
			get => _defValue;
			// Setting the default also resets the current value. For example, DefaultValue = "x"
			// leaves Value == "x" until Value is set separately.
			set
			{
				_defValue = value;
				_value = value;
			}
		}

		[Browsable(false)]
		[DescriptionRes("Desc_Parameter_Tag")]
		public object Tag
		{
			get => _tag;
			set => _tag = value;
		}

		[Browsable(false)]
		[DescriptionRes("Desc_Parameter_QueryCreated")]
		public bool QueryCreated
		{
			get => _queryCreated;
			set => _queryCreated = value;
		}

		/// <summary>
		/// Clones the parameter.
		/// </summary>
		public Parameter Clone()
		{
			// The copy carries the same site and tag references, so a sited clone reports the
			// original's site name as its Key.
			return new Parameter
			{
				_dataType = _dataType,
				_defValue = _defValue,
				_key = _key,
				_prompt = _prompt,
				_tag = _tag,
				_value = _value,
				_queryCreated = _queryCreated,
				_promptUser = _promptUser,
				_site = _site
			};
		}

		#region XML

		/// <summary>
		/// Writes only non-default attributes: Key always, Prompt when non-empty, DefaultValue when
		/// non-null (even if empty), DataType when not String, and the two flags only when true.
		/// </summary>
		public bool WriteXml(XmlElement baseNode)
		{
			ARUtils.WriteStringAttr(baseNode, "Key", _key);
			if (!string.IsNullOrEmpty(_prompt))
				ARUtils.WriteStringAttr(baseNode, "Prompt", _prompt);
			if (_defValue != null)
				ARUtils.WriteStringAttr(baseNode, "DefaultValue", _defValue);
			if (_dataType != 0)
				ARUtils.WriteI4Attr(baseNode, "DataType", (int)_dataType);
			if (_queryCreated)
				ARUtils.WriteBoolAttr(baseNode, "QueryCreated", _queryCreated);
			if (_promptUser)
				ARUtils.WriteBoolAttr(baseNode, "PromptUser", _promptUser);
			return true;
		}

		/// <summary>
		/// Resets each field before reading, so an absent attribute yields its default. It returns
		/// false early, with other fields untouched, when Key is missing or empty. Fields are set
		/// directly, so a sited component's name is not changed.
		/// </summary>
		public bool ReadXml(XmlNode baseNode)
		{
			_key = string.Empty;
			XmlNames.ReadString(baseNode, "Key", ref _key);
			if (_key.Length == 0)
				return false;

			_prompt = string.Empty;
			XmlNames.ReadString(baseNode, "Prompt", ref _prompt);

			_defValue = null;
			var defaultValue = string.Empty;
			XmlNames.ReadString(baseNode, "DefaultValue", ref defaultValue);
			_defValue = defaultValue;
			// Like the DefaultValue setter, loading seeds the current value from the default.
			_value = defaultValue;

			_dataType = DataType.String;
			var valueType = 0;
			XmlNames.ReadInt32(baseNode, "DataType", ref valueType);
			_dataType = (DataType)valueType;

			_queryCreated = false;
			XmlNames.ReadBool(baseNode, "QueryCreated", ref _queryCreated);

			// An absent PromptUser means false here, which matches WriteXml omitting the attribute
			// when the flag is false.
			_promptUser = false;
			XmlNames.ReadBool(baseNode, "PromptUser", ref _promptUser);
			return true;
		}

		#endregion

		/// <summary>
		/// ToString
		/// </summary>
		public override string ToString()
		{
			// Returns _key directly, so unlike Key it does not refresh from the site name.
			return _key;
		}
	}

	/// <summary>
	/// The event that is fired when the ParameterCollection is modified.
	/// </summary>
	public class ParameterCollectionModifiedEventArgs : EventArgs
	{
		private readonly bool _queryCreatedModified;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterCollectionModifiedEventArgs"/> class.
		/// </summary>
		public ParameterCollectionModifiedEventArgs(bool queryCreatedModified)
		{
			_queryCreatedModified = queryCreatedModified;
		}

		/// <summary>
		/// Returns true if the ParameterCollection was modified because of query-created parameters
		/// </summary>
		public bool QueryCreatedModified => _queryCreatedModified;
	}

	/// <summary>
	/// Holds Parameter objects in CollectionBase.List. The insert and remove hooks below raise
	/// Modified, and removing a user-defined parameter also destroys its designer component.
	/// </summary>
	[Serializable]
	public class ParameterCollection : CollectionBase, IDisposable
	{
		/// <summary>
		/// Outcome of the last Parse call; each call sets it back to Success first.
		/// </summary>
		public enum ParseResultCode
		{
			Success,
			MissingCloseParam,
			MissingParamName,
		}

		private readonly IComponent _parent;
		internal bool _needsPrompt = true;
		private ParseResultCode _parseResult;
		internal bool _userPromptingComplete;
		private bool disposed;

		public event EventHandler Modified;
		public event EventHandler Loaded;
		public event EventHandler Cleared;

		public ParameterCollection(IComponent parent)
		{
			this._parent = parent;
			this._parseResult = ParseResultCode.Success;
			this._userPromptingComplete = false;
		}

		public ParseResultCode ParseResult => _parseResult;

		public Parameter this[int index] => List[index] as Parameter;

		public Parameter this[string key]
		{
			// Linear scan returning the first parameter whose Key compares equal with
			// string.CompareTo. It returns null when nothing matches, including when key is null.
			get
			{
				Parameter p;
				for (int i = 0, count = List.Count; i < count; i++)
				{
					p = List[i] as Parameter;
					if (p.Key != null && p.Key.CompareTo(key) == 0)
						return p;
				}
				return null;
			}
		}

		/// <summary>
		/// Only an unsited parameter is added, and only when the parent is itself sited. The host
		/// container sites it under its Key, and from then on the site name drives Key.
		/// </summary>
		private void RegisterParameterAsComponent(Parameter parameter)
		{
			if (((IComponent)parameter).Site == null && _parent != null && _parent.Site != null)
			{
				var host = (IDesignerHost)_parent.Site.GetService(typeof(IDesignerHost));
				host.Container.Add(parameter, parameter.Key);
			}
		}

		/// <summary>
		/// Query-created parameters stay out of the designer container. User-defined ones are
		/// registered before being appended.
		/// </summary>
		public int Add(Parameter parameter)
		{
			if (!parameter.QueryCreated)
				RegisterParameterAsComponent(parameter);
			return List.Add(parameter);
		}

		private void AddRangeInternal(IEnumerable parameters)
		{
			foreach (Parameter parameter in parameters)
				Add(parameter);
		}

		public void AddRange(Parameter[] parameters)
		{
			AddRangeInternal(parameters);
		}

		public void AddRange(ParameterCollection parameters)
		{
			AddRangeInternal(parameters);
		}

		public void Remove(Parameter parameter)
		{
			// Query-created parameters cannot be removed this way. Parse and ClearQueryCreated
			// remove them through List directly.
			if (parameter.QueryCreated)
				throw new ApplicationException(Resources.QueryCreateParameterCannotRemove);
			List.Remove(parameter);
		}

		public void Insert(int index, Parameter parameter)
		{
			List.Insert(index, parameter);
		}

		public bool Contains(Parameter parameter)
		{
			return List.Contains(parameter);
		}

		public int IndexOf(Parameter parameter)
		{
			return List.IndexOf(parameter);
		}

		public void ClearQueryCreated()
		{
			// Walks backwards so RemoveAt does not shift items not yet visited. Each removal
			// raises Modified through OnRemoveComplete, and one more Modified fires at the end
			// even when nothing was removed.
			for (int i = List.Count - 1; i > -1; i--)
			{
				if (((Parameter)List[i]).QueryCreated)
				{
					List.RemoveAt(i);
				}
			}
			Modified?.Invoke(this, new ParameterCollectionModifiedEventArgs(true));
		}

		internal void UpdateBoundFields(Section section)
		{
			// Only a DataField of the form "param:<key>" is handled; for example, "param:City"
			// splits into two parts. A DataField with a further colon splits into more parts and
			// is skipped. Date values go through DateTime.Parse, which uses the current culture
			// and throws on unparsable text.
			foreach (var control in section.Controls)
			{
				if (control is TextBox t && t.DataField != null && t.DataField.StartsWith("param:"))
				{
					var parts = t.DataField.Split(':');
					if (parts.Length == 2)
					{
						var p = this[parts[1]];
						if (p != null)
							switch (p.Type)
							{
								case Parameter.DataType.Date:
									t.Value = DateTime.Parse(p.Value);
									break;
								case Parameter.DataType.String:
								case Parameter.DataType.Boolean:
									t.Value = p.Value;
									break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds query-created parameters from &lt;%...%&gt; markers in the query text. A new
		/// key becomes a query-created parameter, and an existing key has its prompt, default and
		/// value overwritten. Query-created keys that no longer appear are removed. For example,
		/// &lt;%City|Pick a city|Paris|s|false%&gt; gives Key City, Prompt "Pick a city",
		/// DefaultValue and Value Paris, Type String and PromptUser false.
		/// </summary>
		internal void Parse(string query)
		{
			int startPosition, nextPosition;
			string key;
			nextPosition = 0;
			Parameter parameter;

			_parseResult = ParseResultCode.Success;

			// An empty query counts as success and leaves every parameter in place, including
			// query-created ones.
			if (string.IsNullOrEmpty(query))
				return;

			//fill query collection
			var queryCollection = new Hashtable();
			// Every query-created parameter starts as a removal candidate; keys found in the query
			// are struck off below.
			foreach (Parameter p in List)
			{
				if (p.QueryCreated)
					queryCollection.Add(p.Key, p);
			}

			startPosition = 0;
			while (startPosition != -1)
			{
				startPosition = query.IndexOf("<%");
				if (startPosition == -1) //not found
					break;
				// The query text is consumed as markers are read, so each IndexOf searches only
				// after the previous marker.
				query = query.Substring(startPosition + 2);
				int endPosition = query.IndexOf("%>");
				// An opening <% with no closing %> stops with MissingCloseParam. Parameters added
				// for earlier markers stay, and no stale ones are removed.
				if (endPosition == -1)
				{
					_parseResult = ParseResultCode.MissingCloseParam;
					return;
				}
				var paramsInQuery = query.Substring(0, endPosition);
				query = query.Substring(endPosition + 2);

				//split the matched param into its separate components
				//there are up to 5, in this order.  Only the key is mandatory. 
				//[key]|[prompt]|[default value]|[dataType]|[promptUser]
				string format = null, defaultValue = null;
				nextPosition = paramsInQuery.IndexOf('|');
				// A marker that begins with '|' has no key, so parsing stops with
				// MissingParamName.
				if (nextPosition == 0)
				{
					_parseResult = ParseResultCode.MissingParamName;
					return;
				}
				parameter = new Parameter();
				// With only a key, prompt and default stay null, and type and PromptUser keep
				// their Parameter defaults (String, true).
				if (nextPosition == -1)
				{
					key = paramsInQuery;
				}
				else
				{
					key = paramsInQuery.Substring(0, nextPosition);
					paramsInQuery = paramsInQuery.Substring(nextPosition + 1);
					nextPosition = paramsInQuery.IndexOf('|');
					if (nextPosition == -1)
					{
						format = paramsInQuery;
					}
					else
					{
						format = paramsInQuery.Substring(0, nextPosition);
						paramsInQuery = paramsInQuery.Substring(nextPosition + 1);
						nextPosition = paramsInQuery.IndexOf('|');
						if (nextPosition == -1)
						{
							defaultValue = paramsInQuery;
						}
						else
						{
							defaultValue = paramsInQuery.Substring(0, nextPosition);
							paramsInQuery = paramsInQuery.Substring(nextPosition + 1);

							//DataType - 'd' for date, 'b' for boolean, string otherwise
							parameter.Type = Parameter.DataType.String;
							// Only the first character matters, in either case, so "date" and "d"
							// both give Date. An empty field gives String.
							if (paramsInQuery.Length > 0)
							{
								if (paramsInQuery[0] == 'd' || paramsInQuery[0] == 'D')
									parameter.Type = Parameter.DataType.Date;
								else if (paramsInQuery[0] == 'b' || paramsInQuery[0] == 'B')
									parameter.Type = Parameter.DataType.Boolean;
							}

							//Prompt User?
							nextPosition = paramsInQuery.IndexOf('|');
							// The trimmed text goes to bool.Parse, which accepts only true or
							// false in any letter case. Anything else is ignored and PromptUser
							// stays true.
							if (nextPosition != -1)
							{
								paramsInQuery = paramsInQuery.Substring(nextPosition + 1);
								paramsInQuery = paramsInQuery.Trim();
								if (paramsInQuery.Length > 0)
								{
									try
									{
										parameter.PromptUser = bool.Parse(paramsInQuery);
									}
									catch (Exception)
									{
										// couldn't parse; keep the default value
									}
								}
							}
						}
					}
				}

				//populate a possibly new parameter
				parameter.Key = key;
				parameter.Prompt = format;
				parameter.DefaultValue = defaultValue;
				parameter.Value = defaultValue;

				// The lookup also covers user-defined parameters, so a marker naming one updates
				// that parameter instead of adding a second. Its Type and PromptUser are left as
				// they were.
				if (this[key] == null)
				{
					parameter.QueryCreated = true;
					Add(parameter);
				}
				else
				{
					var curRegParam = this[key];
					curRegParam.Prompt = format;
					curRegParam.DefaultValue = defaultValue;
					curRegParam.Value = defaultValue;
					if (queryCollection.ContainsKey(key))
						queryCollection.Remove(key);
				}
			}

			//remove old params no longer in the query
			if (queryCollection.Count > 0)
			{
				// Removes through List directly, bypassing Remove's guard against query-created
				// parameters. Each removal still raises Modified via OnRemoveComplete, and one
				// summary Modified follows.
				var enumerator = queryCollection.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (List.Contains(enumerator.Value))
						List.Remove(enumerator.Value);
				}
				Modified?.Invoke(this, new ParameterCollectionModifiedEventArgs(true));
			}
			_parseResult = ParseResultCode.Success;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			var param = value as Parameter;
			// Listeners see Modified first. Then, for a user-defined parameter whose parent is
			// sited, the host destroys its designer component.
			Modified?.Invoke(this, new ParameterCollectionModifiedEventArgs(param != null && param.QueryCreated));

			if (param != null && param.QueryCreated)
				return;

			if (_parent != null && _parent.Site != null)
				if (_parent.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
					host.DestroyComponent(value as IComponent);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			var param = value as Parameter;
			Modified?.Invoke(this, new ParameterCollectionModifiedEventArgs(param != null && param.QueryCreated));
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			//We don't need to remove the parameter components. That will happen when
			//the report component is destroyed.
			Cleared?.Invoke(this, EventArgs.Empty);
		}

		#region XML

		internal bool WriteXml(XmlDocument layoutDoc)
		{
			// Appends a Parameters element to the document root with one child per user-defined
			// parameter; query-created ones are omitted. The parent must be a SectionReport, since
			// its name check runs before each write.
			var parametersNode = layoutDoc.CreateElement("Parameters");
			layoutDoc.DocumentElement.AppendChild(parametersNode);
			for (int i = List.Count, j = 0; j < i; j++)
			{
				var param = (Parameter)List[j];
				if (!param.QueryCreated)
				{
					((SectionReport)_parent).VerifyReportComponentName(param);
					var paramNode = layoutDoc.CreateElement("Parameter");
					parametersNode.AppendChild(paramNode);
					param.WriteXml(paramNode);
				}
			}
			return true;
		}

		internal void FireLoadComplete()
		{
			Loaded?.Invoke(this, EventArgs.Empty);
		}

		internal bool NeedsPrompt { get => _needsPrompt; set => _needsPrompt = value; }

		internal bool ReadXml(XmlNode parametersNode)
		{
			IDesignerHost host = null;
			if (_parent != null && _parent.Site != null)
				host = _parent.Site.GetService(typeof (IDesignerHost)) as IDesignerHost;

			// List.Clear raises Cleared without destroying components. With a host, each parameter
			// is created through it, named by its Key when present, so it arrives sited.
			List.Clear();
			for (int i = parametersNode.ChildNodes.Count, j = 0; j < i; j++)
			{
				var paramNode = parametersNode.ChildNodes[j];
				string name = null;
				XmlNames.ReadString(paramNode, "Key", ref name);
				Parameter param;
				if (host != null)
				{
					if (name == null)
						param = (Parameter)host.CreateComponent(typeof(Parameter));
					else
						param = (Parameter)host.CreateComponent(typeof(Parameter), name);
				}
				else
					param = new Parameter();
				// The false result for a keyless entry is not checked, so that entry is still
				// added.
				param.ReadXml(paramNode);
				List.Add(param);
			}
			Loaded?.Invoke(this, EventArgs.Empty);
			return true;
		}

		#endregion

		//Should we prompt the user?
		public bool AtLeastOneNeedsPrompt()
		{
			// Returns true on the first parameter with PromptUser set, whether user-defined or
			// query-created. An empty collection gives false.
			foreach (Parameter p in List)
			{
				if (p.PromptUser)
					return true;
			}
			return false;
		}

		public bool AtLeastOneQueryCreated()
		{
			foreach(Parameter p in List)
			{
				if (p.QueryCreated)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Sets query created parameters to custom by changing PromptUser property.
		/// This function needed because nearly custom always parameters does not have
		/// PromptUser property in definition. And such parameters by default are
		/// PromptUser=true.
		/// </summary>
		public void SetParameterQueryAsCustom()
		{
			SetParameterQueryAsCustom(this);
		}

		internal void SetParameterQueryAsCustom(ParameterCollection parameterCollection)
		{
			foreach (Parameter p in List)
			{
				// Only query-created parameters whose trimmed key starts with "param:" are
				// processed. The text after the prefix, cut at the first '|', is looked up in
				// parameterCollection; for example, "param:City|x" looks up "City". PromptUser is
				// cleared either way, and any exception skips that parameter.
				if (!p.QueryCreated || p.Key.Trim().IndexOf("param:") != 0)
					continue;
				try
				{
					var fieldName = p.Key.Substring(6, p.Key.Length - 6);
					fieldName = fieldName.Split('|')[0];
					var param = parameterCollection[fieldName];
					if (param == null)
					{
						p.PromptUser = false;
						continue;
					}

					p.Prompt = param.Prompt;
					p.PromptUser = false;
					p.Type = param.Type;
					p.DefaultValue = param.DefaultValue;
					// Value is copied after DefaultValue because the DefaultValue setter
					// overwrites Value.
					p.Value = param.Value;
				}
				catch //just skip parameter
				{}
			}
		}

		#region IDisposable
		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Clears the list only once; List.Clear raises Cleared but leaves designer components
			// alone.
			if (disposing && !disposed)
			{
				List.Clear();
				disposed = true;
			}
		}
		#endregion

		internal void DestroyComponents()
		{
			// Destroys each parameter's designer component through the parent's host, starting
			// from the last. It does nothing when the list is empty or no host is reachable.
			var cnt = List.Count;
			if (cnt == 0)
				return;

			if (_parent == null || _parent.Site == null)
				return;

			if (!(_parent.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host))
				return;

			for (int i = (cnt - 1); i > -1; i--)
			{
				host.DestroyComponent(List[i] as Parameter);
			}
		}
	}

	/// <summary>
	/// Lets the designer show a parameter as its Key string; other conversions fall back to the
	/// base converter.
	/// </summary>
	public class ParameterTypeConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return (value as Parameter).Key;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// The event that is fired when a control is added, removed or fields are modified
	/// in a Section.
	/// </summary>
	public class ARControlEventArgs : EventArgs
	{
		private readonly ARControl _control;
		private readonly int _index;
		/// <summary>
		/// This constructor leaves Index at 0.
		/// </summary>
		public ARControlEventArgs(ARControl control)
		{
			_control = control;
		}

		internal ARControlEventArgs(ARControl control, int index)
		{
			this._control = control;
			this._index = index;
		}

		public ARControl Control => _control;
		public int Index => _index;
	}
}
