/*
 * Abstract base for scroll-list rows: it stores a serialized sortId and the selected and marked
 * flags for subclasses, and wraps GameObject activation, while subclasses define selection,
 * marking and how Notify shows a data element.
 */
using UnityEngine;
using UI.List;

namespace UI.List {
	public abstract class UIListItemBase : MonoBehaviour, IListItemBase {
		[SerializeField]
		protected int sortId;
		protected bool selected = false;
		protected bool marked = false;

		protected virtual void Awake() {}
		public int SortId {
			get {
				return sortId;
			}
			set {
				sortId = value;
			}
		}

		public abstract bool GetSelected();
		
		public abstract void SetSelected(bool selected);

		public void SetActive(bool active) {
			gameObject.SetActive(active);
		}

		public bool GetActive() {
			return gameObject.activeSelf;
		}

		public abstract void SetMarked(bool marked);
		public abstract bool GetMarked();

		public abstract void Notify(object reference);
	}
}
