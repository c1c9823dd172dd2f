/*
 * Show instantiates the title prefab, keeps it through scene loads and stores the scene and the
 * formatted chapter name. Start then runs as a coroutine: it shows "CHAPTER xx", fades in, waits
 * display_time, starts the chapter, loads the scene and waits while Common reports loading.
 * Finally it fades out and destroys itself. Fade changes the alpha of all child sprites together.
 */
using System.Collections;
using UnityEngine;

namespace Scene.Title
{
    // 章タイトル: タイトルを表示してから章を開始し、章の最初のマップへ移る.
    public class ChapterTitle : MonoBehaviour
    {
        [SerializeField]
        private tk2dTextMesh title;

        [SerializeField]
        private float display_time = 2.0f;

        [SerializeField]
        private float fade_time = 0.5f;

        private string scene_name;

        private string chapter_name;

        // chapter: 章の番号 (通常の章は章フラグの番号, エクストラは 0 から)
        public static void Show(string scene, int chapter, bool is_extra)
        {
            GameObject prefab = Resources.Load("Prefabs/ChapterTitle") as GameObject;
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.name = prefab.name;
            // The object must outlive the scene load its own coroutine starts; without this it
            // would be destroyed partway through.
            DontDestroyOnLoad(obj);

            ChapterTitle chapter_title = obj.GetComponent<ChapterTitle>();
            chapter_title.scene_name = scene;
            // Example: a regular chapter 3 becomes "03" and extra chapter 0 becomes "EX01". The
            // same string is passed to StartChapter.
            chapter_title.chapter_name = is_extra ? "EX" + (chapter + 1).ToString("00") : chapter.ToString("00");
        }

        private IEnumerator Start()
        {
            title.text = "CHAPTER " + chapter_name;
            title.Commit();
            yield return StartCoroutine(Fade(0.0f, 1.0f));
            yield return new WaitForSeconds(display_time);

            // 章データと開始スクリプトを用意してからマップを読む (読み込み中はアドベンチャーのタイマーが止まる)
            Adventure.AdventureSystem.Instance().StartChapter(chapter_name);
            Common common = Common.Instance();
            common.LoadLevel(scene_name);
            // Waits frame by frame until Common reports the load finished, so the fade-out happens
            // over the new scene.
            while (common.is_level_loading)
            {
                yield return null;
            }

            yield return StartCoroutine(Fade(1.0f, 0.0f));
            Destroy(gameObject);
        }

        private IEnumerator Fade(float from, float to)
        {
            // Example: fading from 0 to 1 over 0.5 s gives alpha 0.5 at 0.25 s. The loop stops
            // short of the end, so the final line sets the exact end value; a fade_time of 0 skips
            // the loop entirely.
            for (float time = 0.0f; time < fade_time; time += Time.deltaTime)
            {
                SpriteHelper.ChangeChildrenAlpha(transform, Mathf.Lerp(from, to, time / fade_time));
                yield return null;
            }
            SpriteHelper.ChangeChildrenAlpha(transform, to);
        }
    }
}
