using System;

/// <summary>
/// A scrolled area: its box on screen, its offsets cmx and cmy, and their limits. updateKey moves
/// the offsets and does not clamp them; the caller springs them back.
/// </summary>
public class Scroll
{
	public int cmx;
	public int cmy;
	public int cmxLim;
	public int cmyLim;
	public int xPos;
	public int yPos;
	public int width;
	public int height;
	public int ITEM_SIZE;
	public bool isVertical;
	private bool isDragging;
	private int pointerLastX;
	private int pointerLastY;

	/// <summary>
	/// Vertical: numItemOnRow items a row, rows of ITEM_SIZE. Horizontal: one row of nItem.
	/// </summary>
	public void setStyle(int nItem, int ITEM_SIZE, int xPos, int yPos, int width, int height, bool isVertical, int numItemOnRow)
	{
		this.ITEM_SIZE = ITEM_SIZE;
		this.xPos = xPos;
		this.yPos = yPos;
		this.width = width;
		this.height = height;
		this.isVertical = isVertical;
		if (isVertical)
		{
			cmyLim = Math.Max(0, (nItem + numItemOnRow - 1) / numItemOnRow * ITEM_SIZE - height);
		}
		else
		{
			cmxLim = Math.Max(0, nItem * ITEM_SIZE - width);
		}
	}

	public void clear()
	{
		cmx = 0;
		cmy = 0;
		cmxLim = 0;
		cmyLim = 0;
		isDragging = false;
	}

	/// <summary>
	/// Follows a pointer that was pressed inside the box, and moves one item for an arrow key held
	/// along the scroll.
	/// </summary>
	public ScrollResult updateKey()
	{
		ScrollResult result = new ScrollResult();
		if (GameCanvas.isPointerDown && GameCanvas.pxFirst >= xPos && GameCanvas.pxFirst <= xPos + width && GameCanvas.pyFirst >= yPos && GameCanvas.pyFirst <= yPos + height)
		{
			// The drag counts from where the press began, since the frames of the click moved nothing.
			if (!isDragging)
			{
				pointerLastX = GameCanvas.pxFirst;
				pointerLastY = GameCanvas.pyFirst;
				isDragging = true;
			}
			if (isVertical)
			{
				cmy += pointerLastY - GameCanvas.py;
			}
			else
			{
				cmx += pointerLastX - GameCanvas.px;
			}
			pointerLastX = GameCanvas.px;
			pointerLastY = GameCanvas.py;
			result.isDowning = true;
		}
		else
		{
			isDragging = false;
		}
		if (isVertical)
		{
			if (GameCanvas.keyHold[2])
			{
				cmy -= ITEM_SIZE;
			}
			if (GameCanvas.keyHold[8])
			{
				cmy += ITEM_SIZE;
			}
		}
		else
		{
			if (GameCanvas.keyHold[4])
			{
				cmx -= ITEM_SIZE;
			}
			if (GameCanvas.keyHold[6])
			{
				cmx += ITEM_SIZE;
			}
		}
		return result;
	}
}
