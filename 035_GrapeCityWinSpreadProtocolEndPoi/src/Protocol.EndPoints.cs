/*
 * Defines design-time editor endpoints and their request and response messages, all found through
 * MEF's ExportEndpoint attribute. Each endpoint supplies a Name string and factories that rebuild
 * its request and response from an IDataPipeReader. Each message class serializes its properties
 * by key through a pair of ReadProperties and WriteProperties overrides. Requests send the object
 * under edit as Instance. Most responses send back an IsCancelled flag and, only when it is false,
 * the Instance. In every class the reader has to consume exactly the keys the writer produced,
 * under the same conditions.
 */
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using System.Composition;

namespace GrapeCity.Win.Spread.Protocol.EndPoints
{
    /// <summary>
    /// Shared lets the composition container reuse a single endpoint instance, and this endpoint
    /// keeps no per-call state that would make that a problem.
    /// </summary>
    [Shared]
    [ExportEndpoint]
    public class ShowAboutEditorEndpoint : Endpoint<ShowAboutEditorRequest, ShowAboutEditorResponse>
    {
        /// <summary>
        /// This string identifies the endpoint's messages, so it has to stay identical wherever the
        /// endpoint is declared.
        /// </summary>
        public override string Name => "FarPoint.Win.AboutEditor/ShowAboutEditor";
        /// <summary>
        /// Both factories use the reader constructors, so incoming messages are filled from the
        /// pipe; the object-taking constructors are for the sending side.
        /// </summary>
        protected override ShowAboutEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowAboutEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowAboutEditorRequest : Request
    {
        public ShowAboutEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowAboutEditorRequest(object instance) => Instance = instance;

        /// <summary>
        /// Reads the same key WriteProperties writes, so a round trip restores Instance.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        /// <summary>
        /// With a private setter, Instance is assigned only by the sending constructor or by
        /// ReadProperties.
        /// </summary>
        public object Instance { get; private set; }
    }

    /// <summary>
    /// Adds no properties of its own, so this reply carries nothing beyond what Response.Empty
    /// carries; receiving it is the whole result.
    /// </summary>
    public class ShowAboutEditorResponse : Response.Empty
    {
        /// <summary>
        /// With a private parameterless constructor, senders can only obtain the shared Empty
        /// instance. The new modifier hides the base Empty so that callers get this derived type.
        /// </summary>
        private ShowAboutEditorResponse() { }

        public new static ShowAboutEditorResponse Empty { get; } = new();

        /// <summary>
        /// Used by ShowAboutEditorEndpoint.CreateResponse when the reply arrives.
        /// </summary>
        public ShowAboutEditorResponse(IDataPipeReader reader) : base(reader) { }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowBevelEditorEndpoint : Endpoint<ShowBevelEditorRequest, ShowBevelEditorResponse>
    {
        /// <summary>
        /// The Name segments differ between endpoints, so copying a class to make a new editor also
        /// means giving it its own string.
        /// </summary>
        public override string Name => "FarPoint.Win.Chart.Design.BevelEditor/ShowBevelEditor";
        protected override ShowBevelEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowBevelEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowBevelEditorRequest : Request
    {
        public ShowBevelEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowBevelEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        public object Instance { get; private set; }
    }

    /// <summary>
    /// IsCancelled gates Instance: when it is true, Instance is neither written nor read, so after
    /// a cancelled round trip Instance stays null on the receiving side.
    /// </summary>
    public class ShowBevelEditorResponse : Response
    {
        public object Instance { get; private set; }

        public bool IsCancelled { get; private set; }

        public ShowBevelEditorResponse() { }

        /// <summary>
        /// Sending-side constructor. With isCancelled true, the instance argument is accepted but
        /// dropped by WriteProperties.
        /// </summary>
        public ShowBevelEditorResponse(bool isCancelled, object instance)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }

        public ShowBevelEditorResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// IsCancelled must be read before anything else because its value decides whether an
        /// Instance key follows. Example: a reply built as (false, bevel) crosses as
        /// IsCancelled=false plus Instance, while (true, bevel) crosses as IsCancelled=true alone.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
            if (!IsCancelled) { Instance = reader.ReadObject("Instance"); }
        }

        /// <summary>
        /// Mirrors ReadProperties, so a field added here needs a matching read there under the same
        /// key and condition.
        /// </summary>
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            if (!IsCancelled) { writer.WriteObject("Instance", Instance); }
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowDefaultGroupEditorEndpoint : Endpoint<ShowDefaultGroupEditorRequest, ShowDefaultGroupEditorResponse>
    {
        public override string Name => "FarPoint.Win.Spread.DefaultGroupEditor/ShowDefaultGroupEditor";
        protected override ShowDefaultGroupEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowDefaultGroupEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowDefaultGroupEditorRequest : Request
    {
        public ShowDefaultGroupEditorRequest(IDataPipeReader reader) : base(reader) { }
        /// <summary>
        /// Only the instance crosses the pipe here; the response sends no edited object back.
        /// </summary>
        public ShowDefaultGroupEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");
        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);
        
        public object Instance { get; private set; }
    }

