/*
 * A plain value type with six public 32-bit fields in sequential layout, so its in-memory field
 * order follows declaration order, which matters whenever it is marshalled to or from native code.
 * Reordering or retyping a field changes that layout. The UInt32 process id fields are not
 * CLS-compliant, so the struct is marked CLSCompliant(false). Equality is not overridden, so
 * comparisons fall back to the field-by-field default of ValueType.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Helpers.Extensions
{
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	[StructLayout(LayoutKind.Sequential)]
	[CLSCompliant(false)]
	public struct ProcessProperties
	{
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public int ExitStatus;
		
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly",MessageId="Peb")]
		public int PebBaseAddress;
		
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public int AffinityMask;
		
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public int BasePriority;
		
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public UInt32 UniqueProcessId;
		
		[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public UInt32 InheritedFromUniqueProcessId;		
	}
}
