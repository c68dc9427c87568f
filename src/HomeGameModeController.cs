/*
 * Builds one page per entry in Constants.gameModes, lays the pages side by side inside a parent
 * ScrollRectSnap, and stores the selected mode in PlayerPrefs under "ppKeyCurrentGameModeId". The
 * stored id is one-based while scroll components are zero-based, so Awake subtracts one when
 * restoring and the arrow handlers add one when saving. Awake fills _components and _scrollSnap,
 * which OnEnable and the arrow handlers then rely on.
 */
using UnityEngine;

public class HomeGameModeController : MonoBehaviour 
{
	public GameObject prefab;
	public GameObject pagination;

	private GameObject[] _components;
	private ScrollRectSnap _scrollSnap;
	private int _currentComponentId;

	// Use this for initialization
	void Awake () 
	{
		// On first launch the first mode (stored id 1) becomes the default.
		if(!PlayerPrefs.HasKey("ppKeyCurrentGameModeId"))
		{
			HelperPlayerPrefs.SetInt("ppKeyCurrentGameModeId",1);
		}

		int i = 0;
		_components = new GameObject[Constants.gameModes.Length];
		foreach(GameModeData mode in Constants.gameModes)
		{
			GameObject block = Instantiate(prefab);
			block.transform.SetParent(this.transform);

			GameModeController comp = block.GetComponent<GameModeController>();
			comp.InitWithName(Localization.GetText("ui.homeGameMode" + mode.modeID));

			RectTransform rect = block.GetComponent<RectTransform>();
			// Each page is shifted right by its index times Constants.width; for example, the
			// third page (i = 2) starts at 2 * width.
			rect.offsetMax  = new Vector2(i*Constants.width,0);
			rect.offsetMin = new Vector2(i*Constants.width,0);
			rect.localScale = Vector3.one;

			_components.SetValue(block,i);
			i++;
		}

		int gmId = HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId");
		_scrollSnap = this.gameObject.GetComponentInParent<ScrollRectSnap>();
		_scrollSnap.InitWithComponents(_components);
		_scrollSnap.GoToComponentId(gmId - 1);
	}
	
	void OnEnable()
	{
		int i = 0;
		// Each label is re-read from Localization every time the object is re-enabled.
		for(int k = Constants.gameModes.Length; i < k; i++)
		{
			GameObject block = _components[i];
			GameModeController comp = block.GetComponent<GameModeController>();
			comp.InitWithName(Localization.GetText("ui.homeGameMode" + Constants.gameModes[i].modeID));
		}
	}

	public void PreviousArrowClicked()
	{
		_currentComponentId = _scrollSnap.GetCurrentComponentId();
		// The index is clamped at the first page: from component 0 it stays 0, and 1 is saved.
		if((_currentComponentId -= 1) < 0)
			_currentComponentId = 0;
		
		_scrollSnap.MoveToComponentId(_currentComponentId);	

		HelperPlayerPrefs.SetInt("ppKeyCurrentGameModeId",_currentComponentId+1);
	}

	public void NextArrowClicked()
	{
		_currentComponentId = _scrollSnap.GetCurrentComponentId();
		// The index is clamped at the last page: with three modes, index 2 stays 2, and 3 is
		// saved.
		if((_currentComponentId += 1) > Constants.gameModes.Length - 1)
			_currentComponentId = Constants.gameModes.Length - 1;
		
		_scrollSnap.MoveToComponentId(_currentComponentId);	

		HelperPlayerPrefs.SetInt("ppKeyCurrentGameModeId",_currentComponentId+1);
	}
}
