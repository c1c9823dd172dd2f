/*
 * Rebuilds its text from the game data each time the log is enabled: for each of the first
 * message_log_count entries, it writes a name line followed by a message line. While the log is
 * shown, pressing cross hides it and restores the map's adventure timer and its blood and noise
 * displays.
 */
using Haunted;
using Scene.Map;
using System.Text;
using UnityEngine;

namespace Adventure
{

    //
    // メッセージログ: ゲームデータに残したログ (名前とメッセージ) を古い順に表示し、×で閉じる
    //
    public class MessageLog : MonoBehaviour
    {
        [SerializeField]
        tk2dTextMesh text_;

        /// <summary>
        /// 表示時コールバック
        /// </summary>
        void OnEnable()
        {
            GameData data = Common.Instance().game_data;
            StringBuilder log = new StringBuilder();
            for (int i = 0; i < data.message_log_count; ++i)
            {
                log.Append(data.message_log_names[i]).Append('\n').Append(data.message_log_messages[i]).Append('\n');
            }
            // Commit makes the tk2d mesh rebuild with the new text.
            text_.SetText(log);
            text_.Commit();
        }

        /// <summary>
        /// 更新時コールバック
        /// </summary>
        void Update()
        {
            if (VitaButtonInput.Instance().IsButtonDown(VitaButtonInput.ButtonFlag.kCross))
            {
                gameObject.SetActive(false);
                // アドベンチャータイマーを再開 (プレイヤーと敵が動き出す)、血染めとノイズを戻す
                MapSystem.Instance().SetAdventureTimerPause(false);
                MapSystem.Instance().SetDispBloodActive(true);
                MapSystem.Instance().SetDispNoiseActive(true);
            }
        }
    }
}
