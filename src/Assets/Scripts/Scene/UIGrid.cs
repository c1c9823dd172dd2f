/*
 * Lays out the direct children of this transform on a grid whenever the `grid` flag is set, then
 * clears the flag, so setting it in the inspector works in the editor too. Vertical fills rows of
 * capacityPerLine along +x and steps down by contentSpacing.y; Horizontal fills columns downward
 * and steps right.
 */
using ForUniLua;
using Haunted;
using UI.List;
using UnityEngine;

[ExecuteInEditMode]
public class UIGrid : MonoBehaviour {
	public enum Direction {
		Vertical,
		Horizontal,
	}

	public Direction direction;
	public Vector2 contentSpacing;
	public int capacityPerLine;
	public bool grid;

	private void Update() {
		if(grid) {
			DoGridding();
			grid = false;
		}
	}

	public void DoGridding() {
		Vector3 position = Vector3.zero;
		int count = 0;
		if(direction == Direction.Vertical) {
			foreach (Transform child in transform) {
				position.x = count * contentSpacing.x;
				child.localPosition = position;
				++count;
				// With capacityPerLine at 0 or below, this is true after every child, so each
				// child starts its own row or column.
				if(count >= capacityPerLine) {
					count = 0;
					position -= Vector3.up * contentSpacing.y;
				}
			}
		} else if(direction == Direction.Horizontal) {
			foreach (Transform child in transform) {
				position.y = -count * contentSpacing.y;
				child.localPosition = position;
				++count;
				if(count >= capacityPerLine) {
					count = 0;
					position += Vector3.right * contentSpacing.x;
				}
			}
		}
	}
}