    /// <summary>
    /// Carries only the cancel flag. Unlike the chart editor responses it returns no Instance, so
    /// any change to the edited object does not come back through this message.
    /// </summary>
    public class ShowDefaultGroupEditorResponse : Response
    {
        public ShowDefaultGroupEditorResponse() { }

        public bool IsCancelled { get; private set; }

        /// <summary>
        /// Sending-side constructor; the parameterless one leaves IsCancelled false, so a default
        /// reply reads as not cancelled.
        /// </summary>
        public ShowDefaultGroupEditorResponse(bool isCancelled) => IsCancelled = isCancelled;
        public ShowDefaultGroupEditorResponse(IDataPipeReader reader) : base(reader) { }


        /// <summary>
        /// A single unconditional key, matching WriteProperties; there is no branch to keep in
        /// step.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowFillEditorEndpoint : Endpoint<ShowFillEditorRequest, ShowFillEditorResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.FillEditor/ShowFillEditor";
        protected override ShowFillEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowFillEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowFillEditorRequest : Request
    {
        public ShowFillEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowFillEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        public object Instance { get; private set; }
    }

    /// <summary>
    /// Same cancel-gated layout as the bevel response: a cancelled reply sends only the flag.
    /// </summary>
    public class ShowFillEditorResponse : Response
    {
        public object Instance { get; private set; }

        public bool IsCancelled { get; private set; }

        public ShowFillEditorResponse() { }

        public ShowFillEditorResponse(bool isCancelled, object instance)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }

        public ShowFillEditorResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reading Instance only when not cancelled matches the conditional write below; reading it
        /// unconditionally would look for a key a cancelled reply never wrote.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
            if (!IsCancelled) { Instance = reader.ReadObject("Instance"); }
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            if (!IsCancelled) { writer.WriteObject("Instance", Instance); }
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowLabelNumberFormatEditorEndpoint : Endpoint<ShowLabelNumberFormatEditorRequest, ShowLabelNumberFormatEditorResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LabelNumberFormatEditor/ShowLabelNumberFormatEditor";
        protected override ShowLabelNumberFormatEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowLabelNumberFormatEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowLabelNumberFormatEditorRequest : Request
    {
        public ShowLabelNumberFormatEditorRequest(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Unlike the other requests, this one carries two objects: the instance and a separate
        /// value for the editor to start from.
        /// </summary>
        public ShowLabelNumberFormatEditorRequest(object instance, object value)
        {
            Instance = instance;
            Value = value;
        }

        /// <summary>
        /// Instance and Value are read under separate keys, the same ones WriteProperties uses, so
        /// both survive a round trip together.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            Instance = reader.ReadObject("Instance");
            Value = reader.ReadObject("Value");
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject("Instance", Instance);
            writer.WriteObject("Value", Value);
        }

        public object Instance { get; private set; }

        public object Value { get; private set; }
    }

    /// <summary>
    /// The reply has no Value field; whatever the editor produced comes back as Instance, and only
    /// when IsCancelled is false.
    /// </summary>
    public class ShowLabelNumberFormatEditorResponse : Response
    {
        public object Instance { get; private set; }

        public bool IsCancelled { get; private set; }

        public ShowLabelNumberFormatEditorResponse() { }

        public ShowLabelNumberFormatEditorResponse(bool isCancelled, object instance)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }

        public ShowLabelNumberFormatEditorResponse(IDataPipeReader reader) : base(reader) { }

