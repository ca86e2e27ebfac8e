/*
 * Splits a text stream into messages ended by a line that is exactly ".EOT" and yields each one
 * lazily as soon as its end line is read. Lines are rejoined with "\n", and any text after the
 * last ".EOT" at end of stream is discarded.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PingDriver
{
    static class Input
    {
        public static IEnumerable<string> Get(TextReader s)
        {
            string line = string.Empty;
            var sb = new StringBuilder();
            while (line != null)
            {
                line = s.ReadLine();
                switch (line)
                {
                    case null:
                        break;
                    // A message with no lines before its ".EOT" is yielded as an empty string.
                    case ".EOT":
                        yield return sb.ToString();
                        sb.Clear();
                        break;
                    default:
                        sb.Append(line).Append("\n");
                        break;
                }
            }
        }
            
    }
}
