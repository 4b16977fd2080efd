/*
 * Lazily created singleton that gives a reference height of 1536 and the width that keeps the
 * screen's aspect ratio at that height. A static helper gives the screen width in the NGUI root's
 * virtual units.
 */
using UnityEngine;

namespace Syvelix.BravaVo 
{
	public class ScreenUtils
	{
		public static float PLAYGROUND_SCALE = 0.00625f;
		public static float MINIGAME_SCALE = 0.001302083f;

		private float _baseWidth;
		public float BaseWidth
		{
			get
			{
				return _baseWidth;
			}
		}

		private float _baseHeight;
		public float BaseHeight
		{
			get
			{
				return _baseHeight;
			}
		}

		private static ScreenUtils _instance;
		public static ScreenUtils Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new ScreenUtils();
				}
				return _instance;
			}
		}

		public ScreenUtils()
		{
			_baseHeight = 1536.0f;
			// Computed once at construction, so later resolution changes are not reflected. For
			// example, 1920×1080 gives 1536 × 1920 / 1080 ≈ 2730.67.
			_baseWidth = (Screen.width * _baseHeight) / Screen.height;
		}

		public static int GetNGUIScreenWidth(UIRoot uiRoot)
		{
			float uiRatio = uiRoot.activeHeight / (float)Screen.height;
			return Mathf.CeilToInt(Screen.width * uiRatio);
		}
	}
}
