/*
 * Delegate returning a result from a LINQ to SQL Binary timestamp passed by ref, so the callee may
 * replace it.
 */
using System.Data.Linq;

namespace Helpers.Extensions
{
	public delegate TResult FuncGetLatest<out TResult>(ref Binary timestamp);
}
