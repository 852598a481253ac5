using PribeNex;
using UnityEngine;

public class Fasade : MSingleton<Fasade>
{
	public GamePlayManager		gamePlayManager;
	public PlayerController		playerController;
	public FxController 			fxController;
	public ProgressionManager 	progressionManager;
	public PowerupManager 		powerupManager;
	public InteractiveManager		interactiveManager;
	public UI_GamePlayManager		uiManager;
	public SesionStats			sesionStats;
	
	// inspector fields ------------
	public Material sky;
}
