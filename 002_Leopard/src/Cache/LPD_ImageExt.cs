/*
 * Wraps one image file and loads it lazily on first use, keeping the loaded Image so later calls
 * reuse it instead of reading the file again.
 */
using System;
using System.Drawing;
using Leopard.Util;
using Leopard.Data;

namespace Leopard.Cache
{
    public class LPD_ImageExt
    {
        private string m_ImageFilePath;
        private Image m_ImageData;
        /// <summary>
        /// This flag is set only after a successful load, so a failed load is tried again on the
        /// next call.
        /// </summary>
        private bool m_LoadState;
        public string ImageFilePath
        {
            get { return m_ImageFilePath; }
        }

        public LPD_ImageExt(string imageFilePath)
        {
            m_ImageFilePath = imageFilePath;
            m_ImageData = null;
            m_LoadState = false;
        }

        public Image GetImage()
        {
            // The load result is ignored here, so when loading fails m_ImageData stays null and
            // null is returned.
            KeepImageLoad();

            return m_ImageData;
        }

        public LeopardReturn KeepImageLoad()
        {
            LeopardReturn ret = new LeopardReturn();

            if (m_LoadState == false)
            {
                try
                {
                    // Image.FromFile keeps the file open for as long as the Image object lives.
                    m_ImageData = Image.FromFile(this.m_ImageFilePath);
                    m_LoadState = true;
                }
                catch (System.Exception e)
                {
                    return ret.ReturnError(e.Message);
                }
            }

            return ret.ReturnSuccess();
        }
    }
}
