/*
 * Per-axis inclusive integer bounds for 3D integer vectors, supporting random draws, truncated
 * interpolation and extents. It converts implicitly to a freshly drawn Vector3Int.
 */
using UnityEngine;

namespace AlsaZo {
	[System.Serializable]
	public class Vector3IntRange {
		public int xMin = 0;
		public int xMax = 2;
		public int yMin = 0;
		public int yMax = 2;
		public int zMin = 0;
		public int zMax = 2;

		public Vector3IntRange(int xMin,int xMax,int yMin,int yMax,int zMin,int zMax){
			this.xMin = xMin;
			this.xMax = xMax;
			this.yMin = yMin;
			this.yMax = yMax;
			this.zMin = zMin;
			this.zMax = zMax;
		}

		public Vector3IntRange(){
		}

		
		/// <summary>
		/// Each axis gets an independent draw, with the max raised by 1 because the int
		/// Random.Range excludes its upper bound; the defaults give each axis 0, 1 or 2.
		/// </summary>
		public Vector3Int GetRandom() {
			return new Vector3Int(
							Random.Range(xMin,xMax+1),
							Random.Range(yMin,yMax+1),
							Random.Range(zMin,zMax+1)
							);
		}
	    public Vector3Int GetMin()
	    {
	        return new Vector3Int(xMin, yMin, zMin);
	    }

	    public Vector3Int GetMax()
	    {
	        return new Vector3Int(xMax, yMax, zMax);
	    }
	    public Vector3Int GetLerped(float t)
	    {
	        // Each axis is clamped by Mathf.Lerp and then truncated, so the defaults with t 0.75
	        // give 1.5 per axis and then (1, 1, 1).
	        return new Vector3Int(
	            (int)Mathf.Lerp(xMin, xMax, t),
	            (int)Mathf.Lerp(yMin, yMax, t),
	            (int)Mathf.Lerp(zMin, zMax, t)
	            );
	    }
	    public Vector3Int GetRange()
	    {
	        // Gives max minus min per axis, so the defaults return (2, 2, 2) while three values
	        // per axis can be drawn.
	        return new Vector3Int(xMax - xMin, yMax - yMin, zMax - zMin);
	    }

	    public static implicit operator Vector3Int(Vector3IntRange a)
	    {
	        return a.GetRandom();
	    }
	}
}
