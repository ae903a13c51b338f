/*
 * Counts elapsed time while running, shows it as mm:ss.cc text, and saves a per-scene best time in
 * whole milliseconds. StartTimer and StopTimer only toggle counting and never reset it.
 * StoreBestTime sets `firstTime` or `bestTime` for other code to read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    public Text curTimeDisplay;
    public int totalMillisec;
    public bool bestTime;
    public bool firstTime;

    private bool startTime;
    private float curTime;

    void Awake ()
    {
        // Replaces any Text assigned in the inspector with the one on this same GameObject.
        curTimeDisplay = GetComponent <Text> ();
    }
        
    void Update ()
    {
        if (startTime == true) { 

            curTime += Time.deltaTime;

            // This value is hundredths of a second, not milliseconds: 83.456 s gives 45, 23 and 1,
            // shown as "01:23.45".
            int curMilliSec = Mathf.FloorToInt (curTime * 100f % 100f);
            int curSec = Mathf.FloorToInt (curTime % 60f);
            int curMin = Mathf.FloorToInt (curTime / 60f);

            curTimeDisplay.text = string.Format ("{0:D2}:{1:D2}.{2:D2}", curMin, curSec, curMilliSec);
        }
    }

    public void StartTimer ()
    {
        startTime = true;
    }

    public void StopTimer ()
    {
        startTime = false;
    }

    public void StoreBestTime ()
    {
        Scene curScene = SceneManager.GetActiveScene ();
        // One key per scene name, so each level keeps its own record.
        string bestTimeString = curScene.name + "_BestTime"; 

        // For example, 83.456 s is stored as 83456; lower is better.
        totalMillisec = Mathf.FloorToInt (curTime * 1000f);

		if (ZPlayerPrefs.HasKey (bestTimeString)) {
			
			firstTime = false;

			// Strict comparison: equalling the stored time does not set `bestTime` or overwrite
			// the record.
			if (ZPlayerPrefs.GetInt (bestTimeString) > totalMillisec) {
                
				bestTime = true;
				ZPlayerPrefs.SetInt (bestTimeString, totalMillisec);
			}

		} else {
			firstTime = true;
            
			ZPlayerPrefs.SetInt (bestTimeString, totalMillisec);
		}
	}
}
