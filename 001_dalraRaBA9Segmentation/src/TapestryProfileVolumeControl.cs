/*
 * Volume variant of the tapestry profile control; it only passes true to the base constructor,
 * which supplies the behaviour.
 */
using System;
using dalraRa.Common;
using dalraRa.ReportingRuntime;

namespace dalraRa.BA9Segmentation
{
	[System.Runtime.InteropServices.Guid("EC97C52D-17B7-4b57-AA5F-29941783D1D1")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class TapestryProfileVolumeControl : TapestryProfileControlBase
	{
		public TapestryProfileVolumeControl() : base(true)
		{
		}

		private void InitializeComponent()
		{
			// 
			// TapestryProfileVolumeControl
			// 
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TapestryProfileVolumeControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
