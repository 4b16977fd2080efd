// Stand-in for UnityEngine.UI (Unity's built-in UI): Button and RawImage, which keep their values and draw nothing.
namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class RawImage : MonoBehaviour
	{
		public Texture texture;
		public Color color = Color.white;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
}
