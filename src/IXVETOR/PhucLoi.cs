/*
 * Shows a rewards panel as a lazily created singleton. It draws category tabs, the player's
 * progress, one frame per reward tier with its item cells, and a claim or buy button per tier.
 * perform(999) opens the panel and asks the server for data. ReloadDataUI rebuilds the four scroll
 * areas from PhucLoiList.arrPhucLoi while keeping their offsets. update moves the scrolls every
 * frame. Paint draws everything and also handles clicks in the same pass: it switches currIndex,
 * opens the info and item-detail overlays, and sends claim or buy requests. currIndex, the overlay
 * flags and itemDetails are shared state that Paint, update and the Init methods all read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace IXVETOR
{
	/// <summary>
	/// All layout is computed from the loaded images, so the images must exist before the scrolls
	/// and Paint use their sizes.
	/// </summary>
	public class PhucLoi : IActionListener
	{
		private Image bgSize;
		private Image btnItem;
		private Image imgX;
		private Image imgChamhoi;
		private Image imgLogoRuong;
		private Image imgDaNhan;
		private Image imgDaMua;
		private Image imgKhungItem;
		/// <summary>
		/// Only instance handed out by gI; Cell.paint also reaches the button image through it.
		/// </summary>
		private static PhucLoi instance;
		/// <summary>
		/// Gates both update and Paint; when false the panel does no drawing and no scrolling.
		/// </summary>
		public bool isShow;
		/// <summary>
		/// scrollTab holds the category column, scrollList the tier frames, scrollBag the item
		/// cells (offset both across and down), and scrollInfo the item-detail text. Each is null
		/// when there is no data or when building it threw.
		/// </summary>
		private Scroll scrollBag, scrollInfo, scrollList, scrollTab;
		/// <summary>
		/// X and Y put the background at the canvas centre. W and H are the background size minus
		/// 10 and 20, and the Init methods derive their nested boxes from them.
		/// </summary>
		private int X, Y, W, H;
		/// <summary>
		/// Rebuilt for every tier on every frame; only the cell positions of the tier being painted
		/// are kept.
		/// </summary>
		private Cell[] cellsBag;
		/// <summary>
		/// Index 0 is the normal tab image and index 1 the selected one. Index 0's size also sets
		/// the tab column width and the tab pitch.
		/// </summary>
		private Image[] indexBag = new Image[2];
		/// <summary>
		/// Paint draws index 0 when progress has reached a tier's max_count and index 1 otherwise;
		/// index 1 is also the base under the taken marks.
		/// </summary>
		private Image[] nutnhan = new Image[3];
		private Item itemDetails;
		/// <summary>
		/// isShowInfo shows the category info overlay. isItemInfo shows the item overlay and makes
		/// update move scrollInfo instead of the tab and tier scrolls.
		/// </summary>
		private bool isShowInfo, isItemInfo;
		private int numCol2;
		public int currIndex;
		public static int START;
		/// <summary>
		/// Item count of the widest tier in the current category; scrollBag gets this many columns.
		/// </summary>
		private int Length;

		/// <summary>
		/// The first call builds the panel and loads its images, so it must come after GameCanvas
		/// has its size and can load images.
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
		/// Runs once through gI, so the position is fixed from the canvas size at that moment.
		/// Example: an 800x480 canvas and a 400x300 background give X=200, Y=90, W=390, H=280.
		/// </summary>
		public PhucLoi()
		{	
			if (bgSize == null)
			{
				bgSize = GameCanvas.loadImage("/phucloi2/backbg.png");
			}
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
		/// Called every frame. scrollBag always moves; the tab and tier scrolls move only while no
		/// item detail is open, because otherwise the drag belongs to scrollInfo.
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
		/// The vertical offset wins whenever cmyLim is above 0; cmx moves only for a scroll with no
		/// vertical range. Nothing moves on the frame of a click, so the click goes to the buttons
		/// instead.
		/// </summary>
		public void updateScroll(Scroll sc)
		{
			if (sc != null && sc.cmyLim > 0 && !GameCanvas.isPointerClick)
			{
				ScrollResult sr = sc.updateKey();
				// When released past the top, the overshoot halves each frame: cmy -10 becomes -5,
				// then -3.
				if (sc.cmy < 0 && !sr.isDowning)
				{
					sc.cmy -= sc.cmy / 2;
				}
				else if (sc.cmy > sc.cmyLim && !sr.isDowning)
				{
					sc.cmy -= (sc.cmy - sc.cmyLim + 6) / 2;
				}
				// While the scroll is being dragged, the pointer-move flag is cleared so other
				// handlers don't treat the drag as their own.
				if (sr.isDowning)
				{
					GameCanvas.isPointerMove = false;
				}
				GameCanvas.clearKeyHold();
			}
			else if (sc != null && sc.cmxLim > 0 && !GameCanvas.isPointerClick)
			{
				ScrollResult sr = sc.updateKey();
				if (sc.cmx < 0 && !sr.isDowning)
				{
					sc.cmx -= sc.cmx / 2;
				}
				else if (sc.cmx > sc.cmxLim && !sr.isDowning)
				{
					sc.cmx -= (sc.cmx - sc.cmxLim + 6) / 2;
				}
				if (sr.isDowning)
				{
					GameCanvas.isPointerMove = false;
				}
				GameCanvas.clearKeyHold();
			}
		}

		/// <summary>
		/// Null or empty means there is nothing to show yet; Paint then draws only the loading
		/// text.
		/// </summary>
		private bool HasPhucLoiData()
		{
			return PhucLoiList.arrPhucLoi != null && PhucLoiList.arrPhucLoi.Length > 0;
		}

		/// <summary>
		/// Uses the same rule as FindFirstVisibleTab, EnsureCurrentIndex and Paint's tab loop: an
		/// entry counts only if it is non-null with action 1 or more. The four must agree, or the
		/// tab scroll size won't match the tabs drawn.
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
		/// Returns an array index, not a position among the visible tabs. It returns 0 when nothing
		/// is visible, even if slot 0 is null or hidden.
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
		/// Example: for [null, {action 0}, {action 2}] with currIndex 5, the index is out of range,
		/// so it becomes 2. If no entry is visible it ends at 0, which callers index without
		/// another check.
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
		/// The offsets are read before the scrolls are rebuilt, then clamped to the new limits.
		/// Example: a tier offset of 150 with a new cmyLim of 80 becomes 80. A tab switch passes
		/// false so the new category starts at the top.
		/// </summary>
		public void ReloadDataUI(bool keepPos = true)
		{
			EnsureCurrentIndex();

			int oldTabY = scrollTab != null ? scrollTab.cmy : 0;
			int oldListY = scrollList != null ? scrollList.cmy : 0;
			int oldBagY = scrollBag != null ? scrollBag.cmy : 0;
			int oldBagX = scrollBag != null ? scrollBag.cmx : 0;
			int oldInfoY = scrollInfo != null ? scrollInfo.cmy : 0;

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
		/// The column pitch (button width + 5) and the origin xScroll + wScroll + 15 match Paint's
		/// item cell positions, so scrolling and hit tests line up with what is drawn.
		/// </summary>
		private void InitScroll()
		{
			try
			{
				EnsureCurrentIndex();

				if (!HasPhucLoiData() || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates == null || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length <= 0)
				{
					scrollBag = null;
					return;
				}

				// The widest tier decides the horizontal range; narrower tiers just leave empty
				// space at the end.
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

				int xScroll = X + 23;
				int yScroll = Y + 60;
				int wScroll = indexBag[0].getWidth() + 2;
				int xResultScroll = xScroll + wScroll + 15;
				int yResultScroll = yScroll + 15;
				int wResultScroll = imgKhungItem.getWidth() - imgDaNhan.getWidth() * 2 + btnItem.getWidth();
				// Same height as Paint's hScroll, so the scrolled area fits the tier column.
				int hResultScroll = bgSize.getHeight() - yScroll + Y - (imgKhungItem.getHeight() / 2);

				scrollBag = new Scroll();
				// The only setStyle call here that passes false, while Init List, Tab and Info
				// pass true. update's horizontal branch moves cmx only when cmyLim is 0.
				scrollBag.setStyle(Length, btnItem.getWidth() + 5, xResultScroll, yResultScroll - (btnItem.getHeight() / 2), wResultScroll, hResultScroll, false, Length);
				GameCanvas.clearAllPointerEvent();
			}
			catch
			{
				scrollBag = null;
			}
		}

		/// <summary>
		/// Repeats the panel's nested box offsets to find the detail area. The style is set only
		/// when itemDetails has options; otherwise scrollInfo stays a freshly cleared Scroll. Paint
		/// calls this when an item cell is clicked, and ReloadDataUI calls it on every rebuild.
		/// </summary>
		private void InitScrollInfo()
		{
			try
			{
				int xInfo = X + 1;
				int yInfo = Y;
				int wInfo = W - 2;
				int hInfo = H - 2;

				int xInfo1 = xInfo + 2;
				int yInfo1 = yInfo + 2;
				int wInfo1 = wInfo - 4;
				int hInfo1 = hInfo - 1;

				int xInfo2 = xInfo1 + 2;
				int yInfo2 = yInfo1;
				int wInfo2 = wInfo1 - 4;
				int hInfo2 = hInfo1 - 4;

				int xInfo3 = xInfo2 + 3;
				int yInfo3 = yInfo2 + 2;
				int wInfo3 = wInfo2 - 4;
				int hInfo3 = hInfo2 - 4;

				int xInfo4 = xInfo3 + 4;
				int yInfo4 = yInfo3 + 25;
				int wInfo4 = wInfo3 - 8;
				int hInfo4 = hInfo3 - 30;

				int xInfo5 = xInfo4 + 1;
				int yInfo5 = yInfo4 + 1;
				int wInfo5 = wInfo4 - 2;
				int hInfo5 = hInfo4 - 2;

				int xInfo6 = xInfo5 + 4;
				int yInfo6 = yInfo5 + 8;
				int wInfo6 = wInfo5 / 2 + 2;
				int hInfo6 = hInfo5 - 16;

				GameCanvas.clearAllPointerEvent();
				scrollInfo = new Scroll();
				scrollInfo.clear();

				if (itemDetails != null && itemDetails.itemOption != null)
				{
					// Uses the same wrapping as paintItemDetails, so the line count matches the
					// description lines drawn. The range is in paintItemDetails' 12-pixel rows: the
					// quantity, the options, the divider, then the description lines.
					List<string> descriptionLines = BreakStringIntoLines(itemDetails.template.description, bgSize.getWidth() / 2 - 12, mFont.tahoma_7_grey);
					scrollInfo.setStyle(itemDetails.itemOption.Length + 2 + (descriptionLines.Count * mFont.tahoma_7_grey.getHeight() + 11) / 12, 12, xInfo6 + 5, yInfo6 + 40, (wInfo6 - 10) / 2, hInfo6 - 80, true, 1);
				}
			}
			catch
			{
				scrollInfo = null;
			}
		}

		/// <summary>
		/// One row per tier, with a row pitch of frame height + 5, the same pitch Paint uses to
		/// draw the frames.
		/// </summary>
		private void InitScrollList()
		{
			try
			{
				EnsureCurrentIndex();

				if (!HasPhucLoiData() || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates == null || PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length <= 0)
				{
					scrollList = null;
					return;
				}

				int xInfo = X + 1;
				int yInfo = Y;
				int wInfo = W - 2;
				int hInfo = H - 2;

				int xInfo1 = xInfo + 2;
				int yInfo1 = yInfo + 2;
				int wInfo1 = wInfo - 4;
				int hInfo1 = hInfo - 1;

				int xInfo2 = xInfo1 + 2;
				int yInfo2 = yInfo1;
				int wInfo2 = wInfo1 - 4;
				int hInfo2 = hInfo1 - 4;

				int xInfo3 = xInfo2 + 3;
				int yInfo3 = yInfo2 + 2;
				int wInfo3 = wInfo2 - 4;
				int hInfo3 = hInfo2 - 4;

				int xInfo4 = xInfo3 + 4;
				int yInfo4 = yInfo3 + 25;
				int wInfo4 = wInfo3 - 8;
				int hInfo4 = hInfo3 - 30;

				int xInfo5 = xInfo4 + 1;
				int yInfo5 = yInfo4 + 1;
				int wInfo5 = wInfo4 - 2;
				int hInfo5 = hInfo4 - 2;

				int xInfo6 = xInfo5 + 4;
				int yInfo6 = yInfo5 + 8;
				int wInfo6 = wInfo5 / 2 + 2;
				int hInfo6 = hInfo5 - 16;

				int xInfo7 = wInfo6 - 16 - btnItem.getWidth() * 2;
				int yInfo7 = hInfo6 - 20;

				int xInfo9 = indexBag[0].getWidth() + 2;
				int xInfo10 = xInfo6 + xInfo9 + 10;
				int yInfo10 = yInfo6 + 5;
				int hInfo8 = wInfo5 - xInfo9 - 26;

				scrollList = new Scroll();
				scrollList.setStyle(PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length, (imgKhungItem.getHeight() + 5) * PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length, xInfo10, yInfo10 - (btnItem.getHeight() / 2), hInfo8 - xInfo7 - (btnItem.getWidth() * 2), yInfo7, true, PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length);
				GameCanvas.clearAllPointerEvent();
			}
			catch
			{
				scrollList = null;
			}
		}

		/// <summary>
		/// Counts only visible categories, so hidden entries add no scroll range. The viewport is
		/// eight tab heights plus 3 pixels each.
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

				int xInfo = X + 1;
				int yInfo = Y;
				int wInfo = W - 2;
				int hInfo = H - 2;

				int xInfo1 = xInfo + 2;
				int yInfo1 = yInfo + 2;
				int wInfo1 = wInfo - 4;
				int hInfo1 = hInfo - 1;

				int xInfo2 = xInfo1 + 2;
				int yInfo2 = yInfo1;
				int wInfo2 = wInfo1 - 4;
				int hInfo2 = hInfo1 - 4;

				int xInfo3 = xInfo2 + 3;
				int yInfo3 = yInfo2 + 2;
				int wInfo3 = wInfo2 - 4;
				int hInfo3 = hInfo2 - 4;

				int xInfo4 = xInfo3 + 4;
				int yInfo4 = yInfo3 + 25;
				int wInfo4 = wInfo3 - 8;
				int hInfo4 = hInfo3 - 30;

				int xInfo5 = xInfo4 + 1;
				int yInfo5 = yInfo4 + 1;
				int wInfo5 = wInfo4 - 2;
				int hInfo5 = hInfo4 - 2;

				int xInfo6 = xInfo5 + 4;
				int yInfo6 = yInfo5 + 8;

				scrollTab = new Scroll();
				scrollTab.setStyle(visibleTabCount, (indexBag[0].getHeight() + 2) * visibleTabCount, xInfo6, yInfo6 - (indexBag[0].getHeight() / 2), indexBag[0].getWidth(), (indexBag[0].getHeight() + 3) * 8, true, visibleTabCount);
				GameCanvas.clearAllPointerEvent();
			}
			catch
			{
				scrollTab = null;
			}
		}

		/// <summary>
		/// Drawing and input share this pass. Hit tests use screen coordinates, so each one
		/// subtracts the scroll offset that the drawing applied through translate. Any exception
		/// ends the frame's drawing early with nothing logged.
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
				int yClose = y + (imgX.getWidth() / 2);
				g.drawImage(imgX, xClose, yClose, 0);

				// Closing also clears both overlays and the selected item, so the next opening
				// starts with no overlay.
				if ((GameCanvas.isPointerHoldIn(xClose, yClose, imgX.getWidth(), imgX.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick))
				{
					itemDetails = null;
					isItemInfo = false;
					isShowInfo = false;
					isShow = false;
					GameCanvas.clearAllPointerEvent();
				}

				// Returns before any code that indexes arrPhucLoi with currIndex.
				if (!HasPhucLoiData())
				{
					mFont.tahoma_7b_dark.drawString(g, "Đang tải dữ liệu...", X + bgSize.getWidth() / 2, Y + bgSize.getHeight() / 2, mGraphics.VCENTER | mGraphics.HCENTER);
					return;
				}

				// The data can change between frames, so the index is checked again before use.
				EnsureCurrentIndex();

				int cmytScroll = scrollTab != null ? scrollTab.cmy : 0;
				int cmylsScroll = scrollList != null ? scrollList.cmy : 0;
				int cmxScroll = scrollBag != null ? scrollBag.cmx : 0;
				int cmyScroll = scrollBag != null ? scrollBag.cmy : 0;

				int xScroll = X + 23;
				int yScroll = Y + 60;
				int wScroll = indexBag[0].getWidth() + 2;
				int hScroll = bgSize.getHeight() - yScroll + Y - (imgKhungItem.getHeight() / 2);

				g.reset();
				int xbag, ybag, wbag, xProgress, xListx1, yListx1, wListx, hListx;
				// A click inside an open overlay is the overlay's, not the tab's or cell's beneath it.
				bool isInOverlay = (isItemInfo || isShowInfo) && GameCanvas.isPointerHoldIn(xScroll + (indexBag[0].getWidth() / 2) - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 25, bgSize.getWidth() / 2, bgSize.getHeight() - 30);
				// visibleTabIndex sets the drawing slot, so hidden entries leave no gap. currIndex
				// keeps the array index i2.
				if (GetVisibleTabCount() > 0)
				{
					int visibleTabIndex = 0;
					for (int i2 = 0; i2 < PhucLoiList.arrPhucLoi.Length; i2++)
					{
						if (PhucLoiList.arrPhucLoi[i2] == null || PhucLoiList.arrPhucLoi[i2].action < 1)
						{
							continue;
						}

						g.setClip(xScroll, yScroll, wScroll, hScroll);
						g.translate(0, -cmytScroll);
						g.drawImage(currIndex == i2 ? indexBag[1] : indexBag[0], xScroll, yScroll + ((indexBag[0].getHeight() + 2) * visibleTabIndex));
						mFont.tahoma_7b_dark.drawString(g, PhucLoiList.arrPhucLoi[i2].TabName, (xScroll) + (indexBag[0].getWidth() / 2), (yScroll) + 5 + ((indexBag[0].getHeight() + 2) * visibleTabIndex), mGraphics.VCENTER | mGraphics.HCENTER);

						// The second test against the whole tab viewport stops a tab that is
						// scrolled out of the clip from taking clicks.
						if ((GameCanvas.isPointerHoldIn(xScroll, (yScroll) + ((indexBag[0].getHeight() + 2) * visibleTabIndex) - cmytScroll, indexBag[0].getWidth(), indexBag[0].getHeight()) && GameCanvas.isPointerHoldIn(xScroll, yScroll, wScroll, hScroll)) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick && !isInOverlay)
						{
							// Clicking the tab that is already selected only consumes the click. A
							// new tab drops the open item and rebuilds the scrolls from the top.
							if (currIndex != i2)
							{
								currIndex = i2;
								itemDetails = null;
								isItemInfo = false;
								isShowInfo = false;
								ReloadDataUI(false);
							}
							GameCanvas.clearAllPointerEvent();

						}
						visibleTabIndex++;
						g.reset();
					}
				}
				else
				{
					mFont.tahoma_7b_dark.drawString(g, "Chưa có thông tin", xScroll + (indexBag[0].getHeight() / 2), (yScroll) + 10, mGraphics.VCENTER | mGraphics.HCENTER);
				}

				g.reset();
				xProgress = xScroll + wScroll + 10 + (imgKhungItem.getWidth() / 2);
				yListx1 = yScroll - mFont.tahoma_7b_dark.getHeight() - 7;

				// Only the label differs for action 2. Both show count_phucloi at the category's
				// array index, formatted by getMoneys, followed by the category's tichLuy text.
				if (PhucLoiList.arrPhucLoi[currIndex].action == 2)
				{
					mFont.tahoma_7b_red.drawString(g, "Tổng : " + NinjaUtil.getMoneys(Char.myCharz().count_phucloi[currIndex]) + " " + PhucLoiList.arrPhucLoi[currIndex].tichLuy, xProgress, yListx1, mGraphics.VCENTER | mGraphics.HCENTER);
				}
				else
				{
					mFont.tahoma_7b_red.drawString(g, "Tích lũy: " + NinjaUtil.getMoneys(Char.myCharz().count_phucloi[currIndex]) + " " + PhucLoiList.arrPhucLoi[currIndex].tichLuy, xProgress, yListx1, mGraphics.VCENTER | mGraphics.HCENTER);
				}

				xListx1 = xScroll + wScroll + 10;
				yListx1 = yScroll;
				wListx = imgKhungItem.getWidth();
				hListx = bgSize.getHeight() - yScroll + Y - (imgKhungItem.getHeight() / 2);

				if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates != null && PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length > 0 && PhucLoiList.arrPhucLoi[currIndex].action >= 1)
				{
					// Frames are drawn in their own pass, before any items, so the cells and
					// buttons sit on top of them.
					for (int i1 = 0; i1 < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; i1++)
					{
						g.setClip(xListx1, yListx1, wListx, hListx);
						g.translate(0, -cmylsScroll);
						g.drawImage(imgKhungItem, xListx1, yListx1 + ((imgKhungItem.getHeight() + 5) * (i1)));
						g.reset();
					}

					xbag = xScroll + wScroll + 15;
					ybag = yScroll + 15;
					wbag = imgKhungItem.getWidth() - imgDaNhan.getWidth() * 2 + btnItem.getWidth();
					// The clip width wbag stops short of the button column, so item cells
					// scrolled sideways never cover the buttons.
					for (int i = 0; i < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; i++)
					{
						if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i] != null)
						{
							if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].arrItemPhucLoi != null)
							{
								numCol2 = PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].arrItemPhucLoi.Length;
								g.setClip(xListx1, yListx1, wbag, hListx);
								cellsBag = new Cell[numCol2];
								g.translate(0, -cmylsScroll);
								// The tier scroll and the item scroll both shift the cells
								// vertically, while only scrollBag shifts them horizontally.
								g.translate(-cmxScroll, -cmyScroll);
								for (int j = 0; j < numCol2; j++)
								{
									int xBag = xbag + j * (btnItem.getWidth() + 5);
									int yBag = ybag + ((imgKhungItem.getHeight() + 5) * (i));
									cellsBag[j] = new Cell(xBag, yBag);
									cellsBag[j].paint(g);

									Item[] arrItemPhucLoi = PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].arrItemPhucLoi;
									if (arrItemPhucLoi != null && j < arrItemPhucLoi.Length && arrItemPhucLoi[j] != null)
									{
										int iconID = arrItemPhucLoi[j].template.iconID;
										if (iconID >= 0 && SmallImage.imgNew != null && iconID < SmallImage.imgNew.Length)
										{
											SmallImage.drawSmallImage(g, iconID, xBag + btnItem.getWidth() / 2, yBag + btnItem.getHeight() / 2, 0, mGraphics.VCENTER | mGraphics.HCENTER);
										}
										mFont.tahoma_7_yellow.drawString(g, "" + arrItemPhucLoi[j].quantity, xBag + btnItem.getWidth() / 2 + 2, yBag + btnItem.getHeight() / 2 + 2, mGraphics.VCENTER | mGraphics.HCENTER, mFont.tahoma_7b_dark);
										paintOptSlotItem(g, arrItemPhucLoi[j].template.type, 6, xBag, yBag, btnItem.getWidth(), btnItem.getHeight());

										// Opening a cell stores that item and builds scrollInfo at
										// once, so the detail overlay can scroll on the next
										// update.
										if (GameCanvas.isPointerHoldIn(cellsBag[j].x - cmxScroll, cellsBag[j].y - cmylsScroll, btnItem.getWidth(), btnItem.getHeight()) && GameCanvas.isPointerHoldIn(xListx1, yListx1, wbag, hListx) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick && !isInOverlay)
										{
											itemDetails = arrItemPhucLoi[j];
											isItemInfo = true;
											InitScrollInfo();
											GameCanvas.clearAllPointerEvent();
										}
									}
								}
								g.reset();
							}
						}
					}
					g.reset();

					// Buttons sit at the right edge of each frame. The clickable column is two
					// taken-mark widths wide and as tall as the tier list.
					int wxArrResult = imgDaNhan.getWidth() * 2;
					int hxArrResult = hListx;
					int xxArrResult = xListx1 + imgKhungItem.getWidth() - imgDaNhan.getWidth() - 3;
					int yyArrResult = yScroll;
					for (int i = 0; i < PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates.Length; i++)
					{
						if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i] != null)
						{
							g.setClip(xListx1, yyArrResult, wListx, hxArrResult);
							g.translate(0, -cmylsScroll);
							mFont.tahoma_7b_white.drawString(g, PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].info, xbag, (ybag - mFont.tahoma_7b_white.getHeight() - 3) + ((imgKhungItem.getHeight() + 5) * (i)), 0);

							// For actions other than 2 and 3 the button reads as a claim.
							// active_phucloi is indexed by the tier's Id, not by its row, and a
							// nonzero value means taken.
							if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].active == 0 && PhucLoiList.arrPhucLoi[currIndex].action != 2 && PhucLoiList.arrPhucLoi[currIndex].action != 3)
							{
								if (Char.myCharz().active_phucloi[PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].Id] == 0)
								{
									// Example: progress 500 against max_count 300 selects
									// nutnhan[0]; progress 200 selects nutnhan[1].
									g.drawImage(Char.myCharz().count_phucloi[currIndex] >= PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].max_count ? nutnhan[0] : nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
									mFont.tahoma_7b_dark.drawString(g, "Nhận", xxArrResult + nutnhan[0].getWidth() / 2, (yyArrResult) + 15 + nutnhan[0].getHeight() / 3 + ((imgKhungItem.getHeight() + 5) * (i)), mGraphics.VCENTER | mGraphics.HCENTER);
								}
								else
								{
									g.drawImage(nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
									g.drawImage(imgDaNhan, xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
								}
							}
							else if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].active == 0 && PhucLoiList.arrPhucLoi[currIndex].action == 2)
							{
								// For action 2 the button reads as a buy, and a taken tier shows
								// imgDaMua instead of imgDaNhan.
								if (Char.myCharz().active_phucloi[PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].Id] == 0)
								{
									g.drawImage(Char.myCharz().count_phucloi[currIndex] >= PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].max_count ? nutnhan[0] : nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
									mFont.tahoma_7b_dark.drawString(g, "Mua", xxArrResult + nutnhan[0].getWidth() / 2, (yyArrResult) + 15 + nutnhan[1].getHeight() / 3 + ((imgKhungItem.getHeight() + 5) * (i)), mGraphics.VCENTER | mGraphics.HCENTER);
								}
								else
								{
									g.drawImage(nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
									g.drawImage(imgDaMua, xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
								}
							}
							else if (PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].active == 0 && PhucLoiList.arrPhucLoi[currIndex].action == 3)
							{
								if (Char.myCharz().active_phucloi[PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].Id] == 0)
								{
									g.drawImage(Char.myCharz().count_phucloi[currIndex] == PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].max_count ? nutnhan[0] : nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
									mFont.tahoma_7b_dark.drawString(g, "Mua", xxArrResult + nutnhan[0].getWidth() / 2, (yyArrResult) + 15 + nutnhan[0].getHeight() / 3 + ((imgKhungItem.getHeight() + 5) * (i)), mGraphics.VCENTER | mGraphics.HCENTER);
								}
								else
								{
									g.drawImage(nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
									g.drawImage(imgDaMua, xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
								}
							}
							else
							{
								// A tier whose active value is nonzero always gets a buy button
								// with no taken mark.
								g.drawImage(Char.myCharz().count_phucloi[currIndex] >= PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].max_count ? nutnhan[0] : nutnhan[1], xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)));
								mFont.tahoma_7b_dark.drawString(g, "Mua", xxArrResult + nutnhan[0].getWidth() / 2, (yyArrResult) + 15 + nutnhan[0].getHeight() / 3 + ((imgKhungItem.getHeight() + 5) * (i)), mGraphics.VCENTER | mGraphics.HCENTER);
							}

							// Any click on the button sends the tier Id, whatever its progress or
							// taken state. The panel never changes active_phucloi itself; the
							// taken marks change only when that data does.
							if (GameCanvas.isPointerHoldIn(xxArrResult, (yyArrResult) + 15 + ((imgKhungItem.getHeight() + 5) * (i)) - cmylsScroll, nutnhan[0].getWidth(), nutnhan[0].getHeight()) && GameCanvas.isPointerClick && GameCanvas.isPointerJustRelease && GameCanvas.isPointerHoldIn(xxArrResult, yyArrResult, wxArrResult, hxArrResult))
							{
								Service.gI().ActivePhucLoi(PhucLoiList.arrPhucLoi[currIndex].arrPhucLoiTemplates[i].Id);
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

				// The info icon opens the category info overlay and closes any item detail.
				g.drawImage(imgChamhoi, xScroll + (indexBag[0].getWidth() / 2) - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 5, 0);
				if (GameCanvas.isPointerHoldIn(xScroll + (indexBag[0].getWidth() / 2) - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 5, imgChamhoi.getWidth(), imgChamhoi.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick)
				{
					isItemInfo = false;
					isShowInfo = true;
					GameCanvas.clearAllPointerEvent();
				}

				// Both overlays are painted last so they lie over the panel, and they share the
				// same box.
				paintShowInfo(g, xScroll + (indexBag[0].getWidth() / 2) - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 25, bgSize.getWidth() / 2, bgSize.getHeight() - 30);
				paintItemDetails(g, xScroll + (indexBag[0].getWidth() / 2) - imgChamhoi.getWidth() / 2, yScroll - imgChamhoi.getHeight() - 25, bgSize.getWidth() / 2, bgSize.getHeight() - 30);

			}
			catch
			{
			}
		}

		/// <summary>
		/// Uses GameCanvas.panel.cp for the star rows after giving the item to addItemDetail.
		/// Option lines and the description scroll with scrollInfo inside the clip below the
		/// header.
		/// </summary>
		private void paintItemDetails(mGraphics g, int x, int y, int w, int h)
		{
			try
			{
				if (!isItemInfo || itemDetails == null)
				{
					return;
				}

				int cmyInfo = (scrollInfo != null) ? scrollInfo.cmy : 0;
				int cmxInfo = (scrollInfo != null) ? scrollInfo.cmx : 0;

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
					for (int i5 = 0; i5 < cp.maxStarSlot; i5++)
					{
						g.drawImage(Panel.imgMaxStar, x + 10 + i5 * 10 + Panel.imgMaxStar.getWidth(), y + 23);
					}
				}
				if (cp.starSlot > 0)
				{
					for (int i6 = 0; i6 < cp.starSlot; i6++)
					{
						g.drawImage(Panel.imgStar, x + 10 + i6 * 10 + Panel.imgStar.getWidth(), y + 23);
					}
				}
				g.setClip(x + 5, y + 39, w - 10, h - 80);
				g.setColor(0);
				g.fillRect(x + w - 6, y + 40, 4, h - 80, 10);
				g.setColor(Color.white);
				// The white thumb moves down one pixel for each pixel of cmy.
				g.fillRect(x + w - 6, y + 41 + cmyInfo, 2, 20, 10);
				g.translate(cmxInfo, -cmyInfo);
				// Quantity is shown only when above zero.
				if (itemDetails.quantity > 0)
				{
					mFont.tahoma_7b_red.drawString(g, "Số Lượng: " + itemDetails.quantity, x + 6, y + 41, 0);
				}

				if (itemDetails.itemOption != null && itemDetails.itemOption.Length != 0)
				{
					int yLine = y + 53;
					for (int j = 0; j < itemDetails.itemOption.Length; j++)
					{
						// Options with ids 107 and 102 are not listed.
						if (itemDetails.itemOption[j].optionTemplate.id != 107 && itemDetails.itemOption[j].optionTemplate.id != 102)
						{
							mFont.tahoma_7b_green.drawString(g, itemDetails.itemOption[j].getOptionString(), x + 6, yLine, 0);
							yLine += 12;
						}
					}
					mFont.tahoma_7_grey.drawString(g, "-------", x + 6, yLine, 0);
					yLine += 12;
					List<string> descriptionLines = BreakStringIntoLines(itemDetails.template.description, w - 12, mFont.tahoma_7_grey);
					int lineHeight = mFont.tahoma_7_grey.getHeight();
					for (int i = 0; i < descriptionLines.Count; i++)
					{
						mFont.tahoma_7_grey.drawString(g, descriptionLines[i], x + 6, yLine + (i * lineHeight), 0);
					}
				}
				g.reset();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Wraps words to maxWidth as measured by font. The text is split on spaces first, then
		/// each word on line breaks, so a break inside a word ends the current line. A word wider
		/// than maxWidth is never split and gets a line to itself. Example: "ab\ncd ef" gives "ab",
		/// then "cd ef" if that fits.
		/// </summary>
		private List<string> BreakStringIntoLines(string input, int maxWidth, mFont font)
		{
			if (string.IsNullOrEmpty(input))
			{
				return new List<string>();
			}

			// Throws on a bad width. Every caller here runs inside a try block that swallows
			// exceptions.
			if (maxWidth <= 0 || font == null)
			{
				throw new System.ArgumentException("Invalid maxWidth or font");
			}

			List<string> lines = new List<string>();
			StringBuilder currentLine = new StringBuilder();

			string[] paragraphs = input.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string paragraph in paragraphs)
			{
				string[] subLines = paragraph.Split(new[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None);
				for (int i = 0; i < subLines.Length; i++)
				{
					string segment = subLines[i];
					string combinedText = currentLine.Length > 0 ? currentLine + " " + segment : segment;
					if (font.getWidth(combinedText) <= maxWidth)
					{
						// The space goes in only before the first part of a word. A later part
						// follows a line break that has already emptied the line.
						if (currentLine.Length > 0 && i == 0)
						{
							currentLine.Append(' ');
						}
						currentLine.Append(segment);
					}
					else
					{
						if (currentLine.Length > 0)
						{
							lines.Add(currentLine.ToString().TrimEnd());
							currentLine.Clear();
						}
						currentLine.Append(segment);
					}

					// Every part except a word's last part ends its line here, which carries out
					// the line break.
					if (i < subLines.Length - 1 && currentLine.Length > 0)
					{
						lines.Add(currentLine.ToString().TrimEnd());
						currentLine.Clear();
					}
				}
			}

			if (currentLine.Length > 0)
			{
				lines.Add(currentLine.ToString().TrimEnd());
			}

			return lines;
		}

		/// <summary>
		/// Shows the current category's infoTab text wrapped under the logo. Its close button hides
		/// only this overlay.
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
				if ((GameCanvas.isPointerHoldIn(x + w - 5 - imgX.getWidth(), y + 3, imgX.getWidth(), imgX.getHeight()) && GameCanvas.isPointerJustRelease && GameCanvas.isPointerClick))
				{
					isShowInfo = false;
					GameCanvas.clearAllPointerEvent();
				}
				g.setClip(x, y, w, h);
				// A null infoTab throws here, and the catch then skips the rest of the overlay.
				if (HasPhucLoiData() && PhucLoiList.arrPhucLoi[currIndex].infoTab.Length > 0)
				{
					List<string> descriptionLines = BreakStringIntoLines(PhucLoiList.arrPhucLoi[currIndex].infoTab, w - 12, mFont.tahoma_7_grey);
					int lineHeight = mFont.tahoma_7_grey.getHeight();
					for (int i = 0; i < descriptionLines.Count; i++)
					{
						mFont.tahoma_7_grey.drawString(g, descriptionLines[i], x + 6, y + 10 + imgLogoRuong.getHeight() + i * lineHeight, 0);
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
		/// Draws nothing while ModFunc.downImage is set or when the item type is not one of the
		/// listed ids. Paint always passes 6, which GetColor_Item_Upgrade maps to 4.
		/// </summary>
		public void paintOptSlotItem(mGraphics g, int idOpt, int param, int x, int y, int w, int h)
		{
			if (ModFunc.downImage)
			{
				return;
			}
			if (idOpt != 11 && idOpt != 5 && idOpt != 23 && idOpt != 24 && idOpt != 75 && idOpt != 72 && idOpt != 21)
			{
				return;
			}
			sbyte color = GetColor_Item_Upgrade(param);
			Panel.paintUpgradeEffect(x, y, w, h, param, color, g);
		}

		/// <summary>
		/// Levels below 0 map to 0, levels 0 to 9 to 4, levels 10 to 13 to 1, 5, 3 and 2 in that
		/// order, and anything above 13 to 6. Example: level 12 returns 3.
		/// </summary>
		public static sbyte GetColor_Item_Upgrade(int lv)
		{
			if (lv < 0)
			{
				return 0;
			}
			switch (lv)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					return 4;
				case 10:
					return 1;
				case 11:
					return 5;
				case 12:
					return 3;
				case 13:
					return 2;
				default:
					return 6;
			}
		}

		/// <summary>
		/// Action 999 shows the panel with both overlays closed and requests the data. Paint shows
		/// the loading text until arrPhucLoi is filled. Action 1000 switches GameCanvas.panel to
		/// its main type and shows it.
		/// </summary>
		public void perform(int idAction, object p)
		{
			if (idAction == 999)
			{
				isShow = true;
				itemDetails = null;
				isItemInfo = false;
				isShowInfo = false;
				Service.gI().loadPhucLoi();
				return;
			}
			if (idAction == 1000)
			{
				GameCanvas.panel.setTypeMain();
				GameCanvas.panel.show();
			}
		}

		/// <summary>
		/// Holds one cell's position before scrolling; Paint's hit test subtracts the scroll
		/// offsets from it. paint draws the shared button image through gI, which creates the
		/// singleton if it doesn't exist yet.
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
	}
}
