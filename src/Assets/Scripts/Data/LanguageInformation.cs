/*
 * Serializable record pairing a language's id and identifier with its flag sprite and display
 * text.
 */
using UnityEngine;
using System;

[Serializable]
public class LanguageInformation
{
	public Int32 	id;
	public String 	identifier;
	public Sprite 	flagTexture;
	public String 	text;

}
