using UnityEngine;

public class FakeLoader : MonoBehaviour
{
	private void Awake()
	{
		Application.LoadLevel("Home");
	}
}
