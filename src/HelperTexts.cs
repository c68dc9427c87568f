using UnityEngine;
using UnityEngine.UI;

// gives a set of texts the same size: the smallest of theirs
public class HelperTexts : MonoBehaviour
{
	public Text[] texts;

	public void UpdateAllTexts()
	{
		int size = int.MaxValue;
		foreach (Text text in texts)
		{
			if (text != null && text.fontSize < size)
			{
				size = text.fontSize;
			}
		}
		foreach (Text text in texts)
		{
			if (text != null)
			{
				text.fontSize = size;
			}
		}
	}
}
