/*
 * Serializable integer bounds where Max is reachable by random draws. The implicit conversion to
 * int yields a new random draw on every use.
 */
using UnityEngine;

namespace AlsaZo{
	[System.Serializable]
	public class IntRange {
		public int Min = 0;
		public int Max = 2;

		public IntRange(int Min, int Max){
			this.Min = Min;
			this.Max = Max;
		}

		public IntRange(){
		}

		public int GetRandom() {
			// Unity's int Random.Range excludes its upper bound, so adding 1 makes Max reachable:
			// the defaults yield 0, 1 or 2.
			return Random.Range (Min, Max+1);
		}
	    public int GetMin() {
	        return Min;
	    }
	    public int GetMax() {
	        return Max;
	    }
	    public int GetLerped(float t) {
	        // Mathf.Lerp clamps t to 0..1, and the cast truncates, so Min 0, Max 2 and t 0.9 give
	        // 1.8, then 1.
	        return (int)Mathf.Lerp(Min, Max, t);
	    }
	    public int GetRange() {
	        return Max - Min;
	    }
    
        public float GetNormalized(int value) {
            if (value <= Min) return 0.0f;
            else if (value >= Max) return 1.0f;
            else return (float)(value - Min) / (float)(Max - Min);

        }
	    public static implicit operator int(IntRange a) {
	        return a.GetRandom();
	    }
	}
}
