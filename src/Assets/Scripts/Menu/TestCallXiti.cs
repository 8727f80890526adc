// The game's own page-view tracker (missing from the sources), written from its callers: it logs the AT Internet (Xiti) page view
// that it is told. Without arguments it logs the page set in the inspector.
using UnityEngine;

public class TestCallXiti : MonoBehaviour
{
	public string screenName;
	public string chapter1;

	public void CallTrackerView(string _chapter1 = null, string _chapter2 = null, string _chapter3 = null)
	{
		if (_chapter1 == null)
			_chapter1 = chapter1;

		Debug.Log("Xiti: " + screenName + " " + _chapter1 + " " + _chapter2 + " " + _chapter3);
	}
}
