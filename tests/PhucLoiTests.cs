/*
 * Each test runs the rewards window through the static state of GameCanvas, PhucLoi.gI() and
 * Service.gI(), so the constructor puts that state back before every test. Data is built with
 * Tier, NewItem and Opt, written to a temp file by Open, and served by an in-process GameServer
 * that answers claims. Checks compare single pixels with the top-left pixel of an art file, or
 * count pixels of a font's colour inside a box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using IXVETOR;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// Drives the game as the host does: pointer and keys into GameCanvas, then a frame (update, then
/// paint onto a Bitmap), and reads what a player would see off the pixels. Positions follow from
/// the placeholder art on an 800x480 canvas: the rewards window spans 140..660 x 60..420.
/// </summary>
public class PhucLoiTests
{
	/// <summary>
	/// The colour paintGameScreen clears the screen with.
	/// </summary>
	const int GameScreen = 0x2E5A3A;
	/// <summary>
	/// The colour Panel.paint fills its box with.
	/// </summary>
	const int PanelBox = 0xD8C8A0;
	/// <summary>
	/// colorUpgrade[4], the code the theory below expects from GetColor_Item_Upgrade at levels 0
	/// and 9.
	/// </summary>
	const int Glow = 0xFFFF00;

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs first every time; otherwise held
	/// keys, open windows, downImage and the categories would carry over between tests.
	/// </summary>
	public PhucLoiTests()
	{
		GameCanvas.w = 800;
		GameCanvas.h = 480;
		GameCanvas.clearAllPointerEvent();
		GameCanvas.clearKeyHold();
		GameCanvas.panel.isShow = false;
		ModFunc.downImage = false;
		PhucLoi.gI().isShow = false;
		PhucLoiList.arrPhucLoi = null;
		PhucLoi.gI().ReloadDataUI();
	}

	static int Rgb(Bitmap b, int x, int y)
	{
		// Drops the alpha byte, so pixels compare with the 0xRRGGBB values the code passes to
		// setColor.
		return b.GetPixel(x, y).ToArgb() & 0xFFFFFF;
	}

	static int Art(string name)
	{
		// Only the pixel at 0,0 is read, so a match says a spot shows that art, not which part of
		// it.
		return Rgb(new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res/" + name)), 0, 0);
	}

	static Bitmap Frame()
	{
		// Update then paint, in the host timer's order; the fresh Bitmap means nothing from an
		// earlier frame shows through.
		GameCanvas.update();
		Bitmap b = new Bitmap(800, 480);
		using (Graphics g = Graphics.FromImage(b))
		{
			GameCanvas.paint(new mGraphics(g));
		}
		return b;
	}

	/// <summary>
	/// A click is taken while its frame is painted, so what it changes shows on the next frame.
	/// </summary>
	static Bitmap Click(int x, int y)
	{
		GameCanvas.pointerPressed(x, y);
		// The press gets a frame of its own, with the pointer down and not yet released.
		Frame();
		GameCanvas.pointerReleased(x, y);
		// This frame takes the click and clears the pointer; the third one shows its result.
		Frame();
		return Frame();
	}

	static int Count(Bitmap b, int rgb, int x, int y, int w, int h)
	{
		int n = 0;
		for (int i = x; i < x + w; i++)
		{
			for (int j = y; j < y + h; j++)
			{
				// Exact colour only: text edges smoothed into other shades are not counted, which
				// is why the tests ask for more than zero.
				n += Rgb(b, i, j) == rgb ? 1 : 0;
			}
		}
		return n;
	}

	static Item NewItem(int icon, int type, params ItemOption[] options)
	{
		// The description repeats its sentence 60 times so the detail view has text to scroll;
		// quantity is 3 for every item.
		return new Item { template = new ItemTemplate { iconID = icon, type = type, name = "Kiếm", description = string.Concat(Enumerable.Repeat("Một thanh kiếm sắc. ", 60)) }, quantity = 3, itemOption = options };
	}

	static ItemOption Opt(int id, int param)
	{
		// The # in the name is where getOptionString puts param.
		return new ItemOption { optionTemplate = new ItemOptionTemplate { id = id, name = "Sức đánh +#" }, param = param };
	}

	static PhucLoiTemplate Tier(int id, long max, params Item[] items)
	{
		// active stays 0, which GameServer.ActivePhucLoi needs before it marks the tier taken.
		return new PhucLoiTemplate { Id = id, info = "Mốc " + max, max_count = max, arrItemPhucLoi = items };
	}

	/// <summary>
	/// Writes the data file, starts the server stand-in on it as the host does, and presses the
	/// rewards button.
	/// </summary>
	static Bitmap Open(PhucLoiList[] categories, long[] count)
	{
		string path = Path.GetTempFileName();
		// Ten flags, all 0, cover the tier Ids 0 to 9 used here, with none taken.
		File.WriteAllText(path, JsonConvert.SerializeObject(new GameServer.State { arrPhucLoi = categories, count_phucloi = count, active_phucloi = new int[10] }));
		Service.gI().server = new GameServer(path);
		// 60,455 lies in the first game button, 10..110 by 440..470 on a 480-high canvas.
		return Click(60, 455);
	}

	/// <summary>
	/// An empty slot and a hidden category come before "Nạp" (six tiers, the first reached, the
	/// second not) and the buy category "Gói". Tabs: slot 0 is Nạp, slot 1 is Gói.
	/// </summary>
	static Bitmap OpenSample()
	{
		PhucLoiList[] categories = new PhucLoiList[]
		{
			null,
			new PhucLoiList { TabName = "Ẩn", action = 0, arrPhucLoiTemplates = new PhucLoiTemplate[] { Tier(9, 0, NewItem(0, 0)) } },
			new PhucLoiList { TabName = "Nạp", action = 1, tichLuy = "VNĐ", infoTab = "Nạp để nhận quà theo mốc.", arrPhucLoiTemplates = new PhucLoiTemplate[]
			{
				Tier(0, 50, NewItem(0, 5, Opt(107, 5), Opt(102, 2), Opt(0, 10)), NewItem(1, 0)),
				Tier(1, 500, NewItem(1, 0)),
				Tier(2, 600, NewItem(2, 0)),
				Tier(3, 700, NewItem(3, 0)),
				Tier(4, 800, NewItem(4, 0)),
				Tier(5, 900, NewItem(5, 0))
			} },
			new PhucLoiList { TabName = "Gói", action = 2, tichLuy = "ngọc", arrPhucLoiTemplates = new PhucLoiTemplate[] { Tier(6, 100, NewItem(2, 0)) } }
		};
		// Progress by slot: Nạp's 100 reaches tier 0 (50) but not tier 1 (500); Gói's 100 reaches
		// tier 6 exactly.
		return Open(categories, new long[] { 0, 0, 100, 100 });
	}

	[Fact]
	public void StartShowsTwoButtonsThatTakeNoClicksWhileAWindowIsOpen()
	{
		Bitmap b = Frame();
		Assert.Equal(GameScreen, Rgb(b, 400, 240));
		// The buttons sit at x 10 and 120, each 100 wide, from y 440; 170,455 is Menu.
		Assert.NotEqual(GameScreen, Rgb(b, 20, 445));
		Assert.NotEqual(GameScreen, Rgb(b, 130, 445));

		Click(170, 455);
		// With the main panel open, the rewards button takes no click; 585,105 is the panel's X,
		// 575..595 by 95..115 for a 400x300 box centred on 800x480.
		Click(60, 455);
		Assert.False(PhucLoi.gI().isShow);
		Click(585, 105);

		OpenSample();
		// The open rewards window blocks the Menu button in turn.
		Click(170, 455);
		Assert.False(GameCanvas.panel.isShow);
	}

	[Fact]
	public void OpeningShowsTheWindowWithTheLoadingTextUntilDataArrives()
	{
		Bitmap b = Open(new PhucLoiList[0], new long[0]);
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 150, 70));
		Assert.True(Count(b, 0x000000, 340, 230, 120, 20) > 0);
	}

	[Fact]
	public void TheXClosesTheWindowAndItsOverlays()
	{
		OpenSample();
		// 203,105 is the question mark that opens the info overlay, and 650,80 is the window's X.
		Click(203, 105);
		Bitmap b = Click(650, 80);
		Assert.Equal(GameScreen, Rgb(b, 150, 70));

		b = Click(60, 455);
		// Under an overlay, 300,395 would be white; reopening shows the window's background, so
		// the overlay closed with the window.
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 300, 395));
	}

	[Fact]
	public void MenuShowsTheMainPanelAndItsXHidesIt()
	{
		Bitmap b = Click(170, 455);
		Assert.Equal(PanelBox, Rgb(b, 400, 240));

		b = Click(585, 105);
		Assert.Equal(GameScreen, Rgb(b, 400, 240));
	}

	[Fact]
	public void ServerDataShowsVisibleTabsProgressTiersItemsAndButtons()
	{
		Bitmap b = OpenSample();
		// Slot 0 is null and slot 1 has action 0, so the first shown category is slot 2.
		Assert.Equal(2, PhucLoi.gI().currIndex);
		Assert.Equal(Art("phucloi2/index1.png"), Rgb(b, 170, 123));
		Assert.Equal(Art("phucloi2/index0.png"), Rgb(b, 170, 149));
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 170, 175));
		Assert.True(Count(b, 0xE00000, 300, 90, 300, 20) > 0);
		Assert.Equal(Art("phucloi2/khungitem.png"), Rgb(b, 400, 125));
		Assert.Equal(Art("icon/0.png"), Rgb(b, 270, 145));
		// Tier rows are 65 apart: the reached tier's button is at y 138, the unreached one at 203.
		Assert.Equal(Art("phucloi2/nutnhan0.png"), Rgb(b, 585, 138));
		Assert.Equal(Art("phucloi2/nutnhan1.png"), Rgb(b, 585, 203));
	}

	[Fact]
	public void ClickingATabSwitchesCategory()
	{
		OpenSample();
		Bitmap b = Click(203, 158);
		// Gói has one tier, so below its first row is background.
		Assert.Equal(3, PhucLoi.gI().currIndex);
		Assert.Equal(Art("phucloi2/index0.png"), Rgb(b, 170, 123));
		Assert.Equal(Art("phucloi2/index1.png"), Rgb(b, 170, 149));
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 400, 190));
	}

	[Fact]
	public void ClaimingMarksAReachedTierTakenAndLeavesOneNotReached()
	{
		OpenSample();
		// The server marks Id 0 taken and sends the state back, so the button turns to the taken
		// art.
		Bitmap b = Click(607, 146);
		Assert.Equal(Art("phucloi2/danhan.png"), Rgb(b, 585, 138));

		// 100 is short of 500, so the server leaves tier 1 open.
		b = Click(607, 211);
		Assert.Equal(Art("phucloi2/nutnhan1.png"), Rgb(b, 585, 203));

		Click(203, 158);
		b = Click(607, 146);
		// A category with action 2 shows a taken tier as bought.
		Assert.Equal(Art("phucloi2/damua.png"), Rgb(b, 585, 138));
	}

	[Fact]
	public void DraggingMovesTheTierListAndItSpringsBackPastTheTop()
	{
		OpenSample();
		GameCanvas.pointerPressed(300, 300);
		Frame();
		// A 40-pixel drag down from inside the list moves its first row off 400,125 by the next
		// frame.
		GameCanvas.pointerDragged(300, 340);
		Bitmap b = Frame();
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 400, 140));

		GameCanvas.pointerReleased(300, 340);
		// Ten frames after the release bring the offset back to the top.
		for (int i = 0; i < 10; i++)
		{
			b = Frame();
		}
		Assert.Equal(Art("phucloi2/khungitem.png"), Rgb(b, 400, 125));

		// While held, keyHold[8] moves cmy by one ITEM_SIZE each frame; the constructor clears it
		// for the next test.
		GameCanvas.keyPressed(8);
		for (int i = 0; i < 10; i++)
		{
			b = Frame();
		}
		Assert.NotEqual(Art("icon/0.png"), Rgb(b, 275, 150));
	}

	[Fact]
	public void ClickingAnItemCellShowsItsDetailWithStarsAndTheXClosesIt()
	{
		OpenSample();
		Bitmap b = Click(275, 150);
		// Opt(102, 2) and Opt(107, 5) on the first item reach cp through Panel.addItemDetail.
		Assert.Equal(2, GameCanvas.panel.cp.starSlot);
		Assert.Equal(5, GameCanvas.panel.cp.maxStarSlot);
		Assert.Equal(Art("panel/star.png"), Rgb(b, 225, 102));
		Assert.Equal(Art("panel/maxstar.png"), Rgb(b, 245, 102));
		Assert.True(Count(b, 0x008800, 195, 128, 250, 14) > 0);
		// The detail overlay shows white at 300,395.
		Assert.Equal(0xFFFFFF, Rgb(b, 300, 395));

		// Dragged far up, the long description comes to its end, above the bottom of the text area.
		GameCanvas.pointerPressed(230, 330);
		Frame();
		GameCanvas.pointerDragged(230, 0);
		Frame();
		GameCanvas.pointerReleased(230, 0);
		for (int i = 0; i < 15; i++)
		{
			b = Frame();
		}
		Assert.True(Count(b, 0x606060, 198, 114, 240, 100) > 0);
		// Grey text must stop short of y 320, even after a drag far past the end.
		Assert.Equal(0, Count(b, 0x606060, 198, 320, 240, 40));

		// 438,88 is the overlay's X.
		b = Click(438, 88);
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 300, 395));
	}

	[Fact]
	public void TheQuestionMarkShowsTheCategoryInfoAndTheXClosesIt()
	{
		OpenSample();
		Bitmap b = Click(203, 105);
		Assert.Equal(0xFFFFFF, Rgb(b, 300, 395));
		Assert.True(Count(b, 0x606060, 195, 125, 250, 30) > 0);

		b = Click(438, 88);
		Assert.Equal(Art("phucloi2/backbg.png"), Rgb(b, 300, 395));
	}

	[Fact]
	public void ItemsOfAListedTypeWearTheUpgradeGlowUnlessImagesAreDown()
	{
		Bitmap b = OpenSample();
		// Item 0 has type 5 and wears the glow at its cell's left edge; item 1, type 0, shows the
		// plain cell art at 296,145.
		Assert.Equal(Glow, Rgb(b, 261, 145));
		Assert.Equal(Art("phucloi2/btnItem.png"), Rgb(b, 296, 145));

		ModFunc.downImage = true;
		b = Frame();
		Assert.Equal(Art("phucloi2/btnItem.png"), Rgb(b, 261, 145));
	}

	[Theory]
	[InlineData(-1, 0)]
	[InlineData(0, 4)]
	[InlineData(9, 4)]
	[InlineData(10, 1)]
	[InlineData(11, 5)]
	[InlineData(12, 3)]
	[InlineData(13, 2)]
	[InlineData(14, 6)]
	public void UpgradeColourChangesAtEachLevelBoundary(int level, int color)
	{
		// Checks both sides of each boundary: levels 0 and 9 share code 4, while -1 and each level
		// from 10 to 14 give their own.
		Assert.Equal(color, PhucLoi.GetColor_Item_Upgrade(level));
	}

	[Theory]
	[InlineData(0, "0")]
	[InlineData(999, "999")]
	[InlineData(1500, "1.500")]
	[InlineData(1234567, "1.234.567")]
	public void MoneysGroupThousandsWithDots(long money, string text)
	{
		Assert.Equal(text, NinjaUtil.getMoneys(money));
	}

	[Fact]
	public void ScrollLimitsCountWholeRowsAndNeverGoBelowZero()
	{
		Scroll sc = new Scroll();
		// 5 items at 2 a row make 3 rows of 10, and 30 minus height 20 gives 10; one item of 10 in
		// 100 gives -90, raised to 0; 10 items of 35 make 350, and 350 minus width 310 is 40.
		sc.setStyle(5, 10, 0, 0, 100, 20, true, 2);
		Assert.Equal(10, sc.cmyLim);
		sc.setStyle(1, 10, 0, 0, 100, 100, true, 1);
		Assert.Equal(0, sc.cmyLim);
		sc.setStyle(10, 35, 0, 0, 310, 100, false, 10);
		Assert.Equal(40, sc.cmxLim);
	}
}
