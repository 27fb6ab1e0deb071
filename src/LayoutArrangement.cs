/*
 * Computes screen rects for cards laid out in rows. GetCardPosition turns a flat card index into a
 * row and an index within that row, asks the row for its left edge, and sums the heights of the
 * rows above for the top. Indices beyond the total card count wrap back to the first row.
 * LayoutLocation pairs an index with flags and converts implicitly to that index.
 */
using UnityEngine;

[System.Serializable]
public class LayoutArrangement {
	public LayoutRow[] rows = new LayoutRow[0];

	public int rowPadding = 10;
	public int screenTopPadding = 30;

	public Rect GetCardPosition(int cardDex) {
		int row = GetRow(ref cardDex);
		return new Rect(rows[row].GetLeftPos(cardDex), GetTopPos(row), rows[row].cardSize.x, rows[row].cardSize.y);
	}


	int GetRow (ref int index) {
		int row = 0;

		// Example with rows of 8 and 4 cards: index 10 leaves row 0 as index 2 in row 1; index 13
		// passes both rows and wraps to row 0 as index 1.
		while (index >= rows[row % rows.Length].cardCount) {
			index -= rows[row % rows.Length].cardCount;
			row++;
		}

		return row % rows.Length;
	}

	int GetTopPos (int rowDex) {
		float height = screenTopPadding;

		for (int i = 0; i < rowDex; ++i) {
			height += rows[i].cardSize.y + rowPadding;
		}

		// rowPadding/2 is integer division, so an odd padding loses half a pixel.
		height += rowPadding/2;

		return (int)height;
	}
}

[System.Serializable]
public class LayoutRow {
	public Vector2 cardSize = Vector2.one*50;
	public int cardPadding = 10;
	public int screenSidePadding = 30;
	public int cardCount = 8;
	public CardAlignment alignment = CardAlignment.Center;

	public int GetLeftPos (int cardDex) {
		cardDex %= cardCount;

		float leftPos = 0;
		switch (alignment) {
		case CardAlignment.Center:
			leftPos = CalculateCenterPos(cardDex);
			break;
		case CardAlignment.Right:
			leftPos = CalculateRightPos(cardDex);
			break;
		default:
			leftPos = CalculateLeftPos(cardDex);
			break;
		}

		return (int)leftPos;
	}

	float CalculateLeftPos (int cardDex) {
		float leftPos = (cardSize.x + cardPadding)*cardDex;
		leftPos += cardPadding/2;

		return leftPos + screenSidePadding;
	}
	float CalculateCenterPos(int cardDex) {
		// Even indices go left of screen center and odd ones right, with sign -1 or +1. Example
		// with width 50, padding 10, screen width W: index 1 starts at W/2+5, index 2 at W/2-115.
		int cardNumFromMid = cardDex/2;
		int sign = cardDex%2*2-1;

		float leftPos = (cardSize.x + cardPadding)*cardNumFromMid*sign;
		leftPos += cardPadding/2*sign;

		leftPos += Screen.width/2;
		if (sign < 0)
			leftPos -= cardSize.x;

		// With an odd card count, every card shifts right by half a slot.
		if (cardCount%2 == 1)
			leftPos += (cardSize.x + cardPadding)/2;

		return leftPos;
	}
	float CalculateRightPos(int cardDex) {
		// Mirrors the left-aligned position across the screen, then subtracts the card width so
		// the rect lies inside.
		float leftPos = Screen.width - CalculateLeftPos(cardDex);
		leftPos -= cardSize.x;

		return leftPos;
	}
}

[System.Serializable]
public class LayoutLocation {
	public int index = -1;

	public bool isExtra = false;
	public bool matchFound = false;

	public LayoutLocation(int dex) {
		index = dex;
	}
	public LayoutLocation(int dex, bool extra) {
		index = dex;
		isExtra = extra;
	}

	public static implicit operator int(LayoutLocation l) {
		return l.index;
	}
}
