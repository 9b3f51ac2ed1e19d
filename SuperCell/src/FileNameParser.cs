/*
 * Parses a data file name into separation, compound set, sample number and dilution group with one
 * case-insensitive, unanchored pattern; BatchCode joins separation and compound set.
 */
using System;
using System.Text.RegularExpressions;

namespace SuperCell
{
    public class FileNameParser
    {
        public string SampleNumber;
        public string FileName;
        public string CompoundSet;
        public string Separation;
        public bool Success = false;


        public string BatchCode { get { return GetBatchCode(Separation, CompoundSet);  } }

        public static string GetBatchCode(string separation, string compoundset)
        {
            return separation + "_" + compoundset;
        }

        /// <summary>
        /// Groups: 1 separation, 2 compound set, 3 sample number, 5 optional dilution digits;
        /// QC3_SS1_25576229_1000.D yields QC3, SS1, 25576229 and 1000.
        /// </summary>
        static private Regex _re = new Regex(@"(QC\s*\d)\s*[-_]{0,1}\s*([A-Z]{2}\s*\d)\s*[-_]{0,1}\s*([\p{L}\p{N}]+)(\s*[-_ ]\s*(\d+)){0,1}", RegexOptions.IgnoreCase);
        public static string Examples = "QC3_SS1_25576229.D QC3_SS1_25576229_1000.D";
        public int DilutionGroup = 1;
        public string Message = "";

        public FileNameParser(string filename)
        {
            FileName = filename;
            Match m = _re.Match(filename);
            // Without a match, Success stays false and Message stays empty.
            if (m.Success)
            {
                try
                {
                    Separation = m.Groups[1].Value.ToUpper().Replace(" ", "");
                    CompoundSet = m.Groups[2].Value.ToUpper().Replace(" ", "");
                    SampleNumber = m.Groups[3].Value.ToUpper();
                    DilutionGroup = 1;
                    // TryParse writes 0 when the suffix is missing or unparsable, and the next
                    // line maps 0 to 1, so QC3_SS1_25576229.D gets dilution 1.
                    Int32.TryParse(m.Groups[5].Value, out DilutionGroup);
                    DilutionGroup = DilutionGroup == 0 ? 1 : DilutionGroup;
                    Success = true;                        
                }
                catch (Exception)
                {
                    Message = "Error in file name\r\n" + filename + "\r\nExpected examples: " + Examples;
                }
            }
        }
    }
}
