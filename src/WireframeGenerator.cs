/*
 * Builds a copy of a Unity mesh in which each vertex carries a red, green or blue corner tag,
 * stored in vertex colors or in tangents, so that a triangle whose three tags sum to exactly one
 * per channel has one corner of each colour. Generate sends the source mesh to one of four
 * builders. The Original builder tags shared vertices in place. Optimized gives each failing
 * triangle three fresh vertices. Advanced repeatedly splits failing triangles into a separate
 * mesh, retags it, merges all pieces and appends two marker vertices that IsMeshWireframed later
 * reads back. Full unwelds every triangle. The only shared state is the pair of static marker
 * vectors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class WireframeGenerator
{
	/// <summary>
	/// Shorthand for the Advanced builder; it returns the new mesh, or null, under the same rules
	/// as the three-argument overload.
	/// </summary>
	public static Mesh Generate(ref Mesh _origMesh, WIRE_INSIDE _wireInside)
	{
		return Generate(ref _origMesh, GENERATE.Advanced, _wireInside);
	}
	
	/// <summary>
	/// Returns a newly built mesh, or null when _origMesh is null or _dataType matches none of the
	/// four cases. The Full builder ignores _wireInside and always writes its tags into colors.
	/// </summary>
	public static Mesh Generate(ref Mesh _origMesh, GENERATE _dataType, WIRE_INSIDE _wireInside)
	{
		if (_origMesh == null)
			return null;

		switch (_dataType)
		{
			case GENERATE.Original:
				return GenerateSimpleMetaData (_origMesh, _wireInside);
			case GENERATE.Advanced:
				return GenerateAdvancedMetaData (_origMesh, _wireInside);
			case GENERATE.Optimized:
				return GenerateOptimizedMetaData (_origMesh, _wireInside);
			case GENERATE.Full:
				return GenerateFullMetaData (_origMesh);
		}

		return null;
	}

	/// <summary>
	/// Sorts each submesh's triangles by whether their corner tags sum to exactly 1 in each of the
	/// first three channels. It returns true when at least one triangle fails. Both lists get one
	/// entry per submesh, even an empty one, so submesh numbering stays aligned for BuildMesh.
	/// </summary>
	static bool DevideMeshBadAngGood(ref Mesh _mesh, out List<int[]> _badTriangles, out List<int[]> _goodTriangles, WIRE_INSIDE _wireInside)
	{
		bool ret = false;

		_badTriangles = new List<int[]> ();
		_goodTriangles = new List<int[]> ();

		// Only the array for the chosen mode is indexed, so that array must have an entry for
		// every vertex.
		Color[] vMass = _mesh.colors;
		Vector4[] vTangents = _mesh.tangents;

		for (int i = 0; i < _mesh.subMeshCount; i++)
		{
			List<int> bad = new List<int> ();
			List<int> good = new List<int> ();

			int[] indices = _mesh.GetTriangles (i);
			for (int j = 0; j < indices.Length; j+=3)
			{
				float val0;
				float val1;
				float val2;

				if (_wireInside == WIRE_INSIDE.Color)
				{
					Color mass0 = vMass[indices[j]];
					Color mass1 = vMass[indices[j+1]];
					Color mass2 = vMass[indices[j+2]];

					// Tags are exact 0 or 1 values, so the float sums compare exactly:
					// red+green+blue gives (1,1,1), while red+red+blue gives (2,0,1) and fails.
					val0 = mass0.r + mass1.r + mass2.r;
					val1 = mass0.g + mass1.g + mass2.g;
					val2 = mass0.b + mass1.b + mass2.b;
				}
				else
				{
					Vector4 mass0 = vTangents[indices[j]];
					Vector4 mass1 = vTangents[indices[j+1]];
					Vector4 mass2 = vTangents[indices[j+2]];

					val0 = mass0.x + mass1.x + mass2.x;
					val1 = mass0.y + mass1.y + mass2.y;
					val2 = mass0.z + mass1.z + mass2.z;
				}

				// A triangle that repeats a corner can never take the whole mass, so it stays good.
				if ((val0 != 1 || val1 != 1 || val2 != 1) &&
				    indices[j] != indices[j+1] && indices[j+1] != indices[j+2] && indices[j+2] != indices[j])
				{
					// Vertex indices are stored, not positions in the index array, because
					// BuildMesh copies vertices by these indices.
					bad.Add (indices[j]);
					bad.Add (indices[j+1]);
					bad.Add (indices[j+2]);
					ret = true;
				}
				else
				{
					good.Add (indices[j]);
					good.Add (indices[j+1]);
					good.Add (indices[j+2]);
				}
			}

			_badTriangles.Add (bad.ToArray ());
			_goodTriangles.Add (good.ToArray ());
		}

		return ret;
	}

	/// <summary>
	/// Written as the last two vertices, as the value and its negation, by AddMarkers and matched
	/// by IsMeshWireframed; which of the two pairs is found tells which channel holds the tags.
	/// </summary>
	static Vector3 markerColor = new Vector3(0.2f, 0.4f, 0.6f);
	static Vector3 markerTangent = new Vector3(0.3f, 0.5f, 0.7f);

	/// <summary>
	/// Greedy tagging over a flat index list. Each vertex keeps the first tag it receives, and each
	/// triangle only fills its still-empty corners with the colours that triangle lacks. Vertices
	/// shared in conflicting ways can leave a triangle with a repeated colour, which later fails
	/// the sum check.
	/// </summary>
	static Color[] GenerateVertexMass(int _vertexCount, ref int[] _triangles)
	{
		Color red = new Color(1, 0, 0, 1);
		Color green = new Color(0, 1, 0, 1);
		Color blue = new Color(0, 0, 1, 1);
		// Every tag, including empty, has alpha 1, so "empty" differs only in rgb, and tangents
		// built from these tags get w = 1.
		Color empty = new Color(0, 0, 0, 1);

		Color[] arr = new Color[_vertexCount];
		for (int i = 0; i < _vertexCount; i++)
		{
			arr[i] = empty;
		}
		
		int triangleCount = _triangles.Length;
		for (int i = 0; i < triangleCount; i += 3)
		{
			int index0 = _triangles [i];
			int index1 = _triangles [i+1];
			int index2 = _triangles [i+2];

			// For example, the first triangle (0,1,2) becomes red, green, blue. For a next
			// triangle (2,1,3), vertex 2 is blue and vertex 1 is green, so the blue-corner branch
			// gives vertex 3 red.
			if (arr [index0] == empty && arr [index1] == empty && arr [index2] == empty)
			{
				arr [index0] = red;
				arr [index1] = green;
				arr [index2] = blue;
			}
			else
			{
				// Three passes follow, one per tagged corner in turn. Each pass fills the other
				// empty corners with the colours missing from the triangle; once all corners are
				// set, later passes change nothing.
				if (arr [index0] == red || arr [index0] == green || arr [index0] == blue)
				{
					if (arr [index0] == red)
					{
						if (arr [index1] == empty && arr [index2] == empty)
						{
							arr [index1] = green;
							arr [index2] = blue;
						}
						else
						{
							if (arr [index1] == empty)
							{
								if (arr [index2] == blue)
								{
									arr [index1] = green;	
								}
								else
								{
									arr [index1] = blue;	
								}
							}

							if (arr [index2] == empty)
							{
								if (arr [index1] == blue)
								{
									arr [index2] = green;	
								}
								else
								{
									arr [index2] = blue;	
								}
							}
						}
					}
					else if (arr [index0] == green)
					{
						if (arr [index1] == empty && arr [index2] == empty)
						{
							arr [index1] = red;
							arr [index2] = blue;
						}
						else
						{
							if (arr [index1] == empty)
							{
								if (arr [index2] == blue)
								{
									arr [index1] = red;	
								}
								else
								{
									arr [index1] = blue;	
								}
							}

							if (arr [index2] == empty)
							{
								if (arr [index1] == blue)
								{
									arr [index2] = red;	
								}
								else
								{
									arr [index2] = blue;	
								}
							}
						}
					}
					else
					{
						// Blue corner: empty neighbours take red and green. The checks below then
						// see no empty corner when both were filled here.
						if (arr [index1] == empty && arr [index2] == empty)
						{
							arr [index1] = red;
							arr [index2] = green;
						}

						if (arr [index1] == empty)
						{
							if (arr [index2] == green)
							{
								arr [index1] = red;	
							}
							else
							{
								arr [index1] = green;	
							}
						}
						
						if (arr [index2] == empty)
						{
							if (arr [index1] == green)
							{
								arr [index2] = red;	
							}
							else
							{
								arr [index2] = green;	
							}
						}
					}
				}

				if (arr [index1] == red || arr [index1] == green || arr [index1] == blue)
				{
					if (arr [index1] == red)
					{
						if (arr [index0] == empty && arr [index2] == empty)
						{
							arr [index0] = green;
							arr [index2] = blue;
						}
						else
						{
							if (arr [index0] == empty)
							{
								if (arr [index2] == blue)
								{
									arr [index0] = green;	
								}
								else
								{
									arr [index0] = blue;	
								}
							}
							
							if (arr [index2] == empty)
							{
								if (arr [index0] == blue)
								{
									arr [index2] = green;	
								}
								else
								{
									arr [index2] = blue;	
								}
							}
						}
					}
					else if (arr [index1] == green)
					{
						if (arr [index0] == empty && arr [index2] == empty)
						{
							arr [index0] = red;
							arr [index2] = blue;
						}
						else
						{
							if (arr [index0] == empty)
							{
								if (arr [index2] == blue)
								{
									arr [index0] = red;	
								}
								else
								{
									arr [index0] = blue;	
								}
							}
							
							if (arr [index2] == empty)
							{
								if (arr [index0] == blue)
								{
									arr [index2] = red;	
								}
								else
								{
									arr [index2] = blue;	
								}
							}
						}
					}
					else
					{
						if (arr [index0] == empty && arr [index2] == empty)
						{
							arr [index0] = red;
							arr [index2] = green;
						}

						if (arr [index0] == empty)
						{
							if (arr [index2] == green)
							{
								arr [index0] = red;	
							}
							else
							{
								arr [index0] = green;	
							}
						}

						if (arr [index2] == empty)
						{
							if (arr [index0] == green)
							{
								arr [index2] = red;	
							}
							else
							{
								arr [index2] = green;	
							}
						}
					}
				}

				if (arr [index2] == red || arr [index2] == green || arr [index2] == blue)
				{
					if (arr [index2] == red)
					{
						if (arr [index1] == empty && arr [index0] == empty)
						{
							arr [index1] = green;
							arr [index0] = blue;
						}
						else
						{
							if (arr [index1] == empty)
							{
								if (arr [index0] == blue)
								{
									arr [index1] = green;	
								}
								else
								{
									arr [index1] = blue;	
								}
							}
							
							if (arr [index0] == empty)
							{
								if (arr [index1] == blue)
								{
									arr [index0] = green;	
								}
								else
								{
									arr [index0] = blue;	
								}
							}
						}
					}
					else if (arr [index2] == green)
					{
						if (arr [index1] == empty && arr [index0] == empty)
						{
							arr [index1] = red;
							arr [index0] = blue;
						}
						else
						{
							if (arr [index1] == empty)
							{
								if (arr [index0] == blue)
								{
									arr [index1] = red;	
								}
								else
								{
									arr [index1] = blue;	
								}
							}
							
							if (arr [index0] == empty)
							{
								if (arr [index1] == blue)
								{
									arr [index0] = red;	
								}
								else
								{
									arr [index0] = blue;	
								}
							}
						}
					}
					else
					{
						if (arr [index1] == empty && arr [index0] == empty)
						{
							arr [index1] = red;
							arr [index0] = green;
						}
						
						if (arr [index1] == empty)
						{
							if (arr [index0] == green)
							{
								arr [index1] = red;	
							}
							else
							{
								arr [index1] = green;	
							}
						}
						
						if (arr [index0] == empty)
						{
							if (arr [index1] == green)
							{
								arr [index0] = red;	
							}
							else
							{
								arr [index0] = green;	
							}
						}
					}
				}
			}
		}

		return arr;
	}

	/// <summary>
	/// Compacts the given per-submesh vertex index lists into a new mesh holding only the
	/// referenced vertices, renumbered in first-use order. For example, [[5,7,9],[7,9,2]] gives
	/// vertices 5,7,9,2 as 0,1,2,3 and a second submesh of [1,2,3].
	/// </summary>
	static Mesh BuildMesh(ref Mesh _origMesh, ref List<int[]> _trianglesIndices, bool _rebuildMass, WIRE_INSIDE _wireInside)
	{
		Mesh ret = new Mesh();
		
		bool bones = _origMesh.boneWeights.Length > 0;
		
		Vector3[] origVertices = _origMesh.vertices;
		Color[] origColors = _origMesh.colors;
		Vector3[] origNormals = _origMesh.normals;
		Vector4[] origTangents = _origMesh.tangents;
		Vector2[] origUVs = _origMesh.uv;
		Vector2[] origUV2s = _origMesh.uv2;
		BoneWeight[] origBoneWeights = _origMesh.boneWeights;
		Matrix4x4[] origBindPoses = _origMesh.bindposes;
		
		List<int[]> newTriangles = new List<int[]> ();
		List<Vector3> newVertices = new List<Vector3> ();
		List<Color> newColors = new List<Color> ();
		List<Vector3> newNormals = new List<Vector3> ();
		List<Vector4> newTangents = new List<Vector4> ();
		List<Vector2> newUVs = new List<Vector2> ();
		List<Vector2> newUV2s = new List<Vector2> ();
		List<BoneWeight> newBoneWeights = new List<BoneWeight> ();
		// This map is shared across submeshes, so a vertex used by several submeshes is copied
		// only once.
		Dictionary<int, int> vertexIndices = new Dictionary<int, int> ();
		
		int index = 0;
		for (int c = 0; c < _trianglesIndices.Count; c++)
		{
			List<int> trianglesArr = new List<int> ();
			for (int i = 0; i < _trianglesIndices[c].Length; i++)
			{
				int id = _trianglesIndices[c][i];
				if (vertexIndices.ContainsKey (id))
				{
					trianglesArr.Add (vertexIndices[id]);
				}
				else
				{
					newVertices.Add (origVertices[id]);
					// Optional channels are copied only when the source has them, so each list is
					// either empty or as long as newVertices.
					if (origColors.Length > 0)
					{
						newColors.Add (origColors[id]);
					}
					// index and newVertices.Count advance together, which keeps the mapping below
					// equal to the number just added.
					trianglesArr.Add (index++);
					if (origNormals.Length > 0)
					{
						newNormals.Add (origNormals[id]);	
					}
					if (origTangents.Length > 0)
					{
						newTangents.Add (origTangents[id]);
					}
					if (origUVs.Length > 0)
					{
						newUVs.Add (origUVs[id]);
					}
					if (origUV2s != null && origUV2s.Length > 0)
					{
						newUV2s.Add (origUV2s[id]);	
					}
					if (bones)
					{
						newBoneWeights.Add (origBoneWeights[id]);
					}
					vertexIndices.Add (id, newVertices.Count - 1);
				}
			}
			newTriangles.Add (trianglesArr.ToArray ());
		}
		
		// Vertices are set before the triangles so that every index refers to an existing vertex.
		ret.vertices = newVertices.ToArray ();
		ret.subMeshCount = newTriangles.Count;
		for (int i = 0; i < newTriangles.Count; i++)
		{
			ret.SetTriangles (newTriangles[i], i);
		}

		// ret.triangles concatenates all submeshes, so the new tags come from one pass over the
		// whole compacted mesh and replace any copied ones.
		if (_rebuildMass)
		{
			int[] tri = ret.triangles;
			if (_wireInside == WIRE_INSIDE.Color)
			{
				newColors = new List<Color> (GenerateVertexMass (ret.vertexCount, ref tri));
			}
			else
			{
				Color[] vMass = GenerateVertexMass (ret.vertexCount, ref tri);
				int len = vMass.Length;
				newTangents = new List<Vector4> ();

				for (int i = 0; i < len; i++)
				{
					Color vm = vMass[i];
					newTangents.Add (new Vector4 (vm.r, vm.g, vm.b, vm.a));
				}
			}
		}
		
		// Empty lists are skipped so the mesh does not receive zero-length channel arrays for
		// colors or tangents.
		if (newColors.Count > 0)
		{
			ret.colors = newColors.ToArray ();
		}
		if (newTangents.Count > 0)
		{
			ret.tangents = newTangents.ToArray ();
		}
		
		ret.normals = newNormals.ToArray ();
		ret.uv = newUVs.ToArray ();
		if (newUV2s.Count > 0)
		{
			ret.uv2 = newUV2s.ToArray();
		}
		
		if (bones)
		{
			ret.boneWeights = newBoneWeights.ToArray ();
			ret.bindposes = origBindPoses;
		}
		
		return ret;
	}

	/// <summary>
	/// Appends _mesh2 after _mesh1 into a new mesh, joining submesh i of both. Bone data, bind
	/// poses and uv2 follow _mesh1. It returns null with a warning when the combined vertex count
	/// passes 65000.
	/// </summary>
	static Mesh MergeMeshes(ref Mesh _mesh1, ref Mesh _mesh2, string _name)
	{
		Mesh ret = new Mesh ();
		int vertexCount = _mesh1.vertexCount + _mesh2.vertexCount;

		bool bone = _mesh1.boneWeights.Length > 0;
		
		List<Vector3> vertices = new List<Vector3> (vertexCount);
		List<int[]> triangles = new List<int[]> ();
		List<Vector3> normals = new List<Vector3> (vertexCount);
		List<Vector4> tangents = new List<Vector4> (vertexCount);
		List<Vector2> uvs = new List<Vector2> (vertexCount);
		List<Vector2> uv2s = new List<Vector2> (_mesh1.uv2.Length > 0 ? vertexCount : 0);
		List<Color> colors = new List<Color> (vertexCount);
		List<BoneWeight> boneWeights = new List<BoneWeight> (bone ? vertexCount : 0);

		vertices.AddRange (_mesh1.vertices);
		vertices.AddRange (_mesh2.vertices);

		// _mesh2's indices are shifted past _mesh1's vertices: if _mesh1 has 10 vertices, (0,1,2)
		// becomes (10,11,12).
		int index = _mesh1.vertexCount;
		// Submeshes are counted from _mesh2, and _mesh1 is read at the same submesh numbers.
		for (int i = 0; i < _mesh2.subMeshCount; i++)
		{
			int[] _mesh2Tri = _mesh2.GetTriangles(i);

			for (int j = 0; j < _mesh2Tri.Length; j++)
			{
				_mesh2Tri[j] += index;
			}

			List<int> newTriangles = new List<int> (_mesh1.GetTriangles (i).Length + _mesh2Tri.Length);
			newTriangles.AddRange (_mesh1.GetTriangles (i));
			newTriangles.AddRange (_mesh2Tri);

			triangles.Add (newTriangles.ToArray());
		}

		normals.AddRange (_mesh1.normals);
		normals.AddRange (_mesh2.normals);

		tangents.AddRange (_mesh1.tangents);
		tangents.AddRange (_mesh2.tangents);

		uvs.AddRange (_mesh1.uv);
		uvs.AddRange (_mesh2.uv);
		if (_mesh1.uv2.Length > 0)
		{
			uv2s.AddRange (_mesh1.uv2);
			uv2s.AddRange (_mesh2.uv2);
		}
		colors.AddRange (_mesh1.colors);
		colors.AddRange (_mesh2.colors);
		
		if (bone)
		{
			boneWeights.AddRange (_mesh1.boneWeights);
			boneWeights.AddRange (_mesh2.boneWeights);
		}

		// The limit is checked after gathering all data but before anything is written to ret.
		if (vertices.Count > 65000)
		{
			Debug.LogWarning("Wireframed mesh \"" + _name + "\" has " + vertices.Count + " vertices. " +
			                 "A mesh may not have more than 65000 vertices.");
			return null;
		}
		
		ret.vertices = vertices.ToArray ();
		ret.subMeshCount = (triangles.Count);
		for (int i = 0; i < triangles.Count; i++)
		{
			ret.SetTriangles (triangles[i], i);
		}
		ret.normals = normals.ToArray ();
		ret.tangents = tangents.ToArray ();
		ret.uv = uvs.ToArray ();
		ret.uv2 = uv2s.ToArray ();
		ret.colors = colors.ToArray();

		if (bone)
		{
			ret.boneWeights = boneWeights.ToArray ();
			ret.bindposes = _mesh1.bindposes;
		}

		return ret;
	}

	/// <summary>
	/// Lists, per submesh, the positions within that submesh's index array (j, j+1, j+2) of
	/// triangles whose tag sums are not (1,1,1). Unlike DevideMeshBadAngGood, it makes no exception
	/// for triangles with repeated corners. Positions come out in ascending order.
	/// </summary>
	static List<int[]> GetBadTriangles(ref Mesh _mesh, WIRE_INSIDE _wireInside)
	{
		List<int[]> ret = new List<int[]> ();
		// In tangent mode, each tangent is converted to a Color, so x, y and z are read as r, g
		// and b.
		Color[] vmr = _wireInside == WIRE_INSIDE.Color ? _mesh.colors : Array.ConvertAll(_mesh.tangents, t => (Color)t);

		for (int i = 0; i < _mesh.subMeshCount; i++)
		{
			List<int> bad = new List<int> ();
			
			int[] indices = _mesh.GetTriangles (i);
			for (int j = 0; j < indices.Length; j+=3)
			{
				Color color0 = vmr[indices[j]];
				Color color1 = vmr[indices[j+1]];
				Color color2 = vmr[indices[j+2]];
				
				float val0 = color0.r + color1.r + color2.r;
				float val1 = color0.g + color1.g + color2.g;
				float val2 = color0.b + color1.b + color2.b;
				
				if (val0 != 1 || val1 != 1 || val2 != 1)
				{
					bad.Add (j);
					bad.Add (j+1);
					bad.Add (j+2);
				}
			}

			ret.Add (bad.ToArray ());
		}

		return ret;
	}

	/// <summary>
	/// Grows the vertex array by two vertices that no triangle references, holding the marker for
	/// the chosen mode and its negation.
	/// </summary>
	static void AddMarkers (ref Mesh _mesh, WIRE_INSIDE _wireInside)
	{
		Vector3[] vertices = new Vector3[_mesh.vertexCount + 2];
		_mesh.vertices.CopyTo(vertices, 0);

		// For a mode other than these two, the two added vertices stay at the zero vector.
		if (_wireInside == WIRE_INSIDE.Color)
		{
			vertices[_mesh.vertexCount] = markerColor;
			vertices[_mesh.vertexCount + 1] = -markerColor;
		}
		else if (_wireInside == WIRE_INSIDE.Tangent)
		{
			vertices[_mesh.vertexCount] = markerTangent;
			vertices[_mesh.vertexCount + 1] = -markerTangent;
		}

		_mesh.vertices = vertices;
	}

	/// <summary>
	/// Reads only the last two vertices, so the mesh needs at least two. The colour marker is
	/// tested first. _wireInside is set only on a match; on false it is left as passed.
	/// </summary>
	public static bool IsMeshWireframed(Mesh _mesh, ref WIRE_INSIDE _wireInside)
	{
		if (_mesh == null)
			return false;

		if (_mesh.vertices[_mesh.vertexCount - 2] == markerColor && _mesh.vertices[_mesh.vertexCount - 1] == -markerColor)
		{
			_wireInside = WIRE_INSIDE.Color;
			return true;
		}
		else if (_mesh.vertices[_mesh.vertexCount - 2] == markerTangent && _mesh.vertices[_mesh.vertexCount - 1] == -markerTangent)
		{
			_wireInside = WIRE_INSIDE.Tangent;
			return true;
		}

		return false;
	}

	public static bool IsMeshWireframed(GameObject _obj, ref WIRE_INSIDE _wireInside)
	{
		MeshFilter mf = _obj.GetComponent<MeshFilter> ();
		SkinnedMeshRenderer smr = _obj.GetComponent<SkinnedMeshRenderer> ();

		// Resetting here means a false result always leaves the caller with Color.
		_wireInside = WIRE_INSIDE.Color;

		// A MeshFilter mesh takes precedence over a SkinnedMeshRenderer mesh on the same object.
		if (mf != null && mf.sharedMesh != null)
		{
			return IsMeshWireframed(mf.sharedMesh, ref _wireInside);
		}
		else if (smr != null && smr.sharedMesh != null)
		{
			return IsMeshWireframed(smr.sharedMesh, ref _wireInside);
		}

		return false;
	}
	
	/// <summary>
	/// Copies the mesh and tags its existing shared vertices without adding any. Triangles whose
	/// tags clash are left as they are.
	/// </summary>
	static Mesh GenerateSimpleMetaData (Mesh _origMesh, WIRE_INSIDE _wireInside)
	{
		Mesh ret = UnityEngine.Object.Instantiate (_origMesh);
		
		// Each submesh's index list is copied back onto the copy explicitly, keeping the submesh
		// split of the source.
		for (int i = 0; i < _origMesh.subMeshCount; i++)
		{
			ret.SetTriangles(_origMesh.GetTriangles(i), i);
		}

		// The concatenation of all submeshes is tagged in one pass, so vertices shared between
		// submeshes get a single tag.
		int [] tri = ret.triangles;
		if (_wireInside == WIRE_INSIDE.Color)
		{
			ret.colors = GenerateVertexMass (ret.vertexCount, ref tri);
		}
		else
		{
			Color[] vMass = GenerateVertexMass (ret.vertexCount, ref tri);
			int len = vMass.Length;
			Vector4[] tangents = new Vector4[len];
			
			for (int i = 0; i < len; i++)
			{
				Color vm = vMass[i];
				tangents[i] = new Vector4(vm.r, vm.g, vm.b, vm.a);
			}

			ret.tangents = tangents;
			// In tangent mode, bone weights and bind poses are cleared from the result as well.
			ret.bindposes = null;
			ret.boneWeights = null;
		}

		
		return ret;
	}

	/// <summary>
	/// Starts from the simple tagging and, in each submesh, replaces every failing triangle with a
	/// copy built from three new vertices tagged red, green and blue. All other triangles keep
	/// their shared vertices.
	/// </summary>
	static Mesh GenerateOptimizedMetaData (Mesh _origMesh, WIRE_INSIDE _wireInside)
	{
		Mesh ret = GenerateSimpleMetaData (_origMesh, _wireInside);

		List<int[]> badTriangles = GetBadTriangles (ref ret, _wireInside);
		bool bones = ret.boneWeights.Length > 0;

		List<Vector3> vertexList = new List<Vector3> (ret.vertices);
		List<Vector3> normalsList = new List<Vector3> (ret.normals);
		List<Vector4> tangentsList = new List<Vector4> (ret.tangents);
		List<Vector2> uvsList = new List<Vector2> (ret.uv);
		List<Vector2> uv2sList = new List<Vector2> (ret.uv2);
		List<Color> colorsList = new List<Color> (ret.colors);
		List<BoneWeight> boneWeightsList = new List<BoneWeight> (ret.boneWeights);

		Vector3[] origVertices = ret.vertices;
		Vector3[] origNormals = ret.normals;
		Vector4[] origTangents = ret.tangents;
		Vector2[] origUVs = ret.uv;
		Vector2[] origUV2s = ret.uv2;
		Color[] origColors = ret.colors;
		BoneWeight[] origBoneWeights = ret.boneWeights;
		Matrix4x4[] origBindPoses = ret.bindposes;

		Color[] vColors = new Color[] { Color.red, Color.green, Color.blue };
		Vector4[] vTangent = new Vector4[] { new Vector4(1, 0, 0, 1), new Vector4(0, 1, 0, 1), new Vector4(0, 0, 1, 1) };

		List<List<int>> triangles = new List<List<int>> ();

		for (int i = 0; i < ret.subMeshCount; i++)
		{
			triangles.Add (new List<int>(ret.GetTriangles (i)));

			// Positions are removed from the highest down, so earlier removals do not shift
			// positions still to be removed. For example, bad positions [3,4,5] in a list of 9
			// leave the original entries 0–2 and 6–8.
			for (int j = badTriangles[i].Length - 1; j >= 0; j--)
			{
				int id = badTriangles[i][j];
				triangles[i].RemoveAt(id);
			}

			int[] origTriangles = ret.GetTriangles(i);

			// Bad positions come in ordered triples, so j%3 runs 0,1,2 per triangle and assigns
			// red, green, blue to its new copies. Continuing the example, entries 3–5 become new
			// vertices N, N+1, N+2.
			for (int j = 0; j < badTriangles[i].Length; j++)
			{
				int id = origTriangles[badTriangles[i][j]];

				vertexList.Add (origVertices[id]);
				// Normals and uv are indexed for every vertex, so those arrays must cover all
				// source vertices.
				normalsList.Add (origNormals[id]);
				uvsList.Add (origUVs[id]);
				if (origUV2s.Length > 0)
				{
					uv2sList.Add (origUV2s[id]);
				}
				
				if (bones)
				{
					boneWeightsList.Add (origBoneWeights[id]);
				}

				if (_wireInside == WIRE_INSIDE.Color)
				{
					colorsList.Add (vColors[j%3]);
					if (origTangents.Length > 0)
						tangentsList.Add (origTangents[id]);
				}
				else
				{
					if (origColors.Length > 0)
						colorsList.Add (origColors[id]);
					tangentsList.Add (vTangent[j%3]);
				}

				// The new vertex is the last one added, so its index is Count - 1, and three such
				// appends form the replacement triangle.
				triangles[i].Add (vertexList.Count - 1);
			}
		}

		int subMeshCount = ret.subMeshCount;

		// The mesh is cleared and refilled, setting submesh count and vertex channels first and
		// triangles last, so indices refer to the enlarged vertex array.
		ret.triangles = null;
		ret.Clear ();
		
		ret.subMeshCount = subMeshCount;
		ret.vertices = vertexList.ToArray ();
		ret.normals = normalsList.ToArray ();
		ret.tangents = tangentsList.ToArray ();
		ret.uv = uvsList.ToArray ();
		ret.uv2 = uv2sList.ToArray ();
		ret.colors = colorsList.ToArray ();
		
		if (bones)
		{
			ret.boneWeights = boneWeightsList.ToArray ();
			ret.bindposes = origBindPoses;
		}

		for (int i = 0; i < triangles.Count; i++)
		{
			ret.SetTriangles (triangles[i].ToArray (), i);
		}

		return ret;
	}

	/// <summary>
	/// Repeatedly splits off the triangles that fail the tag check into their own compacted mesh
	/// and retags only that mesh; passing triangles are kept with their tags. Once nothing fails,
	/// all kept pieces are merged in order and the marker vertices are appended. Returns null when
	/// a merge exceeds the vertex limit.
	/// </summary>
	static Mesh GenerateAdvancedMetaData (Mesh _origMesh, WIRE_INSIDE _wireInside)
	{
		Mesh mesh = GenerateSimpleMetaData (_origMesh, _wireInside);
		Mesh tempMesh = mesh;
		List<Mesh> goodMeshes = new List<Mesh> ();

		List<int[]> badTriangles;
		List<int[]> goodTriangles;

		// Each round splits the current mesh into a kept part and a retagged part; the retagged
		// part becomes the input of the next round.
		while (DevideMeshBadAngGood (ref tempMesh, out badTriangles, out goodTriangles, _wireInside))
		{
			// A vertex used by both groups is copied into both meshes, so the failing copy can
			// receive a different tag.
			Mesh good = BuildMesh (ref tempMesh, ref goodTriangles, false, _wireInside);
			Mesh bad = BuildMesh (ref tempMesh, ref badTriangles, true, _wireInside);
			goodMeshes.Add (good);
			// Each intermediate mesh is destroyed as soon as it is split, including the simple
			// mesh after the first round.
			UnityEngine.Object.DestroyImmediate (tempMesh);
			tempMesh = bad;
		}

		// The last remaining mesh has no failing triangles apart from ones with repeated corners,
		// and it is kept as well.
		goodMeshes.Add (tempMesh);

		Mesh result = goodMeshes[0];

		for (int i = 1; i < goodMeshes.Count; i++)
		{
			Mesh mesh2 = goodMeshes[i];
			Mesh merged = MergeMeshes (ref result, ref mesh2, _origMesh.name);
			// Both merge inputs are destroyed after every merge, so only the growing result
			// survives.
			UnityEngine.Object.DestroyImmediate (result);
			UnityEngine.Object.DestroyImmediate (mesh2);
			result = merged;
			if (result == null)
				return null;
		}

		AddMarkers (ref result, _wireInside);

		return result;
	}

	/// <summary>
	/// Unwelds every triangle so that each corner gets its own vertex, coloured red, green or blue
	/// by its place in the triangle. It always writes colors and adds no markers.
	/// </summary>
	static Mesh GenerateFullMetaData(Mesh _origMesh)
	{
		// 63000 indices across all submeshes is 21000 triangles, which becomes 63000 vertices
		// after unwelding.
		if (_origMesh.triangles.Length > 63000)
		{
			Debug.LogWarning ("Wire warning: " + _origMesh.name + " - Mesh triangle count is more than 21000.");
			return null;
		}

		Mesh ret = new Mesh ();
		ret.subMeshCount = _origMesh.subMeshCount;
		
		bool bones = _origMesh.boneWeights.Length > 0;
		
		List<Vector3> vertexList = new List<Vector3> ();
		List<Vector3> normalsList = new List<Vector3> ();
		List<Vector4> tangentsList = new List<Vector4> ();
		List<Vector2> uvsList = new List<Vector2> ();
		List<Vector2> uv2sList = new List<Vector2> ();
		List<Color> colorsList = new List<Color> ();
		List<BoneWeight> boneWeightsList = new List<BoneWeight> ();
		
		List<int[]> trianglesArray = new List<int[]> ();
		
		Vector3[] origVertices = _origMesh.vertices;
		Vector3[] origNormals = _origMesh.normals;
		Vector4[] origTangents = _origMesh.tangents;
		Vector2[] origUVs = _origMesh.uv;
		Vector2[] origUV2s = _origMesh.uv2;
		BoneWeight[] origBoneWeights = _origMesh.boneWeights;
		Matrix4x4[] origBindPoses = _origMesh.bindposes;
		
		Color[] vColors = new Color[] { Color.red, Color.green, Color.blue };
		int vertIndex = 0;
		
		for (int i = 0; i < _origMesh.subMeshCount; i++)
		{
			// Dividing and multiplying by 3 drops trailing indices that do not complete a
			// triangle.
			int mTrianglesLen = _origMesh.GetTriangles(i).Length / 3;
			int trisLen = mTrianglesLen * 3;
			int[] triangles = new int[trisLen];
			int[] origTriangles = _origMesh.GetTriangles(i);
			
			for (int j = 0; j < trisLen; j++)
			{
				int id = origTriangles[j];
				vertexList.Add (origVertices[id]);
				normalsList.Add (origNormals[id]);
				uvsList.Add (origUVs[id]);

				if (origUV2s.Length > 0)
				{
					uv2sList.Add (origUV2s[id]);
				}
				
				// Missing tangents are read as zero but are only stored when the source has
				// tangents. With bone weights present, the tangent's w sign is flipped.
				Vector4 tans = origTangents.Length > 0 ? origTangents[id] : Vector4.zero;
				if (bones)
				{
					boneWeightsList.Add (origBoneWeights[id]);
					tans.w *= -1.0f;
				}
				
				if (origTangents.Length > 0)
					tangentsList.Add (tans);
				// Each submesh array starts at 0 and holds whole triangles, so j%3 gives red,
				// green, blue for every triangle's corners.
				colorsList.Add (vColors[j%3]);
				
				// vertIndex runs over all submeshes, matching the single shared vertex list.
				triangles[j] = vertIndex++;
			}
			
			trianglesArray.Add (triangles);
		}
		
		ret.vertices = vertexList.ToArray ();
		ret.normals = normalsList.ToArray ();
		ret.tangents = tangentsList.ToArray ();
		ret.uv = uvsList.ToArray ();
		ret.uv2 = uv2sList.ToArray ();
		ret.colors = colorsList.ToArray ();
		
		if (bones)
		{
			ret.boneWeights = boneWeightsList.ToArray ();
			ret.bindposes = origBindPoses;
		}
		
		for (int i = 0; i < trianglesArray.Count; i++)
		{
			ret.SetTriangles (trianglesArray[i], i);
		}

		return ret;
	}
}
