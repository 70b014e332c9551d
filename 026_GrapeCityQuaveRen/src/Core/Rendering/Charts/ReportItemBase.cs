/*
 * Provides the shared runtime side of a report item. It pairs a compiled item program with the
 * data scope the item is rendered in. Layout, visibility, action, style and document-map questions
 * are answered from that program and the item's definition, mostly recomputed on each access. The
 * item also serves as its own expression context: "Me" and "DocumentMap" are answered locally, and
 * other names and calls are forwarded to the data scope's evaluation context. Equality and hashing
 * rest on a key made of scope id, item name and report internal name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using RdlDataElementOutput = GrapeCity.QuaveRen.PageReportModel.DataElementOutput;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;


namespace GrapeCity.QuaveRen.Core.Rendering.Charts;


internal abstract class ReportItemBase<T0, T1> : RenderComponentBase, ExpressionItem, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, ITocAnchoredItem, IContentRange, IToggleReceiver, IDocumentMapEntry, IDataScopeInternal, IDataScope, IExpressionEvaluatorService, IEvaluationContext, IExpressionContext, IDynamicObject, IStaticable
	where T0 : ReportItem
	where T1 : class, IReportItemProgram<T0>
{
	/// <summary>
	/// Set once in the constructor, which rejects null, so members reading Program can rely on it
	/// being present.
	/// </summary>
	private T1 _program;

	/// <summary>
	/// May be null. Id, Parents, DataContent, the evaluator and GetValue fall back when it is null,
	/// while members such as Hidden, GetFieldValue, Invoke and Culture dereference it directly.
	/// </summary>
	private IDataScopeInternal _dataScope;

	/// <summary>
	/// Built anew on each access. With no data scope the id part is -1, so all scope-less items
	/// with the same name in the same report share one key.
	/// </summary>
	public ReportItemKey ReportItemKey => new ReportItemKey(DataScope?.Id ?? (-1), ReportItemDefinition.Name, RenderingContext.ReportInternalName);

	public T1 Program
	{
		get
		{
			return _program;
		}
		private set
		{
			_program = value;
		}
	}

	public virtual bool RequiresRenderingServices => Program.RequiresRenderingServices;

	IReportItemProgram<ReportItem> ExpressionItem.Program => (IReportItemProgram<ReportItem>)Program;

	public IReport ParentReport => RenderingContext.Report;

	IReportItem IContentRange.Owner => this;

	string ITocAnchoredItem.Anchor => GetDocumentMapNode().Bookmark;

	protected ReportItemBase(T1 program, IDataScopeInternal dataScope)
	{
		if (program == null)
		{
			throw new ArgumentNullException("program");
		}
		Program = program;
		DataScope = dataScope;
	}

	/// <summary>
	/// Only the evaluator service is answered here, so expressions run against the data scope or,
	/// without one, the constant evaluator. Every other request is passed on to the rendering
	/// context.
	/// </summary>
	public override object GetService(Type serviceType)
	{
		if (serviceType == typeof(IExpressionEvaluatorService))
		{
			return ExpressionEvaluator;
		}
		return RenderingContext.GetService(serviceType);
	}

	/// <summary>
	/// A renderer of the asked kind, from the services of the rendering context (null when it serves none).
	/// </summary>
	public virtual object GetRenderer(Type rendererType)
	{
		return GetService(rendererType);
	}

	public virtual bool Hidden
	{
		get
		{
            // With no Visibility the item is never hidden. Without a toggle item the program's
            // compiled Hidden delegate decides. With one, the Hidden expression is evaluated in
            // the data scope and then adjusted by the toggle states.
            var visibility = ReportItemDefinition.Visibility;
            if (visibility != null)
            {

				if (string.IsNullOrEmpty(visibility.ToggleItem))
				{
					return Program.Hidden.Invoke(DataScope);
				}
				return CheckToggle((bool)DataScope.Evaluate(visibility.Hidden));

			}
			return false;
			
		}
	}

	private bool CheckToggle(bool initialHiddenState)
	{
		// A null list skips the parent check, so only the item's own toggle is considered.
		IList<ReportItemKey> parentToggles = RenderingContext.Interactivity.ToggleStates.GetParentToggles(ReportItemKey);
		if (parentToggles != null)
		{
			foreach (ReportItemKey item in parentToggles)
			{
				// Null keys are ignored. Example: if the initial state is hidden and this parent's
				// toggle is unchanged, the result is true. If the initial state is visible and the
				// parent's toggle has changed, it is also true. Either result returns hidden at
				// once.
				bool hiddenByParent = !item.Equals(ReportItemKey.Null) && (RenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(item) ? (!initialHiddenState) : initialHiddenState);
				if (hiddenByParent)
				{
					return true;
				}
			}
		}
		// Only reached when no parent hides the item. A changed state for the item's own toggle
		// inverts the initial hidden state; otherwise that state stands as is, so the Hidden
		// expression is evaluated only once.
		if (DataScope.IsToggleStateChanged(RenderingContext, ReportItemDefinition, ReportItemDefinition.Visibility.ToggleItem))
		{
			return !initialHiddenState;
		}
		return initialHiddenState;
	}

	public virtual IAction Action
	{
		get
		{
			// Only text boxes and images build an action from the program. Every other item, and
			// any text box or image without a program action, gets NoAction.
			if ((this is ITextBox) || (this is IImage))
			{
				if (Program.Action != null)
				{
					return Program.Action.Create(DataScope, null);
				}
				return NoAction.Instance;
			}
			return NoAction.Instance;
		}
	}

	public string ToggleItem
    {
		get
		{
			return ReportItemDefinition.Visibility?.ToggleItem;
		}
    }

	public virtual ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
	{
		return ChangeResult.None;
	}

	public IDataScopeInternal DataScope
	{
		get
		{
			return _dataScope;
		}
		private set
		{
			_dataScope = value;
		}
	}

	public IReportRenderingContext RenderingContext => Program.RenderingContext;

	public T0 ReportItemDefinition => Program.Definition;

	ReportItem ExpressionItem.ReportItemDefinition => ReportItemDefinition;

	public virtual string Name => ReportItemDefinition.Name;

	public virtual string DataElementName
	{
		get
		{
			// A null or empty DataElementName falls back to the item name.
			if (!string.IsNullOrEmpty(ReportItemDefinition.DataElementName))
			{
				return ReportItemDefinition.DataElementName;
			}
			return ReportItemDefinition.Name;
		}
	}

	public virtual DataElementOutput DataElementOutput
	{
		get
		{
			RdlDataElementOutput dataElementOutput = ReportItemDefinition.DataElementOutput;
			// Auto is turned into Output before conversion, so the converter never receives Auto
			// from here.
			if (dataElementOutput == RdlDataElementOutput.Auto)
			{
				dataElementOutput = RdlDataElementOutput.Output;
			}
			return RenderTools.ConvertRdlDataElementOutput(dataElementOutput, ReportItemDefinition);
		}
	}

	public Length Top
	{
		get
		{
			// An undefined position is reported as zero. The same rule holds for Left.
			if (!ReportItemDefinition.Top.IsUndefined)
			{
				return ReportItemDefinition.Top;
			}
			return Length.Zero;
		}
	}

	public Length Left
	{
		get
		{
			if (!ReportItemDefinition.Left.IsUndefined)
			{
				return ReportItemDefinition.Left;
			}
			return Length.Zero;
		}
	}

	public Length Width => Program.Width;

	public Length Height => Program.Height;

	/// <summary>
	/// Bookmark, ToolTip and Label delegates receive this item, so their expressions evaluate with
	/// the item as context.
	/// </summary>
	public string Bookmark => Program.Bookmark.Invoke(this);

	public string ToolTip => Program.ToolTip.Invoke(this);

	public virtual string Label => Program.Label.Invoke(this);

	public int ZIndex => ReportItemDefinition.ZIndex;

	public virtual IStyle Style
	{
		get
		{
			// A new style is created on each access. When the program carries no compiled style,
			// one is obtained from the definition's style using this item's evaluator.
			StyleProgram styleProgram = Program.Style ?? RenderingContext.GetProgram(ReportItemDefinition.Style, this, ExpressionEvaluator);
			return RenderingContext.CreateStyle(styleProgram, this);
		}
	}

	protected IExpressionEvaluatorService ExpressionEvaluator
	{
		get
		{
			return DataScope ?? RenderingContext.ConstEvaluator;
		}
	}

    public void Initialize(IDataScope dataScope, IPropertyBag properties)
    {
    }


    public override string ToString()
	{
		// The doubled braces yield literal braces; for a type named Foo with name 'A' the result
		// is {Foo Name:'A'}.
		return string.Format("{{{0} Name:'{1}'}}", GetType().Name, Name);
	}

	public bool IsDynamicallyHidden => Program.IsDynamicallyHidden;

	public string StyleName => (string)ReportItemDefinition.Style.StyleName;

	public TargetDeviceKind TargetDevice => Program.TargetDevice;

	public virtual bool KeepTogether => ReportItemDefinition.KeepTogether;

	string IDocumentMapEntry.Path => DocumentMapPath.MakeDocumentMapPath(GetDocumentMapNode().Numerics, () => RenderingContext.Report);

	int IDocumentMapEntry.Level => GetDocumentMapNode().Levels.Length;

	string IDocumentMapEntry.Label => GetDocumentMapNode().Label;

	private DocumentMapNode GetDocumentMapNode()
	{
		// A heading inside a subreport uses the root report's document map node when the root
		// context resolves it. Otherwise a heading uses its own context, and a non-heading gets
		// the empty node.
		bool flag = IsHeading();
		if (flag && RenderingContext.IsSubreport && RenderingContext.RootReportRenderingContext.DocumentMapContext?.ResolveNode(this) != null)
		{
			return RenderingContext.RootReportRenderingContext.DocumentMapContext.FindNode(this);
		}
		if (flag)
		{
			return RenderingContext.DocumentMapContext.FindNode(this);
		}
		return DocumentMapNode.Empty;
	}

	private bool IsHeading()
	{
		// A label makes the item a heading. Without one, only a text box whose style heading level
		// is above zero counts, and that check builds a style each time.
		if (ReportItemDefinition.Label.IsNullOrEmpty())
        {
            return this is ITextBox && Style.HeadingLevel > 0;
		}
		return true;
	}

	IDataScope[] IDataScope.Parents => DataScope == null ? new IDataScope[0] : DataScope.Parents;

	object IExpressionEvaluatorService.Evaluate(ExpressionInfo expression)
	{
		// The expression is compiled on every call and run against an empty record set, with this
		// item as the evaluation context.
		return Eval.Compile(expression, null).Invoke(new Eval.Context(RecordSet.Empty, this)).ToObject();
	}

	bool IExpressionEvaluatorService.IsValid(ExpressionInfo expression)
	{
		return expression.IsValid();
	}

	DataTree<object>.Scope IDataScopeInternal.Scope => DataScope.Scope;

	GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content IDataScopeInternal.DataContent => DataScope == null ? GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content.Empty : DataScope.DataContent;

	object IDataScopeInternal.GetFieldValue(int index)
	{
		return DataScope.GetFieldValue(index);
	}

	IEvaluationContext IDataScopeInternal.EvaluationContext => this;

	IDataScopeInternal IDataScopeInternal.GetRegion(string name)
	{
		return DataScope.GetRegion(name);
	}

	int IDataScope.Id => DataScope?.Id ?? (-1);

	CultureInfo IExpressionContext.Culture => DataScope.EvaluationContext.Culture;

	object IDynamicObject.GetValue(string name)
	{
		// Names are matched by ordinal comparison, ignoring case.
		if (string.Equals(name, "Me", StringComparison.OrdinalIgnoreCase))
		{
			return this;
		}
		if (string.Equals(name, "DocumentMap", StringComparison.OrdinalIgnoreCase))
		{
			// Null path and label become empty strings. A non-heading item yields the values of
			// the empty node.
			return new DocumentMapProperties
			{
				Path = ((IDocumentMapEntry)this).Path ?? string.Empty,
				Label = ((IDocumentMapEntry)this).Label ?? string.Empty,
				Level = ((IDocumentMapEntry)this).Level
			};
		}
		// The data scope's context is asked first. When there is no scope or it returns null, a
		// property of this item with that name is looked up.
		return DataScope?.EvaluationContext.GetValue(name) ?? this.GetProperty(name);
	}

	object IDynamicObject.Invoke(string name, object[] args)
	{
		return DataScope.EvaluationContext.Invoke(name, args);
	}

	IEvaluationContext IEvaluationContext.Fork(RenderingContext renderingContext)
	{
		return DataScope.EvaluationContext.Fork(renderingContext);
	}

	public override bool Equals(object obj)
	{
		// Any ExpressionItem with an equal key is equal, even one of another derived type.
		if (!(obj is ExpressionItem expressionItem))
		{
			return false;
		}
		return object.Equals(ReportItemKey, expressionItem.ReportItemKey);
	}

	public override int GetHashCode()
	{
		// Hashes the same key Equals compares, so equal items hash alike.
		return ReportItemKey.GetHashCode();
	}

	/// <summary>
	/// When Program.Style is null, a style program is built as in Style above.
	/// </summary>
	public bool IsStatic => Program.IsStatic && (Program.Style ?? RenderingContext.GetProgram(ReportItemDefinition.Style, this, ExpressionEvaluator)).IsStatic;
}
