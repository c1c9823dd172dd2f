/*
 * CreateWindow builds the window from a prefab and fills its texts. StartTransition then fades it
 * in on the first choice, and left/right input only moves the cursor once it is fully shown.
 * SetActiveConfirmation locks input, fades out and passes the chosen index to
 * OnConfirmationCompleted, which must be assigned before that fade ends.
 */
using System;
using System.Collections;
using UnityEngine;

// 「はい / いいえ」の確認ウィンドウ. 左右でカーソルを動かし, 呼び出し側が ○ / × で SetActiveConfirmation を呼ぶ.
public class UIChoiceWindows : MonoBehaviour {
	[SerializeField]
	private tk2dTextMesh message;
	[SerializeField]
	private tk2dTextMesh[] choices = new tk2dTextMesh[0];	// 0: はい, 1: いいえ
	[SerializeField]
	private float transitionTime = 0.25f;

	// 決定して消え終わったときに, 選ばれた選択肢 (0: はい, 1: いいえ) で呼ばれる
	public Action<UIChoiceWindows, int> OnConfirmationCompleted;

	private int selectedIndex;
	private bool isStandBy;

	// 表示し終わって入力を待っているか
	public bool IsStandBy {
		get { return isStandBy; }
	}

	public static UIChoiceWindows CreateWindow(string prefabPath, string message, string yes, string no) {
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		GameObject obj = Instantiate(prefab) as GameObject;
		obj.name = prefab.name;
		UIChoiceWindows windows = obj.GetComponent<UIChoiceWindows>();
		SetText(windows.message, message ?? string.Empty);
		SetText(windows.choices[0], yes);
		SetText(windows.choices[1], no);
		return windows;
	}

	void OnEnable() {
		DeviceInputController.OnButtonDown += OnVitaButtonDown;
	}

	void OnDisable() {
		DeviceInputController.OnButtonDown -= OnVitaButtonDown;
	}

	public bool GetActive() {
		return gameObject.activeSelf;
	}

	public void SetActive(bool active) {
		// Clearing the flag blocks cursor input until a later StartTransition finishes fading in.
		isStandBy = false;
		gameObject.SetActive(active);
	}

	// 「はい」にカーソルを置いて現れる
	public void StartTransition() {
		Select(0);
		StartCoroutine(Transition(0.0f, 1.0f, () => isStandBy = true));
	}

	// button 0 (○) はカーソルの選択肢, 1 (×) は「いいえ」で決定し, 消えてから OnConfirmationCompleted を呼ぶ
	public void SetActiveConfirmation(int button) {
		isStandBy = false;
		// Any button other than 0 confirms choice 1 even when the cursor is on 0. The cursor is
		// moved there so the fade-out shows what was chosen.
		int choice = button == 0 ? selectedIndex : 1;
		Select(choice);
		StartCoroutine(Transition(1.0f, 0.0f, () => OnConfirmationCompleted(this, choice)));
	}

	private void OnVitaButtonDown(VitaButtonInput.ButtonFlag buttonFlag) {
		if (!isStandBy) return;

		// Left gives 0, right gives 1 and other buttons keep the current index, so only a real
		// change plays the cursor sound.
		int index = buttonFlag == VitaButtonInput.ButtonFlag.kLeft ? 0 : buttonFlag == VitaButtonInput.ButtonFlag.kRight ? 1 : selectedIndex;
		if (index != selectedIndex) {
			AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
			Select(index);
		}
	}

	// 選択中の選択肢を明るく, ほかを暗くする
	private void Select(int index) {
		selectedIndex = index;
		for (int i = 0; i < choices.Length; ++i) {
			Color color = i == index ? Color.white : new Color(0.5f, 0.5f, 0.5f);
			// The current alpha is kept so that a selection does not undo a fade in progress.
			color.a = choices[i].color.a;
			choices[i].color = color;
		}
	}

	private IEnumerator Transition(float from, float to, Action completed) {
		// The loop stops short of the end, so the final alpha is set afterwards. With
		// transitionTime 0.25 and 0.1 s frames, a fade-in sets 0, 0.4, 0.8, then 1. With
		// transitionTime 0 it jumps straight to the end.
		for (float time = 0.0f; time < transitionTime; time += Time.deltaTime) {
			SpriteHelper.ChangeChildrenAlpha(transform, Mathf.Lerp(from, to, time / transitionTime));
			yield return null;
		}
		SpriteHelper.ChangeChildrenAlpha(transform, to);
		completed();
	}

	private static void SetText(tk2dTextMesh textMesh, string text) {
		textMesh.text = text;
		textMesh.Commit();
	}
}
