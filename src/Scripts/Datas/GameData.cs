using UnityEngine;

public class GameData : ScriptableObject
{
}
