/*
 * Serializable float bounds offering random sampling, interpolation and normalization. The
 * implicit conversion to float draws a new random value each time it is used.
 */
using UnityEngine;

namespace AlsaZo {
	[System.Serializable]
	public class FloatRange {
		public float Min = 0f;
		public float Max = 2f;

		public FloatRange(float Min, float Max){
			this.Min = Min;
			this.Max = Max;
		}

		public FloatRange(){
		}

		public float GetRandom() {
			return Random.Range (Min, Max);
		}
	    public float GetMin() {
	        return Min;
	    }
	    public float GetMax() {
	        return Max;
	    }
	    public float GetLerped(float t) {
	        return Mathf.Lerp(Min, Max, t);
	    }
        public float GetNormalized(float value) {
            // Result is clamped to 0..1: with Min 0 and Max 2, a value of 0.5 gives 0.25. Testing
            // both bounds first also means Min equal to Max never reaches the division.
            if (value <= Min) return 0.0f;
            else if (value >= Max) return 1.0f;
            else return (value - Min) / (Max - Min);

        }
	    public float GetRange() {
	        return Max - Min;
	    }
	    public static implicit operator float(FloatRange a) {
	        return a.GetRandom();
	    }
	}
}
