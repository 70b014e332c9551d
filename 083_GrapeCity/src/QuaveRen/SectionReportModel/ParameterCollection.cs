using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// This is a collection of parameters.
	/// Parameters are simple key-value pairs that will be passed 
	/// via the queries they are used in.
	/// </summary>
	[Serializable]
	public class ParameterCollection : CollectionBase, IDisposable
	{
		private readonly IComponent _parent;
	
		/// <summary>
		/// Event triggered when any parameter is added, removed, or 
		/// changed.
		/// </summary>
		public event EventHandler Modified;

		/// <summary>
		/// Event triggered when parameters are loaded from a RPX file.
		/// </summary>
		public event EventHandler Loaded;

		/// <summary>
		/// Event triggered when all parameters are removed from the 
		/// collection.
		/// </summary>
		public event EventHandler Cleared;

	

		/// <summary>
		/// Whether the collection needs to prompt the user for values.
		/// </summary>
		internal bool _needsPrompt = true;
		/// <summary>
		/// Result code of parsing the sql query and the parameter
		/// collection is initialized.
		/// </summary>
		private ParseResultCode _parseResult;
		/// <summary>Record whether the user has been prompted for 
		/// prompt parameters during design time.
		/// </summary>
		internal bool _userPromptingComplete;

		/// <summary>
		/// Whether this collection has already been disposed.
		/// </summary>
		private bool disposed;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterCollection"/> class.
		/// </summary>
		/// <param name="parent">The component owning this collection.</param>
		public ParameterCollection(IComponent parent)
		{
			_parent = parent;
			_parseResult = ParseResultCode.Success;
			_userPromptingComplete = false;
		}

		#endregion

		/// <summary>
		/// Result code for parsing the parameters out of the query
		/// string.
		/// </summary>
		public enum ParseResultCode{ 
            /// <summary>
            /// No error, successful operation.
            /// </summary>
		    Success = 0, 
            /// <summary>
            /// There is no closing parameter string sequence
            /// found while parsing the query string.
            /// </summary>
            MissingCloseParam = 1,
            /// <summary>
            /// There is no parameter name between the opening
            /// and closing parameter string sequences while 
            /// parsing the query string.
            /// </summary>
		    MissingParamName = 2
        };

		public ParseResultCode ParseResult
		{
			get { return _parseResult; }
		}

		#region Indexers
		/// <summary>
		/// Indexed property for collection.
		/// </summary>
		public Parameter this[int index]
		{
			get
			{
				return this.List[index] as Parameter;
			}
		}

		/// <summary>
		/// Access to collection parameter by key name.
		/// </summary>
		public Parameter this[string key]
		{
			get
			{
				Parameter param;
				int size = this.List.Count;

				for (int i = 0; i < size; i++)
				{
					param = this.List[i] as Parameter;
					if (param.Key != null && param.Key.CompareTo(key) == 0)
						return param;
				}
				
				return null;
			}
		}
		#endregion

		#region Register Parameter in design mode
		/// <summary>
		/// Register parameter as a component with the designer host if possible
		/// </summary>
		/// <param name="parameter">Parameter</param>
		private void RegisterParameterAsComponent(Parameter parameter)
		{
			if (parameter.Site == null && _parent != null && _parent.Site != null)
				((IDesignerHost)_parent.Site.GetService(typeof (IDesignerHost)))
                    .Container.Add(parameter, parameter.Key);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Add a parameter to the collection.
		/// </summary>
		/// <param name="parameter">Parameter to add</param>
		/// <returns>Number of items in Parameters collection</returns>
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

		/// <summary>
		/// Add an array of parameters to the collection.
		/// </summary>
		/// <param name="parameters">Array of parameters to add</param>
		public void AddRange(Parameter[] parameters)
		{
			AddRangeInternal(parameters);
		}

		/// <summary>
		/// Add another parameterCollection to this collection.
		/// </summary>
		/// <param name="parameters">parametersCollection to add</param>
		public void AddRange(ParameterCollection parameters)
		{
			AddRangeInternal(parameters);
		}

		/// <summary>
		/// Remove a parameter from the collection.
		/// </summary>
		/// <param name="parameter">Parameter to remove</param>
		public void Remove(Parameter parameter) 
		{
			if (parameter.QueryCreated)
				throw new ApplicationException(Resources.QueryCreateParameterCannotRemove);
			List.Remove(parameter);
		}

		/// <summary>
		/// Insert a parameter into the collection at a specific index.
		/// </summary>
		/// <param name="index">Index to insert the parameter into</param>
		/// <param name="parameter">Parameter to insert</param>
		public void Insert(int index, Parameter parameter) 
		{
			List.Insert(index, parameter);
		}

		/// <summary>
		/// Determine if the parameter is in the collection.
		/// </summary>
		/// <param name="parameter">Parameter to find</param>
		/// <returns>True if in Parameters collection, False if not</returns>
		public bool Contains(Parameter parameter)
		{
			return List.Contains(parameter);
		}

		/// <summary>
		/// Determine the index of the parameter.
		/// </summary>
		/// <param name="parameter">Parameter to find index for</param>
		/// <returns>Index in collection</returns>
		public int IndexOf(Parameter parameter)
		{
			return List.IndexOf(parameter);
		}


		/// <summary>
		/// Remove all parameters generated by using a query string.
		/// </summary>
		public void ClearQueryCreated()
		{
			int size = this.List.Count;
			for (int i = size - 1; i > -1; i--) 
			{
				Parameter parameter = (Parameter)this.List[i];
				if (parameter.QueryCreated) 
				{
					this.List.RemoveAt(i);
				}
			}

			if (Modified != null)
				Modified (this, new ParameterCollectionModifiedEventArgs(true));
		}

		/// <summary>
		/// Update the field references to parameters in Textboxes in
		/// our header and footer sections.
		/// </summary>
		/// <param name="section">Section to traverse controls</param>
		internal void UpdateBoundFields(Section section)
		{
			foreach (ARControl control in section.Controls)
			{
				if(control is TextBox textBox &&  textBox.DataField != null && textBox.DataField.StartsWith("param:")) 
				{
					string[] split; // Temporary array to hold parms
					split = textBox.DataField.Split(':');
					if (split.Length == 2)
					{
						Parameter p = this[split[1]];
						if (p != null)
							textBox.Value = p.Value;
					}
				}
			}
		}

		/// <summary>
		/// Parse a query looking for parameter fields that are enclosed
		/// within <%%>. This will step through the query and create
		/// parameters for anything it finds.
		/// </summary>
		/// <param name="query">Query to parse through</param>
		internal void Parse(string query)
		{
			_parseResult = ParseResultCode.Success;
			
			if (string.IsNullOrEmpty(query))
				return;

			int queryLength = query.Length;
			int index = 0;
			// We are going to clone our existing parms here and then
			// use that to look for ones we did NOT find.  We can then
			// remove those unused *query generated only* parameters.
			Hashtable tempParams = new Hashtable();
			foreach (Parameter parm in this.List)
				if (parm.QueryCreated)
					tempParams.Add(parm.Key, parm);

			while (index != -1)
			{
				// Search for left enclosing tag
				index = query.IndexOf("<%");
				if (index == -1) // No more left enclosing tags found
				{
					break;
				}
				
				// Remove any reference to left enclosing tag and beyond
				query = query.Substring(index + 2); // Length of tag
				
				// Find right enclosing tag
				int endIndex = query.IndexOf("%>");
				if (endIndex == -1) // Problem, no right enclosing tag found
				{
					// Produce error
					_parseResult = ParseResultCode.MissingCloseParam;
					return;
				}
				string parts = query.Substring(0, endIndex); // Get string between two
				query = query.Substring(endIndex + 2); // Get rest of string after last found
				
				Parameter parameter = new Parameter();
				
				// We have the 'meat' of the tag between the pair, time
				// to split the parts
				// format:  paramName|Prompt Variable|Default value
				// Process the very outer elements
				// These formats are allowed:
				//  thisParam
				//  thisParam|ReportingManager Requires this Value
				//  thisParam|ReportingManager Requires this Value|Sa mple
				string key = null;
				string prompt = null;
				string defaultValue = null;
				int index2 = parts.IndexOf('|');
				if (index2 == 0)
				{
					// No parameter name supplied, produce error
					_parseResult = ParseResultCode.MissingParamName;
					return;
				}
				if (index2 == -1)
					key = parts;
				else 
				{
					key = parts.Substring(0, index2); // get key
					parts = parts.Substring(index2 + 1); // Set to rest of string
					index2 = parts.IndexOf('|');

					if (index2 == -1)
						prompt = parts;
					else
					{
						prompt = parts.Substring(0, index2);
						parts = parts.Substring(index2 + 1);
						index2 = parts.IndexOf('|');

						if (index2 == -1)
							defaultValue = parts;
						else
						{
							// Another param is here, the data type.
							defaultValue = parts.Substring(0, index2);
							parts = parts.Substring(index2 + 1);
				
							parameter.Type = Parameter.DataType.String;
							if (parts.Length > 0)
								if (parts[0] == 'd' || parts[0] == 'D')
									parameter.Type = Parameter.DataType.Date;
								else if (parts[0] == 'b' || parts[0] == 'B')
									parameter.Type = Parameter.DataType.Boolean;
							// New feature allows specifying if a param should
							// be prompted for.
							index2 = parts.IndexOf('|');
							if (index2 != -1)
							{
								parts = parts.Substring(index2 + 1);
								parts = parts.Trim();
								if (parts.Length > 0)
									try
									{
										parameter.PromptUser = Boolean.Parse(parts);
									}
									catch(Exception)
									{
										// user didn't use 'True' or 'False',
										// fallback to default 
									}
							}
						}
					}
				}
				
				// Done getting deliniated parts, set to collection
				parameter.Key = key;
				parameter.Prompt = prompt;
				parameter.DefaultValue = defaultValue;
				parameter.Value = defaultValue;

				// See if this parameter was already in parameter collection
				if (this[key] == null)
				{
					parameter.QueryCreated = true;
					this.Add(parameter);
				}
				else
				{
					Parameter p = this[key];
					p.Prompt = prompt;
					p.DefaultValue = defaultValue;
					p.Value = defaultValue;
					if (tempParams.ContainsKey(key))
						tempParams.Remove(key);
				}
			}

			// Remove old/unused parms here and notify the world
			// that we have removed them from the parameter collection.
			if (tempParams.Count > 0)
			{
				IDictionaryEnumerator tempEnum = tempParams.GetEnumerator();
				while (tempEnum.MoveNext())
					if (this.List.Contains(tempEnum.Value))
						this.List.Remove(tempEnum.Value);
				if (Modified != null)
					Modified (this, new ParameterCollectionModifiedEventArgs(true));
			}

			_parseResult = ParseResultCode.Success;
		}

		#endregion

		#region Overloaded Methods

		/// <summary>
		/// Do cleanup after Parameter has been removed from collection.
		/// </summary>
		/// <param name="index">Zero-based index location of parameter</param>
		/// <param name="value">Value of parameter</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);

			Parameter param = value as Parameter;
			if (Modified != null)
				Modified (this, new ParameterCollectionModifiedEventArgs(
					param != null && param.QueryCreated));	
			// If a query created param, just bail out here
			// We don't want to screw up our Components collection
			if (param != null && param.QueryCreated)
				return;

			if (_parent != null && _parent.Site != null)
			{
				IDesignerHost designer = _parent.Site.GetService(typeof (IDesignerHost)) 
					as IDesignerHost;

				if (designer != null)
					designer.DestroyComponent(value as IComponent);
			}
		}

		/// <summary>
		/// Perform additional custom processes on an inserted item.
		/// </summary>
		/// <param name="index">Zero-based index location of insert</param>
		/// <param name="value">Value of Parameter to add</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			Parameter param = value as Parameter;
			if (Modified != null)
				Modified (this, new ParameterCollectionModifiedEventArgs(
					param != null && param.QueryCreated));
		}

		/// <summary>
		/// Perform additional custom processes when clearing the contents 
		/// of the CollectionBase instance.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete ();
			
			if (Cleared != null)
				Cleared (this, EventArgs.Empty);
		}
		#endregion
		#region Layout
		/// <summary>
		/// Write parameter collection to section report layout
		/// </summary>
		/// <param name="layoutDoc">Write to this XmlDocument</param>
		/// <returns>True if succeed</returns>
		internal bool WriteXml(System.Xml.XmlDocument layoutDoc)
		{
			// Create the root element
			System.Xml.XmlElement rootElem = layoutDoc.CreateElement("Parameters");
			layoutDoc.DocumentElement.AppendChild(rootElem);

			// Create elements for parameters
			for (int i = 0; i < List.Count; i++)
			{
				Parameter p = (Parameter)List[i];
				if (!p.QueryCreated)
				{
					((SectionReport)_parent).VerifyReportComponentName(p);

					// Create child element (parameter)
					System.Xml.XmlElement childElem = layoutDoc.CreateElement("Parameter");
					rootElem.AppendChild(childElem);

					p.WriteXml(childElem);
				}
			}

			return true;
		}

		internal void FireLoadComplete()
		{
			if (Loaded != null)
				Loaded (this, EventArgs.Empty);
		}
		/// <summary>
		/// Read parameter info from layout file
		/// </summary>
		/// <param name="parametersNode">parameters node</param>
		/// <returns>True if succeed</returns>
		internal bool ReadXml(System.Xml.XmlNode parametersNode)
		{
			Parameter newParameter;

			// Design host
			IDesignerHost designer = null;
			if (_parent != null && _parent.Site != null)
				designer = _parent.Site.GetService(typeof (IDesignerHost)) as IDesignerHost;

			// Clear list
			List.Clear();
			// Add parameters
			int nParameters = parametersNode.ChildNodes.Count;
			for (int iParam = 0; iParam < nParameters; iParam++)
			{
				System.Xml.XmlNode parameterNode = parametersNode.ChildNodes[iParam];

				// If a named parameter, keep the name
				string key = null;
				XmlNames.ReadString(parameterNode, "Key", ref key);

				// Add to collection

				if (designer != null)
				{
					// In design mode, add parameter after created with name
					if (key == null)
						newParameter = (Parameter)designer.CreateComponent(typeof(Parameter));
					else
						newParameter = (Parameter)designer.CreateComponent(typeof(Parameter), key);
				}
				else
					newParameter = new Parameter();
				// Initialize with layout info
				newParameter.ReadXml(parameterNode);

				List.Add(newParameter);
			}

			if (Loaded != null)
				Loaded (this, EventArgs.Empty);
            return true;
		}
		#endregion

		/// <summary>
		/// Determine if we have AT LEAST one parameter that needs
		/// the end user to be prompted for a value.
		/// </summary>
		/// <returns>True if one or more has PromptUser set to true.</returns>
		public bool AtLeastOneNeedsPrompt()
		{
			bool rc = false;
			foreach (Parameter parameter in this.List)
				if (parameter.PromptUser)
				{
					rc = true;
					break;
				}
			return rc;
		}

		/// <summary>
		/// Determine if we have AT LEAST one parameter that
		/// was created via a query.
		/// </summary>
		/// <returns>True if one or more has been created via
		/// a <%%> query</returns>
		public bool AtLeastOneQueryCreated()
		{
			bool rc = false;
			foreach (Parameter parameter in this.List)
				if (parameter.QueryCreated)
				{
					rc = true;
					break;
				}
			return rc;
		}

		/// <summary>
		/// For params that were created from a <%%> query, convert
		/// them from query params to custom params, and override
		/// any of the properties (Prompt, DataType, DefaultValue)
		/// from any corresponding parameter that is in the bound
		/// dataset/report object.
		/// </summary>
		public void SetParameterQueryAsCustom()
		{
			SetParameterQueryAsCustom(this);
		}
		/// <summary>
		/// For params that were created from a <%%> query, convert
		/// them from query params to custom params, and override
		/// any of the properties (Prompt, DataType, DefaultValue)
		/// from any corresponding parameters in the provided
		/// parametersCollection.
		/// </summary>
		internal void SetParameterQueryAsCustom(ParameterCollection parameterCollection)
		{
			foreach (Parameter parameter in this.List)
				if (parameter.QueryCreated  && parameter.Key.Trim().IndexOf(@"param:") == 0)
				{
					try
					{
						String matchingKey = parameter.Key.Substring(6, parameter.Key.Length-6);
						matchingKey = matchingKey.Split('|')[0];
						Parameter replacementParameter = parameterCollection[matchingKey];
						if(replacementParameter == null)
						{ parameter.PromptUser = false; continue; };
						parameter.Prompt = replacementParameter.Prompt;
						parameter.PromptUser = false;
						parameter.Type = replacementParameter.Type;
						parameter.DefaultValue = replacementParameter.DefaultValue;
						parameter.Value = replacementParameter.Value;
					}
					catch{}
				}
		}


		#region Dispose
		/// <summary>
		/// Release all resources used by this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Release allocated resources.
		/// </summary>
		/// <param name="disposing">
		///   <b>True</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing && !disposed)
			{
				List.Clear();
				this.disposed = true;
			}
		}

		internal void DestroyComponents()
		{
			// Only need to do something if there are actually params
			int size = List.Count;
			
			if (size == 0) 
				return;
			
			// Set up design host for destroying components
			if (_parent == null || _parent.Site == null)
				return;

			IDesignerHost designer = _parent.Site.GetService(typeof (IDesignerHost)) 
				as IDesignerHost;
			
			if (designer == null)
				return;

			for (int i = size-1; i > -1; i--)
				designer.DestroyComponent(this.List[i] as Parameter);
		}
		#endregion

        /// <summary>
        /// Gets and sets if the collection needs to prompt
        /// the user for any values to be displayed in the report.
        /// </summary>
        internal bool NeedsPrompt
        {
            set { _needsPrompt = value; }
            get { return _needsPrompt; }
        }
	}
}
