// The game's own type (missing from the sources): only DataManager's private field qualitySettings names it, and nothing reads it.
using UnityEngine;

public class QualityAppSettings : ScriptableObject
{
}
