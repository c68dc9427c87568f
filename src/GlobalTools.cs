using UnityEngine;

public static class GlobalTools
{
	// the component of the child (at any depth, active or not) that has that name
	public static T FindChild<T>(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child.GetComponent<T>();
			}
			T found = FindChild<T>(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return default(T);
	}
}
