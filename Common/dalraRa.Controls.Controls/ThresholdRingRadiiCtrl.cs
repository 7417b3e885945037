namespace dalraRa.Controls.Controls
{
    /// <summary>
    /// Entry of the thresholds of threshold rings (e.g. the population each ring must hold): the
    /// ring entry of RingRadiusesCtrl with the number of rings given as RingsInputStyleConstants.
    /// </summary>
    public class ThresholdRingRadiiCtrl : RingRadiusesCtrl
    {
        public enum RingsInputStyleConstants
        {
            First = 1,
            Second = 2,
            Third = 3,
            Fourth = 4
        }

        public new RingsInputStyleConstants RingsInputStyle
        {
            get { return (RingsInputStyleConstants)base.RingsInputStyle; }
            set { base.RingsInputStyle = (int)value; }
        }
    }
}
