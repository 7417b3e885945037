using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;

namespace dalraRa.Common
{
	/// <summary>
	/// The events of the application's document, re-raised as plain actions. Code subscribes here
	/// once and keeps its handlers when the user opens or creates another document: after every new
	/// or opened document and every active view change, the map events (item added or deleted) and
	/// the display events (visible bounds) are taken from the document's current view again.
	/// </summary>
	public static class MxDoc
	{
		private static IApplication s_application;
		private static IDocumentEvents_Event s_documentEvents;
		private static IActiveViewEvents_Event s_viewEvents;
		private static ITransformEvents_Event s_transformEvents;
		private static int s_updateDepth;

		public static event Action NewDocument;
		public static event Action OpenDocument;
		public static event Action CloseDocument;
		public static event Action ActiveViewChanged;
		public static event Action MapsChanged;
		public static event Action<object> ItemAdded;
		public static event Action<object> ItemDeleted;
		public static event Action<IDisplayTransformation> VisibleBoundsUpdated;

		/// <summary>
		/// Follows the documents of this application. Calling it again for the same application
		/// does nothing; another application replaces the first.
		/// </summary>
		public static void Startup(IApplication application)
		{
			if (application == s_application)
				return;
			Unhook();
			s_application = application;
			s_documentEvents = application.Document as IDocumentEvents_Event;
			if (s_documentEvents != null)
			{
				s_documentEvents.NewDocument += OnNewDocument;
				s_documentEvents.OpenDocument += OnOpenDocument;
				s_documentEvents.CloseDocument += OnCloseDocument;
				s_documentEvents.ActiveViewChanged += OnActiveViewChanged;
				s_documentEvents.MapsChanged += OnMapsChanged;
			}
			HookView();
		}

		/// <summary>
		/// Stops following the application and forgets every handler, so nothing subscribed during
		/// the session is called after the extension has shut down.
		/// </summary>
		public static void Shutdown()
		{
			Unhook();
			s_application = null;
			s_updateDepth = 0;
			NewDocument = null;
			OpenDocument = null;
			CloseDocument = null;
			ActiveViewChanged = null;
			MapsChanged = null;
			ItemAdded = null;
			ItemDeleted = null;
			VisibleBoundsUpdated = null;
		}

		private static IMxDocument Document
		{
			get { return s_application == null ? null : s_application.Document as IMxDocument; }
		}

		private static IActiveView ActiveView
		{
			get
			{
				IMxDocument document = Document;
				return document == null ? null : document.ActiveView;
			}
		}

		/// <summary>
		/// The visible extent of the active view, fitted to the window's proportions; null without
		/// a document.
		/// </summary>
		public static IEnvelope FittedBounds
		{
			get
			{
				IActiveView activeView = ActiveView;
				if (activeView == null)
					return null;
				return activeView.ScreenDisplay.DisplayTransformation.FittedBounds;
			}
		}

		/// <summary>
		/// Holds back drawing and table-of-contents updates until the returned object is disposed.
		/// Nested calls wait for the outermost one.
		/// </summary>
		public static IDisposable Update()
		{
			BeginUpdate();
			return new UpdateScope();
		}

		public static void BeginUpdate()
		{
			if (s_updateDepth++ > 0)
				return;
			SetDelay(true);
		}

		public static void EndUpdate()
		{
			if (s_updateDepth == 0 || --s_updateDepth > 0)
				return;
			SetDelay(false);
			IActiveView activeView = ActiveView;
			if (activeView != null)
				activeView.Refresh();
		}

		private static void SetDelay(bool delay)
		{
			IMxDocument document = Document;
			if (document == null)
				return;
			document.DelayUpdateContents = delay;
			if (document.FocusMap != null)
				document.FocusMap.DelayDrawing(delay);
		}

		private class UpdateScope : IDisposable
		{
			private bool m_disposed;

			public void Dispose()
			{
				if (m_disposed)
					return;
				m_disposed = true;
				EndUpdate();
			}
		}

		#region Hooking

		private static void Unhook()
		{
			UnhookView();
			if (s_documentEvents != null)
			{
				s_documentEvents.NewDocument -= OnNewDocument;
				s_documentEvents.OpenDocument -= OnOpenDocument;
				s_documentEvents.CloseDocument -= OnCloseDocument;
				s_documentEvents.ActiveViewChanged -= OnActiveViewChanged;
				s_documentEvents.MapsChanged -= OnMapsChanged;
				s_documentEvents = null;
			}
		}

		/// <summary>
		/// Item events come from the focus map (the layers), the bounds events from the display of
		/// the active view (the map or the page layout).
		/// </summary>
		private static void HookView()
		{
			UnhookView();
			IMxDocument document = Document;
			if (document == null)
				return;
			s_viewEvents = document.FocusMap as IActiveViewEvents_Event;
			if (s_viewEvents != null)
			{
				s_viewEvents.ItemAdded += OnItemAdded;
				s_viewEvents.ItemDeleted += OnItemDeleted;
			}
			IActiveView activeView = document.ActiveView;
			if (activeView != null && activeView.ScreenDisplay != null)
			{
				s_transformEvents = activeView.ScreenDisplay.DisplayTransformation as ITransformEvents_Event;
				if (s_transformEvents != null)
					s_transformEvents.VisibleBoundsUpdated += OnVisibleBoundsUpdated;
			}
		}

		private static void UnhookView()
		{
			if (s_viewEvents != null)
			{
				s_viewEvents.ItemAdded -= OnItemAdded;
				s_viewEvents.ItemDeleted -= OnItemDeleted;
				s_viewEvents = null;
			}
			if (s_transformEvents != null)
			{
				s_transformEvents.VisibleBoundsUpdated -= OnVisibleBoundsUpdated;
				s_transformEvents = null;
			}
		}

		#endregion

		#region Handlers

		private static void OnNewDocument()
		{
			HookView();
			if (NewDocument != null)
				NewDocument();
		}

		private static void OnOpenDocument()
		{
			HookView();
			if (OpenDocument != null)
				OpenDocument();
		}

		private static void OnCloseDocument()
		{
			if (CloseDocument != null)
				CloseDocument();
		}

		private static void OnActiveViewChanged()
		{
			HookView();
			if (ActiveViewChanged != null)
				ActiveViewChanged();
		}

		private static void OnMapsChanged()
		{
			if (MapsChanged != null)
				MapsChanged();
		}

		private static void OnItemAdded(object item)
		{
			if (ItemAdded != null)
				ItemAdded(item);
		}

		private static void OnItemDeleted(object item)
		{
			if (ItemDeleted != null)
				ItemDeleted(item);
		}

		private static void OnVisibleBoundsUpdated(IDisplayTransformation sender, bool sizeChanged)
		{
			if (VisibleBoundsUpdated != null)
				VisibleBoundsUpdated(sender);
		}

		#endregion
	}
}
