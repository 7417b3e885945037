using System;
using System.Diagnostics;
using ESRI.ArcGIS.esriSystem;

namespace BAUnmanagedControls
{
	/// <summary>
	/// A cancel tracker that is its own progressor and keeps the run's statistics: the messages
	/// shown, the steps made and the time taken. Cancel() makes Continue() answer false.
	/// </summary>
	public class ProgressStatisticsClass : ITrackCancel, IStepProgressor
	{
		private readonly Stopwatch m_watch = Stopwatch.StartNew();
		private bool m_cancelled;

		public ProgressStatisticsClass()
		{
			CancelOnClick = true;
			CancelOnKeyPress = true;
			MaxRange = 100;
			StepValue = 1;
		}

		#region ITrackCancel

		public bool CancelOnClick { get; set; }
		public bool CancelOnKeyPress { get; set; }
		public int CheckTime { get; set; }
		public bool ProcessMessages { get; set; }
		public IProgressor Progressor { get; set; }
		public bool TimerFired { get { return false; } }

		public void Cancel()
		{
			m_cancelled = true;
		}

		public bool Continue()
		{
			return !m_cancelled;
		}

		public void Reset()
		{
			m_cancelled = false;
			Position = MinRange;
			m_watch.Restart();
		}

		public void StartTimer(int hWnd, int Milliseconds)
		{
		}

		public void StopTimer()
		{
		}

		#endregion

		#region IStepProgressor

		public string Message { get; set; }
		public int MinRange { get; set; }
		public int MaxRange { get; set; }
		public int Position { get; set; }
		public int StepValue { get; set; }

		public void Show()
		{
		}

		public void Hide()
		{
		}

		public void Step()
		{
			Position = Math.Min(MaxRange, Position + StepValue);
			Steps++;
		}

		public int OffsetPosition(int offsetValue)
		{
			int old = Position;
			Position = Math.Max(MinRange, Math.Min(MaxRange, Position + offsetValue));
			return old;
		}

		#endregion

		/// <summary>Steps made since the start.</summary>
		public int Steps { get; private set; }

		/// <summary>Time since the start (or the last Reset).</summary>
		public TimeSpan Elapsed
		{
			get { return m_watch.Elapsed; }
		}
	}
}
