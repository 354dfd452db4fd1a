using System.Drawing;

/// <summary>
/// A Tahoma face (or the system's nearest) in one colour; b in a name is bold, the word is the
/// colour.
/// </summary>
public class mFont
{
	public static mFont tahoma_7b_dark = new mFont(0x000000, true);
	public static mFont tahoma_7b_red = new mFont(0xE00000, true);
	public static mFont tahoma_7b_white = new mFont(0xFFFFFF, true);
	public static mFont tahoma_7b_blue = new mFont(0x0040E0, true);
	public static mFont tahoma_7b_green = new mFont(0x008800, true);
	public static mFont tahoma_7_yellow = new mFont(0xFFFF00, false);
	public static mFont tahoma_7_grey = new mFont(0x606060, false);
	public static mFont tahoma_7_green = new mFont(0x008800, false);
	private static Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
	private Font font;
	private SolidBrush brush;

	public mFont(int rgb, bool bold)
	{
		font = new Font("Tahoma", 11, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
		brush = new SolidBrush(Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF));
	}

	public void drawString(mGraphics g, string st, int x, int y, int align)
	{
		if ((align & mGraphics.HCENTER) != 0)
		{
			x -= getWidth(st) / 2;
		}
		if ((align & mGraphics.VCENTER) != 0)
		{
			y -= getHeight() / 2;
		}
		g.g.DrawString(st, font, brush, x + g.translateX, y + g.translateY, StringFormat.GenericTypographic);
	}

	/// <summary>
	/// Draws the shadow font one pixel down and right first.
	/// </summary>
	public void drawString(mGraphics g, string st, int x, int y, int align, mFont shadow)
	{
		shadow.drawString(g, st, x + 1, y + 1, align);
		drawString(g, st, x, y, align);
	}

	public int getWidth(string st)
	{
		return (int)measure.MeasureString(st, font, PointF.Empty, StringFormat.GenericTypographic).Width;
	}

	public int getHeight()
	{
		return font.Height;
	}
}
