// Stand-in for the namespace HUD that FakeRunnerController.cs imports (nothing of it is used).
namespace HUD
{
	internal static class HUDNamespace
	{
	}
}
