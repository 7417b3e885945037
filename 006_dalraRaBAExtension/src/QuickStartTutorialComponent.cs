using System;
using System.Linq;

namespace dalraRa.BAExtension
{
	/// <summary>
	/// One quick-start tutorial per session. The extension disposes it when the document closes,
	/// which closes the tutorial if it is open; the next Instance starts a fresh one.
	/// </summary>
	public class QuickStartTutorialComponent : IDisposable
	{
		private static QuickStartTutorialComponent m_instance = null;

		private QuickStartTutorialComponent()
		{
		}

		public static QuickStartTutorialComponent Instance
		{
			get
			{
				if (m_instance == null)
					m_instance = new QuickStartTutorialComponent();
				return m_instance;
			}
		}

		/// <summary>Closes the tutorial, if it is open.</summary>
		public void Dispose()
		{
			foreach (QuickStartTutorialDialog dialog in System.Windows.Forms.Application.OpenForms.OfType<QuickStartTutorialDialog>().ToList())
				dialog.Close();
			if (m_instance == this)
				m_instance = null;
		}
	}
}
