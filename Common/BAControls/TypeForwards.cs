using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(dalraRa.Controls.SingleChildElement))]
[assembly: TypeForwardedTo(typeof(dalraRa.Controls.NumericFilterControl))]
[assembly: TypeForwardedTo(typeof(dalraRa.Controls.Controls.ExtChartCtrl))]
