/*
 * Reports whether any chapter flag from index 11 upward is set in the system data.
 */
namespace Scene.Title
{
    // エクストラチャプター: 章フラグのうち通常の章 (0〜10) より後ろのもの.
    public static class ExtraChapter
    {
        private const int first_extra_chapter = 11;

        // 開放済みのエクストラチャプターがあるか
        public static bool HasExtraChapters()
        {
            Haunted.Flags chapter_flags = Common.Instance().system_data.chapter_flags;
            // With 11 or fewer flags, the loop never runs and the result is false.
            for (int i = first_extra_chapter; i < chapter_flags.count; ++i)
            {
                if (chapter_flags[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
