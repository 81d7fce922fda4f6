/*
 * Adds list access to Provider's update cycle.
 */
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;

namespace Galtatia.Common.Providers
{
	public abstract class EntityListProvider<T> : Provider, IEntityListProvider<T>
	{
		protected List<T> entityList = new List<T>();

		public EntityListProvider ()
		{
		}

		public bool IsEntityListAvailable ()
		{
			// Requires Idle, so a provider in Error reports no list. Because entityList starts
			// empty, an idle provider that never loaded reports the list as available, with Count
			// 0.
			return (state == ProviderState.Idle) && (entityList != null);
		}

		public IEnumerable<T> EntityList()
		{
			return entityList;
		}

		public int Count()
		{
			if (entityList != null)
			{
				return entityList.Count;
			}

			return 0;
		}


	}

}
