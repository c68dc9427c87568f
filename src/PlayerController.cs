/*
 * Publishes itself as Instance on Awake. A BonusShield collision sets hasShield, and other item
 * types are ignored.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public static PlayerController Instance;

	public bool hasShield;

	void Awake()
	{
		Instance = this;
	}

	public void Collision(ItemType type, Vector3 position)
	{
		if (type == ItemType.BonusShield)
		{
			hasShield = true;
		}
	}
}
