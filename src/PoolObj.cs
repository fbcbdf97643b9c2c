using UnityEngine;
using System.Collections;

// An object kept in a PoolManager: Pull wakes it through OnPull.
public interface PoolObj
{
	void OnPull();
}
