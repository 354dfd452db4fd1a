/// <summary>
/// The game's main panel. Its main-type content is not part of this client; it shows as a
/// plain box with a close button. The rewards window borrows its item-detail stars and its
/// upgrade border.
/// </summary>
public class Panel
{
	public const int TYPE_MAIN = 0;
	public static Image imgStar = GameCanvas.loadImage("/panel/star.png");
	public static Image imgMaxStar = GameCanvas.loadImage("/panel/maxstar.png");
	/// <summary>
	/// One border colour for each code that PhucLoi.GetColor_Item_Upgrade returns.
	/// </summary>
	private static int[] colorUpgrade = new int[] { 0xFFFFFF, 0x00FF00, 0x00A0FF, 0xFF40FF, 0xFFFF00, 0xFF8000, 0xFF0000 };
	public ChatPopup cp;
	public bool isShow;
	public int type;
	private int W = 400;
	private int H = 300;

	public void setTypeMain()
	{
		type = TYPE_MAIN;
	}

	public void show()
	{
		isShow = true;
	}

	/// <summary>
	/// Reads the star slots of the item into cp: option 107 is the most stars, 102 the stars.
	/// </summary>
	public void addItemDetail(Item item)
	{
		cp = new ChatPopup();
		if (item.itemOption == null)
		{
			return;
		}
		for (int i = 0; i < item.itemOption.Length; i++)
		{
			if (item.itemOption[i].optionTemplate.id == 107)
			{
				cp.maxStarSlot = item.itemOption[i].param;
			}
			else if (item.itemOption[i].optionTemplate.id == 102)
			{
				cp.starSlot = item.itemOption[i].param;
			}
		}
	}

	public void paint(mGraphics g)
	{
		if (!isShow)
		{
			return;
		}
		int x = GameCanvas.w / 2 - W / 2;
		int y = GameCanvas.h / 2 - H / 2;
		g.setColor(0xD8C8A0);
		g.fillRect(x, y, W, H, 10);
		g.setColor(0xC03020);
		g.fillRect(x + W - 25, y + 5, 20, 20, 10);
		mFont.tahoma_7b_white.drawString(g, "X", x + W - 15, y + 15, mGraphics.VCENTER | mGraphics.HCENTER);
		if (GameCanvas.isPointerHoldIn(x + W - 25, y + 5, 20, 20) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick)
		{
			isShow = false;
			GameCanvas.clearAllPointerEvent();
		}
	}

	public static void paintUpgradeEffect(int x, int y, int w, int h, int level, sbyte colorCode, mGraphics g)
	{
		g.setColor(colorUpgrade[colorCode]);
		g.fillRect(x, y, w, 2, 0);
		g.fillRect(x, y + h - 2, w, 2, 0);
		g.fillRect(x, y, 2, h, 0);
		g.fillRect(x + w - 2, y, 2, h, 0);
	}
}
