/*
 * A serializable wrapper that holds an array of strings.
 */
using UnityEngine;
using System;

[Serializable]
public class TextData
{
	public string[] texts;
}
