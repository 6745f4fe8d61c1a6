/*
 * Point helpers from System.Drawing: moving a point by a Size, turning a point into a Size, and
 * building the rectangle spanned by two corner points in either order.
 */
using System.Drawing;

namespace Helpers.Extensions
{
	/// <summary>
	/// Extension methods for the <see cref="Point"/> struct.
	/// </summary>
	public static class PointHelper
	{
		/// <summary>
		/// Adds the specified offset to the specific point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="offset">The size to add to the point.</param>
		/// <returns>A new point.</returns>
		public static Point Add( this Point point, Size offset )
		{
			// Example: (3,4) moved by Size(10,-2) gives (13,2).
			return new Point( point.X + offset.Width, point.Y + offset.Height );
		}

		/// <summary>
		///  Converts the <see cref="Point"/> to a <see cref="Size"/>.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The same values just as a <see cref="Size"/> structure.</returns>
		public static Size ToSize( this Point point )
		{
			// X becomes Width and Y becomes Height, with no change to sign.
			return new Size( point.X, point.Y );
		}

		/// <summary>
		/// Converts the two points, first and second, into a rectangle.
		/// </summary>
		/// <param name="firstPoint">The first point.</param>
		/// <param name="secondPoint">The second point.</param>
		/// <returns>A rectangle in which min( first, second ) is inclusive and max( first, second ) is exclusive.</returns>
		public static Rectangle ToRectangle( this Point firstPoint, Point secondPoint )
		{
			// Calculates x, y, w, h

			int firstX = firstPoint.X;
			int secondX = secondPoint.X;
			int x;
			int w;
			// The smaller X becomes the left edge, and the width is the absolute difference.
			if ( firstX < secondX ) {
				x = firstX;
				w = secondX - firstX;
			}
			else {
				x = secondX;
				w = firstX - secondX;
			}

			int firstY = firstPoint.Y;
			int secondY = secondPoint.Y;
			int y;
			int h;
			// Y is handled the same way. Example: (5,8) and (2,3) give Rectangle(2,3,3,5), and
			// equal coordinates give a width or height of 0.
			if ( firstY < secondY ) {
				y = firstY;
				h = secondY - firstY;
			}
			else {
				y = secondY;
				h = firstY - secondY;
			}

			// Returns results

			return new Rectangle( x, y, w, h );
		}
	}
}
