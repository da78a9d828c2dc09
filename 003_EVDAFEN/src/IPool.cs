namespace EVDAFEN
{
	public interface IPool<T>
	{
		/// Gets the balance of the pool; how many objects have been taken - how many have been recycled.
		int Balance { get; }

		/// Gets the count of elements in the pool that can immediately be taken via 'Take()'
		int Count { get; }

		bool IsEmpty { get; }

		bool CanTake { get; }

		T Take();

		void Recycle(T pObject);
	}
}
