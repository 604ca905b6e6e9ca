/*
 * Row holder whose definition carries raw bytes as an array; version is its only nullable int.
 */
using System;

namespace LIB.Database.SqlServer
{
    public class sysdiagram
    {
        public string name { get; set; }
        public int principal_id { get; set; }
        public int diagram_id { get; set; }
        public Nullable<int> version { get; set; }
        public byte[] definition { get; set; }
    }
}
