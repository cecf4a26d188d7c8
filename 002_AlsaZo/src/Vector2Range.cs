/*
 * Per-axis float bounds for 2D vectors, offering random draws, interpolation and extents. The
 * implicit conversion to Vector2 draws a new random vector each time it is used.
 */
using UnityEngine;

namespace AlsaZo {
	[System.Serializable]
	public class Vector2Range {
		public float xMin = 0f;
		public float xMax = 1f;
		public float yMin = 0f;
		public float yMax = 1f;

		public Vector2Range(float xMin,float xMax,float yMin,float yMax){
			this.xMin = xMin;
			this.xMax = xMax;
			this.yMin = yMin;
			this.yMax = yMax;
		}

		public Vector2Range(){
		}

		
		public Vector2 GetRandom() {
			return new Vector2(
							Random.Range(xMin,xMax),
							Random.Range(yMin,yMax)
							);
		}
	    public Vector2 GetMin()
	    {
	        return new Vector2(xMin, yMin);
	    }

	    public Vector2 GetMax()
	    {
	        return new Vector2(xMax, yMax);
	    }

	    /// <summary>
	    /// Builds a Vector2 that converts implicitly to Vector3 with z set to 0, so the defaults
	    /// with t 0.5 give (0.5, 0.5, 0).
	    /// </summary>
	    public Vector3 GetLerped(float t)
	    {
	        return new Vector2(
	            Mathf.Lerp(xMin, xMax, t),
	            Mathf.Lerp(yMin, yMax, t)
	            );
	    }

	    /// <summary>
	    /// The extent also comes back as a Vector3 whose z is 0, for example (1, 1, 0) for the
	    /// defaults.
	    /// </summary>
	    public Vector3 GetRange()
	    {
	        return new Vector2(xMax - xMin, yMax - yMin);
	    }

	    public static implicit operator Vector2(Vector2Range a)
	    {
	        return a.GetRandom();
	    }
	}
}
