/*
 * Each frame casts Resolution 2D rays from the object's position, one per direction from
 * MathUtil.DirectionFromPercent(i / Resolution), and builds a fan mesh whose rim vertices end at
 * the first hit or at Radius. Arrays and triangles are rebuilt only when Resolution changes.
 * Update runs FetchLenghts before CreateMesh because CreateMesh reads the lengths just fetched.
 * Vertex 0 is the centre, and vertex i+1 lies along direction i.
 */
using UnityEngine;

public class BubleTest : MonoBehaviour
{
    public int Resolution;
    public float Radius;
    public bool ShowRaycastGizmos;

    private float[] Lenghts;
    private Vector2[] Directions;
    private Vector3[] vertices;
    private Vector2[] uvs;
    private int[] triangles;

    public MeshFilter Mesh;

    public int numOfCollisions;

    private void Update()
    {
        // The null check covers the first frame, and the length check catches a Resolution edited
        // at runtime.
        if (Lenghts == null || Lenghts.Length != Resolution)
        {
            RecreateArrays();
        }

        FetchLenghts();
        CreateMesh();
    }

    private void RecreateArrays()
    {
        Lenghts = new float[Resolution];

        Directions = new Vector2[Resolution];

        for (int i = 0; i < Resolution; i++)
        {
            Directions[i] = MathUtil.DirectionFromPercent((float)i / Resolution);
        }

        Mesh.mesh = new Mesh();

        vertices = new Vector3[Resolution + 1];
        uvs = new Vector2[Resolution + 1];
        uvs[0] = new Vector2(0.5f, 0.5f);
        triangles = new int[Resolution * 3];

        // Each triangle (i+1, 0, i+2) joins two neighbouring rim vertices through the centre. With
        // Resolution 4 this gives (1,0,2), (2,0,3) and (3,0,4).
        for (int i = 0; i < Lenghts.Length - 1; i++)
        {
            int index = i * 3;
            triangles[index] = i + 1;
            triangles[index + 1] = 0;
            triangles[index + 2] = i + 2;
        }

        // The closing triangle wraps from the last rim vertex back to vertex 1, for example
        // (4,0,1) when Resolution is 4.
        int lastIndex = (Lenghts.Length - 1) * 3;
        triangles[lastIndex] = Lenghts.Length;
        triangles[lastIndex + 1] = 0;
        triangles[lastIndex + 2] = 1;

        Mesh.mesh.vertices = vertices;
        Mesh.mesh.triangles = triangles;
    }

    /// <summary>
    /// With a one-slot buffer, only one hit per ray is kept, so hits[0] is the distance used.
    /// </summary>
    RaycastHit2D[] hits = new RaycastHit2D[1];
    
    private void FetchLenghts()
    {
        Vector2 point = transform.position;

        ContactFilter2D filter = new ContactFilter2D();
        
        for (int i = 0; i < Resolution; i++)
        {
            Vector2 direction = Directions[i];

            // The return value is the number of results stored in hits, so 0 means nothing was hit
            // within Radius.
            int collisons = Physics2D.Raycast(point, direction, filter, hits, Radius);
            
            if (collisons == 0)
            {
                Lenghts[i] = Radius;
            }
            else
            {
                Lenghts[i] = hits[0].distance;
            }
        }
    }

    private void CreateMesh()
    {
        for (int i = 0; i < Lenghts.Length; i++)
        {
            vertices[i + 1].x = Directions[i].x * Lenghts[i];
            vertices[i + 1].y = Directions[i].y * Lenghts[i];

            // This maps the circle of Radius onto the 0 to 1 texture range around the centre 0.5.
            // With Radius 2 and x = 1, u = 1/4 + 0.5 = 0.75.
            uvs[i + 1].x = (vertices[i + 1].x / (Radius * 2f)) + 0.5f;
            uvs[i + 1].y = (vertices[i + 1].y / (Radius * 2f)) + 0.5f;
        }

        Mesh.mesh.vertices = vertices;
        Mesh.mesh.uv = uvs;
    }

    private void OnDrawGizmos()
    {
        if (Lenghts != null && ShowRaycastGizmos)
        {
            Gizmos.color = Color.red;
            
            for (int i = 0; i < Lenghts.Length; i++)
            {
                // The ray directions are recomputed here instead of being read from Directions.
                Vector2 direction = MathUtil.DirectionFromPercent((float)i / Lenghts.Length);
                Gizmos.DrawRay(transform.position, direction * Lenghts[i]);
            }
        }
    }
}
