/*
 * Holds compile-time defaults and limits under the Haunted namespace: default volumes, the number
 * of entries of each kind of record, list capacities and maximum name and file-name lengths.
 * Because these are const, their values are copied into the code that uses them when it is
 * compiled, so any change needs that code to be rebuilt.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Haunted
{
	public class Constants
	{
		public const int kSystemVolumeDefault = 75;

		public const int kBgmVolumeDefault = 50;

		public const int kSeVolumeDefault = 100;

		public const int kVoiceVolumeDefault = 100;

		public const int kMaxPlayTime = 3599999;

		public const int kChapterKind = 20;

		public const int kNameTagKind = 128;

		public const int kEndingKind = 50;

		public const int kAlbumKind = 128;

		public const int kBgmKind = 64;

		public const int kBinauralVoiceKind = 448;

		public const int kCastMessageKind = 32;

		public const int kBasicKnowledgeKind = 96;

		public const int kMaxAlbumCheck = 128;

		public const int kMaxBgmList = 30;

		public const int kMaxBinauralVoiceList = 30;

		public const int kMaxChapterNameLength = 8;

		public const int kMaxMapSceneNameLength = 32;

		public const int kMaxPartyCharacter = 4;

		public const int kMaxCharacterIdLength = 16;

		public const int kMaxCharacterModelNameLength = 16;

		public const int kMaxItemPossession = 20;

		public const int kMaxItemNameLength = 16;

		/// <summary>
		/// The only float limit here; the others are int.
		/// </summary>
		public const float kMaxFlashlightBattery = 100f;

		public const int kMaxAdventureFlag = 200;

		public const int kMaxMessageLogData = 128;

		public const int kMaxAdventureMessageLength = 128;

		public const int kMaxAdvnetureNameLength = 8;

		public const int kMaxAdvnetureVoiceFileNameLength = 32;
	}
}
