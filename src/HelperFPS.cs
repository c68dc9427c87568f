/*
 * Averages the per-frame rate over half-second windows, draws it as a label in a box sized from
 * the screen at start, and tells an optional static listener which of three rate bands the average
 * falls in.
 */
using UnityEngine;

public class HelperFPS : MonoBehaviour{
	Rect rect;
	float X, Y, width, height;
	float updateInterval = 0.5f;
	float  fps;
	float accum;
	int frames;
	float timeleft;
	string format;
	public GUIStyle fpsLabelStyle;

	void Start()
	{
		timeleft = updateInterval;
		X = Screen.width*0.025f;
		Y = Screen.height*0.5f;
		width = Screen.width*0.35f;
		height = Screen.height*0.15f;
		rect = new Rect(X, Y, width, height);
	}

	void OnGUI()
	{
		GUI.Label(rect, format, fpsLabelStyle);
	}

    public interface IFpsListener
    {
        void onLowFramerate();
        void onMediumFramerate();
        void onFullFramerate();
    }

    public static IFpsListener iFpsListener = null;

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Sums instantaneous rates scaled by time scale, not frames over time; at timeScale 1 with
        // 0.02 s frames each adds 50, giving an average of 50.
        accum += Time.timeScale / Time.deltaTime;
        frames++;

        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            format = string.Format("{0:F2} FPS", fps);

            if (iFpsListener != null)
            {
                // Below 10 is low, 10 up to below 30 is medium, 30 and above is full.
                if (fps < 10)
                {
                    iFpsListener.onLowFramerate();
                }
                else if (fps < 30)
                {
                    iFpsListener.onMediumFramerate();
                }
                else
                {
                    iFpsListener.onFullFramerate();
                }
            }

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
