/*
 * Splits a mesh in two along a plane given by a world-space normal and an object-local point. Cut
 * sorts every vertex to one side of the plane and copies triangles that lie wholly on one side.
 * Triangles that straddle the plane go to DividTriangle, which finds where two of their edges
 * cross the plane; Fill then emits the pieces for each side plus a cap triangle fanned around a
 * shared center vertex. All working buffers are static fields that Cut refills on each call and
 * the helpers read, so the helpers only make sense during a Cut. The object keeps the half that
 * contains its local origin, and the other half becomes a new GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCutter : ScriptableObject {
	static Plane plane;
	//all vertex info
	static VertexInfor[] infors;
	static Vector3[] vertexs;
	/// <summary>
	/// Maps an original vertex index to its side and to its position in that side's lists, so that
	/// triangle indices can be remapped.
	/// </summary>
	public struct VertexInfor{
		//side of plane
		public bool firstSide;
		//index at two list
		public int index;
	}
	//vertex and triangle lists
	static List<Vector3> vertexs1;
	static List<Vector3> vertexs2;
	static List<Color> colors1;
	static List<Color> colors2;
	static List<Vector3> normal1;
	static List<Vector3> normal2;
	static List<Vector4> tangents1;
	static List<Vector4> tangents2;
	static List<Vector2> uv1;
	static List<Vector2> uv2;
	static List<int> triangles1;
	static List<int> triangles2;
	//orign vertex and normal
	static Vector3[] normals;
	static Vector4[] tangents;
	static Vector2[] uvs;
	static Color[] colors;
	/// <summary>
	/// Sums every crossing point while triangles are split, then becomes their average. It is
	/// stored at index 0 of both sides as the center of the caps.
	/// </summary>
	static Vector3 midVertex;

	public static bool Cut(GameObj obj, Vector3 normal, Vector3 localpos, out GameObject part, out bool upend){
		upend = false;
		//get position and rotation of cut obj
		Transform trans = obj.transform;
		// The normal is turned into local space as a direction only, with no translation. localpos
		// is already local, so the plane lives in mesh space alongside the vertices.
		normal = trans.worldToLocalMatrix.MultiplyVector(normal);
		plane = new Plane(normal.normalized, localpos);

		Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
		Mesh m1 = new Mesh();
		Mesh m2 = new Mesh();
		vertexs = mesh.vertices;
		vertexs1 = new List<Vector3>();
		vertexs2 = new List<Vector3>();

		normal1 = new List<Vector3>();
		normal2 = new List<Vector3>();
		tangents1 = new List<Vector4>();
		tangents2 = new List<Vector4>();
		uv1 = new List<Vector2>();
		uv2 = new List<Vector2>();
		colors1 = new List<Color>();
		colors2 = new List<Color>();
		infors = new VertexInfor[vertexs.Length];

		normals = mesh.normals;
		tangents = mesh.tangents;
		uvs = mesh.uv;
		colors = mesh.colors;
		// A mesh with fewer colors than vertices, including one with none, gets a default color
		// array so that colors[i] below stays in range.
		if(colors.Length < vertexs.Length){
			colors = new Color[vertexs.Length];
		}
		midVertex = Vector3.zero;
		
		// Index 0 on each side is reserved for the cap center, whose position is set after the
		// split. The first side's center takes the plane normal and the second side's takes the
		// negated normal.
		vertexs1.Add(midVertex);
		normal1.Add(plane.normal);
		tangents1.Add(Vector3.one);
		uv1.Add(Vector3.zero);
		colors1.Add(Color.blue);

		vertexs2.Add(midVertex);
		normal2.Add(-plane.normal);
		tangents2.Add(Vector3.one);
		uv2.Add(Vector3.zero);
		colors2.Add(Color.blue);
		
		//get all vertexs
		for(int i = 0; i < vertexs.Length; i++){
			if(plane.GetSide(vertexs[i])){
				infors[i].firstSide = true;
				infors[i].index = vertexs1.Count;
				vertexs1.Add(vertexs[i]);
				normal1.Add(normals[i]);
				tangents1.Add(tangents[i]);
				uv1.Add(uvs[i]);
				colors1.Add(colors[i]);
			}
			else{
				infors[i].firstSide = false;
				infors[i].index = vertexs2.Count;
				vertexs2.Add(vertexs[i]);
				normal2.Add(normals[i]);
				tangents2.Add(tangents[i]);
				uv2.Add(uvs[i]);
				colors2.Add(colors[i]);
			}
		}
		// A count of 1 means a side holds only the reserved center, so the plane misses the mesh.
		// The unused meshes are destroyed and no part is made.
		if(vertexs1.Count <= 1 || vertexs2.Count <= 1){
			Debug.Log("cutfail");
			Object.Destroy(m1); Object.Destroy(m2);
			part = null;
			return false;
		}
		//cut triangles
		int[] triangles = mesh.triangles;
		triangles1 = new List<int>();
		triangles2 = new List<int>();
		int splitCount = 0;
		//cross vertexs
		for(int j = 0; j < triangles.Length / 3; j++){
			VertexInfor infor0 = infors[triangles[j*3]];
			VertexInfor infor1 = infors[triangles[j*3+1]];
			VertexInfor infor2 = infors[triangles[j*3+2]];
			//triangle all in somesize
			if(infor0.firstSide && infor1.firstSide && infor2.firstSide){
					triangles1.Add(infor0.index);
					triangles1.Add(infor1.index);
					triangles1.Add(infor2.index);
			}
			else if(!infor0.firstSide && !infor1.firstSide && !infor2.firstSide){
					triangles2.Add(infor0.index);
					triangles2.Add(infor1.index);
					triangles2.Add(infor2.index);
			}
			else{
				// For a straddling triangle, the corner that is alone on its side is passed first.
				// Each call is a cyclic rotation of the original order, which keeps the winding:
				// if corners 0 and 1 share a side, the corners are passed as (2, 0, 1).
				if(infor0.firstSide == infor1.firstSide){
					DividTriangle(triangles[j*3+2], triangles[j*3], triangles[j*3+1]);
				}
				else if(infor0.firstSide == infor2.firstSide){
					DividTriangle(triangles[j*3+1], triangles[j*3+2], triangles[j*3]);
				}
				else{	
					DividTriangle(triangles[j*3], triangles[j*3+1], triangles[j*3+2]);
				}
				splitCount ++;
			}
		}
		// Every split triangle adds two crossing points. For example, 4 split triangles give 8
		// points, which are summed and divided by 8. With none, the center stays at zero.
		midVertex /= Mathf.Max(splitCount*2, 1);
		// Both sides get the same center point, so both caps fan around it.
		vertexs2[0] = vertexs1[0] = midVertex;
		m1.vertices = vertexs1.ToArray();
		m2.vertices = vertexs2.ToArray();
		m1.normals = normal1.ToArray();
		m2.normals = normal2.ToArray();
		m1.tangents = tangents1.ToArray();
		m2.tangents = tangents2.ToArray();
		m1.uv = uv1.ToArray();
		m2.uv = uv2.ToArray();
		m1.colors = colors1.ToArray();
		m2.colors = colors2.ToArray();
		m1.triangles = triangles1.ToArray();
		m2.triangles = triangles2.ToArray();

		// The _cut suffix is added only once, so cutting a piece again keeps its name.
		if(obj.name.IndexOf("_cut") < 0){
			part = new GameObject(obj.name + "_cut");
		}
		else{
			part = new GameObject(obj.name );
		}
		part.AddComponent<MeshRenderer>().material = obj.renderer.material;
		Transform partTrans = part.transform;
		partTrans.position = trans.position;
		partTrans.rotation = trans.rotation;
		// lossyScale is the world scale. The new object has no parent, so using it as local scale
		// gives the part the same size as the source.
		partTrans.localScale = trans.lossyScale;
		// The object keeps whichever half contains its local origin. upend is true when it kept
		// the second side, the one opposite the plane normal.
		if(plane.GetSide(Vector3.zero)){
			obj.GetComponent<MeshFilter>().mesh = m1;
			part.AddComponent<MeshFilter>().mesh = m2;
		}
		else{
			obj.GetComponent<MeshFilter>().mesh = m2;
			part.AddComponent<MeshFilter>().mesh = m1;
			upend = true;
		}
		return true;
	}
	/// <summary>
	/// a is the corner alone on its side. Rays from a toward b and toward c hit the plane at
	/// distances along those edges, which gives the two crossing points. Both points are added to
	/// midVertex for the later average.
	/// </summary>
	static void DividTriangle(int a, int b, int c){
		float dist0 = 0, dist1 = 0;
		Vector3 dir0 = (vertexs[b] - vertexs[a]).normalized;
		Ray ray = new Ray(vertexs[a], dir0);
		plane.Raycast(ray, out dist0);
		Vector3 cross0 = vertexs[a] + dir0 * dist0;
		Vector3 dir1 = (vertexs[c] - vertexs[a]).normalized;
		ray = new Ray(vertexs[a], dir1);
		plane.Raycast(ray, out dist1);
		Vector3 cross1 = vertexs[a] + dir1 * dist1;
		// Fill always receives the lone corner's side as its first set of lists, whichever side
		// that is.
		if(infors[a].firstSide){
			Fill(a, b, c, cross0, cross1, triangles1, vertexs1, normal1, tangents1, uv1, colors1, triangles2, vertexs2, normal2, tangents2, uv2, colors2);
		}
		else{
			Fill(a, b, c, cross0, cross1, triangles2, vertexs2, normal2, tangents2, uv2, colors2, triangles1, vertexs1, normal1, tangents1, uv1, colors1);
		}
		midVertex += cross0 + cross1;
	}

	/// <summary>
	/// Parameters named with 1 belong to the lone corner's side and shadow the static fields. That
	/// side gets the triangle (a, cross0, cross1). The other side covers the remaining quad with
	/// (b, cross1, cross0) and (c, cross1, b). Each side also gets a cap triangle from index 0 to
	/// its two crossing points. New crossing vertices take the halfway blend of the edge endpoints'
	/// attributes.
	/// </summary>
	static void Fill(int a, int b, int c, Vector3 intersect0, Vector3 intersect1, 
	                 List<int> triangles1, List<Vector3> vertexs1, 
	                 List<Vector3> normal1,List<Vector4> tangents1,
	                 List<Vector2> uv1,List<Color> colors1,
	                 List<int> triangles2, List<Vector3> vertexs2,
	                 List<Vector3> normal2,List<Vector4> tangents2,
	                 List<Vector2> uv2,List<Color> colors2)
	{	
		triangles1.Add(infors[a].index);
		// pointNum is read before each Add, so it is the index the crossing point is about to get.
		// After the second point it indexes cross1, and pointNum - 1 indexes cross0.
		int pointNum = vertexs1.Count;
		triangles1.Add(pointNum);
		vertexs1.Add(intersect0);
		normal1.Add(Vector3.Lerp(normals[a], normals[b], 0.5f));
		tangents1.Add(Vector4.Lerp(tangents[a], tangents[b], 0.5f));
		uv1.Add(Vector3.Lerp(uvs[a], uvs[b], 0.5f));
		colors1.Add(Color.Lerp(colors[a], colors[b], 0.5f));

		pointNum = vertexs1.Count;
		triangles1.Add(pointNum);
		vertexs1.Add(intersect1);
		normal1.Add(Vector3.Lerp(normals[a], normals[c], 0.5f));
		tangents1.Add(Vector4.Lerp(tangents[a], tangents[c], 0.5f));
		uv1.Add(Vector3.Lerp(uvs[a], uvs[c], 0.5f));
		colors1.Add(Color.Lerp(colors[a], colors[c], 0.5f));

		//add up
		triangles1.Add(0);
		triangles1.Add(pointNum);
		triangles1.Add(pointNum - 1);
		
		// Here the order is reversed: cross1 is added first, so the final pointNum indexes cross0
		// and pointNum - 1 indexes cross1.
		triangles2.Add(infors[b].index);
		pointNum = vertexs2.Count;
		triangles2.Add(pointNum);
		vertexs2.Add(intersect1);
		normal2.Add(Vector3.Lerp(normals[a], normals[c], 0.5f));
		tangents2.Add(Vector4.Lerp(tangents[a], tangents[c], 0.5f));
		uv2.Add(Vector3.Lerp(uvs[a], uvs[c], 0.5f));
		colors2.Add(Color.Lerp(colors[a], colors[c], 0.5f));
				
		pointNum = vertexs2.Count;
		triangles2.Add(pointNum);
		vertexs2.Add(intersect0);
		normal2.Add(Vector3.Lerp(normals[a], normals[b], 0.5f));
		tangents2.Add(Vector4.Lerp(tangents[a], tangents[b], 0.5f));
		uv2.Add(Vector3.Lerp(uvs[a], uvs[b], 0.5f));
		colors2.Add(Color.Lerp(colors[a], colors[b], 0.5f));

		triangles2.Add(infors[c].index);
		triangles2.Add(pointNum - 1);
		triangles2.Add(infors[b].index);

		//add up
		triangles2.Add(0);
		triangles2.Add(pointNum);
		triangles2.Add(pointNum - 1);
	}

}
