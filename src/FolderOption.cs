/*
 * Folder states or actions, numbered from None as 0 through Empty as 3.
 */
namespace Helpers.Extensions
{
	public enum FolderOption
	{
		None		= 0
	  , Create
	  , Deleted
	  , Empty
	}
}
