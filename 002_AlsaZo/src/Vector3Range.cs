/*
 * Per-axis float bounds for 3D vectors, offering random draws, interpolation and extents. The
 * implicit conversion to Vector3 draws a new random vector each time it is used.
 */
using UnityEngine;

namespace AlsaZo {
	[System.Serializable]
	public class Vector3Range {
		public float xMin = 0f;
		public float xMax = 1f;
		public float yMin = 0f;
		public float yMax = 1f;
		public float zMin = 0f;
		public float zMax = 1f;

		public Vector3Range(float xMin,float xMax,float yMin,float yMax,float zMin,float zMax){
			this.xMin = xMin;
			this.xMax = xMax;
			this.yMin = yMin;
			this.yMax = yMax;
			this.zMin = zMin;
			this.zMax = zMax;
		}

		public Vector3Range(){
		}

		
		/// <summary>
		/// Unity's float Random.Range includes both ends, so each axis can land exactly on its min
		/// or max, unlike the integer variants that need the +1.
		/// </summary>
		public Vector3 GetRandom() {
			return new Vector3(
							Random.Range(xMin,xMax),
							Random.Range(yMin,yMax),
							Random.Range(zMin,zMax)
							);
		}
	    public Vector3 GetMin()
	    {
	        return new Vector3(xMin, yMin, zMin);
	    }

	    public Vector3 GetMax()
	    {
	        return new Vector3(xMax, yMax, zMax);
	    }

	    /// <summary>
	    /// Mathf.Lerp clamps t to 0..1 per axis, so t of 2 with the defaults gives (1, 1, 1), not
	    /// (2, 2, 2).
	    /// </summary>
	    public Vector3 GetLerped(float t)
	    {
	        return new Vector3(
	            Mathf.Lerp(xMin, xMax, t),
	            Mathf.Lerp(yMin, yMax, t),
	            Mathf.Lerp(zMin, zMax, t)
	            );
	    }

	    public Vector3 GetRange()
	    {
	        return new Vector3(xMax - xMin, yMax - yMin, zMax - zMin);
	    }

	    /// <summary>
	    /// Every implicit use produces a new draw, so converting the same range twice generally
	    /// yields two different vectors.
	    /// </summary>
	    public static implicit operator Vector3(Vector3Range a)
	    {
	        return a.GetRandom();
	    }
	}
}
