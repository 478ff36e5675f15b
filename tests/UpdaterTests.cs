/*
 * Builds an update package from a source folder into a pkg folder under a fresh temp root, serves
 * that root over a local HTTP listener, and checks that the updater downloads only the files that
 * differ from a target folder. Each test gets its own root and server, because the constructor
 * writes the folders and starts a background serving thread, and Dispose stops the server and
 * deletes the root. Build must run before any update so the index and zips exist. Zip swaps one
 * package archive for different content, to show that the size and check code recorded in the
 * index are enforced. The last test launches a shell script as the update program and reads back
 * the arguments it received.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Ionic.Zip;
using X.CommLib.Ctrl.Updaters;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A package built from a folder, then another folder updated from its index over HTTP.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own random root, which Dispose removes with everything in
        /// it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private readonly HttpListener server = new HttpListener();

        private readonly string indexUrl;

        public UpdaterTests()
        {
            Write("source/app.txt", "version two");
            Write("source/same.txt", "unchanged");
            Write("source/sub/data.txt", "new data");
            Write("target/app.txt", "version one");
            Write("target/same.txt", "unchanged");

            var port = Ui.FreePort();
            // The index lives in pkg next to the zipped files, so the updater reads both through
            // Serve.
            indexUrl = $"http://127.0.0.1:{port}/pkg/{PackageBuilder.DefaultIndex}";
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            // Closing the server in Dispose makes GetContext throw, which ends this thread at its
            // return.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            server.Close();
            Directory.Delete(root, true);
        }

        private string Path_(string name) => Path.Combine(root, name);

        private void Write(string name, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path_(name)));
            File.WriteAllText(Path_(name), text);
        }

        /// <summary>
        /// Serves the files under the root folder.
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = server.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Unescaping turns encoded "#" and UTF-8 characters back into real file names, and
                // trimming the slash keeps Path.Combine under root; for example
                // "/pkg/sub/data.txt.zip" maps to root/pkg/sub/data.txt.zip.
                var path = Path_(Uri.UnescapeDataString(context.Request.RawUrl).TrimStart('/'));
                if (File.Exists(path))
                {
                    var bytes = File.ReadAllBytes(path);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        private Package Build()
        {
            // Remote version 2.0 is the threshold that the version tests compare local versions
            // against.
            var info = new PackageInfo { Version = new Version(2, 0), Description = new Description { Text = "说明" }, WebLink = "http://localhost/notes" };
            return new PackageBuilder().BuildPackage(Path_("pkg/" + PackageBuilder.DefaultIndex), Path_("source"), Path_("pkg"), info);
        }

        private void Zip(string name, string text)
        {
            // Replaces one file's archive in pkg but leaves the index as built, so the index still
            // carries the original file's size and check code.
            Write("fake/" + name, text);
            File.Delete(Path_("pkg/" + name + ".zip"));
            using (var zip = new ZipFile())
            {
                // An empty directory name puts the entry at the root of the archive.
                zip.AddFile(Path_("fake/" + name), string.Empty);
                zip.Save(Path_("pkg/" + name + ".zip"));
            }
        }

        [Fact]
        public void UpdaterFetchesOnlyTheFilesThatDifferAndCleansUpOnFailure()
        {
            var built = Build();
            // Three source files give three entries, and a file in a subfolder keeps that folder
            // in pkg.
            Assert.Equal(3, built.Count);
            Assert.True(File.Exists(Path_("pkg/sub/data.txt.zip")));

            // Local 1.5 is older than the remote 2.0, so the update is needed.
            var result = new Updater { IndexUrl = indexUrl, Target = Path_("target"), LocalVersion = new Version(1, 5) }.Start();

            Assert.True(result.NeedUpdate);
            Assert.Equal(Path_("target"), result.Target);
            Assert.Equal("version two", File.ReadAllText(Path.Combine(result.Source, "app.txt")));
            Assert.Equal("new data", File.ReadAllText(Path.Combine(result.Source, "sub", "data.txt")));
            // same.txt is identical in the target, so Source holds only the files that changed or
            // are new.
            Assert.False(File.Exists(Path.Combine(result.Source, "same.txt")));
            Assert.Equal("说明", File.ReadAllText(result.ReadmePath));
            Assert.Equal("http://localhost/notes", result.WebLink);
            // The test deletes the first folder listed in Clean itself, since no update program
            // runs here.
            Directory.Delete(result.Clean[0], true);
        }

        [Fact]
        public void NamesWithAHashOrChineseLettersUpdateATargetThatEndsInASeparator()
        {
            Write("source/C# notes.txt", "notes");
            Write("source/sub/说明.txt", "中文");
            Write("my target/app.txt", "version one");
            Build();

            // The target ends in a separator and contains a space, while the file names contain
            // "#" and non-ASCII letters that must survive URL encoding.
            var result = new UpdateHelper().Update(indexUrl, Path_("my target") + Path.DirectorySeparatorChar, new Version(1, 0));

            Assert.Equal("notes", File.ReadAllText(Path.Combine(result.Source, "C# notes.txt")));
            Assert.Equal("中文", File.ReadAllText(Path.Combine(result.Source, "sub", "说明.txt")));
        }

        [Fact]
        public void AFileWhoseSizeOrCheckCodeIsWrongIsRefused()
        {
            Build();
            var updater = new Updater { IndexUrl = indexUrl, Target = Path_("target"), LocalVersion = new Version(1, 0) };

            // "version 2" has 9 characters against 11 in "version two", so the size check fails
            // first.
            Zip("app.txt", "version 2");
            Assert.Equal("文件大小校验失败", Assert.Throws<ApplicationException>(() => updater.Start()).Message);

            // "version TWO" has the same 11 characters, so the size passes and only the check code
            // differs.
            Zip("app.txt", "version TWO");
            Assert.Equal("文件验证码校验失败", Assert.Throws<ApplicationException>(() => updater.Start()).Message);
        }

        [Fact]
        public void OnlyANewerRemoteVersionOrAnUnknownLocalOneNeedsTheUpdate()
        {
            var remote = Build();

            // Equal (2.0) or newer (2.1) local versions need no update; older (1.9.9) or unknown
            // (null) ones do.
            Assert.False(new FileFiltrator(remote, new Version(2, 0)).NeedUpdate);
            Assert.False(new FileFiltrator(remote, new Version(2, 1)).NeedUpdate);
            Assert.True(new FileFiltrator(remote, new Version(1, 9, 9)).NeedUpdate);
            Assert.True(new FileFiltrator(remote, null).NeedUpdate);
            Assert.False(new Updater { IndexUrl = indexUrl, Target = Path_("target"), LocalVersion = new Version(2, 0) }.Start().NeedUpdate);
        }

        [Fact]
        public void UpdateHelperWithAndWithoutItsFormWaitsForTheCaller()
        {
            Build();
            var helper = new UpdateHelper();

            var plain = helper.Update(indexUrl, Path_("target"), new Version(1, 0));
            // Run on the UI thread so the updater's form has a message loop there.
            var withUi = Ui.OnUiThread(() => helper.UpdateWithUi(indexUrl, Path_("target"), new Version(1, 0)));

            foreach (var result in new[] { plain, withUi })
            {
                Assert.True(result.NeedUpdate);
                Assert.True(result.WaitParentExit);
                Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().Id, result.ParentProcessId);
                Assert.Equal("version two", File.ReadAllText(Path.Combine(result.Source, "app.txt")));
            }

            // The form hands on the updater's error.
            Assert.IsType<WebException>(Ui.OnUiThread(() => Record.Exception(() => helper.UpdateWithUi(indexUrl + ".missing", Path_("target"), new Version(1, 0)))));
        }

        [Fact]
        public void UpdateResultStartsItsUpdaterWithArgumentsItCanReadBack()
        {
            var result = new UpdateResult(true) { Source = "/tmp/new files", Target = @"C:\Program Files\My App\", WebLink = @"a \""quoted\"" b", Clean = new[] { "a", "b" } };
            // Sets the parent process id to 42 and the timeout to 15, which come back as
            // "-ParentProcessId" and "-WaitParentExitTimeOut" values.
            result.EnableWait(42, 15);

            // With no RunApp set, starting fails before any file is touched.
            Assert.Equal("没有定义更新程序", Assert.Throws<ApplicationException>(() => result.StartUpdateApp()).Message);
            result.RunApp = Path_("missing.exe");
            Assert.Throws<FileNotFoundException>(() => result.StartUpdateApp());

            // The updater here is a script that writes each argument it gets on a line of its own.
            result.RunApp = Path_("updater.sh");
            // The script writes to a temporary file and then renames it, so the .args file appears
            // only once it is complete.
            File.WriteAllText(result.RunApp, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.args\"\n");
            // The script must be made executable before it can start; this needs a Unix shell and
            // chmod.
            System.Diagnostics.Process.Start("chmod", "+x \"" + result.RunApp + "\"").WaitForExit();
            result.StartUpdateApp();

            Assert.True(Ui.Wait(() => File.Exists(result.RunApp + ".args")));
            // Each value comes back as one argument despite spaces, quotes and backslashes; unset
            // AfterRunApp and ReadmePath still arrive as empty arguments, and Clean is joined with
            // "; ".
            Assert.Equal(new[] { "-Source", "/tmp/new files", "-Target", @"C:\Program Files\My App\", "-AfterRunApp", "", "-ReadmePath", "", "-WebLink", @"a \""quoted\"" b",
                "-Clean", "a; b", "-WaitParentExit", "True", "-ParentProcessId", "42", "-WaitParentExitTimeOut", "15" }, File.ReadAllLines(result.RunApp + ".args"));
        }
    }
}
