/*
 * Method-only attribute tagging a method with a short message code, exposed as readonly
 * MessageCode.
 */
using System;

namespace AlsaZo.UnityNetworking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class TiNetMessageCallbackAttribute : Attribute
    {
        public readonly short MessageCode;

        public TiNetMessageCallbackAttribute(short messageCode)
        {
            MessageCode = messageCode;
        }

    }
}
