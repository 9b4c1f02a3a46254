/*
 * Writes html as a one-part MIME multipart/related file and reads html back out of such files.
 * Writing builds the whole message in memory: the html is UTF-8 encoded, then base64 encoded in
 * wrapped lines, so the file holds only ASCII. Reading turns the file bytes one-to-one into chars,
 * then FindHtml splits headers from content and recurses into each body part of a multipart. The
 * first text/html part is turned back into bytes by Decode and into text by its declared charset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PELDEBEX.Utils.Mail
{
    /// <summary>
    /// Writes html as MHT files (MIME multipart/related with one text/html part) and reads the html back.
    /// </summary>
    public static class MhtUtils
    {
        /// <summary>
        /// MIME uses CRLF line ends when writing; the reader also accepts bare LF.
        /// </summary>
        private const string NewLine = "\r\n";

        /// <summary>
        /// Encoding that maps each byte to the char of the same code, so MIME text keeps its bytes.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// Writes the html to a new uniquely named .mht file in the folder and returns its full path.
        /// </summary>
        public static string ConvertHtmlBodyToMhtFile(string htmlBody, string folder)
        {
            Directory.CreateDirectory(folder);
            // The "N" format gives 32 hex digits without dashes, so each call gets a new name, and
            // GetFullPath makes the result absolute even for a relative folder.
            var file = Path.GetFullPath(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".mht"));
            // Base64 has no '-' character, so no body line can start with "--" and be taken for
            // this delimiter.
            var boundary = "----=_NextPart_" + Guid.NewGuid().ToString("N");
            // InsertLineBreaks wraps the base64 text every 76 characters with CRLF; null html is
            // written as an empty part.
            var body = Convert.ToBase64String(Encoding.UTF8.GetBytes(htmlBody ?? string.Empty), Base64FormattingOptions.InsertLineBreaks);

            var mht = new StringBuilder()
                .Append("MIME-Version: 1.0").Append(NewLine)
                .Append("Content-Type: multipart/related; type=\"text/html\"; boundary=\"").Append(boundary).Append('"').Append(NewLine)
                .Append(NewLine)
                .Append("--").Append(boundary).Append(NewLine)
                .Append("Content-Type: text/html; charset=utf-8").Append(NewLine)
                .Append("Content-Transfer-Encoding: base64").Append(NewLine)
                .Append(NewLine)
                .Append(body).Append(NewLine)
                .Append(NewLine)
                .Append("--").Append(boundary).Append("--").Append(NewLine);

            // Headers plus base64 text are all ASCII, so this encoding loses nothing.
            File.WriteAllText(file, mht.ToString(), Encoding.ASCII);
            return file;
        }

        /// <summary>
        /// Reads the decoded html of the first text/html part of an MHT file; null when the file is missing or has none.
        /// </summary>
        public static string GetHtmlBodyFromMhtFile(string mhtFile, string tempFolder)
        {
            if (string.IsNullOrEmpty(mhtFile) || !File.Exists(mhtFile))
            {
                return null;
            }

            // Latin1 keeps every byte as one char, so 8-bit content survives until Decode maps it
            // back with the same encoding.
            return FindHtml(Latin1.GetString(File.ReadAllBytes(mhtFile)));
        }

        /// <summary>
        /// Finds the html in a MIME entity (headers, blank line, content), looking into multipart contents.
        /// </summary>
        private static string FindHtml(string entity)
        {
            // The first blank line, CRLF or LF, ends the headers; without one the whole entity is
            // taken as headers and the content is empty.
            var split = Regex.Match(entity, @"\r?\n\r?\n");
            var headerText = split.Success ? entity.Substring(0, split.Index) : entity;
            var content = split.Success ? entity.Substring(split.Index + split.Length) : string.Empty;
            var headers = ParseHeaders(headerText);

            string contentType;
            if (!headers.TryGetValue("Content-Type", out contentType))
            {
                // The MIME default when no type is given; such parts are skipped below.
                contentType = "text/plain";
            }

            if (contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                var boundary = GetParameter(contentType, "boundary");
                if (boundary == null)
                {
                    return null;
                }

                // The leading "\n" lets a delimiter at the very start match. Example: "--b\r\nH:
                // x\r\n\r\nbody\r\n--b--" splits into "", "\r\nH: x\r\n\r\nbody" and "--". Part 0,
                // the preamble, is skipped, and the loop stops at the part after the closing
                // "--b--".
                var parts = Regex.Split("\n" + content, @"\r?\n--" + Regex.Escape(boundary));
                for (var i = 1; i < parts.Length && !parts[i].StartsWith("--"); i++)
                {
                    // Drops the rest of the delimiter line; for "\r\nH: x..." IndexOf gives 1 and
                    // the part starts at "H: x".
                    var lineEnd = parts[i].IndexOf('\n');
                    var html = lineEnd < 0 ? null : FindHtml(parts[i].Substring(lineEnd + 1));
                    if (html != null)
                    {
                        return html;
                    }
                }

                return null;
            }

            if (!contentType.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string transferEncoding;
            headers.TryGetValue("Content-Transfer-Encoding", out transferEncoding);
            // An unknown charset name makes GetEncoding throw.
            var charset = GetParameter(contentType, "charset") ?? "utf-8";
            return Encoding.GetEncoding(charset).GetString(Decode(content, transferEncoding));
        }

        private static Dictionary<string, string> ParseHeaders(string headerText)
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Joins continuation lines, which start with a space or tab, to the header above them.
            var unfolded = Regex.Replace(headerText, @"\r?\n[ \t]+", " ");
            foreach (var line in Regex.Split(unfolded, @"\r?\n"))
            {
                var colon = line.IndexOf(':');
                // The first occurrence of a header wins; lines with no colon or a leading colon
                // are ignored.
                if (colon > 0 && !headers.ContainsKey(line.Substring(0, colon).Trim()))
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            return headers;
        }

        private static string GetParameter(string headerValue, string name)
        {
            // Group 1 is a quoted value, group 2 an unquoted one ending at ';' or whitespace; for
            // boundary="x y" the result is "x y".
            var match = Regex.Match(headerValue, @"(?:^|;)\s*" + name + @"\s*=\s*(?:""([^""]*)""|([^;\s]+))", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value : null;
        }

        /// <summary>
        /// Decodes base64 or quoted-printable content to its bytes; other content is taken as it is.
        /// </summary>
        private static byte[] Decode(string content, string transferEncoding)
        {
            switch ((transferEncoding ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "base64":
                    // Line breaks are removed first; malformed base64 throws FormatException.
                    return Convert.FromBase64String(Regex.Replace(content, @"\s", string.Empty));
                case "quoted-printable":
                    var bytes = new List<byte>();
                    for (var i = 0; i < content.Length; i++)
                    {
                        var c = content[i];
                        var rest = content.Length - i - 1;
                        // "=\n" and "=\r\n" are soft line breaks and are dropped, joining the
                        // lines.
                        if (c == '=' && rest >= 1 && content[i + 1] == '\n')
                        {
                            i += 1;
                        }
                        else if (c == '=' && rest >= 2 && content[i + 1] == '\r' && content[i + 2] == '\n')
                        {
                            i += 2;
                        }
                        else if (c == '=' && rest >= 2 && Uri.IsHexDigit(content[i + 1]) && Uri.IsHexDigit(content[i + 2]))
                        {
                            // "=3D" becomes byte 0x3D; an '=' not followed by two hex digits falls
                            // through and is kept as it is.
                            bytes.Add(Convert.ToByte(content.Substring(i + 1, 2), 16));
                            i += 2;
                        }
                        else
                        {
                            // Each char here came from Latin1, so it is at most 0xFF and the cast
                            // keeps its byte.
                            bytes.Add((byte)c);
                        }
                    }

                    return bytes.ToArray();
                default:
                    // 7bit, 8bit or missing encodings get their original bytes back through
                    // Latin1.
                    return Latin1.GetBytes(content);
            }
        }
    }
}
