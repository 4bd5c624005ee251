using UnityEngine;

namespace PrinoDex.Meshing
{
	/// <summary>
	/// A flat ring mesh; SetRadius rebuilds it with its centre line at that radius.
	/// </summary>
	[RequireComponent(typeof(MeshFilter))]
	public class Arc : MonoBehaviour
	{
		[SerializeField]
		private int segments = 64;

		[SerializeField]
		private float thickness = 0.05f;

		public void SetRadius(float radius)
		{
			var vertices = new Vector3[segments * 2];
			var triangles = new int[segments * 6];

			for(int i = 0; i < segments; i++)
			{
				float angle = i * Mathf.PI * 2f / segments;
				var direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
				vertices[i * 2] = direction * (radius - thickness / 2f);
				vertices[i * 2 + 1] = direction * (radius + thickness / 2f);

				// Two triangles join this inner and outer pair to the next one round the ring.
				int next = (i + 1) % segments;
				triangles[i * 6] = i * 2;
				triangles[i * 6 + 1] = next * 2;
				triangles[i * 6 + 2] = i * 2 + 1;
				triangles[i * 6 + 3] = i * 2 + 1;
				triangles[i * 6 + 4] = next * 2;
				triangles[i * 6 + 5] = next * 2 + 1;
			}

			var mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			GetComponent<MeshFilter>().mesh = mesh;
		}
	}
}
