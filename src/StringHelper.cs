#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Web;

#endregion Using Directives

namespace Helpers.Extensions
{
	/// <summary>Provides helper methods for the <see cref="System.String" /> class.</summary>
	public static class StringHelper
	{
		#region Regex Accessors

		private static string FQDNADDRESS_PATTERN = @"(?=^.{1,254}$)(^(?:(?!\d+\.)[a-zA-Z0-9_\-]{1,63}\.?)+(?:[a-zA-Z]{2,})$)";

		private static Regex _cachedEmailAddressRegex;
		private static Regex _cachedPhoneNumber10Regex;
		private static Regex _cachedSocialSecurityNumberRegex;
		private static Regex _cachedUrlRegex;
		private static Regex _cachedZipCodeRegex;

		public static Regex EmailAddressRegex 
		{ 
			get 
			{
				if (_cachedEmailAddressRegex == null)
				{
					_cachedEmailAddressRegex = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
				}

				return _cachedEmailAddressRegex; 
			} 
		}
		public static Regex PhoneNumber10Regex
		{
			get 
			{
				if (_cachedPhoneNumber10Regex == null)
				{
					_cachedPhoneNumber10Regex = new Regex(@"^((\(\d{3}\) ?)|(\d{3}-))?\d{3}-\d{4}$");
				}

				return _cachedPhoneNumber10Regex; 
			}
		}
		public static Regex SocialSecurityNumberRegex
		{
			get 
			{
				if (_cachedSocialSecurityNumberRegex == null)
				{
					_cachedSocialSecurityNumberRegex = new Regex(@"^\d{3}-\d{2}-\d{4}$");
				}

				return _cachedSocialSecurityNumberRegex; 
			}
		}
		public static Regex UrlRegex
		{
			get 
			{
				if (_cachedUrlRegex == null)
				{
					_cachedUrlRegex = new Regex(@"https?://([\w-]+\.)+[\w-]+(/[\w-./?%&=]*)?");
				}

				return _cachedUrlRegex; 
			}
		}

		public static Regex ZipCodeRegex
		{
			get 
			{
				if (_cachedZipCodeRegex == null)
				{
					_cachedZipCodeRegex = new Regex(@"^\d{5}(-\d{4})?$");
				}

				return _cachedZipCodeRegex; 
			}
		}

		#endregion Accessors


		/// <summary>
		/// Asserts that the property or method argument is a valid string that is neither null nor empty.
		/// </summary>
		/// <param name="text">
		/// The text to test for validity.
		/// </param>
		/// <param name="argumentName">
		/// The argument name to pass onto the ArgumentNullOrEmptyException (if the text argument fails testing).
		/// </param>
		public static void AssertArgumentIsNotNullOrDeleted(this string text, string argumentName)
		{
			if (string.IsNullOrEmpty(text))
			{
				throw new ArgumentNullOrEmptyException(argumentName);
			}
		}

