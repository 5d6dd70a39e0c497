/*
 * Abstract base component holding optional mesh and 2D polygon collider references.
 */
using UnityEngine;

namespace CustomPrimitiveColliders
{
	public abstract class BaseCustomCollider : MonoBehaviour
	{
		public MeshCollider? m_meshCollider;

		public PolygonCollider2D? m_polygonCollider2d;
	}
}
