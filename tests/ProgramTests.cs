/*
 * Runs the DoseConverterTester entry point in-process and checks what it prints for usage,
 * single-file, empty-kortdose and folder runs, plus one direct DoseConverter call. Run replaces
 * Console input and output before each invocation. NewFolder gives every test its own temp folder,
 * so file writes don't collide between tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Alvitia.DoseConverter;
using Xunit;

namespace DoseConverterTester.Tests
{
    // One class, so the tests that swap the console run one at a time.
    public class ProgramTests
    {
        /// <summary>
        /// Morgen 1 and Kveld 1 show up as Dssn "1+0+1+0", which the tests expect to map to
        /// kortdose 2.
        /// </summary>
        private const string Dosering = "<Dosering><Enhet V=\"1\" DN=\"stykki\" /><Morgen>1</Morgen><Kveld>1</Kveld></Dosering>";

        private static string Run(string input, params string[] args)
        {
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            // The program is loaded by assembly name. Its static entry point is invoked with a
            // null target, and the string[] is wrapped in object[] so it arrives as the single
            // Main parameter.
            Assembly.Load("DoseConverterTester").EntryPoint.Invoke(null, new object[] { args });
            return output.ToString();
        }

        // A new folder holding a.xml, the dosing for kortdose 2.
        private static string NewFolder()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "a.xml"), Dosering);
            return folder;
        }

        [Fact]
        public void WrongArgumentCountPrintsUsage()
        {
            Assert.StartsWith("Usage: DoseConverterTester inputfile.xml", Run("", "a", "b", "c"));
        }

        [Fact]
        public void SingleFileThenItsKortdoseGivesTheDoseringBack()
        {
            var output = Run("2\n\n", Path.Combine(NewFolder(), "a.xml"));

            Assert.Contains("GetDssnKortdose result: Ok\n\nDssn result: 1+0+1+0\n\nKortdose result: 2\n", output);
            Assert.Contains("Structured kortdose: <Dosering>\n  <Enhet V=\"1\" DN=\"stykki\" />\n  <Morgen>1</Morgen>\n  <Kveld>1</Kveld>\n</Dosering>\n", output);
        }

        [Fact]
        public void EmptyKortdoseGivesEmptyStructure()
        {
            Assert.Contains("Structured kortdose: \n\nPress ENTER", Run("\n\n", Path.Combine(NewFolder(), "a.xml")));
        }

        [Fact]
        public void FolderResultsGoToConsoleAndLog()
        {
            var folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "b.xml"), "<Dosering><Morgen>1</Morgen></Dosering>");
            Directory.SetCurrentDirectory(folder);

            var output = Run("", "-f", folder);
            // Closing the Trace listeners flushes the log, so the file is complete before it is
            // read.
            Trace.Close();
            // On Windows, Path.Combine returns the rooted second path. Elsewhere, the backslashed
            // name is a relative file inside folder.
            var log = File.ReadAllText(Path.Combine(folder, "c:\\temp\\DoseConverterTesterLog.txt"));

            foreach (var text in new[] { output, log })
            {
                Assert.Contains("Dssn result: 1+0+1+0", text);
                Assert.Contains("Dssn result: 1+0+0+0", text);
            }
        }

        [Fact]
        public void DssnOutsideTheListHasNoKortdose()
        {
            // A dose only in Natt gives Dssn "0+0+0+2", which has no kortdose, so Kortdose stays
            // null.
            var result = new DoseConverter().GetDssnKortdose("<Dosering><Natt>2</Natt></Dosering>");

            Assert.Equal(DssnKortdoseResult.NoKortdose, result.DssnKortdoseResult);
            Assert.Equal("0+0+0+2", result.Dssn);
            Assert.Null(result.Kortdose);
        }
    }
}
