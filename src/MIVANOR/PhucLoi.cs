/*
 * Draws and drives a modal rewards window as a lazily created singleton, with input handled during
 * drawing. gI builds it once, loading its images and centring the frame from the background size.
 * perform either opens it, clearing popup state and asking Service for data, or opens the main
 * panel. Each frame, update moves the active Scroll objects and Paint draws tabs, tier rows, item
 * cells and claim or buy buttons while hit-testing pointer releases against the same rectangles.
 * Data is read from the static PhucLoiList.arrPhucLoi and the player's count_phucloi and
 * active_phucloi arrays. ReloadDataUI rebuilds all four scrolls, and the item-detail and tab-info
 * popups are painted last so they sit on top.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MIVANOR;

public class PhucLoi : IActionListener
{
	/// <summary>
	/// Screen position of one item slot in a tier row. paint draws the slot frame at that point
	/// using the singleton's btnItem, reached through gI.
	/// </summary>
	private class Cell
	{
		public int x;

		public int y;

		public Cell(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public void paint(mGraphics g)
		{
			g.drawImage(PhucLoi.gI().btnItem, x, y);
		}
	}

	/// <summary>
	/// Background of the whole window. Its size fixes X, Y, W and H in the constructor and bounds
	/// most clip regions, so it is loaded first.
	/// </summary>
	private Image bgSize;

	private Image btnItem;

	private Image imgX;

	private Image imgChamhoi;

	private Image imgLogoRuong;

	private Image imgDaNhan;

	private Image imgDaMua;

	private Image imgKhungItem;

	private static PhucLoi instance;

	public bool isShow;

	private Scroll scrollBag;

	private Scroll scrollInfo;

	private Scroll scrollList;

	private Scroll scrollTab;

	/// <summary>
	/// Tab images: index 1 marks the selected tab and index 0 every other tab. Index 0 also sets
	/// the tab width, height and row pitch everywhere.
	/// </summary>
	private readonly Image[] indexBag = new Image[2];

	/// <summary>
	/// Button images: Paint draws index 0 when the tab's accumulated count reaches a tier's
	/// max_count and index 1 otherwise, or as the backing under a stamp.
	/// </summary>
	private readonly Image[] nutnhan = new Image[3];

	/// <summary>
	/// Top-left corner of the centred window. It is set only in the constructor, so later canvas
	/// size changes do not move it.
	/// </summary>
	private int X;

	private int Y;

	/// <summary>
	/// Background width minus 10; H is the height minus 20. The scroll init methods derive nested
	/// inner rectangles from W and H.
	/// </summary>
	private int W;

	private int H;

	/// <summary>
	/// Rebuilt for each tier row inside Paint, so after a frame it holds only the cells of the last
	/// row drawn.
	/// </summary>
	private Cell[] cellsBag;

	private Item itemDetails;

	/// <summary>
	/// Tab-description popup flag. The question-mark icon sets it and the popup's close button
	/// clears it.
	/// </summary>
	private bool isShowInfo;

	/// <summary>
	/// While true, the item-detail popup is shown and update scrolls scrollInfo instead of
	/// scrollTab and scrollList.
	/// </summary>
	private bool isItemInfo;

	/// <summary>
	/// Item count of the tier row being painted; cellsBag is sized to it.
	/// </summary>
	private int numCol2;

	/// <summary>
	/// Largest item count over all tiers of the current tab. InitScroll uses it as scrollBag's item
	/// count.
	/// </summary>
	private int Length;

	/// <summary>
	/// Index into PhucLoiList.arrPhucLoi itself, not into the order of visible tabs. count_phucloi
	/// is indexed with the same value.
	/// </summary>
	public int currIndex;

	public static int START;

	public PhucLoi()
	{
		if (bgSize == null)
		{
			bgSize = GameCanvas.loadImage("/phucloi2/backbg.png");
		}
		// Centres the window. For example, a 300x200 background on an 800x480 canvas gives X = 400
		// - 150 = 250, Y = 240 - 100 = 140, W = 290 and H = 180.
		X = GameCanvas.w / 2 - bgSize.getWidth() / 2;
		Y = GameCanvas.h / 2 - bgSize.getHeight() / 2;
		W = bgSize.getWidth() - 10;
		H = bgSize.getHeight() - 20;
		btnItem = GameCanvas.loadImage("/phucloi2/btnItem.png");
		imgKhungItem = GameCanvas.loadImage("/phucloi2/khungitem.png");
		for (int i = 0; i < indexBag.Length; i++)
		{
			if (indexBag[i] == null)
			{
				indexBag[i] = GameCanvas.loadImage("/phucloi2/index" + i + ".png");
			}
		}
		imgX = GameCanvas.loadImage("/phucloi2/iconx.png");
		imgChamhoi = GameCanvas.loadImage("/phucloi2/chamhoi.png");
		imgLogoRuong = GameCanvas.loadImage("/phucloi2/logoruong.png");
		imgDaNhan = GameCanvas.loadImage("/phucloi2/danhan.png");
		imgDaMua = GameCanvas.loadImage("/phucloi2/damua.png");
		for (int j = 0; j < nutnhan.Length; j++)
		{
			if (nutnhan[j] == null)
			{
				nutnhan[j] = GameCanvas.loadImage("/phucloi2/nutnhan" + j + ".png");
			}
		}
	}

	/// <summary>
	/// Creates the instance on the first call and returns the same object afterwards, so the images
	/// are loaded only once.
	/// </summary>
	public static PhucLoi gI()
	{
		if (instance == null)
		{
			instance = new PhucLoi();
		}
		return instance;
	}

	/// <summary>
	/// Does nothing while hidden. scrollBag is always updated, but the item popup takes over
	/// vertical scrolling from the tab and tier lists while it is open.
	/// </summary>
	public void update()
	{
		if (!isShow)
		{
			return;
		}
		updateScroll(scrollBag);
		if (!isItemInfo)
		{
			updateScroll(scrollTab);
			updateScroll(scrollList);
		}
		else
		{
			updateScroll(scrollInfo);
		}
	}

	/// <summary>
	/// Updates the vertical axis if its limit is positive, otherwise the horizontal axis; nothing
	/// is updated during a click. After release past an edge, the offset springs back each frame by
	/// half the overshoot. For example, cmy -20 becomes -10 and then -5. With cmyLim 10, a cmy of
	/// 30 moves by (30 - 10 + 6) / 2 = 13 to 17.
	/// </summary>
	public void updateScroll(Scroll sc)
	{
		if (sc != null && sc.cmyLim > 0 && !GameCanvas.isPointerClick)
		{
			ScrollResult scrollResult = sc.updateKey();
			if (sc.cmy < 0 && !scrollResult.isDowning)
			{
				sc.cmy -= sc.cmy / 2;
			}
			else if (sc.cmy > sc.cmyLim && !scrollResult.isDowning)
			{
				sc.cmy -= (sc.cmy - sc.cmyLim + 6) / 2;
			}
			if (scrollResult.isDowning)
			{
				GameCanvas.isPointerMove = false;
			}
			GameCanvas.clearKeyHold();
		}
		else
		{
			if (sc == null || sc.cmxLim <= 0 || GameCanvas.isPointerClick)
			{
				return;
			}
			ScrollResult scrollResult2 = sc.updateKey();
			if (sc.cmx < 0 && !scrollResult2.isDowning)
			{
				sc.cmx -= sc.cmx / 2;
			}
			else if (sc.cmx > sc.cmxLim && !scrollResult2.isDowning)
			{
				sc.cmx -= (sc.cmx - sc.cmxLim + 6) / 2;
			}
			if (scrollResult2.isDowning)
			{
				GameCanvas.isPointerMove = false;
			}
			GameCanvas.clearKeyHold();
		}
	}

	/// <summary>
	/// True only when the list is non-null and non-empty. Drawing and the init methods return early
	/// on false.
	/// </summary>
	private bool HasPhucLoiData()
	{
		if (PhucLoiList.arrPhucLoi != null)
		{
			return PhucLoiList.arrPhucLoi.Length != 0;
		}
		return false;
	}

	/// <summary>
	/// A tab is visible when its entry is non-null and its action is at least 1.
	/// FindFirstVisibleTab, EnsureCurrentIndex and Paint's tab loop use the same rule, so they must
	/// change together.
	/// </summary>
	private int GetVisibleTabCount()
	{
		if (!HasPhucLoiData())
		{
			return 0;
		}
		int count = 0;
		for (int i = 0; i < PhucLoiList.arrPhucLoi.Length; i++)
		{
			if (PhucLoiList.arrPhucLoi[i] != null && PhucLoiList.arrPhucLoi[i].action >= 1)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Falls back to 0 when no tab qualifies, so currIndex can then name a null or hidden entry.
	/// </summary>
	private int FindFirstVisibleTab()
	{
		if (!HasPhucLoiData())
		{
			return 0;
		}
		for (int i = 0; i < PhucLoiList.arrPhucLoi.Length; i++)
		{
			if (PhucLoiList.arrPhucLoi[i] != null && PhucLoiList.arrPhucLoi[i].action >= 1)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Two checks run in turn: first an out-of-range index is pulled back into the array, then the
	/// index moves off a null or hidden entry. For example, with actions [0, 2, 1], currIndex 5
	/// becomes 1 in the first check, and currIndex 0 becomes 1 in the second.
	/// </summary>
	private void EnsureCurrentIndex()
	{
		if (!HasPhucLoiData())
		{
			currIndex = 0;
			return;
		}
		if (currIndex < 0 || currIndex >= PhucLoiList.arrPhucLoi.Length)
		{
			currIndex = FindFirstVisibleTab();
		}
		if (PhucLoiList.arrPhucLoi[currIndex] == null || PhucLoiList.arrPhucLoi[currIndex].action < 1)
		{
			currIndex = FindFirstVisibleTab();
		}
	}

	/// <summary>
	/// Rebuilds every scroll for the current tab. Offsets are saved before the rebuild because each
	/// Init method replaces its Scroll object. With keepPos, each saved offset is clamped into the
	/// new limit, so an old cmy of 120 with a new cmyLim of 80 becomes 80. Tab switches pass false,
	/// so the new tab starts at the top.
	/// </summary>
	public void ReloadDataUI(bool keepPos = true)
	{
		EnsureCurrentIndex();
		int oldTabY = ((scrollTab != null) ? scrollTab.cmy : 0);
		int oldListY = ((scrollList != null) ? scrollList.cmy : 0);
		int oldBagY = ((scrollBag != null) ? scrollBag.cmy : 0);
		int oldBagX = ((scrollBag != null) ? scrollBag.cmx : 0);
		int oldInfoY = ((scrollInfo != null) ? scrollInfo.cmy : 0);
		InitScrollTab();
		InitScrollList();
		InitScroll();
		InitScrollInfo();
		if (keepPos)
		{
			if (scrollTab != null)
			{
				scrollTab.cmy = Mathf.Clamp(oldTabY, 0, scrollTab.cmyLim);
			}
			if (scrollList != null)
			{
				scrollList.cmy = Mathf.Clamp(oldListY, 0, scrollList.cmyLim);
			}
			if (scrollBag != null)
			{
				scrollBag.cmy = Mathf.Clamp(oldBagY, 0, scrollBag.cmyLim);
				scrollBag.cmx = Mathf.Clamp(oldBagX, 0, scrollBag.cmxLim);
			}
			if (scrollInfo != null)
			{
				scrollInfo.cmy = Mathf.Clamp(oldInfoY, 0, scrollInfo.cmyLim);
			}
		}
	}

	/// <summary>
	/// Builds the horizontal scroll over item cells. Its count is the widest tier, so all rows
	/// share one horizontal offset and shorter rows simply end early. Empty data or an exception
	/// leaves scrollBag null, and update and Paint then use offset 0.
	/// </summary>
	private void InitScroll()
	{
		try
		{
			EnsureCurrentIndex();
			if (!HasPhucLoiData() || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates == null || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length == 0)
			{
				scrollBag = null;
				return;
			}
			Length = 0;
			for (int t = 0; t < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; t++)
			{
				if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[t] != null && PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[t].arrItemPhucLoi != null)
				{
					int current = PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[t].arrItemPhucLoi.Length;
					if (current > Length)
					{
						Length = current;
					}
				}
			}
			// These offsets equal Paint's xScroll + wScroll + 15 and yScroll + 15 for the first
			// cell. The width matches Paint's wbag, so the scroll area lines up with the drawn cells
			// and both places must change together.
			int xScroll = X + 23;
			int yScroll = Y + 60;
			int wScroll = indexBag[0].getWidth() + 2;
			int xResultScroll = xScroll + wScroll + 15;
			int yResultScroll = yScroll + 15;
			int wResultScroll = imgKhungItem.getWidth() - imgDaNhan.getWidth() * 2 + btnItem.getWidth();
			int hResultScroll = bgSize.getHeight() - yScroll + Y - imgKhungItem.getHeight() / 2;
			scrollBag = new Scroll();
			scrollBag.setStyle(Length, btnItem.getWidth() + 5, xResultScroll, yResultScroll - btnItem.getHeight() / 2, wResultScroll, hResultScroll, isVertical: false, Length);
			GameCanvas.clearAllPointerEvent();
		}
		catch
		{
			scrollBag = null;
		}
	}

	/// <summary>
	/// Shrinks the window rectangle through a chain of fixed insets to the popup's text area; num21
	/// is about half the inner width. setStyle is called only when an item with options is
	/// selected. Otherwise scrollInfo stays a freshly cleared Scroll.
	/// </summary>
	private void InitScrollInfo()
	{
		try
		{
			int x = X + 1;
			int y = Y;
			int num = W - 2;
			int num2 = H - 2;
			int x2 = x + 2;
			int y2 = y + 2;
			int num3 = num - 4;
			int num4 = num2 - 1;
			int x3 = x2 + 2;
			int y3 = y2;
			int num5 = num3 - 4;
			int num6 = num4 - 4;
			int num7 = x3 + 3;
			int num8 = y3 + 2;
			int num9 = num5 - 4;
			int num10 = num6 - 4;
			int num11 = num7 + 4;
			int num12 = num8 + 25;
			int num13 = num9 - 8;
			int num14 = num10 - 30;
			int num15 = num11 + 1;
			int num16 = num12 + 1;
			int num17 = num13 - 2;
			int num18 = num14 - 2;
			int num19 = num15 + 4;
			int num20 = num16 + 8;
			int num21 = num17 / 2 + 2;
			int num22 = num18 - 16;
			GameCanvas.clearAllPointerEvent();
			scrollInfo = new Scroll();
			scrollInfo.clear();
			if (itemDetails != null && itemDetails.itemOption != null)
			{
				// The description is wrapped as paintItemDetails wraps it, and the range is in its
				// 12-pixel rows: the quantity, the options, the divider, then the description lines.
				List<string> list = BreakStringIntoLines(itemDetails.template.description, bgSize.getWidth() / 2 - 12, mFont.tahoma_7_grey);
				scrollInfo.setStyle(itemDetails.itemOption.Length + 2 + (list.Count * mFont.tahoma_7_grey.getHeight() + 11) / 12, 12, num19 + 5, num20 + 40, (num21 - 10) / 2, num22 - 80, isVertical: true, 1);
			}
		}
		catch
		{
			scrollInfo = null;
		}
	}

	/// <summary>
	/// Vertical scroll over the tier rows of the current tab. The total size is (imgKhungItem
	/// height + 5) per template, the same row pitch Paint uses, so cmy maps straight onto Paint's
	/// translate. For example, 4 tiers with a 60-pixel frame give 260.
	/// </summary>
	private void InitScrollList()
	{
		try
		{
			EnsureCurrentIndex();
			if (!HasPhucLoiData() || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates == null || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length == 0)
			{
				scrollList = null;
				return;
			}
			int x = X + 1;
			int y = Y;
			int num = W - 2;
			int num2 = H - 2;
			int x2 = x + 2;
			int y2 = y + 2;
			int num3 = num - 4;
			int num4 = num2 - 1;
			int x3 = x2 + 2;
			int y3 = y2;
			int num5 = num3 - 4;
			int num6 = num4 - 4;
			int num7 = x3 + 3;
			int num8 = y3 + 2;
			int num9 = num5 - 4;
			int num10 = num6 - 4;
			int num11 = num7 + 4;
			int num12 = num8 + 25;
			int num13 = num9 - 8;
			int num14 = num10 - 30;
			int num15 = num11 + 1;
			int num16 = num12 + 1;
			int num17 = num13 - 2;
			int num18 = num14 - 2;
			int num19 = num15 + 4;
			int num20 = num16 + 8;
			int num21 = num17 / 2 + 2;
			int num22 = num18 - 16;
			int width = num21 - 16 - btnItem.getWidth() * 2;
			int height = num22 - 20;
			int num23 = indexBag[0].getWidth() + 2;
			// Left edge of the tier area: the tab column width plus 10 past the inner origin.
			int x4 = num19 + num23 + 10;
			int y4 = num20 + 5;
			int num24 = num17 - num23 - 26;
			scrollList = new Scroll();
			scrollList.setStyle(PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length, (imgKhungItem.getHeight() + 5) * PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length, x4, y4 - btnItem.getHeight() / 2, num24 - width - btnItem.getWidth() * 2, height, isVertical: true, PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length);
			GameCanvas.clearAllPointerEvent();
		}
		catch
		{
			scrollList = null;
		}
	}

	/// <summary>
	/// Vertical scroll over visible tabs only, so hidden entries take no space. The viewport height
	/// fits eight tab rows of height + 3.
	/// </summary>
	private void InitScrollTab()
	{
		try
		{
			int visibleTabCount = GetVisibleTabCount();
			if (visibleTabCount <= 0)
			{
				scrollTab = null;
				return;
			}
			int x = X + 1;
			int y = Y;
			int num = W - 2;
			int num2 = H - 2;
			int x2 = x + 2;
			int y2 = y + 2;
			int num3 = num - 4;
			int num4 = num2 - 1;
			int x3 = x2 + 2;
			int y3 = y2;
			int num5 = num3 - 4;
			int num6 = num4 - 4;
			int num7 = x3 + 3;
			int num8 = y3 + 2;
			int num9 = num5 - 4;
			int num10 = num6 - 4;
			int num11 = num7 + 4;
			int num12 = num8 + 25;
			int num13 = num9 - 8;
			int num14 = num10 - 30;
			int num15 = num11 + 1;
			int num16 = num12 + 1;
			int num17 = num13 - 2;
			int num18 = num14 - 2;
			int x4 = num15 + 4;
			int y4 = num16 + 8;
			scrollTab = new Scroll();
			scrollTab.setStyle(visibleTabCount, (indexBag[0].getHeight() + 2) * visibleTabCount, x4, y4 - indexBag[0].getHeight() / 2, indexBag[0].getWidth(), (indexBag[0].getHeight() + 3) * 8, isVertical: true, visibleTabCount);
			GameCanvas.clearAllPointerEvent();
		}
		catch
		{
			scrollTab = null;
		}
	}

	/// <summary>
	/// Drawing and input run in the same pass. Each hit test reuses the rectangle just drawn and
	/// subtracts the scroll offset, because isPointerHoldIn works in screen coordinates while
	/// drawing is translated. Any exception ends the frame's drawing silently.
	/// </summary>
	public void Paint(mGraphics g)
	{
		try
		{
			if (!isShow)
			{
				return;
			}
			int x = X;
			int y = Y;
			g.drawImage(bgSize, x, y, 0);
			int xClose = x + bgSize.getWidth() - imgX.getWidth();
			int yClose = y + imgX.getWidth() / 2;
			g.drawImage(imgX, xClose, yClose, 0);
			// Closing clears both popups and the selected item, so the window reopens in its plain
			// state.
			if (GameCanvas.isPointerHoldIn(xClose, yClose, imgX.getWidth(), imgX.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick)
			{
				itemDetails = null;
				isItemInfo = false;
				isShowInfo = false;
				isShow = false;
				GameCanvas.clearAllPointerEvent();
			}
			// Until data arrives, only the frame, the close button and a loading message are
			// drawn.
			if (!HasPhucLoiData())
			{
				mFont.tahoma_7b_dark.drawString(g, "Đang tải dữ liệu...", X + bgSize.getWidth() / 2, Y + bgSize.getHeight() / 2, mGraphics.VCENTER | mGraphics.HCENTER);
				return;
			}
			EnsureCurrentIndex();
			// Offsets are read once per frame. If a tab switch rebuilds the scrolls mid-loop, the
			// rest of this frame still uses the old values.
			int cmytScroll = ((scrollTab != null) ? scrollTab.cmy : 0);
			int cmylsScroll = ((scrollList != null) ? scrollList.cmy : 0);
			int cmxScroll = ((scrollBag != null) ? scrollBag.cmx : 0);
			int cmyScroll = ((scrollBag != null) ? scrollBag.cmy : 0);
			// Origin of the tab column. InitScroll uses the same X + 23 and Y + 60.
			int xScroll = X + 23;
			int yScroll = Y + 60;
			int wScroll = indexBag[0].getWidth() + 2;
			int hScroll = bgSize.getHeight() - yScroll + Y - imgKhungItem.getHeight() / 2;
			g.reset();
			// A click inside an open popup is the popup's, not the tab's or cell's beneath it.
			bool isInOverlay = (isItemInfo || isShowInfo) && GameCanvas.isPointerHoldIn(xScroll + indexBag[0].getWidth() / 2 - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 25, bgSize.getWidth() / 2, bgSize.getHeight() - 30);
			if (GetVisibleTabCount() > 0)
			{
				// Counts drawn tabs so hidden entries leave no gap, while i stays the array index
				// that is stored in currIndex.
				int visibleTabIndex = 0;
				for (int i = 0; i < PhucLoiList.arrPhucLoi.Length; i++)
				{
					if (PhucLoiList.arrPhucLoi[i] != null && PhucLoiList.arrPhucLoi[i].action >= 1)
					{
						// Clipping to the column and translating by -cmy scrolls the tabs. The hit
						// test shifts the tab rectangle by the same -cmytScroll and also requires
						// the pointer inside the column, so tabs scrolled out of view cannot be
						// clicked.
						g.setClip(xScroll, yScroll, wScroll, hScroll);
						g.translate(0, -cmytScroll);
						g.drawImage(currIndex == i ? indexBag[1] : indexBag[0], xScroll, yScroll + (indexBag[0].getHeight() + 2) * visibleTabIndex);
						mFont.tahoma_7b_dark.drawString(g, PhucLoiList.arrPhucLoi[i].TabName, xScroll + indexBag[0].getWidth() / 2, yScroll + 5 + (indexBag[0].getHeight() + 2) * visibleTabIndex, mGraphics.VCENTER | mGraphics.HCENTER);
						if (GameCanvas.isPointerHoldIn(xScroll, yScroll + (indexBag[0].getHeight() + 2) * visibleTabIndex - cmytScroll, indexBag[0].getWidth(), indexBag[0].getHeight()) && GameCanvas.isPointerHoldIn(xScroll, yScroll, wScroll, hScroll) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick && !isInOverlay)
						{
							// Clicking the selected tab only consumes the click. Switching clears
							// the popups and rebuilds the scrolls from the top.
							if (currIndex != i)
							{
								currIndex = i;
								itemDetails = null;
								isItemInfo = false;
								isShowInfo = false;
								ReloadDataUI(keepPos: false);
							}
							GameCanvas.clearAllPointerEvent();
						}
						visibleTabIndex++;
						g.reset();
					}
				}
			}
			else
			{
				mFont.tahoma_7b_dark.drawString(g, "Chưa có thông tin", xScroll + indexBag[0].getHeight() / 2, yScroll + 10, mGraphics.VCENTER | mGraphics.HCENTER);
			}
			g.reset();
			int xProgress = xScroll + wScroll + 10 + imgKhungItem.getWidth() / 2;
			int yProgress = yScroll - mFont.tahoma_7b_dark.getHeight() - 7;
			// Tabs with action 2 get one label and all others another. Both print
			// count_phucloi[currIndex] through NinjaUtil.getMoneys, followed by the tab's tichLuy
			// text.
			if (PhucLoiList.arrPhucLoi[currIndex].action == 2)
			{
				mFont.tahoma_7b_red.drawString(g, "Tổng : " + NinjaUtil.getMoneys(Char.myCharz().count_phucloi[currIndex]) + " " + PhucLoiList.arrPhucLoi[currIndex].tichLuy, xProgress, yProgress, mGraphics.VCENTER | mGraphics.HCENTER);
			}
			else
			{
				mFont.tahoma_7b_red.drawString(g, "Tích lũy: " + NinjaUtil.getMoneys(Char.myCharz().count_phucloi[currIndex]) + " " + PhucLoiList.arrPhucLoi[currIndex].tichLuy, xProgress, yProgress, mGraphics.VCENTER | mGraphics.HCENTER);
			}
			int xListx1 = xScroll + wScroll + 10;
			int yListx1 = yScroll;
			int wListx = imgKhungItem.getWidth();
			int hListx = bgSize.getHeight() - yScroll + Y - imgKhungItem.getHeight() / 2;
			if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates != null && PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length != 0 && PhucLoiList.arrPhucLoi[currIndex].action >= 1)
			{
				// First pass draws only the row frames, so the cells and buttons from later passes
				// appear on top.
				for (int j = 0; j < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; j++)
				{
					g.setClip(xListx1, yListx1, wListx, hListx);
					g.translate(0, -cmylsScroll);
					g.drawImage(imgKhungItem, xListx1, yListx1 + (imgKhungItem.getHeight() + 5) * j);
					g.reset();
				}
				int xbag = xScroll + wScroll + 15;
				int ybag = yScroll + 15;
				int wbag = imgKhungItem.getWidth() - imgDaNhan.getWidth() * 2 + btnItem.getWidth();
				for (int k = 0; k < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; k++)
				{
					if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[k] == null || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[k].arrItemPhucLoi == null)
					{
						continue;
					}
					numCol2 = PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[k].arrItemPhucLoi.Length;
					g.setClip(xListx1, yListx1, wbag, hListx);
					cellsBag = new Cell[numCol2];
					// Two translates stack: the tier list's vertical offset, then scrollBag's cmx
					// and cmy, so cells move with both scrolls. The hit test subtracts cmxScroll
					// and cmylsScroll from each cell position.
					g.translate(0, -cmylsScroll);
					g.translate(-cmxScroll, -cmyScroll);
					for (int l = 0; l < numCol2; l++)
					{
						int ex = xbag + l * (btnItem.getWidth() + 5);
						int ey = ybag + (imgKhungItem.getHeight() + 5) * k;
						cellsBag[l] = new Cell(ex, ey);
						cellsBag[l].paint(g);
						Item[] arrItemPhucLoi = PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[k].arrItemPhucLoi;
						// Slot frames always draw. The icon, quantity and effect draw only for an
						// existing item, and icon IDs outside SmallImage.imgNew are skipped.
						if (arrItemPhucLoi != null && l < arrItemPhucLoi.Length && arrItemPhucLoi[l] != null)
						{
							int iconID = arrItemPhucLoi[l].template.iconID;
							if (iconID >= 0 && SmallImage.imgNew != null && iconID < SmallImage.imgNew.Length)
							{
								SmallImage.drawSmallImage(g, iconID, ex + btnItem.getWidth() / 2, ey + btnItem.getHeight() / 2, 0, mGraphics.VCENTER | mGraphics.HCENTER);
							}
							mFont.tahoma_7_yellow.drawString(g, arrItemPhucLoi[l].quantity.ToString(), ex + btnItem.getWidth() / 2 + 2, ey + btnItem.getHeight() / 2 + 2, mGraphics.VCENTER | mGraphics.HCENTER, mFont.tahoma_7b_dark);
							// Every cell passes 6 as the level, which GetColor_Item_Upgrade maps
							// to colour code 4.
							paintOptSlotItem(g, arrItemPhucLoi[l].template.type, 6, ex, ey, btnItem.getWidth(), btnItem.getHeight());
							if (GameCanvas.isPointerHoldIn(cellsBag[l].x - cmxScroll, cellsBag[l].y - cmylsScroll, btnItem.getWidth(), btnItem.getHeight()) && GameCanvas.isPointerHoldIn(xListx1, yListx1, wbag, hListx) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick && !isInOverlay)
							{
								// Selecting an item opens its popup and rebuilds scrollInfo for
								// that item's options and description.
								itemDetails = arrItemPhucLoi[l];
								isItemInfo = true;
								InitScrollInfo();
								GameCanvas.clearAllPointerEvent();
							}
						}
					}
					g.reset();
				}
				g.reset();
				// wxArrResult is the clickable button column width (two stamp widths).
				// xxArrResult places the buttons near the right edge of the frame.
				int wxArrResult = imgDaNhan.getWidth() * 2;
				int hxArrResult = hListx;
				int xxArrResult = xListx1 + imgKhungItem.getWidth() - imgDaNhan.getWidth() - 3;
				int yyArrResult = yScroll;
				for (int m = 0; m < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; m++)
				{
					if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m] != null)
					{
						g.setClip(xListx1, yyArrResult, wListx, hxArrResult);
						g.translate(0, -cmylsScroll);
						mFont.tahoma_7b_white.drawString(g, PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].info, xbag, ybag - mFont.tahoma_7b_white.getHeight() - 3 + (imgKhungItem.getHeight() + 5) * m, 0);
						// For templates with active 0, tabs with action 2 or 3 get a buy label and
						// tabs with any other action a claim label. Once the player's active_phucloi
						// entry for the template Id is non-zero, a stamp replaces the label.
						// Templates with non-zero active fall to the last branch and always show a
						// buy label.
						if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].active == 0 && PhucLoiList.arrPhucLoi[currIndex].action != 2 && PhucLoiList.arrPhucLoi[currIndex].action != 3)
						{
							// active_phucloi is indexed by template Id, while count_phucloi is
							// indexed by tab. A count of 500 against a max_count of 300 selects
							// nutnhan[0].
							if (Char.myCharz().active_phucloi[PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].Id] == 0)
							{
								g.drawImage((Char.myCharz().count_phucloi[currIndex] >= PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].max_count) ? nutnhan[0] : nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
								mFont.tahoma_7b_dark.drawString(g, "Nhận", xxArrResult + nutnhan[0].getWidth() / 2, yyArrResult + 15 + nutnhan[0].getHeight() / 3 + (imgKhungItem.getHeight() + 5) * m, mGraphics.VCENTER | mGraphics.HCENTER);
							}
							else
							{
								g.drawImage(nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
								g.drawImage(imgDaNhan, xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
							}
						}
						else if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].active == 0 && PhucLoiList.arrPhucLoi[currIndex].action == 2)
						{
							if (Char.myCharz().active_phucloi[PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].Id] == 0)
							{
								g.drawImage((Char.myCharz().count_phucloi[currIndex] >= PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].max_count) ? nutnhan[0] : nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
								mFont.tahoma_7b_dark.drawString(g, "Mua", xxArrResult + nutnhan[0].getWidth() / 2, yyArrResult + 15 + nutnhan[1].getHeight() / 3 + (imgKhungItem.getHeight() + 5) * m, mGraphics.VCENTER | mGraphics.HCENTER);
							}
							else
							{
								g.drawImage(nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
								g.drawImage(imgDaMua, xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
							}
						}
						else if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].active == 0 && PhucLoiList.arrPhucLoi[currIndex].action == 3)
						{
							if (Char.myCharz().active_phucloi[PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].Id] == 0)
							{
								g.drawImage((Char.myCharz().count_phucloi[currIndex] == PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].max_count) ? nutnhan[0] : nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
								mFont.tahoma_7b_dark.drawString(g, "Mua", xxArrResult + nutnhan[0].getWidth() / 2, yyArrResult + 15 + nutnhan[0].getHeight() / 3 + (imgKhungItem.getHeight() + 5) * m, mGraphics.VCENTER | mGraphics.HCENTER);
							}
							else
							{
								g.drawImage(nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
								g.drawImage(imgDaMua, xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
							}
						}
						else
						{
							g.drawImage((Char.myCharz().count_phucloi[currIndex] >= PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].max_count) ? nutnhan[0] : nutnhan[1], xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m);
							mFont.tahoma_7b_dark.drawString(g, "Mua", xxArrResult + nutnhan[0].getWidth() / 2, yyArrResult + 15 + nutnhan[0].getHeight() / 3 + (imgKhungItem.getHeight() + 5) * m, mGraphics.VCENTER | mGraphics.HCENTER);
						}
						// The click fires in every button state, stamped or not, and sends the
						// template Id through Service.ActivePhucLoi. The second test keeps the
						// pointer inside the button column.
						if (GameCanvas.isPointerHoldIn(xxArrResult, yyArrResult + 15 + (imgKhungItem.getHeight() + 5) * m - cmylsScroll, nutnhan[0].getWidth(), nutnhan[0].getHeight()) && GameCanvas.isPointerClick && GameCanvas.isPointerJustRelease && GameCanvas.isPointerHoldIn(xxArrResult, yyArrResult, wxArrResult, hxArrResult))
						{
							Service.gI().ActivePhucLoi(PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[m].Id);
							GameCanvas.clearAllPointerEvent();
						}
						g.reset();
					}
				}
				g.reset();
			}
			else
			{
				mFont.tahoma_7b_dark.drawString(g, "Chưa có thông tin", xListx1 + imgKhungItem.getWidth() / 2, yListx1 + 20, mGraphics.VCENTER | mGraphics.HCENTER);
			}
			g.drawImage(imgChamhoi, xScroll + indexBag[0].getWidth() / 2 - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 5, 0);
			// The question-mark icon opens the tab description and closes any item popup, so only
			// one popup shows at a time.
			if (GameCanvas.isPointerHoldIn(xScroll + indexBag[0].getWidth() / 2 - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 5, imgChamhoi.getWidth(), imgChamhoi.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick)
			{
				isItemInfo = false;
				isShowInfo = true;
				GameCanvas.clearAllPointerEvent();
			}
			// Both popups share one box above the lists and return early unless their flag is set.
			paintShowInfo(g, xScroll + indexBag[0].getWidth() / 2 - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 25, bgSize.getWidth() / 2, bgSize.getHeight() - 30);
			paintItemDetails(g, xScroll + indexBag[0].getWidth() / 2 - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 25, bgSize.getWidth() / 2, bgSize.getHeight() - 30);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Draws a boxed popup for itemDetails with its icon, name, star rows, quantity, options and
	/// wrapped description. It calls GameCanvas.panel.addItemDetail every frame and reads the
	/// panel's ChatPopup only for its star counts.
	/// </summary>
	private void paintItemDetails(mGraphics g, int x, int y, int w, int h)
	{
		try
		{
			if (!isItemInfo || itemDetails == null)
			{
				return;
			}
			int cmyInfo = ((scrollInfo != null) ? scrollInfo.cmy : 0);
			int cmxInfo = ((scrollInfo != null) ? scrollInfo.cmx : 0);
			g.setColor(0xFFFFFF);
			g.fillRect(x, y, w, h, 10);
			SmallImage.drawSmallImage(g, itemDetails.template.iconID, x + 3, y + 3, 0, 0);
			g.drawImage(imgX, x + w - 5 - imgX.getWidth(), y + 3, 0);
			if (GameCanvas.isPointerHoldIn(x + w - 5 - imgX.getWidth(), y + 3, imgX.getWidth(), imgX.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick)
			{
				isItemInfo = false;
				itemDetails = null;
				GameCanvas.clearAllPointerEvent();
			}
			mFont.tahoma_7b_blue.drawString(g, itemDetails.template.name, x + 32, y + 10, 0);
			g.setColor(Color.black);
			g.fillRect(x + 5, y + 35, w - 10, 2, 10);
			GameCanvas.panel.addItemDetail(itemDetails);
			ChatPopup cp = GameCanvas.panel.cp;
			if (cp.maxStarSlot > 0)
			{
				for (int i = 0; i < cp.maxStarSlot; i++)
				{
					g.drawImage(Panel.imgMaxStar, x + 10 + i * 10 + Panel.imgMaxStar.getWidth(), y + 23);
				}
			}
			if (cp.starSlot > 0)
			{
				for (int j = 0; j < cp.starSlot; j++)
				{
					g.drawImage(Panel.imgStar, x + 10 + j * 10 + Panel.imgStar.getWidth(), y + 23);
				}
			}
			// The text area is clipped below the header and shifted by scrollInfo's offsets. The
			// white thumb moves down by cmy pixels along the dark track.
			g.setClip(x + 5, y + 39, w - 10, h - 80);
			g.setColor(0);
			g.fillRect(x + w - 6, y + 40, 4, h - 80, 10);
			g.setColor(Color.white);
			g.fillRect(x + w - 6, y + 41 + cmyInfo, 2, 20, 10);
			g.translate(cmxInfo, -cmyInfo);
			if (itemDetails.quantity > 0)
			{
				mFont.tahoma_7b_red.drawString(g, "Số Lượng: " + itemDetails.quantity, x + 6, y + 41, 0);
			}
			// Options whose template id is 107 or 102 are not listed, and each listed option takes
			// 12 pixels. The divider and description appear only when the item has at least one
			// option.
			if (itemDetails.itemOption != null && itemDetails.itemOption.Length != 0)
			{
				int yLine = y + 53;
				for (int k = 0; k < itemDetails.itemOption.Length; k++)
				{
					if (itemDetails.itemOption[k].optionTemplate.id != 107 && itemDetails.itemOption[k].optionTemplate.id != 102)
					{
						mFont.tahoma_7b_green.drawString(g, itemDetails.itemOption[k].getOptionString(), x + 6, yLine, 0);
						yLine += 12;
					}
				}
				mFont.tahoma_7_grey.drawString(g, "-------", x + 6, yLine, 0);
				yLine += 12;
				List<string> list = BreakStringIntoLines(itemDetails.template.description, w - 12, mFont.tahoma_7_grey);
				int height = mFont.tahoma_7_grey.getHeight();
				for (int l = 0; l < list.Count; l++)
				{
					mFont.tahoma_7_grey.drawString(g, list[l], x + 6, yLine + l * height, 0);
				}
			}
			g.reset();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Greedy word wrap. Input is split on spaces, each word is split on line breaks, and pieces
	/// join the current line while the measured width fits. A break inside a word ends the line,
	/// and a word too wide on its own still gets a line. For example, "a b\nc" with room for "a b
	/// c" gives ["a b", "c"]. Null or empty input returns an empty list; a non-positive width or
	/// null font throws.
	/// </summary>
	private List<string> BreakStringIntoLines(string input, int maxWidth, mFont font)
	{
		if (string.IsNullOrEmpty(input))
		{
			return new List<string>();
		}
		if (maxWidth <= 0 || font == null)
		{
			throw new ArgumentException("Invalid maxWidth or font");
		}
		List<string> list = new List<string>();
		StringBuilder stringBuilder = new StringBuilder();
		string[] array = input.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string text in array)
		{
			string[] array2 = text.Split(new string[3] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
			for (int j = 0; j < array2.Length; j++)
			{
				string text2 = array2[j];
				// Only piece 0 of a word can need a joining space, because any later piece follows
				// a forced break that emptied the builder.
				string val = stringBuilder.Length == 0 ? text2 : stringBuilder + " " + text2;
				if (font.getWidth(val) <= maxWidth)
				{
					if (stringBuilder.Length > 0 && j == 0)
					{
						stringBuilder.Append(' ');
					}
					stringBuilder.Append(text2);
				}
				else
				{
					if (stringBuilder.Length > 0)
					{
						list.Add(stringBuilder.ToString().TrimEnd());
						stringBuilder.Clear();
					}
					stringBuilder.Append(text2);
				}
				// A line break between pieces flushes the current line, unless the builder is
				// already empty.
				if (j < array2.Length - 1 && stringBuilder.Length > 0)
				{
					list.Add(stringBuilder.ToString().TrimEnd());
					stringBuilder.Clear();
				}
			}
		}
		if (stringBuilder.Length > 0)
		{
			list.Add(stringBuilder.ToString().TrimEnd());
		}
		return list;
	}

	/// <summary>
	/// Draws the description popup for the current tab, wrapping infoTab to the box width less 12.
	/// A placeholder is shown when there is no data or the text is empty.
	/// </summary>
	private void paintShowInfo(mGraphics g, int x, int y, int w, int h)
	{
		try
		{
			if (!isShowInfo)
			{
				return;
			}
			g.setColor(0x221303, 1f);
			g.fillRect(x, y, w, h, 10);
			g.setColor(Color.white);
			g.fillRect(x + 1, y + 1, w - 2, h - 2, 10);
			g.drawImage(imgX, x + w - 5 - imgX.getWidth(), y + 3, 0);
			g.drawImage(imgLogoRuong, x + w / 2 - imgLogoRuong.getWidth() / 2, y + 3, 0);
			if (GameCanvas.isPointerHoldIn(x + w - 5 - imgX.getWidth(), y + 3, imgX.getWidth(), imgX.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick)
			{
				isShowInfo = false;
				GameCanvas.clearAllPointerEvent();
			}
			g.setClip(x, y, w, h);
			if (HasPhucLoiData() && PhucLoiList.arrPhucLoi[currIndex].infoTab.Length > 0)
			{
				List<string> list = BreakStringIntoLines(PhucLoiList.arrPhucLoi[currIndex].infoTab, w - 12, mFont.tahoma_7_grey);
				int height = mFont.tahoma_7_grey.getHeight();
				for (int i = 0; i < list.Count; i++)
				{
					mFont.tahoma_7_grey.drawString(g, list[i], x + 6, y + 10 + imgLogoRuong.getHeight() + i * height, 0);
				}
				g.reset();
			}
			else
			{
				mFont.tahoma_7b_dark.drawString(g, "Chưa có thông tin", x + w / 2, y + h / 2, mGraphics.VCENTER | mGraphics.HCENTER);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Draws the upgrade glow only for a fixed set of template types, and only when
	/// ModFunc.downImage is false. param serves both as the level and as the input to
	/// GetColor_Item_Upgrade.
	/// </summary>
	public void paintOptSlotItem(mGraphics g, int idOpt, int param, int x, int y, int w, int h)
	{
		if (ModFunc.downImage || (idOpt != 11 && idOpt != 5 && idOpt != 23 && idOpt != 24 && idOpt != 75 && idOpt != 72 && idOpt != 21))
		{
			return;
		}
		sbyte colorFrame = GetColor_Item_Upgrade(param);
		Panel.paintUpgradeEffect(x, y, w, h, param, colorFrame, g);
	}

	/// <summary>
	/// Maps an upgrade level to a frame colour code. Negative levels give 0, levels 0 to 9 give 4,
	/// 10 to 13 each have their own code, and 14 and above give 6. For example, 6 gives 4 and 12
	/// gives 3.
	/// </summary>
	public static sbyte GetColor_Item_Upgrade(int lv)
	{
		if (lv < 0)
		{
			return 0;
		}
		return lv switch
		{
			0 => 4, 
			1 => 4, 
			2 => 4, 
			3 => 4, 
			4 => 4, 
			5 => 4, 
			6 => 4, 
			7 => 4, 
			8 => 4, 
			9 => 4, 
			10 => 1, 
			11 => 5, 
			12 => 3, 
			13 => 2, 
			_ => 6, 
		};
	}

	/// <summary>
	/// Listener callback. Action 999 shows the window with popups and the selected item cleared and
	/// requests data through Service, but does not rebuild the scrolls itself. Action 1000 switches
	/// the shared panel to its main type and shows it.
	/// </summary>
	public void perform(int idAction, object p)
	{
		switch (idAction)
		{
		case 999:
			isShow = true;
			itemDetails = null;
			isItemInfo = false;
			isShowInfo = false;
			Service.gI().loadPhucLoi();
			break;
		case 1000:
			GameCanvas.panel.setTypeMain();
			GameCanvas.panel.show();
			break;
		}
	}
}
