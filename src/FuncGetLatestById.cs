/*
 * Like FuncGetLatest, but also takes a nullable int id next to the by-ref Binary value.
 */
using System.Data.Linq;

namespace Helpers.Extensions
{
	public delegate TResult FuncGetLatestById<out TResult>(ref Binary value, int? id);
}
