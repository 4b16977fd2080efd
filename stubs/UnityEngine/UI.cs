// Stand-in for UnityEngine.UI (Unity's built-in UI): Button and RawImage, which draw nothing.
namespace UnityEngine.UI
{
	public class Button : MonoBehaviour { }

	public class RawImage : MonoBehaviour { }
}
