using System;

namespace SylaTra
{
    /// <summary>
    /// The version of the running program, set once by Program.Main and shown by About.
    /// </summary>
    public class ProgramVersion
    {
        public static ProgramVersion DbftomorrovVersion;

        Version _Version;

        public ProgramVersion(Version version)
        {
            _Version = version;
        }

        public override string ToString()
        {
            return "Version " + _Version.ToString();
        }
    }
}
