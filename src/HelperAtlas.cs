using System.Collections.Generic;
using UnityEngine;

// the sprites of the atlas (Resources/atlas), by name
public class HelperAtlas
{
	public static HelperAtlas instance = new HelperAtlas();

	public Dictionary<string, Sprite> AllSprites = new Dictionary<string, Sprite>();

	private HelperAtlas()
	{
		foreach (Sprite sprite in Resources.LoadAll<Sprite>("atlas"))
		{
			AllSprites[sprite.name] = sprite;
		}
	}
}
