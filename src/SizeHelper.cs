#region Using Directives

using System.Security.Cryptography;
using System.Drawing;

#endregion Using Directives

namespace Helpers.Extensions
{
	/// <summary>
	/// Provides helper methods for the <see cref="System.Drawing.Size" /> class.
	/// </summary>
	public static class SizeHelper
	{
		/// <summary>
		/// 	<para>
		/// 		Gets a new instance of the <see cref="System.Drawing.Size" /> class that is composed from
		/// 		the size of another <paramref name="size" /> plus additional width or height increment.
		/// 	</para>
		/// </summary>
		/// <param name="size">
		/// 	<para>
		/// 		The instance of the <see cref="System.Drawing.Size" /> (<paramref name="size" />)
		///			to which the <paramref name="width" /> and <paramref name="height" /> are added.
		/// 	</para>
		/// </param>
		/// <param name="width">
		/// 	<para>
		/// 		The width to add with the <paramref name="size" />.
		/// 	</para>
		/// </param>
		/// <param name="height">
		/// 	<para>
		/// 		The height to add with the <paramref name="size" />.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		Returns a new instance of the <see cref="System.Drawing.Size" />
		///			class that is composed from the size of a <paramref name="size" />
		///			plus additional width or height increment.
		/// 	</para>
		/// </returns>
		/// <example>
		/// 	<code>
		/// 		Size size = new Size(400, 200);
		/// 	 
		/// 		Size newSize = size.Plus(800, 600);
		/// 	</code>
		/// </example>
		public static Size Plus(this Size size, int width, int height)
		{
			return new Size(size.Width + width, size.Height + height);
		}

		/// <summary>
		/// 	<para>
		/// 		Gets a new instance of the <see cref="System.Drawing.Size" /> class that is composed from
		/// 		the size of another <paramref name="size" /> plus additional width or height increment.
		/// 	</para>
		/// </summary>
		/// <param name="size">
		/// 	<para>
		/// 		The instance of the <see cref="System.Drawing.Size" /> (<paramref name="size" />)
		///			to which the <paramref name="additionalSize" /> is added.
		/// 	</para>
		/// </param>
		/// <param name="additionalSize">
		/// 	<para>
		/// 		The size to add with the <paramref name="size" />.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		Returns a new instance of the <see cref="System.Drawing.Size" />
		///			class that is composed from the size of a <paramref name="size" />
		///			plus additional width or height increment.
		/// 	</para>
		/// </returns>
		/// <example>
		/// 	<code>
		/// 		Size size = new Size(400, 200);
		/// 		Size sizeToAdd = new Size(800, 600);
		/// 	 
		/// 		Size newSize = size.Plus(sizeToAdd);
		/// 	</code>
		/// </example>
		public static Size Plus(this Size size, Size additionalSize)
		{
			return new Size(size.Width + additionalSize.Width, size.Height + additionalSize.Height);
		}

		/// <summary>Calculates a new instance of the <see cref="System.Drawing.Size"/> class that is composed from the size of another <see cref="System.Drawing.Size"/> class multiplied by a number.</summary>
		/// <param name="size">
		/// 	<para>
		/// 		The instance of the <see cref="System.Drawing.Size" /> to multiply with the <paramref name="multiplier"/>.
		/// 	</para>
		/// </param>
		/// <param name="multiplier">
		/// 	<para>
		/// 		The multiplier to multiply with the width and height of the 
		///			<paramref name="size" />.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		Returns a new instance of the <see cref="System.Drawing.Size" />
		///			class that is composed from the size of the <paramref name="size" />
		///			multiplied by a <paramref name="multiplier" />.
		/// 	</para>
		/// </returns>
		/// <example>
		/// 	<code>
		/// 		Size size = new Size(400, 200);
		/// 	 
		/// 		Size newSize = size.Times(2);
		/// 	</code>
		/// </example>
		public static Size Times(this Size size, decimal multiplier)
		{
			return new Size((int)(size.Width * multiplier), (int)(size.Height * multiplier));
		}
	}
}
