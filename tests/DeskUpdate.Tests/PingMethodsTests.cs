/*
 * Calls PingMethods.Execute in-process, using a temporary folder as the package folder, and checks
 * what each method does to the files there. The methods covered are copying, INI editing and
 * merging, XML merging and writing, and running a program, along with the rejection of bad method
 * names and parameters. Relative names in the arguments resolve against that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DuMethods;
using Serilog;
using Xunit;

namespace DeskUpdate.Tests
{
    public class PingMethodsTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public PingMethodsTests()
        {
            // A logger with no sinks is set on the static DuMethods.Globals, so the methods can
            // log without writing anywhere.
            DuMethods.Globals.Logger = new LoggerConfiguration().CreateLogger();
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private string PathOf(string name) => Path.Combine(_folder, name);

        /// <summary>
        /// Every argument is passed as a string, keyed as the method expects; the returned flags
        /// tell whether a reboot is needed.
        /// </summary>
        private RebootFlags Run(string method, params (string Key, string Value)[] arguments)
            => PingMethods.Execute(method, _folder, arguments.ToDictionary(it => it.Key, it => it.Value));

        private void Write(string name, string content)
        {
            // Creates the parent folders first, so names such as tree/sub/b.txt can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
            File.WriteAllText(PathOf(name), content);
        }

        [Fact]
        public void CopyData_CopiesAFileIntoAFolderAndAFolderWithAndWithoutUpdate()
        {
            Write("readme.txt", "new");
            Write("tree/a.txt", "new a");
            Write("tree/sub/b.txt", "new b");
            Write("target/a.txt", "old a");

            // A To ending in a slash is a folder, so the file keeps its name inside docs.
            Assert.Equal(RebootFlags.NoReboot, Run("CopyData", ("From", "readme.txt"), ("To", "docs/"), ("Update", "false")));
            Assert.Equal("new", File.ReadAllText(PathOf("docs/readme.txt")));

            // With Update true the existing target/a.txt keeps its old text while the missing
            // sub/b.txt is copied; the next call, with Update false, overwrites a.txt.
            Run("CopyData", ("From", "tree"), ("To", "target"), ("Update", "true"));
            Assert.Equal("old a", File.ReadAllText(PathOf("target/a.txt")));
            Assert.Equal("new b", File.ReadAllText(PathOf("target/sub/b.txt")));

            Run("CopyData", ("From", "tree"), ("To", "target"), ("Update", "false"));
            Assert.Equal("new a", File.ReadAllText(PathOf("target/a.txt")));

            // A missing source fails with the system's own message.
            var e = Assert.Throws<Exception>(() => Run("CopyData", ("From", "missing"), ("To", "x"), ("Update", "false")));
            Assert.Contains("No such file or directory", e.Message);
        }

        [Fact]
        public void SetIniFile_WritesAKeyAndDeletesItWithAnEmptyValue_MergeIniFile_AddsTheSecondFile()
        {
            // app.ini does not exist yet, so the first call creates it with the section, and the
            // keys follow in call order.
            Run("SetIniFile", ("File", "app.ini"), ("Section", "Main"), ("Key", "Mode"), ("Value", "fast"));
            Run("SetIniFile", ("File", "app.ini"), ("Section", "Main"), ("Key", "Level"), ("Value", "1"));
            Assert.Equal(new[] { "[Main]", "Mode=fast", "Level=1" }, File.ReadAllLines(PathOf("app.ini")));

            // Section and key are matched ignoring case, and an empty Value deletes the key.
            Run("SetIniFile", ("File", "app.ini"), ("Section", "main"), ("Key", "mode"), ("Value", ""));
            Assert.Equal(new[] { "[Main]", "Level=1" }, File.ReadAllLines(PathOf("app.ini")));

            // Merging overwrites Level, adds Color to Main and appends the Extra section; the
            // blank line from add.ini is not carried over.
            Write("add.ini", "[Main]\nLevel=2\nColor=red\n\n[Extra]\nName=x\n");
            Run("MergeIniFile", ("File", "app.ini"), ("AddThis", "add.ini"));
            Assert.Equal(new[] { "[Main]", "Level=2", "Color=red", "[Extra]", "Name=x" }, File.ReadAllLines(PathOf("app.ini")));
        }

        [Fact]
        public void XmlMerge_MergesValuesAndAppliesAddDeleteReplaceAndMatch()
        {
            Write("main.xml", "<config><name>old</name><item id=\"1\">one</item><item id=\"2\">two</item><obsolete/><box><v>1</v></box></config>");
            // Elements in add.xml carry control attributes in the merge namespace. A plain element
            // sets the value of its namesake. match picks the item whose id is 2. op add appends a
            // new item even though one with id 1 exists. op delete removes an element, and does
            // nothing when there is none. op replace swaps the whole content of box.
            Write("add.xml", "<config xmlns:fts=\"http://ts.pelvitia.com/abg/rud/pi/xmlmerge\">"
                + "<name>new</name><gone fts:op=\"delete\"/><new>added</new>"
                + "<item fts:match=\"@id='2'\">two!</item>"
                + "<item id=\"1\" fts:op=\"add\">extra</item>"
                + "<obsolete fts:op=\"delete\"/>"
                + "<box fts:op=\"replace\"><w>2</w></box>"
                + "</config>");

            Run("XmlMerge", ("main_xml", "main.xml"), ("add_xml", "add.xml"), ("errfile", "err.txt"));

            var root = XDocument.Load(PathOf("main.xml")).Root;
            Assert.Equal("new", root.Element("name").Value);
            Assert.Equal("added", root.Element("new").Value);
            Assert.Equal(new[] { "one", "two!", "extra" }, root.Elements("item").Select(it => it.Value));
            Assert.Null(root.Element("obsolete"));
            Assert.Null(root.Element("gone"));
            Assert.Equal("<box><w>2</w></box>", root.Element("box").ToString(SaveOptions.DisableFormatting));

            // replace on an element that main.xml lacks is an error, not an add.
            Write("bad.xml", "<config xmlns:fts=\"http://ts.pelvitia.com/abg/rud/pi/xmlmerge\"><missing fts:op=\"replace\"/></config>");
            var e = Assert.Throws<Exception>(() => Run("XmlMerge", ("main_xml", "main.xml"), ("add_xml", "bad.xml"), ("errfile", "err.txt")));
            Assert.Contains("no such child", e.Message);
        }

        [Fact]
        public void XmlWrite_ReplacesTheTextOfTheSelectedNodes()
        {
            Write("doc.xml", "<a><b>1</b><b>2</b><b/><c>3</c></a>");

            // Every node the XPath selects gets the text, the empty b included, while c is left
            // untouched.
            Run("XmlWrite", ("File", "doc.xml"), ("XPath", "/a/b"), ("Value", "x"));

            Assert.Equal("<a><b>x</b><b>x</b><b>x</b><c>3</c></a>", XDocument.Load(PathOf("doc.xml")).ToString(SaveOptions.DisableFormatting));
        }

        [Fact]
        public void Application_RunsAnExecutableOfThePackageAndHonoursItsExitCode()
        {
            // The script writes its argument to ran.txt and exits with it, so the argument chooses
            // the exit code.
            Write("setup.exe", "#!/bin/sh\necho \"$1\" > ran.txt\nexit $1\n");
            File.SetUnixFileMode(PathOf("setup.exe"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

            // A File given without an extension still starts setup.exe.
            Assert.Equal(RebootFlags.NoReboot, Run("Application", ("File", "setup"), ("Parameter", "0")));
            Assert.Equal("0", File.ReadAllText(PathOf("ran.txt")).Trim());

            var e = Assert.Throws<Exception>(() => Run("Application", ("File", "setup.exe"), ("Parameter", "3")));
            Assert.Contains("return error code 3", e.Message);

            // With ignoreReturnCode set to true, the same exit code 3 passes without an exception.
            Run("Application", ("File", "setup.exe"), ("Parameter", "3"), ("ignoreReturnCode", "true"));
        }

        [Fact]
        public void Execute_RejectsAnUnknownMethodAMissingParameterAndAnUnusedOne()
        {
            // The messages are compared exactly, for an unknown method, a required parameter left
            // out, and a parameter the method does not take.
            Assert.Equal("No such method Reboot", Assert.Throws<Exception>(() => Run("Reboot")).Message);
            Assert.Equal("Error: Parameter To is missing", Assert.Throws<Exception>(() => Run("CopyData", ("From", "a"))).Message);
            Assert.Equal("No all parameters are used for CopyData",
                Assert.Throws<Exception>(() => Run("CopyData", ("From", "a"), ("To", "b"), ("Update", "false"), ("Mode", "x"))).Message);
        }
    }
}
