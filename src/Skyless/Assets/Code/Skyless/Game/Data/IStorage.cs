/*
 * Generic contract that saves and gets back a single item of type T.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public interface IStorage<T>
	{
		void Save(T item);
		T Get();
	}
}
