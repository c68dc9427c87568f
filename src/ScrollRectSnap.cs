using UnityEngine;

// snaps a scroll view on one of its components; only that one is in view
public class ScrollRectSnap : MonoBehaviour
{
	private GameObject[] _components;
	private int _currentComponentId;

	public void InitWithComponents(GameObject[] components)
	{
		_components = components;
	}

	public void GoToComponentId(int id)
	{
		_currentComponentId = id;
		for (int i = 0; i < _components.Length; i++)
		{
			_components[i].SetActive(i == id);
		}
	}

	public void MoveToComponentId(int id)
	{
		GoToComponentId(id);
	}

	public int GetCurrentComponentId()
	{
		return _currentComponentId;
	}
}
