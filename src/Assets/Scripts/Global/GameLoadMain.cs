/*
 * On start, calls SaveLoadController.SetGameDataLoad, then each frame waits until the shared
 * controller reports standby while still disabled, and enables it exactly once.
 */
using UnityEngine;

public class GameLoadMain : MonoBehaviour {
	private SaveLoadController ctrl;
	private bool isEnabledController;
	void Start() {
		ctrl = SaveLoadController.Instance();
		isEnabledController = false;
		SaveLoadController.SetGameDataLoad();
	}
	void Update() {
		if (isEnabledController == false && ctrl.IsStandby() && ctrl.enabled == false) {
						ctrl.enabled = true;
						isEnabledController = true;
				}
	}
}
