/*
 * Copies the property items (EXIF tags) of an image file and later writes them onto the same or
 * another image file. LoadTags must run first: it stores the tags, the source path and the
 * source's raw format, which both RestoreTags overloads read. RestoreTags opens the target,
 * applies each tag, saves to a temporary file and then copies that over the target. If that save
 * throws, FallbackSave rebuilds the property list one tag at a time and drops any tag whose save
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
    public class ExifTagsContainer
    {
        /// <summary>
        /// These ids are skipped only on Windows XP, and only when the product name contains "Photo
        /// Processor".
        /// </summary>
        private static readonly int[] badPropertyIds=new[]{0x5090, 0x5091, 0x501B};

        private string sourcefileName;
        private ImageFormat sourceFormat;

        public PropertyItem[] Tags { get; private set; }

        public void LoadTags(string fileName)
        {
            using (var srcImage = Image.FromFile(fileName))
            {
                Tags = srcImage.PropertyItems;
                // The raw format is kept so that restoring onto the source path saves in its
                // original format.
                sourceFormat = srcImage.RawFormat;
            }
            
            sourcefileName =fileName;
        }

        public void RestoreTags()
        {
            // Without a prior LoadTags, Tags is null and the call returns at once.
            RestoreTags(sourcefileName);
        }

        public void RestoreTags(string fileName)
        {
            if (Tags == null || Tags.Length == 0)
            {
                return;
            }

            // The image is saved here rather than to fileName, because Image.FromFile keeps
            // fileName locked until the image is disposed.
            var tempFileName = Path.GetTempFileName();

            using (var image = Image.FromFile(fileName))
            {
                foreach (var tag in Tags)
                {
                    if (OSVersionUtils.IsWinXp && badPropertyIds.Contains(tag.Id) && AppInfo.ProductName.Contains("Photo Processor"))
                    {
                        Log.WarnFormat("Found 'bad' property #{0} - skipping from resulting image", tag.Id);
                        continue;
                    }
                    try
                    {
                        // A tag that throws ArgumentException is logged and left out, and the loop
                        // goes on with the rest.
                        image.SetPropertyItem(tag);
                    }
                    catch (ArgumentException ex)
                    {
                        Log.InfoFormat("Cann't set image property #{0}: {1}", tag.Id, ex.Message);
                    }
                }

                try
                {
                    if (fileName == sourcefileName)
                    {
                        image.Save(tempFileName, sourceFormat);
                    }
                    else
                    {
                        image.Save(tempFileName);
                    }
                }
                catch (Exception)
                {
                    // The exception is rethrown only when the fallback also fails, after the
                    // temporary file is removed.
                    if (!FallbackSave(image, tempFileName, fileName == sourcefileName))
                    {
                        File.Delete(tempFileName);
                        throw;
                    }
                }
            }
            
            // This runs after the using block has disposed the image, so fileName is no longer
            // locked.
            File.Copy(tempFileName, fileName, true);
            File.Delete(tempFileName);
        }

        private bool FallbackSave(Image image, string fileName, bool preserveFormat)
        {
            Log.Warn("There was an error saving an image. Starting fallback save.");

            // Every property is cleared first, including those set by RestoreTags, so each tag is
            // tried again on its own.
            Array.ForEach(image.PropertyIdList, image.RemovePropertyItem);
            var excludedPropIds = new List<int>();

            foreach (var tag in Tags)
            {
                try
                {
                    image.SetPropertyItem(tag);
                }
                catch (ArgumentException ex)
                {
                    Log.InfoFormat("Cann't set image property #{0}: {1}", tag.Id, ex.Message);
                }
                // The file is saved after each tag. For example, if the save fails after tag B is
                // added, B is removed and the next tag is tried without it.
                try
                {
                    if (preserveFormat)
                    {
                        image.Save(fileName, sourceFormat);
                    }
                    else
                    {
                        image.Save(fileName);
                    }
                    
                }
                catch (Exception ex)
                {
                    Log.WarnFormat("Exception occured while saving image with property #{0}\r\nException: {1}",
                        tag.Id, ex.ToString());
                    image.RemovePropertyItem(tag.Id);
                    excludedPropIds.Add(tag.Id);
                }
            }

            foreach (var excludedPropertyId in excludedPropIds)
            {
                Log.WarnFormat("Excluded property id: {0}", excludedPropertyId);
            }
            // This returns true if at least one tag was kept. If every tag is excluded it returns
            // false, and RestoreTags then deletes the file and rethrows.
            return excludedPropIds.Count < Tags.Length;
        }
    }
}
