// The game's own class (missing from the sources), written from its callers (MovingObstacle).
using UnityEngine;

// Scene singleton of the runner, fetched by the moving obstacles (MovingObstacle).
public class GlobalAnimSound : MonoBehaviour
{
	static GlobalAnimSound instance;

	void Awake()
	{
		instance = this;
	}

	public static GlobalAnimSound GetInstance()
	{
		return instance;
	}
}
