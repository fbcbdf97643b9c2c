using UnityEngine;
using System.Collections.Generic;

// One pool per type: objects are pushed back when done and pulled again instead of instantiated.
public class PoolManager<T> where T : Component, PoolObj
{
	static PoolManager<T> instance;

	public static PoolManager<T> Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PoolManager<T>();
			}
			return instance;
		}
	}

	Stack<T> pool = new Stack<T>();

	// Objects destroyed while in the pool are skipped; null means the caller must instantiate one.
	public T Pull()
	{
		while (pool.Count > 0)
		{
			T obj = pool.Pop();
			if (obj)
			{
				obj.OnPull();
				return obj;
			}
		}
		return null;
	}

	public void Push(T obj)
	{
		pool.Push(obj);
	}
}
