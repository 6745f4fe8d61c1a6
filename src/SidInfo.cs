/*
 * A plain holder of one string, read and written through Value.
 */
namespace Helpers.Extensions
{
	public class SidInfo
	{
		#region private string _value;
		private string _value;
		#endregion

		#region public string Value
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
		#endregion
	}
}
