using System;

namespace AlsaZo.UnityNetworking
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MessageAttribute : Attribute
    {
        /// <summary>
        /// The code a message class is sent under; it maps back to the class on the receiving node.
        /// </summary>
        public readonly short Code;

        public MessageAttribute(short code)
        {
            Code = code;
        }

    }
}