		#region METHODS: Conversion methods
		/// <summary>
		/// Deserializes an XML document into an instance of <paramref name="newType" />.
		/// </summary>
		/// <param name="xmlText">
		/// The XmlText to deserialize into the instance of <paramref name="newType" />. 
		/// </param>
		/// <param name="newType">
		/// The Type of the object (or inherited object) of the newly returned object.
		/// </param>
		/// <returns>An instance of the Type <paramref name="newType" />.</returns>
		public static object Deserialize(this string xmlText, Type newType)
		{
			using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlText)))
			{
				XmlSerializer xmlSerializedWriter = new XmlSerializer(newType);

				return xmlSerializedWriter.Deserialize(ms);
			}
		}
		#endregion METHODS

		#region METHODS: Encryption methods

		/// <summary>
		/// Encrypts a string into binary data with no additional SecureString and with 
		/// the encryption scope is <see cref="System.Security.Cryptography.DataProtectionScope.LocalMachine"/>.
		/// </summary>
		/// <param name="text">
		/// The text that must remain encrypted in memory.
		/// </param>
		/// <returns>
		/// Returns the encrypted binary value.
		/// </returns>
		/// <remarks>
		/// This is meant for sensitive strings and data that must remain encrypted in memory
		/// but must be easily decrypted within the same application when it is necessary to
		/// use a key or authentication.
		/// </remarks>
		public static byte[] EncryptWithDpapi(this string text)
		{
			return EncryptWithDpapi(text, DataProtectionScope.LocalMachine, null);
		}

		/// <summary>
		/// Encrypts a string into binary data using a <paramref name="privateKey" />.  The
		/// encryption scope is <see cref="System.Security.Cryptography.DataProtectionScope.LocalMachine"/>.
		/// </summary>
		/// <param name="text">
		/// The text that must remain encrypted in memory.
		/// </param>
		/// <param name="privateKey">
		/// The SecureString is an additional string that can be used to create encryption.
		/// </param>
		/// <returns>
		/// Returns the encrypted binary value.
		/// </returns>
		/// <remarks>
		/// This is meant for sensitive strings and data that must remain encrypted in memory
		/// but must be easily decrypted within the same application when it is necessary to
		/// use a key or authentication.
		/// </remarks>
		public static byte[] EncryptWithDpapi(this string text, string privateKey)
		{
			return EncryptWithDpapi(text, DataProtectionScope.LocalMachine, privateKey);
		}

		/// <summary>
		/// Encrypts a string into binary data into a <paramref name="scope" />.
		/// </summary>
		/// <param name="text">
		/// The text that must remain encrypted in memory.
		/// </param>
		/// <param name="scope">
		/// The DataProtectionScope <paramref name="scope" /> can restrict the scope of the context.
		/// </param>
		/// <returns>
		/// Returns the encrypted binary value.
		/// </returns>
		/// <remarks>
		/// This is meant for sensitive strings and data that must remain encrypted in memory
		/// but must be easily decrypted within the same application when it is necessary to
		/// use a key or authentication.
		/// </remarks>
		public static byte[] EncryptWithDpapi(this string text, DataProtectionScope scope)
		{
			return EncryptWithDpapi(text, scope, null);
		}

		/// <summary>
		/// Encrypts a string into binary data using a <paramref name="privateKey" /> and a 
		/// <paramref name="scope" />.
		/// </summary>
		/// <param name="text">
		/// The text that must remain encrypted in memory.
		/// </param>
		/// <param name="privateKey">
		/// The SecureString is an additional string that can be used to create encryption.
		/// </param>
		/// <param name="scope">
		/// The DataProtectionScope <paramref name="scope" /> can restrict the scope of the context.
		/// </param>
		/// <returns>
		/// Returns the encrypted binary value.
		/// </returns>
		/// <remarks>
		/// This is meant for sensitive strings and data that must remain encrypted in memory
		/// but must be easily decrypted within the same application when it is necessary to
		/// use a key or authentication.
		/// </remarks>
		public static byte[] EncryptWithDpapi(this string text, DataProtectionScope scope, string privateKey)
		{
			if (text == null) throw new ArgumentException("The argument passed into this method must not be null.", "text");

			byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(text);
			byte[] privateKeyBytes = string.IsNullOrEmpty(privateKey) ? null : System.Text.Encoding.UTF8.GetBytes(privateKey);
			byte[] encryptedBytes = ProtectedData.Protect(textBytes, privateKeyBytes, scope);

			return encryptedBytes;
		}
		#endregion METHODS

		#region METHODS: Equals methods

		/// <overloads>Determines whether one or more values match the character sequence in this instance.</overloads>
		/// <param name="text">The text to test.</param>
		/// <param name="testValues">A collection of strings to test against.</param>
		/// <returns>
		/// A truth value indicating whether a value in the collection <paramref name="testValues" /> matches the characters in <paramref name="text" />.
		/// </returns>
		/// <remarks>Performs a case insensitive comparison.</remarks>
		public static bool EndsWith(this string text, StringCollection testValues)
		{
			return EndsWith(text, testValues, StringComparison.OrdinalIgnoreCase);
		}

		/// <overloads>Determines whether one or more values match the character sequence in this instance.</overloads>
		/// <param name="text">The text to test.</param>
		/// <param name="testValues">A collection of strings to test against.</param>
		/// <param name="stringComparison">One of the enumeration values that specify the algorithm to use to compare substring.</param>
		/// <returns>
		/// A truth value indicating whether a value in the collection <paramref name="testValues" /> matches the characters in <paramref name="text" />.
		/// </returns>
		public static bool EndsWith(this string text, StringCollection testValues, StringComparison stringComparison)
		{
			if (testValues == null)
				return false;

			if (string.IsNullOrEmpty(text))
				return false;

			foreach (string testValue in testValues)
			{
				if (text.EndsWith(testValue, stringComparison))
					return true;
			}

			return false;
		}

		/// <summary>Determines whether two specified <see cref="System.String"/> objects have the same value, or have <see langword="null" /> values.</summary>
		/// <param name="value">Input value to compare.</param>
		/// <param name="other">Input value to compare with value.</param>
		/// <returns>
		/// 	<see langword="true" /> if the value of the value parameter is the same as the value of the <paramref name="other" /> parameter, -or- both value and <paramref name="other" /> are <see langword="null" />; otherwise, <see langword="false" />.
		/// </returns>
		public static bool EqualsOrBothNull(this string value, string other)
		{
			if (value == null)
				return other == null;

			if (other == null)
				return value == null;

			return value.Equals(other);
		}

		/// <summary>Determines whether two specified <see cref="System.String"/> objects have the same value, or have <see langword="null" /> values.</summary>
		/// <param name="value">Input value to compare.</param>
		/// <param name="other">Input value to compare with value.</param>
		/// <param name="comparisonType">One of the enumeration values that determines how this and value are compared.</param>
		/// <returns>
		/// 	<see langword="true" /> if the value of the value parameter is the same as the value of the <paramref name="other" /> parameter, -or- both value and <paramref name="other" /> are <see langword="null" />; otherwise, <see langword="false" />.
		/// </returns>
		public static bool EqualsOrBothNull(this string value, string other, StringComparison comparisonType)
		{
			if (value == null)
				return other == null;

			if (other == null)
				return value == null;

			return value.Equals(other, comparisonType);
		}
		#endregion METHODS

		#region METHODS: Is* methods

		/// <summary>Determines that <paramref name="text" /> represents an email address.</summary>
		/// <param name="text">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="text" /> represents an email address.
		/// </returns>
		public static bool IsEmailAddress(this string text)
		{
			return EmailAddressRegex.IsMatch(text);
		}

		/// <summary>Determines that <paramref name="address" /> represents a fully qualified domain address.</summary>
		/// <param name="address">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="address" /> represents a fully qualified domain address.
		/// </returns>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fqdn")]
		public static bool IsFqdnAddress(this string address)
		{
			Regex fqdnTester = new Regex(FQDNADDRESS_PATTERN);
			Match match = fqdnTester.Match(address);

			return match.Success;
		}

		/// <summary>Determines that <paramref name="text" /> represents an empty string.</summary>
		/// <param name="text">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="text" /> represents an empty string.
		/// </returns>
		public static bool IsEmpty(this string text)
		{
			return IsNullOrEmpty(text);
		}

		/// <summary>Determines whether a string has a valid integral value.</summary>
		/// <param name="value">The text to test.</param>
		/// <returns>
		/// 	<see langword="true" /> if the value has a valid integral value; otherwise, <see langword="false" />.
		/// </returns>
		public static bool IsInteger(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			bool isNumeric = true;

			if (!(value.Length > 0))
			{
				return false;
			}

			foreach (var c in value)
			{
				if (c != '0' && c != '1' && c != '2' && c != '3' && c != '4' && c != '5' && c != '6' && c != '7' && c != '8' && c != '9'
					&& c != '0')
				{
					isNumeric = false;
					break;
				}
			}
			return isNumeric;
		}

		/// <summary>Determines that <paramref name="text" /> does not represent an empty string.</summary>
		/// <param name="text">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="text" /> represents an empty string.
		/// </returns>
		public static bool IsNotEmpty(this string text)
		{
			return !string.IsNullOrEmpty(text);
		}

		/// <summary>Determines that <paramref name="text" /> does not represent an empty string.</summary>
		/// <param name="text">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="text" /> represents an empty string.
		/// </returns>
		public static bool IsNotNullOrEmpty(this string text)
		{
			return !string.IsNullOrEmpty(text);
		}

		/// <summary>Determines that <paramref name="text" /> represents an empty string or a <see langword="null" /> reference.</summary>
		/// <param name="text">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="text" /> represents an empty string or a <see langword="null" /> reference.
		/// </returns>
		public static bool IsNullOrEmpty(this string text)
		{
			return string.IsNullOrEmpty(text);
		}

		/// <summary>Determines that <paramref name="text" /> represents an empty string or a <see langword="null" /> reference.</summary>
		/// <param name="text">The text to test.</param>
		/// <returns>
		/// A truth value indicating whether <paramref name="text" /> represents an empty string or a <see langword="null" /> reference.
		/// </returns>
		/// <remarks>
		///		This method will also return true for the text "N/A" in any case,
		///		ignoring leading and trailing whitespace. 
		/// </remarks>
		public static bool IsNullOrEmptyOrNA(this string text)
		{
			if (text == null)
				return true;

			bool isEmpty = string.IsNullOrEmpty(text);
			if (isEmpty)
				return true;

			if (text.Trim().Equals("N/A", StringComparison.OrdinalIgnoreCase))
				return true;

			return false;
		}

		/// <summary>Determines whether a string has a valid floating point value.</summary>
		/// <param name="value">The text to test.</param>
		/// <returns>
		/// 	<see langword="true" /> if the value has a valid floating point value; otherwise, <see langword="false" />.
		/// </returns>
		public static bool IsNumeric(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			bool isNumeric = true;
			int numberOfDashes = 0;

			if (!(value.Length > 0))
			{
				return false;
			}

			foreach (var c in value)
			{
				if (c == '-' && numberOfDashes > 0)
				{
					isNumeric = false;
					break;
				}

				if (c != '0'
					&& c != '1'
					&& c != '2'
					&& c != '3'
					&& c != '4'
					&& c != '5'
					&& c != '6'
					&& c != '7'
					&& c != '8'
					&& c != '9'
					&& c != '-'
					&& c != '.')
				{
					isNumeric = false;
					break;
				}
				numberOfDashes++;
			}
			return isNumeric && value.IndexOf('.') == value.LastIndexOf('.') && value.Trim('-', '.').Length > 0;
		}

		/// <summary>
		/// Determines if <paramref name="text"/> is a 10-digit standardized US phone number.
		/// </summary>
		/// <param name="text">The text to test.</param>
		/// <returns><see langword="true"/> if <paramref name="text"/> is standardized, <see langword="false"/> otherwise.</returns>
		public static bool IsPhoneNumber10(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			return PhoneNumber10Regex.IsMatch(text);
		}

		/// <summary>
		/// Determines if <paramref name="text"/> is a 9-digit standardized US social security number.
		/// </summary>
		/// <param name="text">The text to test.</param>
		/// <returns><see langword="true"/> if <paramref name="text"/> is standardized, <see langword="false"/> otherwise.</returns>
		public static bool IsSocialSecurityNumber(this string text)
		{
			if (string.IsNullOrEmpty(text)) 
				return false;

			return SocialSecurityNumberRegex.IsMatch(text);
		}

		/// <summary>
		/// Determines if <paramref name="text"/> is a valid url.
		/// </summary>
		/// <param name="text">The text to test.</param>
		/// <returns><see langword="true"/> if <paramref name="text"/> is valid, <see langword="false"/> otherwise.</returns>
		public static bool IsUrl(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			return UrlRegex.IsMatch(text);
		}

		/// <summary>
		///		Determines if <paramref name="text"/> is a valid display name.
		/// </summary>
		/// <param name="text">The text to test.</param>
		/// <returns><see langword="true"/> if <paramref name="text"/> is standardized, <see langword="false"/> otherwise.</returns>
		/// <remarks>
		///		A valid display name consists of letters, numbers, spaces, dashes and underscores only,
		///		and does not end with a dash or an underscore. 
		/// </remarks>
		public static bool IsValidDisplayName(this string text)
		{
			Regex validDisplayNameTest = new Regex(@"^([a-zA-Z0-9-_ ]*[a-zA-Z0-9 ])?$");
			Match match = validDisplayNameTest.Match(text);

			return match.Success;
		}

		/// <summary>
		/// Determines if <paramref name="text"/> is a 5-digit standardized US zip code.
		/// </summary>
		/// <param name="text">The text to test.</param>
		/// <returns><see langword="true"/> if <paramref name="text"/> is standardized, <see langword="false"/> otherwise.</returns>
		public static bool IsZipCode(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			return ZipCodeRegex.IsMatch(text);
		}
		#endregion METHODS

		#region METHODS: Manipulation methods

		/// <summary>
		/// 	<para>
		/// 		Aligns a string to fit within a maximum width and a minimum width, padding
		/// 		values to the right with empty spaces.
		/// 	</para>
		/// </summary>
		/// <param name="text">
		/// 	<para>
		///			The text to test whether it follows a length defined by maximum and minimum parameters.
		/// 	</para>
		/// </param>
		/// <param name="minimumWidth">
		/// 	<para>
		/// 		The minimum width the <paramref name="text"/> is padded to.
		/// 	</para>
		/// </param>
		/// <param name="maximumWidth">
		/// 	<para>
		/// 		The maximum width the <paramref name="text"/> is truncated to.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		A string that is truncated or padded right with empty spaces depending upon the <paramref name="minimumWidth"/>
		/// 		and <paramref name="maximumWidth"/> parameters.
		/// 	</para>
		/// </returns>
		/// <example>
		/// 	<code>
		/// 		// Ensures that all display names are between 15 empty spaces
		/// 		// and nineteen characters maximum, so that the output looks like
		/// 		// the following text:
		/// 		//
		/// 		// "Atomic         " + GetName()
		/// 		// "Atomic Character" + GetName()
		/// 		// "Atomic Characteris" + GetName()
		/// 	 
		/// 		string displayName;
		/// 	 
		/// 		displayName = "Atomic".PadRight(15, 19);
		/// 		displayName += GetName();
		/// 	 
		/// 		displayName = "Atomic Character".PadRight(15, 19);
		/// 		displayName += GetName();
		/// 	 
		/// 		displayName = "Atomic Characteristic".PadRight(15, 19);
		/// 		displayName += GetName();
		/// 	</code>
		/// </example>
		public static string PadRight(this string text, int minimumWidth, int maximumWidth)
		{
			return PadRight(text, minimumWidth, maximumWidth, ' ');
		}

		/// <summary>
		/// 	<para>
		/// 		Aligns a string to fit within a maximum width and a minimum width,
		/// 		padding values to the right with a specified character.
		/// 	</para>
		/// </summary>
		/// <param name="text">
		/// 	<para>
		///			The text to test whether it follows a length defined by maximum and minimum parameters.
		/// 	</para>
		/// </param>
		/// <param name="minimumWidth">
		/// 	<para>
		/// 		The minimum width the <paramref name="text"/> is padded to.
		/// 	</para>
		/// </param>
		/// <param name="maximumWidth">
		/// 	<para>
		/// 		The maximum width the <paramref name="text"/> is truncated to.
		/// 	</para>
		/// </param>
		/// <param name="padWithValue">
		/// 	<para>
		/// 		The value to pad the entire <see langword="string" /> with.
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>
		/// 		A string that is truncated or padded right with the specified character
		///			<paramref name="padWithValue">value</paramref> depending upon the <paramref name="minimumWidth"/>
		/// 		and <paramref name="maximumWidth"/> parameters.
		/// 	</para>
		/// </returns>
		/// <example>
		/// 	<code>
		/// 		// Ensures that all display names are between 15 pad characters
		/// 		// and nineteen characters maximum, so that the output looks like
		/// 		// the following text:
		/// 		//
		/// 		// "Atomic#########" + GetName()
		/// 		// "Atomic Character" + GetName()
		/// 		// "Atomic Characteris" + GetName()
		/// 	 
		/// 		string displayName;
		/// 	 
		/// 		displayName = "Atomic".PadRight(15, 19, '#');
		/// 		displayName += GetName();
		/// 	 
		/// 		displayName = "Atomic Character".PadRight(15, 19, '#');
		/// 		displayName += GetName();
		/// 	 
		/// 		displayName = "Atomic Characteristic".PadRight(15, 19, '#');
		/// 		displayName += GetName();
		/// 	</code>
		/// </example>
		public static string PadRight(this string text, int minimumWidth, int maximumWidth, char padWithValue)
		{
			text = text ?? string.Empty;

			if (maximumWidth <= 0)
				return string.Empty;

			if (text.Length > maximumWidth)
				return text.Substring(0, maximumWidth);

			return text.PadRight(minimumWidth > maximumWidth ? maximumWidth : minimumWidth, padWithValue);
		}

		/// <summary>Removes the ampersand ("&amp;") from the string (replaces it with a blank), turning "&amp;&amp;" into a single "&amp;".</summary>
		/// <param name="text">The text in which an ampersand is to be removed.</param>
		/// <returns>
		/// A <see cref="System.String" /> that represents the text with its Ampersands removed.
		///	</returns>
		public static string RemoveAmpersand(this string text)
		{
			if (string.IsNullOrEmpty(text))
				throw new ArgumentNullException("text");

			text = Regex.Replace(text, "&(&?)", "$1");

			return text;
		}

		/// <summary>
		///   Removes all the special characters <paramref name="text" />.
		/// </summary>
		/// <param name="text">
		///   The text to have its special characters removed.
		/// </param>
		/// <remarks>
		///   Special Characters:
		///   - Tabs are removed by this method.
		///   - Carriage Returns are removed by this method.
		///   - Newlines are removed by this method.
		/// </remarks>
		static Regex _removeSpecialCharactersRegex = null;

		public static string RemoveSpecialCharacters(this string text)
		{
			if (_removeSpecialCharactersRegex == null)
			{
				_removeSpecialCharactersRegex = new Regex(@"\n|\r|\t");
			}

			return _removeSpecialCharactersRegex.Replace(text, "");
		}

		/// <summary>Copies and repeats this instance a specified number of times.</summary>
		/// <param name="textToRepeat">The text to cut and paste.</param>
		/// <param name="numberOfRepeats">The number of times <paramref name="textToRepeat" /> is to be repeated.</param>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance repeated
		/// <paramref name="numberOfRepeats" /> times.
		/// </returns>
		public static string Repeat(this string textToRepeat, int numberOfRepeats)
		{
			if (string.IsNullOrEmpty(textToRepeat))
				throw new ArgumentNullException("textToRepeat");

			if (numberOfRepeats < 1)
			{
				return string.Empty;
			}

			StringBuilder result = new StringBuilder(textToRepeat.Length * (numberOfRepeats + 1));

			for (int i = 0; i < numberOfRepeats; i++)
			{
				result.Append(textToRepeat);
			}

			return result.ToString();
		}

		/// <summary>Returns an array of elements separated by <paramref name="delimiter" />.</summary>
		/// <param name="delimitedText">The text to split.</param>
		/// <param name="delimiter">The delimiting value.</param>
		/// <returns>An array of elements inside a <paramref name="delimitedText" /> parameter, separated by <paramref name="delimiter" />.</returns>
		/// <example>
		/// 	<code>
		/// 		string delimitedText = "Item1,Item2";
		///
		/// 		string[] delimitedItem;
		/// 		    
		/// 		delimitedItem = delimitedText.Split(',');
		/// 		// delimitedItem is string[] with Count == 2 and Item0 is "Item1" and Item1 is "Item2"
		/// 	</code>
		/// </example>
		public static string[] Split(this string delimitedText, char delimiter)
		{
			if (string.IsNullOrEmpty(delimitedText))
				return new string[0];

			return delimitedText.Split(new char[] { delimiter });
		}

		/// <summary>Returns an array of elements separated by <paramref name="delimiter" />.</summary>
		/// <param name="delimitedText">The text to split.</param>
		/// <param name="delimiter">The delimiting value.</param>
		/// <param name="maxResults">The maximum length of the result array.</param>
		/// <returns>An array of elements inside a <paramref name="delimitedText" /> parameter, separated by <paramref name="delimiter" />.</returns>
		/// <example>
		/// 	<code>
		/// 		string delimitedText = "Item1,Item2,Item3";
		///
		/// 		string[] delimitedItem;
		/// 		    
		/// 		delimitedItem = delimitedText.Split(',', 2);
		/// 		// delimitedItem is string[] with Count == 2 and Item0 is "Item1" and Item1 is "Item2,Item3"
		/// 	</code>
		/// </example>
		public static string[] Split(this string delimitedText, char delimiter, int maxResults)
		{
			if (string.IsNullOrEmpty(delimitedText))
				return new string[0];

			return delimitedText.Split(new char[] { delimiter }, maxResults);
		}

		/// <summary>Determines validity of <paramref name="text" /> starting with <paramref name="value" />.</summary>
		/// <param name="text">The <see cref="System.String" /> to test validity by.</param>
		/// <param name="value">The <see cref="System.Char" /> to test validity against.</param>
		/// <param name="ignoreCase"><see langword="true" /> to ignore case; <see langword="false" />, otherwise.</param>
		/// <returns><see langword="true" /> when <paramref name="text" /> is valid and starts with <paramref name="value"/>; <see langword="false" />, otherwise.</returns>
		public static bool StartsWith(this string text, char value, bool ignoreCase)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			if (ignoreCase)
			{
				return char.ToUpper(text[0], CultureInfo.InvariantCulture) == char.ToUpper(value, CultureInfo.InvariantCulture);
			}
			else
			{
				return (text[0] == value);
			}
		}

		/// <overloads>
		///		<para>
		///			This method is similar to the String.SubString(Int32, Int32) 
		///			method, except the start/end parameters are strings that mean
		///			start AFTER this string and end BEFORE this string.
		///		</para>
		///	</overloads>
		/// <summary>
		///		Retrieves data between the given <paramref name="startAfter" /> and the given 
		///		<paramref name="endBefore" /> inside <paramref name="text"/>.
		///	</summary>
		///	<param name="text">
		///		<para>
		///			The text to search where <paramref name="endBefore" /> and <paramref name="startAfter" />
		///			are valid locations to determine the start and length of a <see langword="string" />.
		///		</para>
		///	</param>
		///	<param name="startAfter">
		///		<para>
		///			The text, which determines the first search criteria.  The resulting <see langword="string" />
		///			will start after this marker.
		///		</para>
		///	</param>
		///	<param name="endBefore">
		///		<para>
		///			The text, which determines the last search criteria.  The resulting <see langword="string" />
		///			will end before this marker.
		///		</para>
		///	</param>
		///	<returns>
		///		<para>
		///			Returns 1) empty text if either marker cannot be found or nothing lies between them,
		///			or 2) the text between the <paramref name="startAfter" /> and the <paramref name="endBefore" /> markers.
		///		</para>
		///	</returns>
		///	<exception cref="ArgumentException">
		///		Thrown if <paramref name="startAfter" /> or <paramref name="endBefore" /> is empty (""), or null.
		///	</exception>
		///	<seealso cref="System.String.Substring(Int32, Int32)"></seealso>
		///	<example>
		///		<code>
		///		string testString = "key=[value]";
		///		testString = testString.Substring("[", "]");
		///		// testString is returned as "value"
		///		</code>
		///	</example>
		public static string Substring(this string text, string startAfter, string endBefore)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			if (text.Length < 1)
				return string.Empty;

			if (string.IsNullOrEmpty(startAfter))
				throw new ArgumentNullOrEmptyException("startAfter");

			if (string.IsNullOrEmpty(endBefore))
				throw new ArgumentNullOrEmptyException("endBefore");

			int start = text.IndexOf(startAfter, StringComparison.Ordinal);

			if (start < 0)
				return string.Empty;

			start = start + startAfter.Length;

			if (start >= text.Length)
				return string.Empty;

			int end = text.IndexOf(endBefore, start, StringComparison.Ordinal);

			if (end < 0)
				return string.Empty;

			int length = end - start;

			if (length < 1)
				return string.Empty;

			return text.Substring(start, length);
		}

		/// <summary>
		///		<para>
		///			This method is similar to the String.SubString(Int32) method,
		///			except the start is specified by a custom string.
		///		</para> 
		///	</summary>
		///	<param name="text">
		///		<para>
		///			The text to search where <paramref name="startAfter" />
		///			is a valid location to determine the start of a <see langword="string" />.
		///		</para>
		///	</param>
		///	<param name="startAfter">
		///		<para>
		///			The text, which determines the first search criteria.  The resulting <see langword="string" />
		///			will start after this marker.
		///		</para>
		///	</param>
		///	<returns>
		///		<para>
		///			Returns 1) empty text if the <paramref name="startAfter" /> can't be found inside the text, 
		///			or 2) the flanking text between the <paramref name="startAfter" /> and the end of the text.
		///		</para>
		///	</returns>
		///	<exception cref="ArgumentException">
		///		<para>
		///			Thrown if <paramref name="startAfter" /> is empty ("") or null.
		///		</para>
		///	</exception>
		///	<seealso cref="System.String.Substring(Int32)"></seealso>
		///	<example>
		///		<code>
		///			string testString = "key=value";
		///			testString = testString.Substring("key=");
		///			// testString is returned as "value"
		///		</code>
		///	</example>
		public static string Substring(this string text, string startAfter)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			if (text.Length < 1)
				return string.Empty;

			if (string.IsNullOrEmpty(startAfter))
				throw new ArgumentNullOrEmptyException("startAfter");

			int start = text.IndexOf(startAfter, StringComparison.Ordinal);

			if (start < 0)
				return string.Empty;

			start = start + startAfter.Length;

			if (start >= text.Length)
				return string.Empty;

			return text.Substring(start);
		}
		#endregion METHODS

		#region METHODS: Conversion methods

		/// <summary>Converts the string representation of a boolean to its <see cref="System.Boolean"/> equivalent.</summary>
		/// <param name="booleanValue">The string representation of a boolean to convert.</param>
		/// <returns>
		/// Boolean value = <see langword="true" /> if <paramref name="booleanValue"/> is "Yes, True, 1";
		/// Boolean value = <see langword="false" /> if <paramref name="booleanValue"/> is "No, False, 0";
		///	Otherwise <see langword="null" />.
		///	</returns>
		public static bool? ToBoolean(this string booleanValue)
		{
			if (string.IsNullOrEmpty(booleanValue))
				return null;

			booleanValue = booleanValue.Trim();

			if (string.Compare(booleanValue, "True", StringComparison.OrdinalIgnoreCase) == 0)
				return true;
			if (string.Compare(booleanValue, "Yes", StringComparison.OrdinalIgnoreCase) == 0)
				return true;
			if (string.Compare(booleanValue, "1", StringComparison.OrdinalIgnoreCase) == 0)
				return true;

			if (string.Compare(booleanValue, "False", StringComparison.OrdinalIgnoreCase) == 0)
				return false;
			if (string.Compare(booleanValue, "No", StringComparison.OrdinalIgnoreCase) == 0)
				return false;
			if (string.Compare(booleanValue, "0", StringComparison.OrdinalIgnoreCase) == 0)
				return false;

			return null;
		}

		/// <summary>
		/// Converts a <see langword="string" /> to a <see cref="System.Byte"/> array that represents it.
		/// </summary>
		/// <param name="text">
		/// The <see cref="System.String">text</see> with the data to convert into a <see cref="System.Byte">byte[]</see>.
		/// </param>
		/// <returns>
		/// Returns the encoded <see cref="System.Byte">byte[]</see> of the <see langword="string" />
		///	<paramref name="text" />.
		///	</returns>
		public static byte[] ToBytes(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return new byte[0];

			return System.Text.Encoding.Unicode.GetBytes(text);
		}

		/// <summary>
		///		Converts a <see langword="string" /> to a <see cref="System.Byte"/> array that represents it.
		/// </summary>
		/// <param name="text">
		/// The <see cref="System.String">text</see> with the data to convert into a <see cref="System.Byte">byte[]</see>.
		/// </param>
		/// <param name="absoluteTextLength">
		///	The length the <see cref="System.String">text</see> is padded to before creating the encoded
		///	<see cref="System.Byte">byte[]</see>.
		///</param>
		/// <returns>
		/// Returns the encoded <see cref="System.Byte">byte[]</see> of the <see langword="string" />
		///	<paramref name="text" /> after it is padded to the length <paramref name="absoluteTextLength" />.
		///	</returns>
		public static byte[] ToBytes(this string text, int absoluteTextLength)
		{
			if (string.IsNullOrEmpty(text))
				return new byte[0];

			if (absoluteTextLength < 1)
				return new byte[0];

			text = text.PadRight(absoluteTextLength);

			return System.Text.Encoding.Unicode.GetBytes(text);
		}

		/// <overloads>Converts a collection of byte comma delimited values into a byte array.</overloads>
		/// <returns>
		/// Returns the encoded collection of comma delimited single-byte values into a <see cref="System.Byte"/> array. 
		/// </returns>
		/// <example>
		/// 	<code>
		/// 		"104,042,211".ToBytesByDelimiter()
		/// 	 
		/// 		// The above example will return an array of 3 bytes.
		///			// byte[0] on the above array would be 104.
		///			// byte[1] on the above array would be 42.
		///			// byte[2] on the above array would be 211.
		///			// Each represents that actual hex value for 0x68, 0x2A, and 0xD3
		/// 	</code>
		/// </example>
		public static byte[] ToBytesByDelimiter(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return new byte[0];

			List<byte> encodedBytes = new List<byte>();
			foreach (string encodedByte in text.Split(','))
			{
				if (string.IsNullOrEmpty(encodedByte))
					continue;

				encodedBytes.Add(byte.Parse(encodedByte, CultureInfo.InvariantCulture));
			}

			return encodedBytes.ToArray();
		}

		/// <summary>Converts a <see cref="System.String"/> to its Comma-separated-value (CSV) equivalent.</summary>
		/// <param name="text">The <see cref="System.String">text</see> to convert into CSV.</param>
		/// <returns>
		/// Returns the converted CSV of the text <paramref name="text" />.
		///	</returns>
		public static string ToCsv(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			// The needs to be double quoted into itself (escaped) by another double quotation
			return "\"" + text.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>Converts a string to a <see cref="System.DBNull" /> type.</summary>
		/// <param name="text">
		///		The value to convert.
		///	</param>
		/// <returns>
		///		<para>
		///			If <paramref name="text" /> represents an empty string, the <see cref="System.DBNull.Value" /> is returned;
		///			otherwise the actual text <paramref name="text"/> is returned
		///		</para>
		///	</returns>
		public static object ToDatabaseValue(this string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return DBNull.Value;
			}
			else
			{
				return text;
			}
		}

		/// <summary>Converts the string representation of a decimal to its <see cref="System.Decimal"/> equivalent.</summary>
		/// <param name="text">The string representation of a decimal, or <see langword="null" /> if unrecognized (non-numeric).</param>
		/// <returns>Returns <see langword="null" /> or the <see cref="System.Decimal"/> equivalent of <paramref name="text"/>.</returns>
		/// <remarks>Removes all punctuation except a decimal point before attempting conversion.</remarks>
		public static decimal? ToDecimal(this string text)
		{
			#region Purify by removing all other text

			string cleanText = ToNumeric(text, false, true);

			#endregion Purify by removing all other text

			decimal convertedNumber = 0.0M;
			return (decimal.TryParse(cleanText, out convertedNumber)) ? (decimal?)convertedNumber : null;
		}

		/// <overloads>Converts the string representation of a decimal to its <see cref="System.Decimal"/> equivalent.</overloads>
		/// <param name="text">The string representation of a decimal.</param>
		/// <returns>Returns zero or the <see cref="System.Decimal" /> equivalent of <paramref name="text"/>.</returns>
		/// <remarks>Removes all punctuation except a decimal point before attempting conversion.</remarks>
		public static decimal ToDecimalOrZero(this string text)
		{
			decimal? value = text.ToDecimal();
			return value ?? 0.0M;
		}

		/// <summary>Converts a <see cref="System.String"/> to its HTML equivalent.</summary>
		/// <param name="text">The <see cref="System.String">text</see> to convert into all of its HTML equivalent.</param>
		/// <returns>
		/// Returns the converted HTML of the text <paramref name="text" />.
		///	</returns>
		public static string ToHtml(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			string value = "";
			foreach (var c in text)
			{
				value += CharHelper.ToHtml(c);
			}
			return value;
		}

		/// <summary>Converts the string representation of an integer to its <see cref="System.Int32"/> equivalent.</summary>
		/// <param name="text">The string representation of an integer or null if not a number (non-numeric).</param>
		/// <returns>Returns <see langword="null" /> or the <see cref="System.Int32"/> equivalent of <paramref name="text"/>.</returns>
		/// <remarks>Removes all punctuation before attempting conversion.</remarks>
		public static int? ToInt(this string text)
		{
			string value = ToNumericText(text);
			int convertedNumber = 0;
			return (int.TryParse(value, out convertedNumber)) ? (int?)convertedNumber : null;
		}

		/// <overloads>Converts the string representation of an integer to its <see cref="System.Int32"/> equivalent.</overloads>
		/// <param name="text">The string representation of an integer, defaults to zero (0)  if unrecognized (non-numeric).</param>
		/// <returns>Returns zero or the <see cref="System.Int32" /> equivalent of <paramref name="text"/>.</returns>
		/// <remarks>Removes all punctuation before attempting conversion.</remarks>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
		public static int ToIntOrZero(this string text)
		{
			int? value = text.ToInt();
			return value ?? 0;
		}
		/// <overloads>Converts a <see cref="System.String"/> to a <see cref="System.Collections.Generic.List{T}"/> of type <see cref="System.String"/>.</overloads>
		/// <summary>Converts a <see cref="System.String"/> to a <see cref="System.Collections.Generic.List{T}"/> of type <see cref="System.String"/>.</summary>
		/// <param name="text">The text to divide into items.</param>
		/// <param name="itemLength">The maximum length of each <see cref="System.String"/> item.</param>
		/// <returns>A <see cref="System.Collections.Generic.List{T}"/> of <see cref="System.String"/> items <paramref name="text" /> divided by itemLength
		/// characters per item.</returns>
		/// <remarks>If itemLength >= text.Length, one item is returned.</remarks>
		/// <example>
		/// 	<code>
		/// 		string longText1 = "21.32,246.5798";
		///
		/// 		List&lt;string&gt; listOfDelimitedItems;
		/// 		    
		/// 		listOfDelimitedItems = longText1.ToList(7);
		/// 		// listOfDelimitedItems Item0 is "21.32,2", Item1 is "46.5798"
		/// 	</code>
		/// </example>
		public static List<string> ToList(this string text, int itemLength)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			if (!(itemLength > 0))
				throw new ArgumentOutOfRangeException("itemLength");

			int fullLength = text.Length;
			if (fullLength > itemLength)
			{
				List<string> fixedItems = new List<string>();

				for (int index = 0; index < fullLength; index += itemLength)
				{
					fixedItems.Add(text.Substring(index, Math.Min(fullLength - index, itemLength)));
				}

				return fixedItems;
			}

			return new List<string>() { text };
		}

		/// <summary>Converts the string representation of a long to its <see cref="System.Int64"/> equivalent.</summary>
		/// <param name="text">The string representation of a long or null if not a number (non-numeric).</param>
		/// <returns>Returns <see langword="null" /> or the <see cref="System.Int64"/> equivalent of <paramref name="text"/>.</returns>
		/// <remarks>Removes all punctuation before attempting conversion.</remarks>
		public static long? ToLong(this string text)
		{
			string value = ToNumericText(text);
			long convertedNumber = 0L;
			return (long.TryParse(value, out convertedNumber)) ? (long?)convertedNumber : null;
		}

		/// <overloads>Converts the string representation of an long to its <see cref="System.Int64"/> equivalent.</overloads>
		/// <param name="text">The string representation of an long or null if not a number (non-numeric).</param>
		/// <returns>Returns zero or the <see cref="System.Int64" /> equivalent of <paramref name="text"/>.</returns>
		/// <remarks>Removes all punctuation before attempting conversion.</remarks>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
		public static long ToLongOrZero(this string text)
		{
			long? value = text.ToLong();
			return value ?? 0L;
		}

		/// <summary>
		/// Clears <paramref name="text"/> from its non-numeric characters.
		/// </summary>
		/// <param name="text">The value to purify.</param>
		/// <returns>The purified value.</returns>
		/// <example>
		/// 	<code>
		/// 		// This example shows the results of calling ToNumeric.
		/// 		string cleanText;
		///			
		///			cleanText = "abcde".ToNumeric(); // Returns "";
		///			cleanText = "23.45653".ToNumeric(); // Returns "2345653";
		///			cleanText = "280-3246-111".ToNumeric(); // Returns "2803246111";
		///			cleanText = "faweg;alkw9843gawjes3r".ToNumeric(); // Returns "98433";
		///			cleanText = "Every12Good43*1".ToNumeric(); // Returns "12431";
		/// 	</code>
		/// </example>
		public static string ToNumeric(this string text)
		{
			return ToNumeric(text, false, false);
		}

		/// <summary>
		/// Clears <paramref name="text"/> from its non-numeric characters.
		/// </summary>
		/// <param name="text">The value to purify.</param>
		/// <param name="keepDashes">Should dashes be kept in the final value.</param>
		/// <returns>The purified value.</returns>
		public static string ToNumeric(this string text, bool keepDashes)
		{
			return ToNumeric(text, keepDashes, false);
		}

		/// <summary>
		/// Clears <paramref name="text"/> from its non-numeric characters.
		/// </summary>
		/// <param name="text">The value to purify.</param>
		/// <param name="keepDashes">Should dashes be kept in the final value.</param>
		/// <param name="keepDecimals">Should decimals be kept in the final value.</param>
		/// <returns>The purified value.</returns>
		/// <example>
		/// 	<code>
		/// 		// This example shows the results of calling ToNumeric.
		/// 		string cleanText;
		///			
		///			cleanText = "abcde".ToNumeric(true); // Returns "";
		///			cleanText = "23.45653".ToNumeric(true, true); // Returns "23.45653";
		///			cleanText = "280-3246-111".ToNumeric(true); // Returns "280-3246-111";
		///			cleanText = "faweg;alkw9843gawjes3r".ToNumeric(true); // Returns "98433";
		///			cleanText = "Every12Good43*1".ToNumeric(true); // Returns "12431";
		/// 	</code>
		/// </example>
		public static string ToNumeric(this string text, bool keepDashes, bool keepDecimals)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			StringBuilder value = new StringBuilder();
			foreach (var c in text)
			{
				if (char.IsNumber(c))
				{
					value.Append(c);
				}
				else if (keepDashes && c == '-')
				{
					value.Append(c);
				}
				else if (keepDecimals && c == '.')
				{
					value.Append(c);
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// Clears the supplied <paramref name="text"/> of non-numeric characters and returns all
		/// of its digits.
		/// </summary>
		/// <param name="text">The text to convert into digits only.</param>
		/// <returns>All digits within <paramref name="text"/>.</returns>
		public static string ToNumericText(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			StringBuilder value = new StringBuilder();
			foreach (var c in text)
			{
				if (char.IsNumber(c))
				{
					value.Append(c);
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// Deserializes an XML document into an instance of <paramref name="newType" />.
		/// </summary>
		/// <param name="xmlText">
		/// The XmlText to deserialize into the instance of <paramref name="newType" />. 
		/// </param>
		/// <param name="newType">
		/// The Type of the object (or inherited object) of the newly returned object.
		/// </param>
		/// <returns>An instance of the Type <paramref name="newType" />.</returns>
		public static object ToObject(this string xmlText, Type newType)
		{
			if (string.IsNullOrEmpty(xmlText))
				return null;

			if (newType == null)
				return null;

			using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlText)))
			{
				XmlSerializer xmlSerializedWriter = new XmlSerializer(newType);

				return xmlSerializedWriter.Deserialize(ms);
			}
		}

		/// <summary>
		/// Deserializes an XML document into an instance of <paramref name="newType" />.  This method uses a DataContractSerializers
		/// instead of XMLSerializers.  The XML must have the root-element of a DataContract attribute to be deserialized.
		/// </summary>
		/// <param name="xmlText">
		/// The XmlText to deserialize into the instance of <paramref name="newType" />. 
		/// </param>
		/// <param name="newType">
		/// The Type of the object (or inherited object) of the newly returned object.
		/// </param>
		/// <returns>An instance of the Type <paramref name="newType" />.</returns>
		public static object ToObjectByDataContract(this string xmlText, Type newType)
		{
			if (string.IsNullOrEmpty(xmlText))
				return null;

			if (newType == null)
				return null;

			using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlText)))
			{
				DataContractSerializer serializer = new DataContractSerializer(newType);

				return serializer.ReadObject(ms);
			}
		}

		/// <summary>
		/// 	<para>
		/// 		Deserializes an XML document into an instance of <typeparamref name="T" />.  This method uses a DataContractSerializers
		/// 		instead of XMLSerializers.  The XML must have the root-element of a DataContract attribute to be deserialized.
		/// 	</para>
		/// </summary>
		/// <typeparam name="T">The object Type to return.</typeparam>
		/// <param name="xmlText">
		/// 	<para>
		/// 		The XmlText to deserialize into an instance of <typeparamref name="T" />. 
		/// 	</para>
		/// </param>
		/// <returns>
		/// 	<para>An instance of the Type <typeparamref name="T" />.</para>
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
		public static T ToObjectByDataContract<T>(this string xmlText)
		{
			if (string.IsNullOrEmpty(xmlText))
				return default(T);

			using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlText)))
			{
				DataContractSerializer serializer = new DataContractSerializer(typeof(T));

				return (T)serializer.ReadObject(ms);
			}
		}

		/// <summary>Converts a <see cref="System.String"/> to a <see cref="System.Security.SecureString"/>.</summary>
		/// <param name="text">The text to convert into a <see cref="System.Security.SecureString"/>.</param>
		/// <returns>A new instance of the <see cref="System.Security.SecureString"/> class that has the value
		/// of the string represented by the specified <see cref="System.String"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="text"/> is null.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="text"/> has a length of 65,536 or greater.
		/// </exception>
		public static SecureString ToSecureString(this string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			SecureString secureString = new SecureString();
			try
			{
				foreach (var c in text)
				{
					secureString.AppendChar(c);
				}
				secureString.MakeReadOnly();
			}
			catch (Exception)
			{
				if (secureString != null)
				{
					secureString.Dispose();
				}
				throw;
			}
			return secureString;
		}

		/// <summary>Converts an array of strings to a unique and sorted array.</summary>
		/// <param name="value">The array of strings to convert to a unique and sorted array.</param>
		/// <returns>
		/// A <see cref="System.String">String[]</see> that represents a unique and sorted array.
		/// </returns>
		public static string[] ToSortedUniqueArray(this string[] value)
		{
			if (value == null)
				return new string[0];

			return value.ToSortedUniqueList().ToArray();
		}

		/// <summary>Converts an array of strings to a unique and sorted <see cref="System.Collections.Generic.List{T}">List[string]</see>.</summary>
		/// <param name="value">The array of strings to convert to a unique and sorted <see cref="System.Collections.Generic.List{T}">List[string]</see>.</param>
		/// <returns>
		/// A <see cref="System.Collections.Generic.List{T}">List[string]</see> that represents a unique and sorted array.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public static List<string> ToSortedUniqueList(this string[] value)
		{
			if (value == null)
				return new List<string>();

			List<string> uniqueValues = ArrayHelper.ToUniqueList(value);
			uniqueValues.Sort();

			return uniqueValues;
		}

		/// <summary>Removes leading and trailing whitespace characters from the given <paramref name="value" />, returns null if the value is blank.</summary>
		/// <param name="value">
		///		<para>
		///			The string, which is trimmed for leading and ending blank characters.
		///		</para>
		///	</param>
		/// <returns>
		///		<para>
		///			The trimmed string.
		///		</para>
		///	</returns>
		public static string TrimToNull(this string value)
		{
			if (string.IsNullOrEmpty(value))
				return null;

			value = value.Trim();

			if (string.IsNullOrEmpty(value))
				return null;

			return value;
		}

		/// <overloads>
		///		<para>
		///			Reads the first instance of an attribute inside a <paramref name="xmlText"/>.
		///		</para>
		///	</overloads>
		/// <summary>
		///		<para>
		///			Reads the first instance of an attribute inside a <paramref name="xmlText"/>, ignoring
		///			the casing of the names.
		///		</para>
		///	</summary>
		/// <param name="xmlText">
		///		<para>
		///			The Xml <see cref="System.String">text</see> to parse.
		///		</para>
		///	</param>
		/// <param name="elementName">
		///		<para>
		///			The element, which should contain the attribute.
		///		</para>
		///	</param>
		/// <param name="attributeName">
		///		<para>
		///			The name of the attribute to read the value from.
		///		</para>
		///	</param>
		/// <returns>
		///		<para>
		///			A <see cref="System.String">string</see> representing the value of the attribute
		///			or <see langword="null" />.
		///		</para>
		///	</returns>
		public static string XmlReadAttribute(this string xmlText, string elementName, string attributeName)
		{
			return XmlReadAttribute(xmlText, elementName, attributeName, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		///		<para>
		///			Reads the first instance of an attribute inside a <paramref name="xmlText"/> using the 
		///			casing specified in <paramref name="stringComparison" />.
		///		</para>
		///	</summary>
		/// <param name="xmlText">
		///		<para>
		///			The Xml <see cref="System.String">text</see> to parse.
		///		</para>
		///	</param>
		/// <param name="elementName">
		///		<para>
		///			The element, which should contain the attribute.
		///		</para>
		///	</param>
		/// <param name="attributeName">
		///		<para>
		///			The name of the attribute to read the value from.
		///		</para>
		///	</param>
		/// <param name="stringComparison">
		///		<para>
		///			The <see cref="System.StringComparison">string comparison</see> method to compare 
		///			the <paramref name="elementName" /> and <paramref name="attributeName"/>.
		///		</para>
		///	</param>
		/// <returns>
		///		<para>
		///			A <see cref="System.String">string</see> representing the value of the attribute
		///			or <see langword="null" />.
		///		</para>
		///	</returns>
		public static string XmlReadAttribute(this string xmlText, string elementName, string attributeName, StringComparison stringComparison)
		{
			if (string.IsNullOrEmpty(xmlText))
				throw new ArgumentNullException("xmlText");

			if (string.IsNullOrEmpty(attributeName))
				throw new ArgumentNullException("attributeName");

			if (string.IsNullOrEmpty(elementName))
				throw new ArgumentNullException("elementName");

			using (StringReader sr = new StringReader(xmlText))
			{
				XmlTextReader xmlReader = new XmlTextReader(sr);
				xmlReader.WhitespaceHandling = WhitespaceHandling.None;
				xmlReader.XmlResolver = null;
				while (xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						case XmlNodeType.Element:

							if (string.Compare(xmlReader.LocalName, elementName, stringComparison) != 0)
							{
								continue;
							}

							while (xmlReader.MoveToNextAttribute())
							{
								if (string.Compare(xmlReader.Name, attributeName, stringComparison) != 0)
								{
									continue;
								}

								return xmlReader.Value;
							}
							break;
					}
				}
			}

			return null;
		}
		#endregion METHODS
	}
}
