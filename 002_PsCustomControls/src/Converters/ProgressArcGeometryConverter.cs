/*
 * Turns a value within a min–max range into an open arc of the given diameter, drawn clockwise
 * from 12 o'clock with a sweep proportional to the value's position in the range.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PsCustomControls.Converters
{
    public class ProgressArcGeometryConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All four inputs must arrive as doubles; any other type, an int included, gives an
            // empty geometry.
            if (values[0] is not double diameter ||
                values[1] is not double value ||
                values[2] is not double min ||
                values[3] is not double max)
                return Geometry.Empty;

            double range = max - min;
            if (range <= 0) return Geometry.Empty;

            // fraction: 0.0 – 1.0, abhängig von min/max und value
            double fraction = Math.Clamp((value - min) / range, 0.0, 1.0);

            // A value at or below min draws nothing; a value above max clamps to a fraction of 1.
            if (fraction <= 0.0) return Geometry.Empty;

            // Sweep-Winkel im Bereich 0 – 359.99°
            double sweepAngle = Math.Min(fraction * 360.0, 359.99);

            // Example: value 25, min 0, max 100, diameter 80 gives fraction 0.25, a 90-degree
            // sweep, radius 40 and end (80, 40); a full range is capped at 359.99 degrees so the
            // end never lands on the start.
            double radius = diameter / 2.0;
            double cx = radius, cy = radius;

            // Startpunkt: oben (12 Uhr)
            var start = new Point(cx, 0);

            // Endpunkt auf dem Kreis (nie bei 360°)
            double rad = sweepAngle * Math.PI / 180.0;
            var end = new Point(cx + radius * Math.Sin(rad), cy - radius * Math.Cos(rad));

            var figure = new PathFigure { StartPoint = start, IsClosed = false };
            figure.Segments.Add(new ArcSegment(
                point: end,
                size: new Size(radius, radius),
                rotationAngle: 0,
                isLargeArc: sweepAngle > 180.0,
                sweepDirection: SweepDirection.Clockwise,
                isStroked: true));

            var geo = new PathGeometry();
            geo.Figures.Add(figure);
            return geo;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
