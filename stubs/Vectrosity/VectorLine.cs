// Stand-in for Vectrosity (line drawing for Unity): VectorLine keeps its points and colour and draws nothing
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Fill, Weld, None }

	public class VectorLine
	{
		public static int vectorLayer3D { get; set; }

		/// <summary>Nothing is drawn, so the camera is only handed back.</summary>
		public static Camera SetCamera(Camera camera)
		{
			return camera;
		}

		/// <summary>Keeps the caller's array: changes to it are the line's points. Material, width and joins only matter to drawing.</summary>
		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points3 = points;
			color = Color.white;
		}

		public string name { get; set; }
		public Vector3[] points3 { get; private set; }
		public Color color { get; private set; }
		public string endCap { get; set; }
		public int minDrawIndex { get; set; }
		public int maxDrawIndex { get; set; }

		public void SetColor(Color color)
		{
			this.color = color;
		}

		public void ZeroPoints()
		{
			ZeroPoints(0);
		}

		/// <summary>Sets the points from startIndex to the end to zero.</summary>
		public void ZeroPoints(int startIndex)
		{
			for (int i = Mathf.Max(startIndex, 0); i < points3.Length; i++)
				points3[i] = Vector3.zero;
		}

		public void Draw3D()
		{
		}
	}
}
