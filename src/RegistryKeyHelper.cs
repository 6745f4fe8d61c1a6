using System;
using System.Linq.Expressions;
using Microsoft.Win32;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;


namespace Helpers.Extensions
{
	///<summary>Provides methods related to instances of <see cref="RegistryKey"/>.</summary>
	public static class RegistryKeyHelper
	{
		/// <summary>Deletes a value if it exists.</summary>
		/// <param name="registryKey">The <see cref="RegistryKey"/> to act on.</param>
		/// <param name="valueName">Name of the value to delete.</param>
		/// <returns><see langword="true"/> if the value existed and was successfully deleted, <see langword="false"/> if the value
		/// did not exist.</returns>
		public static bool DeleteValueSafely(this RegistryKey registryKey, string valueName)
		{
			if (registryKey == null) throw new ArgumentNullOrEmptyException("registryKey");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			// try reading out an existing value
			Object obj = registryKey.GetValue(valueName);
			if (obj == null) return false;

			registryKey.DeleteValue(valueName, false);

			return true;
		}


		/// <summary>Deletes a value if it exists.</summary>
		/// <param name="rootKey">The <see cref="RegistryKey"/> to start looking at.</param>
		/// <param name="keyPath">The registry key's path. This can be an absolute path beginning
		/// with either <see cref="Registry.LocalMachine"/> or <see cref="Registry.CurrentUser"/> or
		/// it's a sub key name relative to the <paramref name="rootKey"/>.</param>
		/// <param name="valueName">Name of the value to delete.</param>
		/// <returns><see langword="true"/> if the value existed and was successfully deleted or the key did not exist,
		/// <see langword="false"/> if the value did not exist.</returns>
		public static bool DeleteValueSafely(this RegistryKey rootKey, string keyPath, string valueName)
		{
			if (rootKey == null) throw new ArgumentNullException("rootKey");
			if (String.IsNullOrEmpty(keyPath)) throw new ArgumentNullOrEmptyException("keyPath");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			RegistryKey registryKey = null;
			try
			{
				registryKey = rootKey.OpenSubKey(keyPath, true);
				if (registryKey == null) return true;

				return registryKey.DeleteValueSafely(valueName);
			}
			finally
			{
				if (registryKey != null)
				{
					registryKey.Dispose();
				}
			}
		}


