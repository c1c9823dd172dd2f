/*
 * A ScriptableObject asset holding a serialized list of strings. The list property returns that
 * same list instance, not a copy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene.Map
{
    /// <summary>
    /// キャラクターモデル情報
    /// </summary>
    public class CharacterModelResource : ScriptableObject
    {
        [SerializeField]
        List<string> list_ = new List<string>();

        public List<string> list
        {
            get { return list_; }
        }
    }
}
