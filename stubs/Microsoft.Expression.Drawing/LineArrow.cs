// Stand-in for the LineArrow shape of the Expression designer SDK's drawing library, which no
// package registry serves. It only draws a line with an arrow head inside its bounds.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// A line from the left to the right edge, at half height, with the arrow head at the right.
    /// </summary>
    public sealed class LineArrow : Shape
    {
        protected override Geometry DefiningGeometry
        {
            get
            {
                double width = RenderSize.Width;
                double height = RenderSize.Height;
                double head = Math.Min(width, height / 2);
                Point tip = new Point(width, height / 2);

                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(new Point(0, height / 2), false, false);
                    context.LineTo(tip, true, false);
                    context.BeginFigure(new Point(width - head, 0), false, false);
                    context.LineTo(tip, true, false);
                    context.LineTo(new Point(width - head, height), true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
