/*
 * Holds the editor-serialized layout of a character portrait and shows at most one body, one face
 * and the first accessory of that body at a time. InitializeRuntimeData builds runtime slots that
 * parallel the edited data. SetBody, SetFace and SetAccessory create a part's game object and
 * tk2dSprite the first time it is requested, and after that they only toggle it active. SetBody
 * must come first, because the other two return null while no body is current and place their
 * objects under the body's object.
 */
using UnityEngine;

namespace Adventure
{
	[System.Serializable]
	public class BustUpPartData
	{
		public tk2dSpriteCollectionData sprite_collection_data_;
		public string name_ = string.Empty;
		public string sprite_id_name_ = string.Empty;
		public UnityEngine.Vector3 position_ = UnityEngine.Vector3.zero;
		
		public BustUpPartData()
		{
		}
		/// <summary>
		/// Adds a sprite to obj from the stored collection and sprite name, at the stored local
		/// position on the UI layer. When no collection is set it adds nothing and returns null.
		/// </summary>
		public tk2dSprite Load(GameObject obj)
		{
			tk2dSprite sprite = null;
			if(sprite_collection_data_!=null)
			{
				sprite = tk2dSprite.AddComponent(obj, sprite_collection_data_, sprite_id_name_);
				sprite.transform.localPosition = position_;
				sprite.gameObject.layer = LayerMask.NameToLayer("UI");
			}
			return sprite;
		}
		/// <summary>
		/// Copies the collection, sprite name and local position from obj's tk2dSprite. It returns
		/// false and leaves the data unchanged when obj has no such sprite.
		/// </summary>
		public bool Save(GameObject obj)
		{
			tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
			if(sprite!=null)
			{
				Save(sprite);
				return true;
			}
			return false;
		}
		public void Save(tk2dSprite sprite)
		{
			this.sprite_collection_data_ = sprite.Collection;
			// The sprite is stored by name rather than by numeric id, looked up through the
			// collection's inst definitions.
			this.sprite_id_name_ = this.sprite_collection_data_.inst.spriteDefinitions[sprite.spriteId].name;
			this.position_ = sprite.transform.localPosition;
		}
	}
	[System.Serializable]
	public class BustUpBodyData
	{
		public BustUpPartData data_ = new BustUpPartData();
		/// <summary>
		/// These start empty rather than null, so the Length reads in BustUpData work on fresh
		/// entries.
		/// </summary>
		public BustUpPartData[] face_ = new BustUpPartData[0];
		public BustUpPartData[] accessory_ = new BustUpPartData[0];
		
		public BustUpBodyData()
		{
		}
	}
	public class BustUpData : MonoBehaviour
	{
		public const string kBodyObjectNameHeader = "Body_";
		public const string kFaceObjectNameHeader = "Face_";
		public const string kAccessoryObjectName = "Accessory";
		
		/// <summary>
		/// This is the edited data; after InitializeRuntimeData, runtime_data_ matches it index for
		/// index.
		/// </summary>
		public BustUpBodyData[] database_ = new BustUpBodyData[0];
		
		private class PartData
		{
			public GameObject object_;
			public tk2dSprite sprite_;
			
			public PartData()
			{
			}
		}
		private class BodyData
		{
			public PartData body_;
			public PartData[] face_;
			public PartData[] accessory_;
			
			public BodyData()
			{
			}
		}
		
		private BodyData[] runtime_data_;
		/// <summary>
		/// A value of -1 means nothing is shown. The face index counts within the current body's
		/// face_ array.
		/// </summary>
		private int current_body_index_ = -1;
		private int current_face_index_ = -1;

		public BustUpData()
		{
		}
		public void InitializeRuntimeData()
		{
			// This runs only once, and later calls keep the objects already created.
			if(runtime_data_!=null)
			{
				return ;
			}

			runtime_data_ = new BodyData[database_.Length];

			for(int i=0;i<database_.Length;i++)
			{
				BodyData body_data = new BodyData();
				body_data.body_ = new PartData();
				body_data.face_ = new PartData[database_[i].face_.Length];
				for(int j=0;j<body_data.face_.Length;j++)
				{
					body_data.face_[j] = new PartData();
				}
				body_data.accessory_ = new PartData[database_[i].accessory_.Length];
				for(int j=0;j<body_data.accessory_.Length;j++)
				{
					body_data.accessory_[j] = new PartData();
				}
				runtime_data_[i] = body_data;
			}
		}

