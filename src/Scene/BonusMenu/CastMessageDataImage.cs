/*
 * A cast message record filled from Lua data through its keys. As an IThumbnail, its group,
 * thumbnail, movie flag and file name read as blank or false and ignore writes.
 */
using UnityEngine;

namespace Scene.BonusMenu
{
	public class CastMessageDataImage : MonoBehaviour, IThumbnail
	{
		string _imageFile;
		string IThumbnail.Group { get { return string.Empty; } set { } }
		string IThumbnail.Thumbnail { get { return string.Empty; } set { } }
		bool IThumbnail.IsMovie { get { return false; } set { } }
		string IThumbnail.FileName { get { return string.Empty; } set { } }
		[LuaDataKey(key = "id")]	public int	ID		{ get; set; }
		[LuaDataKey(key = "image_file")]	public string ImageFile	{
			get {
				// While IsUnknown is set the placeholder image is returned, but the stored file
				// name is kept.
				if(IsUnknown)
				{
					return BonusMenuBase.UnknownImageInCastMessage;
				}
				return _imageFile;
			}
			set {
				_imageFile = value;
			}
		}
		[LuaDataKey(key = "sound_file")]	public string SoundFile	{ get; set; }
		[LuaDataKey(key = "message_file")]	public string MessageFile	{ get; set; }
		public bool IsUnknown { get; set; }
	}
}
