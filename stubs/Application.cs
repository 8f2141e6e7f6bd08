// Stand-in for the phone's System.Windows.Application: only GetResourceStream, which BoardRepository calls.
using System;
using System.IO;
using System.Windows.Resources;

namespace System.Windows
{
    public class Application
    {
        /// <summary>
        /// Opens the file at the relative path in the program's own folder, or returns null where
        /// there is none, as the phone does for a resource that the package lacks.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(path))
            {
                return null;
            }
            return new StreamResourceInfo(File.OpenRead(path));
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
