/*
 * Runs Lua adventure scripts from a Unity component. A singleton is created on first use from a
 * resource prefab and kept across scene loads. It registers C# binding types with a shared Lua
 * state, then calls named Lua functions to load, call and update scripts and to start and end
 * chapters. Every Lua call goes through CheckCallLuaFunctionResult, which logs failures and
 * usually disables the component, so Update stops driving the script after the first error.
 * AdventureSystemForLua is a thin wrapper through which Lua reports whether a script is set; that
 * report toggles is_running and fires the start and end events.
 */
using TaldaDor.MkGo.Lua;
using Haunted;
using Scene.Map;
using System;
using UnityEngine;

namespace Adventure
{

    //
    // アドベンチャーシステム
    //
    public class AdventureSystem : MonoBehaviour
    {
        /// <summary>
        /// Set only by Instance(), which assigns it after instantiating the prefab and before
        /// calling Initialize.
        /// </summary>
        static AdventureSystem instance_ = null;
        /// <summary>
        /// Gates LoadScript and CallScript. Initialize sets it before any Lua setup, so it is true
        /// even if InitializeAdventure later fails.
        /// </summary>
        bool initialized_ = false;
        /// <summary>
        /// Assigned in Initialize. Every method here that calls Lua relies on Initialize having run
        /// first.
        /// </summary>
        MkLua lua_;
        /// <summary>
        /// Changed only by OnSetScript, and only when the reported value differs from the current
        /// one.
        /// </summary>
        bool is_running_ = false;

        [SerializeField]
        tk2dFontData font_;

        [SerializeField]
        GameObject message_log_;

        /// <summary>
        /// Raised by OnSetScript on a false-to-true change of is_running; script_end_event is
        /// raised on a true-to-false change.
        /// </summary>
        public event Action script_start_event;
        public event Action script_end_event;

        public MkLua lua
        {
            get { return lua_; }
        }
        public bool is_running
        {
            get { return is_running_; }
        }
        public tk2dFontData font
        {
            get { return font_; }
        }
        public GameObject message_log
        {
            get { return message_log_; }
        }

        /// <summary>
        /// 開始時コールバック
        /// </summary>
        void Start()
        {

        }

        /// <summary>
        /// 更新時コールバック
        /// </summary>
        void Update()
        {
            string func_name = "UpdateAdventure";
            // Passes the frame's elapsed seconds to Lua. On failure the component is disabled, so
            // Unity stops calling Update and the script no longer advances.
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name, Time.deltaTime);
            CheckCallLuaFunctionResult(func_name, result, false);
        }

        #region API

