/*
 * Contract for providers that expose one loaded entity and whether it can be read.
 */
namespace Galtatia.Common.Providers
{
	public interface IEntityProvider<T> : IProvider
	{
		bool IsEntityAvailable();

		T Entity ();
	}
}
