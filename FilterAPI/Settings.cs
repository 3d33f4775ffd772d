using System.Collections.Generic;
using System.IO;

namespace FilterAPI.Settings
{
    public class ConfigFile
    {
        public Dictionary<string, string> ConfigValues = new Dictionary<string, string>();

        public ConfigFile(string Path)
        {
            foreach (string Line in File.ReadAllLines(Path))
            {
                int Index = Line.IndexOf('=');

                if (Index > 0)
                {
                    ConfigValues[Line.Substring(0, Index).Trim()] = Line.Substring(Index + 1).Trim();
                }
            }
        }
    }
}
