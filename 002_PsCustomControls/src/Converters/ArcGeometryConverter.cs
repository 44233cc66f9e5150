/*
 * Builds an open circular arc geometry from a diameter and an angle in degrees, starting at 12
 * o'clock and sweeping clockwise inside a square whose side is the diameter; inputs that are not
 * doubles give an empty geometry.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PsCustomControls.Converters
{
    public class ArcGeometryConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is not double diameter || values[1] is not double degrees)
                return Geometry.Empty;

            // Sweep-Angle klemmen, damit sich Start- und Endpunkt nie decken
            double sweepAngle = Math.Max(0.01, Math.Min(degrees, 359.99));

            double radius = diameter / 2.0;
            double cx = radius, cy = radius;

            // Startpunkt oben (12 Uhr)
            var start = new Point(cx, 0);

            // Endpunkt auf dem Kreis — nie bei 360
            double rad = sweepAngle * Math.PI / 180.0;
            // With y pointing down, sin moves the end right of the centre and cos moves it up;
            // diameter 100 at 90 degrees gives radius 50 and end (100, 50), the 3 o'clock point,
            // and 180 degrees gives (50, 100).
            var end = new Point(
                cx + radius * Math.Sin(rad),
                cy - radius * Math.Cos(rad));

            var figure = new PathFigure
            {
                StartPoint = start,
                IsClosed = false
            };

            // isLargeArc must turn true past 180 degrees, otherwise WPF would draw the short arc
            // between the same two points instead of the long one.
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
