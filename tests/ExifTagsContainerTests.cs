/*
 * Tests ExifTagsContainer against a fixture photo.tif that carries an Artist tag. Tags are
 * restored onto the same file after a tagless image overwrites it, or onto another file. A file is
 * left unchanged when there are no tags or when saving fails.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using ImageProcessorModule;
using Xunit;

namespace Tests
{
    public class ExifTagsContainerTests
    {
        /// <summary>
        /// The TIFF/EXIF tag id of the Artist field, which holds an ASCII string.
        /// </summary>
        private const int ArtistId = 0x013B;

        // What the photo program's processing leaves: the same picture, with no tags.
        private static string SaveProcessed(ImageFormat format)
        {
            // GetTempFileName creates an empty file, and Save overwrites it in the given format
            // whatever the extension.
            var fileName = Path.GetTempFileName();
            using (var image = new Bitmap(4, 4))
            {
                image.Save(fileName, format);
            }
            return fileName;
        }

        private static string ReadTag(string fileName, int id)
        {
            using (var image = Image.FromFile(fileName))
            {
                var tag = image.PropertyItems.FirstOrDefault(item => item.Id == id);
                // ASCII tag values end in a NUL byte, which is trimmed here; a missing tag gives
                // null.
                return tag == null ? null : Encoding.ASCII.GetString(tag.Value).TrimEnd('\0');
            }
        }

        [Fact]
        public void RestoreTagsPutsThemBackOnTheSourceInItsFormat()
        {
            var photo = Path.GetTempFileName();
            File.Copy("photo.tif", photo, true);
            var container = new ExifTagsContainer();
            container.LoadTags(photo);
            // Overwrites the photo with a tagless PNG, so the TIFF check below shows that
            // RestoreTags saves in the format seen at LoadTags.
            File.Copy(SaveProcessed(ImageFormat.Png), photo, true);

            container.RestoreTags();

            Assert.Equal("Ann Tester", ReadTag(photo, ArtistId));
            using (var image = Image.FromFile(photo))
            {
                Assert.Equal(ImageFormat.Tiff, image.RawFormat);
            }
        }

        [Fact]
        public void RestoreTagsOntoAnotherFileGivesItTheTags()
        {
            var other = SaveProcessed(ImageFormat.Tiff);
            var container = new ExifTagsContainer();
            container.LoadTags("photo.tif");

            container.RestoreTags(other);

            Assert.Equal("Ann Tester", ReadTag(other, ArtistId));
        }

        [Fact]
        public void RestoreTagsLeavesTheFileAsItIsWithNoTagsOrWhenItCannotSave()
        {
            var other = Path.GetTempFileName();
            File.Copy("photo.tif", other, true);
            var bytes = File.ReadAllBytes(other);
            var container = new ExifTagsContainer();
            // A fresh BMP carries no tags, so restoring from it must leave the TIFF byte-for-byte
            // unchanged.
            container.LoadTags(SaveProcessed(ImageFormat.Bmp));

            container.RestoreTags(other);

            Assert.Equal(bytes, File.ReadAllBytes(other));

            // libgdiplus reads an icon but can't save one.
            using (var stream = File.Create(other))
            {
                SystemIcons.Application.Save(stream);
            }
            bytes = File.ReadAllBytes(other);
            container.LoadTags("photo.tif");

            // With tags loaded, saving onto the icon throws, and the file's bytes must still be
            // untouched afterwards.
            Assert.ThrowsAny<System.Exception>(() => container.RestoreTags(other));
            Assert.Equal(bytes, File.ReadAllBytes(other));
        }
    }
}
