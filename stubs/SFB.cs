// Stand-in for the standalone file browser plug-in (SFB), not the plug-in itself: the system's
// folder dialog is asked on standard input, one line, and an empty answer cancels.
using System;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            Console.WriteLine(title + " (now " + directory + "; empty cancels):");
            string folder = Console.ReadLine();
            return string.IsNullOrWhiteSpace(folder) ? new string[0] : new[] { folder.Trim() };
        }
    }
}
