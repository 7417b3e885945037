namespace dalraRa.ColorCodedMaps
{
	/// <summary>
	/// Raised by ShowColorCodedMapsToolbarCommand when its check state (the toolbar shown) changes.
	/// </summary>
	public delegate void ColorCodedCommandCheckedChanged(bool isChecked);
}
