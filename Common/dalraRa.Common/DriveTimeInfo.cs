using System;

namespace dalraRa.Common
{
	/// <summary>
	/// Drive-time rings as the drive-time page defines them: the cut-offs as text, each followed by
	/// ';' ("5;10;15;"), and the ID of the selected unit (Utilities.DRIVE_TIME_UNITS).
	/// </summary>
	[Serializable]
	public class DriveTimeInfo
	{
		private string m_ringSize = "";
		private string m_selectedUnit = "";

		public string RingSize
		{
			get { return m_ringSize; }
			set { m_ringSize = value; }
		}

		public string SelectedUnit
		{
			get { return m_selectedUnit; }
			set { m_selectedUnit = value; }
		}
	}
}
