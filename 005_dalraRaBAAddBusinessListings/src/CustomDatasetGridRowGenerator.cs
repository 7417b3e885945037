/*
 * Turns one geodatabase field into a grid row with default flags.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace dalraRa.BAAddBusinessListings
{
	public class CustomDatasetGridRowGenerator
	{
        private int countFieldsGenerated;

		public CustomDatasetGridRowGenerator()
		{
			countFieldsGenerated = 0;
		}

		public CustomDatasetGridRow GenRow(IField field)
		{
			CustomDatasetGridRow row = new CustomDatasetGridRow();
			// Type is set before AllowSearch so that Searchable sees the field's real type; names
			// containing addr start out unfilterable.
			row.Type = field.Type;
			row.Name = field.Name;
			row.Description = "";
            row.AllowSearch = row.Searchable;
            row.AllowFilter = !row.Name.ToLower().Contains("addr");
			this.countFieldsGenerated++;
			return row;
		}
	}
}
