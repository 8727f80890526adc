using System.Collections.Generic; // Dictionary<,>
using UnityEngine; // Debug, MonoBehaviour

/// <summary>
/// Localization manager class stores the language translations in a dictionary for easy lookup.
/// </summary>

public class LocalizationManager : MonoBehaviour {

	bool init = false;
	// Dictionary containing all the language translations
	Dictionary<string, string> mDictionary;

	public bool isInitOver(){
		return init;
	}
	
	public void setCurrentLanguage(LanguageInformation lang){
		LoadLanguage(lang.identifier);
	}
	
	/// <summary>
	/// Load the specified language using asset with Language/{locFileName} path and parse it.
	/// </summary>
	
	public bool LoadLanguage (string locFileName)
	{
		// Try to load the resource file
		string resPath = "Languages/"+locFileName;
		// Loads Resources/Languages/<identifier>; for example, identifier "fr" reads the text
		// asset at Languages/fr.
		TextAsset asset = Resources.Load(resPath, typeof(TextAsset)) as TextAsset;
		
		// No localization file found
		if (asset == null)
		{
			Debug.Log(resPath+" file not found.");
			return false;
		}
		
		// Load the dictionary and set the current language
		ByteReader reader = new ByteReader(asset);
		
		Set(reader.ReadDictionary());
		// The flag turns true only after a dictionary is set. A failed load keeps the earlier
		// dictionary and flag.
		init = true;
		return true;
	}
	
	/// <summary>
	/// Set the appropriate language dictionary.
	/// </summary>
	
	public void Set (Dictionary<string, string> dictionary)
	{
		mDictionary = dictionary;
	}

	/// <summary>
	/// Get the value of the specified key.
	/// </summary>
	
	public string GetText (string key)
	{
		string val;
		// A missing key returns the key itself, so untranslated text shows its key. A language
		// must be loaded or Set first.
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	void Start ()
	{
	}
}
