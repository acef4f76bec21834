// Stand-in for the common "Loom" helper: actions queued from any thread run on the main thread in
// the next frame, from the Update of a runner kept on a hidden object (DontDestroyOnLoad).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
	static readonly object mLock = new object();
	static readonly List<Action> mQueue = new List<Action>();
	static Loom mRunner;

	public static void QueueOnMainThread(Action action)
	{
		lock (mLock)
		{
			mQueue.Add(action);
			if (mRunner == null)
			{
				GameObject go = new GameObject("Loom");
				DontDestroyOnLoad(go);
				mRunner = go.AddComponent<Loom>();
			}
		}
	}

	void Update()
	{
		List<Action> actions;
		lock (mLock)
		{
			if (mQueue.Count == 0) return;
			actions = new List<Action>(mQueue);
			mQueue.Clear();
		}
		foreach (Action a in actions) a();
	}
}
