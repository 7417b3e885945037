using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(dalraRa.SharedControls.SplitButton))]
[assembly: TypeForwardedTo(typeof(dalraRa.SharedControls.TextBlockWithAutoToolTip))]
