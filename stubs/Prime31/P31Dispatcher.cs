// Stand-in for the Prime31 plugins' native-to-Unity callback path (no device here): answers run on a later frame, as the plugins' do.
using System;
using System.Collections.Generic;

namespace Prime31
{
	internal class P31Dispatcher : UnityEngine.MonoBehaviour
	{
		static P31Dispatcher s_Instance;
		static readonly List<KeyValuePair<int, Action>> s_Queue = new List<KeyValuePair<int, Action>>();

		public static void Later(Action action)
		{
			if (s_Instance == null)
			{
				var go = new UnityEngine.GameObject("P31Dispatcher");
				s_Instance = go.AddComponent<P31Dispatcher>();
				DontDestroyOnLoad(go);
			}
			s_Queue.Add(new KeyValuePair<int, Action>(UnityEngine.Time.frameCount, action));
		}

		void Update()
		{
			var due = s_Queue.FindAll(x => x.Key < UnityEngine.Time.frameCount);
			s_Queue.RemoveAll(x => x.Key < UnityEngine.Time.frameCount);
			foreach (var x in due)
				x.Value();
		}
	}
}
