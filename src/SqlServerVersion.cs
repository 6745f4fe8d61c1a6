/*
 * Names SQL Server releases and service packs, declared oldest first so values ascend.
 */
namespace Helpers.Extensions
{
	public enum SqlServerVersion
	{
		V2005
	  , V2005ServicePack1
	  , V2005ServicePack2
	  , V2005ServicePack3
	  , V2005ServicePack4
	  , V2008
	  , V2008ServicePack1
	  , V2008ServicePack2
	  , V2008R2
	  , V2008R2ServicePack1
	}
}
