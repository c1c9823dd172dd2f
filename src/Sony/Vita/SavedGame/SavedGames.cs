/*
 * Wraps the save/load plugin as a lazily created singleton that tracks each request's outcome with
 * boolean flags. Instance creates the object once, fills default slot parameters and subscribes to
 * the plugin's log and result events. Update must be called regularly so that Main.Update can
 * deliver those events. A save or load call clears all flags, marks the operation in progress and
 * returns only whether the plugin accepted the request. The result arrives later through the event
 * handlers; callers poll it with the finish, success and failure checks and then fetch loaded
 * bytes with GetData.
 */
using UnityEngine;

using Sony.Vita.SavedGame;

using Sony.Vita.SavedGame.Messages;

public class SavedGames
{
	/// <summary>
	/// Selectors for SaveData and LoadData, choosing the simple, list or auto-save plugin call.
	/// </summary>
	private const int kSaveTypeSimple = 0;
	private const int kSaveTypeList   = 1;
	private const int kSaveTypeAuto   = 2;

	/// <summary>
	/// Passed to every save call, so the title, subtitle, detail and icon must be set before
	/// saving.
	/// </summary>
	public SaveLoad.SavedGameSlotParams slotParams;

	// フラグ
	private bool isSaving;
	private bool isSaved;
	private bool isLoading;
	private bool isLoaded;
	private bool isCanceled;
	private bool isSaveError;
	private bool isLoadError;
	private bool isLoadNoData;
	
	private SaveLoad.ControlFlags	controlFlags;

	private static SavedGames instance_ = null;

	public SavedGames() {}

	/// <summary>
	/// Reports the plugin's own busy state, independent of the flags kept here.
	/// </summary>
	public bool IsBusy()
	{
		return SaveLoad.IsBusy;
	}

	public bool IsCanceled()
	{
		return isCanceled;
	}

	/// <summary>
	/// A save counts as finished when it was canceled, succeeded or raised a save error.
	/// </summary>
	public bool IsFinishSaved()
	{
		return isCanceled || IsSuccessSaved() || isSaveError;
	}

	public bool IsFinishLoaded()
	{
		return isCanceled || IsSuccessLoaded() || isLoadError || isLoadNoData;
	}

	/// <summary>
	/// As far as these flags tell, only cancellation ends a delete. The return value of
	/// SavedGameDeleteList is the other indicator.
	/// </summary>
	public bool IsFinishDeleted()
	{
		return isCanceled;
	}

	public bool IsFailure()
	{
		return isSaveError || isLoadError || isLoadNoData;
	}

	/// <summary>
	/// OnSavedGameSaved clears isSaving in the same step that sets isSaved, so this turns true as
	/// soon as that event arrives.
	/// </summary>
	public bool IsSuccessSaved()
	{
		return !isCanceled && isSaved && !isSaving;
	}

	public bool IsSuccessLoaded()
	{
		return !isCanceled && isLoaded && !isLoading;
	}

	public bool SavedGameSaveSimple(byte[] bytes)
	{
		ClearFlag();
		isSaving = true;

		return SaveData(bytes, kSaveTypeSimple, 0);
	}

	public bool SavedGameSaveList(byte[] bytes)
	{
		ClearFlag();
		isSaving = true;

		// Passes slot 1, but SaveData hands slotNum to the plugin only for the auto type.
		return SaveData(bytes, kSaveTypeList, 1);
	}

	public bool SavedGameAutoSave(byte[] bytes, int saveSlotNum)
	{
		ClearFlag();
		isSaving = true;

		return SaveData(bytes, kSaveTypeAuto, saveSlotNum);
	}

	public bool SavedGameLoadSimple()
	{
		ClearFlag();
		isLoading = true;

		return LoadData(kSaveTypeSimple, 0);
	}

	public bool SavedGameLoadList()
	{
		ClearFlag();
		isLoading = true;

		return LoadData(kSaveTypeList, 1);
	}

