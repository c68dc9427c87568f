/*
 * Publishes itself as instance on Awake, then on Start runs four setup calls, in order, on the
 * HelperPlayFab of the same object, and it can report network reachability.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
	public static GameLoader instance;

	public bool isConfigPlayFabLoaded;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		HelperPlayFab helperPlayFab = GetComponent<HelperPlayFab>();
		helperPlayFab.LoadDefaultConfig();
		helperPlayFab.Initialize();
		helperPlayFab.GetCatalogConfig();
		helperPlayFab.GetCatalogCustomization();
	}

	/// <summary>
	/// This is true on any reachable network, and no request is made to test the connection.
	/// </summary>
	public bool CheckInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
