/*
 * Sets itself as Owner on each row added or inserted, letting rows reach their siblings.
 */
using System.Collections.ObjectModel;

namespace dalraRa.BAAddBusinessListings
{
	public class CustomDatasetGridRowCollection : Collection<CustomDatasetGridRow>
	{
		protected override void InsertItem(int index, CustomDatasetGridRow item)
		{
			item.Owner = this;
			base.InsertItem(index, item);
		}
	}
}
