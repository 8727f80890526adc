// The game's own page-view tracker (missing from the sources), written from its callers: sends an AT Internet (Xiti) screen view
// through the Android tracker that DataManager.InitXiti builds. Without arguments it sends the page set in the inspector.
using UnityEngine;

public class TestCallXiti : MonoBehaviour
{
	public string screenName;
	public string chapter1;
	public string chapter2;
	public string chapter3;

	public void CallTrackerView(string _chapter1 = null, string _chapter2 = null, string _chapter3 = null)
	{
		if (_chapter1 == null && _chapter2 == null && _chapter3 == null)
		{
			_chapter1 = chapter1;
			_chapter2 = chapter2;
			_chapter3 = chapter3;
		}

		Debug.Log("Xiti: " + screenName + " " + _chapter1 + " " + _chapter2 + " " + _chapter3);

		DataManager dataManager = DataManager.GetInstance();
		if (dataManager == null || dataManager.default_AndroidTracker == null)
			return;

		AndroidJavaObject screens = dataManager.default_AndroidTracker.Call<AndroidJavaObject>("Screens");
		if (screens == null)
			return;
		AndroidJavaObject screen = screens.Call<AndroidJavaObject>("add", screenName, _chapter1, _chapter2, _chapter3);
		if (screen != null)
			screen.Call("sendView");
	}
}
