/*
 * Builds an in-memory index of the image files under the configured image directory and finds them
 * by a code matched against file paths. Load clears the list and refills it by walking the
 * directory tree. KeepImageLoad then makes each entry read its file. GetImage and GetImageFilePath
 * return the first entry whose path contains the code. The list is the only shared state, so Load
 * must run before any lookup or the lookup finds nothing.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using Leopard.Util;
using Leopard.Data;

namespace Leopard.Cache
{
    public class ImageCache
    {
        /// <summary>
        /// Holds LPD_ImageExt entries in the order they were found, and that order decides which
        /// entry wins when several paths contain the same code.
        /// </summary>
        private ArrayList m_ImageExts;

        public ImageCache()
        {
            this.m_ImageExts = new ArrayList();
        }

        public LeopardReturn Load()
        {
            LeopardReturn ret;
            LeopardReturn myret = new LeopardReturn();

            // Clearing first means a second Load rebuilds the list instead of appending duplicate
            // entries.
            m_ImageExts.Clear();
            string imagePath = LeopardConfigs.GetLeopardImagePath(string.Empty);
            ret = RecursionLoadImages(imagePath);
            if (ret.IsUnSuccess())
            {
                return myret.ReturnError(ret);
            }
            return myret.ReturnSuccess();
        }

        public LeopardReturn KeepImageLoad()
        {
            LeopardReturn ret;
            LeopardReturn myret = new LeopardReturn();

            // Stops at the first image that fails to load, so later entries stay unloaded and the
            // returned error names that image's path.
            foreach (LPD_ImageExt imgExt in m_ImageExts)
            {
                ret = imgExt.KeepImageLoad();
                if (ret.IsUnSuccess())
                {
                    string msg = string.Format("确保图片[{0:S}]载入失败", imgExt.ImageFilePath);
                    return myret.ReturnError(ret, msg);
                }
            }

            return myret.ReturnSuccess();
        }

        private LeopardReturn RecursionLoadImages(string directory)
        {
            LeopardReturn ret;
            LeopardReturn myret = new LeopardReturn();

            // Subdirectories are walked before the current folder's own files, so images in deeper
            // folders come earlier in the list.
            string[] dirs = Directory.GetDirectories(directory);
            foreach (string dir in dirs)
            {
                ret = RecursionLoadImages(dir);
                if (ret.IsUnSuccess())
                {
                    return myret.ReturnError(ret);
                }
            }

            LPD_ImageExt imgExt;
            // Only these three extensions are collected, in the order jpg, gif, png within each
            // folder.
            string[] files = Directory.GetFiles(directory, "*.jpg");
            foreach (string filepath in files)
            {
                imgExt = new LPD_ImageExt(filepath);
                m_ImageExts.Add(imgExt);
            }

            files = Directory.GetFiles(directory, "*.gif");
            foreach (string filepath in files)
            {
                imgExt = new LPD_ImageExt(filepath);
                m_ImageExts.Add(imgExt);
            }

            files = Directory.GetFiles(directory, "*.png");
            foreach (string filepath in files)
            {
                imgExt = new LPD_ImageExt(filepath);
                m_ImageExts.Add(imgExt);
            }

            return myret.ReturnSuccess();
        }

        public Image GetImage(string ImageCode)
        {
            foreach (LPD_ImageExt imgExt in m_ImageExts)
            {
                // This is a substring match, so code "logo" matches both "logo.png" and
                // "logo_big.png", and whichever was added first is returned.
                if (imgExt.ImageFilePath.IndexOf(ImageCode) >= 0)
                {
                    return imgExt.GetImage();
                }
            }
            LeopardLog.Error("找不到图片[" + ImageCode + "]");
            // When no path contains the code, an error is logged and the caller gets null.
            return null;
        }

        public string GetImageFilePath(string ImageCode)
        {
            foreach (LPD_ImageExt imgExt in m_ImageExts)
            {
                if (imgExt.ImageFilePath.IndexOf(ImageCode) >= 0)
                {
                    return imgExt.ImageFilePath;
                }
            }
            LeopardLog.Error("找不到图片[" + ImageCode + "]");
            // The not-found case here gives an empty string after logging, not null.
            return string.Empty;
        }


    }
}
