/*
 * Reports the Mono garbage-collected heap size as a uint by calling the Mono runtime natively.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Syvelix.BravaVo {
	public class ProfilerUtils {
		private ProfilerUtils() { }
		
		[DllImport ("mono")]
		private static extern long mono_gc_get_heap_size();
		
		public static uint GetMonoHeapSize() {
			return (uint)mono_gc_get_heap_size();
		}	
	}
}
