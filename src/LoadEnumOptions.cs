/*
 * Bit flags for loading enum values; AddNew through AddOrUpdateById are single bits and combine
 * with |.
 */
using System;

namespace Helpers.Extensions
{
	[Flags]
	public enum LoadEnumOptions
	{
		None				= 0x0
	  , AddNew				= 0x2
	  , AddOrUpdate			= 0x4
	  , AddOrUpdateByName	= 0x8
	  , AddOrUpdateById		= 0x10
	}
}
