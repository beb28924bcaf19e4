// Stand-in for the CS461 and CS203X RFID readers (devices that cannot be had here). Each inventory round
// answers with the next block of tag IDs, one per line, of the text file named by the environment variable
// RFID_READER_TAGS_FILE; blocks are split by a blank line, and once they run out a round reads nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RFIDReader
{
    public class TagReader
    {
        readonly Queue<List<string>> rounds = new Queue<List<string>>();

        public TagReader(string model)
        {
            Model = model;
            string file = Environment.GetEnvironmentVariable("RFID_READER_TAGS_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            var block = new List<string>();
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Append(""))
            {
                if (line.Length > 0) { block.Add(line); continue; }
                if (block.Count > 0) rounds.Enqueue(block);
                block = new List<string>();
            }
        }

        public string Model { get; }

        /// <summary>One inventory round: the tag IDs read, none once the file's blocks have run out.</summary>
        public IReadOnlyList<string> Inventory() => rounds.Count > 0 ? rounds.Dequeue() : new List<string>();
    }
}
