/*
 * A list row that shows one text and a selection line; marking is ignored and always reports
 * false.
 */
using UnityEngine;
using System;
using UI.List;

public class UIListItem : UIListItemBase {
	[SerializeField]
	private Transform selectionLine;
	[SerializeField]
	private tk2dTextMesh text;

	protected override void Awake() {
		base.Awake();
		SetSelected(false);
	}
	
	public override void SetSelected(bool selected) {
		this.selected = selected;

		if (!selectionLine) {
			return;
		}

		selectionLine.gameObject.SetActive(selected);
	}
	
	public override bool GetSelected() {
		return selected;
	}

	public override void SetMarked(bool marked) {
	}

	public override bool GetMarked() {
		return false;
	}

	/// <summary>
	/// reference must be a string of '|'-separated fields, and the second is shown, e.g. "a|Items"
	/// shows "Items".
	/// </summary>
	public override void Notify(object reference) {
		string[] tokens = ((string)reference).Split(new char[]{ '|' });
		text.text = tokens[1];
		text.Commit();
	}
}
