using System;
using IXVETOR;

/// <summary>
/// The game screen. The host sets w and h, hands it the pointer and arrow keys, and calls update
/// and paint every frame. Clicks are taken while painting: a release that nothing took is
/// dropped at the end of the frame.
/// </summary>
public class GameCanvas
{
	public static int w;
	public static int h;
	public static Panel panel = new Panel();
	public static int px;
	public static int py;
	public static int pxFirst;
	public static int pyFirst;
	public static bool isPointerDown;
	/// <summary>
	/// True from a press until the pointer moves far enough to make it a drag.
	/// </summary>
	public static bool isPointerClick;
	public static bool isPointerJustRelease;
	public static bool isPointerMove;
	/// <summary>
	/// Indexed as on a phone keypad: 2 up, 4 left, 6 right, 8 down.
	/// </summary>
	public static bool[] keyHold = new bool[10];
	private static Command[] cmdGame;

	public static Image loadImage(string path)
	{
		return new Image(new System.Drawing.Bitmap(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res" + path)));
	}

	public static void pointerPressed(int x, int y)
	{
		px = pxFirst = x;
		py = pyFirst = y;
		isPointerDown = true;
		isPointerClick = true;
		isPointerJustRelease = false;
	}

	public static void pointerDragged(int x, int y)
	{
		px = x;
		py = y;
		isPointerMove = true;
		if (Math.Abs(x - pxFirst) > 5 || Math.Abs(y - pyFirst) > 5)
		{
			isPointerClick = false;
		}
	}

	public static void pointerReleased(int x, int y)
	{
		px = x;
		py = y;
		isPointerDown = false;
		isPointerJustRelease = true;
	}

	public static bool isPointerHoldIn(int x, int y, int w, int h)
	{
		return px >= x && px <= x + w && py >= y && py <= y + h;
	}

	public static void clearAllPointerEvent()
	{
		isPointerDown = false;
		isPointerClick = false;
		isPointerJustRelease = false;
		isPointerMove = false;
	}

	public static void keyPressed(int keyCode)
	{
		keyHold[keyCode] = true;
	}

	public static void keyReleased(int keyCode)
	{
		keyHold[keyCode] = false;
	}

	public static void clearKeyHold()
	{
		Array.Clear(keyHold, 0, keyHold.Length);
	}

	public static void update()
	{
		PhucLoi.gI().update();
	}

	public static void paint(mGraphics g)
	{
		paintGameScreen(g);
		panel.paint(g);
		PhucLoi.gI().Paint(g);
		if (isPointerJustRelease)
		{
			clearAllPointerEvent();
		}
	}

	/// <summary>
	/// The commands are made on the first frame, once w and h are set, since the rewards window
	/// takes its position from them.
	/// </summary>
	private static void paintGameScreen(mGraphics g)
	{
		if (cmdGame == null)
		{
			cmdGame = new Command[] { new Command("Phúc lợi", PhucLoi.gI(), 999), new Command("Menu", PhucLoi.gI(), 1000) };
		}
		g.setColor(0x2E5A3A);
		g.fillRect(0, 0, w, h, 0);
		for (int i = 0; i < cmdGame.Length; i++)
		{
			int x = 10 + i * 110;
			int y = h - 40;
			g.setColor(0xF0C060);
			g.fillRect(x, y, 100, 30, 10);
			mFont.tahoma_7b_dark.drawString(g, cmdGame[i].caption, x + 50, y + 15, mGraphics.VCENTER | mGraphics.HCENTER);
			if (!PhucLoi.gI().isShow && !panel.isShow && isPointerHoldIn(x, y, 100, 30) && isPointerJustRelease && isPointerClick)
			{
				cmdGame[i].performAction();
				clearAllPointerEvent();
			}
		}
	}
}
