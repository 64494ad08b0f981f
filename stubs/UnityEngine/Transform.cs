// Stand-in for the Unity engine: Transform and RectTransform (local values stored, world values computed through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			var q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? q : parentTransform.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var q = Quaternion.Inverse(localRotation) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.ActiveChanged(gameObject, was);
		}

		// A child by name, or a path of names "a/b"; inactive children too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.Self ? rotation * translation : translation;

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

		// AddComponent<RectTransform> on an object with a plain Transform replaces it, as the engine does.
		internal void ReplaceWith(Transform t)
		{
			t.gameObject = gameObject;
			t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
			t.parentTransform = parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = t;
			t.children = children;
			foreach (var c in children) c.parentTransform = t;
			gameObject.components[gameObject.components.IndexOf(this)] = t;
			gameObject.transform = t;
			destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin, anchorMax, sizeDelta;
		internal RectTransform() { }
		/// <summary>
		/// In Unity anchoredPosition is measured from the anchors. Here it is just localPosition's
		/// x and y, whatever anchorMin and anchorMax hold.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		/// <summary>
		/// The stub always centres this rect and sizes it from sizeDelta alone. Unity also takes
		/// the pivot, the anchors and the parent's size into account, so stretched anchors give a
		/// different rect there.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
