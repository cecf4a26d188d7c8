/*
 * Per-axis inclusive integer bounds for 2D integer vectors, supporting random draws, truncated
 * interpolation and extents. It converts implicitly to a freshly drawn Vector2Int.
 */
using UnityEngine;

namespace AlsaZo {
	[System.Serializable]
	public class Vector2IntRange {
		public int xMin = 0;
		public int xMax = 2;
		public int yMin = 0;
		public int yMax = 2;

		public Vector2IntRange(int xMin,int xMax,int yMin,int yMax){
			this.xMin = xMin;
			this.xMax = xMax;
			this.yMin = yMin;
			this.yMax = yMax;
		}

		public Vector2IntRange(){
		}

		
		/// <summary>
		/// Each axis is drawn separately, with its max raised by 1 because the int Random.Range
		/// excludes its upper bound; the defaults give x and y each in 0..2.
		/// </summary>
		public Vector2Int GetRandom() {
			return new Vector2Int(
							Random.Range(xMin,xMax+1),
							Random.Range(yMin,yMax+1)
							);
		}
	    public Vector2Int GetMin()
	    {
	        return new Vector2Int(xMin, yMin);
	    }

	    public Vector2Int GetMax()
	    {
	        return new Vector2Int(xMax, yMax);
	    }
	    public Vector2Int GetLerped(float t)
	    {
	        return new Vector2Int(
	            (int)Mathf.Lerp(xMin, xMax, t),
	            (int)Mathf.Lerp(yMin, yMax, t)
	            );
	    }
	    public Vector2Int GetRange()
	    {
	        // Gives max minus min per axis, so the defaults return (2, 2) although each axis has
	        // three possible values.
	        return new Vector2Int(xMax - xMin, yMax - yMin);
	    }

	    public static implicit operator Vector2Int(Vector2IntRange a)
	    {
	        return a.GetRandom();
	    }
	}
}
