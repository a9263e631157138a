/*
 * Plain data holders for localized text entries. The base class holds text layout settings;
 * subclasses for buttons, messages, tutorials and dialogs add placement fields, and a separate
 * credits entry holds a title and a list of names.
 */
using System.Collections.Generic;
using UnityEngine;

// тексты локализации (s_TextData); значения по умолчанию - как у разбора параметров

public class txt_Text
{
	public string text = string.Empty;
	public float fontSize = 12;
	public float spacing = 0;
	public float leading = 0;
	public int alignmentX = 1;
	public int alignmentY = 1;
	public bool wordWrap = true;
	public Vector2 textOffSet = new Vector2(0, 0);
	public Vector3 textScale = new Vector3(1, 1, 1);
}

public class txt_Button : txt_Text
{
	public int template = 250;
	public Vector3 buttonScale = new Vector3(1, 1, 1);
}

public class txt_Message : txt_Text
{
	public float height = 0.5f;
	public Vector2 offSet = new Vector2(0, 0);
	public Vector3 scale = new Vector3(1, 1, 1);
	public bool fadeinText = false;
}

public class txt_Tutorial : txt_Text
{
	public int template = 2;
	public Vector2 offSet = new Vector2(0, 0);
	public Vector3 scale = new Vector3(1, 1, 1);
}

public class txt_Dialog : txt_Text
{
	public int template = 2;
	public Vector2 offSet = new Vector2(0, 0);
	public Vector3 scale = new Vector3(1, 1, 1);
}

public class txt_Credit
{
	/// <summary>
	/// title and names have no initializer, so both stay null until they are filled.
	/// </summary>
	public string title;
	public List<string> names;
}
