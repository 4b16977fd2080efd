/*
 * Builds a six-vertex mesh whose vertex colors blend from top to middle to bottom, and wraps a
 * mesh in a new GameObject with a given material and layer.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class GraphicUtils
    {
        private GraphicUtils()
        {
        }

        public static Mesh CreateGradientMesh(Color topColor, Color middleColor, Color bottomColor, Vector2 begin, Vector2 end)
        {
            Mesh gradientMesh = new Mesh();
            
            // Three rows of two vertices, all at z = 1: top at end.y, middle halfway, bottom at
            // begin.y; begin (0,0) and end (10,20) give rows at y = 20, 10 and 0.
            var vertices = new Vector3[]
            {      
                new Vector3(begin.x, end.y, 1.0f), 
                new Vector3(end.x,   end.y, 1.0f),         
                new Vector3(begin.x, begin.y + (end.y - begin.y) / 2, 1.0f), 
                new Vector3(end.x,   begin.y + (end.y - begin.y) / 2, 1.0f),  
                new Vector3(begin.x, begin.y, 1.0f), 
                new Vector3(end.x,  begin.y, 1.0f)
            };
            
            var color = new Color[]
            {
                topColor, topColor,
                middleColor, middleColor,
                bottomColor, bottomColor             
            };
            
            // Two quads of two triangles each. When begin is below and to the left of end, the
            // order runs clockwise, which Unity draws as front-facing for a camera looking along
            // +z.
            var triangles = new int[]
            {
                0, 1, 2, 1, 3, 2,
                2, 3, 4, 3, 5, 4
            };        
            
            gradientMesh.vertices  = vertices;
            gradientMesh.colors    = color;
            gradientMesh.triangles = triangles;

            return gradientMesh;
        }

        public static GameObject CreateGradientObject(Mesh mesh, Material gradientMaterial, int gradientLayer)
        {
            Material gradientMaterialInstance = gradientMaterial;
            GameObject gradientObject = new GameObject("Gradient", typeof(MeshFilter), typeof(MeshRenderer));   
            ((MeshFilter)gradientObject.GetComponent(typeof(MeshFilter))).mesh = mesh;
            gradientObject.GetComponent<Renderer>().material = gradientMaterialInstance;
            gradientObject.layer = gradientLayer;
            return gradientObject;
        }
    }
}
