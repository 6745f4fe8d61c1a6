using System;
using System.Text;
using System.Globalization;

namespace Helpers.Extensions
{
	/// <summary>Represents the progress of an operation.</summary>
	public class Progress
	{
		private string _message;

		/// <summary>Gets or sets the text of the message.</summary>
		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}

		/// <summary>
		///   Initializes an instance of the <see cref="Progress" /> class.
		/// </summary>
		public Progress()
		{
		}

		/// <summary>
		///   Initializes an instance of the <see cref="Progress" /> class.
		/// </summary>
		/// <param name="message">
		///   The message.
		/// </param>
		public Progress(string message)
		{
			_message = message;
		}

		/// <summary>
		///   Initializes an instance of the <see cref="Progress" /> class.
		/// </summary>
		/// <param name="message">
		///   The message.
		/// </param>
		/// <param name="args">
		///   Parameters which are formatted into <paramref name="message" />.
		/// </param>
		public Progress(string message, params object[] args)
			:
				this(message, CultureInfo.CurrentUICulture, args)
		{
		}

		/// <summary>
		///   Initializes an instance of the <see cref="Progress" /> class.
		/// </summary>
		/// <param name="message">
		///   The message.
		/// </param>
		/// <param name="cultureInfo">
		///   The <see cref="CultureInfo" /> to use when formatting the <paramref name="message" />.
		/// </param>
		/// <param name="args">
		///   Parameters which are formatted into <paramref name="message" />.
		/// </param>
		public Progress(string message, CultureInfo cultureInfo, params object[] args)
		{
			if (string.IsNullOrEmpty(message))
				throw new ArgumentNullException("message");

			if (args != null && args.Length > 0)
			{
				message = string.Format(cultureInfo, message, args);
			}

			_message = message;
		}

		/// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
		/// <remarks>Returns the progress message if it has been set, or the default ToString() behavior if it's not.</remarks>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return _message ?? base.ToString();
		}
	}

	/// <summary>Represents the progress of an operation dealing with files.</summary>
	public class FileProgress : Progress
	{
		#region FIELDS: FileProgress class

		private int? _fileIndex;
		private string _fileName;
		private int? _totalFiles;

		#endregion FIELDS

		#region PROPERTIES: FileProgress class
		/// <summary>
		///   Gets or sets the index of the file.
		/// </summary>
		/// <value>
		///   The index of the file.
		/// </value>
		public int? FileIndex
		{
			get
			{
				return _fileIndex;
			}
			set
			{
				_fileIndex = value;
			}
		}

		/// <summary>
		///   Gets or sets the name of the file.
		/// </summary>
		/// <value>
		///   The name of the file.
		/// </value>
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				_fileName = value;
			}
		}

		/// <summary>
		///   Gets or sets the total files.
		/// </summary>
		/// <value>
		///   The total files.
		/// </value>
		public int? TotalFiles
		{
			get
			{
				return _totalFiles;
			}
			set
			{
				_totalFiles = value;
			}
		}

		#endregion PROPERTIES

		#region CONSTRUCTORS: FileProgress class

		/// <summary>
		///   Initializes an instance of the <see cref="FileProgress" /> class with default initial parameters.
		/// </summary>
		public FileProgress()
			: base()
		{
		}

		/// <summary>
		///   Initializes an instance of the <see cref="FileProgress" /> class with the message specified.
		/// </summary>
		/// <param name="message">
		///   The message.
		/// </param>
		public FileProgress(string message)
			: base(message)
		{
		}

		#endregion CONSTRUCTORS

		#region METHODS: FileProgress class

		/// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			string message = this.Message;
			bool hasFileName = !string.IsNullOrEmpty(_fileName);
			bool hasIndexAndTotal = _fileIndex.HasValue && _totalFiles.HasValue;
			bool hasMessage = !string.IsNullOrEmpty(message);

			StringBuilder sb = new StringBuilder();
			if (hasMessage)
			{
				sb.Append(message);
			}
			if (hasIndexAndTotal)
			{
				if (sb.Length > 0)
				{
					sb.Append(" ");
				}

				sb.AppendFormat(CultureInfo.CurrentUICulture, (_totalFiles < 100 && _totalFiles.HasValue) ? "({0:00} of {1:00})" : "({0:000} of {1:000})", _fileIndex, _totalFiles);
			}
			if (hasFileName)
			{
				if (sb.Length > 0)
				{
					sb.Append(": ");
				}

				sb.Append(_fileName);
			}

			return sb.ToString();
		}

		#endregion METHODS
	}
}