		/// <summary>
		/// Returns the index of the first body whose name compares equal, or -1 when there is none.
		/// </summary>
		public int GetBodyIndex(string name)
		{
			for(int i=0;i<database_.Length;i++)
			{
				if (string.Compare(name, database_[i].data_.name_) == 0)
				{
					return i;
				}
			}
			return -1;
		}
		public tk2dSprite SetBody(string name)
		{
			tk2dSprite sprite = null;
			
			// Requesting the body already shown returns its sprite without touching its face or
			// accessory.
			if(current_body_index_>=0)
			{
				if(string.Compare(name,database_[current_body_index_].data_.name_)==0)
				{
					sprite = runtime_data_[current_body_index_].body_.sprite_;
					return sprite;
				}
			}
			int index = GetBodyIndex(name);
			if(index!=-1)
			{
				// Hide the old body, its face and its accessory before switching; their objects
				// are kept for reuse.
				if(current_body_index_>=0)
				{
					if(runtime_data_[current_body_index_].body_.object_!=null)
					{
						runtime_data_[current_body_index_].body_.object_.SetActive(false);
					}
					if(current_face_index_>=0)
					{
						if(runtime_data_[current_body_index_].face_[current_face_index_].object_!=null)
						{
							runtime_data_[current_body_index_].face_[current_face_index_].object_.SetActive(false);
						}
						
					}
					if(database_[current_body_index_].accessory_.Length>0)
					{
						if(runtime_data_[current_body_index_].accessory_[0].object_!=null)
						{
							runtime_data_[current_body_index_].accessory_[0].object_.SetActive(false);
						}
						
					}
					// The face index belonged to the old body, so it is reset and a face has to be
					// chosen again.
					current_face_index_ = -1;
				}
				
				current_body_index_ = index;
				PartData body_data = runtime_data_[current_body_index_].body_;
				// On first use the object is built as a child of this component's object, named
				// with the body prefix.
				if(body_data.object_ == null)
				{
					body_data.object_ = new GameObject(kBodyObjectNameHeader+database_[current_body_index_].data_.name_);
					body_data.object_.transform.parent = this.transform;
					body_data.sprite_ = database_[index].data_.Load(body_data.object_);
				}
				else
				{
					body_data.object_.SetActive(true);
				}
				sprite = body_data.sprite_;
			}
			return sprite;
		}
		public tk2dSprite SetFace(string name)
		{
			tk2dSprite sprite = null;

			if(current_body_index_<0)
			{
				return sprite;
			}

			if(current_face_index_>=0)
			{
				if(string.Compare(name,database_[current_body_index_].face_[current_face_index_].name_)==0)
				{
					sprite = runtime_data_[current_body_index_].face_[current_face_index_].sprite_;
					return sprite;
				}
			}

			// Faces are searched only within the current body, and an unknown name leaves the
			// current face shown and returns null.
			for(int i=0;i<database_[current_body_index_].face_.Length;i++)
			{
				if (string.Compare(name, database_[current_body_index_].face_[i].name_) == 0)
				{
					if(current_face_index_>=0)
					{
						if(runtime_data_[current_body_index_].face_[current_face_index_].object_!=null)
						{
							runtime_data_[current_body_index_].face_[current_face_index_].object_.SetActive(false);
						}
					}

					current_face_index_ = i;
					PartData face_data = runtime_data_[current_body_index_].face_[current_face_index_];
					if(face_data.object_ == null)
					{
						face_data.object_ = new GameObject(kFaceObjectNameHeader+database_[current_body_index_].face_[current_face_index_].name_);
						// Face objects sit under the body object, so hiding the body also hides
						// them in the hierarchy.
						face_data.object_.transform.parent = runtime_data_[current_body_index_].body_.object_.transform;
						face_data.sprite_ = database_[current_body_index_].face_[current_face_index_].Load(face_data.object_);
					}
					else
					{
						face_data.object_.SetActive(true);
					}
					sprite = face_data.sprite_;
					break;
				}
			}
			return sprite;
		}
		public tk2dSprite SetAccessory(bool visible)
		{
			tk2dSprite sprite = null;
			
			if(current_body_index_<0)
			{
				return sprite;
			}
			
			// Only accessory_[0] is used, and a body without accessories returns null.
			if(database_[current_body_index_].accessory_.Length<=0)
			{
				return sprite;
			}

			PartData accessory_data = runtime_data_[current_body_index_].accessory_[0];
			if(visible)
			{
				if(accessory_data.object_ == null)
				{
					accessory_data.object_ = new GameObject(database_[current_body_index_].accessory_[0].name_);
					accessory_data.object_.transform.parent = runtime_data_[current_body_index_].body_.object_.transform;
					accessory_data.sprite_ = database_[current_body_index_].accessory_[0].Load(accessory_data.object_);
				}
				else
				{
					accessory_data.object_.SetActive(true);
				}
			}
			else if(accessory_data.object_!=null)
			{
				accessory_data.object_.SetActive(false);
			}
			// Returns the sprite even when it is hidden, or null if it was never created.
			sprite = accessory_data.sprite_;
			return sprite;
		}
	}
}
