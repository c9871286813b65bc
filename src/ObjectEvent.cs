/// <summary>
/// Maker that ObjectPool calls for a new object when the pool is empty.
/// </summary>
public delegate T ObjectEvent<T>();