		/// <summary>
		/// Returns the registry value defined by the path in <paramref name="valueName"/>.
		/// </summary>
		/// <param name="registryKey">The RegistryKey where to get the value from.</param>
		/// <param name="valueName">The full path to the value, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings\\UseSetupWriteFilter</i>.</param>
		/// <returns>
		/// The YES, NO or Yes, No value if the value existed and could be converted properly, or
		/// <see langword="null" /> otherwise.</returns>
		public static bool? GetValueAsBool(this RegistryKey registryKey, string valueName)
		{
			if (registryKey == null) return null;
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			Object value = registryKey.GetValue(valueName);
			if (value == null) return null;

			string str = value.ToString().Trim();
			bool retVal;
			if (Boolean.TryParse(str, out retVal))
			{
				return retVal;
			}

			if (str.Equals("yes", StringComparison.OrdinalIgnoreCase)) return true;
			if (str.Equals("no", StringComparison.OrdinalIgnoreCase)) return false;

			if (str.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
			if (str.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;

			if (str.Equals("1", StringComparison.OrdinalIgnoreCase)) return true;
			if (str.Equals("0", StringComparison.OrdinalIgnoreCase)) return false;
			if (str.Equals("-1", StringComparison.OrdinalIgnoreCase)) return true;

			return null;
		}


		/// <summary>
		/// Returns the registry value defined by the path in <paramref name="valueName"/>.
		/// </summary>
		/// <param name="registryKey">The RegistryKey where to get the value from.</param>
		/// <param name="valueName">The full path to the value, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings\\UseSetupWriteFilter</i>.</param>
		/// <returns>
		/// The value, or <see langword="null" /> if the value could not be found or converted properly.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static byte[] GetValueAsBytes(this RegistryKey registryKey, string valueName)
		{
			if (registryKey == null) return null;
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			var value = registryKey.GetValue(valueName, null);

			try
			{
				return (byte[])value;
			}
			catch
			{
				return null;
			}
		}


		/// <summary>
		/// Returns the registry value defined by the path in <paramref name="valueName"/>.
		/// </summary>
		/// <param name="registryKey">The RegistryKey where to get the value from.</param>
		/// <param name="valueName">The full path to the value, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings\\UseSetupWriteFilter</i>.</param>
		/// <returns>
		/// The value, or <see langword="null" /> if the value could not be found or converted properly.
		/// </returns>
		public static string GetValueAsText(this RegistryKey registryKey, string valueName)
		{
			if (registryKey == null) return null;
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			Object value = registryKey.GetValue(valueName);
			return value == null ? null : value.ToString();
		}


		/// <summary>
		/// Returns the registry value defined by the path in <paramref name="keyPath"/>.
		/// </summary>
		/// <param name="root">The root RegistryKey where to get the value from.</param>
		/// <param name="keyPath">The path of the registry key, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings</i>.</param>
		/// <param name="valueName">The full path to the value, e.g. <i>UseSetupWriteFilter</i>.</param>
		/// <returns>
		/// The value, or <see langword="null" /> if the value could not be found or converted properly.
		/// </returns>
		public static string GetValueAsText(this RegistryKey root, string keyPath, string valueName)
		{
			if (root == null) return null;
			if (String.IsNullOrEmpty(keyPath)) throw new ArgumentNullOrEmptyException("keyPath");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			RegistryKey registryKey = root.OpenSubKey(keyPath);
			try
			{
				if (registryKey == null) return null;

				Object value = registryKey.GetValue(valueName);
				return value == null ? null : value.ToString();
			}
			finally
			{
				if (registryKey != null) registryKey.Dispose();
			}
		}


		/// <summary>
		/// Returns the registry value defined by the path in <paramref name="valueName"/>.
		/// </summary>
		/// <param name="registryKey">The RegistryKey where to get the value from.</param>
		/// <param name="valueName">The full path to the value, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings\\UseSetupWriteFilter</i>.</param>
		/// <returns>
		/// The value, or <see langword="null" /> if the value could not be found or converted properly.
		/// </returns>
		public static int? GetValueAsInt32(this RegistryKey registryKey, string valueName)
		{
			if (registryKey == null) return null;
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			Object value = registryKey.GetValue(valueName);
			string strVal = value as string;
			if (strVal != null)
			{
				int retVal;
				if (Int32.TryParse(strVal, out retVal))
				{
					return retVal;
				}
				else
				{
					return Int32.TryParse(strVal, NumberStyles.Integer, CultureInfo.InvariantCulture, out retVal) ? retVal : (Int32?)null;
				}
			}
			else if (value is Int32)
			{
				return (Int32)value;
			}
			else
			{
				try
				{
					return value == null ? (Int32?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
				catch (InvalidCastException) { return null; }
				catch (OverflowException) { return null; }
			}
		}


		/// <summary>
		/// Returns the registry value defined by the path in <paramref name="keyPath"/>.
		/// </summary>
		/// <param name="root">The root RegistryKey where to get the value from.</param>
		/// <param name="keyPath">The path of the registry key, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings</i>.</param>
		/// <param name="valueName">The full path to the value, e.g. <i>UseSetupWriteFilter</i>.</param>
		/// <returns>
		/// The value, or <see langword="null" /> if the value could not be found or converted properly.
		/// </returns>
		public static int? GetValueAsInt32(this RegistryKey root, string keyPath, string valueName)
		{
			if (root == null) return null;
			if (String.IsNullOrEmpty(keyPath)) throw new ArgumentNullOrEmptyException("keyPath");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			RegistryKey registryKey = root.OpenSubKey(keyPath);
			try
			{
				if (registryKey == null) return null;

				return registryKey.GetValueAsInt32(valueName);
			}
			finally
			{
				if (registryKey != null) registryKey.Dispose();
			}
		}


		/// <summary>
		/// Sets the registry binary value defined by the path in <paramref name="valueName"/>.
		/// </summary>
		/// <param name="root">The root RegistryKey where to set the value from, e.g. <code>Registry.CurrentConfig</code>.
		/// Use various combinataions of <code>Registry.CurrentConfig.OpenSubKey(key, true).CreateSubKey(path, true).OpenSubKey(valueName, true);</code>
		/// if you want to target a larger slot in the registry.</param>
		/// <param name="keyPath">Key path, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings</i>.</param>
		/// <param name="valueName">Name of the value, e.g. <i>UseSetupWriteFilter</i>. </param>
		/// <param name="value">The value to set this property to.</param>
		public static void SetValueAsBinary(this RegistryKey root, string keyPath, string valueName, byte[] value)
		{
			if (root == null) throw new ArgumentNullException("root");
			if (String.IsNullOrEmpty(keyPath)) throw new ArgumentNullOrEmptyException("keyPath");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			RegistryKey registryKey = null;
			try
			{
				registryKey = root.OpenSubKey(keyPath, true);
				if (registryKey == null)
				{
					registryKey = root.CreateSubKey(keyPath);
				}

				// Schreiben falls nötig
				registryKey.SetValue(valueName, value, RegistryValueKind.Binary);
			}
			finally
			{ // Dispose unmanaged ressource:
				if (registryKey != null)
				{
					registryKey.Dispose();
				}
			}
		}


		/// <summary>
		/// Sets the registry value defined by the path in <paramref name="valueName"/> – if necessary.
		/// </summary>
		/// <param name="root">The root RegistryKey where to set the value from, e.g. <code>Registry.CurrentConfig</code>.
		/// Use various combinataions of <code>Registry.CurrentConfig.OpenSubKey(key, true).CreateSubKey(path, true).OpenSubKey(valueName, true);</code>
		/// if you want to target a larger slot in the registry.</param>
		/// <param name="keyPath">Key path, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings</i>.</param>
		/// <param name="valueName">Name of the value, e.g. <i>UseSetupWriteFilter</i>. </param>
		/// <param name="value">The value to set this property to.</param>
		public static void SetValueAsInt32(this RegistryKey root, string keyPath, string valueName, int value)
		{
			if (root == null) throw new ArgumentNullException("root");
			if (String.IsNullOrEmpty(keyPath)) throw new ArgumentNullOrEmptyException("keyPath");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			RegistryKey registryKey = null;
			try
			{
				registryKey = root.OpenSubKey(keyPath, true);
				if (registryKey == null)
				{
					registryKey = root.CreateSubKey(keyPath);
					registryKey.SetValue(valueName, value, RegistryValueKind.DWord);
					return;
				}

				// Unnötiges Schreiben vermeiden
				int? curRegValueNullable = registryKey.GetValueAsInt32(valueName);
				if (curRegValueNullable.HasValue && (curRegValueNullable.Value == value)) return;

				// Schreiben falls nötig
				registryKey.SetValue(valueName, value, RegistryValueKind.DWord);
			}
			finally
			{ // Dispose unmanaged ressource:
				if (registryKey != null)
				{
					registryKey.Dispose();
				}
			}
		}


		/// <summary>
		/// Sets the registry value defined by the path in <paramref name="valueName"/> – if necessary.
		/// </summary>
		/// <param name="root">The root RegistryKey where to set the value from, e.g. <code>Registry.CurrentConfig</code>.
		/// Use various combinataions of <code>Registry.CurrentConfig.OpenSubKey(key, true).CreateSubKey(path, true).OpenSubKey(valueName, true);</code>
		/// if you want to target a larger slot in the registry.</param>
		/// <param name="keyPath">Key path, e.g. <i>Software\\Microsoft\\Windows\\CurrentVersion\\ConnectionSettings</i>.</param>
		/// <param name="valueName">Name of the value, e.g. <i>UseSetupWriteFilter</i>. </param>
		/// <param name="value">The value to set this property to.</param>
		public static void SetValueAsText(this RegistryKey root, string keyPath, string valueName, string value)
		{
			if (root == null) throw new ArgumentNullException("root");
			if (String.IsNullOrEmpty(keyPath)) throw new ArgumentNullOrEmptyException("keyPath");
			if (String.IsNullOrEmpty(valueName)) throw new ArgumentNullOrEmptyException("valueName");

			RegistryKey registryKey = null;
			try
			{
				registryKey = root.OpenSubKey(keyPath, true);
				if (registryKey == null)
				{
					registryKey = root.CreateSubKey(keyPath);
					registryKey.SetValue(valueName, value ?? "", RegistryValueKind.String);
					return;
				}

				// Unnötiges Schreiben vermeiden
				string curRegValue = registryKey.GetValueAsText(valueName) ?? "";
				if (curRegValue == (value ?? "")) return;

				// Schreiben falls nötig
				registryKey.SetValue(valueName, value ?? "", RegistryValueKind.String);
			}
			finally
			{ // Dispose unmanaged ressource:
				if (registryKey != null)
				{
					registryKey.Dispose();
				}
			}
		}
	}
}
