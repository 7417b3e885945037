// Stand-in for the host GIS API: the map-to-screen transformation of a display (no real screen: a fixed device frame).
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public interface IDisplayTransformation
    {
        IEnvelope VisibleBounds { get; set; }
        IEnvelope Bounds { get; set; }
        IEnvelope FittedBounds { get; }
        ISpatialReference SpatialReference { get; set; }
        esriUnits Units { get; set; }
        bool SuppressEvents { get; set; }
        IPoint ToMapPoint(int x, int y);
    }

    public delegate void ITransformEvents_VisibleBoundsUpdatedEventHandler(IDisplayTransformation sender, bool sizeChanged);

    public interface ITransformEvents_Event
    {
        event ITransformEvents_VisibleBoundsUpdatedEventHandler VisibleBoundsUpdated;
    }

    /// <summary>
    /// The library's transformation takes its device frame from the window it draws in. Here every
    /// fitted bound, scale and map point is worked out against the fixed 800 x 600 frame, so no
    /// window size changes them.
    /// </summary>
    public class DisplayTransformation : IDisplayTransformation, ITransformEvents_Event, IDelayEvents
    {
        /// <summary>The device frame that stands in for the window: 800 x 600 pixels.</summary>
        private const int DeviceWidth = 800, DeviceHeight = 600;

        private IEnvelope m_visible = new EnvelopeClass();
        private IEnvelope m_bounds = new EnvelopeClass();

        public event ITransformEvents_VisibleBoundsUpdatedEventHandler VisibleBoundsUpdated;

        public IEnvelope VisibleBounds
        {
            get { return m_visible; }
            set
            {
                m_visible = value == null ? new EnvelopeClass() : (IEnvelope)((IClone)value).Clone();
                if (!SuppressEvents && VisibleBoundsUpdated != null)
                    VisibleBoundsUpdated(this, false);
            }
        }

        public IEnvelope Bounds
        {
            get { return m_bounds; }
            set
            {
                m_bounds = value == null ? new EnvelopeClass() : (IEnvelope)((IClone)value).Clone();
            }
        }

        /// <summary>The visible bounds widened to the device frame's aspect ratio.</summary>
        public IEnvelope FittedBounds
        {
            get
            {
                var env = (IEnvelope)((IClone)m_visible).Clone();
                if (env.IsEmpty || env.Width <= 0 || env.Height <= 0)
                    return env;
                double aspect = (double)DeviceWidth / DeviceHeight;
                if (env.Width / env.Height < aspect)
                    env.Expand(aspect * env.Height / env.Width, 1, true);
                else
                    env.Expand(1, env.Width / aspect / env.Height, true);
                return env;
            }
        }

        public ISpatialReference SpatialReference { get; set; }
        public esriUnits Units { get; set; }

        /// <summary>Map scale: map units per device unit over a 96-dpi screen, for metres.</summary>
        public double ScaleRatio
        {
            // Units is ignored here: map units are always taken as metres on a 96-dpi screen,
            // where the library uses the Units set. For example, a fitted width of 1000 over 800
            // pixels (about 0.2117 m) gives a ratio of about 4724.
            get
            {
                IEnvelope f = FittedBounds;
                return f.IsEmpty ? 0 : f.Width / (DeviceWidth / 96.0 * 0.0254);
            }
            set
            {
                if (m_visible.IsEmpty || value <= 0)
                    return;
                double w = value * DeviceWidth / 96.0 * 0.0254;
                double factor = w / FittedBounds.Width;
                IEnvelope env = (IEnvelope)((IClone)m_visible).Clone();
                env.Expand(factor, factor, true);
                VisibleBounds = env;
            }
        }

        public bool SuppressEvents { get; set; }

        /// <summary>While set, no transform event is raised (like SuppressEvents).</summary>
        public bool DelayEvents
        {
            set { SuppressEvents = value; }
        }

        public IPoint ToMapPoint(int x, int y)
        {
            IEnvelope f = FittedBounds;
            return new PointClass
            {
                X = f.XMin + f.Width * x / DeviceWidth,
                Y = f.YMax - f.Height * y / DeviceHeight,
                SpatialReference = SpatialReference
            };
        }
    }

    public class DisplayTransformationClass : DisplayTransformation
    {
    }
}
