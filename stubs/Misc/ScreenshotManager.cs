// Stand-in for a screenshot-saving plugin (nothing is drawn here): saves a blank PNG placeholder under Application.persistentDataPath.
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager
{
	static readonly byte[] s_BlankPng =
	{
		137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0, 31, 21, 196, 137, 0, 0, 0, 11,
		73, 68, 65, 84, 120, 156, 99, 96, 0, 2, 0, 0, 5, 0, 1, 122, 94, 171, 63, 0, 0, 0, 0, 73, 69, 78, 68, 174, 66, 96, 130,
	};

	/// fileName is relative to persistentDataPath, without extension ("FinalDuelScreenShots/FinalDuel_2024..."); the file gets ".png".
	public static IEnumerator Save(string fileName)
	{
		yield return null;
		string path = Path.Combine(Application.persistentDataPath, fileName + ".png");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, s_BlankPng);
	}
}
