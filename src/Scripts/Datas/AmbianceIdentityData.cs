using UnityEngine;

public class AmbianceIdentityData : ScriptableObject
{
	public int id;

	public string name;

	public bool fogActivated = true;

	public FogMode fogMode = FogMode.Linear;

	public float fogDensity = 1f;

	public float fogStart = 25f;

	public float fogEnd = 300f;

	public bool hasSkydome = true;

	public string skyboxMaterialName;

	public Color fogColor;

	public Color ambientLight;

	public Color camSkyboxColor;

	public GlobalParticulesFXType globalFXType;

	public string ambianceName;

	public string trackName;
}
