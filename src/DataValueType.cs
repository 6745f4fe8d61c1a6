/*
 * Names the kinds of display-related values an item can carry, with None as the zero default; the
 * two sized image names suppress a casing rule for their 'x'.
 */
namespace Helpers.Extensions
{
	public enum DataValueType
	{
		None
	  , BackColor
	  , Description
	  , ForeColor
	  , FullName
	  , NameForDisplay
	  , ImageName

	  , [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "x")]
		ImageName16x16

	  , [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "x")]
		ImageName32x32

	  , LinkedFile
	  , Tooltip
	  , ValueForDisplay
	}
}
