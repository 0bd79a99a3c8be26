/*
 * Starts the server executable as a child process for each test instance. It runs on a port found
 * free by briefly binding a listener, and it serves a temporary site folder holding a UTF-8 page,
 * a script and a binary file, with one more file placed just outside that folder. The constructor
 * waits for the server's start line before any request is made. Dispose kills the process if it is
 * still running and deletes the folder. The tests check content types, byte-exact bodies, 404s,
 * refusal of a path that climbs out of the folder, survival after an aborted download, and the
 * console commands.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the built SimpleWebServer.exe under mono, as its README does, on a free port and a
    /// folder of its own.
    /// </summary>
    public class WebServerTests : IDisposable
    {
        /// <summary>
        /// The site lives in a subfolder of this temp folder, so secret.txt can sit just outside
        /// what is served.
        /// </summary>
        readonly string _root = Directory.CreateTempSubdirectory("webserver").FullName;
        readonly int _port;
        readonly Process _server;

        public WebServerTests()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped again so that
            // the server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Walks up from the test's build folder to the first ancestor holding the
            // SimpleWebServer folder. If there is none, Parent ends up null and the loop throws.
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "SimpleWebServer")))
                dir = dir.Parent;
            var exe = Path.Combine(dir.FullName, "SimpleWebServer", "bin", "Debug", "net48", "SimpleWebServer.exe");

            var site = Directory.CreateDirectory(Path.Combine(_root, "site")).FullName;
            // Encoding.UTF8 writes a byte order mark before the non-ASCII text, which is why the
            // body is trimmed when it is read back.
            File.WriteAllText(Path.Combine(site, "index.html"), "<p>Grüße</p>", Encoding.UTF8);
            Directory.CreateDirectory(Path.Combine(site, "js"));
            File.WriteAllText(Path.Combine(site, "js", "a.js"), "var a = 1;");
            // Includes 0, 255 and a CR LF pair, so any text handling of the body would change the
            // bytes.
            File.WriteAllBytes(Path.Combine(site, "data.bin"), new byte[] { 0, 255, 1, 128, 13, 10 });
            File.WriteAllText(Path.Combine(_root, "secret.txt"), "secret");

            // Standard input and output are redirected so that tests can type commands and read
            // the replies.
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {_port} \"{site}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its ready line, so requests wait for it.
            Assert.Equal("Server started. Write `q` and return to stop server", _server.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // The q test leaves the process already exited.
            if (!_server.HasExited)
                _server.Kill();
            Directory.Delete(_root, true);
        }

        HttpResponseMessage Get(string path)
        {
            using (var client = new HttpClient())
                return client.GetAsync($"http://localhost:{_port}{path}").Result;
        }

        [Fact]
        public void Server_ServesTheFolderAndNothingOutsideIt()
        {
            var index = Get("/");
            Assert.Equal(HttpStatusCode.OK, index.StatusCode);
            Assert.Equal("text/html", index.Content.Headers.ContentType.MediaType);
            // The body is decoded as UTF-8 after the mark is trimmed, so the text must come back
            // byte for byte.
            Assert.Equal("<p>Grüße</p>", new UTF8Encoding().GetString(index.Content.ReadAsByteArrayAsync().Result).TrimStart('\uFEFF'));

            // The server reports text/html for a .js file as well.
            Assert.Equal("text/html", Get("/js/a.js").Content.Headers.ContentType.MediaType);

            var data = Get("/data.bin");
            Assert.Equal(HttpStatusCode.OK, data.StatusCode);
            Assert.Equal("application/octet-stream", data.Content.Headers.ContentType.MediaType);
            Assert.Equal(new byte[] { 0, 255, 1, 128, 13, 10 }, data.Content.ReadAsByteArrayAsync().Result);

            Assert.Equal(HttpStatusCode.NotFound, Get("/missing.html").StatusCode);

            // A raw socket sends the .. segment exactly as written, whereas HttpClient's Uri would
            // collapse it before sending.
            using (var client = new TcpClient("localhost", _port))
            using (var stream = client.GetStream())
            {
                var request = Encoding.ASCII.GetBytes($"GET /../secret.txt HTTP/1.1\r\nHost: localhost:{_port}\r\nConnection: close\r\n\r\n");
                stream.Write(request, 0, request.Length);
                var response = new StreamReader(stream).ReadToEnd();
                Assert.StartsWith("HTTP/1.1 404", response);
                Assert.DoesNotContain("secret", response);
            }

            // A client that leaves in the middle of a file does not stop the server.
            File.WriteAllBytes(Path.Combine(_root, "site", "big.bin"), new byte[50000000]);
            // A linger time of 0 makes closing the socket send a reset, dropping the connection
            // mid-transfer.
            using (var client = new TcpClient("localhost", _port) { LingerState = new LingerOption(true, 0) })
            {
                var stream = client.GetStream();
                var request = Encoding.ASCII.GetBytes($"GET /big.bin HTTP/1.1\r\nHost: localhost:{_port}\r\n\r\n");
                stream.Write(request, 0, request.Length);
                // Only the first 4096 bytes of the 50 MB body are read before the client leaves.
                stream.ReadExactly(new byte[4096]);
            }
            // The server must still answer normally after the aborted download.
            Assert.Equal(HttpStatusCode.OK, Get("/").StatusCode);
        }

        [Fact]
        public void Server_AnswersUnknownCommandsAndStopsOnQ()
        {
            // An unknown command gets a single line in reply.
            _server.StandardInput.WriteLine("hello");
            Assert.Equal("Unknown command", _server.StandardOutput.ReadLine());

            _server.StandardInput.WriteLine("q");
            // q must end the process within ten seconds.
            Assert.True(_server.WaitForExit(10000));
        }
    }
}
