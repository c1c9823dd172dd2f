/*
 * Per-scene entry point that starts a map scene and ends it, by calling MapSystem.Activate in
 * Start and Deactivate in OnDestroy. When no chapter has been loaded, it uses its serialized debug
 * chapter, runs that chapter's script and then the configured debug script. Its serialized pose is
 * used only when no earlier start pose has been set.
 */
using UnityEngine;

namespace Scene.Map
{
public class MapSystemCaller : MonoBehaviour
{
    [SerializeField]
    Vector3 player_character_first_position_ = Vector3.zero;
    [SerializeField]
    float player_character_first_rotation_y_ = 0.0f;
    [SerializeField]
    string debug_chapter_name_ = "01";
    public string debug_chapter_name {
        get { return debug_chapter_name_; }
    }
    public string DebugChapterName {
        get { return debug_chapter_name_; }
        set { debug_chapter_name_ = value; }
    }
    [SerializeField]
    MapObjectScriptBase debug_map_object_script_ = null;
    [SerializeField]
    string debug_call_script_path_ = string.Empty;
    [SerializeField]
    bool debug_call_script_coroutine_ = true;
    void Start() {
        Common common = Common.Instance();
        Haunted.GameData game_data = common.game_data;
        bool debug_call_script = false;
        // An empty chapter name means the scene was started directly. The debug chapter is loaded,
        // and after activation a debug script is run.
        if (game_data.chapter_name.Length <= 0)
        {
            // 未読み込みのチャプター名
            game_data.chapter_name = debug_chapter_name_;
            Adventure.AdventureSystem.Instance().CallChapterScript();
            debug_call_script = true;
        }
        map_system_ = MapSystem.Instance();
        // A pose already set through LoadMapLevel or a room change takes priority over this
        // scene's serialized default.
        if (!map_system_.player_character_first_position_setted) {
            map_system_.SetPlayerCharacterFirstPosition(player_character_first_position_, player_character_first_rotation_y_);
        }

        map_system_.Activate();
        if (debug_call_script) {
            Adventure.AdventureSystem adventure_system = Adventure.AdventureSystem.Instance();
            if (!string.IsNullOrEmpty(debug_call_script_path_)) {
                // When a debug script path is set it takes priority. The coroutine flag chooses
                // LoadScript over CallScript; otherwise the debug map object's script runs.
                if (debug_call_script_coroutine_) {
                    adventure_system.LoadScript(debug_call_script_path_);
                } else {
                    adventure_system.CallScript(debug_call_script_path_);
                }
            } else if (debug_map_object_script_ != null) {
                debug_map_object_script_.CallScript(adventure_system);
            }
        }
    }

    void OnDestroy() {
        if (map_system_ != null) {
            map_system_.Deactivate();
            map_system_ = null;
        }
    }

    private MapSystem map_system_ = null;
}

}
