namespace DorsaTra
{
    /// <summary>
    /// The settings chosen in FormFolder and the paths, counters and flags that Conversion reads and
    /// leaves for other code to read.
    /// </summary>
    static class global_var
    {
        public static string[] nsfPaths;
        public static string destPath;
        public static string folderType;
        public static bool snglPst;
        public static bool split;
        public static string splitSize;
        public static bool wait;
        public static string currentFile;
        public static int mailCount;
        public static int totalMails;
        public static bool countComplt;
    }
}
