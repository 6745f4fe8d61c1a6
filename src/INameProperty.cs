/*
 * Contract for any type that exposes a readable and writable string Name.
 */
using System;

namespace Helpers.Extensions
{
	public interface INameProperty
	{
		String Name { get; set; }
	}
}
