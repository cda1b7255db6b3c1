/*
 * Shows a modal error box saying a file could not be deleted, naming that file in localized text.
 */
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    internal static class Errors
    {
        internal static void ShowCanntDeleteFile(string fileName)
        {
            // Any {0} in the resource text becomes fileName.
            string message = string.Format(Resources.Common_CannotDeleteFileError, fileName);
            MessageBox.Show(message, Resources.Common_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
