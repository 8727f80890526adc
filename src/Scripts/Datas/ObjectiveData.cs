using System;

[Serializable]
public class ObjectiveData
{
	public float value;

	public ObjectiveDataAsset assetRef;
}
