/*
 * Runs the dose converter from the command line against XML input and prints the parts of its
 * result. With "-f <folder>" it sends trace output to a log file and the console, then processes
 * every matching file in turn. With one argument it handles that single file, then asks for a
 * value on the console and prints the structured dose returned for it.
 */
using System;
using System.Diagnostics;
using Alvitia.DoseConverter.DataModel.Stds;

namespace DoseConverterTester
{
    class Program
    {
        static void Main(string[] args)
        {
            // Zero or more than two arguments print usage; two arguments whose first is not "-f"
            // fall through to the single-file branch, which uses only args[0].
            if (args.Length != 1 && args.Length != 2)
            {
                Console.WriteLine("Usage: DoseConverterTester inputfile.xml\nor\nDoseConverterTester -f <folder> => to run all XML files in a folder ");
                return;
            }

            var doseConverter = new Alvitia.DoseConverter.DoseConverter();
            string inputXml = string.Empty;

            if (args.Length == 2 && args[0] == "-f" && !string.IsNullOrEmpty(args[1]))
            {
                // Removing the existing listeners means trace output reaches only the log file and
                // console listeners added below.
                Trace.Listeners.Clear();

                TextWriterTraceListener twt = new TextWriterTraceListener("c:\\temp\\DoseConverterTesterLog.txt");
                twt.Name = "Logging for DoseConverterTester";
                twt.TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ThreadId;

                ConsoleTraceListener ctr = new ConsoleTraceListener(false);
                ctr.TraceOutputOptions = TraceOptions.DateTime;

                Trace.Listeners.Add(twt);
                Trace.Listeners.Add(ctr);
                // Each trace line is written out immediately, so the log holds all output up to
                // any exception thrown for a later file.
                Trace.AutoFlush = true;

                // The "*.xml" pattern searches only the folder itself, not its subfolders.
                foreach (string file in System.IO.Directory.EnumerateFiles(args[1], "*.xml"))
                {
                    Trace.WriteLine(string.Format("\n*****File: {0}\n", file));
                    // Each file gets a fresh converter instance instead of the one created before
                    // the loop.
                    doseConverter = new Alvitia.DoseConverter.DoseConverter();
                    inputXml = ReadInputFile(file);

                    var dssnKortdoseResult = doseConverter.GetDssnKortdose(inputXml);

                    Trace.WriteLine(string.Format("\nGetDssnKortdose result: {0}", dssnKortdoseResult.DssnKortdoseResult));
                    Trace.WriteLine(string.Format("\nDssn result: {0}", dssnKortdoseResult.Dssn));
                    Trace.WriteLine(string.Format("\nKortdose result: {0}", dssnKortdoseResult.Kortdose));
                }
                
            }
            else
            {
                string inputFile = args[0];
                doseConverter = new Alvitia.DoseConverter.DoseConverter();
                inputXml = ReadInputFile(inputFile);

                var dssnKortdoseResult = doseConverter.GetDssnKortdose(inputXml);

                Console.WriteLine(string.Format("\nGetDssnKortdose result: {0}", dssnKortdoseResult.DssnKortdoseResult));
                Console.WriteLine(string.Format("\nDssn result: {0}", dssnKortdoseResult.Dssn));
                Console.WriteLine(string.Format("\nKortdose result: {0}", dssnKortdoseResult.Kortdose));


                Console.Write("\n\n\nKortdose value to lookup: ");
                string kortdoseValue = Console.ReadLine();                            

                // The typed text becomes the code value, and a second value with fixed V and DN is
                // passed as the dose result value type.
                var codeValue = new Alvitia.DoseConverter.DataModel.Stds.CV { V = kortdoseValue };
                var doseResultValueType = new Alvitia.DoseConverter.DataModel.Stds.CV
                {
                    V = "1",
                    DN = "stykki"
                };
                var structuredDose = doseConverter.GetStructuredDose(codeValue, doseResultValueType);
                Console.Write(string.Format("\nStructured kortdose: {0}", structuredDose.DoseringXml));
                
                Console.WriteLine("\n\nPress ENTER to end");
                Console.ReadLine();
            }

        }

        /// <summary>
        /// Reads the whole file as one string; any I/O exception propagates uncaught to Main.
        /// </summary>
        private static string ReadInputFile(string filename)
        {
            return System.IO.File.ReadAllText(filename);
        }
    }
}
