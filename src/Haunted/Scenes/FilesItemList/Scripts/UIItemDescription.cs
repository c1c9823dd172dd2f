/*
 * Fills an item detail panel with a name, a description, a sprite and a circle button whose
 * visibility follows Available. Each setter that checks its serialized reference skips the update
 * when that reference is unassigned.
 */
using UnityEngine;

public class UIItemDescription : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite image;
	[SerializeField]
	private tk2dTextMesh nameText;
	[SerializeField]
	private tk2dTextMesh descriptionText;
	[SerializeField]
	private tk2dSprite circleButton;
	private bool available;

	public void SetDisplayName(string name) {
		if (nameText) {
			nameText.text = name;
			nameText.Commit();
		}
	}

	public void SetDisplayDescription(string description) {
		if (descriptionText) {
			descriptionText.text = string.Format("{0}",description);
			// maxChars is sized to the description so the whole text fits in the mesh before
			// Commit rebuilds it.
			descriptionText.maxChars = description.Length;
			descriptionText.Commit();
		}
	}

	public void SetDisplayImage(string spriteName) {
		if (image) {
			// The renderer is hidden when the name is empty or missing from the collection, but
			// spriteId is still assigned afterwards.
			image.renderer.enabled = !string.IsNullOrEmpty(spriteName) && SpriteHelper.Exists(image.Collection, spriteName);
			image.spriteId = image.GetSpriteIdByName(spriteName);
		}
	}

	public void UpdateCircleButtonColor(Color color) {
		circleButton.color = color;
	}

	public bool Available {
		get {
			return available;
		}
		set {
			available = value;
			if (circleButton) {
				circleButton.gameObject.SetActive(available);
			}
		}
	}

}