	public bool SavedGameAutoLoad(int saveSlotNum)
	{
		ClearFlag();
		isLoading = true;

		return LoadData(kSaveTypeAuto, saveSlotNum);
	}

	/// <summary>
	/// Unlike the other requests, this sets no in-progress flag; success is judged by the immediate
	/// error code alone.
	/// </summary>
	public bool SavedGameDeleteList()
	{
		ClearFlag();
		return ErrorCode.kErrorCodeNone == SaveLoad.DeleteGameList();
	}

	/// <summary>
	/// Returns whatever the plugin last loaded, or null when it holds nothing. Call it once
	/// IsSuccessLoaded is true.
	/// </summary>
	public byte[] GetData(int slotNum)
	{
		Debug.Log("Getting SaveData...");

		byte[] bytes = SaveLoad.GetLoadedGame();
		if (bytes == null)
		{
			Debug.Log("ERROR: No data");
		}
		else
		{
			Debug.Log("SaveData Gotten!");
		}

		return bytes;
	}

	public void SetSlotParam(string title, string subTitle, string detail)
	{
		slotParams.title = title;
		//
		// サブタイトルの改行を除くように変更
		//
		slotParams.subTitle = subTitle.Replace("\n", " - ");
		slotParams.detail = detail;
	}

	public void SetSlotIcon(string filename)
	{
		// Builds a path under StreamingAssets with the suffix _EN.png, so SaveIcon/Chapter1 gives
		// .../SaveIcon/Chapter1_EN.png.
		slotParams.iconPath = Application.streamingAssetsPath + "/" + filename + "_EN.png";
	}

	public void ClearFlag()
	{
		isSaving = false;
		isSaved = false;
		isLoading = false;
		isLoaded = false;
		isCanceled = false;
		isSaveError = false;
		isLoadError = false;
		isLoadNoData = false;
	}

	private bool SaveData(byte[] bytes, int saveType, int slotNum)
	{
		DevLog("Saving SaveData...");

		// Starts as no error, so a saveType outside the three constants returns true without
		// calling the plugin.
		ErrorCode errorCode = ErrorCode.kErrorCodeNone;

		switch (saveType)
		{
		case kSaveTypeSimple:
			errorCode = SaveLoad.SaveGame(bytes, slotParams, controlFlags);
			break;
		case kSaveTypeList:
			errorCode = SaveLoad.SaveGameList(bytes, slotParams, controlFlags);
			break;
		case kSaveTypeAuto:
			errorCode = SaveLoad.AutoSaveGame(bytes, slotNum, slotParams, controlFlags);
			break;
		}

		return ErrorCode.kErrorCodeNone == errorCode;
	}

	private bool LoadData(int saveType, int slotNum)
	{	
		DevLog("Loading SaveData...");

		ErrorCode errorCode = ErrorCode.kErrorCodeNone;

		switch (saveType)
		{
		case kSaveTypeSimple:
			errorCode = SaveLoad.LoadGame();
			break;
		case kSaveTypeList:
			errorCode = SaveLoad.LoadGameList();
			break;
		case kSaveTypeAuto:
			errorCode = SaveLoad.AutoLoadGame(slotNum);
			break;
		}

		return ErrorCode.kErrorCodeNone == errorCode;
	}

	private void DevLog(string text)
	{
		Debug.Log(this.ToString() + " : " + text);
	}

	private void OnLog(PluginMessage msg)
	{
		this.DevLog(msg.Text);
	}

	private void OnLogWarning(PluginMessage msg)
	{
		this.DevLog("WARNING: " + msg.Text);
	}

	private void OnLogError(PluginMessage msg)
	{
		this.DevLog("ERROR: " + msg.Text);
	}

	private void OnSavedGameSaved(PluginMessage msg)
	{
		this.OnSavedGameSaved();
	}

	/// <summary>
	/// Runs on a plugin event during Main.Update, ending the save in progress.
	/// </summary>
	private void OnSavedGameSaved()
	{
		this.DevLog("SaveData Saved!");
		isSaving = false;
		isSaved = true;
	}

