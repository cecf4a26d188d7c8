using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Extension helpers that build, copy, trim, reverse, clear and pack AnimationCurve data; most
    /// builders come in a static form that makes a new curve and an extension form that clears and
    /// refills the given one.
    /// </summary>
    public static class AnimationCurveExtension
    {
        /// <summary>
        /// Copies keys and both wrap modes into a new curve, so edits to the copy leave the source
        /// untouched.
        /// </summary>
        public static AnimationCurve Duplicate(this AnimationCurve curve)
        {
            return new AnimationCurve(curve.keys)
            {
                preWrapMode = curve.preWrapMode,
                postWrapMode = curve.postWrapMode
            };
        }

        /// <summary>
        /// Serialize AnimationCurve to bytes.
        /// 
        /// it's written in a very low-level manner.
        /// in avoding of memory allocs, byte per byte writing to array.
        /// 
        /// during writing process, fixed size integer 
        /// and fixed size values yield to using methods 
        /// in AlsaZo.PEUtils
        /// 
        /// total memory cost is 1 + 1 + 4 + 25 * N
        /// where, N is the key numbers of curve.
        /// 
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static byte[] SerializeToBytes(this AnimationCurve curve)
        {
            // Layout is 1 byte post wrap, 1 byte pre wrap, 4 byte key count, then 25 bytes per
            // key: six 4 byte floats plus one weighted-mode byte. Example: 3 keys give 6 + 75 = 81
            // bytes.
            int size = 1 + 1 + 4 + 25 * curve.keys.Length;
            byte[] buffer = new byte[size];
            
            // Post wrap goes first and pre wrap second; Deserialize reads them in this same order,
            // so both sides must change together.
            buffer[0] = (byte)curve.postWrapMode;
            buffer[1] = (byte)curve.preWrapMode;
            
            int currentByte = 2;

            // The count is written after the two wrap bytes, so it starts at offset 2 and the
            // first key starts at offset 6.
            currentByte = PEUtils.WriteInt(curve.keys.Length, buffer, currentByte);
            for (int i = 0; i < curve.keys.Length; i++)
            {
                // Reading curve.keys in the loop fetches the key array each time, so keys is taken
                // once per iteration.
                var key = curve.keys[i];
             
                currentByte = PEUtils.WriteFloat(key.time, buffer, currentByte);
                currentByte = PEUtils.WriteFloat(key.value, buffer, currentByte);
                currentByte = PEUtils.WriteFloat(key.inTangent, buffer, currentByte);
                currentByte = PEUtils.WriteFloat(key.outTangent, buffer, currentByte);
                // The weighted mode sits between the tangents and the weights and takes one byte,
                // which is what makes each key 25 bytes rather than 24.
                buffer[currentByte] = (byte)key.weightedMode;
                currentByte++;
                currentByte = PEUtils.WriteFloat(key.inWeight, buffer, currentByte);
                currentByte = PEUtils.WriteFloat(key.outWeight, buffer, currentByte);
            }

            return buffer;
        }

        /// <summary>
        /// Deserialize an animation curve from bytes from SerializeToBytes();
        /// </summary>
        /// <param name="curve">returning curve</param>
        /// <param name="buffer">bytes from SerializeToBytes();</param>
        public static void Deserialize(this AnimationCurve curve, byte[] buffer)
        {
            
            // Reads the header in the order SerializeToBytes wrote it: post wrap, pre wrap, then
            // the 4 byte key count at offset 2.
            WrapMode post = (WrapMode)(buffer[0]);
            WrapMode pre = (WrapMode)(buffer[1]);
            int keyCount = PEUtils.ReadInt(buffer, 2);
            // The length check runs before any key is read, so a buffer of the wrong size throws
            // and leaves the curve unchanged.
            int expectLen = 6 + keyCount * 25;
            if (buffer.Length != expectLen)
            {
                throw new UnityException(string.Format("Deserialize animation curve error, buffer length = {0} but calculate size = {1}", buffer.Length, expectLen));
            }
            
            curve.preWrapMode = pre;
            
            Keyframe[] keyFrames = new Keyframe[keyCount];
            // Key data starts right after the 6 byte header; each step below advances by the field
            // size written during serialization.
            int currentByte = 6;
            for (int i = 0; i < keyCount; i++)
            {
                keyFrames[i].time = PEUtils.ReadFloat(buffer, currentByte);
                currentByte += 4;

                keyFrames[i].value = PEUtils.ReadFloat(buffer, currentByte);
                currentByte += 4;

                keyFrames[i].inTangent = PEUtils.ReadFloat(buffer, currentByte);
                currentByte += 4;

                keyFrames[i].outTangent = PEUtils.ReadFloat(buffer, currentByte);
                currentByte += 4;

                keyFrames[i].weightedMode = (WeightedMode)buffer[currentByte];
                currentByte += 1;

                keyFrames[i].inWeight = PEUtils.ReadFloat(buffer, currentByte);
                currentByte += 4;

                keyFrames[i].outWeight = PEUtils.ReadFloat(buffer, currentByte);
                currentByte += 4;
            }

            // Assigning the whole array replaces every existing key in one step.
            curve.keys = keyFrames;
            curve.postWrapMode = post;
        }

        /// <summary>
        /// Reverse all time of Keys and their in & out tangent in an animation curve;
        /// </summary>
        /// <param name="curve"></param>
        public static void Reverse(this AnimationCurve curve)
        {
            // Keys are copied out first because the curve is emptied below and the copy is the
            // only source for the mirrored keys.
            var keys = curve.keys;
            //by the fact that curve.keys will duplicate all elements, we need remove them firstly
            for (int i = keys.Length - 1; i >= 0; i--)
            {
                curve.RemoveKey(i);
            }

            // Times are mirrored around the last key's time, so a curve spanning 0..2 maps a key
            // at 0.5 to 1.5. An empty curve fails here on index -1.
            float timeSpan = keys[keys.Length - 1].time;
            for (int i = keys.Length - 1; i >= 0; i--)
            {
                var key = keys[i];
                var inTangent = key.inTangent;
                var outTangent = key.outTangent;
                // Mirroring time flips the slope direction and swaps the sides, so the incoming
                // tangent becomes the negated outgoing one and the other way round.
                key.inTangent = -outTangent;
                key.outTangent = -inTangent;
                key.time = timeSpan - key.time;
                curve.AddKey(key);
            }
        }

        /// <summary>
        /// Clear all key(frame) in a given animation curve;
        /// </summary>
        /// <param name="curve"></param>
        public static void Clear(this AnimationCurve curve)
        {
            // Keys are removed from the end so each remaining index stays valid during removal.
            int keyCount = curve.length;
            if (keyCount > 0)//curve.length >= 0 is always true;
            {
                for (int i = keyCount - 1; i >= 0; i--)
                {
                    curve.RemoveKey(i);
                }
            }
        }

        /// <summary>
        /// Truncate an AnimationCurve based on the given time range.
        /// </summary>
        /// <param name="fromTime">Start time.</param>
        /// <param name="toTime">End time.</param>
        /// <param name="resetStartTime">If true, the start time of the truncated AnimationCurve will be reset to zero.</param>
        /// <returns>Truncated curve.</returns>
        public static AnimationCurve Truncate(this AnimationCurve curve, float fromTime, float toTime, bool resetStartTime = true)
        {
            // first is the first key at or after fromTime and last the first key at or after
            // toTime; both stay -1 when no key reaches that time.
            int first = -1;
            int last = -1;
            var keys = curve.keys;
            //出现从0开始，往后一刀切的过程；
            for (int i = 0; i < keys.Length; i++)
            {
                //sometimes, since the "time" of key is serialized as float,
                //it's rounded by the serializer, the time became 20.9999f
                //so, "keys[i].time == fromTime" may not be true at that event
                if (first == -1 && keys[i].time >= fromTime) first = i;
                // The loop stops at the first key that reaches toTime, so keys after it are never
                // scanned.
                if (last == -1 && keys[i].time >= toTime) { last = i; break; }
            }

            //最后捡了一刀，重新整理;
            List<Keyframe> subKeyFrames = new List<Keyframe>();
            // Only keys from first to last are kept; the key at last is replaced by a key
            // evaluated exactly at toTime. When no key reaches toTime, the keys from first run on
            // to the curve's end; when none reaches fromTime either, only the key at toTime is kept.
            for (int i = first; i <= last || (last == -1 && i < keys.Length); i++)
            {
                //头部
                if (i == 0)//AnimationCurve的第一帧已经不再0时间了，需要copy一个动画帧出来;
                {
                    // When the range starts at key 0, a key evaluated at fromTime is used instead
                    // of the original one; its tangents are reset by this constructor.
                    Keyframe temp = new Keyframe(fromTime, curve.Evaluate(fromTime));
                    subKeyFrames.Add(temp); continue;
                }

                //尾部
                if (i == last)//时间不足整秒的情况，需要copy一个动画帧出来;
                {
                    Keyframe temp = new Keyframe(toTime, curve.Evaluate(toTime));
                    subKeyFrames.Add(temp); break;
                }
                //查表
                subKeyFrames.Add(keys[i]);
            }

            if (resetStartTime)
            {
                // The shift uses the time of the first kept key, not fromTime, so when that key
                // lies after fromTime the result's zero is that key.
                float firstTime = subKeyFrames[0].time;
                for (int i = 0; i < subKeyFrames.Count; i++)
                {
                    Keyframe tmp = subKeyFrames[i];
                    tmp.time -= firstTime;
                    subKeyFrames[i] = tmp;
                }
            }

            // The new curve gets default wrap modes; the source curve's wrap modes are not copied.
            return new AnimationCurve(subKeyFrames.ToArray());
        }

        #region PreSetCurve----------------------------------------------------------------------------------------------------

        /// <summary>
        /// Generate Sine Curve
        /// Fixed length : 5
        /// </summary>
        /// <param name="upperVal">Upper(Max) Value of the Curve </param>
        /// <param name="lowerVal">Lower(Min) Value of the Curve</param>
        /// <param name="fromTime">Start Time of the Curve</param>
        /// <param name="toTime">End Time of the Curve</param>
        /// <returns></returns>
        public static AnimationCurve Sine(float upperVal, float lowerVal, float fromTime, float toTime)
        {
            // Five flat-tangent keys alternate lower, upper, lower, upper, lower at quarter spans.
            // Example: 0..4 puts keys at 0, 1, 2, 3, 4.
            AnimationCurve curve = new AnimationCurve();

            float timeSpan = toTime - fromTime;

            //A B A B A 
            //the sine curve is scaled in a range from fromTime to toTime
            //so the real value starts from fromTime to toTime+1/2 total
            //and the first node is A, which is close to "lowerVal", because begin only performs half sine

            float everyA2BSpan = timeSpan / 4;

            Keyframe node1 = new Keyframe(fromTime, lowerVal, 0, 0);
            Keyframe node2 = new Keyframe(fromTime + everyA2BSpan, upperVal, 0, 0);
            Keyframe node3 = new Keyframe(fromTime + everyA2BSpan * 2, lowerVal, 0, 0);
            Keyframe node4 = new Keyframe(fromTime + everyA2BSpan * 3, upperVal, 0, 0);
            // the last Keyframe is same to first Key, which form the loop on the screen
            // while blended with another animation curve
            Keyframe node5 = new Keyframe(fromTime + timeSpan, lowerVal, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2); curve.AddKey(node3); curve.AddKey(node4); curve.AddKey(node5);

            return curve;
        }

        /// <summary>
        /// Same five-key shape as the static Sine, written into the given curve after removing its
        /// keys.
        /// </summary>
        public static AnimationCurve Sine(this AnimationCurve curve, float upperVal, float lowerVal, float fromTime, float toTime)
        {
            curve.Clear();
            float timeSpan = toTime - fromTime;
            float everyA2BSpan = timeSpan / 4;

            Keyframe node1 = new Keyframe(fromTime, lowerVal, 0, 0);
            Keyframe node2 = new Keyframe(fromTime + everyA2BSpan, upperVal, 0, 0);
            Keyframe node3 = new Keyframe(fromTime + everyA2BSpan * 2, lowerVal, 0, 0);
            Keyframe node4 = new Keyframe(fromTime + everyA2BSpan * 3, upperVal, 0, 0);
            Keyframe node5 = new Keyframe(fromTime + timeSpan, lowerVal, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2); curve.AddKey(node3); curve.AddKey(node4); curve.AddKey(node5);
            return curve;
        }

        /// <summary>
        /// Like Sine but starting and ending at upperVal. Example: 0..4 gives upper at 0, 2, 4 and
        /// lower at 1, 3.
        /// </summary>
        public static AnimationCurve Cosine(float upperVal, float lowerVal, float fromTime, float toTime)
        {
            AnimationCurve curve = new AnimationCurve();

            float timeSpan = toTime - fromTime;
            float everyA2BSpan = timeSpan / 4;

            Keyframe node1 = new Keyframe(fromTime, upperVal, 0, 0);
            Keyframe node2 = new Keyframe(fromTime + everyA2BSpan, lowerVal, 0, 0);
            Keyframe node3 = new Keyframe(fromTime + everyA2BSpan * 2, upperVal, 0, 0);
            Keyframe node4 = new Keyframe(fromTime + everyA2BSpan * 3, lowerVal, 0, 0);
            Keyframe node5 = new Keyframe(fromTime + timeSpan, upperVal, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2); curve.AddKey(node3); curve.AddKey(node4); curve.AddKey(node5);

            return curve;
        }

        /// <summary>
        /// Generate Linear Curve
        /// </summary>
        /// <param name="curve"></param>
        public static void LinearCurve(this AnimationCurve curve)
        {
            // Fewer than two keys give no segment to measure a slope from, so the curve is left as
            // is.
            if (curve.length < 2)
                return;
            var keys = curve.keys;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                // Slope of the straight segment to the next key, shared as the out tangent of this
                // key and the in tangent of the next. Two keys at the same time divide by zero.
                var tangent = (keys[i + 1].value - keys[i].value) / (keys[i + 1].time - keys[i].time);

                keys[i].outTangent = tangent;
                keys[i + 1].inTangent = tangent;
            }
            // keys is a copy, so the edited tangents only take effect once the array is assigned
            // back.
            curve.keys = keys;
        }

        /// <summary>
        /// Modify the specific AnimationCurve to a Cosine curve
        /// Will remove all exising Keys from the given curve
        /// </summary>
        /// <param name="curve">Base curve to format</param>
        /// <param name="upperVal">Upper(Max) Value of the Curve </param>
        /// <param name="lowerVal">Lower(Min) Value of the Curve</param>
        /// <param name="fromTime">Start Time of the Curve</param>
        /// <param name="toTime">End Time of the Curve</param>
        /// <returns></returns>
        public static AnimationCurve Cosine(this AnimationCurve curve, float upperVal, float lowerVal, float fromTime, float toTime)
        {
            curve.Clear();
            float timeSpan = toTime - fromTime; ;
            float everyA2BSpan = timeSpan / 4;

            Keyframe node1 = new Keyframe(fromTime, upperVal, 0, 0);
            Keyframe node2 = new Keyframe(fromTime + everyA2BSpan, lowerVal, 0, 0);
            Keyframe node3 = new Keyframe(fromTime + everyA2BSpan * 2, upperVal, 0, 0);
            Keyframe node4 = new Keyframe(fromTime + everyA2BSpan * 3, lowerVal, 0, 0);
            Keyframe node5 = new Keyframe(fromTime + timeSpan, upperVal, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2); curve.AddKey(node3); curve.AddKey(node4); curve.AddKey(node5);
            return curve;
        }

        /// <summary>
        /// Generate Logarithmic Climb Curve
        /// </summary>
        /// <param name="startVal">starting Value of the curve</param>
        /// <param name="endVal">ending Value of the curve</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve LogarithmicClimb(float startVal, float endVal, float fromTime, float toTime)
        {
            AnimationCurve curve = new AnimationCurve();

            // Steep equal tangents at the start give the fast early rise; the last two arguments
            // set in and out weights.
            Keyframe node1 = new Keyframe(fromTime, startVal, 1.414f, 1.414f, 0, 0.05f);
            Keyframe node2 = new Keyframe(toTime, endVal, 0, 0);

            curve.AddKey(node1);
            curve.AddKey(node2);

            return curve;
        }

        /// <summary>
        /// Modify the specific AnimationCurve to a Logarithmic Climb curve
        /// Will remove all exising Keys from the given curve
        /// </summary>
        /// <param name="curve">Base curve to format</param>
        /// <param name="startVal">starting Value of the curve</param>
        /// <param name="endVal">ending Value of the curve</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve LogarithmicClimb(this AnimationCurve curve, float startVal, float endVal, float fromTime, float toTime)
        {
            curve.Clear();

            Keyframe node1 = new Keyframe(fromTime, startVal, 1.414f, 1.414f, 0, 0.05f);
            Keyframe node2 = new Keyframe(toTime, endVal, 0, 0);

            curve.AddKey(node1);
            curve.AddKey(node2);

            return curve;
        }

        /// <summary>
        /// Generate Logarithmic Decline Curve
        /// </summary>
        /// <param name="startVal">Curve starting Value</param>
        /// <param name="endVal">Curve ending Value</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve LogarithmicDecline(float startVal, float endVal, float fromTime, float toTime)
        {
            AnimationCurve curve = new AnimationCurve();

            Keyframe node1 = new Keyframe(fromTime, startVal, 0, 0);
            // The end key's in tangent of -4 gives the shape of the approach to endVal.
            Keyframe node2 = new Keyframe(toTime, endVal, -4, 0.05f, 0, 0);

            curve.AddKey(node1);
            curve.AddKey(node2);

            return curve;
        }

        /// <summary>
        /// Modify the specific AnimationCurve to a Logarithmic Decline curve
        /// Will remove all exising Keys from the given curve
        /// </summary>
        /// <param name="curve">Base curve to format</param>
        /// <param name="startVal">Curve starting Value</param>
        /// <param name="endVal">Curve ending Value</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve LogarithmicDecline(this AnimationCurve curve, float startVal, float endVal, float fromTime, float toTime)
        {
            curve.Clear();

            Keyframe node1 = new Keyframe(fromTime, startVal, 0, 0);
            Keyframe node2 = new Keyframe(toTime, endVal, -4, 0.05f, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2);
            return curve;
        }

        /// <summary>
        /// Generate exponential climb curve
        /// </summary>
        /// <param name="startVal">Curve starting Value</param>
        /// <param name="endVal">Curve ending Value</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve ExponentialClimb(float startVal, float endVal, float fromTime, float toTime)
        {
            AnimationCurve curve = new AnimationCurve();

            Keyframe node1 = new Keyframe(fromTime, startVal, 0, 0);
            // The end tangents scale with endVal, so the steepness at the end grows with the
            // target value; endVal of 0 gives a flat end.
            Keyframe node2 = new Keyframe(toTime, endVal, endVal * 3, endVal * 3);

            curve.AddKey(node1); curve.AddKey(node2);
            return curve;
        }

        /// <summary>
        /// Will remove all exising Keys from the given curve
        /// </summary>
        /// <param name="curve">Base curve to format</param>
        /// <param name="startVal">Curve starting Value</param>
        /// <param name="endVal">Curve ending Value</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve ExponentialClimb(this AnimationCurve curve, float startVal, float endVal, float fromTime, float toTime)
        {
            curve.Clear();

            Keyframe node1 = new Keyframe(fromTime, startVal, 0, 0);
            Keyframe node2 = new Keyframe(toTime, endVal, endVal * 3, endVal * 3);

            curve.AddKey(node1); curve.AddKey(node2);
            return curve;
        }

        /// <summary>
        /// Generate exponential decline curve
        /// </summary>
        /// <param name="startVal">Curve starting Value</param>
        /// <param name="endVal">Curve ending Value</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve ExponentialDecline(float startVal, float endVal, float fromTime, float toTime)
        {
            AnimationCurve curve = new AnimationCurve();

            // The start key's out tangent of -4 with out weight 0.15 gives the early drop toward
            // endVal.
            Keyframe node1 = new Keyframe(fromTime, startVal, 0, -4, 0, 0.15f);
            Keyframe node2 = new Keyframe(toTime, endVal, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2);
            return curve;
        }

        /// <summary>
        /// Will remove all exising Keys from the given curve
        /// </summary>
        /// <param name="curve">Base curve to format</param>
        /// <param name="startVal">Curve starting Value</param>
        /// <param name="endVal">Curve ending Value</param>
        /// <param name="fromTime">Start time of the curve</param>
        /// <param name="toTime">End time of the curve</param>
        /// <returns></returns>
        public static AnimationCurve ExponentialDecline(this AnimationCurve curve, float startVal, float endVal, float fromTime, float toTime)
        {
            curve.Clear();

            Keyframe node1 = new Keyframe(fromTime, startVal, 0, -4, 0, 0.15f);
            Keyframe node2 = new Keyframe(toTime, endVal, 0, 0);

            curve.AddKey(node1); curve.AddKey(node2);
            return curve;
        }
        #endregion
    }
}
