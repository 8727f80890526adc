/*
 * Sets up one district's node on the map from the player's saved progress. InitDistrictNode must
 * be called after the node's fields are assigned. It hands each child level node its saved and
 * static data. It then decides whether the block guarding the next district is shown. It also
 * fills in the district's key and perfect counters.
 */
using UnityEngine;

public class DistrictNodeGUI : MonoBehaviour {

    private DataManager dataManager;

    private PlayerDataManager playerDataManager;

    private PlayerDistrictData playerDistrictData;
	
	public DistrictData district;
	
	public LevelNodeGUI[] levels;
	
	public GameObject accessBloc;
	
	public PereFourasAccessWorldGUI accessWorld;

    public Transform Target;

    public TextMesh keysText;

    public TextMesh indicesText;

    void Awake() {
		
	}

    /// <summary>
    /// The level nodes are matched by position. The player data's levels array and the district's
    /// static levels array must each hold at least levels.Length entries.
    /// </summary>
    public void InitDistrictNode(MapManager map)
    {
        dataManager = DataManager.GetInstance();

        playerDataManager = dataManager.getPlayerDataManager();

        playerDistrictData = playerDataManager.GetPlayerDistrictData(district.id);

        for (int i = 0; i < levels.Length; i++)
		{
			levels[i].InitLevelNode(playerDistrictData.levels[i], dataManager.districts[district.id].levels[i], i, playerDistrictData.lastLevelUnlockedId, map, district);
		}
		
		// The bloc is only considered when a next district exists. For example, with 4 districts,
		// district id 3 gives 4 < 4, so the else branch hides the bloc.
		if (district.id+1 < dataManager.districts.Length && accessBloc != null)
		{
			// accessWorld is called without a null check inside this branch, so it must be
			// assigned whenever the next district is reachable.
			if(playerDataManager.HasAccessToLevel_NoFreeAccess(0, district.id+1))
			{
				// The bloc stays visible until this district's world riddle is found.
				if (!playerDataManager.HasFoundWorldRiddle(district.id))
				{
					accessBloc.SetActive(true);
					accessWorld.Init(true);
				}
				else
				{
					accessBloc.SetActive(false);
					accessWorld.Init(false);
				}
			}
			else
			{
				accessBloc.SetActive(false);
				if (accessWorld != null)
				{
					accessWorld.Init(false);
				}
			}
			
		}
		else if (accessBloc != null)
		{
			accessBloc.SetActive(false);
			if (accessWorld != null)
			{
				accessWorld.Init(false);
			}
		}

        if (keysText != null && indicesText != null) {

            int keysFound = 0;
            int indicesFound = 0;

            for (int i = 0; i < playerDistrictData.levels.Length; i++) {

                // A level counts as a key only at exactly 3 stars. A perfect is counted
                // independently of stars.
                keysFound += playerDistrictData.levels[i].nbStars == 3 ? 1 : 0;
                indicesFound += playerDistrictData.levels[i].hasPerfect ? 1 : 0;

            }


            // The denominator is the number of nodes on the map. For example, 2 of 5 levels with
            // three stars shows "2/5".
            keysText.text = keysFound + "/" + levels.Length;
            indicesText.text = "" + indicesFound;

        }
    }

	void Start () {

    }

}
