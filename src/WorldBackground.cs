/*
 * Draws a full-screen vertical color gradient as one mesh of horizontal bands and blends it toward
 * or away from fixed colors. Awake builds the geometry once from the inspector-set stripes and
 * stores a base, fade-in and fade-out color for every vertex. FadeIn and FadeOut blend between
 * these arrays into a scratch buffer and push it to the mesh. The component is registered with
 * DayCycleManager only while it is enabled.
 */
using System;
using UnityEngine;
using Syvelix.BravaVo;

public class WorldBackground : MonoBehaviour, IDayCycleListener {
  private const int GradientLayer = 9;

  public Color _fadeInColor;
  public Color _fadeOutColor;

  public Stripe[] _stripes;
  public Material _material;

  private MeshFilter _meshFilter;
  private Mesh _mesh;

  private Color[] _vertexColors;
  private Color[] _tempVertexColors;
  private Color[] _fadeInVertexColors;
  private Color[] _fadeOutVertexColors;

  void Awake() {
    _mesh = new Mesh();
    // This is the screen aspect ratio. The mesh is 1536 units tall and 1536 times this wide, so
    // 16:9 gives x from about -1365 to 1365.
    float w = (float)Screen.width / (float)Screen.height;
    Vector2 minExtents = new Vector2(-768 * w, 0);
    Vector2 maxExtents = new Vector2(768 * w, -1536);

    Vector3[] vertices = new Vector3[2 * _stripes.Length];

    _vertexColors = new Color[2 * _stripes.Length];
    _tempVertexColors = new Color[2 * _stripes.Length];
    _fadeInVertexColors = new Color[2 * _stripes.Length];
    _fadeOutVertexColors = new Color[2 * _stripes.Length];

    for (int i = 0; i < _stripes.Length; ++i) {
        // A height of 1 places the stripe at the top edge (y 0) and 0 places it at the bottom (y
        // -1536); 0.25 gives -1152. Because minExtents.y is 0, adding it again below leaves y
        // unchanged.
        float y = minExtents.y + (maxExtents.y - minExtents.y) * (1 - _stripes[i].Height);
        vertices[2 * i] = new Vector3(minExtents.x, minExtents.y + y, 0);
        vertices[2 * i + 1] = new Vector3(maxExtents.x, minExtents.y + y, 0);

        _vertexColors[2 * i] = _stripes[i].Color;
        _vertexColors[2 * i + 1] = _stripes[i].Color;
        _fadeInVertexColors[2 * i] = _fadeInColor;
        _fadeInVertexColors[2 * i + 1] = _fadeInColor;
        _fadeOutVertexColors[2 * i] = _fadeOutColor;
        _fadeOutVertexColors[2 * i + 1] = _fadeOutColor;
    }

    // n stripes make n-1 bands of two triangles each, so zero or one stripe yields no triangles.
    int[] triangles = new int[Mathf.Max(0, _stripes.Length - 1) * 6];

    for (int i = 0, j = 0;i < triangles.Length; i += 6, j += 2) {
        // For the first band the triangles are (2,1,0) and (1,2,3), which join stripe i's left and
        // right vertices with stripe i+1's.
        triangles[i] = 2 + j;
        triangles[i+1] = 1 + j;
        triangles[i+2] = 0 + j;
        triangles[i+3] = 1 + j;
        triangles[i+4] = 2 + j;
        triangles[i+5] = 3 + j;
    }

    _mesh.vertices = vertices;
    _mesh.colors = _vertexColors;
    _mesh.triangles = triangles;

    _meshFilter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
    MeshRenderer meshRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
    _meshFilter.mesh = _mesh;
    meshRenderer.material = _material;

    gameObject.layer = GradientLayer;
    gameObject.tag = "NotDisable";
  }

  void OnEnable() {
    DayCycleManager.RegisterWorldTimeListener(this);
  }

  void OnDisable() {
    DayCycleManager.UnregisterWorldTimeListener(this);
  }


  public void HandleNight() {
  }
  public void HandleDay() {
  }

  /// <summary>
  /// t runs from the base colors at 0 to the fade-out color at 1, and Color.Lerp clamps it to that
  /// range. The scratch array is reused so nothing is allocated per call.
  /// </summary>
  public void FadeOut(float t) {
      for (int i = 0; i < _vertexColors.Length; ++i) {
          _tempVertexColors[i] = Color.Lerp(_vertexColors[i], _fadeOutVertexColors[i], t);
      }
      _mesh.colors = _tempVertexColors;
      _meshFilter.mesh = _mesh;
  }

  public void FadeIn(float t) {
      for (int i = 0; i < _vertexColors.Length; ++i) {
          _tempVertexColors[i] = Color.Lerp(_fadeInVertexColors[i], _vertexColors[i], t);
      }
      _mesh.colors = _tempVertexColors;
      _meshFilter.mesh = _mesh;
  }

  [Serializable]
  public class Stripe {
    public Color _color;
    public float _height;

    public Color Color {
        get { return _color; }
    }

    public float Height {
        get { return _height; }
    }
  }
}
