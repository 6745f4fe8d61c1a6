/*
 * Marks a field with a value and its DataValueType, both kept in read-only fields behind getters;
 * AllowMultiple lets one field carry several of these, and Inherited is false.
 */
using System;

namespace Helpers.Extensions
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public sealed class DataValueAttribute : Attribute
    {
        #region Field(s)

        readonly DataValueType _dataValueType;

        /// <summary>
        /// Held as object, so a value type passed in is boxed.
        /// </summary>
        readonly object _value;

        #endregion Field(s)


        #region Properties

        public DataValueType DataValueType { get { return _dataValueType; } }

        public object Value { get { return _value; } }

        #endregion Properties


        #region Constructors

        public DataValueAttribute(DataValueType dataValueType, object value)
        {
            _dataValueType = dataValueType;
            _value = value;
        }

        #endregion Constructors

    }
}
