using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws onto the screen's Graphics with the game's own translation and clip. Coordinates of
/// setClip and of every drawing are moved by the current translation; reset drops both.
/// </summary>
public class mGraphics
{
	public const int HCENTER = 1;
	public const int VCENTER = 2;
	public Graphics g;
	public int translateX;
	public int translateY;
	private SolidBrush brush = new SolidBrush(Color.Black);

	public mGraphics(Graphics g)
	{
		this.g = g;
	}

	public void drawImage(Image image, int x, int y)
	{
		drawImage(image, x, y, 0);
	}

	public void drawImage(Image image, int x, int y, int anchor)
	{
		if ((anchor & HCENTER) != 0)
		{
			x -= image.getWidth() / 2;
		}
		if ((anchor & VCENTER) != 0)
		{
			y -= image.getHeight() / 2;
		}
		g.DrawImage(image.texture, x + translateX, y + translateY, image.getWidth(), image.getHeight());
	}

	public void setClip(int x, int y, int w, int h)
	{
		g.SetClip(new Rectangle(x + translateX, y + translateY, w, h));
	}

	public void translate(int x, int y)
	{
		translateX += x;
		translateY += y;
	}

	public void reset()
	{
		translateX = 0;
		translateY = 0;
		g.ResetClip();
	}

	public void setColor(int rgb)
	{
		setColor(rgb, 1f);
	}

	public void setColor(int rgb, float alpha)
	{
		brush.Color = Color.FromArgb((int)(alpha * 255), (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
	}

	public void setColor(UnityEngine.Color color)
	{
		brush.Color = Color.FromArgb((int)(color.a * 255), (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
	}

	/// <summary>
	/// r is the corner radius, never more than half the shorter side.
	/// </summary>
	public void fillRect(int x, int y, int w, int h, int r)
	{
		x += translateX;
		y += translateY;
		r = Math.Min(r, Math.Min(w, h) / 2);
		if (r <= 0)
		{
			g.FillRectangle(brush, x, y, w, h);
			return;
		}
		using (GraphicsPath path = new GraphicsPath())
		{
			path.AddArc(x, y, r * 2, r * 2, 180, 90);
			path.AddArc(x + w - r * 2, y, r * 2, r * 2, 270, 90);
			path.AddArc(x + w - r * 2, y + h - r * 2, r * 2, r * 2, 0, 90);
			path.AddArc(x, y + h - r * 2, r * 2, r * 2, 90, 90);
			path.CloseFigure();
			g.FillPath(brush, path);
		}
	}
}
