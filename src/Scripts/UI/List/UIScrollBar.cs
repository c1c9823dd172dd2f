/*
 * Scales and moves a foreground bar to show a scroll position. ResizeScrollBar must run before
 * ScrollToPosition, since it sets the bar size and per-line step that positioning uses.
 */
using UnityEngine;

namespace UI.List {
	public class UIScrollBar : MonoBehaviour {
		private enum Direction {
			Vertical,
			Horizontal,
		}

		[SerializeField]
		private Direction direction;
		[SerializeField]
		private Transform foreground;
		[SerializeField]
		private float maxBarSize;
		public float minBarSize;

		private float movementStep;
		private float currentBarSize;

		#region MonoBehaviour function
		
		private void Awake() {
			movementStep = 0f;
			currentBarSize = maxBarSize;
		}
		
		private void Start() {}
		#endregion

		/// <summary>
		/// E.g. 20 lines, 5 in view and maxBarSize 100 give a size of 25 and a step of (100-25)/15
		/// = 5; totalLines is raised to at least lineInView so the size never exceeds the maximum,
		/// and equal counts give a step of 0.
		/// </summary>
		public void ResizeScrollBar(float totalLines, float lineInView) {
			totalLines = Mathf.Clamp(totalLines, lineInView, float.PositiveInfinity);

			currentBarSize = lineInView * maxBarSize / totalLines;
			currentBarSize = Mathf.Clamp(currentBarSize, minBarSize, maxBarSize);

			if (totalLines == lineInView) {
				movementStep = 0f;
			} else {
				movementStep = (maxBarSize - currentBarSize) / (totalLines - lineInView);
			}

			if (direction == Direction.Horizontal) {
				Vector3 scale = foreground.localScale;
				scale.x = currentBarSize / maxBarSize;
				foreground.localScale = scale;
			} else {
				Vector3 scale = foreground.localScale;
				scale.y = currentBarSize / maxBarSize;
				foreground.localScale = scale;
			}
		}

		public void ScrollToPosition(float pos) {
			if (direction == Direction.Vertical) {
				Vector3 position = foreground.localPosition;
				// Position 0 puts the bar at the top: with size 25 out of 100 it sits at 37.5, and
				// position 15 gives 37.5 - 75 = -37.5, the bottom.
				position.y = (maxBarSize - currentBarSize) / 2f - pos * movementStep;
				foreground.localPosition = position;
			} else if (direction == Direction.Horizontal) {
				Vector3 position = foreground.localPosition;
				// Negated so that position 0 puts the bar at the left end.
				position.x = -((maxBarSize - currentBarSize) / 2f - pos * movementStep);
				foreground.localPosition = position;
			}
		}
		
		public void SetActive(bool active) {
			gameObject.SetActive(active);
		}
		
		public bool GetActive() {
			return gameObject.activeSelf;
		}
	}
}
