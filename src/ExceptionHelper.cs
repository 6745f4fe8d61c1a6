using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Globalization;
using System.ServiceModel;


namespace Helpers.Extensions
{
	///<summary>Provides methods related to instances of <see cref="Exception"/>.</summary>
	public static class ExceptionHelper
	{
		/// <summary>Determines whether the <see cref="Exception"/> is about a login failure although the user login/password is correct.</summary>
		/// <param name="exception">The <see cref="Exception"/> to test.</param>
		public static Boolean IsLogOnFailure(this Exception exception)
		{
			Win32Exception win32Exception = exception as Win32Exception;
			if (win32Exception != null) return win32Exception.IsLogOnFailure();

			var sqlEx = exception as SqlException;
			if (sqlEx != null) return sqlEx.IsLogOnFailure();

			return false;
		}


		/// <summary>Determines whether the <see cref="Exception"/> is about the SQL server being inaccessible.</summary>
		/// <param name="exception">The <see cref="Exception"/> to test.</param>
		public static Boolean IsSqlServerInaccessible(this Exception exception)
		{
			SqlException sqlEx = exception as SqlException;
			if (sqlEx != null) return sqlEx.IsSqlServerInaccessible();

			return false;
		}


		/// <summary>Provides a basic facility for converting an <see cref="Exception"/> to one that can be safely send to Microsoft Silverlight client.</summary>
		/// <param name="errorCode">The error code associated with the Exception.</param>
		[System.Diagnostics.DebuggerStepThrough]
		public static void ThrowToSilverlight(string errorCode) { ThrowToSilverlight((Exception)null, errorCode); }


		/// <summary>Provides a basic facility for converting an <see cref="Exception"/> to one that can be safely send to Microsoft Silverlight client.</summary>
		/// <param name="exception">The <see cref="Exception"/> to convert.</param>
		[System.Diagnostics.DebuggerStepThrough]
		public static void ThrowToSilverlight(this Exception exception) { exception.ThrowToSilverlight(null); }


		/// <summary>Provides a basic facility for converting an <see cref="Exception"/> to one that can be safely send to Microsoft Silverlight client.</summary>
		/// <param name="exception">The <see cref="Exception"/> to convert.</param>
		/// <param name="errorCode">The error code associated with the Exception.</param>
		[System.Diagnostics.DebuggerStepThrough]
		public static void ThrowToSilverlight(this Exception exception, String errorCode)
		{
			if (exception == null)
			{
				throw new FaultException("", new FaultCode(errorCode));
			}

			Dictionary<string, string> serializableInfo = new Dictionary<string, string>();
			Boolean foundKnownException = false;

			// Exception is a Win32 error
			Win32Exception w32Ex = exception as Win32Exception;
			if (w32Ex != null)
			{
				if (w32Ex.IsLogOnFailure())
				{
					foundKnownException = true;
					Int32 errNo = w32Ex.NativeErrorCode;
					serializableInfo.Add("Message", String.Format(CultureInfo.InvariantCulture, "{0}\r\n#{1}", w32Ex.Message, errNo));
					serializableInfo.Add("Details", w32Ex.GetType().FullName);
					serializableInfo.Add("Win32Exception.NativeErrorCode", errNo.ToString(CultureInfo.InvariantCulture));
					if (errorCode == null) errorCode = String.Format(CultureInfo.InvariantCulture, "Win32Exception;{0}", errNo);
				}
			}

			// Exception is an SQL error
			SqlException sqlEx = exception as SqlException;
			if (sqlEx != null)
			{
				if (!foundKnownException)
				{
					foundKnownException = true;
					Int32 state = sqlEx.State, errNo = sqlEx.Number;
					serializableInfo.Add("Message", String.Format(CultureInfo.InvariantCulture, "{0}\r\n#{1}.{2}", sqlEx.Message, errNo, state));
					serializableInfo.Add("Details", sqlEx.GetType().FullName);
					serializableInfo.Add("SqlException.Number", sqlEx.Number.ToString(CultureInfo.InvariantCulture));
					serializableInfo.Add("SqlException.State", sqlEx.State.ToString(CultureInfo.InvariantCulture));
					if (errorCode == null) errorCode = String.Format(CultureInfo.InvariantCulture, "SqlException;{0};{1}", errNo, state);
				}
			}

			if (!foundKnownException)
			{
				serializableInfo.Add("Message", exception.Message);
				serializableInfo.Add("Details", exception.GetType().FullName);
			}

			serializableInfo.Add("Id", errorCode ?? "");

			FaultException fx = String.IsNullOrEmpty(errorCode) ? new FaultException(ObjectHelper.ToStringViaDataContractSerializer(serializableInfo)) : new FaultException(ObjectHelper.ToStringViaDataContractSerializer(serializableInfo), new FaultCode(errorCode));

			throw fx;
		}
	}
}
