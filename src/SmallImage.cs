using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The item icons, by icon id.
/// </summary>
public class SmallImage
{
	/// <summary>
	/// Loaded from res/icon/0.png, 1.png and so on, as far as the files go.
	/// </summary>
	public static Image[] imgNew = loadIcons();

	private static Image[] loadIcons()
	{
		List<Image> icons = new List<Image>();
		while (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res/icon/" + icons.Count + ".png")))
		{
			icons.Add(GameCanvas.loadImage("/icon/" + icons.Count + ".png"));
		}
		return icons.ToArray();
	}

	/// <summary>
	/// Draws nothing for an id it does not hold.
	/// </summary>
	public static void drawSmallImage(mGraphics g, int id, int x, int y, int transform, int anchor)
	{
		if (id < 0 || id >= imgNew.Length)
		{
			return;
		}
		g.drawImage(imgNew[id], x, y, anchor);
	}
}
