/*
 * Event argument carrying a message's text and color, shown on the left by default.
 */
using System;

namespace GarlaNix
{
    public class LeftMessage : EventArgs
    {
        public string Text { get; set; }
        public string Color { get; set; }
        public bool InLeft { get; set; } = true;
    }
}
