/*
 * Keeps a file name and a growable byte list, exposing both read-only through I_FileInfo, beside a
 * public IsReady flag; disposal drops the list.
 */
using System;
using System.Collections.Generic;

namespace AlsaZo.UnityNetworking
{
    internal class TiNetFileInfo : I_FileInfo, IDisposable
    {
        public string FileName;

        public List<byte> Content = new List<byte>();

        public string fileName
        {
            get
            {
                return FileName;
            }
        }

        /// <summary>
        /// Hands out the live list itself, so bytes appended to Content later still show here;
        /// after disposal this returns null.
        /// </summary>
        public IReadOnlyList<byte> content
        {
            get
            {
                return Content;
            }
        }

        public bool IsReady;

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Only the list is released; FileName and IsReady stay as they were.
                Content = null;

                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
