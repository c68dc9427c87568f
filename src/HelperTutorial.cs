/*
 * Shows a tutorial panel whose message follows the current step number, and hides the panel
 * together with its step-specific objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperTutorial : MonoBehaviour {

    public Text message;
    public GameObject step2;
    public GameObject step4;
    public GameObject step6;
    public GameObject step7;
    public GameObject step10;
    public GameObject step12;
    public GameObject step13;
    public GameObject step14;

    private int _step;
	public int Step
	{
	    get 
        {
	        return _step;
	    }
        set
        {
            _step = value;
            // The key is built from the step number, so Step = 4 reads game.tutoStepMessage4.
            // Setting Step also shows the panel.
            message.text = Localization.GetText("game.tutoStepMessage" + _step);
            this.gameObject.SetActive(true); 
        }
	}

	// Use this for initialization
	void Start () {
        
	}
	
    /// <summary>
    /// Turns off the panel and each step object. None of them is turned on in this class.
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
        step2.SetActive(false);
        step4.SetActive(false);
        step6.SetActive(false);
        step7.SetActive(false);
        step10.SetActive(false);
        step12.SetActive(false);
        step13.SetActive(false);
        step14.SetActive(false);
    }
    	
}
