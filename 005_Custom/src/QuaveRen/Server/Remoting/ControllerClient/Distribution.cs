namespace QuaveRen.Server.Remoting.ControllerClient
{
	using System.Runtime.Serialization;
	using System;
	using System.Collections.Generic;

	#if (!SILVERLIGHT)

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="ResourceQuery", Namespace="http://www.datadynamics.com/quaveren.server/controller")]
	internal class ResourceQuery : object, System.Runtime.Serialization.IExtensibleDataObject
	{
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		private QuaveRen.Server.Remoting.ControllerClient.ResourceType TypeField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		internal QuaveRen.Server.Remoting.ControllerClient.ResourceType Type
		{
			get
			{
				return this.TypeField;
			}
			set
			{
				this.TypeField = value;
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="Resource", Namespace="http://www.datadynamics.com/quaveren.server/controller")]
	internal class Resource : object, System.Runtime.Serialization.IExtensibleDataObject
	{
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		private string IdentifierField;

		private System.Collections.Generic.Dictionary<string, string> MetaDataField;

		private QuaveRen.Server.Remoting.ControllerClient.ResourceType TypeField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		internal string Identifier
		{
			get
			{
				return this.IdentifierField;
			}
			set
			{
				this.IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		internal System.Collections.Generic.Dictionary<string, string> MetaData
		{
			get
			{
				return this.MetaDataField;
			}
			set
			{
				this.MetaDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		internal QuaveRen.Server.Remoting.ControllerClient.ResourceType Type
		{
			get
			{
				return this.TypeField;
			}
			set
			{
				this.TypeField = value;
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="ResourceIdentifier", Namespace="http://www.datadynamics.com/quaveren.server/controller")]
	internal class ResourceIdentifier : object, System.Runtime.Serialization.IExtensibleDataObject
	{
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		private QuaveRen.Server.Remoting.ControllerClient.ResourceType TypeField;

		private string ValueField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		internal QuaveRen.Server.Remoting.ControllerClient.ResourceType Type
		{
			get
			{
				return this.TypeField;
			}
			set
			{
				this.TypeField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		internal string Value
		{
			get
			{
				return this.ValueField;
			}
			set
			{
				this.ValueField = value;
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="Distribution", Namespace="http://www.datadynamics.com/quaveren.server/controller")]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(QuaveRen.Server.Remoting.ControllerClient.DistributionChain))]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(QuaveRen.Server.Remoting.ControllerClient.EMailDistribution))]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(QuaveRen.Server.Remoting.ControllerClient.FileShareDistribution))]
	internal class Distribution : object, System.Runtime.Serialization.IExtensibleDataObject
	{
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}
	}

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="ResourceType", Namespace="http://www.datadynamics.com/quaveren.server/controller")]
	internal enum ResourceType
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Model = 0,
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ModelVersion = 1,
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ModelDraft = 2,
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Report = 3,
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Theme = 4,
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Style = 5,
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Resource = 6,
	}

	#endif
}
