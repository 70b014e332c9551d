using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// The Open XML package's root namespace DocumentFormat would be found first.
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;

	/// <summary>
	/// The viewers' view model (one copy for the WPF and Windows viewers): Load opens a document
	/// through the application context's report model, and the toolbar's page and zoom commands and
	/// the search pane change the model's state.
	/// </summary>
	public class ViewerViewModelTests
	{
		/// <summary>
		/// What a viewer's application context gives the view models: its services (the document
		/// search), the UI thread's context (here the calling thread's) and report models by format.
		/// </summary>
		private sealed class ApplicationContext : IApplicationContext, IServiceContainer
		{
			private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
			public readonly List<SendOrPostCallback> Posted = new List<SendOrPostCallback>();
			private readonly ViewerModel _model;

			public ApplicationContext(ViewerModel model)
			{
				_model = model;
				AddService<ISearchService>(new DocumentSearchService());
			}

			public IServiceContainer ServiceContainer => this;
			public SynchronizationContext Context => new PostingContext(Posted);

			public ReportModelBase CreateReport(DocumentFormat format)
			{
				var type = typeof(SectionDocument).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentReport", true);
				return (ReportModelBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new object[] { new SynchronizationContext(), _model }, null);
			}

			public IDocumentRenderer CreateRenderer(DocumentModel document) => null;
			public IDocumentRenderer CreateRenderer(DocumentModel document, DeviceKind device) => null;
			public void AddService<T>(T serviceInstance) => _services[typeof(T)] = serviceInstance;
			public void RemoveService<T>() => _services.Remove(typeof(T));
			public T GetService<T>() => _services.TryGetValue(typeof(T), out var s) ? (T)s : default(T);
		}

		private sealed class PostingContext : SynchronizationContext
		{
			private readonly List<SendOrPostCallback> _posted;
			public PostingContext(List<SendOrPostCallback> posted) { _posted = posted; }
			public override void Post(SendOrPostCallback d, object state) => _posted.Add(d);
		}

		private static MemoryStream SavedDocument(params string[] pageTexts)
		{
			var stream = new MemoryStream();
			using (var document = new SectionDocument("viewer"))
			{
				foreach (var text in pageTexts)
				{
					var page = new Page();
					page.Font = new Font(FontFamily.GenericSansSerif, 28f, FontStyle.Bold);
					page.DrawText(text, 1f, 1f, 5f, 1f);
					document.Pages.Add(page);
				}
				document.Save(stream);
			}
			stream.Position = 0;
			return stream;
		}

		[Fact]
		public void LoadShowsThePagesAndToolbarAndSearchChangeTheModel()
		{
			using (var rdf = SavedDocument("Alpha page", "Beta page", "Gamma page"))
			{
				var model = new ViewerModel();
				var context = new ApplicationContext(model);
				var viewModel = new ViewerViewModel(context, model);

				viewModel.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
				model.Report.Run.Execute(null);
				for (var i = 0; i < 200 && model.Document.PageCount != 3; i++)
					Thread.Sleep(25);
				Assert.Equal(3, model.Document.PageCount);
				Assert.True(viewModel.Toolbar.IsUIEnabled);

				Assert.False(viewModel.Toolbar.GoPreviousPage.CanExecute(null));
				viewModel.Toolbar.GoNextPage.Execute(null);
				Assert.Equal(1, model.CurrentPane.CurrentPageIndex);
				viewModel.Toolbar.GoLastPage.Execute(null);
				Assert.Equal(2, model.CurrentPane.CurrentPageIndex);
				Assert.False(viewModel.Toolbar.GoNextPage.CanExecute(null));

				var zoom = model.CurrentPane.ZoomValue;
				viewModel.Toolbar.ZoomIn.Execute(null);
				Assert.Equal(ZoomMode.Free, model.CurrentPane.ZoomMode);
				Assert.True(model.CurrentPane.ZoomValue > zoom);

				var search = viewModel.Sidebar.SearchPane;
				search.SearchString = "Beta";
				search.FindAll.Execute(null);
				context.Posted.ForEach(post => post(null));
				Assert.Single(search.SearchResults);
				Assert.Equal(1, search.SearchResults[0].Result.PageIndex);
			}
		}

		[Fact]
		public void OpenRangesParseAndTranslateAsOpen()
		{
			Assert.True(Range.Parse("0-", true).IsEndOpen);
			Assert.True(Range.Translate(new Range(0, null), 5).Contains(int.MaxValue));
		}

		[Fact]
		public void ASecondSearchDropsTheFirstSearchesPendingResults()
		{
			using (var rdf = SavedDocument("Alpha page", "Beta page"))
			{
				var model = new ViewerModel();
				var context = new ApplicationContext(model);
				var viewModel = new ViewerViewModel(context, model);
				viewModel.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
				model.Report.Run.Execute(null);
				for (var i = 0; i < 200 && model.Document.PageCount != 2; i++)
					Thread.Sleep(25);

				var search = viewModel.Sidebar.SearchPane;
				search.SearchString = "Beta";
				search.FindAll.Execute(null);
				search.FindAll.Execute(null);
				context.Posted.ForEach(post => post(null));
				Assert.Single(search.SearchResults);
			}
		}

		[Fact]
		public void GoingToAnotherPageAnnouncesItsHighlightsAndAnnotations()
		{
			using (var rdf = SavedDocument("Alpha page", "Beta page"))
			{
				var model = new ViewerModel();
				var viewModel = new ViewerViewModel(new ApplicationContext(model), model);
				viewModel.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
				model.Report.Run.Execute(null);
				for (var i = 0; i < 200 && model.Document.PageCount != 2; i++)
					Thread.Sleep(25);

				var raised = new List<string>();
				viewModel.PrimaryReportPane.SinglePageViewModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
				viewModel.Toolbar.GoNextPage.Execute(null);
				Assert.Contains("HighlightPage", raised);
				Assert.Contains("AnnotationLayer", raised);
			}
		}

		[Fact]
		public void DeselectingTheSelectedThumbnailClearsItsSelection()
		{
			using (var rdf = SavedDocument("Alpha page", "Beta page"))
			{
				var model = new ViewerModel();
				var viewModel = new ViewerViewModel(new ApplicationContext(model), model);
				viewModel.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
				model.Report.Run.Execute(null);
				for (var i = 0; i < 200 && model.Document.PageCount != 2; i++)
					Thread.Sleep(25);

				var thumbnail = viewModel.Sidebar.ThumbnailsPane.Pages[1];
				thumbnail.IsSelected = true;
				thumbnail.IsSelected = false;
				Assert.False(thumbnail.IsSelected);
			}
		}

		private sealed class RaisingAnnotationsPage : AnnotationsPage
		{
			public override ObservableCollection<AnnotationItem> Items => null;
			public void Raise(string name) => RaisePropertyChanged(name);
		}

		[Fact]
		public void AnAnnotationsPageTellsItsListenersOfItsChanges()
		{
			var page = new RaisingAnnotationsPage();
			var raised = new List<string>();
			page.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
			page.Raise("Items");
			Assert.Equal("Items", Assert.Single(raised));
		}

		[Fact]
		public void RemovedItemIsReportedOnlyAsOld()
		{
			// Behaviour collections detach the old items, then attach the new ones.
			var list = new ObservableCollection<string> { "a" };
			NotifyCollectionChangedEventArgs removed = null;
			list.CollectionChanged += (sender, args) => removed = args;
			list.Remove("a");
			Assert.Null(removed.NewItems);
			Assert.Equal("a", Assert.Single(removed.OldItems));
		}

		[Fact]
		public void RangeForAnOpenEndIsOpen()
		{
			Assert.True(Range.For(0, int.MaxValue).IsEndOpen);
		}

		[Fact]
		public void AnOpaqueColourRoundTripsThroughItsArgb()
		{
			var black = GrapeCity.Viewer.Common.Color.Black;
			Assert.True(GrapeCity.Viewer.Common.Color.FromArgb(black.ToArgb()) == black);
		}

		[Fact]
		public void ReplacedItemIsReportedAsOld()
		{
			var list = new ObservableCollection<string> { "a" };
			NotifyCollectionChangedEventArgs replaced = null;
			list.CollectionChanged += (sender, args) => replaced = args;
			list[0] = "b";
			Assert.Equal("b", Assert.Single(replaced.NewItems));
			Assert.Equal("a", Assert.Single(replaced.OldItems));
		}

		[Fact]
		public void ViewModelMadeOverALoadedDocumentHasItsUIEnabled()
		{
			using (var rdf = SavedDocument("Alpha page", "Beta page"))
			{
				var model = new ViewerModel();
				var viewModel = new ViewerViewModel(new ApplicationContext(model), model);
				viewModel.Load.Execute(new StreamDocumentLoader(rdf, DocumentFormat.Rdf));
				model.Report.Run.Execute(null);
				for (var i = 0; i < 200 && model.Document.PageCount != 2; i++)
					Thread.Sleep(25);

				var second = new ViewerViewModel(new ApplicationContext(model), model);
				Assert.True(second.PrimaryReportPane.SinglePageViewModel.IsUIEnabled);
			}
		}
	}
}
