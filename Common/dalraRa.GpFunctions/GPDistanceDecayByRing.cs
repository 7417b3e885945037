using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using dalraRa.Common;

namespace dalraRa.GpFunctions
{
	/// <summary>
	/// Distance decay by rings: builds simple rings around the stores (written to the generated
	/// areas' feature class), then the market penetration of each ring (OutputFeatureClass), which
	/// shows how the share of the market falls with the distance from the store.
	/// </summary>
	[Guid("C927A7F6-D9E4-40C4-AFAF-429A76AB01CD")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GPDistanceDecayByRing : GPSimpleRing
	{
		public new const string GPNAME = "DistanceDecayByRing";

		public GPDistanceDecayByRing()
		{
			m_name = GPNAME;
			m_displayName = "Distance Decay by Rings";
			m_description = "Creates rings around stores and the market penetration in each of them.";
		}

		public override IArray ParameterInfo
		{
			get
			{
				IArray baseParameters = base.ParameterInfo;
				GPDistanceDecayByDT.AddDecayParameters(m_paramsSupport);
				return m_paramsSupport.Parameters;
			}
		}

		protected override void ValidateValues()
		{
			base.ValidateValues();
			GPMarketPenetration.CheckParameters(m_paramsSupport);
		}

		protected override string AreasPath
		{
			get { return GPDistanceDecayByDT.GeneratedAreasPath(m_paramsSupport, m_outputPath); }
		}

		protected override void ExecuteFunction(IGPMessages messages)
		{
			base.ExecuteFunction(messages);
			GPMarketPenetration.Execute(m_paramsSupport, m_areas, m_storeIdFieldName, m_outputPath, m_trackCancel, messages);
		}
	}
}
