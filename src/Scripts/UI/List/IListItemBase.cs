/*
 * Row contract: a sort key, selected, active and marked states, and Notify, which takes any
 * object.
 */
namespace UI.List {
	// UIScrollList の一項目の表示.
	public interface IListItemBase {
		int SortId { get; set; }
		bool GetSelected();
		void SetSelected(bool selected);
		void SetActive(bool active);
		bool GetActive();
		void SetMarked(bool marked);
		bool GetMarked();
		void Notify(object reference);
	}
}