        protected override void ReadProperties(IDataPipeReader reader)
        {
            // Flag first, then the optional Instance, as in the other cancel-gated responses.
            IsCancelled = reader.ReadBoolean("IsCancelled");
            if (!IsCancelled) { Instance = reader.ReadObject("Instance"); }
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            if (!IsCancelled) { writer.WriteObject("Instance", Instance); }
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowLineEditorEndpoint : Endpoint<ShowLineEditorRequest, ShowLineEditorResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.LineEditor/ShowLineEditor";
        protected override ShowLineEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowLineEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowLineEditorRequest : Request
    {
        public ShowLineEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowLineEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        public object Instance { get; private set; }
    }

    /// <summary>
    /// Same cancel-gated layout; a cancelled line-editor reply leaves Instance null after reading.
    /// </summary>
    public class ShowLineEditorResponse : Response
    {
        public object Instance { get; private set; }

        public bool IsCancelled { get; private set; }

        public ShowLineEditorResponse() { }

        public ShowLineEditorResponse(bool isCancelled, object instance)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }

        public ShowLineEditorResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Mirrors WriteProperties below key for key, so both sides agree on when Instance is
        /// present.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
            if (!IsCancelled) { Instance = reader.ReadObject("Instance"); }
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            if (!IsCancelled) { writer.WriteObject("Instance", Instance); }
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowMarkerEditorEndpoint : Endpoint<ShowMarkerEditorRequest, ShowMarkerEditorResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.MarkerEditor/ShowMarkerEditor";
        protected override ShowMarkerEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowMarkerEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowMarkerEditorRequest : Request
    {
        public ShowMarkerEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowMarkerEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        public object Instance { get; private set; }
    }

    /// <summary>
    /// The marker reply follows the same rule: Instance travels only when IsCancelled is false.
    /// </summary>
    public class ShowMarkerEditorResponse : Response
    {
        public object Instance { get; private set; }

        public bool IsCancelled { get; private set; }

        public ShowMarkerEditorResponse() { }

        public ShowMarkerEditorResponse(bool isCancelled, object instance)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }

        public ShowMarkerEditorResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Reads the flag and then, only for a non-cancelled reply, the Instance.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
            if (!IsCancelled) { Instance = reader.ReadObject("Instance"); }
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            if (!IsCancelled) { writer.WriteObject("Instance", Instance); }
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowProjectionEditorEndpoint : Endpoint<ShowProjectionEditorRequest, ShowProjectionEditorResponse>
    {
        public override string Name => "FarPoint.Win.Chart.Design.ProjectionEditor/ShowProjectionEditor";
        protected override ShowProjectionEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowProjectionEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowProjectionEditorRequest : Request
    {
        public ShowProjectionEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowProjectionEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        public object Instance { get; private set; }
    }

    /// <summary>
    /// The projection reply uses the same conditional layout as the other chart editor responses.
    /// </summary>
    public class ShowProjectionEditorResponse : Response
    {
        public object Instance { get; private set; }

        public bool IsCancelled { get; private set; }

        public ShowProjectionEditorResponse() { }

        public ShowProjectionEditorResponse(bool isCancelled, object instance)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }

        public ShowProjectionEditorResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Example: IsCancelled=true yields a response whose Instance was never assigned and so is
        /// null.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
            if (!IsCancelled) { Instance = reader.ReadObject("Instance"); }
        }

        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            if (!IsCancelled) { writer.WriteObject("Instance", Instance); }
        }
    }

    [Shared]
    [ExportEndpoint]
    public class ShowScrollBarButtonsEditorEndpoint : Endpoint<ShowScrollBarButtonsEditorRequest, ShowScrollBarButtonsEditorResponse>
    {
        public override string Name => "FarPoint.Win.Spread.ScrollBarButtonsEditor/ShowScrollBarButtonsEditor";
        protected override ShowScrollBarButtonsEditorRequest CreateRequest(IDataPipeReader reader) => new(reader);
        protected override ShowScrollBarButtonsEditorResponse CreateResponse(IDataPipeReader reader) => new(reader);
    }

    public class ShowScrollBarButtonsEditorRequest : Request
    {
        public ShowScrollBarButtonsEditorRequest(IDataPipeReader reader) : base(reader) { }

        public ShowScrollBarButtonsEditorRequest(object instance) => Instance = instance;

        protected override void ReadProperties(IDataPipeReader reader) => Instance = reader.ReadObject("Instance");

        protected override void WriteProperties(IDataPipeWriter writer) => writer.WriteObject("Instance", Instance);

        public object Instance { get; private set; }
    }

    /// <summary>
    /// Unlike the chart editor responses, this one writes and reads Instance whatever IsCancelled
    /// holds, so a cancelled reply still carries the Instance value it was given.
    /// </summary>
    public class ShowScrollBarButtonsEditorResponse : Response
    {
        public ShowScrollBarButtonsEditorResponse() { }

        public bool IsCancelled { get; private set; }

        public object Instance { get; private set; }

        /// <summary>
        /// The parameters come in the order (instance, isCancelled), the reverse of the other
        /// editor responses' constructors, so callers must watch the argument order.
        /// </summary>
        public ShowScrollBarButtonsEditorResponse(object instance, bool isCancelled)
        {
            IsCancelled = isCancelled;
            Instance = instance;
        }
        public ShowScrollBarButtonsEditorResponse(IDataPipeReader reader) : base(reader) { }

        /// <summary>
        /// Both keys are read unconditionally, in the same order WriteProperties emits them, so a
        /// cancelled reply is read back with its Instance as written.
        /// </summary>
        protected override void ReadProperties(IDataPipeReader reader)
        {
            IsCancelled = reader.ReadBoolean("IsCancelled");
            Instance = reader.ReadObject("Instance");
        }

        /// <summary>
        /// Writes Instance even when IsCancelled is true; whatever the constructor received, null
        /// included, is passed to WriteObject.
        /// </summary>
        protected override void WriteProperties(IDataPipeWriter writer)
        {
            writer.Write("IsCancelled", IsCancelled);
            writer.WriteObject("Instance", Instance);
        }
    }
}
