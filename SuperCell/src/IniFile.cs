/*
 * Reads and writes key/value pairs in a Windows ini file through the kernel32 profile-string
 * functions, using section "Main" when none is given; each instance is bound to one absolute file
 * path.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.IO;                                       // for FileInfo
using System.Reflection;                               // for Assembly

namespace SuperCell
{
    class IniFile
    {
        string _path;
        /// <summary>
        /// The assembly name, used to build the default file name.
        /// </summary>
        string _exe = Assembly.GetExecutingAssembly().GetName().Name;
        const string DefaultSection = "Main";

        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string value, string filePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string Default, StringBuilder retVal, int size, string filePath);

        public IniFile(string iniPath = null)
        {
            // A null path gives "<assembly name>.ini", resolved against the current directory.
            _path = new FileInfo(iniPath ?? _exe + ".ini").FullName; // Must contain full path when passed to WritePrivateProfilesString().
        }

        public string Read(string key, string section = null)
        {
            // Values longer than 254 characters come back cut short, since the 255-character
            // buffer includes the terminator; a missing key gives the "" default.
            StringBuilder retVal = new StringBuilder(255);
            GetPrivateProfileString(section ?? DefaultSection, key, "", retVal, 255, _path);
            return retVal.ToString();
        }

        public void Write(string key, string value, string section = null)
        {
            WritePrivateProfileString(section ?? DefaultSection, key, value, _path);
        }

        public void DeleteKey(string key, string section = null)
        {
            // A null value makes the profile API delete the key.
            Write(key, null, section ?? DefaultSection);
        }

        public void DeleteSection(string section = null)
        {
            // A null key makes the profile API remove the whole section.
            Write(null, null, section ?? DefaultSection);
        }

        public bool KeyExists(string key, string section = null)
        {
            // A key whose value is empty counts as absent.
            return Read(key, section ?? DefaultSection).Length > 0;
        }
    }
}
