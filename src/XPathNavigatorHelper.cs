/*
 * Reads attributes and XPath results from an XPathNavigator. The attribute readers move the
 * navigator onto its attributes and, in finally, back to the parent, so the caller's navigator
 * ends on the element it started on. They expect the navigator to sit on an element. ReadString
 * and Select take a namespace resolver so that prefixed queries resolve.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Helpers.Extensions
{
	public static class XPathNavigatorHelper
	{
		#region public static string ReadAttribute(this XPathNavigator navigator, string attributeName)
		public static string ReadAttribute(this XPathNavigator navigator, string attributeName)
		{
			if(navigator == null) throw(new ArgumentNullException("navigator"));

			if(string.IsNullOrEmpty(attributeName)) return(null);
			if(!navigator.HasAttributes) return(null);
			// Every early return happens before any move, so only a successful move onto an
			// attribute needs the MoveToParent in finally.
			if(!navigator.MoveToFirstAttribute()) return(null);

			try
			{
				// Name is the qualified name and the match is case-sensitive, so 'xml:lang' is
				// needed to find a prefixed attribute, and 'lang' would not match it.
				if(navigator.Name.Equals(attributeName, StringComparison.Ordinal)) return(navigator.Value);

				while(navigator.MoveToNextAttribute())
				{
					if(navigator.Name.Equals(attributeName, StringComparison.Ordinal))
					{
						return(navigator.Value);
					}
				}
			}
			finally
			{
				navigator.MoveToParent();
			}

			return(null);
		}
		#endregion

		#region public static Dictionary<string, string> ReadAttributes(this XPathNavigator navigator)
		public static Dictionary<string, string> ReadAttributes(this XPathNavigator navigator)
		{
			if(navigator == null) throw(new ArgumentNullException("navigator"));

			// Returns null rather than an empty dictionary when the element has no attributes.
			if(!navigator.HasAttributes) return(null);
			if(!navigator.MoveToFirstAttribute()) return(null);

			try
			{
				Dictionary<string, string> attributes = new Dictionary<string, string>();

				attributes.Add(navigator.Name, navigator.Value);

				while(navigator.MoveToNextAttribute())
				{
					attributes.Add(navigator.Name, navigator.Value);
				}

				return(attributes);
			}
			finally
			{
				navigator.MoveToParent();
			}
		}
		#endregion

		#region public static string ReadString(this XPathNavigator navigator, IXmlNamespaceResolver namespaceResolver, string query)
		public static string ReadString(this XPathNavigator navigator, IXmlNamespaceResolver namespaceResolver, string query)
		{
			if(navigator == null) throw(new ArgumentNullException("navigator"));

			// SelectSingleNode returns a separate navigator, so the caller's position stays
			// unchanged; only the first matching node's Value is returned.
			XPathNavigator resultNavigator = navigator.SelectSingleNode(query, namespaceResolver);

			return(resultNavigator == null ? null : resultNavigator.Value);
		}
		#endregion

		#region public static XPathNodeIterator Select(this XPathNavigator navigator, IXmlNamespaceResolver namespaceResolver, string query)
		public static XPathNodeIterator Select(this XPathNavigator navigator, IXmlNamespaceResolver namespaceResolver, string query)
		{
			if(navigator == null) throw(new ArgumentNullException("navigator"));

			return(navigator.Select(query, namespaceResolver));
		}
		#endregion
	}
}
