// Stand-in for the Unity engine: Transform. Positions add up along the parents; rotations are kept
// as Euler angles, enough for turning about one axis at a time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				SetParentSilently(value);
				position = world;
				Engine.Refresh(gameObject);
			}
		}

		internal void SetParentSilently(Transform value)
		{
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 position
		{
			// World position is the parent's position plus the local offset, with parent rotation
			// and scale left out; Unity applies both to the offset.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Quaternion rotation
		{
			// Rotations combine by adding Euler angles, while Unity multiplies quaternions.
			get { return m_parent == null ? localRotation : Quaternion.Euler(m_parent.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = m_parent == null ? value : Quaternion.Euler(value.eulerAngles - m_parent.rotation.eulerAngles); }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_parent == null ? Vector3.one : m_parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public void Rotate(float x, float y, float z)
		{
			localRotation = Quaternion.Euler(localRotation.eulerAngles + new Vector3(x, y, z));
		}

		public void Translate(Vector3 translation) { localPosition += localRotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, yaw, 0f);
		}
	}
}
