/*
 * Starts one instance of the site for the test collection and gives tests helpers to seed its
 * SQLite database, add logins and make browsers. The constructor picks a free port, writes an
 * empty password file and loads the schema into a new database file in a temp directory. It then
 * runs start.sh with the port and both file paths in its environment and polls until the site
 * answers. Sql and Scalar run the sqlite3 command line on the same file the site reads, so rows a
 * test inserts are seen on the site's next request. Dispose stops the process and deletes the temp
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace TIPortal.Tests
{
    /// <summary>
    /// Builds and starts the site with start.sh on a free loopback port, with a new database
    /// file and its own password file; stops it at the end.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        /// <summary>
        /// Found once per process by walking up from the test binaries to the first folder that
        /// holds start.sh.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string Dir = Directory.CreateTempSubdirectory("tiportal-tests").FullName;
        public readonly int Port;
        public string DbFile => Path.Combine(Dir, "ti.db");
        public string PasswordFile => Path.Combine(Dir, "htpasswd");
        readonly Process site;
        /// <summary>
        /// Last octet handed out; NewIp increments before use, so the first address ends in .11.
        /// </summary>
        int nextIp = 10;

        public SiteFixture()
        {
            // Binding to port 0 lets the OS choose a free port; the listener is stopped at once so
            // the site can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The file must exist before the site starts; AddAdmin appends logins to it later.
            File.WriteAllText(PasswordFile, "");
            // The schema is loaded before start.sh runs, so the site opens a database that already
            // has its tables.
            Sql(File.ReadAllText(Path.Combine(Root, "stubs/TrafInsp/schema.sql")));

            var psi = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.Environment["PORT"] = Port.ToString();
            psi.Environment["TI_DB"] = DbFile;
            psi.Environment["TI_HTPASSWD"] = PasswordFile;
            site = Process.Start(psi);
            // Site output is copied to the test console; the asynchronous reads also keep the
            // redirected pipes drained, so the child does not block on a full pipe.
            site.OutputDataReceived += (s, e) => { if (e.Data != null) Console.WriteLine(e.Data); };
            site.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.WriteLine(e.Data); };
            site.BeginOutputReadLine();
            site.BeginErrorReadLine();

            // Each probe may wait up to two minutes and the whole wait gives up after ten.
            var client = new HttpClient { Timeout = TimeSpan.FromSeconds(120) };
            var until = DateTime.Now.AddMinutes(10);
            while (true)
            {
                // Checked first so a start script that died fails the fixture at once with its
                // exit code instead of waiting out the deadline.
                if (site.HasExited)
                    throw new Exception("start.sh exited with " + site.ExitCode);
                try
                {
                    // The error page is the readiness probe: only a 200 from it ends the loop. A
                    // refused connection while the site boots surfaces from .Result as
                    // AggregateException and is retried a second later.
                    if (client.GetAsync($"http://127.0.0.1:{Port}/Err.aspx").Result.StatusCode == HttpStatusCode.OK)
                        break;
                }
                catch (AggregateException) { }
                if (DateTime.Now > until)
                    throw new TimeoutException("the site did not start");
                Thread.Sleep(1000);
            }
        }

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "start.sh")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Runs SQL on the stand-in's database</summary>
        public void Sql(string sql)
        {
            // The SQL goes through stdin, so multi-statement text such as the schema file works.
            // Stderr is read to the end before WaitForExit so a long message cannot fill its pipe
            // and stall the wait, and a nonzero exit throws with that message.
            var psi = new ProcessStartInfo("sqlite3", DbFile) { RedirectStandardInput = true, RedirectStandardError = true, RedirectStandardOutput = true };
            using var p = Process.Start(psi);
            p.StandardInput.Write(sql);
            p.StandardInput.Close();
            string err = p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0)
                throw new Exception("sqlite3: " + err);
        }

        /// <summary>A value of a query on the stand-in's database</summary>
        public string Scalar(string sql)
        {
            // The query is passed as one argument and the output is trimmed, so a single value
            // comes back as plain text and a query with no rows gives an empty string.
            var psi = new ProcessStartInfo("sqlite3", new[] { DbFile, sql }) { RedirectStandardOutput = true };
            using var p = Process.Start(psi);
            string res = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return res;
        }

        /// <summary>A loopback address no other test uses: the client IP of a new browser</summary>
        public string NewIp() => "127.0.0." + Interlocked.Increment(ref nextIp);

        /// <summary>Adds an administrator: a login of the password file and a row of Admins</summary>
        public void AddAdmin(string login, string password, string level = "Admin")
        {
            // The lock keeps lines from concurrent calls from interleaving; each line has the form
            // login:{PLAIN}password, and the matching Admins row carries the permission level,
            // "Admin" by default, with an empty group.
            lock (this)
                File.AppendAllText(PasswordFile, $"{login}:{{PLAIN}}{password}\n");
            Sql($"insert into Admins(Login, PermLevel, AdminGroup) values('{login}', '{level}', '');");
        }

        /// <summary>
        /// Without an ip each browser gets a fresh address and so starts as an unknown visitor.
        /// </summary>
        public Browser Browser(string ip = null) => new Browser(this, ip ?? NewIp());

        public void Dispose()
        {
            try
            {
                // SIGTERM is sent through the kill command and the wait is capped at 20 seconds,
                // so a site that ignores it does not hang the run.
                if (!site.HasExited)
                {
                    Process.Start("kill", "-TERM " + site.Id).WaitForExit();
                    site.WaitForExit(20000);
                }
            }
            finally
            {
                // In finally so the temp directory with the database and password file is removed
                // even if stopping the site throws.
                Directory.Delete(Dir, true);
            }
        }
    }

    /// <summary>
    /// xUnit creates one SiteFixture for all classes marked [Collection("site")] and runs those
    /// classes one after another, so the site starts once and their tests share its database.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
