/*
 * Reply shape whose data is a list of files, each given as a name and its content as a string,
 * beside status, message and code.
 */
using System.Collections.Generic;

namespace LIB.API.Output
{
    public class ApiFileAttach
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public List<OutFile> data { get; set; }
        public class OutFile
        {
            public string file_name { get; set; }
            public string file_content { get; set; }
        }
    }
}
