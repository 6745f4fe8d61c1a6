using System;
using System.Net;

namespace Helpers.Extensions
{
	public static class CharHelper
	{
		/// <summary>Converts a <see cref="System.Char"/> to its HTML equivalent.</summary>
		/// <param name="character">The character to convert.</param>
		/// <returns>Returns the character, HTML-encoded where HTML needs it.</returns>
		public static string ToHtml(this char character)
		{
			return WebUtility.HtmlEncode(character.ToString());
		}
	}
}
