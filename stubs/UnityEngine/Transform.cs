// Stand-in for UnityEngine's Transform and RectTransform: local position, rotation and scale under a parent.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale relative to the parent. World values compose the parents' (a parent scaled by -1
	/// on x mirrors its children).
	/// </summary>
	public class Transform : Component
	{
		internal Quaternion localRotation = Quaternion.identity;
		internal Transform up;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 lossyScale => up is null ? localScale : Vector3.Mul(up.lossyScale, localScale);

		public Vector3 position
		{
			get => up is null ? localPosition : up.position + up.rotation.Rotate(Vector3.Mul(up.lossyScale, localPosition));
			set => localPosition = up is null ? value : Vector3.Div(up.rotation.Inverse.Rotate(value - up.position), up.lossyScale);
		}

		public Quaternion rotation
		{
			get => up is null ? localRotation : Quaternion.Mul(up.rotation, localRotation);
			set => localRotation = up is null ? value : Quaternion.Mul(up.rotation.Inverse, value);
		}

		public Transform parent
		{
			get => up;
			set => SetParent(value, true);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetParent(Transform parent) => SetParent(parent, true);

		/// <summary>Moves under the parent (null: to the scene root), keeping the world values if worldPositionStays.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, up))
			{
				return;
			}
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			GameObject oldRoot = gameObject.Root;
			if (parent is null)
			{
				Detach();
				gameObject.home = oldRoot.asset ? SceneManagement.SceneManager.Current : oldRoot.home;
			}
			else
			{
				Adopt(parent);
			}
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				localScale = up is null ? s : Vector3.Div(s, up.lossyScale);
			}
			GameObject.Sync(gameObject);
		}

		/// <summary>Links under the parent without changing local values or sending messages.</summary>
		internal void Adopt(Transform parent)
		{
			Detach();
			up = parent;
			parent.children.Add(this);
		}

		internal void Detach()
		{
			up?.children.Remove(this);
			up = null;
		}

		/// <summary>Takes the place of the old transform of the same GameObject (when it becomes a UI object).</summary>
		internal void TakeOver(Transform old)
		{
			gameObject = old.gameObject;
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			up = old.up;
			if (!(up is null))
			{
				up.children[up.children.IndexOf(old)] = this;
			}
			children.AddRange(old.children);
			children.ForEach(c => c.up = this);
		}
	}

	/// <summary>The transform of a UI object: anchoredPosition is the local x, y (anchors at the parent's centre).</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}
}
