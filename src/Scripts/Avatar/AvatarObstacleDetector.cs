// The game's own class (missing from the sources), written from its callers (FakeRunnerController).
using UnityEngine;
using System.Collections.Generic;

// Trigger zone just ahead of the avatar (its own trigger collider): tells FakeRunnerController whether an
// obstacle (AvatarController.obstacleLayer) is very close, so that a lane switch at that moment counts as a dodge.
public class AvatarObstacleDetector : MonoBehaviour
{
	AvatarController avatarController;

	List<Collider> obstaclesInRange = new List<Collider>();

	void Start()
	{
		avatarController = AvatarController.GetInstance();
	}

	public bool IsVeryCloseToObstacle
	{
		get
		{
			// obstacles despawned with their section never leave the zone: forget them
			for (int i = obstaclesInRange.Count - 1; i >= 0; i--)
			{
				Collider obstacle = obstaclesInRange[i];
				if (obstacle == null || !obstacle.enabled || !obstacle.gameObject.activeInHierarchy)
				{
					obstaclesInRange.RemoveAt(i);
				}
			}
			return obstaclesInRange.Count > 0;
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if (avatarController == null)
		{
			return;
		}

		int layerAsNmbr = 1 << coll.gameObject.layer;

		if ((avatarController.obstacleLayer.value & layerAsNmbr) > 0 && !obstaclesInRange.Contains(coll))
		{
			obstaclesInRange.Add(coll);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		obstaclesInRange.Remove(coll);
	}
}
