/*
 * Runs save and load requests for two slots one at a time through a two-slot SavedGames: system
 * data goes to slot 0 and game data to slot 1. Call queues a request and enables the component.
 * While enabled, Update starts the next request, polls SavedGames until it finishes, copies loaded
 * bytes into Common's system_data or game_data, and records whether it succeeded. When nothing is
 * queued or running, Update disables the component again. Instance creates the object and its
 * SavedGames, so it must be called before any request is served.
 */
using System.Collections.Generic;
using UnityEngine;

//
// SystemData(スロット0)とGameData(スロット1)のセーブ・ロード
//
// 要求は順番に処理します。処理する要求が無くなると enabled = false になり、Call～で有効になります。
//
public class SaveLoadController : MonoBehaviour
{
	/// <summary>
	/// kNone in running_ means idle; any other value is the request being processed.
	/// </summary>
	enum Request
	{
		kNone,
		kLoadSystemData,
		kLoadGameData,
		kSaveSystemData,
		kSaveGameData,
	}

	const int kSystemDataSlot = 0;
	const int kGameDataSlot = 1;

	static SaveLoadController instance_ = null;

	/// <summary>
	/// Static, so SetGameDataLoad can queue work before the controller exists, and queued requests
	/// are shared by whatever instance runs.
	/// </summary>
	static Queue<Request> requests_ = new Queue<Request>();

	SavedGames saved_games_;
	Request running_ = Request.kNone;
	bool success_last_data_load_;
	/// <summary>
	/// Both flags hold the result of the last finished load or save and are false until one
	/// finishes; a request that fails to start also counts as a failure.
	/// </summary>
	bool success_last_data_save_;

	public static SaveLoadController Instance()
	{
		if (instance_ == null) {
			GameObject instance = new GameObject("SaveLoadController");
			// Survives scene changes, so a save or load can continue across a level load.
			DontDestroyOnLoad(instance);
			instance_ = instance.AddComponent<SaveLoadController>();
			instance_.saved_games_ = SavedGames.Instance(2);
			// Starts disabled so Update does not run until a Call arrives.
			instance_.enabled = false;
		}
		return instance_;
	}

	// 次に有効になったときにゲームデータをロードします
	public static void SetGameDataLoad()
	{
		requests_.Enqueue(Request.kLoadGameData);
	}

	public void CallLoadForSystemData()
	{
		Call(Request.kLoadSystemData);
	}

	public void CallLoadForGameData()
	{
		Call(Request.kLoadGameData);
	}

	public void CallSaveForSystemData()
	{
		Call(Request.kSaveSystemData);
	}

	public void CallSaveForGameData()
	{
		Call(Request.kSaveGameData);
	}

	// 次のセーブのアイコン(StreamingAssetsからのパス、"_EN.png"抜き)とタイトル
	public void SetSlotParam(string icon, string title, string sub_title, string detail)
	{
		saved_games_.SetSlotIcon(icon);
		saved_games_.SetSlotParam(title, sub_title, detail);
	}

	// 処理中の要求が無い
	public bool IsStandby()
	{
		return running_ == Request.kNone;
	}

	// 処理中か処理待ちの要求がある
	public bool IsBusy()
	{
		// Unlike IsStandby, this also counts queued requests, so it is true right after a Call,
		// before the next Update starts the request.
		return running_ != Request.kNone || requests_.Count > 0;
	}

	public bool IsSuccessLastDataLoad()
	{
		return success_last_data_load_;
	}

	public bool IsSuccessLastDataSave()
	{
		return success_last_data_save_;
	}

	void Call(Request request)
	{
		requests_.Enqueue(request);
		enabled = true;
	}

	void Update()
	{
		saved_games_.Update();

		Common common = Common.Instance();
		switch (running_) {
		case Request.kNone:
			if (requests_.Count == 0) {
				enabled = false;
				return;
			}
			running_ = requests_.Dequeue();
			bool started;
			switch (running_) {
			case Request.kLoadSystemData:	started = saved_games_.SavedGameAutoLoad(kSystemDataSlot); break;
			case Request.kLoadGameData:		started = saved_games_.SavedGameAutoLoad(kGameDataSlot); break;
			// The data is serialized when the request starts rather than when it was queued, so
			// changes made between Call and start are saved.
			case Request.kSaveSystemData:	started = saved_games_.SavedGameAutoSave(common.system_data.ToBytes(), kSystemDataSlot); break;
			default:						started = saved_games_.SavedGameAutoSave(common.game_data.ToBytes(), kGameDataSlot); break;
			}
			// If SavedGames refuses to start, the request ends as failed at once and the next one
			// starts on the following frame.
			if (!started) {
				Finish(false);
			}
			break;
		case Request.kLoadSystemData:
		case Request.kLoadGameData:
			if (saved_games_.IsFinishLoaded()) {
				bool success = saved_games_.IsSuccessLoaded();
				// A failed load leaves the in-memory data untouched.
				if (success && running_ == Request.kLoadSystemData) {
					common.system_data.ReadBytes(saved_games_.GetData(kSystemDataSlot));
				} else if (success) {
					common.game_data.ReadBytes(saved_games_.GetData(kGameDataSlot));
				}
				Finish(success);
			}
			break;
		default:
			if (saved_games_.IsFinishSaved()) {
				Finish(saved_games_.IsSuccessSaved());
			}
			break;
		}
	}

	void Finish(bool success)
	{
		// The type of the running request chooses which result flag is set before the controller
		// goes idle.
		if (running_ == Request.kLoadSystemData || running_ == Request.kLoadGameData) {
			success_last_data_load_ = success;
		} else {
			success_last_data_save_ = success;
		}
		running_ = Request.kNone;
	}
}