	private void OnSavedGameLoaded(PluginMessage msg)
	{
		this.OnSavedGameLoaded();
	}

	private void OnSavedGameLoaded()
	{
		this.DevLog("SaveData Loaded!");
		isLoading = false;
		isLoaded = true;
	}

	/// <summary>
	/// Cancellation applies to any pending operation and makes both finish checks true.
	/// </summary>
	private void OnSavedGameCanceled(PluginMessage msg)
	{
		this.DevLog("Canceled");
		isCanceled = true;
	}

	private void OnSaveError(PluginMessage msg)
	{
		this.DevLog("SaveError");
		isSaveError = true;
	}

	private void OnLoadError(PluginMessage msg)
	{
		this.DevLog("LoadError");
		isLoadError = true;
	}

	private void OnLoadNoData(PluginMessage msg)
	{
		this.DevLog("LoadNoData");
		isLoadNoData = true;
	}

	/// <summary>
	/// Every subscription made here is undone one for one in OnDestroy.
	/// </summary>
	private void SavedGameInitialise(int SaveSlotCount)
	{
		Main.OnLog += this.OnLog;
		Main.OnLogWarning += this.OnLogWarning;
		Main.OnLogError += this.OnLogError;
		
		SaveLoad.OnGameSaved += this.OnSavedGameSaved;
		SaveLoad.OnGameLoaded += this.OnSavedGameLoaded;
		SaveLoad.OnCanceled += this.OnSavedGameCanceled;
		SaveLoad.OnSaveError += this.OnSaveError;
		SaveLoad.OnLoadError += this.OnLoadError;
		SaveLoad.OnLoadNoData += this.OnLoadNoData;

		Main.Initialise();
		SaveLoad.SetEmptySlotIconPath(Application.streamingAssetsPath + "/SaveIcon/Empty.png");
		SaveLoad.SetSlotCount(SaveSlotCount);
	}

	private void SavedGameUpdate()
	{
		Main.Update();
	}

	/// <summary>
	/// The default slot texts stay in effect until SetSlotParam overwrites them.
	/// </summary>
	private void Initialise(int SaveSlotCount)
	{
		DevLog("This Application.platform = " + Application.platform.ToString());

		ClearFlag();

		slotParams = new SaveLoad.SavedGameSlotParams();
		slotParams.title = "Game Title Test";
		slotParams.subTitle = "Game SubTitle Test";
		slotParams.detail = "Game Detail Test";
		slotParams.iconPath = Application.streamingAssetsPath + "/SaveIcon/System.png";

		SavedGameInitialise(SaveSlotCount);
	}

	/// <summary>
	/// The class is not a MonoBehaviour, so this is a plain method and must be called explicitly to
	/// detach the handlers.
	/// </summary>
	public void OnDestroy()
	{
		DevLog("OnDestroy");

		Main.OnLog -= this.OnLog;
		Main.OnLogWarning -= this.OnLogWarning;
		Main.OnLogError -= this.OnLogError;
		
		SaveLoad.OnGameSaved -= this.OnSavedGameSaved;
		SaveLoad.OnGameLoaded -= this.OnSavedGameLoaded;
		SaveLoad.OnCanceled -= this.OnSavedGameCanceled;
		SaveLoad.OnSaveError -= this.OnSaveError;
		SaveLoad.OnLoadError -= this.OnLoadError;
		SaveLoad.OnLoadNoData -= this.OnLoadNoData;
	}

	public void Update()
	{
		SavedGameUpdate();
	}

	/// <summary>
	/// saveSlotCount matters only on the first call; later calls return the existing instance and
	/// ignore it.
	/// </summary>
	public static SavedGames Instance(int saveSlotCount)
	{
		if (instance_ == null)
		{
			instance_ = new SavedGames();
		    instance_.Initialise(saveSlotCount);
		}
		return instance_;
	}
}
