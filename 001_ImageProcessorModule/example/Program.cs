/*
 * Command-line tool that loads the tags of the SOURCE image into an ExifTagsContainer, writes them
 * onto TARGET, and prints how many tags were carried.
 */
using System;
using ImageProcessorModule;

namespace CopyExifTags
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: CopyExifTags SOURCE TARGET");
                // Any argument count other than two prints usage and exits with code 1.
                return 1;
            }

            var container = new ExifTagsContainer();
            container.LoadTags(args[0]);
            container.RestoreTags(args[1]);
            Console.WriteLine("Carried {0} tags from {1} to {2}", container.Tags.Length, args[0], args[1]);
            return 0;
        }
    }
}
