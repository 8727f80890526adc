// The game's own class (missing from the sources), written from its callers (InputManager).
using UnityEngine;

// A key the InputManager accepts (InputManager.SetOnlyAuthorizedKey).
[System.Serializable]
public class KeyMapping
{
	public KeyCode key;
}
