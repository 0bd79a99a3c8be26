using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SimpleWebServer {
    /// <summary>
    /// Simple web server, that serves file based on URL requested.
    /// It reads args for port number and folder name from where to get static files
    /// </summary>
    class Program {
        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0; writes only the c bytes actually read,
        /// since the last chunk is usually short.
        /// </summary>
        private static void CopyTo(Stream from, Stream to) {
            int c = 0;
            byte[] data = new byte[4096];

            while ((c = from.Read(data, 0, data.Length)) > 0) {
                to.Write(data, 0, c);
            }
        }

        /// <summary>
        /// Open file by file name and return stream
        /// </summary>
        /// <param name="fileName">File to open</param>
        /// <param name="wasFound">Flag that will say, whether file was found or not</param>
        /// <returns>Stream of file requested; if file could not be loaded, returns an empty stream</returns>
        static Stream LoadFileStream(string fileName, out bool wasFound) {
            var stream = new MemoryStream();
            wasFound = false;
            try {
                using (FileStream file = File.OpenRead(fileName)) {
                    CopyTo(file, stream);
                    wasFound = true;
                }
            }
            catch (FileNotFoundException) {
                Console.WriteLine("File '{0}' was not found. Using 'Hello, World' instead", fileName);
            }
            catch (Exception e) {
                Console.WriteLine("Unable to load file '{0}'. Using 'Hello, World' instead. Error: {1}", fileName, e);
            }
            // Rewinds after the copy so the caller reads from the start; on failure the stream is
            // empty and reading it yields nothing.
            stream.Position = 0;
            return stream;
        }

        private static bool IsInsideFolder(string folderName, string filePath) {
            try {
                // The trailing separator stops a sibling such as "site2" from passing as inside
                // "site"; GetFullPath also resolves ".." segments before the prefix check.
                string basePath = Path.GetFullPath(folderName + "/");
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) {
                    basePath += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(filePath);
                // The comparison ignores case, so "SITE/a.html" counts as inside "site/".
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception) {
                return false;
            }
        }

        private static string GetContentType(bool isText) {
            return isText ? "text/html" : "application/octet-stream";
        }

        private static bool IsText(string fileName) {
            // The extension match is case-sensitive, so ".HTML" is sent as binary.
            switch (Path.GetExtension(fileName)) {
                case ".html":
                case ".js":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Starts HttpListener server, that reads file from specified folder and returns
        /// it as HTML text or as binary data
        /// </summary>
        /// <param name="args">Port at args[0] and folder containing static files at args[1]</param>
        static void Main(string[] args) {
            int port;
            // Falls back to 9090 when the argument is absent or not a number; for "abc" TryParse
            // fails and port becomes 9090.
            port = args.Length > 0 && int.TryParse(args[0], out port) ? port : 9090;
            var folderName = args.Length > 1 ? args[1] : "site";

            string prefix = string.Format("http://localhost:{0}/", port);

            HttpListener server = new HttpListener();

            server.Prefixes.Add(prefix);
            server.Start();

            var serverThread = new Thread(() => {
                while (server.IsListening) {
                    var context = server.GetContext();
                    var request = context.Request;
                    var response = context.Response;

                    Console.WriteLine("{0} {1}", request.HttpMethod, request.Url);

                    var fileName = request.Url.LocalPath.Trim();
                    // A bare "/" maps to index.html; any other path is appended as is, so
                    // "/js/a.js" becomes "site/js/a.js".
                    var filePath = folderName + (fileName == "/" ? "/index.html" : fileName);

                    var isText = IsText(filePath);
                    response.ContentType = GetContentType(isText);
                    response.KeepAlive = true;

                    bool fileFound = false;
                    // Files outside the folder are never opened; they get an empty stream, so
                    // fileFound stays false and they are answered as 404 like missing files.
                    using (Stream fileStream = IsInsideFolder(folderName, filePath) ? LoadFileStream(filePath, out fileFound) : new MemoryStream()) {
                        try {
                            using (Stream outputStream = response.OutputStream) {
                                // The status must be set before anything is written to the output
                                // stream, or it can no longer change.
                                if (!fileFound) {
                                    response.StatusCode = 404;
                                }

                                if (isText) {
                                    // Detects a byte-order mark if present, then re-encodes the text
                                    // as UTF-8.
                                    using (StreamReader reader = new StreamReader(fileStream, true)) {
                                        using (StreamWriter writer = new StreamWriter(response.OutputStream, Encoding.UTF8)) {
                                            writer.Write(reader.ReadToEnd());
                                        }
                                    }
                                }
                                else {
                                    CopyTo(fileStream, outputStream);
                                }
                            }
                        }
                        catch (Exception e) when (e is IOException || e is HttpListenerException) {
                            // The client closed the connection before the answer was sent; the
                            // server goes on with the next request.
                            Console.WriteLine("Unable to send '{0}'. Error: {1}", filePath, e.Message);
                        }
                    }
                }
            });
            serverThread.Start();

            Console.WriteLine("Server started. Write `q` and return to stop server");
            bool needStop = false;
            while (!needStop) {
                // ReadLine returns null at end of input, which stops the server like `q`.
                string line = Console.ReadLine()?.Trim();

                switch (line) {
                    case null:
                    case "q":
                        needStop = true;
                        break;

                    default:
                        Console.WriteLine("Unknown command");
                        break;
                }
            }

            // Abort is needed because GetContext blocks until a request arrives, so the
            // IsListening check alone would not end the thread.
            serverThread.Abort();
            server.Stop();
        }
    }
}
