/*
 * Static helpers shared by the game: XML readers that return a default when a node or attribute is
 * missing or won't parse, vector and curve math, list shuffling, and opening a folder in Windows
 * Explorer. The numeric readers parse with the invariant culture, so data files read the same on
 * any system locale.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

// общие функции
public static class F
{
	// разбор значений xml (атрибут или узел может отсутствовать)

	public static string TryParseString(XmlNode iNode, string iDefault)
	{
		return iNode != null ? iNode.Value : iDefault;
	}

	public static float TryParseFloat(XmlNode iNode, float iDefault)
	{
		float value;
		// With the invariant culture, "1.5" parses as 1.5 even where the locale uses a comma. A
		// value that fails to parse falls back to iDefault, just as a missing node does.
		if (iNode != null && float.TryParse(iNode.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
		return iDefault;
	}

	public static int TryParseInt(XmlNode iNode, int iDefault)
	{
		int value;
		if (iNode != null && int.TryParse(iNode.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
		return iDefault;
	}

	public static bool TryParseBool(XmlNode iNode, bool iDefault)
	{
		bool value;
		if (iNode != null && bool.TryParse(iNode.Value, out value)) return value;
		return iDefault;
	}

	// узел вида <name x="" y=""/>
	public static Vector2 TryParseVector2(XmlNode iNode, Vector2 iDefault)
	{
		if (iNode == null) return iDefault;
		// Each missing or bad coordinate keeps its own component of iDefault, so <pos x="2"/> with
		// default (0, 5) gives (2, 5).
		return new Vector2(TryParseFloat(iNode.Attributes["x"], iDefault.x), TryParseFloat(iNode.Attributes["y"], iDefault.y));
	}

	// узел вида <name x="" y="" z=""/>
	public static Vector3 TryParseVector3(XmlNode iNode, Vector3 iDefault)
	{
		if (iNode == null) return iDefault;
		return new Vector3(TryParseFloat(iNode.Attributes["x"], iDefault.x), TryParseFloat(iNode.Attributes["y"], iDefault.y), TryParseFloat(iNode.Attributes["z"], iDefault.z));
	}

	// квадратичная кривая Безье: из A в C через B
	public static Vector3 AS_BezierCurve(Vector3 iA, Vector3 iB, Vector3 iC, float t)
	{
		float u = 1 - t;
		return iA * (u * u) + iB * (2 * u * t) + iC * (t * t);
	}

	// точка p интервала from переводится в интервал to
	public static float TranslatePointToInterval(float p, TLineF iFrom, TLineF iTo)
	{
		if (iFrom.B == iFrom.A) return iTo.B;
		// Maps p linearly: p = 5 from [0, 10] to [100, 200] gives 100 + 5 * 100 / 10 = 150. A
		// zero-width source interval returns iTo.B for any p.
		return iTo.A + (p - iFrom.A) * (iTo.B - iTo.A) / (iFrom.B - iFrom.A);
	}

	public static TPoint Point(int x, int y)
	{
		return new TPoint(x, y);
	}

	public static void Shuffle<T>(ref List<T> list)
	{
		// This is a Fisher–Yates shuffle: each position, from the end down, swaps with a random
		// index at or below it. Random.Range with int arguments excludes its upper bound, hence i
		// + 1.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}

	// карты остаются на местах, перемешиваются их номера и масти
	public static void ShuffleNumbers<T>(ref List<T> cards) where T : s_Card
	{
		List<TCardInfo> faces = new List<TCardInfo>();
		foreach (T card in cards) faces.Add(card.cardInfo);
		Shuffle(ref faces);
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].cardInfo.number = faces[i].number;
			cards[i].cardInfo.suit = faces[i].suit;
		}
	}

	public static bool LengthCompare(System.Array iArray, int iLength)
	{
		return iArray != null && iArray.Length == iLength;
	}

	public static void OpenFolderInWinExplorer(string iPath)
	{
		Directory.CreateDirectory(iPath);
		Process.Start("explorer.exe", "\"" + iPath.Replace('/', '\\') + "\"");
	}
}
