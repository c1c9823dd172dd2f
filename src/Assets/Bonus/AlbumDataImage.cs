using UnityEngine;

namespace Scene.BonusMenu
{
	public class AlbumDataImage : MonoBehaviour, IThumbnail
	{
		string IThumbnail.ImageFile { get { return string.Empty; } set { } }
		string IThumbnail.SoundFile { get { return string.Empty; } set { } }
		string IThumbnail.MessageFile { get { return string.Empty; } set { } }

		[LuaDataKey(key = "id")]
		public int ID { get; set; }
		[LuaDataKey(key = "file_name")]
		public string FileName { get; set; }
		[LuaDataKey(key = "group")]
		public string Group { get; set; }

		string _thumbnail;
		[LuaDataKey(key = "thumbnail")]
		public string Thumbnail { get { return IsUnknown ? "albumlist_thumbnail_none" : _thumbnail; } set { _thumbnail = value; } }

		[LuaDataKey(key = "movie")]
		public bool IsMovie { get; set; }
		public bool IsUnknown { get; set; }
	}
}
