using UnityEngine;

public class AvatarGabarit : ScriptableObject
{
	public int id;

	public AvatarGabaritType type;

	public string prefabName;

	public string bodyMeshName;

	public string bodyMaterialName;

	public float runColliderYCenter;

	public float slideYCenter;

	public float jumpColliderHeight = 1f;

	public float jumpColliderYCenter = 1.25f;

	public float runColliderHeight = 0.5f;

	public float slideColliderHeight = 0.5f;
}
