/*
 * Helpers for walking a Transform hierarchy and for waiting in a coroutine until a given iTween
 * animation has started and then stopped. The searches test only children, never the Transform
 * passed in.
 */
using UnityEngine;
using System.Collections;
using System;

public static class ScriptHelper
{
    // トランスフォーム全走査
    public static void EnumerateTransformChildren(Transform trans, Action<Transform> action)
    {
  		// Depth-first pre-order: each child gets the action before its own descendants.
  		foreach (Transform child in trans)
    	{
    		action(child);
    		EnumerateTransformChildren(child, action);
    	}
    }

	// ディレクトリパスからトランスフォームの取得.
    public static Transform GetChildTransform(Transform trans, string path)
	{
		string[] split_path = path.Split('/');
		Transform result = trans;
		// Each '/'-separated segment is matched against the direct children of the previous
		// result, taking the first child with that name; "Body/Arm" returns Arm under Body, or
		// null if either one is missing.
		for (int i = 0; i < split_path.Length; ++i) {
			string child_name = split_path [i];
			Transform child = null;
			foreach (Transform it in result) {
				if (it.name == child_name) {
					child = it;
					break;
				}
			}
			result = child;
			if (result == null) {
				break;
			}
		}
		return result;
	}

	// 再帰的に子供を検索.
    public static Transform FindChildTransform(Transform trans, string name)
	{
		foreach (Transform child in trans)
    	{
			if (child.name == name) {
				return child;
			}
			// A match deep inside an earlier child's subtree is returned before a later sibling
			// with the same name.
			Transform back = FindChildTransform(child, name);
			if (back != null) {
				return back;
			}
    	}
    	return null;
	}

	// iTween が終了するのを待つ. 使うのは大変くさい.
	public class iTweenWaiter
	{
		private iTween itween_;
		private Hashtable hashtable_;
		private bool was_started_;
		
		private iTweenWaiter(iTween itween, Hashtable hashtable)
		{
			this.itween_ = itween;
			this.hashtable_ = hashtable;
			// Replaces any onstart value already in the tween's hashtable, so that OnStart is what
			// sets was_started_.
			hashtable_["onstart"] = new Action(OnStart);
		}
		
		public bool was_started
		{
			get
			{
				return was_started_;
			}
		}
		
		public bool is_running
		{
			get
			{
				return itween_ != null && itween_.isRunning;
			}
		}
		
		public IEnumerator Wait()
		{
			// Keeps yielding until OnStart has fired and the tween has stopped running; once the
			// iTween component is gone, Unity's null comparison ends the wait.
			while(itween_ != null && (was_started_ == false || itween_.isRunning)) {
				yield return null;
			}
		}
		
    	public static iTweenWaiter Generate(GameObject obj)
		{
			iTweenWaiter waiter = null;
			if (iTween.tweens.Count > 0) {
				// Uses only the first entry in iTween.tweens, then looks on obj for the iTween
				// component with the same id; Generate returns null when nothing matches.
				Hashtable hashtable = iTween.tweens[0] as Hashtable;
				if (hashtable != null) {
					iTween itween = GetITween(obj, hashtable);
					if (itween != null) {
						waiter = new iTweenWaiter(itween, hashtable);
					}
				}
			}
			return waiter;
		}
		
		public static iTween GetITween(GameObject obj, Hashtable hashtable)
		{
			string id = (string)hashtable ["id"];
			iTween result = null;
			foreach (iTween itween in obj.GetComponents<iTween>()) {
				if (itween.id == id) {
					result = itween;
					break;
				}
			}
			return result;
		}
		
		private void OnStart()
		{
			was_started_ = true;
		}
	}
}
