/*
 * Switches the icon material's _Reflect between 1 and 0.1, ignoring repeated states.
 */
using UnityEngine;

public class ToggleIcon : MonoBehaviour 
{
	Material mat;
	
	void Start()
	{
		mat = renderer.material;
	}
	
	/// <summary>
	/// Starts true, so an initial Toggle(true) leaves the material untouched.
	/// </summary>
	bool lastState = true;
	
	public void Toggle(bool b)
	{
		if(b == lastState)
		{
			return;
		}
		
		lastState = b;
		
		mat.SetFloat("_Reflect", b ? 1f : 0.1f);
	}
}