        /// <summary>
        /// アドベンチャースクリプト読み込み
        /// </summary>
        /// <param name="args">スクリプトコンテンツのロード引数</param>
        public void LoadScript(params object[] args)
        {
            // Before Initialize this silently does nothing. The arguments are forwarded unchanged
            // to the Lua loader.
            if (initialized_)
            {
                string func_name = "LoadAdventureScript";
                MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name, args);
                CheckCallLuaFunctionResult(func_name, result, false);
            }
        }

        /// <summary>
        /// アドベンチャースクリプト呼び出し
        /// </summary>
        /// <param name="args">スクリプトコンテンツのコール引数</param>
        public void CallScript(params object[] args)
        {
            // Same guard as LoadScript: calls made before Initialize are dropped without a log.
            if (initialized_)
            {
                string func_name = "CallAdventureScript";
                MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name, args);
                CheckCallLuaFunctionResult(func_name, result, false);
            }
        }

        /// <summary>
        /// 章の開始
        /// </summary>
        /// <param name="chapter_name">開始する章の名前</param>
        public void StartChapter(string chapter_name)
        {
            // 章を開始する度にほっと茶漬したいので、ゲームデータをリセットしてるよ。
            Common common = Common.Instance();
            // The reset comes before the Lua bind, and the chapter name is stored only after both,
            // so the name written below is not lost to the reset.
            common.ResetGameData();
		
            // LUAにデータをバインド
            string func_name = "BindDataInstance";
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name);
            CheckCallLuaFunctionResult(func_name, result, false);

            // 章名をゲームデータに登録
            GameData data = common.game_data;
            // CallChapterScript reads this name back from game data, so it must be set before that
            // call. For chapter "1" the init path becomes "Chapter_1/" and the start script
            // "Chapter_1/start".
            data.chapter_name = chapter_name;

            // 章の開始の前に処理すること
            ResetOnChapterStartOrLoad();

            // しれっと章の初期化スクリプトを呼ぶよ
            CallChapterScript();

            // 章のスタートスクリプトをしれっとロードしよう
            LoadScript("Chapter_" + chapter_name + "/start");
        }

        /// <summary>
        /// 章の初期化スクリプトの呼び出し。
        /// 主人公をキャラ作ったり、ロードした時にカメラがキャラを追尾しなかったりするんで、追尾させようかと。
        /// </summary>
        public void CallChapterScript()
        {
            // The argument is a directory prefix ending in "/". The Lua side resolves the actual
            // script under it.
            string func_name = "CallAdventureChapterScript";
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(
                func_name,
                "Chapter_" + Common.Instance().game_data.chapter_name + "/");
            // Passing true means a failure here is logged but keeps the component enabled, unlike
            // the other Lua calls.
            CheckCallLuaFunctionResult(func_name, result, true);
        }

        /// <summary>
        /// 章の終了
        /// </summary>
        public void EndChapter()
        {
            string func_name = "EndChapter";
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name);
            CheckCallLuaFunctionResult(func_name, result, false);
        }

        /// <summary>
        /// 章の開始時とチャプターロード時に処理を行う
        /// </summary>
        public void ResetOnChapterStartOrLoad()
        {
            // Clears map-side state so a chapter begins from a known baseline; it touches only
            // MapSystem, the player and audio, not Lua.
            MapSystem system = MapSystem.Instance();

            // トリガーのフラグをクリア
            system.ClearTriggerFlag();

            // マップキャラクターの状態をここでリセット
            system.prohibit_change_character = false;
            system.flashlight_no_cost = false;
            MapPlayerCharacter player = system.player_character;
            // No player may exist yet. When one does, stamina is refilled to its maximum and any
            // forced movement is cancelled with zeroed targets.
            if (player != null)
            {
                player.prohibit_run = false;
                player.stamina = player.max_stamina;
                player.forced_move = false;
                player.forced_move_to = UnityEngine.Vector3.zero;
                player.forced_move_to_power = 0.0f;
                player.forced_move_vector = UnityEngine.Vector3.zero;
            }

            // マップ上の追跡モードの敵キャラを消す。
            foreach (var enemy in system.all_enemies_list)
            {
                // Enemies are destroyed inside the loop and the list is cleared only afterward,
                // because changing a List during foreach throws.
                enemy.Destroy(false);
            }
            system.all_enemies_list.Clear();

            // 敵キャラが主人公を追うのを破棄
            system.seal_enemy_character_across_scene_to_player = true;

            // AdventureChangeMapで別シーンに移動するのを破棄
            system.flag_not_map_transitions = false;

            // BGMを停止する。
            AudioSystemForLua.StopBgm();
        }

        //
        // アドベンチャー用のタイマーの停止、再開
        //
        public void SetTimerPause(bool pause)
        {
            // Forwards the pause flag to the Lua-side adventure timer.
            string func_name = "SetAdventureTimerPause";
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name, pause);
            CheckCallLuaFunctionResult(func_name, result, false);
        }

        /// <summary>
        /// スクリプト登録時のコールバック
        /// </summary>
        public void OnSetScript(bool is_vaild_script)
        {
            // Only a change in state does anything, so repeated reports with the same value fire
            // no events. The null checks skip raising an event that has no subscribers.
            if(is_running_ != is_vaild_script)
            {
                is_running_ = is_vaild_script;

                if(is_running_)
                {
                    if (script_start_event != null)
                    {
                        script_start_event();
                    }
                }
                else if (script_end_event != null)
                {
                    script_end_event();
                }
            }
        }
        #endregion

        #region 初期化と終了

        /// <summary>
        /// インスタンスを取得して、なければ作成
        /// </summary>
        public static AdventureSystem Instance()
        {
            // The clone is renamed to the prefab's asset name, "AdventureSystem", which drops
            // Unity's "(Clone)" suffix. RadialBlurFilter finds its child by the path
            // "AdventureSystem/RadialBlur", so that lookup depends on this name.
            if (instance_ == null)
            {
                GameObject prefab = Resources.Load("Prefabs/AdventureSystem") as GameObject;
                GameObject obj = Instantiate(prefab) as GameObject;
                obj.name = prefab.name;
                DontDestroyOnLoad(obj);
                instance_ = obj.GetComponent<AdventureSystem>();
                instance_.Initialize();
            }

            return instance_;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Initialize()
        {
            // Set first, before the shared Lua state is fetched.
            initialized_ = true;

            // Luaの初期化
            lua_ = HauntedLua.Instance().lua;

            // C#からアクセスするクラスをLuaに登録
            lua_.Require<LuaBind_AdventureSystem>();
            // All binding types are registered before InitializeAdventure runs, so the Lua
            // initializer can use them.
            lua_.Require<LuaBind_AdventureTransformObject>();
            lua_.Require<LuaBind_AdventureTextObject>();
            lua_.Require<LuaBind_AdventureImageObject>();
            lua_.Require<LuaBind_AdventureChoiceWindow>();
            lua_.Require<LuaBind_AdventureEffectObject>();
            lua_.Require<LuaBind_AdventureBustUpObject>();
            lua_.Require<LuaBind_AdventurePrefabObject>();
            lua_.Require<LuaBind_AdventureAnimationObject>();
            lua_.Require<LuaBind_AdventureCameraObject>();
            lua_.Require<LuaBind_AdventureFade>();
            lua_.Require<LuaBind_AdventureBlind>();
            lua_.Require<LuaBind_NavMeshObstacle>();
            lua_.Require<LuaBind_MirrorReflection>();
            lua_.Require<LuaBind_MoveCamera>();
            lua_.Require<LuaBind_RadialBlur>();
            lua_.Require<LuaBind_TwirlEffectFilter>();
            lua_.Require<LuaBind_MapSystem>();
            lua_.Require<LuaBind_MapCharacter>();
            lua_.Require<LuaBind_MapPlayerCharacter>();
            lua_.Require<LuaBind_MapNpc>();
            lua_.Require<LuaBind_MapDoor>();
            lua_.Require<LuaBind_MapSwitchAnimation>();
            lua_.Require<LuaBind_MapEnemy>();
            lua_.Require<LuaBind_MapTrapEnemy>();
            lua_.Require<LuaBind_AdventureChildGameObject>();

            // LUA実行
            string func_name = "InitializeAdventure";
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction(func_name);
            // A failure here disables the component immediately after creation.
            CheckCallLuaFunctionResult(func_name, result, false);
        }

        #endregion

        /// <summary>
        /// LUAの処理結果のチェック
        /// </summary>
        bool CheckCallLuaFunctionResult(string func, MkLua.LuaFuncCallResult result, bool on_error_enable)
        {
            // Logs the function name, the Lua error text, the result kind for the two listed
            // kinds, and the Lua file, state and code. It then sets enabled to on_error_enable:
            // false stops Update, and true re-enables even a previously disabled component. The
            // return value is ignored by every caller in this class.
            bool ok = (result == MkLua.LuaFuncCallResult.OK);
            if (!ok)
            {
                Debug.Log("#CallLuaFunction(" + func + ") error:" + lua.LastErrorText);
                switch (result)
                {
                    case MkLua.LuaFuncCallResult.FunctionNotfound:
                        Debug.Log("  Result:FunctionNotfound");
                        break;

                    case MkLua.LuaFuncCallResult.LuaFunctionError:
                        Debug.Log("  Result:LuaFunctionError");
                        break;
                }

                Debug.Log("  File  :" + lua.LuaFilePath);
                Debug.Log("  State :" + lua.LuaState);
                Debug.Log("  Code  :" + lua.LuaCode);

                // 一回エラー発生したら以降の処理はしないようにした方がいいかなーと
                this.enabled = on_error_enable;
            }

            return ok;
        }
    }

    //
    // C#からのアクセス窓口
    //
    public class AdventureSystemForLua
    {
        /// <summary>
        /// The constructor is private. Instance() builds a new wrapper on every call around the
        /// AdventureSystem singleton, creating that singleton if needed.
        /// </summary>
        AdventureSystem adventure_system_;

        AdventureSystemForLua(AdventureSystem adventure_system)
        {
            adventure_system_ = adventure_system;
        }

        public void OnSetScript(bool is_vaild_script)
        {
            adventure_system_.OnSetScript(is_vaild_script);
        }
        public static AdventureSystemForLua Instance()
        {
            return new AdventureSystemForLua(AdventureSystem.Instance());
        }
    }
}
