/*
 * Keeps scene state in one static dictionary shared across the process: SetSceneState overwrites
 * any value under a key, and GetSceneState returns the given default when the key is missing.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo {
	public class SceneStateUtils {
		private SceneStateUtils () {
		}
		
		private static Dictionary<string, object> sceneSate = new Dictionary<string, object> ();
		
		public static void SetSceneState (string key, object o) {
			sceneSate[key] = o;
		}

		public static object GetSceneState (string key, object defaultValue) {

			if (sceneSate.ContainsKey (key)) {
				return sceneSate [key];
			} else {
				return defaultValue;
			}
		}
		
	}
}
