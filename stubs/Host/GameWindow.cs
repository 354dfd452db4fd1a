// Stand-in for the engine's host: an 800x480 window that runs the game canvas about 30 frames a
// second, paints it, and hands it the mouse and the arrow keys.
using System;
using System.Windows.Forms;

public class GameWindow : Form
{
	[STAThread]
	public static void Main(string[] args)
	{
		GameCanvas.w = 800;
		GameCanvas.h = 480;
		Service.gI().server = new GameServer(args.Length > 0 ? args[0] : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "phucloi.json"));
		Application.Run(new GameWindow());
	}

	public GameWindow()
	{
		Text = "Game";
		ClientSize = new System.Drawing.Size(GameCanvas.w, GameCanvas.h);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		DoubleBuffered = true;
		Timer timer = new Timer();
		timer.Interval = 33;
		timer.Tick += (sender, e) =>
		{
			GameCanvas.update();
			Invalidate();
		};
		timer.Start();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		GameCanvas.paint(new mGraphics(e.Graphics));
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		GameCanvas.pointerPressed(e.X, e.Y);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			GameCanvas.pointerDragged(e.X, e.Y);
		}
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		GameCanvas.pointerReleased(e.X, e.Y);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		int key = keypad(e.KeyCode);
		if (key > 0)
		{
			GameCanvas.keyPressed(key);
		}
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		int key = keypad(e.KeyCode);
		if (key > 0)
		{
			GameCanvas.keyReleased(key);
		}
	}

	/// <summary>
	/// The arrow keys as the keypad digits the canvas knows; 0 for any other key.
	/// </summary>
	private static int keypad(Keys key)
	{
		switch (key)
		{
			case Keys.Up:
				return 2;
			case Keys.Left:
				return 4;
			case Keys.Right:
				return 6;
			case Keys.Down:
				return 8;
			default:
				return 0;
		}
	}
}
