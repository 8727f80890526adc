/*
 * Per-segment level-design data: lane data, end point, trigger checker, center segments and
 * lightmap assignments. OnSetBakedLighting writes each configured lightmap texture into every
 * material of its renderer once. It then turns off the checker's collider unless debugging is on.
 */
using UnityEngine;

public class SplineLDData : MonoBehaviour {
	
	public LaneData laneData;
	
	public Transform end;

	public CheckNextLDPartTrigger checker;

	public Transform[] centerSegments;

	public int NBCP;

	public LightmapDataSettings[] Lightmapping_Renderers;

	/// <summary>
	/// Guards OnSetBakedLighting so textures are assigned only on the first call, including the
	/// collider step that follows.
	/// </summary>
	private bool LightmappingInitialized;

	public void OnSetBakedLighting(bool _debugLD)
	{
		if (LightmappingInitialized)
			return;

		for(int i=0;i<Lightmapping_Renderers.Length ; i++)
		{
			// In Unity, Renderer.materials returns this renderer's own material instances. The
			// texture is therefore set on those copies and not on the shared assets.
			for(int j=0; j<Lightmapping_Renderers[i].Lightmapping_Renderer.materials.Length ;j++)
			{
				Lightmapping_Renderers[i].Lightmapping_Renderer.materials[j].SetTexture(Lightmapping_Renderers[i].LightmappedTexture_Property,Lightmapping_Renderers[i].Lightmapping_Texture);
			}
		}
		LightmappingInitialized = true;

		if(!_debugLD)
			checker.MCollider.enabled = false;
		
	}

}

[System.Serializable]
public class LightmapDataSettings
{
	public Renderer	Lightmapping_Renderer;
	public Texture	Lightmapping_Texture;
	public string	LightmappedTexture_Property = "_Light";
}
