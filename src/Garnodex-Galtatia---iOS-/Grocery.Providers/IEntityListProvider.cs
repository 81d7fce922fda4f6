/*
 * Contract for providers that expose a loaded list, its count and whether the list is ready to
 * read.
 */
using System.Collections.Generic;

namespace Galtatia.Common.Providers
{
	public interface IEntityListProvider<T> : IProvider
	{
		bool IsEntityListAvailable ();

		IEnumerable<T> EntityList();
		int Count();
	}
}
