/*
 * Base for providers that hold one loaded entity.
 */
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;

namespace Galtatia.Common.Providers
{
	public abstract class EntityProvider <T> : Provider, IEntityProvider<T>
	{
		protected T entity;

		public EntityProvider()
		{
		}

		public T Entity()
		{
			return entity;
		}

		public bool IsEntityAvailable ()
		{
			// Unlike the list provider's Idle test, this also accepts Error, so a previously
			// loaded entity stays available after a failed update.
			if (state != ProviderState.Updating && entity != null)
			{
				return true;
			}
				
			return false;
		}
	}
}
