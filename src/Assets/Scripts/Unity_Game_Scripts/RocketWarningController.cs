/*
 * Tracks active rocket warnings with a reference count per id in currentWarnings; the list has
 * three slots, so ids run from 0 to 2. Each id's indicator stays visible while its count is above
 * zero, and the warning sound plays while any rocket is active. All counts reset when a run starts
 * and when returning to the main screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RocketWarningController : MonoBehaviour {
	public List<GameObject> rocketIndicators;
	List<int> currentWarnings;

	public RocketWarningController(){
		rocketIndicators = new List<GameObject>();
		currentWarnings = new List<int>(){ 0 , 0 , 0 };
	}

	void Awake(){
		GlobalMessenger.OnStartRun += OnStartRun;
	    GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
		GlobalMessenger.OnRocketActivated += OnRocketActivated;
		GlobalMessenger.OnRocketDeactivated += OnRocketDectivated;
	}

	void OnRocketActivated(int id){
		currentWarnings[id] ++;
		if(currentWarnings[id] == 1){
			rocketIndicators[id].SetActive(true);
		}
		// The sound starts only when the total goes from 0 to 1. With counts 1, 1, 0, a further
		// activation does not restart it.
		if(currentWarnings.Sum() == 1){
			SoundManager.Instance.PlaySingleSfx(Sfx_Single.Warning);
		}
	}

	void OnRocketDectivated(int id){
		currentWarnings[id] --;
		if(currentWarnings[id] == 0){
			rocketIndicators[id].SetActive(false);
		}
		if(currentWarnings.Sum() == 0){
			SoundManager.Instance.PauseSingleFx(Sfx_Single.Warning);
		}
	}
	
	/// <summary>
	/// Unlike OnResetAndLoadMainScreen, this reset does not pause the warning sound.
	/// </summary>
	void OnStartRun(){
		for (int i = 0; i < currentWarnings.Count; i++) currentWarnings[i] = 0;
		rocketIndicators.ForEach(o => o.SetActive(false));
	}

	void OnResetAndLoadMainScreen(){
		for (int i = 0; i < currentWarnings.Count; i++) currentWarnings[i] = 0;
		SoundManager.Instance.PauseSingleFx(Sfx_Single.Warning);
		rocketIndicators.ForEach(o => o.SetActive(false));
	}

	void OnDestroy(){
		GlobalMessenger.OnStartRun -= OnStartRun;
	    GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
		GlobalMessenger.OnRocketActivated -= OnRocketActivated;
		GlobalMessenger.OnRocketDeactivated -= OnRocketDectivated;
	}
}
