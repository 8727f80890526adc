// Stand-in for LostPolygon Swift Shadows (SwiftShadow component), written from the game's calls (only the component and its transform are used).
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
	public class SwiftShadow : MonoBehaviour
	{
	}
}
