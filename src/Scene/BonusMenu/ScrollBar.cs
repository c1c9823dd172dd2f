/*
 * Sizes and positions a scroll-bar thumb Transform from an entry count, a page size and a track
 * height. The thumb's scale is its share of the track, and each one-entry step moves it down by a
 * fixed amount. topPos holds the index of the first visible entry, clamped between 0 and totalMax
 * minus pageMax. When the count fits in one page, the inspector position and scale are restored.
 */
using UnityEngine;

namespace Scene.BonusMenu
{
	public class ScrollBar
	{
		private Transform scrollBar;
		private float topPos, adjustPos, movePos;
		private float height = 210f;
		private float minSizeY = 16f;
		private float totalMax = 50f;
		private float pageMax = 5f;

		public ScrollBar(Transform scrollBar, int totalMax)
		{
			this.scrollBar = scrollBar;
			this.DefaultScale = this.scrollBar.localScale.y;
			this.DefaultPosition = this.scrollBar.localPosition.y;
			SetTotalMax(totalMax);
		}

		public ScrollBar(Transform scrollBar, int totalMax, float height, float minSizeY, float pageMax) 
		{
			this.scrollBar = scrollBar;
			this.DefaultScale = this.scrollBar.localScale.y;
			this.DefaultPosition = this.scrollBar.localPosition.y;
			this.totalMax = totalMax;
			this.height = height;
			this.minSizeY = minSizeY;
			this.pageMax = pageMax;
			SetTotalMax(totalMax);
		}
		
		private float DefaultScale { get; set; }
		
		private float DefaultPosition { get; set; }
		
		public bool CanMoveNext
		{
			// The bar is at its end once the first visible entry is the last full page.
			get { return !(topPos == totalMax - pageMax); }
		}
		
		public bool CanMovePrevious
		{
			
			get { return !(topPos == 0f); }
		}
		
		private void Generate()
		{
			// Example: height 210, page 5, total 10 gives a thumb of 105, a scale of 0.5,
			// adjustPos 52.5 and 21 per step. Top 0 places it at y 53, and top 5 at -52.
			float sizeY = height * pageMax / totalMax;
			sizeY = (int)(sizeY + 0.5f);
			if(sizeY < minSizeY)
			{
				sizeY = minSizeY;
			}
			scrollBar.LocalScaleY(sizeY / height);
			adjustPos = (height - sizeY) / 2f;
			movePos = (height - sizeY) / (totalMax - pageMax);
			SetTop(0f);
		}
		
		public void SetTotalMax(int max)
		{
			totalMax = max;
			// Counts that fit in one page skip Generate, so the scale is not recalculated.
			if(totalMax > pageMax)
			{
				Generate();
			}
		}
		
		public void SetTop(float top)
		{
			float minTop = 0;
			float maxTop = totalMax - pageMax;
			// Scrolling past either end stops at the end, so steps beyond it have no visible
			// effect.
			topPos = Mathf.Clamp(top, minTop, maxTop);
			float y = movePos * topPos;
			y = adjustPos - y;
			y = (int)(y + 0.5f);
			scrollBar.LocalPositionY(y);
			if(totalMax <= pageMax)
			{
				scrollBar.LocalPositionY(DefaultPosition);
				scrollBar.LocalScaleY(DefaultScale);
			}
		}
		
		public void ResetScrollBar()
		{
			scrollBar.LocalPositionY(DefaultPosition);
			scrollBar.LocalScaleY(DefaultScale);
		}
		
		public void MoveScrollBar(float index)
		{
			// Adds a signed step count, as ListManager does when it jumps to far indices.
			topPos = topPos + index;
			SetTop(topPos);
		}
		
		public void MoveNext()
		{
			SetTop(topPos += 1f);
		}
		
		public void MovePrevious()
		{
			SetTop(topPos -= 1f);
		}
	}
}
