/*
 * Attribute that attaches an acronym, a description and a display name to a single field, such as
 * an enum member. It can be applied once per field and is not inherited. All three are optional
 * strings set through named arguments and stay null when omitted.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Helpers.Extensions
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class EnumAttribute : Attribute
    {
        #region Field(s)

        string _acronym;

        string _description;

        string _nameForDisplay;

        #endregion Field(s)


        #region Properties

        public string Acronym { get { return _acronym; } set { _acronym = value; } }

        public string Description { get { return _description; } set { _description = value; } }

        public string NameForDisplay { get { return _nameForDisplay; } set { _nameForDisplay = value; } }

        #endregion Properties


        #region Constructors

        public EnumAttribute() { }

        #endregion Constructors

    }
}
